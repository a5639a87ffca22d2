using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Shows the synchronized subtitles (the pictures of SUP.Instance, or the text of
	/// Settings.mySyncSubtitles when TextBasedSynchronization is set) beside the loaded ones and lets
	/// the user pair them. OK moves the loaded subtitles' times onto the synchronized ones; Cancel
	/// changes nothing.
	/// </summary>
	public class SyncForm : Form
	{
		ListView lvSync = new ListView(), lvSubs = new ListView();
		ListBox lbPairs = new ListBox();
		PictureBox pbSUP = new PictureBox();
		// Loaded subtitle index -> synchronized subtitle index, one pair per loaded subtitle.
		SortedList<int,int> pairs = new SortedList<int,int>();

		public SyncForm()
		{
			Subtitles mySubs = Subtitles.Instance;
			Text = "Synchronize the loaded subtitles";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(780, 560);
			InitList(lvSync, new Rectangle(8, 8, 330, 380), "Synchronized subtitles");
			InitList(lvSubs, new Rectangle(346, 8, 426, 380), "Loaded subtitles");
			for (int i = 0; i < SyncCount(); i++)
				lvSync.Items.Add(new ListViewItem(new string[] { (i+1).ToString(), Time(SyncTime(i)),
					Settings.Instance.TextBasedSynchronization ? Settings.Instance.mySyncSubtitles.GetSubtitleText(i) : "(picture)" }));
			for (int i = 0; i < mySubs.GetNoOfSubtitles(); i++)
				lvSubs.Items.Add(new ListViewItem(new string[] { (i+1).ToString(), Time(mySubs.GetStartTime(i)), mySubs.GetSubtitleText(i) }));
			lvSync.SelectedIndexChanged += new EventHandler(lvSync_SelectedIndexChanged);
			pbSUP.Bounds = new Rectangle(8, 396, 330, 156);
			pbSUP.SizeMode = PictureBoxSizeMode.Zoom;
			pbSUP.BorderStyle = BorderStyle.FixedSingle;
			pbSUP.Visible = !Settings.Instance.TextBasedSynchronization;
			lbPairs.Bounds = new Rectangle(346, 428, 426, 92);
			Button bPair = AddButton("Pair selected", new Rectangle(346, 396, 120, 26));
			bPair.Click += new EventHandler(bPair_Click);
			Button bRemove = AddButton("Remove pair", new Rectangle(472, 396, 120, 26));
			bRemove.Click += new EventHandler(bRemove_Click);
			Button bOK = AddButton("OK", new Rectangle(616, 528, 75, 26));
			bOK.Click += new EventHandler(bOK_Click);
			CancelButton = AddButton("Cancel", new Rectangle(697, 528, 75, 26));
			((Button)CancelButton).DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { lvSync, lvSubs, pbSUP, lbPairs });
		}

		void InitList(ListView lv, Rectangle bounds, string title)
		{
			lv.Bounds = bounds;
			lv.View = View.Details;
			lv.FullRowSelect = true;
			lv.HideSelection = false;
			lv.MultiSelect = false;
			lv.Columns.Add("#", 45, HorizontalAlignment.Right);
			lv.Columns.Add("Start", 90, HorizontalAlignment.Left);
			lv.Columns.Add(title, bounds.Width - 160, HorizontalAlignment.Left);
		}

		Button AddButton(string text, Rectangle bounds)
		{
			Button b = new Button();
			b.Text = text;
			b.Bounds = bounds;
			Controls.Add(b);
			return b;
		}

		static string Time(int ms)
		{
			return TimeSpan.FromMilliseconds(ms).ToString(@"hh\:mm\:ss\,fff");
		}

		static int SyncCount()
		{
			Settings mySettings = Settings.Instance;
			if (mySettings.TextBasedSynchronization)
				return mySettings.mySyncSubtitles.GetNoOfSubtitles();
			return SUP.Instance.GetNoOfSubtitles();
		}

		/// <summary>
		/// Start time of synchronized subtitle i in milliseconds, as Subtitles.GetStartTime counts.
		/// </summary>
		static int SyncTime(int i)
		{
			if (Settings.Instance.TextBasedSynchronization)
				return Settings.Instance.mySyncSubtitles.GetStartTime(i);
			return (int)SUP.Instance.GetStartTime(i).TimeOfDay.TotalMilliseconds;
		}

		void lvSync_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lvSync.SelectedIndices.Count > 0 && !Settings.Instance.TextBasedSynchronization)
				pbSUP.Image = SUP.Instance.GetBitmap(lvSync.SelectedIndices[0]);
		}

		void bPair_Click(object sender, EventArgs e)
		{
			if (lvSync.SelectedIndices.Count == 0 || lvSubs.SelectedIndices.Count == 0)
				return;
			pairs[lvSubs.SelectedIndices[0]] = lvSync.SelectedIndices[0];
			ShowPairs();
		}

		void bRemove_Click(object sender, EventArgs e)
		{
			if (lbPairs.SelectedIndex < 0)
				return;
			pairs.RemoveAt(lbPairs.SelectedIndex);
			ShowPairs();
		}

		void ShowPairs()
		{
			lbPairs.Items.Clear();
			foreach (KeyValuePair<int,int> p in pairs)
				lbPairs.Items.Add("Loaded " + (p.Key+1) + " (" + Time(Subtitles.Instance.GetStartTime(p.Key)) + ")  ->  synchronized "
					+ (p.Value+1) + " (" + Time(SyncTime(p.Value)) + ")");
		}

		void bOK_Click(object sender, EventArgs e)
		{
			if (pairs.Count > 0)
				Synchronize(new List<int>(pairs.Keys).ToArray(), new List<int>(pairs.Values).ToArray());
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Gives loaded subtitle subIndex[k] the start time of synchronized subtitle syncIndex[k]
		/// (subIndex ascending), through MoveOnto.
		/// </summary>
		public static void Synchronize(int[] subIndex, int[] syncIndex)
		{
			int[] times = new int[syncIndex.Length];
			for (int k = 0; k < times.Length; k++)
				times[k] = SyncTime(syncIndex[k]);
			MoveOnto(subIndex, times);
		}

		/// <summary>
		/// Gives loaded subtitle subIndex[k] the start time times[k] in milliseconds (subIndex
		/// ascending); the DVD sync points use it too. One pair shifts all subtitles. With more,
		/// each stretch between two pairs is scaled linearly through Subtitles.AdjustTime; the
		/// stretch before the first pair follows the first stretch and the one after the last pair
		/// follows the last stretch.
		/// </summary>
		public static void MoveOnto(int[] subIndex, int[] times)
		{
			Subtitles mySubs = Subtitles.Instance;
			int n = subIndex.Length;
			if (n == 1)
			{
				mySubs.ShiftTime(new TimeSpan(TimeSpan.TicksPerMillisecond * (times[0] - mySubs.GetStartTime(subIndex[0]))));
				return;
			}
			// Every stretch is worked out from the times before any of them is moved.
			float[] speed = new float[n-1], offset = new float[n-1];
			for (int k = 0; k < n-1; k++)
			{
				float s1 = mySubs.GetStartTime(subIndex[k]), s2 = mySubs.GetStartTime(subIndex[k+1]);
				float t1 = times[k], t2 = times[k+1];
				speed[k] = (t2 - t1) / (s2 - s1);
				// AdjustTime cuts the new time to whole ticks: half a millisecond more makes a
				// float result such as 49999.998 land on 50000.
				offset[k] = t1 - s1 * speed[k] + 0.5F;
			}
			for (int k = 0; k < n-1; k++)
				mySubs.AdjustTime(k == 0 ? 0 : subIndex[k], k == n-2 ? mySubs.GetNoOfSubtitles() : subIndex[k+1], speed[k], offset[k]);
		}
	}
}
