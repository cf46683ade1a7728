/*
 * Provides a LONWORKS-specific LAN port settings panel on top of the base EditDriver port control.
 * It adds a configuration-server address and port, and a button that opens the SNVT configuration
 * dialog. It also hides the timeout, retry and tx-wait controls it looks up by name.
 * DoDataExchange moves each field to or from a "[lan],<name>" property entry, skips saving
 * out-of-range values, and then saves or loads the NV list through the one SNVTConfig instance.
 * The constructor's lookups need InitializeComponent to have run first.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using BradeVel.BaseClasses.EditDriver;

#endregion

namespace BradeVel.Drivers.LONWORKS
{
	/// <summary>
	/// Summary description for PortLANControl.
	/// </summary>
	public class PortLANControl : BradeVel.BaseClasses.EditDriver.PortLANControl
	{

		public const string LONWORKS_PROP_UDP_ENTRY = "[udp],{0}";
		/// <summary>
		/// Each key built here fills "{0}" with a field name, so "timeout" becomes "[lan],timeout".
		/// The same prefix is handed to SNVTConfig.
		/// </summary>
		private const string LONWORKS_PROP_LAN_ENTRY = "[lan],{0}";

		private System.Windows.Forms.Label       lbIPAddress;
		private System.Windows.Forms.Label       label1;
		private IPControl                        ipCfgServerAddress;
		private System.Windows.Forms.NumericUpDown    udCfgServerPort;
		private System.Windows.Forms.Button            btSNVTConfig;

		/// <summary>
		/// Created once in the constructor and shared by the button handler and DoDataExchange.
		/// </summary>
		private SNVTConfig m_clSNVTConfig;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
    
		public PortLANControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			ControlEnable("rdUDP",false);
			TcpMode = enMode.Server;
			NumericUpDown	udMyPort = (NumericUpDown)ControlGet("udMyPort");
			// This range matches the check DoDataExchange applies before saving the local port.
			udMyPort.Minimum = 1024;
			udMyPort.Maximum = 65535;
			//Just in case some one was using the old driver and then ...
			NumericUpDown control = (NumericUpDown)ControlGet("udTimeout");
			// Hidden controls still take part in DoDataExchange, so their stored values are loaded
			// and re-saved.
			control.Enabled = false;
			control.Visible = false;
			control = (NumericUpDown) ControlGet("udTxWait");
			control.Enabled = false;
			control.Visible = false;
			NumericUpDown	udRetry = (NumericUpDown)ControlGet("udRetry");
			udRetry.Enabled = false;
			udRetry.Visible = false;
			
			//Hide the labesl that go with those controls
			Label text = (Label) ControlGet("label3");
			text.Visible = false;
			text = (Label) ControlGet("label4");
			text.Visible = false;
			text = (Label) ControlGet("label7");
			text.Visible = false;
			text = (Label) ControlGet("label9");
			text.Visible = false;
			text = (Label) ControlGet("label10");
			text.Visible = false;

			m_clSNVTConfig = new SNVTConfig(LONWORKS_PROP_LAN_ENTRY);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PortLANControl));
			this.ipCfgServerAddress = new BradeVel.BaseClasses.EditDriver.IPControl();
			this.lbIPAddress = new System.Windows.Forms.Label();
			this.udCfgServerPort = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.btSNVTConfig = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.udCfgServerPort)).BeginInit();
			this.SuspendLayout();
			// 
			// ipCfgServerAddress
			// 
			this.ipCfgServerAddress.AccessibleDescription = resources.GetString("ipCfgServerAddress.AccessibleDescription");
			this.ipCfgServerAddress.AccessibleName = resources.GetString("ipCfgServerAddress.AccessibleName");
			this.ipCfgServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ipCfgServerAddress.Anchor")));
			this.ipCfgServerAddress.AutoScroll = ((bool)(resources.GetObject("ipCfgServerAddress.AutoScroll")));
			this.ipCfgServerAddress.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("ipCfgServerAddress.AutoScrollMargin")));
			this.ipCfgServerAddress.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("ipCfgServerAddress.AutoScrollMinSize")));
			this.ipCfgServerAddress.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ipCfgServerAddress.BackgroundImage")));
			this.ipCfgServerAddress.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ipCfgServerAddress.Dock")));
			this.ipCfgServerAddress.Enabled = ((bool)(resources.GetObject("ipCfgServerAddress.Enabled")));
			this.ipCfgServerAddress.Font = ((System.Drawing.Font)(resources.GetObject("ipCfgServerAddress.Font")));
			this.ipCfgServerAddress.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ipCfgServerAddress.ImeMode")));
			this.ipCfgServerAddress.Location = ((System.Drawing.Point)(resources.GetObject("ipCfgServerAddress.Location")));
			this.ipCfgServerAddress.Name = "ipCfgServerAddress";
			this.ipCfgServerAddress.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ipCfgServerAddress.RightToLeft")));
			this.ipCfgServerAddress.Size = ((System.Drawing.Size)(resources.GetObject("ipCfgServerAddress.Size")));
			this.ipCfgServerAddress.TabIndex = ((int)(resources.GetObject("ipCfgServerAddress.TabIndex")));
			this.ipCfgServerAddress.Visible = ((bool)(resources.GetObject("ipCfgServerAddress.Visible")));
			// 
			// lbIPAddress
			// 
			this.lbIPAddress.AccessibleDescription = resources.GetString("lbIPAddress.AccessibleDescription");
			this.lbIPAddress.AccessibleName = resources.GetString("lbIPAddress.AccessibleName");
			this.lbIPAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lbIPAddress.Anchor")));
			this.lbIPAddress.AutoSize = ((bool)(resources.GetObject("lbIPAddress.AutoSize")));
			this.lbIPAddress.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lbIPAddress.Dock")));
			this.lbIPAddress.Enabled = ((bool)(resources.GetObject("lbIPAddress.Enabled")));
			this.lbIPAddress.Font = ((System.Drawing.Font)(resources.GetObject("lbIPAddress.Font")));
			this.lbIPAddress.Image = ((System.Drawing.Image)(resources.GetObject("lbIPAddress.Image")));
			this.lbIPAddress.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lbIPAddress.ImageAlign")));
			this.lbIPAddress.ImageIndex = ((int)(resources.GetObject("lbIPAddress.ImageIndex")));
			this.lbIPAddress.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lbIPAddress.ImeMode")));
			this.lbIPAddress.Location = ((System.Drawing.Point)(resources.GetObject("lbIPAddress.Location")));
			this.lbIPAddress.Name = "lbIPAddress";
			this.lbIPAddress.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lbIPAddress.RightToLeft")));
			this.lbIPAddress.Size = ((System.Drawing.Size)(resources.GetObject("lbIPAddress.Size")));
			this.lbIPAddress.TabIndex = ((int)(resources.GetObject("lbIPAddress.TabIndex")));
			this.lbIPAddress.Text = resources.GetString("lbIPAddress.Text");
			this.lbIPAddress.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lbIPAddress.TextAlign")));
			this.lbIPAddress.Visible = ((bool)(resources.GetObject("lbIPAddress.Visible")));
			// 
			// udCfgServerPort
			// 
			this.udCfgServerPort.AccessibleDescription = resources.GetString("udCfgServerPort.AccessibleDescription");
			this.udCfgServerPort.AccessibleName = resources.GetString("udCfgServerPort.AccessibleName");
			this.udCfgServerPort.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("udCfgServerPort.Anchor")));
			this.udCfgServerPort.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("udCfgServerPort.Dock")));
			this.udCfgServerPort.Enabled = ((bool)(resources.GetObject("udCfgServerPort.Enabled")));
			this.udCfgServerPort.Font = ((System.Drawing.Font)(resources.GetObject("udCfgServerPort.Font")));
			this.udCfgServerPort.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("udCfgServerPort.ImeMode")));
			this.udCfgServerPort.Location = ((System.Drawing.Point)(resources.GetObject("udCfgServerPort.Location")));
			this.udCfgServerPort.Maximum = new System.Decimal(new int[] {
																			65535,
																			0,
																			0,
																			0});
			this.udCfgServerPort.Minimum = new System.Decimal(new int[] {
																			1024,
																			0,
																			0,
																			0});
			this.udCfgServerPort.Name = "udCfgServerPort";
			this.udCfgServerPort.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("udCfgServerPort.RightToLeft")));
			this.udCfgServerPort.Size = ((System.Drawing.Size)(resources.GetObject("udCfgServerPort.Size")));
			this.udCfgServerPort.TabIndex = ((int)(resources.GetObject("udCfgServerPort.TabIndex")));
			this.udCfgServerPort.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("udCfgServerPort.TextAlign")));
			this.udCfgServerPort.ThousandsSeparator = ((bool)(resources.GetObject("udCfgServerPort.ThousandsSeparator")));
			this.udCfgServerPort.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("udCfgServerPort.UpDownAlign")));
			this.udCfgServerPort.Value = new System.Decimal(new int[] {
																		  1024,
																		  0,
																		  0,
																		  0});
			this.udCfgServerPort.Visible = ((bool)(resources.GetObject("udCfgServerPort.Visible")));
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// btSNVTConfig
			// 
			this.btSNVTConfig.AccessibleDescription = resources.GetString("btSNVTConfig.AccessibleDescription");
			this.btSNVTConfig.AccessibleName = resources.GetString("btSNVTConfig.AccessibleName");
			this.btSNVTConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btSNVTConfig.Anchor")));
			this.btSNVTConfig.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btSNVTConfig.BackgroundImage")));
			this.btSNVTConfig.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btSNVTConfig.Dock")));
			this.btSNVTConfig.Enabled = ((bool)(resources.GetObject("btSNVTConfig.Enabled")));
			this.btSNVTConfig.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btSNVTConfig.FlatStyle")));
			this.btSNVTConfig.Font = ((System.Drawing.Font)(resources.GetObject("btSNVTConfig.Font")));
			this.btSNVTConfig.Image = ((System.Drawing.Image)(resources.GetObject("btSNVTConfig.Image")));
			this.btSNVTConfig.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btSNVTConfig.ImageAlign")));
			this.btSNVTConfig.ImageIndex = ((int)(resources.GetObject("btSNVTConfig.ImageIndex")));
			this.btSNVTConfig.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btSNVTConfig.ImeMode")));
			this.btSNVTConfig.Location = ((System.Drawing.Point)(resources.GetObject("btSNVTConfig.Location")));
			this.btSNVTConfig.Name = "btSNVTConfig";
			this.btSNVTConfig.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btSNVTConfig.RightToLeft")));
			this.btSNVTConfig.Size = ((System.Drawing.Size)(resources.GetObject("btSNVTConfig.Size")));
			this.btSNVTConfig.TabIndex = ((int)(resources.GetObject("btSNVTConfig.TabIndex")));
			this.btSNVTConfig.Text = resources.GetString("btSNVTConfig.Text");
			this.btSNVTConfig.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btSNVTConfig.TextAlign")));
			this.btSNVTConfig.Visible = ((bool)(resources.GetObject("btSNVTConfig.Visible")));
			this.btSNVTConfig.Click += new System.EventHandler(this.btSNVTConfig_Click);
			// 
			// PortLANControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.btSNVTConfig);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.udCfgServerPort);
			this.Controls.Add(this.ipCfgServerAddress);
			this.Controls.Add(this.lbIPAddress);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "PortLANControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Controls.SetChildIndex(this.lbIPAddress, 0);
			this.Controls.SetChildIndex(this.ipCfgServerAddress, 0);
			this.Controls.SetChildIndex(this.udCfgServerPort, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.btSNVTConfig, 0);
			((System.ComponentModel.ISupportInitialize)(this.udCfgServerPort)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Performs data exchange with the dialog controls
		/// </summary>
		/// <param name="bSave">True if the data is to be saved, false if it is to be retrieved</param>
		public override UInt32 DoDataExchange(bool bSave)
		{	
			NumericUpDown	udTimeout = (NumericUpDown)ControlGet("udTimeout");
			// On load every field is read. On save a field is written only when its value is in
			// range, so a timeout of 0 leaves its entry unwritten here.
			if(!bSave || (udTimeout.Value >= 1 && udTimeout.Value <= 127))
			{
				DDX_Text(bSave, udTimeout, string.Format(LONWORKS_PROP_LAN_ENTRY, "timeout"));
			}

			NumericUpDown	udRetry = (NumericUpDown)ControlGet("udRetry");
			// The 0x00 and 0xFF bounds limit the value to a single byte, 0 to 255.
			if(!bSave || (udRetry.Value >= 0x00 && udRetry.Value <= 0xFF))
			{
				DDX_Text(bSave, udRetry, string.Format(LONWORKS_PROP_LAN_ENTRY, "retry"));
			}

			NumericUpDown	udTxWait = (NumericUpDown)ControlGet("udTxWait");
			if(!bSave || (udTxWait.Value >= 0x00 && udTxWait.Value <= 0xFF))
			{
				DDX_Text(bSave, udTxWait, string.Format(LONWORKS_PROP_LAN_ENTRY, "txwait"));
			}

			NumericUpDown	udMyPort = (NumericUpDown)ControlGet("udMyPort");
			if(!bSave || (udMyPort.Value >= 1024 && udMyPort.Value <= 65535))
			{
				DDX_Text(bSave, udMyPort, string.Format(LONWORKS_PROP_LAN_ENTRY, "myport"));
			}
			CheckBox	chAutoAlloc = (CheckBox)ControlGet("chAutoAlloc");
			DDX_Check(bSave, chAutoAlloc, string.Format(LONWORKS_PROP_LAN_ENTRY, "portauto"));
			// The server address is exchanged without any range check.
			DDX_Text(bSave, ipCfgServerAddress, string.Format(LONWORKS_PROP_LAN_ENTRY, "CfgServerAddress"));
			if(!bSave || (udCfgServerPort.Value >= 1024 && udCfgServerPort.Value <= 65535))
			{
				DDX_Text(bSave, udCfgServerPort, string.Format(LONWORKS_PROP_LAN_ENTRY, "CfgServerPort"));
			}
			//Get and set Config List, and Init List.
			if (bSave)
			{
				m_clSNVTConfig.SaveNVList(m_api, LONWORKS_PROP_LAN_ENTRY);
			} 
			else 
			{
				m_clSNVTConfig.m_bSNVTConfigListInitExists = m_clSNVTConfig.LoadNVList(m_api, LONWORKS_PROP_LAN_ENTRY);
			}
			// Returns 0 even when some fields were skipped for being out of range.
			return (0);
		}

		private void btSNVTConfig_Click(object sender, System.EventArgs e)
		{
			// Edits made in the dialog stay on the shared instance, which DoDataExchange(true)
			// later saves.
			m_clSNVTConfig.ShowDialog();
		}
	}
}
