using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class ExportNVsTests
	{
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
		public void OverThreeThousandSymbolsTheExportAsksFirst()
		{
			Editor.RegisterDefaults();
			using (Form window = Dialogs.Show(Editor.Open("guiportlan")))
			{
				Dialogs.Run(() => Dialogs.Click(window, "btSNVTConfig"),
					dialog =>
					{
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
			Assert.Equal(Dialogs.Text("LONWORKS_SYMBOL_COUNT_MSG"), Dialogs.Messages.Single());
		}
	}
}
