/*
 * Provides an address editor for one device entry: the device-type combo box is filled according
 * to a group string, and an address string is exchanged with m_api. ControlInitialize must run
 * first, because it fills m_Tbl, which maps species codes to combo labels, and DoDataExchange
 * gives up while that table is empty. On save, DoDataExchange joins the chosen label and the
 * address text, checks the result by converting it to a device item and back, and stores the
 * normalized string. On load, it parses the stored address and picks the label from the item's
 * species. If the address will not parse, it stores a default address and runs the load again.
 */
using System; 
using System.Drawing; 
using System.Collections; 
using System.ComponentModel; 
using System.Windows.Forms; 
using BradeVel.BaseClasses.EditDriver; 
using BradeVel.BaseClasses.EditDriver.Interface; 
namespace BradeVel.Drivers.LONWORKS 
{ 
	/// <summary> 
	/// Summary description for DeviceControl. 
	/// </summary> 
	public class DeviceControl : BradeVel.BaseClasses.EditDriver.DeviceControl 
	{ 
		private System.ComponentModel.IContainer components; 
		 
		public DeviceControl() 
		{ 
			InitializeComponent();			 
			// Starts empty and is filled only by ControlInitialize; DoDataExchange returns
			// uint.MaxValue while it has no entries.
			m_Tbl = new Hashtable(); 
		} 
		 
		/// <summary> 
		/// Clean up any resources being used. 
		/// </summary> 
		protected override void Dispose( bool disposing ) 
		{ 
			if( disposing ) 
			{ 
				if(components != null) 
				{ 
					components.Dispose(); 
				} 
			} 
			base.Dispose( disposing ); 
		} 
 
		#region Component Designer generated code		 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor. 
		/// </summary> 
		private void InitializeComponent() 
		{ 
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceControl)); 
			 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription"); 
			this.AccessibleName = resources.GetString("$this.AccessibleName"); 
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll"))); 
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin"))); 
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize"))); 
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage"))); 
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled"))); 
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font"))); 
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode"))); 
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location"))); 
			this.Name = "DeviceControl"; 
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft"))); 
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size"))); 
		} 
		#endregion 
		 
		/// <summary>
		/// Any group other than the three listed leaves both the combo box and m_Tbl empty. Each
		/// label added to the combo box is also stored in m_Tbl under its species code, which
		/// DoDataExchange later reads back.
		/// </summary>
		public override void ControlInitialize(string strGroup, ushort usModel, string strAddress) 
		{ 
			ComboBox ComboBoxType = (ComboBox)ControlGet("ComboDeviceType"); 
			TextBox TxtBoxAddress = (TextBox)ControlGet("EditAddress"); 
			// The handler is attached on every call to this method.
			ComboBoxType.SelectedIndexChanged += new EventHandler(ComboDeviceType_SelectedIndexChanged); 
			 
			ShowHexButtons(false); 
			 
			switch(strGroup) 
			{ 
				case "guidsystemdevice":  
					ComboBoxType.Items.Add("NVO"); 
					m_Tbl[(int)MODEL_ID.SPECIES_NVO] = "NVO"; 									 
					break; 
				case "guibitdevice": 
					SetSeparator("."); 
					ComboBoxType.Items.Add("NVI"); 
					m_Tbl[(int)MODEL_ID.SPECIES_NVI] = "NVI"; 
					ComboBoxType.Items.Add("NVO"); 
					m_Tbl[(int)MODEL_ID.SPECIES_NVO] = "NVO"; 
					ComboBoxType.Items.Add("SP"); 
					m_Tbl[(int)MODEL_ID.SPECIES_SNVT_ALIAS_PRIMARY] = "SP"; 
					ComboBoxType.Items.Add("SO"); 
					m_Tbl[(int)MODEL_ID.SPECIES_SNVT_ALIAS_SECONDARY] = "SO"; 
					break; 
				case "guiworddevice": 
					ComboBoxType.Items.Add("NVI"); 
					m_Tbl[(int)MODEL_ID.SPECIES_NVI] = "NVI"; 
					ComboBoxType.Items.Add("NVO"); 
					m_Tbl[(int)MODEL_ID.SPECIES_NVO] = "NVO"; 
					ComboBoxType.Items.Add("NID"); 
					m_Tbl[(int)MODEL_ID.SPECIES_NID] = "NID"; 
					break; 
				default: 
					break; 
			} 
		} 
		 
		/// <summary>
		/// Returns (int)nodeerr.Success on success and uint.MaxValue on any failure. bSave true
		/// moves the control contents into m_api["dev,address"]; false fills the controls from it.
		/// </summary>
		public override uint DoDataExchange(bool bSave) 
		{ 
			object			objTemp; 
			ushort			model; 
			string			strTemp; 
			TextBox			address; 
			ComboBox		comboDeviceType; 
			bool			BitTag; 
			byte[]			Item = null; 
			 
			 
			address = (TextBox)ControlGet("EditAddress"); 
			comboDeviceType = (ComboBox)ControlGet("ComboDeviceType"); 
			 
			if (m_Tbl.Count == 0) 
				return uint.MaxValue; 
			 
			objTemp = m_api["dev,model"]; 
			model = Convert.ToUInt16(objTemp); 
 
			if(bSave) 
			{ 
				if (comboDeviceType.SelectedIndex == -1) 
					return uint.MaxValue; 
				 
				// SP, SO and NID take no address text, so the label alone is the item string; any
				// other label is joined with the text, e.g. "NVI" plus "12" gives "NVI12".
				if (comboDeviceType.Text == "SP" || comboDeviceType.Text == "SO" || comboDeviceType.Text == "NID") 
				{ 
					strTemp = comboDeviceType.Text; 
				} 
				else 
				{ 
					if (address.Text.Length <= 0) 
						return uint.MaxValue; 
 
					strTemp = comboDeviceType.Text + address.Text; 
				} 
				 
				BitTag = false; 
				if (Group == "guibitdevice") 
				{ 
					BitTag = true; 
				} 
				 
				// The string must be at most 32 characters and must survive a parse and reformat;
				// only the reformatted text is stored. If any check fails, the address is selected
				// and focused for correction, and the method falls through to the uint.MaxValue
				// return.
				if (strTemp.Length <= 32 && (m_api.StringToDeviceItem(model, strTemp, out Item, BitTag) == (int) nodeerr.Success) && (m_api.DeviceItemToString(model, Item, out strTemp, BitTag) == (int) nodeerr.Success)) 
				{ 
					m_api["dev,address"] = strTemp; 
					return (int) nodeerr.Success; 
				} 
 
				address.SelectAll(); 
				address.Focus(); 
			} 
			else 
			{ 
				strTemp = (string) m_api["dev,address"]; 
				 
				BitTag = false; 
				if (Group == "guibitdevice") 
				{ 
					BitTag = true; 
				} 
 
				if (m_api.StringToDeviceItem(model, strTemp, out Item, BitTag) == (int) nodeerr.Success) 
				{ 
					m_api.DeviceItemToString(model, Item, out strTemp, BitTag); 
					 
					// The species is read little-endian from bytes 2 and 3 of the item, e.g. bytes
					// 0x05 and 0x00 give 5, which is then looked up in m_Tbl.
					ushort Species = (ushort) (Item[2] | (Item[3] << 8)); 
					string temp = (string)m_Tbl[(int)Species]; 
 
					if (temp != null && temp != "") 
					{ 
						comboDeviceType.Text = temp; 
						 
						if (comboDeviceType.Text == "SP" || comboDeviceType.Text == "SO" || comboDeviceType.Text == "NID") 
						{ 
							address.Enabled = false; 
						} 
						else 
						{ 
							// The text box receives the formatted string with the label stripped
							// from its front, e.g. "NVO7" with label "NVO" leaves "7".
							address.Text = strTemp.Substring(temp.Length); 
						} 
 
						return (int) nodeerr.Success; 
					} 
				} 
				 
				// Reached when the stored address does not parse or its species has no label in
				// m_Tbl. A default item is fetched for the group's address kind and written back
				// as a string.
				byte bGroup; 
				if (Group == "guidsystemdevice") { 
					bGroup = (byte) DEVADDR_GROUP.SNVT; 
				} 
				else if (Group == "guibitdevice") { 
					bGroup = (byte) DEVADDR_GROUP.BOOL; 
				} 
				else { 
					bGroup = (byte)DEVADDR_GROUP.UNSIGNED; 
				} 
				m_api.GetDefaultAddress(model, bGroup, out Item);
				m_api.DeviceItemToString(model ,Item,out strTemp, BitTag);
				m_api["dev,address"] = strTemp; 
				// Runs the load path again, now against the default address just stored.
				return DoDataExchange(bSave);
			} 
 
			return uint.MaxValue; 
		} 
		 
 
		private void ShowHexButtons(bool Show) 
		{ 
			Button		BtnA = (Button)ControlGet("BtnA"); 
			Button		BtnB = (Button)ControlGet("BtnB"); 
			Button		BtnC = (Button)ControlGet("BtnC"); 
			Button		BtnD = (Button)ControlGet("BtnD"); 
			Button		BtnE = (Button)ControlGet("BtnE"); 
			Button		BtnF = (Button)ControlGet("BtnF"); 
 
			BtnA.Visible = Show; 
			BtnB.Visible = Show; 
			BtnC.Visible = Show; 
			BtnD.Visible = Show; 
			BtnE.Visible = Show; 
			BtnF.Visible = Show; 
		} 
 
		private void ComboDeviceType_SelectedIndexChanged(object sender, EventArgs e) 
		{ 
			TextBox TxtBoxAddress = (TextBox)ControlGet("EditAddress"); 
			ComboBox ComboBoxType = (ComboBox)ControlGet("ComboDeviceType");			 
			 
			// Uses the same three labels that DoDataExchange treats as carrying no address text.
			if((string)ComboBoxType.SelectedItem == "SP" || (string)ComboBoxType.SelectedItem == "SO" || (string)ComboBoxType.SelectedItem == "NID") 
			{ 
				TxtBoxAddress.Enabled = false; 
			} 
			else 
			{ 
				TxtBoxAddress.Enabled = true; 
			} 
		} 
 
		 
	} 
} 
