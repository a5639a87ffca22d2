using System;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Lists the profiles; deletes one or makes one the default (the first one, Profiles[1], as
	/// Profiles[0] is the "No profile active" placeholder), and saves each change with
	/// WriteProfiles.
	/// </summary>
	public class ProfileManagerForm : System.Windows.Forms.Form
	{
		private ListBox lbProfiles = new ListBox();

		public ProfileManagerForm()
		{
			Button bDelete = new Button(), bDefault = new Button(), bClose = new Button();
			Text = "Manage profiles";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(320, 200);
			lbProfiles.SetBounds(8, 8, 200, 186);
			bDelete.Text = "Delete";
			bDelete.SetBounds(216, 8, 96, 24);
			bDelete.Click += delegate { if (lbProfiles.SelectedIndex >= 0 && !DeleteProfile(lbProfiles.SelectedIndex + 1))
				MessageBox.Show(this, "The last profile cannot be deleted.", "Delete profile", MessageBoxButtons.OK, MessageBoxIcon.Warning); };
			bDefault.Text = "Make default";
			bDefault.SetBounds(216, 38, 96, 24);
			bDefault.Click += delegate { if (lbProfiles.SelectedIndex >= 0) MakeDefault(lbProfiles.SelectedIndex + 1); };
			bClose.Text = "Close";
			bClose.SetBounds(216, 170, 96, 24);
			bClose.Click += delegate { Close(); };
			Controls.AddRange(new Control[] { lbProfiles, bDelete, bDefault, bClose });
			CancelButton = bClose;
			FillList();
		}

		private void FillList()
		{
			lbProfiles.Items.Clear();
			for (int i = 1; i < Settings.Instance.Profiles.Count; i++)
				lbProfiles.Items.Add(((Profile)Settings.Instance.Profiles[i]).Name);
		}

		/// <summary>
		/// Deletes Profiles[index] and saves; the last profile stays (ReadProfiles needs a default),
		/// then false.
		/// </summary>
		public bool DeleteProfile(int index)
		{
			if (Settings.Instance.Profiles.Count <= 2) return false;
			Change(index, -1);
			return true;
		}

		/// <summary>
		/// Moves Profiles[index] first, where ReadProfiles takes the default from, and saves.
		/// </summary>
		public void MakeDefault(int index)
		{
			Change(index, 1);
		}

		private void Change(int index, int newIndex)
		{
			Settings s = Settings.Instance;
			object selected = s.Profiles[s.selectedProfile], p = s.Profiles[index];
			s.Profiles.RemoveAt(index);
			if (newIndex > 0) s.Profiles.Insert(newIndex, p);
			// The selection follows its profile; a deleted one leaves no profile active.
			s.selectedProfile = Math.Max(0, s.Profiles.IndexOf(selected));
			if (s.selectedProfile == 0) s.profilesActive = false;
			s.WriteProfiles();
			FillList();
		}
	}
}
