/*
 * Shows a small find dialog filled from a SearchText's term and case option. Its Find button
 * passes the typed text and the check box state to SetSearch, which writes them to a SearchText,
 * then closes with OK so PreviewForm's bFind_Click goes on to run miFind_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Asks for the text to find and its case sensitivity, and stores them in SearchText.
	/// </summary>
	public class FindText : System.Windows.Forms.Form
	{
		private TextBox tbSearch = new TextBox();
		private CheckBox cbCase = new CheckBox();

		public FindText()
		{
			SearchText searchT = new SearchText();
			Button bOK = new Button(), bCancel = new Button();
			Text = "Find";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 90);
			tbSearch.SetBounds(8, 8, 284, 23);
			tbSearch.Text = searchT.searchTerm;
			cbCase.Text = "Case sensitive";
			cbCase.SetBounds(8, 36, 284, 20);
			cbCase.Checked = searchT.CaseSentitive;
			bOK.Text = "Find";
			bOK.SetBounds(136, 60, 75, 24);
			bOK.Click += delegate { SetSearch(tbSearch.Text, cbCase.Checked); DialogResult = DialogResult.OK; };
			bCancel.Text = "Cancel";
			bCancel.SetBounds(217, 60, 75, 24);
			// Cancel closes without calling SetSearch, so the search values are left as they were.
			bCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { tbSearch, cbCase, bOK, bCancel });
			AcceptButton = bOK;
			CancelButton = bCancel;
		}

		/// <summary>
		/// OK: the text and case sensitivity that SearchText.FindSubtitle uses.
		/// </summary>
		public void SetSearch(string text, bool caseSensitive)
		{
			SearchText searchT = new SearchText();
			// The text is stored as typed, untrimmed, and may be empty.
			searchT.searchTerm = text;
			searchT.CaseSentitive = caseSensitive;
		}
	}
}
