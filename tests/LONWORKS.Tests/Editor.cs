using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	/// <summary>Does the editor's part for the tests: registers a project store, opens panels.</summary>
	static class Editor
	{
		public const uint DriverID = 1;

		public static DriverAPIStore Register()
		{
			DriverAPIStore api = new DriverAPIStore();
			BradeVel.BaseClasses.EditDriver.DriverProperty.RegisterDriverAPIs(DriverID, api);
			return api;
		}

		/// <summary>A store with the driver's default settings, as the editor starts a new project.</summary>
		public static DriverAPIStore RegisterDefaults()
		{
			DriverAPIStore api = Register();
			foreach (string line in System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LONWORKS.defaults")))
			{
				int split = line.IndexOf('=');
				api[line.Substring(0, split)] = line.Substring(split + 1);
			}
			return api;
		}

		/// <summary>Creates the group's panel through the driver and loads it.</summary>
		public static DriverControl Open(string group)
		{
			DriverControl panel = (DriverControl)new DriverProperty().NewGUI(DriverID, group);
			panel.DoDataExchange(false);
			return panel;
		}

		/// <summary>Chooses an SNVT type in the configuration dialog and types its counts.</summary>
		public static void SetCounts(Form dialog, string type, int inputs, int outputs)
		{
			Child<ComboBox>(dialog, "cbSNVTType").SelectedItem = type;
			Child<NumericUpDown>(dialog, "udInputCount").Value = inputs;
			Child<NumericUpDown>(dialog, "udOutputCount").Value = outputs;
		}

		public static T Child<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
