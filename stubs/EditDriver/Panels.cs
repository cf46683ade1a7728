// Stand-in for the editor's driver base classes (BradeVel.BaseClasses.EditDriver): the editor's
// own panels that drivers derive from or hand on (device address, LAN port, GMU port, machine).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver
{
	/// <summary>Device address box: a type combo, a number box and hex-digit buttons.</summary>
	public class DeviceControl : DriverControl
	{
		protected Hashtable m_Tbl = new Hashtable();
		private string m_strSeparator = "";

		public DeviceControl()
		{
			ComboBox type = new ComboBox();
			type.Name = "ComboDeviceType";
			type.DropDownStyle = ComboBoxStyle.DropDownList;
			type.SetBounds(8, 8, 64, 21);
			Controls.Add(type);
			TextBox address = new TextBox();
			address.Name = "EditAddress";
			address.SetBounds(80, 8, 120, 20);
			address.KeyPress += new KeyPressEventHandler(EditAddress_KeyPress);
			Controls.Add(address);
			string digits = "ABCDEF";
			for (int i = 0; i < digits.Length; i++)
			{
				Button button = new Button();
				button.Name = "Btn" + digits[i];
				button.Text = digits[i].ToString();
				button.SetBounds(8 + i * 32, 36, 28, 23);
				button.Click += new EventHandler(HexButton_Click);
				Controls.Add(button);
			}
		}

		public virtual void ControlInitialize(string strGroup, ushort usModel, string strAddress)
		{
		}

		/// <summary>The character that the number box takes between word and bit.</summary>
		protected void SetSeparator(string strSeparator)
		{
			m_strSeparator = strSeparator;
		}

		private void EditAddress_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && m_strSeparator.IndexOf(e.KeyChar) < 0;
		}

		private void HexButton_Click(object sender, EventArgs e)
		{
			TextBox address = (TextBox)ControlGet("EditAddress");
			address.SelectedText = ((Button)sender).Text;
		}
	}

	/// <summary>LAN port panel: own port, auto allocation, protocol and the timing boxes.</summary>
	public class PortLANControl : DriverControl
	{
		public enum enMode { Server, Client }

		private enMode m_TcpMode = enMode.Client;

		public enMode TcpMode
		{
			get { return m_TcpMode; }
			set { m_TcpMode = value; }
		}

		public PortLANControl()
		{
			AddLabel("label2", "Port No.", 8, 10);
			AddUpDown("udMyPort", 112, 8, 65535);
			CheckBox auto = new CheckBox();
			auto.Name = "chAutoAlloc";
			auto.Text = "Auto allocation";
			auto.SetBounds(200, 8, 140, 20);
			Controls.Add(auto);
			AddLabel("label5", "Protocol", 8, 36);
			RadioButton tcp = new RadioButton();
			tcp.Name = "rdTCP";
			tcp.Text = "TCP";
			tcp.Checked = true;
			tcp.SetBounds(112, 34, 60, 20);
			Controls.Add(tcp);
			RadioButton udp = new RadioButton();
			udp.Name = "rdUDP";
			udp.Text = "UDP";
			udp.SetBounds(176, 34, 60, 20);
			Controls.Add(udp);
			AddLabel("label3", "Timeout", 8, 62);
			AddUpDown("udTimeout", 112, 60, 255);
			AddLabel("label4", "sec", 196, 62);
			AddLabel("label7", "Retry", 8, 86);
			AddUpDown("udRetry", 112, 84, 255);
			AddLabel("label9", "Tx Wait", 8, 110);
			AddUpDown("udTxWait", 112, 108, 255);
			AddLabel("label10", "ms", 196, 110);
		}
	}

	/// <summary>The editor's GMU port panel: the COM port number.</summary>
	public class PortGMUControl : DriverControl
	{
		public PortGMUControl()
		{
			AddLabel("label1", "COM Port", 8, 10);
			AddUpDown("udComPort", 112, 8, 16).Minimum = 1;
			Size = new Size(300, 40);
		}

		public override uint DoDataExchange(bool bSave)
		{
			DDX_Text(bSave, ControlGet("udComPort"), "[gmu],comport");
			return 0;
		}
	}

	/// <summary>The editor's machine panel: the node's name.</summary>
	public class MachineControl : DriverControl
	{
		public MachineControl()
		{
			AddLabel("label1", "Node Name", 8, 10);
			TextBox name = new TextBox();
			name.Name = "tbNodeName";
			name.SetBounds(112, 8, 160, 20);
			Controls.Add(name);
			Size = new Size(300, 40);
		}

		public override uint DoDataExchange(bool bSave)
		{
			DDX_Text(bSave, ControlGet("tbNodeName"), "[node],name");
			return 0;
		}
	}

	/// <summary>Base of a driver's entry point; the editor registers each driver's API here.</summary>
	public class DriverProperty
	{
		private static readonly Hashtable s_DriverAPIs = new Hashtable();

		public static void RegisterDriverAPIs(uint DriverID, IDriverAPIs api)
		{
			s_DriverAPIs[DriverID] = api;
		}

		public IDriverAPIs DriverAPIs(uint DriverID)
		{
			return (IDriverAPIs)s_DriverAPIs[DriverID];
		}

		/// <summary>The editor's own machine panel for the machine groups, else null.</summary>
		public virtual IDriverControl NewGUI(uint DriverID, string Group)
		{
			if (Group == "guimachinelan" || Group == "guimachinegmu")
			{
				return new MachineControl();
			}
			return null;
		}

		/// <summary>The stored value of the key as a number, 0 when not set.</summary>
		public virtual uint InQuiry(uint DriverID, string Key)
		{
			IDriverAPIs api = DriverAPIs(DriverID);
			uint value;
			if (api == null || api[Key] == null || !uint.TryParse(api[Key].ToString(), out value)) return 0;
			return value;
		}

		public virtual object GetPropertySummary(uint DriverID, string strKey)
		{
			return null;
		}

		public virtual object GetPropertyName(uint DriverID)
		{
			return null;
		}

		public virtual object GetPropertyMakerName(uint DriverID)
		{
			return null;
		}
	}
}
