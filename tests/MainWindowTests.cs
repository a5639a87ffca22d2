/*
 * Tests PreviewForm's main tasks: startup with the shipped settings, opening and joining files,
 * editing, finding, saving, profiles, the command-line conversion and time parsing. Private
 * members are reached by reflection through Call and Field. The Settings, Subtitles and
 * search-term state is shared by the process, so Dispose restores the files and profiles, selects
 * profile 1 and clears the search and the subtitles. Srt writes numbered subtitles with fixed
 * times, from which the expected times below are derived.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The main window: one test for each task, through the window's own code as Main starts it.
public class MainWindowTests : IDisposable
{
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
	readonly string dir = Path.Combine(Path.GetTempPath(), "mainwindowtests-" + Guid.NewGuid().ToString("N"));
	readonly Settings settings = Settings.Instance;
	readonly string srt = Settings.Instance.InputSRTFile, sup = Settings.Instance.OutputSUPFile;
	readonly bool warn = Settings.Instance.WarnForErrorsInSubtitlesBeforeConversion;
	readonly string profilesFile = Settings.Instance.profilesFile, altProfilesFile = Settings.Instance.altProfilesFile;
	PreviewForm form;

	public MainWindowTests() { Directory.CreateDirectory(dir); }

	public void Dispose()
	{
		if (form != null) form.Dispose();
		settings.InputSRTFile = srt;
		settings.OutputSUPFile = sup;
		settings.WarnForErrorsInSubtitlesBeforeConversion = warn;
		settings.profilesFile = profilesFile; settings.altProfilesFile = altProfilesFile;
		settings.ReadProfiles();
		settings.selectedProfile = 1;
		settings.AddSubtitles = false;
		// searchTerm is shared: setting it on a new SearchText also clears it for the form, which
		// FindsAndFindsAgain relies on.
		new SearchText().searchTerm = "";
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		Directory.Delete(dir, true);
	}

	// As Main: the settings, then the window with the file named on the command line (if any).
	void Start(string file = null)
	{
		settings.InputSRTFile = file;
		form = new PreviewForm();
		form.Show();
	}

	// An SRT with subtitle i shown from (i+1)*10 s to (i+1)*10+5 s; '|' is a line break.
	string Srt(string name, params string[] texts)
	{
		string text = "";
		for (int i = 0; i < texts.Length; i++)
			text += (i + 1) + "\n00:00:" + (i + 1) + "0,000 --> 00:00:" + (i + 1) + "5,000\n" + texts[i].Replace("|", "\n") + "\n\n";
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	object Call(string method, params object[] args)
	{
		// With no arguments the handler gets (null, EventArgs.Empty); a lone MenuItem becomes the
		// sender. Other arguments are passed as given, such as the string for string2timeMsec.
		if (args.Length == 0) args = new object[] { null, EventArgs.Empty };
		else if (args.Length == 1 && args[0] is MenuItem) args = new object[] { args[0], EventArgs.Empty };
		return typeof(PreviewForm).GetMethod(method, Any).Invoke(form, args);
	}

	T Field<T>(string name) { return (T)typeof(PreviewForm).GetField(name, Any).GetValue(form); }

	ListView List { get { return Field<ListView>("listViewEx1"); } }

	string Cell(int row, int column) { return List.Items[row].SubItems[column].Text; }

	void Select(int row) { List.Items[row].Selected = true; }

	[Fact]
	public void StartsWithTheShippedSettingsAndShowsTheCommandLineFile()
	{
		Start(Srt("movie.srt", "One", "Two"));
		Assert.Equal(2, List.Items.Count);
		Assert.Equal("SubtitleCreator " + settings.VersionNumber + " (2 lines)", form.Text);
		// The shipped profiles file names profile 1 'Default', and the special key M gives a music
		// note.
		Assert.Equal(new[] { "Default", "\u266A" }, new[] { ((Profile)settings.Profiles[1]).Name, settings.SpecialKeys["M"] });
		Assert.Equal(1, settings.selectedProfile);
		Assert.True(Field<MenuItem>("menuItemProfile").MenuItems[1].Checked);
		Assert.Equal(((Profile)settings.Profiles[1]).DistanceToLeftBorder, (int)Field<NumericUpDown>("nupHorizontalPos").Value);
		Assert.EndsWith("VTS_01_0.IFO", settings.InputIFOFile);
		Assert.Equal(576, DVDinfo.Instance.VideoSizeY);
		ComboBox text = Field<ComboBox>("cbTextColor");
		Assert.Equal(16, text.Items.Count);
		Assert.Equal(settings.colorIndex[1], text.SelectedIndex);
		MenuItem codePages = Field<MenuItem>("miCodePages");
		Assert.Equal(settings.CodePageDictionary.Count, codePages.MenuItems.Count);
		// Exactly one code page item is checked, and it matches settings.CodePage.
		int cp = codePages.MenuItems.Cast<MenuItem>().Single(m => m.Checked).Index;
		Assert.Equal(settings.CodePage, ((CodePageDef)settings.CodePageDictionary[cp]).CodePage);

		// With no profiles file anywhere, the placeholder profile is used.
		form.Dispose();
		// Both the main and the other profiles path name a file that does not exist.
		settings.profilesFile = settings.altProfilesFile = Path.Combine(dir, "none.xml");
		settings.ReadProfiles();
		Start();
		// Without a profiles file only the placeholder profile 0 exists, and the window takes its
		// width.
		Assert.Equal(0, settings.selectedProfile);
		Assert.Equal(((Profile)settings.Profiles[0]).Width, settings.subtitleWindow.Width);
	}

	[Fact]
	public void OpensAFileAndJoinsASecond()
	{
		Start();
		form.OpenSubtitleFile(Srt("a.srt", "One", "Two"));
		Call("miAddSubtitles_Click");
		form.OpenSubtitleFile(Srt("b.srt", "Three"));
		Assert.Equal(3, List.Items.Count);
		Assert.Equal("Three", Cell(2, 5));
		// The joined subtitle starts at 10 s in b.srt and lands at 35 s: the 25 s end of the last
		// existing subtitle plus its own 10 s.
		Assert.Equal("00:00:35,000", Cell(2, 2));
		// The output SUP name follows the file opened last.
		Assert.Equal(Path.Combine(dir, "b.sup"), settings.OutputSUPFile);
		Assert.True(Field<Button>("bFind").Enabled);
	}

	[Fact]
	public void InsertsSplitsAndDeletesSubtitles()
	{
		Start(Srt("movie.srt", "One|Two", "Three"));
		Call("miInsertSub_Click", Field<MenuItem>("miInsertSub"));
		Assert.Equal(settings.NewSubtitleText, Cell(1, 5));
		// The new subtitle fills the gap, from 1 ms after row 0 ends at 15 s to 1 ms before row 1
		// starts at 20 s.
		Assert.Equal("00:00:15,001", Cell(1, 2));
		Assert.Equal("00:00:19,999", Cell(1, 3));
		Assert.Equal(1, Field<int>("Selected"));
		Select(0);
		Call("miInsertSub_Click", Field<MenuItem>("miInsertSubBefore"));
		// Before the first subtitle the gap starts at 0, so the new one runs from 0,001 to 9,999.
		Assert.Equal("00:00:00,001", Cell(0, 2));
		Assert.Equal("00:00:09,999", Cell(0, 3));

		Select(1);
		Call("miSplitSub_Click", Field<MenuItem>("miSplitSub"));
		// Splitting row 1, 'One|Two', puts each line in its own subtitle at 1 and 2.
		Assert.Equal("One", Subtitles.Instance.GetSubtitleText(1));
		Assert.Equal("Two", Subtitles.Instance.GetSubtitleText(2));
		Call("miDeleteSub_Click");
		Assert.Equal(4, List.Items.Count);
		// After the split and the delete, the four rows are numbered 1 to 4 again in order.
		Assert.Equal(new[] { "1", "2", "3", "4" }, new[] { Cell(0, 1), Cell(1, 1), Cell(2, 1), Cell(3, 1) });
		Assert.Equal("Three", Subtitles.Instance.GetSubtitleText(3));
	}

	[Fact]
	public void FindsAndFindsAgain()
	{
		Start(Srt("movie.srt", "Alpha", "beta", "Gamma Beta"));
		SearchText search = new SearchText();
		search.searchTerm = "BETA";
		search.CaseSentitive = false;
		Call("miFind_Click");
		// The search ignores case: 'BETA' finds row 1, 'beta', then row 2, 'Gamma Beta'.
		Assert.Equal(1, Field<int>("Selected"));
		Call("miFind_Click");
		Assert.Equal(2, Field<int>("Selected"));
		Call("miFind_Click");
		// The third search is checked through SelectedSub, which is 1 again.
		Assert.Equal(1, Field<int>("SelectedSub"));
		// A text that is nowhere, from the last row: the selection stays.
		Select(2);
		search.searchTerm = "missing";
		Call("miFind_Click");
		Assert.Equal(2, Field<int>("Selected"));
	}

	[Fact]
	public void SavesSupAndSrtWithoutTheUncheckedLines()
	{
		string file = Srt("movie.srt", "One", "Two");
		settings.WarnForErrorsInSubtitlesBeforeConversion = false;	// no warning box
		Start(file);
		Call("IDButtonStart_Click");
		// The conversion writes movie.sup next to the SRT.
		Assert.True(new FileInfo(Path.Combine(dir, "movie.sup")).Length > 0);
		List.Items[1].Checked = false;
		// Saving the SRT leaves out the unchecked row.
		Call("bSaveSubtitles_Click");
		string saved = File.ReadAllText(file);
		Assert.Contains("One", saved);
		Assert.DoesNotContain("Two", saved);
	}

	[Fact]
	public void AppliesAProfileAndCreatesOne()
	{
		Start();
		MenuItem profiles = Field<MenuItem>("menuItemProfile");
		try
		{
			profiles.MenuItems[2].PerformClick();
			Profile p = (Profile)settings.Profiles[2];
			Assert.Equal(2, settings.selectedProfile);
			Assert.True(profiles.MenuItems[2].Checked);
			Assert.Equal(p.DistanceToTopBorder, settings.subtitleWindow.Y);
			Assert.Equal(p.Width, (int)Field<NumericUpDown>("nupWidth").Value);

			// 'Save current profile' names the new one in CreateNewProfileForm; it holds the current settings.
			settings.profilesActive = false;	// as when a setting was overruled by hand
			// The profile is created here directly, without showing the naming dialog.
			Assert.True(new CreateNewProfileForm().CreateProfile("Mine"));
			Assert.True(settings.profilesActive);
			Assert.Equal(settings.drawFont.Name, ((Profile)settings.Profiles[3]).FontName);
			Assert.Equal(settings.subtitleWindow.Y, ((Profile)settings.Profiles[3]).DistanceToTopBorder);
			// The popup handler rebuilds the menu, which then names the new profile and checks it.
			Call("menuItemProfile_Popup");
			Assert.Equal("Mine", profiles.MenuItems[3].Text);
			Assert.True(profiles.MenuItems[3].Checked);
		}
		finally
		{
			// The added profile is removed and Default clicked, so later tests see the shipped
			// profile list and selection.
			if (settings.Profiles.Count > 3) settings.Profiles.RemoveAt(3);
			profiles.MenuItems[1].PerformClick();
		}
	}

	[Fact]
	public void ConvertsSrtAndSubOnTheCommandLineWithoutTheWindow()
	{
		string exe = typeof(PreviewForm).Assembly.Location;
		string ifo = Path.Combine(Path.GetDirectoryName(exe), "Examples", "VTS_01_0.IFO");
		string sub = Path.Combine(dir, "clip.sub");
		File.WriteAllText(sub, "{1}{1}25\n{250}{375}One\n{500}{625}Two|lines\n");
		foreach (string input in new[] { Srt("movie.srt", "One", "Two"), sub })
		{
			// The program runs in its own mono process: input file, -p1 and -i with the example
			// IFO.
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + input + "\" -p1 -i" + ifo);
			psi.UseShellExecute = false;
			// MONO_IOMAP=all makes Mono look up file paths without regard to case or slash
			// direction.
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process p = Process.Start(psi))
			{
				bool exited = p.WaitForExit(60000);
				// A process still running after 60 s is killed so it does not outlive the test,
				// which then fails.
				if (!exited) p.Kill();
				Assert.True(exited);
			}
			Assert.True(new FileInfo(Path.ChangeExtension(input, "sup")).Length > 0);
		}
	}

	[Fact]
	public void RefusesTimesThatAreNotHhMmSsMmm()
	{
		Start();
		// 1 h + 2 min + 3 s + 4 ms = 3600000 + 120000 + 3000 + 4 = 3723004 ms.
		Assert.Equal(3723004, Call("string2timeMsec", "01:02:03,004"));
		foreach (string bad in new[] { "00:00:01", "aa:00:01,000" })
			Assert.IsType<FormatException>(Assert.Throws<TargetInvocationException>(() => Call("string2timeMsec", bad)).InnerException);
	}
}
