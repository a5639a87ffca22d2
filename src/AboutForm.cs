/*
 * Builds a small fixed dialog in code, with a bold centred label showing the program name and
 * Settings.Instance.VersionNumber, and a single OK button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Shows the program's name and version.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		public AboutForm()
		{
			Label lName = new Label();
			Button bOK = new Button();
			Text = "About SubtitleCreator";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(260, 100);
			lName.Text = "SubtitleCreator " + Settings.Instance.VersionNumber;
			lName.Font = new Font(Font, FontStyle.Bold);
			lName.TextAlign = ContentAlignment.MiddleCenter;
			lName.SetBounds(8, 8, 244, 50);
			bOK.Text = "OK";
			bOK.SetBounds(92, 66, 75, 24);
			bOK.DialogResult = DialogResult.OK;
			Controls.AddRange(new Control[] { lName, bOK });
			// Enter and Escape both press OK, whose DialogResult closes the dialog when it is
			// shown modally.
			AcceptButton = CancelButton = bOK;
		}
	}
}
