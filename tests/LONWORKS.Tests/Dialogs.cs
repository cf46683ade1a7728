using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BradeVel.Drivers.LONWORKS.Tests
{
	/// <summary>
	/// Answers the modal windows (dialogs, message boxes) that an action opens, as a user would:
	/// each step runs, in order, on the topmost modal window once it shows.
	/// </summary>
	static class Dialogs
	{
		/// <summary>The texts of the message boxes answered by the last Run.</summary>
		public static readonly List<string> Messages = new List<string>();

		public static void Run(Action start, params Action<Form>[] steps)
		{
			Queue<Action<Form>> pending = new Queue<Action<Form>>(steps);
			Stack<Form> acting = new Stack<Form>();
			Messages.Clear();
			Timer timer = new Timer();
			timer.Interval = 20;
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && form.Modal);
				if (pending.Count == 0 || top == null || acting.Contains(top)) return;
				acting.Push(top);
				Action<Form> step = pending.Dequeue();
				// Posted rather than run in the tick, so that a window the step opens is answered too.
				top.BeginInvoke((MethodInvoker)delegate
				{
					step(top);
					acting.Pop();
				});
			};
			timer.Start();
			try { start(); }
			finally { timer.Dispose(); }
			Assert.Empty(pending);
		}

		/// <summary>A step that answers a message box with the button of that text.</summary>
		public static Action<Form> Answer(string button)
		{
			return delegate(Form box)
			{
				// Mono's message box keeps its text in this field.
				Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
				box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
			};
		}

		/// <summary>A step that saves a file dialog under the path given.</summary>
		public static Action<Form> SaveAs(string path)
		{
			return delegate(Form dialog)
			{
				dialog.Controls.OfType<ComboBox>().First(name => name.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
			};
		}

		/// <summary>The driver's string resource of that name.</summary>
		public static string Text(string name)
		{
			return new System.Resources.ResourceManager("BradeVel.Drivers.LONWORKS.String", typeof(SNVTConfig).Assembly).GetString(name);
		}

		public static void Click(Control window, string button)
		{
			Editor.Child<Button>(window, button).PerformClick();
		}

		/// <summary>Puts a panel into a shown window, so that its buttons can be clicked.</summary>
		public static Form Show(Control panel)
		{
			Form window = new Form();
			window.Controls.Add(panel);
			window.Show();
			return window;
		}
	}
}
