/*
 * Gives the base editing framework the LONWORKS driver's editing controls and display text. NewGUI
 * maps a group string to a control, binds the driver's API object and group to it, and
 * GetPropertySummary builds a temporary control through NewGUI for its summary. IsEditableExtFile
 * reads the flag that EXTFile checks before writing.
 */
using System;
using System.Text;
using BradeVel.BaseClasses.EditDriver;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace BradeVel.Drivers.LONWORKS
{
    public class DriverProperty : BradeVel.BaseClasses.EditDriver.DriverProperty
    {
        public DriverProperty()
        {
        }

        /// <summary>
        /// Both machine groups go to the base class, and the three device groups share one control
        /// type. An unknown or null group returns null before any cast.
        /// </summary>
        public override IDriverControl NewGUI(uint DriverID, String Group)
        {
            IDriverControl pIDriverCtrl = null;

            if(Group == "guiportlan")
            {
                pIDriverCtrl = new PortLANControl();
            }
            else if(Group == "guiportgmu")
            {
                pIDriverCtrl = new PortGMUControl();
            }
            else if(Group == "guimachinelan")
            {
                pIDriverCtrl = base.NewGUI(DriverID, Group);
            }
            else if(Group == "guimachinegmu")
            {
                pIDriverCtrl = base.NewGUI(DriverID, Group);
            }
            else if(Group == "guibitdevice")
            {
                pIDriverCtrl = new DeviceControl();
            }
            else if(Group == "guiworddevice")
            {
                pIDriverCtrl = new DeviceControl();
            }
            else if(Group == "guidsystemdevice")
            {
                pIDriverCtrl = new DeviceControl();
            }

            if(pIDriverCtrl == null)
            {
                return(null);
            }

            // The cast throws if a control, including one from the base class, does not derive
            // from DriverControl. Binding DriverAPIs and Group here hands every caller a control
            // already tied to this driver.
            DriverControl pControl = (DriverControl)pIDriverCtrl;
            pControl.DriverAPIs = this.DriverAPIs(DriverID);
            pControl.Group = Group;

            return(pIDriverCtrl);
        }


        public override uint InQuiry(uint DriverID, string Key)
        {
            return(base.InQuiry(DriverID, Key));
        }

        public override object GetPropertySummary(uint DriverID, string strKey)
        {
            DriverControl pControl = null;

            // Only the node and lan keys build a control, using the machine-LAN and port-LAN
            // groups. Any other key returns null.
            switch(strKey)
            {
            case "[node,summary]":
                pControl = NewGUI(DriverID, "guimachinelan") as DriverControl;
                break;
                
            case "[lan,summary]":
                pControl = NewGUI(DriverID, "guiportlan") as DriverControl;
                break;
            }
        
            if(pControl == null)
            {
                return(null);
            }

            return(pControl.GetSummary());
        }


        public override object GetPropertyName(uint DriverID)
        {
            // The resource base name is the namespace plus ".String", looked up in the executing
            // assembly; a missing key yields null.
            string strString = (string.Format("{0}.String", this.GetType().Namespace));
	        ResourceManager rm = new ResourceManager(strString, Assembly.GetExecutingAssembly());

	        return rm.GetString("Name");
        }

        public override object GetPropertyMakerName(uint DriverID)
        {
            string strString = (string.Format("{0}.String", this.GetType().Namespace));
	        ResourceManager rm = new ResourceManager( strString ,Assembly.GetExecutingAssembly());

	        return rm.GetString("MakerName");
        }

        /// <summary>
        /// Editing defaults to allowed. A missing or null flag, or text Convert.ToBoolean rejects
        /// such as "0", lands in the catch and returns true, so only text like "False" disables
        /// editing.
        /// </summary>
        public static bool IsEditableExtFile(IDriverAPIs api)
        {
            bool ret = true;
            try
            {
                ret = Convert.ToBoolean(api["@bool@editextfile"].ToString());
            }
            catch
            {
                ret = true;
            }
            return ret;
        }
    }
}
