using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// The DVD authoring wizard's steps, run through its own code with the stand-ins in stubs/ (built
// beside the tests) on a small DVD folder made here: the example IFO and a dummy VOB.
public class WizardTests : IDisposable
{
	static readonly string bin = Path.GetDirectoryName(typeof(WizardTests).Assembly.Location);
	readonly string dvd = Path.Combine(Path.GetTempPath(), "wizardtests-" + Guid.NewGuid().ToString("N"));
	readonly Settings settings = Settings.Instance;
	readonly string ifo = Settings.Instance.InputIFOFile, pgcDemux = Settings.Instance.PgcDemux,
		muxMan = Settings.Instance.MuxMan, batchUpdateIFO = Settings.Instance.BatchUpdateIFO;
	readonly DvdWizardForm wizard;

	public WizardTests()
	{
		// Without the stand-in the demux would show its error box, which hangs under Xvfb.
		Assert.True(File.Exists(Path.Combine(bin, "PgcDemux.exe")), "stubs/PgcDemux not built beside the tests");
		Directory.CreateDirectory(dvd);
		File.Copy(Path.Combine(bin, "Examples", "VTS_01_0.IFO"), Path.Combine(dvd, "VTS_01_0.IFO"));
		File.Copy(Path.Combine(bin, "Examples", "VTS_01_0.IFO"), Path.Combine(dvd, "VTS_01_0.BUP"));
		File.WriteAllBytes(Path.Combine(dvd, "VTS_01_1.VOB"), new byte[100000]);
		settings.PgcDemux = Path.Combine(bin, "PgcDemux.exe");
		settings.MuxMan = Path.Combine(bin, "MuxMan.exe");
		settings.BatchUpdateIFO = Path.Combine(bin, "batchupdateifo.exe");
		wizard = new DvdWizardForm();
		// What Step 1 (bBrowseDVD_Click) sets once the user has picked the DVD.
		Set("InputPath", dvd);
		Set("OutputPath", dvd);
		Set("IfoFileName", dvd + "\\VTS_01_0.IFO");
		settings.InputIFOFile = dvd + "\\VTS_01_0.IFO";
		DVDinfo.Instance.ReadIFO(settings.InputIFOFile);
	}

	public void Dispose()
	{
		wizard.Dispose();
		settings.DvdWizardForm = null;
		settings.PgcDemux = pgcDemux;
		settings.MuxMan = muxMan;
		settings.BatchUpdateIFO = batchUpdateIFO;
		settings.InputIFOFile = ifo;
		DVDinfo.Instance.ReadIFO(ifo);
		Directory.Delete(dvd, true);
	}

	static FieldInfo Field(string name)
	{
		return typeof(DvdWizardForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
	}
	object Get(string name) { return Field(name).GetValue(wizard); }
	T Get<T>(string name) { return (T)Get(name); }
	void Set(string name, object value) { Field(name).SetValue(wizard, value); }
	void Call(string name, params object[] args)
	{
		typeof(DvdWizardForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wizard, args);
	}
	void Run(string method, string process, params object[] args)
	{
		Call(method, args);
		Process p = (Process)Get(process);
		Assert.True(p.WaitForExit(60000));
		Assert.Equal(0, p.ExitCode);
	}

	// Step 2 demuxes the original subtitles; Start takes the progress baseline, demuxes video and
	// audio, and writes the project.
	string DemuxAndWriteProject()
	{
		Call("bNext_Click", null, EventArgs.Empty);
		Assert.True(((Process)Get("pPgc")).WaitForExit(60000));
		Call("AuthoringProgress");
		Run("DemuxDVD", "pPgc", true, true);
		string temp = (string)Get("TempPath");
		wizard.WriteProjectFile(temp + "MuxManProject.mxp");
		return temp;
	}

	[Fact]
	public void DemuxWritesWhatTheProjectFileIsMadeOf()
	{
		string temp = DemuxAndWriteProject();
		string mxp = File.ReadAllText(temp + "MuxManProject.mxp");
		string sc = Path.Combine(dvd, "SC_TEMP");
		Assert.Contains("Destination Folder=" + dvd + "\\VIDEO_TS\\", mxp);
		Assert.Contains("Size=100000", mxp); // VideoFile.m2v
		Assert.Contains("File=" + temp + "AudioFile_80.ac3", mxp);
		Assert.Contains("Delay=0", mxp); // LogFile.txt's [Audio Delays]
		Assert.Contains("File=" + temp + "Subpictures_20.sup", mxp);
		Assert.True(File.Exists(Path.Combine(sc, "Subpictures_20.sup")));
		// Celltimes.txt: six cells, the last (90 minutes at 25 fps) 5 seconds short, as MuxMan needs.
		Assert.Contains("Name=Segment_1_scn7", mxp);
		Assert.Contains("Scene Time=01:29:55:00", mxp);
	}

	[Fact]
	public void EachAudioStreamTakesItsOwnFileAndLanguage()
	{
		// Three audio streams: the count at 0x203, then an 8-byte entry each with its language at
		// 0x206 + 8 x i. PgcDemux names their files by stream id, AudioFile_80 to AudioFile_82.
		string[] languages = { "en", "de", "fr" };
		byte[] data = File.ReadAllBytes(Path.Combine(dvd, "VTS_01_0.IFO"));
		data[0x203] = 3;
		for (int i = 1; i < 3; i++)
		{
			Array.Copy(data, 0x204, data, 0x204 + 8 * i, 8);
			data[0x206 + 8 * i] = (byte)languages[i][0];
			data[0x207 + 8 * i] = (byte)languages[i][1];
		}
		File.WriteAllBytes(Path.Combine(dvd, "VTS_01_0.IFO"), data);
		DVDinfo.Instance.ReadIFO(settings.InputIFOFile);
		string temp = DemuxAndWriteProject();
		string mxp = File.ReadAllText(temp + "MuxManProject.mxp");
		for (int i = 0; i < 3; i++)
			Assert.Matches(@"Item=Audio Stream\s*\{\s*Stream Number=" + (i + 1) + @"\s+Language=" + languages[i] +
				@"\s[^}]*File=" + Regex.Escape(temp + "AudioFile_8" + i + ".ac3"), mxp);
	}

	[Fact]
	public void StepOneOffersTheFirstFreeTrackAndStepTwoKeepsTheNewDvdOutOfTheOriginal()
	{
		PreviewForm preview = new PreviewForm();	// Step 1 reads the IFO through the main window
		try
		{
			MessageBoxes.Answer(DialogResult.OK, () => Call("bBrowseDVD_Click", null, EventArgs.Empty), Path.Combine(dvd, "VTS_01_0.IFO"));
			// The example DVD has one subtitle track: the new one becomes track 2.
			Assert.Equal("2", Get<ComboBox>("cbSubtitleIndex").SelectedItem);
			// Temporary files in out, the second folder dialog cancelled: the new DVD goes beside them.
			string output = Path.Combine(dvd, "out");
			Directory.CreateDirectory(output);
			MessageBoxes.Answer(DialogResult.OK, () => Call("bBrowseOutput_Click", null, EventArgs.Empty), output, null);
			Assert.True(((Process)Get("pPgc")).WaitForExit(60000));	// the original subtitles, demuxed
			Assert.Equal(output + "\\VIDEO_TS\\", Get("OutputPath"));
			MessageBoxes.Answer(DialogResult.OK, () => Call("bBrowseOutput_Click", null, EventArgs.Empty), (string)null);
			Assert.Equal(output + "\\VIDEO_TS\\", Get("OutputPath"));	// cancelled again: kept
			Assert.True(Directory.Exists(Path.Combine(output, "VIDEO_TS")));
		}
		finally { preview.Dispose(); }
	}

	[Fact]
	public void AuthoringTakesASupChosenDirectlyFromItsFolderAndRunsTheTools()
	{
		// Step 3: a German SUP chosen directly, as the third entry after one that is not present,
		// so the second stream written; its file keeps its own folder.
		DVDinfo.Instance.SubtitleDescriptions.Add(new SubtitleDescription());
		SubtitleDescription sub = new SubtitleDescription();
		sub.ShortLanguageCode = "de";
		sub.Filename = Path.Combine(dvd, "movie.sup");
		sub.IsPresent = sub.TurnOnByDefault = true;
		DVDinfo.Instance.SubtitleDescriptions.Add(sub);
		File.WriteAllBytes(sub.Filename, new byte[500]);
		string temp = DemuxAndWriteProject();
		string mxp = File.ReadAllText(temp + "MuxManProject.mxp");
		Assert.Contains("SetSTN subpicture=2:ON", mxp);
		Assert.Contains("File=" + sub.Filename, mxp);

		Run("MuxDVD", "pMux");
		Assert.True(File.Exists(temp + "muxmanlog"));
		Call("AuthoringProgress");
		Assert.EndsWith("% of authoring done...", wizard.Text);
		Run("BatchUpdateIFO", "pUpdateIFO");
	}

	[Fact]
	public void MissingFilesOrToolsStartNothingAndAuthoringStopsAtATool()
	{
		// Load finds both required tools; BatchUpdateIFO "-1" means: don't ask for it again.
		settings.BatchUpdateIFO = "-1";
		Call("DvdWizardForm_Load", null, EventArgs.Empty);
		Assert.False(wizard.IsDisposed);
		// Authoring with a BatchUpdateIFO that is not there: demux and mux run, then its error
		// shows and the wizard stays open, without the message of success.
		settings.BatchUpdateIFO = Path.Combine(dvd, "batchupdateifo.exe");
		PreviewForm preview = new PreviewForm();
		Call("bNext_Click", null, EventArgs.Empty);
		Assert.True(((Process)Get("pPgc")).WaitForExit(60000));
		Get<ComboBox>("cbSubtitleLanguage").SelectedIndex = 0;
		Get<CheckBox>("cbKeepMenus").Checked = true;
		Assert.Equal(new[] { "Error" }, MessageBoxes.Answer(DialogResult.OK, () => Call("bStartAuthoring_Click", null, EventArgs.Empty)));
		Assert.False(wizard.IsDisposed);
		Assert.True(File.Exists(Path.Combine(dvd, "VIDEO_TS", "VTS_01_1.VOB")));	// MuxMan's
		preview.Dispose();
		// No IFO: no demux; no project file: no mux.
		Set("pPgc", null);
		Set("IfoFileName", dvd + "\\none.IFO");
		Call("DemuxDVD", true, true);
		Assert.Null(Get("pPgc"));
		Set("pMux", null);
		Set("TempPath", dvd + "\\");
		Call("MuxDVD");
		Assert.Null(Get("pMux"));
	}
}
