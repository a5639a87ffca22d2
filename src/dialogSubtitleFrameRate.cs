/*
 * Shows a fixed dialog listing the rates in Rates. Each change of selection, including the first
 * one made while the dialog is built, writes the chosen rate straight into Settings.Instance.fps,
 * so the setting is updated before OK is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Asks for the frame rate of a MicroDVD file that states no known rate; the chosen rate is
	/// left in Settings.Instance.fps.
	/// </summary>
	public class dialogSubtitleFrameRate : System.Windows.Forms.Form
	{
		/// <summary>
		/// The combo box items follow this order, so an item index is also an index here; index 3
		/// (25F) is the fallback.
		/// </summary>
		public static readonly float[] Rates = { 23.976F, 23.978F, 24F, 25F, 29.97F, 30F };
		public ComboBox cbFrameRate = new ComboBox();

		public dialogSubtitleFrameRate()
		{
			Text = "Frame rate of the subtitles";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 95);

			Label lblFrameRate = new Label();
			lblFrameRate.Text = "The subtitle file does not state its frame rate (frames per second):";
			lblFrameRate.SetBounds(10, 10, 280, 30);

			cbFrameRate.DropDownStyle = ComboBoxStyle.DropDownList;
			cbFrameRate.SetBounds(10, 50, 120, 25);
			foreach (float rate in Rates)
				cbFrameRate.Items.Add(rate.ToString(System.Globalization.CultureInfo.InvariantCulture));
			cbFrameRate.SelectedIndexChanged += new EventHandler(cbFrameRate_SelectedIndexChanged);
			// Starts on the rate chosen before, else on 25 fps.
			int index = Array.IndexOf(Rates, Settings.Instance.fps);
			// Setting SelectedIndex fires the handler, so a stored rate that matches no entry
			// exactly, such as 24.5, is replaced by 25 as soon as the dialog is built.
			cbFrameRate.SelectedIndex = (index < 0) ? 3 : index;

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(210, 50, 80, 25);
			AcceptButton = btnOK;

			Controls.AddRange(new Control[] { lblFrameRate, cbFrameRate, btnOK });
		}

		private void cbFrameRate_SelectedIndexChanged(object sender, EventArgs e)
		{
			Settings.Instance.fps = Rates[cbFrameRate.SelectedIndex];
		}
	}
}
