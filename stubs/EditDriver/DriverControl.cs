// Stand-in for the editor's driver base classes (BradeVel.BaseClasses.EditDriver): the base panel
// of every driver page, with the data exchange helpers that drivers call.
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver
{
	public class DriverControl : UserControl, IDriverControl
	{
		protected IDriverAPIs m_api;
		private string m_strGroup;

		public IDriverAPIs DriverAPIs
		{
			get { return m_api; }
			set { m_api = value; }
		}

		public string Group
		{
			get { return m_strGroup; }
			set { m_strGroup = value; }
		}

		public virtual uint DoDataExchange(bool bSave)
		{
			return 0;
		}

		/// <summary>Loads the panel, then lists the values of the boxes it shows.</summary>
		public virtual object GetSummary()
		{
			DoDataExchange(false);
			StringBuilder summary = new StringBuilder();
			AppendValues(this, summary);
			return summary.ToString();
		}

		private static void AppendValues(Control parent, StringBuilder summary)
		{
			foreach (Control control in parent.Controls)
			{
				if (!control.Visible) continue;
				string value = null;
				if (control is NumericUpDown) value = ((NumericUpDown)control).Value.ToString(CultureInfo.InvariantCulture);
				else if (control is CheckBox) value = ((CheckBox)control).Checked.ToString();
				else if (control is TextBoxBase || control is ComboBox || control is IPControl) value = control.Text;
				else AppendValues(control, summary);
				if (value == null) continue;
				if (summary.Length > 0) summary.Append("; ");
				summary.Append(control.Name).Append('=').Append(value);
			}
		}

		protected void AddLabel(string name, string text, int x, int y)
		{
			Label label = new Label();
			label.Name = name;
			label.Text = text;
			label.SetBounds(x, y, 100, 20);
			Controls.Add(label);
		}

		protected NumericUpDown AddUpDown(string name, int x, int y, int maximum)
		{
			NumericUpDown upDown = new NumericUpDown();
			upDown.Name = name;
			upDown.Maximum = maximum;
			upDown.SetBounds(x, y, 80, 20);
			Controls.Add(upDown);
			return upDown;
		}

		/// <summary>The child control of that name, at any depth, or null.</summary>
		protected Control ControlGet(string name)
		{
			Control[] found = Controls.Find(name, true);
			return found.Length > 0 ? found[0] : null;
		}

		protected void ControlEnable(string name, bool bEnable)
		{
			ControlGet(name).Enabled = bEnable;
		}

		/// <summary>
		/// A NumericUpDown's Value, or any other control's Text, to (bSave) or from the setting. A
		/// key that is not set leaves the control as it is; a stored number is kept in its range.
		/// </summary>
		protected void DDX_Text(bool bSave, Control control, string key)
		{
			NumericUpDown upDown = control as NumericUpDown;
			if (bSave)
			{
				m_api[key] = upDown != null ? upDown.Value.ToString(CultureInfo.InvariantCulture) : control.Text;
				return;
			}
			object value = m_api[key];
			if (value == null) return;
			if (upDown == null)
			{
				control.Text = value.ToString();
				return;
			}
			decimal number = decimal.Parse(value.ToString(), CultureInfo.InvariantCulture);
			upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, number));
		}

		protected void DDX_Check(bool bSave, CheckBox control, string key)
		{
			if (bSave)
			{
				m_api[key] = control.Checked.ToString();
				return;
			}
			object value = m_api[key];
			if (value != null) control.Checked = Convert.ToBoolean(value.ToString());
		}
	}

	/// <summary>A four-part address entry whose Text is "a.b.c.d".</summary>
	public class IPControl : UserControl
	{
		private readonly TextBox[] m_Parts = new TextBox[4];

		public IPControl()
		{
			for (int i = 0; i < 4; i++)
			{
				TextBox part = new TextBox();
				part.MaxLength = 3;
				part.Width = 32;
				part.Left = i * 40;
				part.KeyPress += new KeyPressEventHandler(Part_KeyPress);
				m_Parts[i] = part;
				Controls.Add(part);
				if (i < 3)
				{
					Label dot = new Label();
					dot.Text = ".";
					dot.SetBounds(i * 40 + 32, 0, 8, 20);
					Controls.Add(dot);
				}
			}
			Size = new System.Drawing.Size(152, 22);
		}

		public override string Text
		{
			get { return string.Join(".", Array.ConvertAll(m_Parts, delegate(TextBox part) { return part.Text; })); }
			set
			{
				string[] pieces = (value ?? "").Split('.');
				for (int i = 0; i < 4; i++) m_Parts[i].Text = i < pieces.Length ? pieces[i] : "";
			}
		}

		private static void Part_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
		}
	}
}
