/*
 * Tests for the LAN port panel opened through the editor. DoDataExchange(true) writes the port,
 * auto-allocation and configuration server fields to "[lan]" keys, and a reopened panel shows them
 * again. Out-of-range ports are not stored as entered. Timeout, retry and txwait values pass
 * through unchanged although udTimeout is hidden. The panel notices an NV list saved in the EXT
 * data by reading its private SNVTConfig through reflection.
 */
using System.Reflection;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	public class PortLANControlTests
	{
		[Fact]
		public void SaveStoresThePortsAndServerAndALoadShowsThemAgain()
		{
			DriverAPIStore api = Editor.RegisterDefaults();
			DriverControl panel = Editor.Open("guiportlan");
			Editor.Child<NumericUpDown>(panel, "udMyPort").Value = 2000;
			Editor.Child<CheckBox>(panel, "chAutoAlloc").Checked = true;
			Editor.Child<IPControl>(panel, "ipCfgServerAddress").Text = "127.0.0.2";
			Editor.Child<NumericUpDown>(panel, "udCfgServerPort").Value = 3000;
			// A result of 0 marks a save that went through.
			Assert.Equal(0u, panel.DoDataExchange(true));
			Assert.Equal("2000", api["[lan],myport"]);
			Assert.Equal("True", api["[lan],portauto"]);
			Assert.Equal("127.0.0.2", api["[lan],CfgServerAddress"]);
			Assert.Equal("3000", api["[lan],CfgServerPort"]);

			DriverControl reopened = Editor.Open("guiportlan");
			Assert.Equal(2000, Editor.Child<NumericUpDown>(reopened, "udMyPort").Value);
			Assert.True(Editor.Child<CheckBox>(reopened, "chAutoAlloc").Checked);
			Assert.Equal("127.0.0.2", Editor.Child<IPControl>(reopened, "ipCfgServerAddress").Text);
			Assert.Equal(3000, Editor.Child<NumericUpDown>(reopened, "udCfgServerPort").Value);
		}

		[Fact]
		public void PortsOutside1024To65535AreNotSaved()
		{
			DriverAPIStore api = Editor.RegisterDefaults();
			DriverControl panel = Editor.Open("guiportlan");
			NumericUpDown myPort = Editor.Child<NumericUpDown>(panel, "udMyPort");
			// NumericUpDown throws when Value is set outside Minimum and Maximum, so the bounds
			// are widened first to let out-of-range ports be entered.
			myPort.Minimum = 0;
			myPort.Value = 80;
			NumericUpDown serverPort = Editor.Child<NumericUpDown>(panel, "udCfgServerPort");
			serverPort.Maximum = 70000;
			serverPort.Value = 70000;
			panel.DoDataExchange(true);
			// The saved values are 1628 and 1629 instead of the 80 and 70000 typed in.
			Assert.Equal("1628", api["[lan],myport"]);
			Assert.Equal("1629", api["[lan],CfgServerPort"]);
		}

		[Fact]
		public void HiddenTimeoutRetryAndTxWaitAreCarriedThrough()
		{
			DriverAPIStore api = Editor.RegisterDefaults();
			api["[lan],timeout"] = "200";
			api["[lan],retry"] = "7";
			api["[lan],txwait"] = "255";
			DriverControl panel = Editor.Open("guiportlan");
			Assert.False(Editor.Child<NumericUpDown>(panel, "udTimeout").Visible);
			panel.DoDataExchange(true);
			Assert.Equal("200", api["[lan],timeout"]);
			Assert.Equal("7", api["[lan],retry"]);
			Assert.Equal("255", api["[lan],txwait"]);
		}

		[Fact]
		public void LoadingReadsTheStoredNVList()
		{
			DriverAPIStore api = Editor.RegisterDefaults();
			// A fresh store has no saved NV list. After one is saved for model 0 and the EXT data
			// is written back, a newly opened panel finds it.
			Assert.False(StoredListFound(Editor.Open("guiportlan")));

			EXTFile ext = new EXTFile();
			ext.LoadEXTFile(api, 0);
			NVFile nvFile = new NVFile();
			nvFile.Initialize(ext, 0);
			nvFile.m_NVList = new NV_INFO[] { new NV_INFO { strName = "Temp", ucSNVTType = 39, usInputCount = 2 } };
			Assert.True(nvFile.SaveNVFile());
			ext.SaveEXTFile();
			Assert.True(StoredListFound(Editor.Open("guiportlan")));
		}

		static bool StoredListFound(DriverControl panel)
		{
			FieldInfo field = typeof(PortLANControl).GetField("m_clSNVTConfig", BindingFlags.NonPublic | BindingFlags.Instance);
			return ((SNVTConfig)field.GetValue(panel)).m_bSNVTConfigListInitExists;
		}
	}
}
