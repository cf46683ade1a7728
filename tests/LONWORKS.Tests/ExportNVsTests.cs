/*
 * Drives the LAN panel's SNVT configuration dialog through Dialogs.Run. Counts are typed per SNVT
 * type, btExport opens the export window, and its rows are read; its CSV button may open a save
 * dialog or a message box. The tests then check the rows, the CSV lines, the EXT data left in the
 * store and the prompt for a large symbol count. One test puts a made-up SNVT list in place of
 * NVCFG000.xml beside the driver and puts the file back in finally.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class ExportNVsTests
	{
		/// <summary>
		/// Joins each column's text with "|". A struct row ends in empty columns, and its member
		/// rows start with four.
		/// </summary>
		static string Row(ListViewItem item)
		{
			return string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text));
		}

		[Fact]
		public void ExportListsEveryNVInstanceAndWritesTheSymbolCsv()
		{
			DriverAPIStore api = Editor.RegisterDefaults();
			string csv = Path.Combine(Path.GetTempPath(), "lonworks-symbols-" + System.Guid.NewGuid() + ".csv");
			string[] rows = null;
			using (Form window = Dialogs.Show(Editor.Open("guiportlan")))
			{
				// The steps answer, in order, the configuration dialog, the export window that its
				// btExport opens, and the save dialog from btCSVExport.
				Dialogs.Run(() => Dialogs.Click(window, "btSNVTConfig"),
					dialog =>
					{
						Editor.SetCounts(dialog, "SNVT_temp", 1, 0);
						Editor.SetCounts(dialog, "SNVT_flow_f", 1, 0);
						Editor.SetCounts(dialog, "SNVT_switch", 0, 1);
						Editor.SetCounts(dialog, "SNVT_state", 1, 0);
						Dialogs.Click(dialog, "btExport");
						Dialogs.Click(dialog, "btCancel");
					},
					export =>
					{
						rows = Editor.Child<ListView>(export, "lvNVList").Items.Cast<ListViewItem>().Select(Row).ToArray();
						Dialogs.Click(export, "btCSVExport");
						Dialogs.Click(export, "btOK");
					},
					Dialogs.SaveAs(csv));
			}
			Assert.Equal(new[]
			{
				"0|nviTemp000|SNVT_temp|Input|Word|nviTemp000|NVI00000",
				"1|nviFlowF000|SNVT_flow_f|Input|Word|nviFlowF000|NVI00001",
				"||||Word|nviFlowF000_Dec|NVI00003",
				"2|nvoSwitch000|SNVT_switch|Output||",
				"||||Word|nvoSwitch000_value|NVO00000",
				"||||Word|nvoSwitch000_state|NVO00001",
				"3|nviState000|SNVT_state|Input||",
				"||||Bit|nviState000_state_0|NVI00005.00",
			}, rows.Take(8));
			// State's 16 bits run .00 to .15 on NVI00005, so 7 rows before state_0 plus 16 give
			// 23.
			Assert.Equal("||||Bit|nviState000_state_15|NVI00005.15", rows.Last());
			Assert.Equal(23, rows.Length);
			// The export saves first, so the counts are stored even though the dialog was cancelled.
			Assert.True(api.ExtData[0].Length > 80);

			string[] lines = File.ReadAllLines(csv);
			File.Delete(csv);
			Assert.Equal("Name,Index,Type,Internal/External,Address,Keep,Comment", lines[4]);
			Assert.Equal("nviTemp000,,WordAddress,,NVI00000,,", lines[5]);
			Assert.Equal("nviState000_state_15,,BitAddress,,NVI00005.15,,", lines[25]);
			Assert.Equal(27, lines.Length);
		}

		[Fact]
		public void ANestedStructureAfterABitFieldTakesTheNextWordAndCountsEveryRawByte()
		{
			DriverAPIStore api = Editor.RegisterDefaults();
			string list = Path.Combine(Path.GetDirectoryName(typeof(XMLFile).Assembly.Location), "NVCFG000.xml");
			File.Move(list, list + ".kept");
			string[] rows = null;
			try
			{
				// level: 1 raw byte, 1 word; bits: 2 bytes, 1 word; inner: a (2 bytes) and b (1 raw byte), 2 words.
				File.WriteAllText(list, "<SNVTList Version=\"1.0\"><ProgramID>0</ProgramID><FileName>NVCFG000</FileName>"
					+ "<SNVT Name=\"SNVT_mix\"><NvName>Mix</NvName><Index>100</Index><Size>6</Size><DataType>255</DataType><ScaledDataType>255</ScaledDataType>"
					+ "<SubElement Name=\"level\"><Size>1</Size><DataType>3</DataType></SubElement>"
					+ "<SubElement Name=\"bits\"><Size>2</Size><DataType>16</DataType><BitField Name=\"on\" Offset=\"15\" /></SubElement>"
					+ "<SubElement Name=\"inner\"><Size>3</Size><DataType>255</DataType><ScaledDataType>255</ScaledDataType>"
					+ "<SubElement Name=\"a\"><Size>2</Size><DataType>5</DataType></SubElement>"
					+ "<SubElement Name=\"b\"><Size>1</Size><DataType>3</DataType></SubElement></SubElement></SNVT></SNVTList>");
				using (Form window = Dialogs.Show(Editor.Open("guiportlan")))
				{
					Dialogs.Run(() => Dialogs.Click(window, "btSNVTConfig"),
						dialog =>
						{
							Editor.SetCounts(dialog, "SNVT_mix", 1, 0);
							Dialogs.Click(dialog, "btExport");
							Dialogs.Click(dialog, "btCancel");
						},
						export =>
						{
							rows = Editor.Child<ListView>(export, "lvNVList").Items.Cast<ListViewItem>().Select(Row).ToArray();
							Dialogs.Click(export, "btOK");
						});
				}
			}
			finally
			{
				File.Delete(list);
				File.Move(list + ".kept", list);
			}
			Assert.Equal(new[]
			{
				"0|nviMix000|SNVT_mix|Input||",
				"||||Word|nviMix000_level|NVI00000",
				"||||Bit|nviMix000_on|NVI00001.00",
				"||||Word|nviMix000_inner_a|NVI00002",
				"||||Word|nviMix000_inner_b|NVI00003",
			}, rows);

			// Reads back the EXT data for model 0 that the export stored. 100 is the Index from
			// the list, and 6 is 1 (level) + 2 (bits) + 2 (a) + 1 (b).
			EXTFile ext = new EXTFile();
			ext.LoadEXTFile(api, 0);
			NVFile nvFile = new NVFile();
			nvFile.Initialize(ext, 0);
			Assert.Equal(6, nvFile.m_SNVTList[100].ucRawSize);
		}

		[Fact]
		public void OverThreeThousandSymbolsTheExportAsksFirst()
		{
			Editor.RegisterDefaults();
			using (Form window = Dialogs.Show(Editor.Open("guiportlan")))
			{
				Dialogs.Run(() => Dialogs.Click(window, "btSNVTConfig"),
					dialog =>
					{
						// 188 states of 16 bit symbols each give 3008, over the limit in the
						// test's name.
						Editor.SetCounts(dialog, "SNVT_state", 188, 0);
						Dialogs.Click(dialog, "btExport");
						Dialogs.Click(dialog, "btCancel");
					},
					export =>
					{
						Dialogs.Click(export, "btCSVExport");
						Dialogs.Click(export, "btOK");
					},
					Dialogs.Answer("No"));
			}
			// No save step follows the answer, and Single asserts that exactly one message box was
			// answered.
			Assert.Equal(Dialogs.Text("LONWORKS_SYMBOL_COUNT_MSG"), Dialogs.Messages.Single());
		}
	}
}
