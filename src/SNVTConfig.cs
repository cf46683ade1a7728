/*
 * Edits how many input and output network variables each SNVT type gets, then writes the result to
 * the driver's NV and EXT files and writes the program ID back through the driver API. A caller
 * must first call LoadNVList or LoadSNVTConfigIndexerInfo, because only those set m_api and
 * m_ProgramID, which the Load handler then uses. Load picks the XML SNVT list for that program ID
 * (IDs of 100 and up use list 0), reads the saved NV file into m_SNVTConfigListInit keyed by SNVT
 * index, and merges it into the working array m_SNVTConfigList. The type combo, both up-downs and
 * the read-only text boxes all read and write that one array through m_SNVTConfigInfo, which maps
 * a type name to its array position. OK validates the totals and program ID before SaveNVList
 * turns each entry into NV file records through GetSNVTInfo and GetSubElements, while a second
 * public pair stores the same data as comma-separated text under numbered SNVT keys.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BradeVel.Drivers.LONWORKS;
using BradeVel.BaseClasses.EditDriver;
using System.Xml.Serialization;

namespace BradeVel.Drivers.LONWORKS {
    /// <summary>
    /// Summary description for SNVTConfig.
    /// </summary>
    public class SNVTConfig : System.Windows.Forms.Form {
        /// <summary>
        /// Number of "SNVTnnn" keys scanned or written by the indexer methods;
        /// SaveSNVTConfigIndexerInfo packs four records per key, so 64 keys hold 64 × 4 = 256
        /// records, which matches SNVT_TYPE_COUNT_MAX.
        /// </summary>
        public const int SNVT_TYPE_ENTRY_MAX       = 64;
        /// <summary>
        /// Upper bound on SNVT types, checked against the XML list length, the NV file header count
        /// and the stored SNVTTypeCount.
        /// </summary>
        public const int SNVT_TYPE_COUNT_MAX       = 256;
        /// <summary>
        /// Budget for the sum of all input plus output counts over every type; UpdateRemainingNVs
        /// shows what is left and btOK_Click refuses to save above it.
        /// </summary>
        public const int SNVT_COUNT_MAX            = 1024;
        /// <summary>
        /// Per-type count limit, the same 999 set as Maximum on both count up-downs, and the bound
        /// GetSNVTConfigInfo applies to parsed counts.
        /// </summary>
        public const int INPUT_OUTPUT_COUNT_MAX    = 999;
        /// <summary>
        /// Longest NV name CheckSNVTType accepts; a 10-character name such as "AbHumidity" passes,
        /// while an 11-character one keeps the type out of the combo.
        /// </summary>
        public const int NV_NAME_LEN_MAX           = 10;
        /// <summary>
        /// LoadNetworkVariableListCombo probes XML list keys 0 through this value inclusive, so
        /// list entries with other keys never reach the combo.
        /// </summary>
        public const int MAX_PROGRAM_ID            = 255;
        /// <summary>
        /// Program IDs at or above this value are treated as user IDs: they borrow XML list 0, and
        /// counts stay editable; IDs 1 to 99 lock the counts and program ID.
        /// </summary>
        public const int USER_PROGRAM_ID_MIN       = 100;
        public const int USER_PROGRAM_ID_MAX       = 255;

        /// <summary>
        /// Driver API indexer, assigned by every public load and save method and read again by the
        /// Load handler, so it must be set before the form is shown.
        /// </summary>
        private IDriverAPIs m_api;
        /// <summary>
        /// Working configuration, one entry per SNVT in the selected XML list and in the same
        /// order; every edit and every save goes through this array.
        /// </summary>
        private SNVTConfigInfo[] m_SNVTConfigList; 
        /// <summary>
        /// Maps an SNVT type name (strName) to its position in m_SNVTConfigList; the combo and
        /// up-down handlers use it to find the entry being edited.
        /// </summary>
        private Hashtable m_SNVTConfigInfo;
        /// <summary>
        /// Saved configuration read back from the NV file or the indexer text, in stored order
        /// rather than XML order.
        /// </summary>
        private SNVTConfigInfo[] m_SNVTConfigListInit; 
        /// <summary>
        /// Maps an SNVT Index (type number) to its position in m_SNVTConfigListInit, so the LOAD
        /// merge can find saved counts by type number; a duplicate type number keeps the later
        /// position.
        /// </summary>
        private Hashtable m_SNVTConfigInfoInit;
        /// <summary>
        /// Result of LoadNVList during Load; when false, LOAD mode sets every count to zero instead
        /// of looking up saved values.
        /// </summary>
        public bool m_bSNVTConfigListInitExists;
        private XMLFile m_XMLInfo;
        /// <summary>
        /// Sum of all input and output counts, rebuilt from scratch by UpdateRemainingNVs and
        /// compared with SNVT_COUNT_MAX on OK.
        /// </summary>
        private int m_UsedSNVTs;
        private string m_strEntrySection;
        /// <summary>
        /// Current program ID; set from the API by the load methods, from the list entry by
        /// cbNVList_SelectedIndexChanged, and from udProgramID when OK is pressed.
        /// </summary>
        private int m_ProgramID;
        /// <summary>
        /// Program ID as it stood when the form loaded, so OK can tell whether the user moved away
        /// from a user program ID.
        /// </summary>
        private int m_ProgramIDFirst;
        private XMLFile.SNVTInfo m_SNVTInfo;
        private NVListInfo[] m_NVListInfo;
        /// <summary>
        /// Set by either count handler and cleared at the end of Load; OK only asks the
        /// user-program confirmation when this is true.
        /// </summary>
        private bool m_bConfigurationChanged;
        private EXTFile m_EXTFile;
        private NVFile  m_NVFile;
        private ResourceManager m_RM;

        /// <summary>
        /// One SNVT type together with the input and output counts currently configured for it; the
        /// copy in stSNVT also carries the NV name that is saved.
        /// </summary>
        public struct SNVTConfigInfo {
            public XMLFile.SNVT stSNVT;
            public int iCurrentInputCount;
            public int iCurrentOutputCount;
        }
        /// <summary>
        /// One selectable XML list; entries sit in ascending program ID order, so an entry's array
        /// position equals its item index in cbNVList.
        /// </summary>
        public struct NVListInfo {
            public int iProgramID;
            public string strFileName;
            public string strFileDescription;
        }

        /// <summary>
        /// How SNVTConfigInfoInitialize fills the counts: saved values, all zeros, or the XML
        /// list's defaults.
        /// </summary>
        private enum SNVT_INIT_MODE {
            LOAD        = 0,
            CLEAR       = 1,
            DEFAULTS    = 2
        };

        /// <summary>
        /// strEntrySection is a format string whose {0} receives a key name such as "ProgramID" or
        /// "SNVT003"; the constructor reads no configuration, that happens in the public load
        /// methods and the Load handler.
        /// </summary>
        public SNVTConfig(string strEntrySection) {
            m_strEntrySection = strEntrySection;
            InitializeComponent();

            m_SNVTConfigInfo        = new Hashtable();
            m_SNVTConfigInfoInit    = new Hashtable();
            m_bSNVTConfigListInitExists = false;
            m_UsedSNVTs             = 0;
            m_ProgramID             = 0;
            m_ProgramIDFirst        = 0;
            m_EXTFile               = new EXTFile();
            m_NVFile                = new NVFile();
            // The resource base name is the namespace plus ".String", e.g.
            // "BradeVel.Drivers.LONWORKS.String".
            string strClassName     = string.Format("{0}.String", GetType().Namespace);
            // All message box texts and titles in this form are looked up by key through this
            // manager.
            m_RM = new System.Resources.ResourceManager(strClassName, System.Reflection.Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.ComboBox cbSNVTType;
        private System.Windows.Forms.NumericUpDown udInputCount;
        private System.Windows.Forms.NumericUpDown udOutputCount;
        private System.Windows.Forms.Label lbSNVT;
        private System.Windows.Forms.Label lbInputCount;
        private System.Windows.Forms.Label lbOutputCount;
        private System.Windows.Forms.Label lbNvName;
        private System.Windows.Forms.TextBox tbNvName;
        private System.Windows.Forms.Label lbRemainingSNVTs;
        private System.Windows.Forms.TextBox tbRemainingSNVTs;
        private System.Windows.Forms.TextBox tbUsedSNVTs;
        private System.Windows.Forms.Label lbUsedSNVTs;
        private System.Windows.Forms.Button btReset;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.TextBox tbInputAddressList;
        private System.Windows.Forms.TextBox tbOutputAddressList;
        private System.Windows.Forms.Label lbNetworkVariableListType;
        private System.Windows.Forms.ComboBox cbNVList;
        private System.Windows.Forms.TextBox tbNVListComment;
        private System.Windows.Forms.NumericUpDown udProgramID;
        private System.Windows.Forms.Label lbProgramID;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Builds the controls; both count up-downs route ValueChanged and Leave to the same
        /// handler so a typed value is stored even before the control commits it, and the sample
        /// texts in the boxes are replaced once Load selects a type.
        /// </summary>
        private void InitializeComponent() {
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.cbSNVTType = new System.Windows.Forms.ComboBox();
            this.udInputCount = new System.Windows.Forms.NumericUpDown();
            this.udOutputCount = new System.Windows.Forms.NumericUpDown();
            this.lbSNVT = new System.Windows.Forms.Label();
            this.lbInputCount = new System.Windows.Forms.Label();
            this.lbOutputCount = new System.Windows.Forms.Label();
            this.lbNvName = new System.Windows.Forms.Label();
            this.tbNvName = new System.Windows.Forms.TextBox();
            this.lbRemainingSNVTs = new System.Windows.Forms.Label();
            this.tbRemainingSNVTs = new System.Windows.Forms.TextBox();
            this.tbUsedSNVTs = new System.Windows.Forms.TextBox();
            this.lbUsedSNVTs = new System.Windows.Forms.Label();
            this.btReset = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.tbInputAddressList = new System.Windows.Forms.TextBox();
            this.tbOutputAddressList = new System.Windows.Forms.TextBox();
            this.lbNetworkVariableListType = new System.Windows.Forms.Label();
            this.cbNVList = new System.Windows.Forms.ComboBox();
            this.tbNVListComment = new System.Windows.Forms.TextBox();
            this.udProgramID = new System.Windows.Forms.NumericUpDown();
            this.lbProgramID = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.udInputCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOutputCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udProgramID)).BeginInit();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btCancel.Location = new System.Drawing.Point(408, 251);
            this.btCancel.Name = "btCancel";
            this.btCancel.TabIndex = 12;
            this.btCancel.Text = "Cancel";
            // 
            // btOK
            // 
            this.btOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btOK.Location = new System.Drawing.Point(328, 251);
            this.btOK.Name = "btOK";
            this.btOK.TabIndex = 11;
            this.btOK.Text = "OK";
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // cbSNVTType
            // 
            this.cbSNVTType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSNVTType.ItemHeight = 13;
            this.cbSNVTType.Location = new System.Drawing.Point(16, 95);
            this.cbSNVTType.Name = "cbSNVTType";
            this.cbSNVTType.Size = new System.Drawing.Size(144, 21);
            this.cbSNVTType.TabIndex = 13;
            this.cbSNVTType.SelectedIndexChanged += new System.EventHandler(this.cbSNVTType_SelectedIndexChanged);
            // 
            // udInputCount
            // 
            this.udInputCount.Location = new System.Drawing.Point(256, 95);
            this.udInputCount.Maximum = new decimal(new int[] {
                                                                  999,
                                                                  0,
                                                                  0,
                                                                  0});
            this.udInputCount.Name = "udInputCount";
            this.udInputCount.Size = new System.Drawing.Size(112, 20);
            this.udInputCount.TabIndex = 1006;
            this.udInputCount.ValueChanged += new System.EventHandler(this.udInputCount_ValueChanged);
            this.udInputCount.Leave += new System.EventHandler(this.udInputCount_ValueChanged);
            // 
            // udOutputCount
            // 
            this.udOutputCount.Location = new System.Drawing.Point(368, 95);
            this.udOutputCount.Maximum = new decimal(new int[] {
                                                                   999,
                                                                   0,
                                                                   0,
                                                                   0});
            this.udOutputCount.Name = "udOutputCount";
            this.udOutputCount.Size = new System.Drawing.Size(112, 20);
            this.udOutputCount.TabIndex = 1007;
            this.udOutputCount.ValueChanged += new System.EventHandler(this.udOutputCount_ValueChanged);
            this.udOutputCount.Leave += new System.EventHandler(this.udOutputCount_ValueChanged);
            // 
            // lbSNVT
            // 
            this.lbSNVT.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbSNVT.Location = new System.Drawing.Point(16, 69);
            this.lbSNVT.Name = "lbSNVT";
            this.lbSNVT.Size = new System.Drawing.Size(112, 25);
            this.lbSNVT.TabIndex = 1008;
            this.lbSNVT.Text = "SNVT Type";
            this.lbSNVT.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbInputCount
            // 
            this.lbInputCount.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbInputCount.Location = new System.Drawing.Point(256, 69);
            this.lbInputCount.Name = "lbInputCount";
            this.lbInputCount.Size = new System.Drawing.Size(112, 25);
            this.lbInputCount.TabIndex = 1009;
            this.lbInputCount.Text = "Input Count";
            this.lbInputCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbOutputCount
            // 
            this.lbOutputCount.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbOutputCount.Location = new System.Drawing.Point(368, 69);
            this.lbOutputCount.Name = "lbOutputCount";
            this.lbOutputCount.Size = new System.Drawing.Size(112, 25);
            this.lbOutputCount.TabIndex = 1010;
            this.lbOutputCount.Text = "Output Count";
            this.lbOutputCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbNvName
            // 
            this.lbNvName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbNvName.Location = new System.Drawing.Point(160, 69);
            this.lbNvName.Name = "lbNvName";
            this.lbNvName.Size = new System.Drawing.Size(96, 25);
            this.lbNvName.TabIndex = 1011;
            this.lbNvName.Text = "NV Name";
            this.lbNvName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbNvName
            // 
            this.tbNvName.Location = new System.Drawing.Point(160, 95);
            this.tbNvName.Name = "tbNvName";
            this.tbNvName.ReadOnly = true;
            this.tbNvName.Size = new System.Drawing.Size(96, 20);
            this.tbNvName.TabIndex = 1012;
            this.tbNvName.Text = "AbHumidity";
            // 
            // lbRemainingSNVTs
            // 
            this.lbRemainingSNVTs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbRemainingSNVTs.Location = new System.Drawing.Point(368, 217);
            this.lbRemainingSNVTs.Name = "lbRemainingSNVTs";
            this.lbRemainingSNVTs.Size = new System.Drawing.Size(64, 24);
            this.lbRemainingSNVTs.TabIndex = 1013;
            this.lbRemainingSNVTs.Text = "Remaining:";
            this.lbRemainingSNVTs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbRemainingSNVTs
            // 
            this.tbRemainingSNVTs.Location = new System.Drawing.Point(440, 217);
            this.tbRemainingSNVTs.Name = "tbRemainingSNVTs";
            this.tbRemainingSNVTs.ReadOnly = true;
            this.tbRemainingSNVTs.Size = new System.Drawing.Size(40, 20);
            this.tbRemainingSNVTs.TabIndex = 1014;
            this.tbRemainingSNVTs.Text = "1024";
            // 
            // tbUsedSNVTs
            // 
            this.tbUsedSNVTs.Location = new System.Drawing.Point(328, 217);
            this.tbUsedSNVTs.Name = "tbUsedSNVTs";
            this.tbUsedSNVTs.ReadOnly = true;
            this.tbUsedSNVTs.Size = new System.Drawing.Size(40, 20);
            this.tbUsedSNVTs.TabIndex = 1016;
            this.tbUsedSNVTs.Text = "0";
            // 
            // lbUsedSNVTs
            // 
            this.lbUsedSNVTs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbUsedSNVTs.Location = new System.Drawing.Point(256, 217);
            this.lbUsedSNVTs.Name = "lbUsedSNVTs";
            this.lbUsedSNVTs.Size = new System.Drawing.Size(64, 24);
            this.lbUsedSNVTs.TabIndex = 1015;
            this.lbUsedSNVTs.Text = "Used NVs:";
            this.lbUsedSNVTs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btReset
            // 
            this.btReset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btReset.Location = new System.Drawing.Point(16, 121);
            this.btReset.Name = "btReset";
            this.btReset.Size = new System.Drawing.Size(96, 23);
            this.btReset.TabIndex = 1017;
            this.btReset.Text = "Clear NVs";
            this.btReset.Click += new System.EventHandler(this.btReset_Click);
            // 
            // btExport
            // 
            this.btExport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btExport.Location = new System.Drawing.Point(16, 156);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(96, 23);
            this.btExport.TabIndex = 1018;
            this.btExport.Text = "Export NVs";
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // tbInputAddressList
            // 
            this.tbInputAddressList.Location = new System.Drawing.Point(256, 121);
            this.tbInputAddressList.Multiline = true;
            this.tbInputAddressList.Name = "tbInputAddressList";
            this.tbInputAddressList.ReadOnly = true;
            this.tbInputAddressList.Size = new System.Drawing.Size(112, 88);
            this.tbInputAddressList.TabIndex = 1020;
            this.tbInputAddressList.Text = "nviAbHumidity000";
            this.tbInputAddressList.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbOutputAddressList
            // 
            this.tbOutputAddressList.Location = new System.Drawing.Point(368, 121);
            this.tbOutputAddressList.Multiline = true;
            this.tbOutputAddressList.Name = "tbOutputAddressList";
            this.tbOutputAddressList.ReadOnly = true;
            this.tbOutputAddressList.Size = new System.Drawing.Size(112, 88);
            this.tbOutputAddressList.TabIndex = 1021;
            this.tbOutputAddressList.Text = "nvoAbHumidity000";
            this.tbOutputAddressList.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbNetworkVariableListType
            // 
            this.lbNetworkVariableListType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbNetworkVariableListType.Location = new System.Drawing.Point(16, 9);
            this.lbNetworkVariableListType.Name = "lbNetworkVariableListType";
            this.lbNetworkVariableListType.Size = new System.Drawing.Size(128, 25);
            this.lbNetworkVariableListType.TabIndex = 1024;
            this.lbNetworkVariableListType.Text = "Network Variable List";
            this.lbNetworkVariableListType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbNVList
            // 
            this.cbNVList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNVList.ItemHeight = 13;
            this.cbNVList.Location = new System.Drawing.Point(16, 35);
            this.cbNVList.Name = "cbNVList";
            this.cbNVList.Size = new System.Drawing.Size(144, 21);
            this.cbNVList.TabIndex = 1025;
            this.cbNVList.SelectedIndexChanged += new System.EventHandler(this.cbNVList_SelectedIndexChanged);
            // 
            // tbNVListComment
            // 
            this.tbNVListComment.Location = new System.Drawing.Point(160, 35);
            this.tbNVListComment.Name = "tbNVListComment";
            this.tbNVListComment.ReadOnly = true;
            this.tbNVListComment.Size = new System.Drawing.Size(256, 20);
            this.tbNVListComment.TabIndex = 1026;
            this.tbNVListComment.Text = "File Description";
            // 
            // udProgramID
            // 
            this.udProgramID.Location = new System.Drawing.Point(416, 35);
            this.udProgramID.Maximum = new decimal(new int[] {
                                                                 255,
                                                                 0,
                                                                 0,
                                                                 0});
            this.udProgramID.Name = "udProgramID";
            this.udProgramID.Size = new System.Drawing.Size(64, 20);
            this.udProgramID.TabIndex = 1027;
            // 
            // lbProgramID
            // 
            this.lbProgramID.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbProgramID.Location = new System.Drawing.Point(416, 9);
            this.lbProgramID.Name = "lbProgramID";
            this.lbProgramID.Size = new System.Drawing.Size(64, 25);
            this.lbProgramID.TabIndex = 1028;
            this.lbProgramID.Text = "Program ID";
            this.lbProgramID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SNVTConfig
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(496, 283);
            this.ControlBox = false;
            this.Controls.Add(this.lbProgramID);
            this.Controls.Add(this.udProgramID);
            this.Controls.Add(this.tbNVListComment);
            this.Controls.Add(this.tbOutputAddressList);
            this.Controls.Add(this.tbInputAddressList);
            this.Controls.Add(this.tbUsedSNVTs);
            this.Controls.Add(this.tbRemainingSNVTs);
            this.Controls.Add(this.tbNvName);
            this.Controls.Add(this.cbNVList);
            this.Controls.Add(this.lbNetworkVariableListType);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.btReset);
            this.Controls.Add(this.lbUsedSNVTs);
            this.Controls.Add(this.lbRemainingSNVTs);
            this.Controls.Add(this.lbNvName);
            this.Controls.Add(this.lbOutputCount);
            this.Controls.Add(this.lbInputCount);
            this.Controls.Add(this.lbSNVT);
            this.Controls.Add(this.udOutputCount);
            this.Controls.Add(this.udInputCount);
            this.Controls.Add(this.cbSNVTType);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Name = "SNVTConfig";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SNVT Configuration";
            this.Load += new System.EventHandler(this.SNVTConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.udInputCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOutputCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udProgramID)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Runs when the form is shown: finds the XML list, fills the list combo, reads the saved
        /// NV file and merges it, cancelling the dialog if the XML data cannot be used.
        /// </summary>
        private void SNVTConfig_Load(object sender, System.EventArgs e) {
            // Remembered before the combo handler below overwrites m_ProgramID, so btOK_Click can
            // compare against the starting value.
            m_ProgramIDFirst = m_ProgramID;
            m_XMLInfo = new XMLFile();
            int iProgramID = m_ProgramID;
            // User program IDs have no XML list of their own; for example ID 120 looks up list 0.
            if (m_ProgramID >= USER_PROGRAM_ID_MIN) {
                iProgramID = 0;
            }
            // Missing list file index or no entry for the ID ends the dialog with Cancel before
            // any array is allocated.
            if (!m_XMLInfo.LoadXMLFileList() || !m_XMLInfo.m_TblXMLFileList.ContainsKey(iProgramID)) {
                MessageBox.Show(m_RM.GetString("LONWORKS_XML_FILE_ERROR_MSG"), 
                                m_RM.GetString("LONWORKS_XML_FILE_ERROR_TITLE"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                // Setting DialogResult before Close inside Load makes ShowDialog return Cancel to
                // the caller.
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            m_SNVTInfo = (XMLFile.SNVTInfo)m_XMLInfo.m_TblXMLFileList[iProgramID];
            // The entry must fit the 256-type limit and carry the same ProgramID as the key it was
            // stored under.
            if ((m_SNVTInfo.SNVTList.Length > SNVT_TYPE_COUNT_MAX) || (m_SNVTInfo.ProgramID != iProgramID)) {
                MessageBox.Show(m_RM.GetString("LONWORKS_XML_FILE_ERROR_MSG2"), 
                                m_RM.GetString("LONWORKS_XML_FILE_ERROR_TITLE"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            // Allocated here so SNVTConfigInfoInitialize has an array even when setting the combo
            // below does not raise its change event.
            m_SNVTConfigList        = new SNVTConfigInfo[m_SNVTInfo.SNVTList.Length]; 
            LoadNetworkVariableListCombo();
            // Selecting the item raises cbNVList_SelectedIndexChanged, which reallocates the
            // working array, applies DEFAULTS counts, sets m_ProgramID to the list's ID and
            // enables or disables the count controls; for a user ID such as 120 this temporarily
            // sets m_ProgramID to 0.
            cbNVList.SelectedItem   = m_SNVTInfo.strFileName;
            tbNVListComment.Text    = m_SNVTInfo.strFileDescription;
            // Rereads m_ProgramID from the API, undoing the temporary value the combo handler set,
            // and fills the saved arrays; with m_api still null it returns false.
            m_bSNVTConfigListInitExists = LoadNVList(m_api, m_strEntrySection);
            // LOAD replaces the defaults applied above: types found in the saved data get their
            // saved counts and NV name, all others get zero, so with no saved file every count
            // becomes zero rather than the XML default.
            SNVTConfigInfoInitialize(SNVT_INIT_MODE.LOAD);
            // udProgramID has a Maximum of 255, so the program ID read from the API must lie in 0
            // to 255 here.
            udProgramID.Value = m_ProgramID;
            // Setting the type combo during initialization rewrites the up-downs, whose handlers
            // mark the configuration changed; clearing the flag last means only user edits count.
            m_bConfigurationChanged = false;
        }

        /// <summary>
        /// Fills cbNVList and m_NVListInfo from the XML file table by probing program IDs 0 to 255
        /// in ascending order; for keys 0, 5 and 130 the combo items are 0 → ID 0, 1 → ID 5, 2 → ID
        /// 130.
        /// </summary>
        private void LoadNetworkVariableListCombo() {
            cbNVList.Items.Clear();
            if (m_XMLInfo.m_TblXMLFileList.Count < 1) {
                return;
            }
            m_NVListInfo            = new NVListInfo[m_XMLInfo.m_TblXMLFileList.Count];
            int iProgramIDIndex     = 0;
            for (int ii = 0; ii <= MAX_PROGRAM_ID; ++ii) {
                if (!m_XMLInfo.m_TblXMLFileList.ContainsKey(ii)) { 
                    continue;
                }
                XMLFile.SNVTInfo stSNVT = (XMLFile.SNVTInfo)m_XMLInfo.m_TblXMLFileList[ii];
                m_NVListInfo[iProgramIDIndex].iProgramID        = ii;
                m_NVListInfo[iProgramIDIndex].strFileName       = stSNVT.strFileName;
                m_NVListInfo[iProgramIDIndex].strFileDescription= stSNVT.strFileDescription;
                cbNVList.Items.Add(m_NVListInfo[iProgramIDIndex].strFileName);
                ++iProgramIDIndex;
            }
        }

        /// <summary>
        /// Rebuilds the working array, the name map and the type combo from m_SNVTInfo for the
        /// given mode; it expects m_SNVTConfigList to have the same length as m_SNVTInfo.SNVTList
        /// and the list to hold at least one type.
        /// </summary>
        private void SNVTConfigInfoInitialize(SNVT_INIT_MODE Mode) {
            if (!Enum.IsDefined(typeof(SNVT_INIT_MODE), Mode)) {
                return;
            }
            cbSNVTType.Items.Clear();
            m_SNVTConfigInfo.Clear();
            for (int ii = 0; ii < m_SNVTInfo.SNVTList.Length; ++ii) {
                // Every mode starts from the XML entry, so CLEAR and DEFAULTS also drop any saved
                // NV name; only LOAD copies the saved name back.
                m_SNVTConfigList[ii].stSNVT     = m_SNVTInfo.SNVTList[ii];
                switch (Mode) {
                    case SNVT_INIT_MODE.LOAD:
                        // Saved data is matched by SNVT type number, not by position, because the
                        // NV file may list the types in a different order from the XML list.
                        if (m_bSNVTConfigListInitExists && m_SNVTConfigInfoInit.ContainsKey(m_SNVTConfigList[ii].stSNVT.Index)) {
                            int iIndex = (int)m_SNVTConfigInfoInit[m_SNVTConfigList[ii].stSNVT.Index];
                            m_SNVTConfigList[ii].iCurrentInputCount = m_SNVTConfigListInit[iIndex].iCurrentInputCount;
                            m_SNVTConfigList[ii].iCurrentOutputCount = m_SNVTConfigListInit[iIndex].iCurrentOutputCount;
                            m_SNVTConfigList[ii].stSNVT.strNvName = m_SNVTConfigListInit[iIndex].stSNVT.strNvName;
                        }
                        else {
                            m_SNVTConfigList[ii].iCurrentInputCount = 0;
                            m_SNVTConfigList[ii].iCurrentOutputCount = 0;
                        }
                        break;

                    case SNVT_INIT_MODE.CLEAR:
                        m_SNVTConfigList[ii].iCurrentInputCount = 0;
                        m_SNVTConfigList[ii].iCurrentOutputCount= 0;
                        break;

                    case SNVT_INIT_MODE.DEFAULTS:
                        m_SNVTConfigList[ii].iCurrentInputCount = m_SNVTInfo.SNVTList[ii].DefaultInputCount;
                        m_SNVTConfigList[ii].iCurrentOutputCount= m_SNVTInfo.SNVTList[ii].DefaultOutputCount;
                        break;
                }
                // Every type is mapped by name, including those CheckSNVTType keeps out of the
                // combo, so their counts still take part in totals and saves.
                m_SNVTConfigInfo[m_SNVTInfo.SNVTList[ii].strName] = ii;
                if (CheckSNVTType(m_SNVTInfo.SNVTList[ii])) {
                    cbSNVTType.Items.Add(m_SNVTInfo.SNVTList[ii].strName);
                }
                // This running total is discarded: UpdateRemainingNVs below resets m_UsedSNVTs and
                // recomputes it from the whole array.
                m_UsedSNVTs += (m_SNVTConfigList[ii].iCurrentInputCount + m_SNVTConfigList[ii].iCurrentOutputCount);
            }
            // Selecting the first type raises cbSNVTType_SelectedIndexChanged, which loads its
            // counts and name into the controls.
            cbSNVTType.SelectedItem = m_SNVTInfo.SNVTList[0].strName;
            UpdateRemainingNVs();
        }

        /// <summary>
        /// Decides whether a type may appear in the combo: type name 1 to 32 characters, NV name 1
        /// to NV_NAME_LEN_MAX, default counts at most 999, Index at most 250, Size at most 31 and
        /// DataType at most 255.
        /// </summary>
        private bool CheckSNVTType(XMLFile.SNVT stSNVT) {
            if ((stSNVT.strName.Length < 1) || (stSNVT.strName.Length > 32))        { return false; }
            if ((stSNVT.strNvName.Length < 1) || (stSNVT.strNvName.Length > NV_NAME_LEN_MAX)) { return false; }
            if (stSNVT.DefaultInputCount    > INPUT_OUTPUT_COUNT_MAX)               { return false; }
            if (stSNVT.DefaultOutputCount   > INPUT_OUTPUT_COUNT_MAX)               { return false; }
            if (stSNVT.Index                > 250)                                  { return false; }
            if (stSNVT.Size                 > 31)                                   { return false; }
            if (stSNVT.DataType             > 255)                                  { return false; }

            return true;
        }

        /// <summary>
        /// Reads the program ID from the API (0 when absent), loads the EXT file once, initializes
        /// the NV file from it and copies each NV record into the saved arrays; returns false for a
        /// null API or a header count outside 1 to 256.
        /// </summary>
        public bool LoadNVList(IDriverAPIs api, string strEntrySection) {
            m_api = api;
            if (m_api == null) { 
                return false;
            }
            // The key is built from m_strEntrySection, the constructor's format string.
            string strTemp = string.Format(m_strEntrySection, "ProgramID"  /*DNT*/);
            if (m_api == null || m_api[strTemp] == null) {
                m_ProgramID = 0;
            }
            else {
                // The stored text must be a plain integer; Int32.Parse throws on anything else.
                m_ProgramID = Int32.Parse((string)m_api[strTemp]);
            }

            // The EXT file is read only on the first call; later calls reuse what is already
            // loaded.
            if (!m_EXTFile.m_bEXTFileLoaded) {
                m_EXTFile.LoadEXTFile(m_api, 0);
            }
            m_NVFile.Initialize(m_EXTFile, 0);
            int iSNVTTypeCount = m_NVFile.m_stNVFileHeader.usNVCount;
            if (iSNVTTypeCount < 1 || SNVT_TYPE_COUNT_MAX < iSNVTTypeCount) {
                return false;
            }
            m_SNVTConfigListInit = new SNVTConfigInfo[iSNVTTypeCount];
            m_SNVTConfigInfoInit.Clear();

            for (int iSNVTTypeIndex = 0; iSNVTTypeIndex < iSNVTTypeCount; ++iSNVTTypeIndex) 
            {
                m_SNVTConfigListInit[iSNVTTypeIndex].stSNVT = new XMLFile.SNVT();
                m_SNVTConfigListInit[iSNVTTypeIndex].iCurrentInputCount = 0;
                m_SNVTConfigListInit[iSNVTTypeIndex].iCurrentOutputCount = 0;
                m_SNVTConfigListInit[iSNVTTypeIndex].stSNVT.strNvName = m_NVFile.m_NVList[iSNVTTypeIndex].strName;
                m_SNVTConfigListInit[iSNVTTypeIndex].stSNVT.Index = m_NVFile.m_NVList[iSNVTTypeIndex].ucSNVTType;
                // The raw size comes from the NV file's SNVT table, indexed by the record's type
                // number.
                m_SNVTConfigListInit[iSNVTTypeIndex].stSNVT.Size = m_NVFile.m_SNVTList[m_NVFile.m_NVList[iSNVTTypeIndex].ucSNVTType].ucRawSize;
                m_SNVTConfigListInit[iSNVTTypeIndex].iCurrentInputCount = m_NVFile.m_NVList[iSNVTTypeIndex].usInputCount;
                m_SNVTConfigListInit[iSNVTTypeIndex].iCurrentOutputCount = m_NVFile.m_NVList[iSNVTTypeIndex].usOutputCount;
                // A type number that occurs twice keeps only its last record reachable through the
                // map.
                m_SNVTConfigInfoInit[m_SNVTConfigListInit[iSNVTTypeIndex].stSNVT.Index] = iSNVTTypeIndex;
            }
            if (m_SNVTConfigInfoInit.Count > 0) {
                return true;            // succeed
            }
            return false;
        }

        /// <summary>
        /// Writes the working array into the NV file records, stores the program ID through the
        /// API, then saves the NV file and the EXT file in that order; nothing is written unless
        /// the ProgramID key already exists.
        /// </summary>
        public void SaveNVList(IDriverAPIs api, string strEntrySection) {
            m_api = api;
            if (m_SNVTConfigList == null) {
                return;
            }
            int iSNVTTypeCount = m_SNVTConfigList.Length;
            // The header count follows the working array length, which is the length of the
            // selected XML list.
            m_NVFile.m_stNVFileHeader.usNVCount = (ushort)iSNVTTypeCount;

            // the key for "ProgramID"
            string strKey = String.Format(strEntrySection, "ProgramID");
            if (m_api[strKey] == null) { 
                return;
            }

            // set the value for "ProgramID"
            m_api[strKey] =  string.Format("{0:d3}", m_ProgramID);
            m_NVFile.m_NVList = new NV_INFO[iSNVTTypeCount];
            for (int iSNVTTypeIndex = 0; iSNVTTypeIndex < iSNVTTypeCount; ++iSNVTTypeIndex) {
                m_NVFile.m_NVList[iSNVTTypeIndex].strName               = string.Copy(m_SNVTConfigList[iSNVTTypeIndex].stSNVT.strNvName);
                // Type numbers and counts are narrowed to byte and ushort; counts stay within 999
                // through the up-down limits.
                m_NVFile.m_NVList[iSNVTTypeIndex].ucSNVTType            = (byte)m_SNVTConfigList[iSNVTTypeIndex].stSNVT.Index;
                m_NVFile.m_NVList[iSNVTTypeIndex].usInputCount          = (ushort)m_SNVTConfigList[iSNVTTypeIndex].iCurrentInputCount;
                m_NVFile.m_NVList[iSNVTTypeIndex].usOutputCount         = (ushort)m_SNVTConfigList[iSNVTTypeIndex].iCurrentOutputCount;
                // The SNVT table slot for each type number is rebuilt from the XML description, so
                // its sizes and scaling come from the XML list rather than from the old file.
                m_NVFile.m_SNVTList[m_SNVTConfigList[iSNVTTypeIndex].stSNVT.Index] = GetSNVTInfo(m_SNVTConfigList[iSNVTTypeIndex].stSNVT);
            }
            m_NVFile.SaveNVFile();
            m_EXTFile.SaveEXTFile();
        }

        /// <summary>
        /// Converts one XML SNVT description into an NV file SNVT record: raw type and size copied,
        /// ABS type derived, scaling parsed, ABS size computed, and for structures the sub-element
        /// table built.
        /// </summary>
        private SNVT_INFO GetSNVTInfo(XMLFile.SNVT stXMLSNVTInfo) {
            SNVT_INFO stSNVTInfo            = new SNVT_INFO();
            stSNVTInfo.ucSNVTType           = (byte)stXMLSNVTInfo.Index;
            stSNVTInfo.ucRawSize            = (byte)stXMLSNVTInfo.Size;
            stSNVTInfo.ucRawDataType        = (byte)stXMLSNVTInfo.DataType;
            // ScaledDataType values below 4 mean the ABS type is derived from the raw type; 4 and
            // above are taken as the ABS type directly.
            if (stXMLSNVTInfo.ScaledDataType < 4) {
                stSNVTInfo.ucABSDataType    = GetABSDataType(stXMLSNVTInfo.DataType);
            }
            else {
                stSNVTInfo.ucABSDataType    = (byte)stXMLSNVTInfo.ScaledDataType;
            }
            
            GetScalingFactors(stXMLSNVTInfo.strScaling, out stSNVTInfo.sScalingA, out stSNVTInfo.sScalingB, out stSNVTInfo.sScalingC);
            // For a structure the ABS size is the padded total of its sub-elements, and the raw
            // size is replaced by the sum of their raw sizes.
            if (stSNVTInfo.ucABSDataType == (int)ExportNVs.DATA_TYPE.Structure) {
                stSNVTInfo.ucABSSize        = GetSubElements(stXMLSNVTInfo.SubElementList, out stSNVTInfo.st_SubElements, out stSNVTInfo.ucRawSize);
                stSNVTInfo.usSubElementCount= (ushort)stSNVTInfo.st_SubElements.Length;
                return    stSNVTInfo;
            }
            else if (stSNVTInfo.ucRawDataType == (int)ExportNVs.DATA_TYPE.SingleFloat) {
                // A single float scaled to UnsignedLong2 or SignedLong2 takes 8 ABS bytes; other
                // floats use the size table.
                if ((stXMLSNVTInfo.ScaledDataType == (int)XMLFile.ScaledDataType.UnsignedLong2) || (stXMLSNVTInfo.ScaledDataType == (int)XMLFile.ScaledDataType.SignedLong2)) {
                    stSNVTInfo.ucABSSize        = 8;
                }
                else {
                    stSNVTInfo.ucABSSize        = GetDataTypeSize(stSNVTInfo.ucABSDataType);
                }
            }
            else {                                                  // NV_SIMPLE
                stSNVTInfo.ucABSSize            = GetDataTypeSize(stSNVTInfo.ucABSDataType);
            }
            stSNVTInfo.usSubElementCount        = 0;
            return stSNVTInfo;
        }

        /// <summary>
        /// Parses "A,B,C" into three shorts, defaulting to 1, 0, 0; "10,-3,2" gives 10, -3, 2, a
        /// string with no comma such as "5" leaves all defaults, and "2,4" sets A to 2 but returns
        /// at the missing second comma with B still 0.
        /// </summary>
        private void GetScalingFactors(string strScaling, 
                                    out short sScalingA, out short sScalingB, out short sScalingC) {

            sScalingA               = 1;
            sScalingB               = 0;
            sScalingC               = 0;
            if (strScaling == null) { 
                return;
            }
            int iCount              = strScaling.IndexOf(',');
            if (iCount == -1) { 
                return;
            }
            string strA             = strScaling.Substring(0, iCount);
            // Int16.Parse throws on text that is not a whole number within the short range.
            sScalingA               = Int16.Parse(strA);

            strScaling              = strScaling.Substring(iCount + 1);
            iCount                  = strScaling.IndexOf(',');
            if (iCount == -1) { 
                return;
            }
            string strB             = strScaling.Substring(0, iCount);
            sScalingB               = Int16.Parse(strB);

            string strC             = strScaling.Substring(iCount + 1);
            sScalingC               = Int16.Parse(strC);
        }

        /// <summary>
        /// Widens small raw types for the ABS side: SignedShort becomes SignedLong; Enumeration,
        /// UnsignedShort and UnsignedChar become UnsignedLong; the listed larger types pass
        /// through; any unlisted value falls back to UnsignedLong.
        /// </summary>
        private byte GetABSDataType(int iRawDataType) {
            byte ucABSDataType      = (byte)ExportNVs.DATA_TYPE.UnsignedLong;
            switch (iRawDataType) {
                case (int)ExportNVs.DATA_TYPE.SignedShort:
                    ucABSDataType   = (byte)ExportNVs.DATA_TYPE.SignedLong;
                    break;
                case (int)ExportNVs.DATA_TYPE.Enumeration:
                case (int)ExportNVs.DATA_TYPE.UnsignedShort:
                case (int)ExportNVs.DATA_TYPE.UnsignedChar:
                    ucABSDataType   = (byte)ExportNVs.DATA_TYPE.UnsignedLong;
                    break;
                case (int)ExportNVs.DATA_TYPE.SignedLong:
                case (int)ExportNVs.DATA_TYPE.UnsignedLong:
                case (int)ExportNVs.DATA_TYPE.SignedQuad:
                case (int)ExportNVs.DATA_TYPE.UnsignedQuad:
                case (int)ExportNVs.DATA_TYPE.SingleFloat:
                case (int)ExportNVs.DATA_TYPE.DoubleFloat:
                case (int)ExportNVs.DATA_TYPE.BitField:
                case (int)ExportNVs.DATA_TYPE.UnsignedCharArray:
                case (int)ExportNVs.DATA_TYPE.Structure:
                    ucABSDataType = (byte)iRawDataType;
                    break;
            }
            return ucABSDataType;
        }

        /// <summary>
        /// Byte size per data type code: 1 for Enumeration, SignedShort, UnsignedShort and
        /// UnsignedChar; 4 for the quad and float codes; 2 for every other code, including
        /// SignedLong, UnsignedLong, BitField and Structure.
        /// </summary>
        private byte GetDataTypeSize(int iDataType) {
            byte ucSize;
            switch (iDataType) {
                case (int)ExportNVs.DATA_TYPE.Enumeration: 
                case (int)ExportNVs.DATA_TYPE.SignedShort:
                case (int)ExportNVs.DATA_TYPE.UnsignedShort:
                case (int)ExportNVs.DATA_TYPE.UnsignedChar:
                    ucSize              = 1;
                    break;

                case (int)ExportNVs.DATA_TYPE.SignedQuad:
                case (int)ExportNVs.DATA_TYPE.UnsignedQuad:
                case (int)ExportNVs.DATA_TYPE.SingleFloat:
                case (int)ExportNVs.DATA_TYPE.DoubleFloat:
                    ucSize              = 4;
                    break;

                default: 
                    ucSize              = 2;
                    break;
            }
            return ucSize;
        }

        /// <summary>
        /// Recursively lays out a structure's sub-elements, giving each one raw and ABS offsets; it
        /// returns the total ABS size and passes the total raw size out. For a SignedShort followed
        /// by an UnsignedCharArray of size 3, both with ScaledDataType below 4, the offsets are 0/0
        /// then raw 1, ABS 2, and the result is ABS 6, raw 4.
        /// </summary>
        private byte GetSubElements(XMLFile.SubElement[] stXMLSubElementList, out SNVT_SUB_ELEMENT[] stSubElementList, out byte ucRawSize) {
            byte ucTotalSubElementSize  = 0;        // consider size offsets
            byte ucRawOffset            = 0;        // raw offset
            byte ucABSOffset            = 0;        // consider size offsets
            byte ucSubElementSize       = 0;        // sub element size
            byte ucSubRawSize           = 0;        // sub element raw size
            ucRawSize                   = 0;

            // With no sub-elements the table is null and both sizes are 0.
            if (stXMLSubElementList == null || stXMLSubElementList.Length == 0) {
                stSubElementList        = null;
                return 0;
            }
            stSubElementList            = new SNVT_SUB_ELEMENT[stXMLSubElementList.Length];
            for (int iSubElementIndex = 0; iSubElementIndex < stXMLSubElementList.Length; ++iSubElementIndex) 
            {
                stSubElementList[iSubElementIndex].ucRawSize = (byte)stXMLSubElementList[iSubElementIndex].Size;
                // Each element's own ABS size is its XML Size as given; the padding below only
                // moves the running offsets.
                stSubElementList[iSubElementIndex].ucABSSize = (byte)stXMLSubElementList[iSubElementIndex].Size;
                stSubElementList[iSubElementIndex].ucRawDataType = (byte)stXMLSubElementList[iSubElementIndex].DataType;
                if (stXMLSubElementList[iSubElementIndex].ScaledDataType < 4) {
                    stSubElementList[iSubElementIndex].ucABSDataType = GetABSDataType(stXMLSubElementList[iSubElementIndex].DataType);
                }
                else {
                    stSubElementList[iSubElementIndex].ucABSDataType = (byte)stXMLSubElementList[iSubElementIndex].ScaledDataType;
                }
                
                GetScalingFactors(stXMLSubElementList[iSubElementIndex].strScaling,
                                    out stSubElementList[iSubElementIndex].sScalingA, 
                                    out stSubElementList[iSubElementIndex].sScalingB, 
                                    out stSubElementList[iSubElementIndex].sScalingC);
                
                // Offsets are taken before this element's size is added, so each element starts
                // where the previous one ended.
                stSubElementList[iSubElementIndex].ucABSOffset = ucABSOffset;
                stSubElementList[iSubElementIndex].ucRawOffset = ucRawOffset;
                if (stXMLSubElementList[iSubElementIndex].SubElementList == null) { 
                    stSubElementList[iSubElementIndex].usSubElementCount = 0;
                }
                else {
                    stSubElementList[iSubElementIndex].usSubElementCount = (ushort)stXMLSubElementList[iSubElementIndex].SubElementList.Length;
                }
                if (stSubElementList[iSubElementIndex].usSubElementCount > 0) { 
                    // A nested structure is laid out by the same method and then advances both
                    // offsets by the nested totals.
                    ucSubElementSize    = GetSubElements(stXMLSubElementList[iSubElementIndex].SubElementList,
                                                        out stSubElementList[iSubElementIndex].st_SubElements,
                                                        out ucSubRawSize);
                    ucTotalSubElementSize += ucSubElementSize;
                    ucABSOffset          += ucSubElementSize;
                    ucRawOffset          += ucSubRawSize;
                    ucRawSize            += ucSubRawSize;
                }
                else if (stSubElementList[iSubElementIndex].ucABSDataType == (int)ExportNVs.DATA_TYPE.BitField && 
                    stXMLSubElementList[iSubElementIndex].BitFieldList != null) {
                    ucRawOffset         += (byte)stXMLSubElementList[iSubElementIndex].Size;
                    ucRawSize           += (byte)stXMLSubElementList[iSubElementIndex].Size;
                    ucABSOffset         += (byte)stXMLSubElementList[iSubElementIndex].Size;
                    ucTotalSubElementSize += (byte)stXMLSubElementList[iSubElementIndex].Size;
                    // An odd-sized bit field gets one pad byte on the ABS side only; Size 3 moves
                    // the raw offset by 3 and the ABS offset by 4.
                    if ((stXMLSubElementList[iSubElementIndex].Size & 0x01) == 1) { // size is an odd value
                        ++ucABSOffset;
                        ++ucTotalSubElementSize;
                    }
                }
                else if (stSubElementList[iSubElementIndex].ucABSDataType == (int)ExportNVs.DATA_TYPE.UnsignedCharArray) {
                    ucRawOffset         += stSubElementList[iSubElementIndex].ucRawSize;
                    ucRawSize           += stSubElementList[iSubElementIndex].ucRawSize;
                    byte ucSize         = (byte)stXMLSubElementList[iSubElementIndex].Size;
                    // Character arrays are also padded to an even ABS length; Size 5 moves the raw
                    // offset by 5 and the ABS offset by 6.
                    if ((ucSize & 0x01) == 1) {
                        ++ucSize;
                    }
                    ucABSOffset         += ucSize;
                    ucTotalSubElementSize += ucSize;
                }
                else {                                                  // NV_SIMPLE_BASETYPE
                    // Simple members use the size table on both sides, so a SignedShort whose ABS
                    // type is SignedLong adds 1 raw byte and 2 ABS bytes.
                    ucRawOffset         += GetDataTypeSize(stSubElementList[iSubElementIndex].ucRawDataType);
                    ucRawSize           += GetDataTypeSize(stSubElementList[iSubElementIndex].ucRawDataType);
                    if ((stSubElementList[iSubElementIndex].ucRawDataType == (int)ExportNVs.DATA_TYPE.SingleFloat) &&
                        (stXMLSubElementList[iSubElementIndex].ScaledDataType == (int)XMLFile.ScaledDataType.UnsignedLong2 || 
                         stXMLSubElementList[iSubElementIndex].ScaledDataType == (int)XMLFile.ScaledDataType.SignedLong2)) {
                        ucABSOffset     += 8;
                        ucTotalSubElementSize += 8;
                    }
                    else {
                        ucABSOffset     += GetDataTypeSize(stSubElementList[iSubElementIndex].ucABSDataType);
                        ucTotalSubElementSize += GetDataTypeSize(stSubElementList[iSubElementIndex].ucABSDataType);
                    }
                }
            }
            return ucTotalSubElementSize;
        }

        /// <summary>
        /// Text-based counterpart of LoadNVList: reads ProgramID and SNVTTypeCount (1 to 256), then
        /// walks keys SNVT000 to SNVT063 and parses records in order until SNVTTypeCount records
        /// are filled; absent keys are skipped.
        /// </summary>
        public bool LoadSNVTConfigIndexerInfo(IDriverAPIs api, string strEntrySection) {
            m_api = api;
            if (m_api == null) { 
                return false;
            }
            string strTemp = String.Format(m_strEntrySection, "ProgramID");
            if (m_api == null || m_api[strTemp] == null) {
                m_ProgramID = 0;
            }
            else {
                m_ProgramID = Int32.Parse((string)m_api[strTemp]);
            }

            // load the type of SNVT
            strTemp = String.Format(strEntrySection, "SNVTTypeCount");
            if (m_api == null || m_api[strTemp] == null) { 
                return false;
            }
            string strSNVTTypeCount = (string)m_api[strTemp];
            int iSNVTTypeCount      = Int32.Parse(strSNVTTypeCount);
            if (iSNVTTypeCount < 1 || SNVT_TYPE_COUNT_MAX < iSNVTTypeCount) {
                return false;
            }
            m_SNVTConfigListInit    = new SNVTConfigInfo[iSNVTTypeCount];
            m_SNVTConfigInfoInit.Clear();
            int iSNVTTypeIndex = 0;
            // Keys need not be contiguous; for SNVTTypeCount 6 the records can come from SNVT000
            // holding four and SNVT001 holding two.
            for (int iEntryCount = 0; iEntryCount < SNVT_TYPE_ENTRY_MAX; ++iEntryCount) // retrieving the entry count
            {
                strTemp             = String.Format(strEntrySection, 
                    string.Format("SNVT{0:d3}", iEntryCount));
                if (m_api[strTemp] != null) // load all the values of this entry section
                {
                    string strValue = m_api[strTemp].ToString();
                    do  // for each configuration entry
                    {
                        // A record that fails to parse still uses up one slot, with an empty SNVT
                        // (Index 0) and zero counts, and ends the scan of that key because null is
                        // returned.
                        strValue = GetSNVTConfigInfo(strValue, out m_SNVTConfigListInit[iSNVTTypeIndex]);
                        m_SNVTConfigInfoInit[m_SNVTConfigListInit[iSNVTTypeIndex].stSNVT.Index] = iSNVTTypeIndex;
                        ++iSNVTTypeIndex;
                    } while (strValue != null && iSNVTTypeIndex < iSNVTTypeCount);
                    if (iSNVTTypeIndex >= iSNVTTypeCount) // already read out all the types in the file.
                        break;
                }
            }

            if (m_SNVTConfigInfoInit.Count > 0) {
                return true;            // succeed
            }
            return false;
        }

        /// <summary>
        /// Parses the first five-field record (name, type, size, input count, output count) from
        /// val and returns the remaining text, or null when the record was the last or a field is
        /// missing or out of range; for "Ready,014,02,001,001,Humidity,076,02,002,000" it fills
        /// Ready with type 14, size 2, counts 1 and 1 and returns "Humidity,076,02,002,000".
        /// </summary>
        private string GetSNVTConfigInfo(string val, out SNVTConfigInfo stSNVTConfigInfo) {
            stSNVTConfigInfo.stSNVT             = new XMLFile.SNVT();
            stSNVTConfigInfo.iCurrentInputCount = 0;
            stSNVTConfigInfo.iCurrentOutputCount = 0;

            // The output struct is filled with defaults first, so every early null return leaves
            // an empty SNVT with zero counts.
            int iLength = val.IndexOf(',');
            if (iLength == -1) { 
                return null;
            }
            string strNvName = val.Substring(0, iLength);
            // The name must be non-empty and no longer than INPUT_OUTPUT_COUNT_MAX characters.
            if (strNvName.Length < 1 || strNvName.Length > INPUT_OUTPUT_COUNT_MAX) {
                return null;
            }
            val = val.Substring(iLength + 1);

            iLength = val.IndexOf(',');
            if (iLength == -1) {
                return null;
            }
            string strSNVTType = val.Substring(0, iLength);
            // Numeric fields go through Int32.Parse, which throws on non-numeric text instead of
            // returning null.
            int iSNVTType = Int32.Parse(strSNVTType);
            if (iSNVTType < 0 || iSNVTType > 255) {
                return null;
            }
            val = val.Substring(iLength + 1);

            iLength = val.IndexOf(',');
            if (iLength == -1) {
                return null;
            }
            string strSNVTSize = val.Substring(0, iLength);
            int iSNVTSize = Int32.Parse(strSNVTSize);
            // Size must be 1 to 31, the same ceiling CheckSNVTType uses.
            if (iSNVTSize < 1 || iSNVTSize > 31) {
                return null;
            }
            val = val.Substring(iLength + 1);

            iLength = val.IndexOf(',');
            if (iLength == -1) {
                return null;
            }
            string strInputCount = val.Substring(0, iLength);
            int iInputCount = Int32.Parse(strInputCount);
            if (iInputCount < 0 || iInputCount > INPUT_OUTPUT_COUNT_MAX) {
                return null;
            }
            val = val.Substring(iLength + 1);

            iLength = val.IndexOf(',');
            string strOutputCount;
            // The output count is the last field, so it may run to the end of the string.
            if (iLength == (-1)) {
                strOutputCount = val;
            }
            else {
                strOutputCount = val.Substring(0, iLength);
            }
            int iOutputCount = Int32.Parse(strOutputCount);
            if (iOutputCount < 0 || iOutputCount > INPUT_OUTPUT_COUNT_MAX) {
                return null;
            }
            stSNVTConfigInfo.stSNVT             = new XMLFile.SNVT();
            stSNVTConfigInfo.stSNVT.strNvName   = strNvName;
            stSNVTConfigInfo.stSNVT.Index       = iSNVTType;
            stSNVTConfigInfo.stSNVT.Size        = iSNVTSize;
            stSNVTConfigInfo.iCurrentInputCount = iInputCount;
            stSNVTConfigInfo.iCurrentOutputCount= iOutputCount;
            // No comma after the output count means this was the final record in the key's value.
            if (iLength == -1) {
                return null;
            }
            return val.Substring(iLength + 1);
        }

        // this part of logic is to save the network variable configuration
        // when configuration change is done.
        // For example, "Ready,014,02,001,001,Humidity,076,02,002,000"
        // Each entry consists of the following substrings:
        //  *1) Ready: the network variable name
        //  *2) 014  : indicate which type of SNVT this network variable has.
        //  *3) 02   : the size of this network variable
        //  *4) 001  : how many input network variables need to be configured for "Ready"
        //  *5) 001  : how many output network variables need to be configured for "Ready"
        public void SaveSNVTConfigIndexerInfo(IDriverAPIs api, string strEntrySection) {
            // Needs the SNVTTypeCount and ProgramID keys to exist already; SNVTTypeCount is
            // written before ProgramID is checked, so a missing ProgramID key leaves the count
            // updated but no records written.
            m_api = api;
            // the key for "SNVTTypeCount"
            string strKey = String.Format(strEntrySection, "SNVTTypeCount");
            if (m_api == null) { 
                return;
            }
            if (m_SNVTConfigList == null) {
                return;
            }
            int iSNVTTypeCount = m_SNVTConfigList.Length;
            if (m_api[strKey] == null) { 
                return;
            }
            m_api[strKey] = iSNVTTypeCount.ToString();

            // the key for "ProgramID"
            strKey = String.Format(strEntrySection, "ProgramID");
            if (m_api[strKey] == null) { 
                return;
            }
            // set the value for "ProgramID"
            m_api[strKey] =  string.Format("{0:d3}", m_ProgramID);

            int iSNVTTypeIndex = 0;
            // Records are packed four per key in working-array order; with 6 types, SNVT000 gets
            // four records, SNVT001 gets two, and the method returns, leaving any later keys
            // untouched.
            for (int iEntryCount = 0; iEntryCount < SNVT_TYPE_ENTRY_MAX; ++iEntryCount) // retrieving the entry count
            {
                strKey = String.Format(strEntrySection, 
                    string.Format("SNVT{0:d3}", iEntryCount));
                string strValue = "";
                for (int iValueCount = 0; iValueCount < 4; ++iValueCount) // retrieving the value count
                {
                    if (iSNVTTypeIndex >= iSNVTTypeCount) {
                        break;
                    }
                    if (strValue != "") {
                        strValue += ',';
                    }
                    // Formatted with fixed widths, so type 14, size 2 and counts 1 and 1 become
                    // "014,02,001,001", which GetSNVTConfigInfo parses back.
                    strValue += string.Format("{0},{1:d3},{2:d2},{3:d3},{4:d3}", 
                        m_SNVTConfigList[iSNVTTypeIndex].stSNVT.strNvName,
                        m_SNVTConfigList[iSNVTTypeIndex].stSNVT.Index,
                        m_SNVTConfigList[iSNVTTypeIndex].stSNVT.Size,
                        m_SNVTConfigList[iSNVTTypeIndex].iCurrentInputCount,
                        m_SNVTConfigList[iSNVTTypeIndex].iCurrentOutputCount);
                    ++iSNVTTypeIndex;
                }
                m_api[strKey] = strValue;
                if (iSNVTTypeIndex >= iSNVTTypeCount) { 
                    return;
                }
            }
        }
        /// <summary>
        /// Shows the chosen type's counts, NV name and address preview; setting the up-down values
        /// raises their ValueChanged handlers, which store the same values back and mark the
        /// configuration changed.
        /// </summary>
        private void cbSNVTType_SelectedIndexChanged(object sender, System.EventArgs e) {
            int iIndex              = (int)m_SNVTConfigInfo[cbSNVTType.SelectedItem];
            // NumericUpDown rejects values above its 999 Maximum with an exception, so stored
            // counts must stay within 0 to 999.
            udInputCount.Value      = m_SNVTConfigList[iIndex].iCurrentInputCount;
            udOutputCount.Value     = m_SNVTConfigList[iIndex].iCurrentOutputCount;
            tbNvName.Text           = m_SNVTConfigList[iIndex].stSNVT.strNvName;
            UpdateAddressRange (m_SNVTConfigList[iIndex]);
        }

        /// <summary>
        /// Stores the new input count in the currently selected type's entry, then refreshes the
        /// preview and the used/remaining totals; also runs on Leave.
        /// </summary>
        private void udInputCount_ValueChanged(object sender, System.EventArgs e) {
            int iIndex              = (int)m_SNVTConfigInfo[cbSNVTType.SelectedItem];
            m_SNVTConfigList[iIndex].iCurrentInputCount = (int)udInputCount.Value;
            UpdateAddressRange(m_SNVTConfigList[iIndex]);
            UpdateRemainingNVs();
            m_bConfigurationChanged = true;
        }
        
        /// <summary>
        /// Output counterpart of udInputCount_ValueChanged, writing iCurrentOutputCount for the
        /// selected type.
        /// </summary>
        private void udOutputCount_ValueChanged(object sender, System.EventArgs e) {
            int iIndex              = (int)m_SNVTConfigInfo[cbSNVTType.SelectedItem];
            m_SNVTConfigList[iIndex].iCurrentOutputCount = (int)udOutputCount.Value;
            UpdateAddressRange(m_SNVTConfigList[iIndex]);
            UpdateRemainingNVs();
            m_bConfigurationChanged = true;
        }

        /// <summary>
        /// Previews variable names as "nvi"/"nvo" + NV name + three-digit number: up to the first
        /// four, then a ":" line and the last one when there are more than four; for name "Temp"
        /// and 6 inputs it shows nviTemp000 to nviTemp003, ":", nviTemp005, and a count of 0
        /// empties the box.
        /// </summary>
        private void UpdateAddressRange(SNVTConfigInfo stSNVTConfigInfo) {
            if (stSNVTConfigInfo.iCurrentInputCount > 0) {
                tbInputAddressList.Text = "nvi" + stSNVTConfigInfo.stSNVT.strNvName + "000";
                for (int iInputTypeIndex = 1; iInputTypeIndex < 4; ++iInputTypeIndex) {
                    if (iInputTypeIndex >= stSNVTConfigInfo.iCurrentInputCount) {
                        break;
                    }
                    tbInputAddressList.Text += "\r\n";
                    string strTemp      = string.Format("{0:d3}", iInputTypeIndex);
                    tbInputAddressList.Text += "nvi" + stSNVTConfigInfo.stSNVT.strNvName + strTemp;
                }
                if (stSNVTConfigInfo.iCurrentInputCount > 4) { 
                    tbInputAddressList.Text += "\r\n:\r\n";
                    string strTemp      = string.Format("{0:d3}", stSNVTConfigInfo.iCurrentInputCount - 1);
                    tbInputAddressList.Text += "nvi" + stSNVTConfigInfo.stSNVT.strNvName + strTemp;
                }
            }
            else {
                tbInputAddressList.Text = "";
            }

            if (stSNVTConfigInfo.iCurrentOutputCount > 0) {
                tbOutputAddressList.Text = "nvo" + stSNVTConfigInfo.stSNVT.strNvName + "000";
                for (int iOutputTypeIndex = 1; iOutputTypeIndex < 4; ++iOutputTypeIndex) {
                    if (iOutputTypeIndex >= stSNVTConfigInfo.iCurrentOutputCount) {
                        break;
                    }
                    tbOutputAddressList.Text += "\r\n";
                    string strTemp      = string.Format("{0:d3}", iOutputTypeIndex);
                    tbOutputAddressList.Text += "nvo" + stSNVTConfigInfo.stSNVT.strNvName + strTemp;
                }
                if (stSNVTConfigInfo.iCurrentOutputCount > 4) { 
                    tbOutputAddressList.Text += "\r\n:\r\n";
                    string strTemp      = string.Format("{0:d3}", stSNVTConfigInfo.iCurrentOutputCount - 1);
                    tbOutputAddressList.Text += "nvo" + stSNVTConfigInfo.stSNVT.strNvName + strTemp;
                }
            }
            else {
                tbOutputAddressList.Text= "";
            }
        }

        /// <summary>
        /// Recomputes the total of all input and output counts and shows the remainder below 1024,
        /// floored at zero; 1030 used shows 1030 and 0 remaining.
        /// </summary>
        private void UpdateRemainingNVs() {
            m_UsedSNVTs      = 0;
            int iRemainingSNVTs = SNVT_COUNT_MAX;
            for (int iSNVTTypeIndex = 0; iSNVTTypeIndex < m_SNVTConfigList.Length; ++iSNVTTypeIndex) {
                m_UsedSNVTs  += (m_SNVTConfigList[iSNVTTypeIndex].iCurrentInputCount + m_SNVTConfigList[iSNVTTypeIndex].iCurrentOutputCount);
            }
            if (m_UsedSNVTs <= SNVT_COUNT_MAX) {
                iRemainingSNVTs -= m_UsedSNVTs;
            }
            else {
                iRemainingSNVTs = 0;
            }
            tbUsedSNVTs.Text = m_UsedSNVTs.ToString();
            tbRemainingSNVTs.Text = iRemainingSNVTs.ToString();
        }

        /// <summary>
        /// Checks, in order, the total count, a program ID from 1 to 99 while the first list
        /// (lowest program ID) is selected, a move from a user ID to a standard ID, and edits kept
        /// under an unchanged user ID; any refusal leaves the dialog open, otherwise it saves and
        /// closes with OK.
        /// </summary>
        private void btOK_Click(object sender, System.EventArgs e) {
            if (m_UsedSNVTs > SNVT_COUNT_MAX) {
                string strMessage = m_RM.GetString("LONWORKS_SNVT_COUNT_EXCEEDED_MSG"); // "Exceeds maximum number of network variables (max {0}). Select OK to regenerate screen after adjusting network variable count."
                string strSNVT    = string.Format(strMessage, SNVT_COUNT_MAX);
                MessageBox.Show(strSNVT, 
                                m_RM.GetString("LONWORKS_SNVT_COUNT_EXCEEDED_TITLE"), 
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                tbRemainingSNVTs.Focus();
                return;
            }
            m_ProgramID = (int)this.udProgramID.Value;
            // udProgramID is read here, so a program ID typed without changing lists is what gets
            // saved.
            if (m_ProgramID > 0 && m_ProgramID < USER_PROGRAM_ID_MIN && cbNVList.SelectedIndex == 0) { 
                MessageBox.Show(m_RM.GetString("LONWORKS_NVLIST_PROGID_MSG"),
                                m_RM.GetString("LONWORKS_NV_LIST_CHANGED_TITLE"),
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                udProgramID.Focus();
                return;
            }
            // Only a change from a user ID (100 and up at load) to a standard ID of 1 to 99 asks
            // for confirmation; switching to 0 does not.
            if (m_ProgramIDFirst >= USER_PROGRAM_ID_MIN && m_ProgramID < USER_PROGRAM_ID_MIN && m_ProgramID != 0) {
                if (MessageBox.Show(m_RM.GetString("LONWORKS_NV_LIST_CHANGED_MSG"), // "confirm to cange the NV list?"   Select "Yes" to confirm.
                                    m_RM.GetString("LONWORKS_NV_LIST_CHANGED_TITLE"), 
                                    MessageBoxButtons.YesNo, 
                                    MessageBoxIcon.Question) == DialogResult.No) {
                        return;
                }
            }
            if (m_ProgramIDFirst == m_ProgramID &&
                m_ProgramID >= USER_PROGRAM_ID_MIN && m_bConfigurationChanged && 
                MessageBox.Show(m_RM.GetString("LONWORKS_NVLIST_PROGID2_MSG"), // "program ID of this user project is different from standard XML list.  Do you wish to proceed? (Yes.No)"
                                m_RM.GetString("LONWORKS_NV_LIST_CHANGED_TITLE"), 
                                MessageBoxButtons.YesNo, 
                                MessageBoxIcon.Question) == DialogResult.No) {
                    udProgramID.Focus();
                    return;
            }
            // DialogResult is set before SaveNVList, so the caller sees OK even when SaveNVList
            // returns early without writing.
            DialogResult            = DialogResult.OK;
            SaveNVList(m_api, m_strEntrySection);
            Close();
        }

        /// <summary>
        /// Standard program IDs 1 to 99 lock the counts, so Clear does nothing for them; otherwise
        /// after confirmation every count becomes zero and NV names revert to the XML list.
        /// </summary>
        private void btReset_Click(object sender, System.EventArgs e) {
            if (m_ProgramID > 0 && m_ProgramID < USER_PROGRAM_ID_MIN) {
                return;
            }
            if (MessageBox.Show(m_RM.GetString("LONWORKS_SNVT_CONFIG_CLEAR_MSG"), // "are you sure to clear all network variable in use? (Yes,No)"
                                m_RM.GetString("LONWORKS_SNVT_CONFIG_CLEAR_TITLE"), 
                                MessageBoxButtons.YesNo, 
                                MessageBoxIcon.Question)    == System.Windows.Forms.DialogResult.Yes) { 
                SNVTConfigInfoInitialize(SNVT_INIT_MODE.CLEAR);
            }
        }

        /// <summary>
        /// Saves the current configuration, saves the NV file again, and opens the export dialog
        /// modally with the working array and the NV file's SNVT table; the export dialog is
        /// disposed once it closes.
        /// </summary>
        private void btExport_Click(object sender, System.EventArgs e) {
            SaveNVList(m_api, m_strEntrySection);
            m_NVFile.SaveNVFile();
            ExportNVs expnv = new ExportNVs(m_SNVTConfigList, m_NVFile.m_SNVTList);
            expnv.ShowDialog();
            expnv.Dispose();
        }

        /// <summary>
        /// Switches to the chosen XML list: m_ProgramID becomes that list's ID (user IDs borrow
        /// list 0), the working array is rebuilt with the list's default counts, so previously
        /// loaded counts are discarded, and the count and program ID controls are enabled only for
        /// ID 0 or user IDs.
        /// </summary>
        private void cbNVList_SelectedIndexChanged(object sender, System.EventArgs e) {
            m_ProgramID = m_NVListInfo[cbNVList.SelectedIndex].iProgramID;
            int iProgramID      = m_ProgramID;
            if (m_ProgramID >= USER_PROGRAM_ID_MIN) { 
                iProgramID      = 0;
            }

            m_SNVTInfo          = (XMLFile.SNVTInfo)m_XMLInfo.m_TblXMLFileList[iProgramID];
            m_SNVTConfigList    = new SNVTConfigInfo[m_SNVTInfo.SNVTList.Length];
            tbNVListComment.Text = m_SNVTInfo.strFileDescription;
            SNVTConfigInfoInitialize(SNVT_INIT_MODE.DEFAULTS);
            udProgramID.Value = m_ProgramID;
            // Disabling the controls for IDs 1 to 99 matches the Clear guard and the OK check that
            // apply to the same range.
            if (m_ProgramID == 0 || m_ProgramID >= USER_PROGRAM_ID_MIN) {
                udInputCount.Enabled = true;
                udOutputCount.Enabled = true;
                udProgramID.Enabled = true;
            }
            else {
                udInputCount.Enabled = false;
                udOutputCount.Enabled = false;
                udProgramID.Enabled = false;
            }
        }
    }
}
