/*
 * Exercises PreviewForm's Edit menu by loading a generated SRT, showing the window and invoking
 * its private click handlers by reflection. Each test then checks both the list view's cells and
 * the shared Subtitles store. Start must run first in each test, since Dispose disposes the form.
 * Key and Enter call a control's protected OnKeyDown and OnKeyPress directly, so key handling runs
 * without a real keyboard. Dispose restores the file and checking settings, clears the search and
 * the store and deletes the folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The Edit menu of the main window: one test for each item, through the window's own handlers.
public class EditMenuTests : IDisposable
{
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
	readonly string dir = Path.Combine(Path.GetTempPath(), "editmenutests-" + Guid.NewGuid().ToString("N"));
	readonly Settings settings = Settings.Instance;
	readonly string srt = Settings.Instance.InputSRTFile, sup = Settings.Instance.OutputSUPFile;
	readonly bool checkLength = Settings.Instance.CheckSubtitleLength, checkDuration = Settings.Instance.CheckSubDuration;
	PreviewForm form;

	public void Dispose()
	{
		// The form must exist here: every test calls Start first.
		form.Dispose();
		new SearchText().searchTerm = "";
		settings.InputSRTFile = srt;
		settings.OutputSUPFile = sup;
		settings.CheckSubtitleLength = checkLength;
		settings.CheckSubDuration = checkDuration;
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		Directory.Delete(dir, true);
	}

	// As Main: the window with an SRT whose subtitle i runs from (i+1)*10 s to (i+1)*10+5 s; '|' is a line break.
	void Start(params string[] texts)
	{
		Directory.CreateDirectory(dir);
		string text = "";
		for (int i = 0; i < texts.Length; i++)
			text += (i + 1) + "\n00:00:" + (i + 1) + "0,000 --> 00:00:" + (i + 1) + "5,000\n" + texts[i].Replace("|", "\n") + "\n\n";
		settings.InputSRTFile = Path.Combine(dir, "movie.srt");
		File.WriteAllText(settings.InputSRTFile, text);
		// InputSRTFile is set before the window is built, and no explicit open call follows.
		form = new PreviewForm();
		form.Show();
	}

	void Call(string method, object sender = null)
	{
		typeof(PreviewForm).GetMethod(method, Any).Invoke(form, new object[] { sender, EventArgs.Empty });
	}

	T Field<T>(string name) { return (T)typeof(PreviewForm).GetField(name, Any).GetValue(form); }

	ListView List { get { return Field<ListView>("listViewEx1"); } }

	/// <summary>
	/// Column 1 holds the number, 2 the start, 3 the end and 5 the text.
	/// </summary>
	string Cell(int row, int column) { return List.Items[row].SubItems[column].Text; }

	static KeyEventArgs Key(Control c, Keys key)
	{
		KeyEventArgs e = new KeyEventArgs(key);
		// Returns the arguments so a test can check Handled.
		typeof(Control).GetMethod("OnKeyDown", Any).Invoke(c, new object[] { e });
		return e;
	}

	static void Enter(Control c)
	{
		// A carriage return commits the editor's value.
		typeof(Control).GetMethod("OnKeyPress", Any).Invoke(c, new object[] { new KeyPressEventArgs('\r') });
	}

	[Fact]
	public void EditsTextAndEndTimeThroughTheListsEditor()
	{
		Start("One", "Two");
		List.Items[1].Selected = true;
		Call("miEditText_Click");
		TextBox text = Field<TextBox>("textBoxSubtitle");
		Assert.True(text.Visible);
		Assert.Equal("Two", text.Text);
		text.Text = "Two words";
		// While the caret is inside a half-typed <tag>, the subtitle keeps its text.
		text.Select(0, 0);
		text.SelectedText = "<i";
		Assert.Equal("Two words", Subtitles.Instance.GetSubtitleText(1));
		text.SelectedText = ">";
		Assert.Equal("<i>Two words", Subtitles.Instance.GetSubtitleText(1));
		text.Text = "Two words";
		text.SelectionStart = 1;
		Key(text, Keys.Control | Keys.Right);
		// Ctrl+Right from 1 jumps to 4, the start of "words".
		Assert.Equal(4, text.SelectionStart);
		Key(text, Keys.Control | Keys.Right);
		Assert.Equal(9, text.SelectionStart);	// in the last word: to the end
		text.SelectionStart = 7;
		// Ctrl+Left from 7 goes back to 4, the start of the current word.
		Key(text, Keys.Control | Keys.Left);
		Assert.Equal(4, text.SelectionStart);
		Enter(text);
		Assert.False(text.Visible);
		Assert.Equal("Two words", Cell(1, 5));
		Assert.Equal("Two words", Subtitles.Instance.GetSubtitleText(1));

		Call("miEditEndTime_Click");
		TextBox end = Field<TextBox>("textBoxHide");
		Assert.Equal("00:00:25,000", end.Text);
		Key(end, Keys.Up);
		// Up adds 100 ms; the duration becomes 25 100 − 20 000 = 5100 ms.
		Assert.Equal("00:00:25,100", end.Text);
		Enter(end);
		Assert.False(end.Visible);
		Assert.Equal("00:00:25,100", Cell(1, 3));
		Assert.Equal(5100, Subtitles.Instance.GetDuration(1));

		// The time editors: a digit overwrites the selected one, the caret skips the separators, other keys are swallowed.
		Call("miEditStartTime_Click");
		TextBox start = Field<TextBox>("textBoxShow");
		// Position 7 is the last digit of the seconds in "00:00:20,000", so typing 3 gives 23 s.
		start.Select(7, 1);
		Key(start, Keys.D3);
		Assert.Equal("00:00:23,000", start.Text);
		Assert.Equal(23000, Subtitles.Instance.GetStartTime(1));
		Key(start, Keys.Right);
		// Right moves from 8 past the ',' to 9.
		Assert.Equal(9, start.SelectionStart);
		Assert.True(Key(start, Keys.A).Handled);
		Enter(start);
		Assert.Equal("00:00:23,000", Cell(1, 2));
	}

	[Fact]
	public void AlignsEachLineAndTogglesBoldItalicAndUnderline()
	{
		Start("One|Two");
		Call("miAlignLeft_Click");
		// Each line gets its own tag; '|' is how the cell shows a line break.
		Assert.Equal("<a left/>One|<a left/>Two", Cell(0, 5));
		Call("miAlignRight_Click");
		Assert.Equal("<a right/>One|<a right/>Two", Cell(0, 5));
		Call("miAlignCentre_Click");
		Call("miBold_Click");
		Call("miItalic_Click");
		Call("miUnderline_Click");
		// Each tag wraps the earlier ones: underline outermost, bold innermost.
		Assert.Equal("<u><i><b>One|Two</b></i></u>", Subtitles.Instance.GetSubtitleText(0));
		Call("miItalic_Click");
		// A second italic removes only the italic tag.
		Assert.Equal("<u><b>One|Two</b></u>", Cell(0, 5));
	}

	[Fact]
	public void RemovesALineBreakAndFixesTooLongLines()
	{
		Start("Short|lines", "A|B", "Much too long for the window, with many words on every line|and more words still on the second line|and a third");
		Call("miRemoveLineBreak_Click");
		Assert.Equal("Short lines", Cell(0, 5));
		Call("miFixTooLongLines_Click");
		// A subtitle with short lines is left as it is.
		Assert.Equal("A|B", Cell(1, 5));
		Assert.DoesNotContain("|", Subtitles.Instance.GetSubtitleText(2));
	}

	[Fact]
	public void GoesToTooLongSubtitlesAndShowsAndEditsOnlyThem()
	{
		settings.CheckSubDuration = false;
		settings.CheckSubtitleLength = true;
		Start("Long one, long one, long one, long one|long one, long one, long one, long one|long one, long one, long one", "Ok", "Ok",
			"Long two, long two, long two, long two|long two, long two, long two, long two|long two, long two, long two");
		List.Items[1].Selected = true;
		// From row 1 the next too-long subtitle is index 3, and after it the search wraps round to
		// 0.
		Call("miGotoLongSub_Click");
		Assert.Equal(3, Field<int>("Selected"));
		Call("miGotoLongSub_Click");
		Assert.Equal(0, Field<int>("Selected"));

		Call("miOnlyShowErrorSubs_Click");
		// The filter keeps the original numbers, so the second row reads "4".
		Assert.Equal(2, List.Items.Count);
		Assert.Equal("4", Cell(1, 1));
		Call("miOnlyShowErrorSubs_Click");
		Assert.Equal(4, List.Items.Count);
		Call("miOnlyShowErrorSubs_Click");
		// Edits hit row "4"'s subtitle; an insert or a delete shows all rows again, numbered 1..n.
		List.Items[1].Selected = true;
		Call("miAlignLeft_Click");
		Call("miBold_Click");
		Assert.StartsWith("<b><a left/>Long two", Subtitles.Instance.GetSubtitleText(3));
		// The edits reached subtitle index 3, and no start time moved.
		Assert.Equal(new[] { 40000, 20000 }, new[] { Subtitles.Instance.GetStartTime(3), Subtitles.Instance.GetStartTime(1) });
		Call("miInsertSub_Click", Field<MenuItem>("miInsertSub"));
		// The insert shows all rows again and puts the new subtitle last, numbered 5.
		Assert.Equal(new[] { "5", settings.NewSubtitleText }, new[] { Cell(4, 1), Cell(4, 5) });
		Assert.Equal(4, Field<int>("Selected"));
		Call("miOnlyShowErrorSubs_Click");
		List.Items[1].Selected = true;
		Call("miDeleteSub_Click");
		// Deleting filtered row 1 removes subtitle 4, so the inserted one moves up to index 3.
		Assert.Equal(new[] { "Ok", "Ok", settings.NewSubtitleText }, new[] { Subtitles.Instance.GetSubtitleText(1), Subtitles.Instance.GetSubtitleText(2), Subtitles.Instance.GetSubtitleText(3) });
		Assert.Equal(new[] { "1", "2", "3", "4" }, new[] { Cell(0, 1), Cell(1, 1), Cell(2, 1), Cell(3, 1) });
	}

	[Fact]
	public void SelectsAndUnselectsAllAndDeselectsInternetLines()
	{
		Start("One", "see www.example.org", "mail me@example.org", "Two");
		// One handler serves both items; the sender decides whether rows are checked or unchecked.
		Call("miSelectAll_Click", Field<MenuItem>("miUnselectAll"));
		Assert.False(List.Items[3].Checked);
		Assert.False(Subtitles.Instance.GetSubtitle(3).Include);
		Call("miSelectAll_Click", Field<MenuItem>("miSelectAll"));
		Assert.True(List.Items[3].Checked);
		Assert.True(Subtitles.Instance.GetSubtitle(3).Include);

		// With only the (here no) rows with errors shown, the full list comes back first.
		Call("miOnlyShowErrorSubs_Click");
		Assert.Empty(List.Items);
		Call("miDeselectLines_Click");
		// Only the lines with an address (www or @) are unchecked.
		Assert.Equal(new[] { true, false, false, true }, new[] { List.Items[0].Checked, List.Items[1].Checked, List.Items[2].Checked, List.Items[3].Checked });
		Assert.False(Subtitles.Instance.GetSubtitle(2).Include);
	}

	[Fact]
	public void InsertsAutoTextAtTheBeginning()
	{
		Start("One", "Two");
		List.Items[1].Selected = true;
		ComboBox symbols = Field<ComboBox>("cbInsertSymbol");
		Assert.True(symbols.Visible);
		// One more entry than SpecialKeys, at index 0, which inserts nothing.
		Assert.Equal(settings.SpecialKeys.Count + 1, symbols.Items.Count);
		symbols.SelectedIndex = 1;
		// An item reads "key:…", and choosing it puts <s key/> at the start of the selected
		// subtitle.
		string key = ((string)symbols.Items[1]).Split(':')[0];
		Assert.Equal("<s " + key + "/>Two", Cell(1, 5));
		Assert.Equal("<s " + key + "/>Two", Subtitles.Instance.GetSubtitleText(1));
		// The box returns to index 0 afterwards, ready for the next choice.
		Assert.Equal(0, symbols.SelectedIndex);
	}
}
