using System;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Asks for the format of a newly loaded background picture; the choices and scales are those
	/// of the main window's 'Background picture format' menu (miBgndPicScale_Click).
	/// </summary>
	public class BgndPicScale : System.Windows.Forms.Form
	{
		private static readonly string[] Formats = { "1 : 1", "4 : 3 (TV)", "1.66 : 1", "1.78 : 1 (16 : 9)",
			"1.85 : 1 (flat)", "2.21 : 1", "2.35 : 1", "2.76 : 1" };
		// The same literals as miBgndPicScale_Click, as miBgndPic_Popup compares them exactly.
		private static readonly float[] Scales = { 1f, 0.75f, 0.60240966f, 0.5625f, 0.5405405f,
			0.4524887f, 0.42918456f, 0.36231884f };
		private ListBox lbFormat = new ListBox();

		public BgndPicScale()
		{
			Button bOK = new Button(), bCancel = new Button();
			Text = "Background picture format";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(220, 170);
			lbFormat.SetBounds(8, 8, 204, 122);
			lbFormat.Items.AddRange(Formats);
			lbFormat.SelectedIndex = Math.Max(0, Array.IndexOf(Scales, Settings.Instance.bckgndPicScale));
			bOK.Text = "OK";
			bOK.SetBounds(56, 138, 75, 24);
			bOK.Click += delegate { SetScale(lbFormat.SelectedIndex); DialogResult = DialogResult.OK; };
			bCancel.Text = "Cancel";
			bCancel.SetBounds(137, 138, 75, 24);
			bCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { lbFormat, bOK, bCancel });
			AcceptButton = bOK;
			CancelButton = bCancel;
		}

		/// <summary>
		/// OK: the scale of the chosen format (index into the list), and the background reloads.
		/// </summary>
		public void SetScale(int format)
		{
			Settings.Instance.bckgndPicScale = Scales[format];
			Settings.Instance.ReloadBackground = true;
		}
	}
}
