// Stand-in for the screen editor: loads a project's settings, opens one driver panel in a window
// and, on OK, saves the settings back and prints the driver's summaries.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;

static class Program
{
	const uint DriverID = 1;
	/// <summary>The key under which the project file keeps each model's EXT data, in base64.</summary>
	const string ExtDataKey = "extdata@model";

	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: Editor.exe GROUP SETTINGS");
			return 2;
		}
		string group = args[0];
		string settings = args[1];
		BradeVel.Drivers.LONWORKS.DriverProperty driver = new BradeVel.Drivers.LONWORKS.DriverProperty();
		DriverAPIStore api = new DriverAPIStore();
		string defaults = Path.Combine(Path.GetDirectoryName(driver.GetType().Assembly.Location), "LONWORKS.defaults");
		Load(api, File.Exists(settings) ? settings : defaults);
		BradeVel.BaseClasses.EditDriver.DriverProperty.RegisterDriverAPIs(DriverID, api);

		DriverControl panel = driver.NewGUI(DriverID, group) as DriverControl;
		if (panel == null)
		{
			Console.Error.WriteLine("The driver has no panel for group " + group + ".");
			return 1;
		}
		DeviceControl device = panel as DeviceControl;
		if (device != null)
		{
			device.ControlInitialize(group, Convert.ToUInt16(api["dev,model"]), (string)api["dev,address"]);
		}
		panel.DoDataExchange(false);

		Form window = new Form();
		window.Text = driver.GetPropertyName(DriverID) + " - " + driver.GetPropertyMakerName(DriverID);
		window.ClientSize = new Size(Math.Max(panel.Width, 240), panel.Height + 40);
		window.Controls.Add(panel);
		Button ok = new Button();
		ok.Text = "OK";
		ok.Location = new Point(window.ClientSize.Width - 168, panel.Height + 8);
		ok.Click += delegate
		{
			if (panel.DoDataExchange(true) != 0) return;
			Save(api, settings);
			Console.WriteLine("[lan,summary] " + driver.GetPropertySummary(DriverID, "[lan,summary]"));
			Console.WriteLine("[node,summary] " + driver.GetPropertySummary(DriverID, "[node,summary]"));
			window.DialogResult = DialogResult.OK;
		};
		Button cancel = new Button();
		cancel.Text = "Cancel";
		cancel.DialogResult = DialogResult.Cancel;
		cancel.Location = new Point(window.ClientSize.Width - 84, panel.Height + 8);
		window.Controls.Add(ok);
		window.Controls.Add(cancel);
		window.AcceptButton = ok;
		window.CancelButton = cancel;
		window.ShowDialog();
		return 0;
	}

	/// <summary>One "key=value" a line; EXT data lines hold a model's data in base64.</summary>
	static void Load(DriverAPIStore api, string path)
	{
		foreach (string line in File.ReadAllLines(path))
		{
			int split = line.IndexOf('=');
			if (split < 1) continue;
			string key = line.Substring(0, split);
			string value = line.Substring(split + 1);
			if (key.StartsWith(ExtDataKey)) api.ExtData[ushort.Parse(key.Substring(ExtDataKey.Length))] = Convert.FromBase64String(value);
			else api[key] = value;
		}
	}

	static void Save(DriverAPIStore api, string path)
	{
		File.WriteAllLines(path, api.Settings.OrderBy(setting => setting.Key, StringComparer.Ordinal)
			.Select(setting => setting.Key + "=" + setting.Value)
			.Concat(api.ExtData.OrderBy(ext => ext.Key).Select(ext => ExtDataKey + ext.Key + "=" + Convert.ToBase64String(ext.Value))));
	}
}
