using System;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Asks for a name and adds a profile made from the current settings to Settings.Profiles,
	/// selected and active. The caller writes the profiles.
	/// </summary>
	public class CreateNewProfileForm : System.Windows.Forms.Form
	{
		private TextBox tbName = new TextBox();

		public CreateNewProfileForm()
		{
			Label lName = new Label();
			Button bOK = new Button(), bCancel = new Button();
			Text = "Save as new profile";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 90);
			lName.Text = "Name of the new profile:";
			lName.SetBounds(8, 8, 284, 20);
			tbName.SetBounds(8, 30, 284, 23);
			bOK.Text = "OK";
			bOK.SetBounds(136, 60, 75, 24);
			bOK.Click += new EventHandler(bOK_Click);
			bCancel.Text = "Cancel";
			bCancel.SetBounds(217, 60, 75, 24);
			bCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { lName, tbName, bOK, bCancel });
			AcceptButton = bOK;
			CancelButton = bCancel;
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			if (CreateProfile(tbName.Text.Trim()))
				DialogResult = DialogResult.OK;
			else
				MessageBox.Show(this, "Please enter a name that no profile has yet.", "Profile name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// OK: adds the current settings as profile 'name' and selects it. An empty name or one
		/// already used adds nothing and gives false (ReadProfiles keeps only the first of a name).
		/// </summary>
		public bool CreateProfile(string name)
		{
			Settings s = Settings.Instance;
			if (name.Length == 0) return false;
			foreach (Profile p in s.Profiles)
				if (p.Name.Equals(name)) return false;

			Profile np = new Profile();
			np.Name = name;
			np.FontName = s.drawFont.Name;
			np.FontSize = (int)Math.Round(s.drawFont.Size);
			np.FontStyle = s.drawFont.Bold ? "Bold" : (s.drawFont.Italic ? "Italic" : "Regular");
			np.Outline = (int)s.outlineWidth;
			np.DistanceToLeftBorder = s.subtitleWindow.X;
			np.DistanceToTopBorder = s.subtitleWindow.Y;
			np.Width = s.subtitleWindow.Width;
			np.StretchInX = s.StretchInX;
			np.StretchInY = s.StretchInY;
			np.LineHeight = s.lineHeight;
			np.IsWrap = s.IsWrap;
			np.IsVerticalFont = s.IsVerticalFont;
			np.maxLinesPerSubtitle = s.maxLinesPerSubtitle;
			np.VerticalAlignment = s.VerticalAlignment;
			s.selectedProfile = s.Profiles.Add(np);
			s.profilesActive = true;
			return true;
		}
	}
}
