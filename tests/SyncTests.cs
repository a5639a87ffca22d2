/*
 * Drives the program's synchronization, delay, frame-rate and SUP tools through their static
 * methods and, by reflection, through the forms' private handlers and controls, then checks the
 * subtitle times and SUP pictures they leave. Each test writes SRT files into its own temporary
 * folder and loads them into the Subtitles singleton. Where a test needs pictures, it has the
 * program write a SUP and reads it back into the SUP singleton. Dispose restores the Settings
 * values captured when the test object was built, empties both singletons and deletes the folder,
 * so the shared state changed by one test does not reach the next.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The Synchronize and Tools menus: synchronization, set delay, frame rate, SUP tools.
public class SyncTests : IDisposable
{
	/// <summary>
	/// A fresh folder for each test object, so files written by one test never meet another's.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "synctests-" + Guid.NewGuid().ToString("N"));
	readonly Settings settings = Settings.Instance;
	/// <summary>
	/// Settings values the tests change, captured at construction and put back in Dispose.
	/// </summary>
	readonly bool textSync = Settings.Instance.TextBasedSynchronization;
	readonly int showEvery = Settings.Instance.ShowEverySUP;
	readonly string output = Settings.Instance.OutputSUPFile, background = Settings.Instance.backgndFile, supSync = Settings.Instance.SUPSyncFile;
	readonly Rectangle window = Settings.Instance.subtitleWindow;

	public SyncTests() { Directory.CreateDirectory(dir); }

	public void Dispose()
	{
		settings.TextBasedSynchronization = textSync;
		settings.ShowEverySUP = showEvery;
		settings.OutputSUPFile = output;
		settings.backgndFile = background;
		settings.SUPSyncFile = supSync;
		settings.subtitleWindow = window;
		settings.mySyncSubtitles = null;
		SUP.Instance.ClearSUP();
		// Reading an empty stream leaves the Subtitles singleton with no subtitles.
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		Directory.Delete(dir, true);
	}

	// Writes an SRT with one subtitle at each start (seconds), half a second long, and returns its path.
	string Srt(string name, params int[] starts)
	{
		string text = "";
		for (int i = 0; i < starts.Length; i++)
			text += (i + 1) + "\n" + Stamp(starts[i] * 1000) + " --> " + Stamp(starts[i] * 1000 + 500) + "\nLine " + (i + 1) + "\n\n";
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>
	/// TimeSpan formatting gives SRT's hh:mm:ss,fff; for example, 62500 ms becomes 00:01:02,500.
	/// </summary>
	static string Stamp(int ms) { return TimeSpan.FromMilliseconds(ms).ToString(@"hh\:mm\:ss\,fff"); }

	static void Load(string path) { Subtitles.Instance.ReadSubtitles(new StreamReader(path), false, 0); }

	// The loaded subtitles start at these times, give or take the millisecond that AdjustTime's
	// float arithmetic may lose.
	static void Starts(params int[] expected)
	{
		Subtitles subs = Subtitles.Instance;
		Assert.Equal(expected.Length, subs.GetNoOfSubtitles());
		for (int i = 0; i < expected.Length; i++) Assert.InRange(subs.GetStartTime(i), expected[i] - 1, expected[i] + 1);
	}

	// A SUP that the program writes from the given subtitle starts, read back into SUP.Instance.
	string WriteAndReadSup(params int[] starts)
	{
		Load(Srt("sup.srt", starts));
		settings.OutputSUPFile = Path.Combine(dir, "movie.sup");
		// ProcessSubtitles writes the loaded subtitles as a SUP to OutputSUPFile, which is then
		// read back.
		Subtitles.Instance.ProcessSubtitles(null);
		ReadSup(settings.OutputSUPFile);
		return settings.OutputSUPFile;
	}

	static void ReadSup(string path)
	{
		SUP sup = SUP.Instance;
		sup.myCallback = null;
		sup.Filename = path;
		// The callback and ShowEverySUP are cleared before every read, so each read starts from
		// the same settings.
		Settings.Instance.ShowEverySUP = 0;
		sup.ReadSUP();
	}

	static object Call(object form, string method, params object[] args)
	{
		// Reaches protected and private members such as OnKeyDown or a button's Click handler,
		// passing args as the method's parameters.
		return form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, args);
	}

	static T Field<T>(object form, string name)
	{
		return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	// A file that is no SUP, chosen in the handler's file dialog; message boxes are answered OK.
	void ChooseBadSup(Form form, string handler, Func<bool> done)
	{
		string bad = Path.Combine(dir, "bad.sup");
		File.WriteAllText(bad, "no SUP");
		MessageBoxes.Answer(DialogResult.OK, delegate
		{
			Call(form, handler, null, EventArgs.Empty);
			// The handler may finish after it returns, so messages are pumped every 20 ms, up to
			// 100 times (about two seconds), until done reports the awaited state.
			for (int i = 0; i < 100 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
		}, bad);
	}

	[Fact]
	public void TextSynchronizationWithOneAndTwoPairs()
	{
		settings.TextBasedSynchronization = true;
		settings.mySyncSubtitles = new SyncSubtitle(Srt("sync.srt", 5, 25, 45));
		Load(Srt("movie.srt", 10, 20, 30, 40));
		// One pair, movie 20 s to sync 25 s, shifts every subtitle by 5 s.
		SyncForm.Synchronize(new[] { 1 }, new[] { 1 });
		Starts(15000, 25000, 35000, 45000);

		Load(Srt("movie.srt", 10, 20, 30, 40));
		// Two pairs map 10 s to 5 s and 30 s to 45 s, so 20 s of movie becomes 40 s and times
		// double around the first pair: 20 s becomes 25 s, 40 s becomes 65 s, and the first end,
		// 10.5 s, becomes 6 s.
		SyncForm.Synchronize(new[] { 0, 2 }, new[] { 0, 2 });
		Starts(5000, 25000, 45000, 65000);
		Assert.InRange(Subtitles.Instance.GetEndTime(0), 5999, 6001);
	}

	[Fact]
	public void SupSynchronizationScalesEachStretch()
	{
		settings.TextBasedSynchronization = false;
		WriteAndReadSup(10, 20, 30, 40);
		Load(Srt("movie.srt", 1, 2, 4, 5));
		// The pairs map 1 s to 10 s, 2 s to 20 s and 5 s to 40 s; the stretch from 2 s to 5 s is
		// scaled by 20/3, so 4 s lands at 20 + 2·20/3 ≈ 33.333 s.
		SyncForm.Synchronize(new[] { 0, 1, 3 }, new[] { 0, 1, 3 });
		Starts(10000, 20000, 33333, 40000);
	}

	// A key typed in the time field: KeyDown, then KeyPress for a character.
	static void Type(TextBox time, Keys key, char c = '\0')
	{
		Call(time, "OnKeyDown", new KeyEventArgs(key));
		if (c != '\0') Call(time, "OnKeyPress", new KeyPressEventArgs(c));
	}

	[Fact]
	public void SetDelayShiftsByTheTypedTimeAndRefusesOtherKeys()
	{
		Load(Srt("movie.srt", 10, 20));
		ShiftTimeForm form = new ShiftTimeForm();
		form.Show();
		TextBox time = Field<TextBox>(form, "textBoxTimeOffset");
		// Index 8 of +00:00:02,000 is the seconds' units digit, which the typed 2 replaces.
		time.Select(8, 1);
		Type(time, Keys.D2, '2');
		// A letter, Backspace and Shift are refused; the time stays as it was.
		Type(time, Keys.A, 'a');
		Type(time, Keys.Back, '\b');
		Type(time, Keys.ShiftKey | Keys.Shift);
		Assert.Equal("+00:00:02,000", time.Text);
		Type(time, Keys.Up);
		// Enter applies the offset; the only message box it opens is answered OK and its caption
		// is checked.
		Assert.Equal(new[] { "Congratulations!" }, MessageBoxes.Answer(DialogResult.OK, () => Type(time, Keys.Enter, '\r')));
		// The starts move from 10000 to 12100, so after the typed 2 s, Up has added 100 ms to the
		// offset.
		Starts(12100, 22100);
		Assert.Equal(DialogResult.OK, form.DialogResult);
		form.Dispose();
	}

	[Fact]
	public void ConvertFrameRateScalesEveryTime()
	{
		Load(Srt("movie.srt", 24, 48));
		PreviewForm.ConvertFrameRate(25F, 24F);
		// Converting from 25 to 24 fps scales times by 25/24 here: 24 s becomes 25 s and 48 s
		// becomes 50 s.
		Starts(25000, 50000);
	}

	[Fact]
	public void SupPreviewOffsetColoursAndSave()
	{
		settings.backgndFile = null;
		WriteAndReadSup(10, 20);
		Rectangle before = SUP.Instance.GetBitmapPosition(0);
		SUPPreviewForm form = new SUPPreviewForm();
		using (Bitmap b = new Bitmap(800, 600))
		using (Graphics g = Graphics.FromImage(b))
			Call(form, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 800, 600)));	// no background picture: a plain frame
		form.ShowSUPPreview(true);
		// As asserted below, this moves only the current picture, picture 0, up by 30 pixels, and
		// picture 1 keeps its place.
		Field<TrackBar>(form, "tbSUPposition").Value = -(before.Bottom - 30);
		Call(form, "tbSUPposition_Scroll", null, EventArgs.Empty);
		Call(form, "bApplyOffsetCur_Click", null, EventArgs.Empty);
		Field<ComboBox>(form, "cbTextColor").SelectedIndex = 7;
		// The checkbox is set opposite to the current first transparency, so the saved value must
		// change: non-zero becomes 0 and zero becomes 0x0f.
		bool clear = SUP.Instance.GetTransparency(0)[0] != 0;
		Field<CheckBox>(form, "cbBackgroundTransparency").Checked = clear;
		Call(form, "bSetCurSUP_Click", null, EventArgs.Empty);
		string saved = Path.Combine(dir, "saved.sup");
		SUP.Instance.SaveSubtitles(saved);
		form.Dispose();

		ReadSup(saved);
		Assert.Equal(2, SUP.Instance.GetNoOfSubtitles());
		Assert.Equal(before.Y - 30, SUP.Instance.GetBitmapPosition(0).Y);
		Assert.Equal(7, SUP.Instance.GetColors(0)[1]);
		Assert.Equal(clear ? 0 : 0x0f, SUP.Instance.GetTransparency(0)[0]);
		Assert.Equal(before.Y, SUP.Instance.GetBitmapPosition(1).Y);

		// Opening a file that is no SUP fails: Close comes back in Abort's place.
		form = new SUPPreviewForm();
		form.Show();
		// The failure is noticed once Close is visible again.
		ChooseBadSup(form, "bOpenSUPFile_Click", () => Field<Button>(form, "bClose").Visible);
		Assert.True(Field<Button>(form, "bClose").Visible && !Field<Button>(form, "bAbort").Visible);
		form.Dispose();
	}

	[Fact]
	public void AutoAdjustMovesThePicturesToTheWindowBottom()
	{
		string path = WriteAndReadSup(10, 20);
		// Moves the subtitle window 40 pixels up, so the pictures written for the old window no
		// longer sit at its bottom.
		settings.subtitleWindow = new Rectangle(window.X, window.Y - 40, window.Width, window.Height);
		ReadSup(path);
		PreviewForm form = new PreviewForm();
		form.RepositionSUP(true);
		ReadSup(path);
		Assert.Equal(settings.subtitleWindow.Bottom, SUP.Instance.GetBitmapPosition(0).Bottom);

		// Through the Tools menu, a file that is no SUP is not written over.
		ChooseBadSup(form, "miAutoAdjustSUPpos_Click", () => true);
		Assert.Equal("no SUP", File.ReadAllText(Path.Combine(dir, "bad.sup")));
		form.Dispose();
	}

	[Fact]
	public void TheMenuChoosesEveryNthSupPicture()
	{
		PreviewForm form = new PreviewForm();
		Call(form, "miDisplayLine", Field<MenuItem>(form, "miDisplayLine2"), EventArgs.Empty);
		Assert.Equal(2, settings.ShowEverySUP);	// every 5th
		settings.ShowEverySUP = 7;	// outside the menu: every 2nd
		// The popup brings a value outside the menu's choices back to 1 and checks the first
		// entry.
		Call(form, "miDisplay_Popup", null, EventArgs.Empty);
		Assert.Equal(1, settings.ShowEverySUP);
		Assert.True(Field<MenuItem>(form, "miDisplayLine1").Checked);
		form.Dispose();
	}
}
