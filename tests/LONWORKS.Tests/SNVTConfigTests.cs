/*
 * Tests for the SNVT Config dialog, reached by clicking btSNVTConfig on a shown LAN panel. Steps
 * run against the open dialog in order, and each Dialogs.Answer step replies to the next message
 * box it raises. The tests cover per-type input and output counts, the used and remaining totals
 * against a limit of 1024, the ProgramID rules for user and standard lists, the Reset button, and
 * the warnings given when a list file is missing, locked or bad. Messages are checked through
 * Dialogs.Messages.
 */
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class SNVTConfigTests
	{
		DriverAPIStore api = Editor.RegisterDefaults();

		/// <summary>Opens the LAN panel as the editor does and clicks its SNVT Config button.</summary>
		void OpenConfig(params System.Action<Form>[] steps)
		{
			using (Form window = Dialogs.Show(Editor.Open("guiportlan")))
			{
				// The click opens the dialog, and the steps then run against it in order.
				Dialogs.Run(() => Dialogs.Click(window, "btSNVTConfig"), steps);
			}
		}

		[Fact]
		public void CountsChosenInTheDialogAreSavedAndShownAgain()
		{
			OpenConfig(dialog =>
			{
				Assert.Equal(new[] { "NVCFG000", "NVCFG001" }, Editor.Child<ComboBox>(dialog, "cbNVList").Items.Cast<string>());
				Assert.Equal(new[] { "SNVT_temp", "SNVT_flow_f", "SNVT_switch", "SNVT_state" }, Editor.Child<ComboBox>(dialog, "cbSNVTType").Items.Cast<string>());
				Editor.SetCounts(dialog, "SNVT_switch", 1, 0);
				Editor.SetCounts(dialog, "SNVT_temp", 6, 2);
				Assert.Equal("Temp", Editor.Child<TextBox>(dialog, "tbNvName").Text);
				// With six inputs, the list shows the first four names, then ":", then the last.
				Assert.Equal("nviTemp000\r\nnviTemp001\r\nnviTemp002\r\nnviTemp003\r\n:\r\nnviTemp005", Editor.Child<TextBox>(dialog, "tbInputAddressList").Text);
				Assert.Equal("nvoTemp000\r\nnvoTemp001", Editor.Child<TextBox>(dialog, "tbOutputAddressList").Text);
				// Used is 1 + 0 for switch plus 6 + 2 for temp, giving 9, and 1024 - 9 leaves
				// 1015.
				Assert.Equal("9", Editor.Child<TextBox>(dialog, "tbUsedSNVTs").Text);
				Assert.Equal("1015", Editor.Child<TextBox>(dialog, "tbRemainingSNVTs").Text);
				Dialogs.Click(dialog, "btOK");
			});
			// OK stores ProgramID "000" and writes model 0's EXT data along with its index entry.
			Assert.Equal("000", api["[lan],ProgramID"]);
			Assert.True(api.ExtData[0].Length > 80);
			Assert.NotNull(api["extfile@model0"]);

			OpenConfig(dialog =>
			{
				Editor.SetCounts(dialog, "SNVT_temp", 6, 2);
				Editor.Child<ComboBox>(dialog, "cbSNVTType").SelectedItem = "SNVT_switch";
				// The second opening shows the switch input count of 1 saved by the first.
				Assert.Equal(1, Editor.Child<NumericUpDown>(dialog, "udInputCount").Value);
				Dialogs.Click(dialog, "btCancel");
			});
		}

		/// <summary>
		/// After a refused OK, the latest message must be the expected one and the dialog must
		/// still be shown.
		/// </summary>
		static void AssertStillOpen(Form dialog, string message)
		{
			Assert.Equal(Dialogs.Text(message), Dialogs.Messages.Last());
			Assert.True(dialog.Visible);
		}

		[Fact]
		public void OKRefusesMoreThan1024NVsAndAStandardIDOnTheFirstList()
		{
			OpenConfig(dialog =>
			{
				// 999 + 26 = 1025 NVs goes over 1024, so OK shows the count message formatted with
				// 1024.
				Editor.SetCounts(dialog, "SNVT_temp", 999, 26);
				Dialogs.Click(dialog, "btOK");
				Assert.Equal(string.Format(Dialogs.Text("LONWORKS_SNVT_COUNT_EXCEEDED_MSG"), 1024), Dialogs.Messages.Last());
				Assert.True(dialog.Visible);
				Editor.SetCounts(dialog, "SNVT_temp", 1, 0);
				Editor.Child<NumericUpDown>(dialog, "udProgramID").Value = 5;
				Dialogs.Click(dialog, "btOK");
				AssertStillOpen(dialog, "LONWORKS_NVLIST_PROGID_MSG");
				Dialogs.Click(dialog, "btCancel");
			}, Dialogs.Answer("OK"), Dialogs.Answer("OK"));
			Assert.Equal("000", api["[lan],ProgramID"]);
			// After Cancel, the ProgramID stays as it was and no EXT data exists for model 0.
			Assert.False(api.ExtData.ContainsKey(0));
		}

		[Fact]
		public void OKAsksBeforeChangingAUserList()
		{
			api["[lan],ProgramID"] = "150";
			OpenConfig(dialog =>
			{
				Assert.Equal(150, Editor.Child<NumericUpDown>(dialog, "udProgramID").Value);
				Editor.SetCounts(dialog, "SNVT_temp", 2, 0);
				Dialogs.Click(dialog, "btOK");
				// Answering No to the question keeps the dialog open. The second OK is answered
				// Yes and saves with ID 150 unchanged.
				AssertStillOpen(dialog, "LONWORKS_NVLIST_PROGID2_MSG");
				Dialogs.Click(dialog, "btOK");
			}, Dialogs.Answer("No"), Dialogs.Answer("Yes"));
			Assert.Equal("150", api["[lan],ProgramID"]);
		}

		[Fact]
		public void OKAsksBeforeLeavingAUserIDForAStandardList()
		{
			api["[lan],ProgramID"] = "150";
			OpenConfig(dialog =>
			{
				Editor.Child<ComboBox>(dialog, "cbNVList").SelectedItem = "NVCFG001";
				Dialogs.Click(dialog, "btOK");
				// Choosing a standard list while the user ID is 150 asks first. Once Yes is given,
				// the list's own ID 001 is stored.
				AssertStillOpen(dialog, "LONWORKS_NV_LIST_CHANGED_MSG");
				Dialogs.Click(dialog, "btOK");
			}, Dialogs.Answer("No"), Dialogs.Answer("Yes"));
			Assert.Equal("001", api["[lan],ProgramID"]);
		}

		[Fact]
		public void AStandardListLoadsItsDefaultsAndLocksCountsAndID()
		{
			OpenConfig(dialog =>
			{
				Editor.Child<ComboBox>(dialog, "cbNVList").SelectedItem = "NVCFG001";
				Assert.Equal("Standard list: temperature sensor with switch", Editor.Child<TextBox>(dialog, "tbNVListComment").Text);
				Assert.Equal(1, Editor.Child<NumericUpDown>(dialog, "udProgramID").Value);
				Assert.False(Editor.Child<NumericUpDown>(dialog, "udProgramID").Enabled);
				Assert.False(Editor.Child<NumericUpDown>(dialog, "udInputCount").Enabled);
				Assert.Equal(2, Editor.Child<NumericUpDown>(dialog, "udOutputCount").Value);
				Assert.Equal("3", Editor.Child<TextBox>(dialog, "tbUsedSNVTs").Text);
				Dialogs.Click(dialog, "btReset");
				// On a standard list, Reset leaves the counts at 3 and raises no message.
				Assert.Equal("3", Editor.Child<TextBox>(dialog, "tbUsedSNVTs").Text);
				Dialogs.Click(dialog, "btCancel");
			});
			Assert.Empty(Dialogs.Messages);
		}

		[Fact]
		public void ClearNVsSetsEveryCountToZeroAfterYes()
		{
			OpenConfig(dialog =>
			{
				Editor.SetCounts(dialog, "SNVT_switch", 2, 1);
				Editor.SetCounts(dialog, "SNVT_temp", 3, 4);
				Dialogs.Click(dialog, "btReset");
				Assert.Equal(Dialogs.Text("LONWORKS_SNVT_CONFIG_CLEAR_MSG"), Dialogs.Messages.Single());
				Assert.Equal("0", Editor.Child<TextBox>(dialog, "tbUsedSNVTs").Text);
				Assert.Equal(0, Editor.Child<NumericUpDown>(dialog, "udInputCount").Value);
				Dialogs.Click(dialog, "btCancel");
			}, Dialogs.Answer("Yes"));
		}

		[Fact]
		public void AListThatCannotBeOpenedIsSkipped()
		{
			string standard = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(XMLFile).Assembly.Location), "NVCFG001.xml");
			// FileShare.None holds the standard list open exclusively, so the dialog cannot read
			// it and leaves it off the list.
			using (new System.IO.FileStream(standard, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
			{
				OpenConfig(dialog =>
				{
					Assert.Equal(new[] { "NVCFG000" }, Editor.Child<ComboBox>(dialog, "cbNVList").Items.Cast<string>());
					Dialogs.Click(dialog, "btCancel");
				});
			}
		}

		[Theory]
		[InlineData(null, "LONWORKS_XML_FILE_ERROR_MSG")]
		[InlineData(5, "LONWORKS_XML_FILE_ERROR_MSG2")]
		[InlineData(0, "LONWORKS_XML_FILE_ERROR_MSG2")]
		public void AMissingOrBadListWarnsAndTheDialogCloses(int? programID, string message)
		{
			string folder = System.IO.Path.GetDirectoryName(typeof(XMLFile).Assembly.Location);
			string list = System.IO.Path.Combine(folder, "NVCFG000.xml");
			string standard = System.IO.Path.Combine(folder, "NVCFG001.xml");
			// Both list files are moved aside so that only the file written here, or none at all,
			// is seen.
			System.IO.File.Move(list, list + ".kept");
			System.IO.File.Move(standard, standard + ".kept");
			try
			{
				if (programID != null)
				{
					// Over 256 types when the ProgramID is right, else a single type.
					string type = "<SNVT Name=\"SNVT_temp\"><NvName>Temp</NvName><Index>39</Index><Size>2</Size><DataType>5</DataType></SNVT>";
					System.IO.File.WriteAllText(list, "<SNVTList Version=\"1.0\"><ProgramID>" + programID + "</ProgramID><FileName>NVCFG000</FileName>"
						+ string.Concat(Enumerable.Repeat(type, programID == 0 ? 257 : 1)) + "</SNVTList>");
				}
				// The dialog closes after the warning, so the only step is the answer to that
				// message box.
				OpenConfig(Dialogs.Answer("OK"));
				Assert.Equal(Dialogs.Text(message), Dialogs.Messages.Single());
			}
			finally
			{
				// File.Delete does not throw when the file is missing, which covers the null case
				// where no file was written.
				System.IO.File.Delete(list);
				System.IO.File.Move(list + ".kept", list);
				System.IO.File.Move(standard + ".kept", standard);
			}
		}
	}
}
