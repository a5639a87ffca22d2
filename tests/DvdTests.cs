/*
 * Drives DVD playback in PreviewForm through its own handlers and private fields, reached by
 * reflection, with the player's events delivered by pumping the message queue. Each test calls
 * Open, which writes a four-subtitle SRT, copies the example IFO into a fresh temp folder and
 * starts playback on a shown window. Small helpers read the time, state and chapter from the
 * form's fields. Seek needs a paused player, so the second it waits for stays put. Dispose closes
 * the form, restores the DVD, SRT, SUP and sync settings, empties the shared Subtitles and deletes
 * the folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DShowNET.Dvd;
using SubtitleCreator;
using Xunit;

// DVD playback and synchronization in the main window, on the DShowNET player stand-in.
public class DvdTests : IDisposable
{
	/// <summary>
	/// A new folder per test class instance, so copied IFOs and SRTs never mix between tests.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "dvdtests-" + Guid.NewGuid().ToString("N"));
	readonly Settings settings = Settings.Instance;
	readonly string dvdFile = Settings.Instance.myDVDfile, srt = Settings.Instance.InputSRTFile, sup = Settings.Instance.OutputSUPFile;
	readonly bool dvdSync = Settings.Instance.EnableDVDsync;
	PreviewForm form;

	public DvdTests() { Directory.CreateDirectory(dir); }

	public void Dispose()
	{
		if (form != null) form.Dispose();
		settings.myDVDfile = dvdFile;
		settings.InputSRTFile = srt;
		settings.OutputSUPFile = sup;
		settings.EnableDVDsync = dvdSync;
		// Reading an empty stream leaves the shared Subtitles with none for the next test.
		Subtitles.Instance.ReadSubtitles(new StreamReader(new MemoryStream()), false, 0);
		Directory.Delete(dir, true);
	}

	// The main window with subtitles at 10, 20, 30 and 40 s, playing a DVD folder holding the
	// example IFO (a 1:30:00 title with 6 chapters).
	void Open()
	{
		string text = "";
		// Subtitle i runs from i0 s to i5 s, e.g. i = 2 gives 00:00:20,000 --> 00:00:25,000; the
		// format holds only while i is one digit.
		for (int i = 1; i <= 4; i++) text += i + "\n00:00:" + i + "0,000 --> 00:00:" + i + "5,000\nLine " + i + "\n\n";
		File.WriteAllText(Path.Combine(dir, "movie.srt"), text);
		File.Copy(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Examples", "VTS_01_0.IFO"), Path.Combine(dir, "VTS_01_0.IFO"));
		settings.myDVDfile = dir + "\\VTS_01_0.IFO";	// as the wizard sets it
		form = new PreviewForm();
		form.Show();
		form.OpenSubtitleFile(Path.Combine(dir, "movie.srt"));
		form.mbDVDplayback_Click(null, null);
	}

	object Call(string method, object sender = null)
	{
		// Public handlers such as mbDVDplayback_Click are found too; each one gets (sender,
		// EventArgs.Empty).
		return typeof(PreviewForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { sender, EventArgs.Empty });
	}

	T Field<T>(string name)
	{
		return (T)typeof(PreviewForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	// The player's events reach the window through its message queue.
	void Pump(Func<bool> done)
	{
		// At most 100 rounds of 20 ms (about 2 s); on timeout it returns quietly and the next
		// assertion reports the failure.
		for (int i = 0; i < 100 && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); }
	}

	int Seconds()
	{
		DvdTimeCode t = Field<DvdTimeCode>("currnTime");
		// Frames are dropped, e.g. 0:12:30 gives 750.
		return t.bHours * 3600 + t.bMinutes * 60 + t.bSeconds;
	}

	/// <summary>
	/// The state is compared by its name, so the test never needs its enum type.
	/// </summary>
	string State() { return Field<object>("playState").ToString(); }

	// Callers pause first, so the time stands still at the second sought.
	void Seek(int seconds)
	{
		Assert.Equal("Paused", State());
		// The bar's value is in seconds, and the scroll handler seeks to it.
		Field<TrackBar>("trackBarDVDpos").Value = seconds;
		Call("trackBarDVDpos_Scroll");
		Pump(() => Seconds() == seconds);
	}

	void Select(int row) { Field<ListViewEx.ListViewEx>("listViewEx1").Items[row].Selected = true; }

	[Fact]
	public void OpenPlayPauseSeekChaptersAndMenu()
	{
		Open();
		Assert.Equal("Playing", State());
		Pump(() => Seconds() >= 1);
		Assert.InRange(Seconds(), 1, 2);
		Assert.Equal(Seconds(), Field<TrackBar>("trackBarDVDpos").Value);
		// One more than the 5400 s of the 1:30:00 title.
		Assert.Equal(5401, Field<TrackBar>("trackBarDVDpos").Maximum);
		Call("menuPbackPause_Click");
		Assert.Equal("Paused", State());
		Seek(25);
		// 25 s is the end of the second subtitle (20 to 25 s), which is index 1.
		Assert.Equal(1, Field<int>("SelectedSub"));	// the subtitle of that time
		Call("bpNextChapt_Click");
		Pump(() => Field<int>("currnChapter") == 2);
		// Chapter 2 of the example title starts at 750 s.
		Assert.Equal(750, Seconds());
		Call("menuOptionRootMenu_Click");
		Pump(() => Field<object>("menuMode").ToString() == "Buttons");
		Assert.Equal(DvdDomain.VideoTitleSetMenu, Field<DvdDomain>("currnDomain"));
		// miPlayback_Click acts on whichever menu item is passed as sender.
		Call("miPlayback_Click", Field<MenuItem>("miStop"));
		Pump(() => Field<DvdDomain>("currnDomain") == DvdDomain.Stop);
		Assert.Equal("Stopped", State());
	}

	[Fact]
	public void SyncPointsSynchronizeTheSubtitles()
	{
		Open();
		Call("menuPbackPause_Click");
		Seek(15);
		Select(0);
		Call("bSetSubtitle_Click");
		Seek(65);
		Select(2);
		Call("bSetSubtitle_Click");
		Assert.True(Field<Button>("bSynchronize").Enabled);
		// Trace: the points map 10 s to 15 s and 30 s to 65 s, a ratio of 50/20 = 2.5, so 20 s
		// becomes 15 + 10 × 2.5 = 40 s and 40 s becomes 15 + 30 × 2.5 = 90 s.
		Call("bSynchronize_Click");
		// Subtitle 1 moves to 15 s and 3 to 65 s; the stretch between them is scaled by 2.5.
		for (int i = 0; i < 4; i++) Assert.Equal(15000 + 25000 * i, Subtitles.Instance.GetStartTime(i));
		// Column 2 shows the new start time.
		Assert.Equal("00:00:15,000", Field<ListViewEx.ListViewEx>("listViewEx1").Items[0].SubItems[2].Text);
	}

	[Fact]
	public void ABrepeatInsertsASubtitle()
	{
		Open();
		Call("menuPbackPause_Click");
		Seek(50);
		// The sender must be the button; the first click marks A at 50 s and the second marks B at
		// 53 s and adds the subtitle.
		Call("bABrepeat_Click", Field<Button>("bABrepeat"));
		Seek(53);
		Call("bABrepeat_Click", Field<Button>("bABrepeat"));
		// The new subtitle starts after the one at 40 s, so it is at index 4.
		Assert.Equal(5, Subtitles.Instance.GetNoOfSubtitles());
		// Allows up to 40 ms below the time plus its offset.
		Assert.InRange(Subtitles.Instance.GetStartTime(4), 50000 + settings.ABrepeatOffsetA - 40, 50000 + settings.ABrepeatOffsetA);
		Assert.InRange(Subtitles.Instance.GetEndTime(4), 53000 + settings.ABrepeatOffsetB - 40, 53000 + settings.ABrepeatOffsetB);
	}

	[Fact]
	public void JumpToASubtitlePlaysTwoSecondsBefore()
	{
		Open();
		Call("menuPbackPause_Click");
		Seek(100);
		Select(2);
		// The third subtitle starts at 30 s, so playback resumes from 28 s.
		Call("jump2Subtitle_Click");
		Pump(() => Seconds() < 100);
		Assert.InRange(Seconds(), 28, 29);	// playing on from 28
		Assert.Equal("Playing", State());
	}

	[Fact]
	public void StepPreviousChapterSpeedsAndBackwards()
	{
		Open();
		Call("menuPbackPause_Click");
		Seek(800);
		Call("miPlayback_Click", Field<MenuItem>("miStep"));
		// A step advances one frame while the player stays paused.
		Pump(() => Field<DvdTimeCode>("currnTime").bFrames == 1);
		Assert.Equal(1, Field<DvdTimeCode>("currnTime").bFrames);	// one PAL frame on
		Assert.Equal(800, Seconds());
		Assert.Equal("Paused", State());
		Call("bPrevChapt_Click");
		Pump(() => Field<int>("currnChapter") == 1);
		// 800 s lies in chapter 2 (from 750 s), so the previous chapter is chapter 1, starting at
		// 0 s.
		Assert.Equal(0, Seconds());
		Seek(100);
		// Each speed item sets the speed; Increase and Decrease double and halve it.
		foreach (var s in new[] { Tuple.Create("miHalf", 0.5), Tuple.Create("miIncrease", 1.0), Tuple.Create("miIncrease", 2.0),
			Tuple.Create("miDecrease", 1.0), Tuple.Create("miNormal", 1.0), Tuple.Create("miDouble", 2.0) })
		{
			Call("miPlayback_Click", Field<MenuItem>(s.Item1));
			Assert.Equal(s.Item2, Field<double>("playSpeed"));
		}
		Call("bPbackPlayBackwards_Click");
		Assert.Equal("PlayingBackwards", State());
		Pump(() => Seconds() < 100);
		// Playing backwards from 100 s for up to 2 s lands between 90 and 99.
		Assert.InRange(Seconds(), 90, 99);
	}

	[Fact]
	public void TitleMenuTakesTheMouseFromTheSubtitleWindow()
	{
		Open();
		Call("menuOptionTitleMenu_Click");
		Pump(() => Field<object>("menuMode").ToString() == "Buttons");
		Assert.Equal(DvdDomain.VideoManagerMenu, Field<DvdDomain>("currnDomain"));
		// On the subtitle window's left border the mouse goes to the menu's buttons: no resize cursor.
		float scale = Field<float>("previewScale");
		System.Drawing.Rectangle w = settings.subtitleWindow;
		typeof(PreviewForm).GetMethod("PreviewForm_MouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(form, new object[] { form, new MouseEventArgs(MouseButtons.None, 0, (int)(w.X * scale), (int)((w.Y + 5) * scale), 0) });
		Assert.Equal(Cursors.Default, form.Cursor);
		Call("menuPbackPlay_Click");
		Pump(() => Field<DvdDomain>("currnDomain") == DvdDomain.Title);
		// Playing the title leaves the menu, so buttons no longer take input.
		Assert.Equal("No", Field<object>("menuMode").ToString());
	}

	[Fact]
	public void SyncWindowShowsAndSyncPointsAreDeleted()
	{
		Open();
		// The starting visibility depends on the saved setting, so the toggle is checked against
		// its opposite.
		bool shown = Field<GroupBox>("gbDVDSync").Visible;
		Call("miEnableDVDsync_Click");
		Assert.Equal(!shown, Field<GroupBox>("gbDVDSync").Visible);
		Assert.Equal(!shown, settings.EnableDVDsync);
		Call("menuPbackPause_Click");
		// Two sync points at the same paused time.
		Call("bSetSubtitle_Click");
		Call("bSetSubtitle_Click");
		ListView points = Field<ListViewEx.ListViewEx>("listViewEx2");
		Call("bDelSubtitle_Click");	// none selected: none deleted
		Assert.Equal(2, points.Items.Count);
		points.Items[0].Selected = true;
		Call("bDelSubtitle_Click");
		// With one point left, Synchronize stays enabled.
		Assert.True(Field<Button>("bSynchronize").Enabled);
		points.Items[0].Selected = true;
		Call("bDelSubtitle_Click");
		Assert.Equal(0, points.Items.Count);
		Assert.False(Field<Button>("bDelSubtitle").Enabled || Field<Button>("bSynchronize").Enabled);
	}

	[Fact]
	public void AFolderWithoutIfoIsRefused()
	{
		// The label tells that no DVD plays; the player's buttons then do nothing.
		settings.myDVDfile = dir;
		form = new PreviewForm();
		form.Show();
		form.mbDVDplayback_Click(null, null);
		Assert.True(Field<Label>("labelDVDbuttons").Visible);
		Assert.Null(Field<object>("dvdCtrl"));
		foreach (string handler in new[] { "menuPbackPlay_Click", "menuPbackPause_Click", "bPbackStop_Click", "bpNextChapt_Click", "menuOptionRootMenu_Click", "trackBarDVDpos_Scroll" })
			Call(handler);
		// Every handler ran without a player, and the state never left Init.
		Assert.Equal("Init", State());
	}
}
