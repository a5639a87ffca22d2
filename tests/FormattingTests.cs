/*
 * Checks the main window's formatting, preview and settings handlers against the Settings values
 * the rendering reads, with one form opened by the constructor on a two-subtitle file. The file is
 * written in code page 1252, so its accented word reads correctly only after that code page is
 * chosen. Dispose restores the settings and profiles files and rereads them, the IFO and its
 * palette, and resets the flags the tests change. Paint renders the form by calling OnPaint into a
 * bitmap and samples pixels at video coordinates; it also sets previewScale. Mouse and Drag scale
 * their points with previewScale, so each test calls Paint before any drag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// Formatting, preview and settings: the main window's handlers as its menus and controls call them.
public class FormattingTests : IDisposable
{
	/// <summary>
	/// Unlike the other test classes, Static is left out: every member reached here is an instance
	/// member.
	/// </summary>
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
	readonly string dir = Path.Combine(Path.GetTempPath(), "formattingtests-" + Guid.NewGuid().ToString("N"));
	readonly Settings s = Settings.Instance;
	/// <summary>
	/// settingsFile and lineHeight are put back before ReadSettings in Dispose, so the original
	/// settings are read again.
	/// </summary>
	readonly string srt = Settings.Instance.InputSRTFile, settingsFile = Settings.Instance.settingsFile;
	readonly float lineHeight = Settings.Instance.lineHeight;
	readonly int alignment = Settings.Instance.VerticalAlignment;
	readonly PreviewForm form;

	public FormattingTests()
	{
		Directory.CreateDirectory(dir);
		s.InputSRTFile = Path.Combine(dir, "movie.srt");
		// In code page 1252 the accented letter is one byte, which another code page decodes
		// differently, as ChoosingACharacterEncodingReadsTheFileAgain checks first.
		File.WriteAllBytes(s.InputSRTFile, System.Text.Encoding.GetEncoding(1252).GetBytes("1\n00:00:01,000 --> 00:00:03,000\nCaf\u00e9\n\n2\n00:00:05,000 --> 00:00:07,000\nTwo\n"));
		form = new PreviewForm();
		form.Show();
	}

	public void Dispose()
	{
		form.Dispose();
		s.settingsFile = settingsFile; s.lineHeight = lineHeight;
		s.ReadSettings();
		s.ReadProfiles();
		// The IFO is read again before the palette is reset, in the same order as the SupTests
		// constructor uses.
		DVDinfo.Instance.ReadIFO(s.InputIFOFile);
		s.SetColorPaletteMovie();
		s.InputSRTFile = srt; s.VerticalAlignment = alignment; s.bckgndPicScale = 1;
		s.OrgRendering = s.ShowActualOutput = s.ReloadBackground = s.backgndTransparency = false;
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		Directory.Delete(dir, true);
	}

	void Call(string method, object sender = null, EventArgs e = null)
	{
		MethodInfo m = typeof(PreviewForm).GetMethod(method, Any);
		// Handlers without parameters get no arguments; the others get the sender and e, which
		// defaults to EventArgs.Empty.
		m.Invoke(form, m.GetParameters().Length == 0 ? null : new object[] { sender, e ?? EventArgs.Empty });
	}

	T F<T>(string name) { return (T)typeof(PreviewForm).GetField(name, Any).GetValue(form); }

	NumericUpDown Nup(string name) { return F<NumericUpDown>("nup" + name); }

	// The preview's colours at these video points; sets previewScale, which the mouse reads.
	int[] Paint(params Point[] video)
	{
		using (Bitmap b = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
		using (Graphics g = Graphics.FromImage(b))
		{
			typeof(PreviewForm).GetMethod("OnPaint", Any).Invoke(form, new object[] { new PaintEventArgs(g, form.ClientRectangle) });
			float scale = F<float>("previewScale");
			// Video points are scaled to preview pixels and truncated: with a scale of 0.5, the
			// point (301, 300) samples pixel (150, 150).
			return video.Select(p => b.GetPixel((int)(p.X * scale), (int)(p.Y * scale)).ToArgb()).ToArray();
		}
	}

	void Mouse(string what, int x, int y)
	{
		float scale = F<float>("previewScale");
		// The scaled position is rounded up, while Paint truncates when it samples pixels.
		Call("PreviewForm_Mouse" + what, null, new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Ceiling(x * scale), (int)Math.Ceiling(y * scale), 0));
	}

	// In steps of 2 pixels, as a hand moves: MouseMove finds the border or inside at each step.
	void Drag(int x, int y, int dx, int dy)
	{
		// The first Move lets the handler see whether the cursor is on a border or inside the
		// window before the button goes down.
		Mouse("Move", x, y); Mouse("Down", x, y);
		// n is half the longer distance. For dx 20 and dy -30, n is 15 and step i is at x +
		// 20*i/15, y - 30*i/15 in integer arithmetic. Under 2 pixels n is 0, so only Down and Up
		// are sent.
		int n = Math.Max(Math.Abs(dx), Math.Abs(dy)) / 2;
		for (int i = 1; i <= n; i++) Mouse("Move", x + dx * i / n, y + dy * i / n);
		Mouse("Up", x + dx, y + dy);
	}

	[Fact]
	public void MovesAndResizesTheSubtitleWindowWithTheNumbersAndTheMouse()
	{
		Nup("HorizontalPos").Value = 100;
		Nup("VerticalPos").Value = 300;
		Nup("Width").Value = 400;
		Nup("SetLines").Value = 3;
		Rectangle w = s.subtitleWindow;
		Assert.Equal(new[] { 100, 300, 400, 3 }, new[] { w.X, w.Y, w.Width, s.maxLinesPerSubtitle });
		// The height holds three font lines plus 10, scaled by lineHeight and rounded.
		Assert.Equal((int)Math.Round((3 * s.drawFont.GetHeight() + 10) * s.lineHeight), w.Height);
		// Setting the window by hand means it no longer matches a profile.
		Assert.False(s.profilesActive);
		Paint();
		Drag(300, 300 + w.Height / 2, 20, -30);	// inside: moves
		// Each drag is checked within 1 pixel, since the mouse points are scaled and rounded on
		// their way to the handler.
		Assert.InRange(s.subtitleWindow.X, 119, 121);
		Assert.InRange(s.subtitleWindow.Y, 269, 271);
		// After the move the right border is at 120 + 400 = 520 and the window's middle is at 270
		// + height/2.
		Drag(520, 270 + w.Height / 2, 40, 0);	// right border: widens
		Assert.InRange(s.subtitleWindow.Width, 439, 441);
		// The lower border is at 270 + height; dragging it down adds one line.
		Drag(300, 270 + w.Height, 0, 10);	// lower border: one line more
		Assert.Equal(4, s.maxLinesPerSubtitle);
	}

	[Fact]
	public void WithoutApplyToAllThePositionBelongsToTheSelectedSubtitle()
	{
		Rectangle all = s.subtitleWindow;
		F<ListView>("listViewEx1").Items[1].Selected = true;
		// Turning Apply to all off makes the position controls edit the selected subtitle, row 1,
		// instead of the shared window.
		Call("miChangeAllSubtitles_Click");
		Nup("VerticalPos").Value = 100;
		Subtitle sub = Subtitles.Instance.GetSubtitle(1);
		Assert.Equal(new[] { all.X, 100, all.Width, s.maxLinesPerSubtitle }, new[] { sub.x, sub.y, sub.width, sub.lines });
		Assert.Equal(all, s.subtitleWindow);
		// The selected subtitle's own window is drawn at y 100, so a point 6 pixels inside it has
		// the background colour.
		Assert.Equal(s.backgndColor.ToArgb(), Paint(new Point(all.X + 6, 106))[0]);
		Call("miChangeAllSubtitles_Click");
		// Turning Apply to all back on shows the shared window's position again.
		Assert.Equal(all.Y, Nup("VerticalPos").Value);
	}

	[Fact]
	public void ColoursTransparencyAndActualOutputShowInThePreview()
	{
		Rectangle w = s.subtitleWindow;
		Point inside = new Point(w.X + 6, w.Y + 6);
		F<ComboBox>("cbBackgroundColor").SelectedIndex = 7;
		F<ComboBox>("cbTextColor").SelectedIndex = 5;
		// colorIndex[0] is the background and colorIndex[1] the text colour.
		Assert.Equal(new[] { 7, 5 }, s.colorIndex.Take(2));
		Assert.Equal(s.Colors[7].ToArgb(), Paint(inside)[0]);

		// Actual output: inside the window's frame only the four subtitle colours.
		Call("miShowActualOutput_Click");
		Assert.True(s.ShowActualOutput && F<MenuItem>("miShowActualOutput").Checked);
		Color[] four = { s.backgndColor, s.foregndColor, s.outlineColor, s.antialiasColor };
		// The frame markers are turned off so that they do not draw inside the window and spoil
		// the check.
		s.FrameMarkers = false;
		// The test collects every pixel inside the window except its 1-pixel edge: index i is
		// column i % (Width-2) and row i / (Width-2).
		int[] c = Paint(Enumerable.Range(0, (w.Width - 2) * (w.Height - 2)).Select(i => new Point(w.X + 1 + i % (w.Width - 2), w.Y + 1 + i / (w.Width - 2))).ToArray());
		Assert.Empty(c.Except(four.Select(x => x.ToArgb())));

		F<CheckBox>("cbBackgroundTransparency").Checked = true;
		Assert.True(s.backgndTransparency);
		// With transparency on, the background colour is no longer painted inside the window.
		Assert.NotEqual(s.Colors[7].ToArgb(), Paint(inside)[0]);
	}

	[Fact]
	public void FormattingMenusSetWhatTheRenderingReads()
	{
		// The handler reads the outline width from the sender, here the 3-pixel menu item.
		Call("miOutline_Click", F<MenuItem>("miOutline3"));
		Assert.Equal(3, (int)s.outlineWidth);
		bool wrap = s.IsWrap, org = s.OrgRendering;
		Call("miAutoWrap_Click");
		Call("miRendering_Click");
		// The rendering menu item is checked when OrgRendering is off, so it shows the opposite of
		// the flag.
		Assert.Equal(new[] { !wrap, !org, org }, new[] { s.IsWrap, s.OrgRendering, F<MenuItem>("miRendering").Checked });
		Call("menuVerticalAlignment_Click", F<MenuItem>("menuItemVATop"));
		Assert.Equal(1, s.VerticalAlignment);
		Call("menuVerticalAlignment_Click", F<MenuItem>("menuItemVACentre"));
		Assert.Equal(2, s.VerticalAlignment);
		Call("miWritingTopDown_Click");
		Assert.True(s.IsVerticalFont);
		// Top-down writing turns off the duration and length checks and hides their menu item.
		Assert.False(s.CheckSubDuration || s.CheckSubtitleLength || F<MenuItem>("miCheckSubDuration").Visible);
		Nup("HorizontalScale").Value = 1.5m;
		Nup("LineHeight").Value = 1.2m;
		Assert.Equal(new[] { 1.5f, 1.2f }, new[] { s.StretchInX, s.lineHeight });
	}

	[Fact]
	public void IfosAndThePalNtscMenuSizeTheFrameAndSwapTheBundledBackground()
	{
		string examples = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Examples");
		DVDinfo dvd = DVDinfo.Instance;
		dvd.ReadIFO(Path.Combine(examples, "VTS_01_1.IFO"));
		// Each IFO swaps in the bundled background picture for its TV standard: 480 lines, then
		// 576.
		using (Bitmap b = new Bitmap(s.backgndFile)) Assert.Equal(480, b.Height);
		dvd.ReadIFO(Path.Combine(examples, "VTS_01_0.IFO"));
		using (Bitmap b = new Bitmap(s.backgndFile)) Assert.Equal(576, b.Height);
		Assert.Equal(6, dvd.pgc[dvd.MoviePGC].Programs);
		Assert.Equal(0x01300040u, dvd.pgc[dvd.MoviePGC].PlaybackTime);
		Assert.Equal(new[] { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255), Color.FromArgb(128, 128, 128) }, s.Colors.Take(3));
		Assert.Equal("Subpictures_20.sup", ((SubtitleDescription)dvd.SubtitleDescriptions[0]).Filename);

		Call("SelectPAL_NTSC_CheckedChanged", F<MenuItem>("menuItemNTSC"));
		Assert.Equal(480, DVDinfo.Instance.VideoSizeY);
		Assert.EndsWith("NTSC720x480.JPG", s.backgndFile);
		// The position can go down only until the window's bottom reaches the 480-line frame.
		Assert.Equal(480 - s.subtitleWindow.Height, Nup("VerticalPos").Maximum);
		Call("SelectPAL_NTSC_CheckedChanged", F<MenuItem>("menuItemPAL"));
		Assert.Equal(576, DVDinfo.Instance.VideoSizeY);
		Assert.EndsWith("Pal720x576.JPG", s.backgndFile);
		// A second audio stream (de), the movie's subtitle on stream 2 of a 4:3 disc (bits 24-28),
		// and an NTSC disc of 352x240 (width code 3 in bits 3-4).
		byte[] ifo = File.ReadAllBytes(Path.Combine(examples, "VTS_01_0.IFO"));
		ifo[0x203] = 2;
		ifo[0x20E] = (byte)'d'; ifo[0x20F] = (byte)'e';
		ifo[2072 + 0x1C] = ifo[2482 + 0x1C] = 0x82;	// in both PGCs
		ifo[0x200] = 0x4D; ifo[0x201] = 0x18;
		File.WriteAllBytes(Path.Combine(dir, "VTS_01_0.IFO"), ifo);
		dvd.ReadIFO(Path.Combine(dir, "VTS_01_0.IFO"));
		Assert.Equal(new[] { "en - English", "de - German" }, dvd.audioDesc);
		Assert.Equal("Subpictures_22.sup", ((SubtitleDescription)dvd.SubtitleDescriptions[0]).Filename);
		Assert.False(dvd.IsPAL);
		// The 352x240 disc is not PAL, so it gets the same bundled NTSC background picture.
		Assert.EndsWith("NTSC720x480.JPG", s.backgndFile);
	}

	[Fact]
	public void ChoosingACharacterEncodingReadsTheFileAgain()
	{
		// The constructor's form read the file with the current code page, so the accented word
		// differs until 1252 is chosen.
		Assert.NotEqual("Caf\u00e9", Subtitles.Instance.GetSubtitleText(0));
		// Menu item m stands for the code page at CodePageDictionary[m.Index]; menu and dictionary
		// share their order.
		MenuItem cp = F<MenuItem>("miCodePages").MenuItems.Cast<MenuItem>().First(m => ((CodePageDef)s.CodePageDictionary[m.Index]).CodePage == 1252);
		Call("miCodePage_Click", cp);
		Assert.True(s.CodePage == 1252 && cp.Checked);
		// Choosing the code page reads the open file again, and the list shows the decoded word.
		Assert.Equal("Caf\u00e9", F<ListView>("listViewEx1").Items[0].SubItems[5].Text);
		s.InputSRTFile = null;	// no file open: kept for the next one
		Call("miCodePage_Click", F<MenuItem>("miCodePages").MenuItems[0]);
		Assert.Equal(((CodePageDef)s.CodePageDictionary[0]).CodePage, s.CodePage);
	}

	[Fact]
	public void TheChosenBackgroundPictureAndItsFormatShowInThePreview()
	{
		// What 'Load background' does with the file picked in its dialog.
		s.backgndFile = Path.Combine(dir, "red.bmp");
		using (Bitmap red = new Bitmap(720, 576)) { using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red); red.Save(s.backgndFile); }
		MethodInfo load = typeof(PreviewForm).GetMethod("CreateBitmapFromFile", Any, null, new[] { typeof(Graphics), typeof(string) }, null);
		// The overload is picked by its parameter types (Graphics, string); it is given the form's
		// own Graphics field g.
		load.Invoke(form, new object[] { F<Graphics>("g"), s.backgndFile });
		Point top = new Point(200, 20), middle = new Point(200, 150);
		Assert.Equal(Color.Red.ToArgb(), Paint(top)[0]);

		Call("miBngd", F<MenuItem>("miLetterbox"));
		Call("miBgndPicScale_Click", F<MenuItem>("mi178"));
		// 0.5625 of the 576 lines is 324 lines of picture; the test expects y 20 in the black bar
		// above it and y 150 in the red picture.
		Assert.Equal(0.5625f, s.bckgndPicScale);
		Assert.Equal(new[] { Color.Black.ToArgb(), Color.Red.ToArgb() }, Paint(top, middle));
		// The picture has just been loaded, so no reload is pending.
		Assert.False(s.ReloadBackground);

		// A file that is no picture: an error box, then the preview without a background.
		s.backgndFile = Path.Combine(dir, "movie.srt");
		Assert.Equal(new[] { "Error" }, MessageBoxes.Answer(DialogResult.OK, () => load.Invoke(form, new object[] { F<Graphics>("g"), s.backgndFile })));
		Assert.Equal(Color.Black.ToArgb(), Paint(middle)[0]);
		s.ReloadBackground = true;
		// When a reload is pending, painting tries the non-picture file again and shows the error
		// once more.
		Assert.Contains("Error", MessageBoxes.Answer(DialogResult.OK, () => Paint(middle)));
		Assert.Equal(Color.Black.ToArgb(), Paint(middle)[0]);
	}

	[Fact]
	public void SettingsMenuTogglesAndRestoringTheDefaults()
	{
		foreach (string item in "CheckForChanges Deselect CleanUpHearingImpaired Cleanup CheckSubDuration CheckSubLength WarnForErrors Tooltips FrameMarkers EnableDVDsync".Split(' '))
		{
			MenuItem mi = F<MenuItem>("mi" + item);
			bool was = mi.Checked;
			// Each handler finds its menu item through the sender and flips its check mark.
			Call("mi" + item + "_Click", mi);
			Assert.NotEqual(was, mi.Checked);
		}
		Assert.Equal(new[] { false, false, false, true }, new[] { s.CheckForChanges, s.Tooltips, s.FrameMarkers, s.EnableDVDsync });
		// With tooltips off, the test expects their delay at 100000 ms.
		Assert.Equal(100000, F<ToolTip>("toolTipPreview").InitialDelay);
		Assert.True(F<GroupBox>("gbDVDSync").Visible);

		// 'Restore default settings', answered Yes.
		MessageBoxes.Answer(DialogResult.Yes, () => Call("miRestoreDefaultSettings_Click"));
		Assert.True(F<MenuItem>("miFrameMarkers").Checked && F<MenuItem>("miCheckForChanges").Checked);
		Assert.False(F<MenuItem>("miRestoreDefaultSettings").Visible);
		// The symbol list holds one entry for each special key and one more.
		Assert.Equal(s.SpecialKeys.Count + 1, F<ComboBox>("cbInsertSymbol").Items.Count);
	}

	[Fact]
	public void TheWindowStaysInsideTheFrame()
	{
		Nup("HorizontalPos").Value = 300;
		Nup("Width").Value = 600;
		// A 600-wide window starting at 300 would pass the 720-pixel frame, so X is limited to 720
		// - 600 = 120.
		Assert.Equal(120, s.subtitleWindow.X);
		Nup("VerticalPos").Value = Nup("VerticalPos").Maximum;
		Nup("SetLines").Value = 4;
		// Four lines at the lowest position still end exactly at the 576-line frame's bottom.
		Assert.Equal(576, s.subtitleWindow.Bottom);
		// Pressed outside the window nothing drags; dragged past the edge it stops.
		Rectangle w = s.subtitleWindow;
		Paint();
		// The press at (10, 10) is outside the window, so nothing moves.
		Drag(10, 10, 50, 50);
		Drag(400, w.Y + w.Height / 2, 0, 4);
		// Four pixels down from the bottom edge is beyond the frame, so the window stays where it
		// was.
		Assert.Equal(w, s.subtitleWindow);
	}
}
