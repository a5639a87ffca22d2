/*
 * Exercises the program's shared singletons (Settings.Instance, Subtitles.Instance,
 * DVDinfo.Instance) directly, so every test changes state that the next one sees. xUnit builds a
 * new CoreTests for each test and calls Dispose after it. The constructor makes an empty temporary
 * folder for the files a test writes. Dispose puts back the file paths and values captured when
 * the instance was built, rereads settings and profiles from those paths, starts the subtitle list
 * over and deletes the folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The conversion core: reading and writing text subtitles, settings and profiles, IFO files and
// the rendering of a subtitle.
public class CoreTests : IDisposable
{
	/// <summary>
	/// A new Guid in "N" form (32 hex digits, no dashes) gives each test instance its own folder,
	/// so tests never share files.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));
	readonly Settings settings = Settings.Instance;
	/// <summary>
	/// These field initialisers run before any test body, so they hold the values as they were
	/// before this test changed them.
	/// </summary>
	readonly string settingsFile = Settings.Instance.settingsFile, altSettingsFile = Settings.Instance.altSettingsFile;
	readonly string profilesFile = Settings.Instance.profilesFile, altProfilesFile = Settings.Instance.altProfilesFile;
	readonly string inputSrt = Settings.Instance.InputSRTFile, inputIfo = Settings.Instance.InputIFOFile, background = Settings.Instance.backgndFile;
	readonly bool transparency = Settings.Instance.backgndTransparency;
	readonly float fps = Settings.Instance.fps;

	/// <summary>
	/// The second entry carries a &lt;w x,y,width,lines /w&gt; tag after its times, which the first
	/// test reads back as x 40, y 300, width 500 and 3 lines.
	/// </summary>
	const string Srt = "1\n00:00:01,000 --> 00:00:02,500\nFirst line\nsecond line\n\n" +
		"2\n00:01:00,000 --> 00:01:03,000 <w 40,300,500,3 /w>\nPositioned\n\n";

	public CoreTests() { Directory.CreateDirectory(dir); }

	public void Dispose()
	{
		// The original paths go back before ReadSettings and ReadProfiles, so these read the
		// user's files and not the ones a test wrote into dir.
		settings.settingsFile = settingsFile; settings.altSettingsFile = altSettingsFile;
		settings.profilesFile = profilesFile; settings.altProfilesFile = altProfilesFile;
		settings.CleanUp = settings.CleanUpHearingImpaired = settings.CleanUpInternetReferences = false;
		settings.ReadSettings();
		settings.ReadProfiles();
		settings.InputSRTFile = inputSrt; settings.InputIFOFile = inputIfo; settings.backgndFile = background;
		settings.backgndTransparency = transparency;
		settings.fps = fps;
		// Reading an empty stream with add false is the tests' own way to start the list over, so
		// the next test does not inherit this one's subtitles.
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		// The delete is recursive, so it also removes whatever the program wrote beside a test's
		// input, such as movie.srt.
		Directory.Delete(dir, true);
	}

	string Write(string name, string text)
	{
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>
	/// The text goes in as UTF-8 bytes in memory; add and rate pass straight through, and the
	/// shared instance is returned for chaining.
	/// </summary>
	static Subtitles Read(string text, bool add = false, float rate = 0)
	{
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text))), add, rate);
		return Subtitles.Instance;
	}

	/// <summary>
	/// Example files are looked up in an Examples folder beside Application.ExecutablePath.
	/// </summary>
	static string Example(string name) { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Examples", name); }

	[Fact]
	public void ReadsSrtWithTimesTextAndPosition()
	{
		Subtitles subs = Read(Srt);
		Assert.Equal(2, subs.GetNoOfSubtitles());
		Assert.Equal(1000, subs.GetStartTime(0));
		// The end of 2,500 ms minus the start of 1,000 ms gives the duration of 1,500.
		Assert.Equal(1500, subs.GetDuration(0));
		Assert.Equal("First line|second line", subs.GetSubtitleText(0));
		Subtitle sub = subs.GetSubtitle(1);
		Assert.Equal(new[] { 60000, 40, 300, 500, 3 }, new[] { subs.GetStartTime(1), sub.x, sub.y, sub.width, sub.lines });
	}

	[Fact]
	public void ReadsMicroDvdAtTheRateChosenInTheDialog()
	{
		// The dialog leaves the chosen rate in the settings; the caller reads with it.
		using (dialogSubtitleFrameRate dialog = new dialogSubtitleFrameRate())
			dialog.cbFrameRate.SelectedIndex = 2;
		Assert.Equal(24F, settings.fps);
		Subtitles subs = Read("{2400}{4800}{Y:i}Hello|world\n", false, settings.fps);
		// At 24 fps, frame 2400 is 100 s, so the start is 100000 ms; the end frame 4800 is 200 s,
		// leaving a duration of 100000 ms.
		Assert.Equal(new[] { 100000, 100000 }, new[] { subs.GetStartTime(0), subs.GetDuration(0) });
		Assert.Equal("<i>Hello|world", subs.GetSubtitleText(0));
	}

	[Fact]
	public void ReadsMicroDvdWithItsRateLine()
	{
		// The leading {1}{1}25 line supplies the rate and is not counted as an entry; frame 250 at
		// 25 fps is 10000 ms.
		SyncSubtitle sync = new SyncSubtitle(Write("movie.sub", "{1}{1}25\n{250}{300}Hello\n"));
		Assert.Equal(1, sync.GetNoOfSubtitles());
		Assert.Equal(10000, sync.GetStartTime(0));
		// Without one, the rate comes from the dialog and the first line is an entry too.
		settings.fps = 25;
		// SyncSubtitle shows the rate dialog modally when there is no rate line. The dialog's
		// message loop still runs this timer, which closes any open dialogSubtitleFrameRate with
		// OK after about 50 ms.
		using (Timer t = new Timer())
		{
			t.Interval = 50;
			// ToArray copies the list first, because setting DialogResult closes the form and
			// changes OpenForms while it is being walked.
			t.Tick += delegate { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is dialogSubtitleFrameRate).ToArray()) f.DialogResult = DialogResult.OK; };
			t.Start();
			sync = new SyncSubtitle(Write("norate.sub", "{250}{300}Hello\n{400}{450}World\n"));
		}
		Assert.Equal(new[] { 2, 10000 }, new[] { sync.GetNoOfSubtitles(), sync.GetStartTime(0) });
	}

	[Fact]
	public void CleansUpWhileReading()
	{
		settings.CleanUp = settings.CleanUpHearingImpaired = settings.CleanUpInternetReferences = true;
		Subtitles subs = Read("1\n00:00:01,000 --> 00:00:02,000\n-Who ?  Me ,really\n\n" +
			"2\n00:00:03,000 --> 00:00:04,000\n[door slams]\nGo\n\n" +
			"3\n00:00:05,000 --> 00:00:06,000\nSee www.example.org\n\n");
		Assert.Equal("Who? Me, really", subs.GetSubtitleText(0));
		Assert.Equal("Go", subs.GetSubtitleText(1));
		Assert.False(subs.GetSubtitle(2).Include);
	}

	[Fact]
	public void SavesTheSubtitlesItRead()
	{
		Read(Srt + "3\n00:02:00,000 --> 00:02:01,000\nLeft out\n\n");
		Subtitles.Instance.SetIncludeSub(2, false);
		// An empty name saves silently beside the input file, as .srt.
		settings.InputSRTFile = Path.Combine(dir, "movie.sub");
		Subtitles.Instance.SaveSubtitles("");
		// The BOM and carriage returns are stripped, so only the lines are compared; the excluded
		// third entry must not appear in the file.
		Assert.Equal(Srt.Split('\n'), File.ReadAllText(Path.Combine(dir, "movie.srt")).TrimStart('\uFEFF').Replace("\r", "").Split('\n'));
	}

	[Fact]
	public void SettingsAndProfilesReadBackWhatWasSaved()
	{
		settings.settingsFile = Path.Combine(dir, "Settings.xml");
		settings.profilesFile = Path.Combine(dir, "Profiles.xml");
		settings.DebugMode = true; settings.CleanUp = true; settings.MaxCharPerSecond = 17; settings.ShowEverySUP = 3;
		settings.PgcDemux = "pgcdemux.exe"; settings.MuxMan = "muxman.exe"; settings.BatchUpdateIFO = "-1";
		Profile p = new Profile();
		p.Name = "Small"; p.FontName = "Arial"; p.FontSize = 18; p.FontStyle = "Italic"; p.Outline = 2; p.Width = 500; p.maxLinesPerSubtitle = 3; p.VerticalAlignment = 1; p.LineHeight = 1.5f;
		settings.Profiles.Insert(1, p);
		settings.WriteSettings();
		settings.WriteProfiles();

		// Clearing the values means the asserts can only pass if ReadSettings really restores them
		// from the file.
		settings.DebugMode = settings.CleanUp = false; settings.MaxCharPerSecond = 0; settings.ShowEverySUP = 0;
		settings.PgcDemux = settings.MuxMan = settings.BatchUpdateIFO = null;
		// No files beside the program: the user's files are still read.
		settings.altSettingsFile = settings.altProfilesFile = Path.Combine(dir, "none.xml");
		settings.ReadSettings();
		settings.ReadProfiles();
		Assert.True(settings.DebugMode && settings.CleanUp);
		Assert.Equal(new[] { 17, 3 }, new[] { settings.MaxCharPerSecond, settings.ShowEverySUP });
		Assert.Equal(new[] { "pgcdemux.exe", "muxman.exe", "-1" }, new[] { settings.PgcDemux, settings.MuxMan, settings.BatchUpdateIFO });
		Profile read = (Profile)settings.Profiles[1];
		Assert.Equal(new object[] { "Small", 18, "Italic", 500, 3, 1 }, new object[] { read.Name, read.FontSize, read.FontStyle, read.Width, read.maxLinesPerSubtitle, read.VerticalAlignment });
		Assert.True(settings.drawFont.Italic);
		Assert.Equal(new[] { 500, 3 }, new[] { settings.subtitleWindow.Width, settings.maxLinesPerSubtitle });
		// The window height takes the profile's line height.
		Assert.Equal((int)Math.Round((3 * settings.drawFont.GetHeight() + 10) * 1.5f), settings.subtitleWindow.Height);
	}

	[Fact]
	public void RendersTheSmoothPreviewAndTheFourColourOutput()
	{
		DVDinfo.Instance.ReadIFO(Example("VTS_01_0.IFO"));
		settings.SetColorPaletteMovie();
		Subtitle sub = new Subtitle();
		sub.Text = "Hello|<i>world</i>";
		Rectangle window = new Rectangle(), content = new Rectangle();

		settings.backgndTransparency = false;
		sub.Render(Subtitle.RenderStyle.ActualOutput, ref window, ref content);
		// Without background transparency, the content rectangle is the whole subtitle window.
		Assert.Equal(settings.subtitleWindow, content);

		settings.backgndTransparency = true;
		Bitmap smooth = sub.Render(Subtitle.RenderStyle.FullAntiAlias, ref window, ref content);
		Assert.True(window.Contains(content));
		// Both bitmaps are 2 pixels wider and taller than the content, and the corner pixel is
		// fully transparent.
		Assert.Equal(content.Size + new Size(2, 2), smooth.Size);
		Assert.Equal(0, smooth.GetPixel(0, 0).A);
		Bitmap output = sub.Render(Subtitle.RenderStyle.ActualOutput, ref window, ref content);
		Assert.Equal(content.Size + new Size(2, 2), output.Size);
		Color[] four = { settings.backgndColor, settings.foregndColor, settings.outlineColor, settings.antialiasColor };
		int[] counts = new int[4];
		// Array.IndexOf returns -1 for any colour outside the four, and counts[-1] throws, so each
		// pixel must be one of them; every colour must also appear at least once.
		for (int y = 0; y < output.Height; y++)
			for (int x = 0; x < output.Width; x++)
				counts[Array.IndexOf(four, output.GetPixel(x, y))]++;
		Assert.All(counts, n => Assert.True(n > 0));
	}

	[Fact]
	public void ReadingRules()
	{
		// A start before the previous end moves to 1 ms after it.
		Subtitles subs = Read("1\n00:00:05,000 --> 00:00:06,000\nA\n\n2\n00:00:04,000 --> 00:00:07,000\nB\n\n");
		// The previous end is 6000 ms, so the start of 4000 moves to 6001.
		Assert.Equal(6001, subs.GetStartTime(1));
		// Braces left after the style tags are cut off.
		Assert.Equal("Bold", Read("{0}{25}{Y:b}{C:$0000ff}Bold\n", false, 25).GetSubtitleText(0));
	}

	[Fact]
	public void ReadErrorsKeepWhatWasReadAndAddAnExcludedErrorEntry()
	{
		Subtitles subs = Subtitles.Instance;
		// The unreadable block makes ReadSubtitles return false, yet both good entries stay and an
		// excluded error entry follows them.
		Assert.False(subs.ReadSubtitles(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Srt + "x\nnot a block\n"))), false, 0));
		Assert.Equal(new[] { "First line|second line", "Positioned", "Error reading subtitle number 2" }, new[] { subs.GetSubtitleText(0), subs.GetSubtitleText(1), subs.GetSubtitleText(2) });
		Assert.False(subs.GetSubtitle(2).Include);
		// Clean-up drops a lone dash and an empty text, and reads on.
		settings.CleanUp = true;
		// The lone dash and the empty text are dropped, so only "Go" is left as entry 0.
		Read("1\n00:00:01,000 --> 00:00:02,000\n-\n\n2\n00:00:03,000 --> 00:00:04,000\n\n3\n00:00:05,000 --> 00:00:06,000\nGo\n\n");
		Assert.Equal(1, subs.GetNoOfSubtitles());
		Assert.Equal("Go", subs.GetSubtitleText(0));
	}

	[Fact]
	public void WrapsAndReadsTagsWithoutLosingText()
	{
		settings.IsWrap = true;
		Subtitle sub = new Subtitle();
		using (Bitmap b = new Bitmap(10, 10))
		using (Graphics g = Graphics.FromImage(b))
		{
			// Wrapping follows the settings' window width.
			Func<string, int, int> points = (text, width) =>
			{
				// Each call sets the window width first and returns the path's point count; equal
				// counts mean the same glyphs were drawn whatever the line breaks.
				settings.subtitleWindow.Width = width;
				return sub.String2Path(text, g, new Rectangle(0, 0, 3000, 300), 3).PointCount;
			};
			// Three parts with no space near the second break: no letter is lost.
			Assert.Equal(points("Oh,|Antidisestablishmentarianism", 3000), points("Oh, Antidisestablishmentarianism", 150));
			// A break is never made at a space inside a tag, so the tag is read, not drawn.
			string tagged = "Hello <f 'DejaVu Sans' 'Bold' '22'>everybody</f>";
			Assert.Equal(points(tagged, 3000), points(tagged, 150));
			// A font tag that can't be read keeps the font; a '<' with no '>' is read.
			Assert.Equal(points("Hi there", 3000), points("<f 'x'>Hi</f> there", 3000));
			Assert.True(points("1 < 2 and more", 150) > 0);
		}
	}
}
