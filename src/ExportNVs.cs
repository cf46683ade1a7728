/*
 * A dialog that lists network variable instances with computed word addresses and writes the
 * addressable rows to a CSV symbol file. On Load, DrawList walks the copied configuration entries
 * and emits input rows and then output rows for each entry, keeping separate running input and
 * output word addresses. Structured variables recurse through AddSubItemsToListView, which adds
 * rows for nested fields and bit fields. The list view is the only store of the computed rows: the
 * export handler reads columns 4 to 6 back from it, so DrawList must have run first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace BradeVel.Drivers.LONWORKS
{
	/// <summary>
	/// ExportNVs 의 요약 설명입니다.
	/// </summary>
	public class ExportNVs : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.ListView lvNVList;
		private System.Windows.Forms.ColumnHeader Index;
		private System.Windows.Forms.ColumnHeader Type;
		private System.Windows.Forms.ColumnHeader Direction;
		private System.Windows.Forms.ColumnHeader Symbol;
		private System.Windows.Forms.ColumnHeader Address;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ColumnHeader NvName;

		private System.Resources.ResourceManager m_RM;
		private System.Windows.Forms.Button btCSVExport;
		private System.Windows.Forms.SaveFileDialog ExportCSV;
		private System.Windows.Forms.ColumnHeader DataSize;

		/// <summary>
		/// Values are compared as ints against DataType fields; BitField and Structure have
		/// explicit values, so the members after them do not follow on from DoubleFloat.
		/// </summary>
		public enum DATA_TYPE
		{			
			Enumeration = 0,			
			SignedShort,				
			UnsignedShort,				
			UnsignedChar,				
			SignedLong,				
			UnsignedLong,				
			SignedQuad,				
			UnsignedQuad,				
			SingleFloat,				
			DoubleFloat,				
			BitField = 16,				
			UnsignedCharArray,			
			Structure = 255			
		};

		private SNVTConfig.SNVTConfigInfo[] m_SNVTConfigList = null;
		/// <summary>
		/// Indexed by stSNVT.Index to get each variable's byte size and the byte offsets of its sub
		/// elements.
		/// </summary>
		private SNVT_INFO[] m_SNVTInfoList = null;

		public ExportNVs(SNVTConfig.SNVTConfigInfo[] stSNVTConfigList, SNVT_INFO[] stSNVTInfoList)
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
			
			// The resource base name is the namespace plus ".String"; every row label and message
			// text below is looked up through m_RM.
			string strBase = String.Format("{0}.String", this.GetType().Namespace);
			m_RM = new System.Resources.ResourceManager(strBase, System.Reflection.Assembly.GetExecutingAssembly());


			// Both arrays are copied into new arrays, so later replacement of slots in the
			// caller's arrays does not reach this form; a null argument throws on Length.
			m_SNVTConfigList = new SNVTConfig.SNVTConfigInfo[stSNVTConfigList.Length];
			stSNVTConfigList.CopyTo(m_SNVTConfigList, 0);

			m_SNVTInfoList = new SNVT_INFO[stSNVTInfoList.Length];
			stSNVTInfoList.CopyTo(m_SNVTInfoList, 0);


		}
		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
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

		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.lvNVList = new System.Windows.Forms.ListView();
			this.Index = new System.Windows.Forms.ColumnHeader();
			this.NvName = new System.Windows.Forms.ColumnHeader();
			this.Type = new System.Windows.Forms.ColumnHeader();
			this.Direction = new System.Windows.Forms.ColumnHeader();
			this.Symbol = new System.Windows.Forms.ColumnHeader();
			this.Address = new System.Windows.Forms.ColumnHeader();
			this.ExportCSV = new System.Windows.Forms.SaveFileDialog();
			this.btCSVExport = new System.Windows.Forms.Button();
			this.DataSize = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btOK.Location = new System.Drawing.Point(704, 464);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 12;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// lvNVList
			// 
			this.lvNVList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.Index,
																					   this.NvName,
																					   this.Type,
																					   this.Direction,
																					   this.DataSize,
																					   this.Symbol,
																					   this.Address});
			this.lvNVList.FullRowSelect = true;
			this.lvNVList.GridLines = true;
			this.lvNVList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvNVList.Location = new System.Drawing.Point(0, 0);
			this.lvNVList.Name = "lvNVList";
			this.lvNVList.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.lvNVList.Size = new System.Drawing.Size(792, 451);
			this.lvNVList.TabIndex = 13;
			this.lvNVList.View = System.Windows.Forms.View.Details;
			// 
			// Index
			// 
			this.Index.Text = "Index";
			this.Index.Width = 40;
			// 
			// NvName
			// 
			this.NvName.Text = "NV Name";
			this.NvName.Width = 120;
			// 
			// Type
			// 
			this.Type.Text = "SNVT Type";
			this.Type.Width = 120;
			// 
			// Direction
			// 
			this.Direction.Text = "Direction";
			// 
			// Symbol
			// 
			this.Symbol.Text = "Pro EX Symbol";
			this.Symbol.Width = 240;
			// 
			// Address
			// 
			this.Address.Text = "Pro EX Address";
			this.Address.Width = 120;
			// 
			// ExportCSV
			// 
			this.ExportCSV.DefaultExt = "csv";
			this.ExportCSV.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
			this.ExportCSV.Title = "Export Network Variable Address Data to Pro EX Symbol File";
			// 
			// btCSVExport
			// 
			this.btCSVExport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btCSVExport.Location = new System.Drawing.Point(16, 468);
			this.btCSVExport.Name = "btCSVExport";
			this.btCSVExport.Size = new System.Drawing.Size(184, 23);
			this.btCSVExport.TabIndex = 14;
			this.btCSVExport.Text = "Export Pro-EX Symbol Data";
			this.btCSVExport.Click += new System.EventHandler(this.btCSVExport_Click);
			// 
			// DataSize
			// 
			this.DataSize.Text = "Size";
			// 
			// ExportNVs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 500);
			this.ControlBox = false;
			this.Controls.Add(this.btCSVExport);
			this.Controls.Add(this.lvNVList);
			this.Controls.Add(this.btOK);
			this.Name = "ExportNVs";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Network Variables";
			this.Load += new System.EventHandler(this.ExportNVs_Load);
			this.ResumeLayout(false);

		}
		#region "Function"
		private void DrawList()
		{
			lvNVList.Items.Clear();

			ListViewItem item;

			// The index counts instances across both directions, while input and output word
			// addresses advance independently from zero.
			int iABSIndex = 0;
			int iABSInputAddress = 0;
			int iABSOutputAddress = 0;

			foreach(SNVTConfig.SNVTConfigInfo stSNVTConfig in m_SNVTConfigList)
			{
				//입력 네트워크 데이터
				for( int iTemp=0 ; iTemp<stSNVTConfig.iCurrentInputCount ; iTemp++)
				{
					item = new ListViewItem( iABSIndex.ToString() );
					
					// The d3 format pads the instance number, so strNvName "Temp" with iTemp 5
					// gives "nviTemp005".
					string strInstanceName = String.Format("nvi{0}{1:d3}", stSNVTConfig.stSNVT.strNvName, iTemp);

					item.SubItems.Add(strInstanceName);
					item.SubItems.Add(stSNVTConfig.stSNVT.strName);
					item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_INPUT"));

					// A structured variable gets blank, gray size and symbol cells and no address
					// cell; its fields get their own rows below it. The empty size cell also keeps
					// the row out of the CSV export.
					if(stSNVTConfig.stSNVT.SubElementList!=null && stSNVTConfig.stSNVT.SubElementList.Length>0 )
					{
						item.SubItems.Add("");
						item.SubItems.Add("");

						item.SubItems[4].BackColor = System.Drawing.Color.Gray;
						item.SubItems[5].BackColor = System.Drawing.Color.Gray;
					}
					else
					{
						item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_WORD"));
						item.SubItems.Add(strInstanceName);
						// For example, an input address of 12 becomes "NVI00012".
						item.SubItems.Add( String.Format("NVI{0:d5}", iABSInputAddress));
					}

					lvNVList.Items.Add(item);

					// A single float scaled to one of the two long types gets an extra "_Dec" row
					// two words past the variable's address. It adds no index and does not advance
					// the address counter.
					if(stSNVTConfig.stSNVT.DataType==(int)DATA_TYPE.SingleFloat)
					{
						//SNVT코드가 SFP1843이면 디지틀을 선택했는지 확인해본다.
						if(stSNVTConfig.stSNVT.ScaledDataType==(int)XMLFile.ScaledDataType.UnsignedLong2 || 
							stSNVTConfig.stSNVT.ScaledDataType==(int)XMLFile.ScaledDataType.SignedLong2)
						{
							//디지틀로 선택했다.
							string strDecDataInstanceName = String.Format("{0}_Dec", strInstanceName);
							item = new ListViewItem( "" );
					
							item.SubItems.Add("");
							item.SubItems.Add("");
							item.SubItems.Add("");
							item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_WORD"));
							item.SubItems.Add(strDecDataInstanceName);
							item.SubItems.Add( String.Format("NVI{0:d5}", iABSInputAddress+2));

							lvNVList.Items.Add(item);
						}
					}

					//서브 엘레멘트를 설정함.
					if(stSNVTConfig.stSNVT.SubElementList!=null && stSNVTConfig.stSNVT.SubElementList.Length>0 )
					{
						// The current address is the base; field offsets come from the matching
						// info entry's sub elements.
						AddSubItemsToListView(strInstanceName, stSNVTConfig.stSNVT.SubElementList, iABSInputAddress, "NVI", m_SNVTInfoList[stSNVTConfig.stSNVT.Index].st_SubElements);
					}
					
					// ucABSSize is in bytes and addresses count words, so a size of 4 advances by
					// 2; integer division drops an odd byte.
					iABSInputAddress += m_SNVTInfoList[stSNVTConfig.stSNVT.Index].ucABSSize/2;

					// Only the instance row takes an index; the extra and field rows show an empty
					// index.
					iABSIndex++;
				}

				//출력 네트워크 데이터
				for( int iTemp=0 ; iTemp<stSNVTConfig.iCurrentOutputCount ; iTemp++)
				{
					item = new ListViewItem( iABSIndex.ToString() );
					
					// Mirrors the input loop using the "nvo" prefix, the "NVO" device and the
					// output address counter.
					string strInstanceName = String.Format("nvo{0}{1:d3}", stSNVTConfig.stSNVT.strNvName, iTemp);

					item.SubItems.Add(strInstanceName);
					item.SubItems.Add(stSNVTConfig.stSNVT.strName);
					item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_OUTPUT"));

					if(stSNVTConfig.stSNVT.SubElementList!=null && stSNVTConfig.stSNVT.SubElementList.Length>0 )
					{
						item.SubItems.Add("");
						item.SubItems.Add("");

						item.SubItems[4].BackColor = System.Drawing.Color.Gray;
						item.SubItems[5].BackColor = System.Drawing.Color.Gray;
					}
					else
					{
						item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_WORD"));
						item.SubItems.Add(strInstanceName);
						item.SubItems.Add( String.Format("NVO{0:d5}", iABSOutputAddress));
					}

					lvNVList.Items.Add(item);


					if(stSNVTConfig.stSNVT.DataType==(int)DATA_TYPE.SingleFloat)
					{
						//SNVT코드가 SFP1843이면 디지틀을 선택했는지 확인해본다.
						if(stSNVTConfig.stSNVT.ScaledDataType==(int)XMLFile.ScaledDataType.UnsignedLong2 || 
							stSNVTConfig.stSNVT.ScaledDataType==(int)XMLFile.ScaledDataType.SignedLong2)
						{
							//디지틀로 선택했다.
							string strDecDataInstanceName = String.Format("{0}_Dec", strInstanceName);
							item = new ListViewItem( "" );
					
							item.SubItems.Add("");
							item.SubItems.Add("");
							item.SubItems.Add("");
							item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_WORD"));
							item.SubItems.Add(strDecDataInstanceName);
							item.SubItems.Add( String.Format("NVO{0:d5}", iABSOutputAddress+2));

							lvNVList.Items.Add(item);
						}
					}

					//서브 엘레멘트를 설정함.
					if(stSNVTConfig.stSNVT.SubElementList!=null && stSNVTConfig.stSNVT.SubElementList.Length>0 )
					{
						AddSubItemsToListView(strInstanceName, stSNVTConfig.stSNVT.SubElementList, iABSOutputAddress, "NVO", m_SNVTInfoList[stSNVTConfig.stSNVT.Index].st_SubElements);
					}
					
					iABSOutputAddress += m_SNVTInfoList[stSNVTConfig.stSNVT.Index].ucABSSize/2;

					iABSIndex++;
				}

			}
		}

		/// <summary>
		/// Adds one row per leaf field, recursing into nested structures. stSubElementList and
		/// stSNVTSubElementList are read with the same index, so they must line up in order, and
		/// the second must be at least as long as the first. iInAddress is the parent's base word
		/// address.
		/// </summary>
		private void AddSubItemsToListView(string strRootName, XMLFile.SubElement[] stSubElementList, int iInAddress, string strDeviceName, SNVT_SUB_ELEMENT[] stSNVTSubElementList)
		{
			int iABSOffset = iInAddress;

			for(int iTemp=0 ; iTemp<stSubElementList.Length ; iTemp++)
			{
				// Names chain with underscores, so a field "a" under "nviTemp005" becomes
				// "nviTemp005_a".
				string strFullPathName = String.Format ("{0}_{1}", strRootName, stSubElementList[iTemp].strName);

				// 스트럭춰형 정의
				if(stSubElementList[iTemp].SubElementList!=null && stSubElementList[iTemp].SubElementList.Length>0)
				{
					// The nested call gets the running iABSOffset as its base, and iABSOffset is
					// not advanced after a nested structure.
					AddSubItemsToListView(strFullPathName, stSubElementList[iTemp].SubElementList, iABSOffset, strDeviceName, stSNVTSubElementList[iTemp].st_SubElements);
				}
				// 비트필드형
				else if(stSubElementList[iTemp].BitFieldList!=null && stSubElementList[iTemp].BitFieldList.Length>0)
				{
					//Bit Field Offset은 4005-4004-3003-3002-2001-2000-1009-1008-0007-0006-0005-0004-0002-0001-0000 의 짝수형식임으로 
					//8비트를 뺀후 4로 나눠주면 오프셋이 나온다. // 하위니블에는 7(0111)이 뒤집혀서 들어감으로 반대로 계산해줘야한다.

					for( int iTempCount=0 ; iTempCount<stSubElementList[iTemp].BitFieldList.Length ; iTempCount++)
					{
						// Stops after Size * 8 bits, one per bit of the field's byte size.
						if( iTempCount >= (stSubElementList[iTemp].Size * 8) )
							break;

						//0xFFF0 은 상위 12비트를 뺀다는 것인데 12비트를 제외한후 shift해야한다.
						int iTempOffset = (stSubElementList[iTemp].BitFieldList[iTempCount].Offset & 0xFFF0) >> 4;
						//비트수가 전체 비트수 보다 크면 안됀다.
						if( (iTempOffset * 2) >= stSubElementList[iTemp].Size )
							break;

						// The bits above the low nibble give a word offset: an Offset of 0x0012
						// gives 1. The check above stops when that word lies outside the field, so
						// with Size 2 an offset of 1 ends the loop.
						int iTempAddress = iInAddress + iTempOffset + stSNVTSubElementList[iTemp].ucABSOffset/2;

						// 비트 0000-1111 하위니블을 8421로 계산했기때문에 1111(F)에서 빼줌
						int iBitIndex = 0xF - (stSubElementList[iTemp].BitFieldList[iTempCount].Offset & 0xF);
						strFullPathName = String.Format ("{0}_{1}", strRootName, stSubElementList[iTemp].BitFieldList[iTempCount].strName);

						ListViewItem item = new ListViewItem( "" );
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_BIT"));
						item.SubItems.Add(strFullPathName);
						// The bit index is padded to two digits, for example "NVI00013.13".
						item.SubItems.Add( String.Format("{0}{1:d5}.{2:d2}", strDeviceName, iTempAddress, iBitIndex));
						lvNVList.Items.Add(item);
					}

					// iABSOffset is only passed on to nested structures. The leaf rows take their
					// addresses from iInAddress plus ucABSOffset/2. It counts words, so the size in
					// bytes is halved.
					iABSOffset += stSubElementList[iTemp].Size/2;

					// An odd size leaves a byte that the halving cut, which takes one more word.
					if( (stSubElementList[iTemp].Size & 1) == 1 )
					{
						iABSOffset++;
					}

				}
				//기타형 데이터형들
				else
				{
					ListViewItem item = new ListViewItem( "" );
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_WORD"));
					item.SubItems.Add(strFullPathName);
					// The address is the base plus half the byte offset: a base of 10 and
					// ucABSOffset 4 give "NVI00012".
					item.SubItems.Add( String.Format("{0}{1:d5}", strDeviceName, iInAddress+ stSNVTSubElementList[iTemp].ucABSOffset/2));

					lvNVList.Items.Add(item);

					if(stSubElementList[iTemp].DataType==(int)DATA_TYPE.SingleFloat)
					{
						//SNVT코드가 SFP1843이면 디지틀을 선택했는지 확인해본다.
						if(stSubElementList[iTemp].ScaledDataType==(int)XMLFile.ScaledDataType.UnsignedLong2 || 
							stSubElementList[iTemp].ScaledDataType==(int)XMLFile.ScaledDataType.SignedLong2)
						{
							//디지틀로 선택했다.
							string strDecDataInstanceName = String.Format("{0}_Dec", strFullPathName);
							item = new ListViewItem( "" );
					
							item.SubItems.Add("");
							item.SubItems.Add("");
							item.SubItems.Add("");
							item.SubItems.Add(m_RM.GetString("LONWORKS_NVLIST_WORD"));
							item.SubItems.Add(strDecDataInstanceName);
							// As with top-level variables, the "_Dec" row sits two words past the
							// field's address.
							item.SubItems.Add( String.Format("{0}{1:d5}", strDeviceName, iInAddress + stSNVTSubElementList[iTemp].ucABSOffset/2 + 2));

							lvNVList.Items.Add(item);
						}
					}

					// Sizes come back in bytes, so one-byte types advance iABSOffset by 0 through
					// integer division.
					iABSOffset += GetDataTypeSize(stSNVTSubElementList[iTemp].ucABSDataType)/2;
				}
			}
		}
		/// <summary>
		/// Returns a byte size for a data type value: 1 for the enumeration, short and char types,
		/// 4 for the quad and float types, and 2 for the long types and any other value, including
		/// BitField, UnsignedCharArray and Structure.
		/// </summary>
		private byte GetDataTypeSize(int iDataType)
		{
			byte iSize = 2;
			switch(iDataType)
			{
					//1 Byte
				case (int) DATA_TYPE.Enumeration:
				case (int) DATA_TYPE.SignedShort:
				case (int) DATA_TYPE.UnsignedShort:
				case (int) DATA_TYPE.UnsignedChar:
					iSize = 1;
					break;
					//4 Byte
				case (int) DATA_TYPE.SignedQuad:
				case (int) DATA_TYPE.UnsignedQuad:
				case (int) DATA_TYPE.SingleFloat:
				case (int) DATA_TYPE.DoubleFloat:
					iSize = 4;
					break;
					//2 Byte
				case (int) DATA_TYPE.SignedLong:
				case (int) DATA_TYPE.UnsignedLong:
				default:
					iSize = 2;
					break;
			}
			return iSize;

		}
		#endregion

		/// <summary>
		/// ControlBox is off, so the form has no title-bar close box and this button closes it.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void ExportNVs_Load(object sender, System.EventArgs e)
		{
			// The list is built once per load from the copied arrays.
			DrawList();
		}

		private void btCSVExport_Click(object sender, System.EventArgs e)
		{

			//ExportCSV
			int iAddressCount = 0; 
			int i;

			// Counts only rows with a size cell, which are exactly the rows the export writes.
			for(i = 0 ; i < lvNVList.Items.Count ; i++)
			{
				if((lvNVList.Items[i].SubItems[4].Text != ""))
				{
					iAddressCount++;
				}
			}

			//3000확장 어드레스 밖에 안됀다.
			if(iAddressCount > 3000 ) 
			{
				// Above 3000 rows the user is asked to confirm; No cancels, while Yes exports
				// every row anyway.
				if (MessageBox.Show(m_RM.GetString("LONWORKS_SYMBOL_COUNT_MSG"), m_RM.GetString("LONWORKS_SYMBOL_COUNT_TITLE"),MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) 
				{
					return;
				}
			}
			
			

			// Cancelling the file dialog leaves no file written.
			if( ExportCSV.ShowDialog() != DialogResult.OK )
				return;

			// FileStream 또는 StreamWriter를 쓰기 전용으로 연다.
			StreamWriter sw = new StreamWriter(ExportCSV.FileName); 
			// StreamWriter(path) creates or overwrites the file; the finally block closes it even
			// if a write throws.
			try
			{
				// 파일 해더 섹션
				sw.WriteLine("GP-Pro EX");
				// These header lines and the column row below make up the file preamble before any
				// symbol rows.
				sw.WriteLine("File Type,SymbolVariable");
				sw.WriteLine("File Version,1,0");
				sw.WriteLine("");

				// PRO-EX 파일 컬럼 형식
				sw.WriteLine("Name,Index,Type,Internal/External,Address,Keep,Comment");

				for(i = 0 ; i < lvNVList.Items.Count ; i++)
				{
					if( (lvNVList.Items[i].SubItems[4].Text != ""))
					{
						// Each row holds the symbol name, an empty index, the size text followed
						// by "Address" as the type, an empty flag, the address, and empty keep and
						// comment fields.
						sw.WriteLine("{0},,{1}Address,,{2},,", lvNVList.Items[i].SubItems[5].Text, lvNVList.Items[i].SubItems[4].Text, lvNVList.Items[i].SubItems[6].Text);
					}
				}

				sw.WriteLine("");
			}
			finally
			{
				// Closing flushes the buffered lines to the file.
				sw.Close();
			}

		}
	}
}
