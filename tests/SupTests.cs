/*
 * Tests writing SUP files with Subtitles.ProcessSubtitles and reading them back with the SUP
 * singleton, whose times, positions, colours and transparency are compared. The constructor reads
 * the default IFO and its palette and turns off background transparency and ShowEverySUP; Dispose
 * puts those back and clears SUP's callback, progress bar and contents, since the instance is
 * shared. WriteSup converts a three-subtitle SRT into a.sup. Read sets SUP.Filename before calling
 * ReadSUP, the order the reader needs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SubtitleCreator;
using Xunit;

// SUP streams written by ProcessSubtitles and read back, shifted and saved by SUP.
public class SupTests : IDisposable
{
	readonly Settings s = Settings.Instance;
	readonly SUP sup = SUP.Instance;
	readonly string dir = Path.Combine(Path.GetTempPath(), "suptests-" + Guid.NewGuid().ToString("N"));
	readonly bool org, transparent;
	readonly int every;
	/// <summary>
	/// SUP times come back as DateTime values counted from this fixed date, so the expected values
	/// are Anchor plus the subtitle's time of day.
	/// </summary>
	static readonly DateTime Anchor = new DateTime(1970, 2, 28);

	public SupTests()
	{
		Directory.CreateDirectory(dir);
		org = s.OrgRendering; transparent = s.backgndTransparency; every = s.ShowEverySUP;
		DVDinfo.Instance.ReadIFO(s.InputIFOFile);
		s.SetColorPaletteMovie();
		s.backgndTransparency = false;
		s.ShowEverySUP = 0;
	}

	public void Dispose()
	{
		s.OrgRendering = org; s.backgndTransparency = transparent; s.ShowEverySUP = every;
		sup.myCallback = null; sup.myProgressBar = null; sup.ClearSUP();
		Directory.Delete(dir, true);
	}

	// Three subtitles, the second with its own window; converted into a.sup.
	string WriteSup(bool orgRendering)
	{
		string srt = Path.Combine(dir, "a.srt");
		// The '<w 100,300,400,2 /w>' tag gives subtitle 2 its own window at (100, 300); subtitle 3
		// at one hour checks the hours field.
		File.WriteAllText(srt, "1\n00:00:01,000 --> 00:00:03,500\nHello world\n\n2\n00:01:02,250 --> 00:01:04,000 <w 100,300,400,2 /w>\nSecond|line two\n\n3\n01:00:00,000 --> 01:00:01,000\nThird\n");
		using (StreamReader sr = new StreamReader(srt))
			Subtitles.Instance.ReadSubtitles(sr, false, 0);
		s.OrgRendering = orgRendering;
		s.OutputSUPFile = Path.Combine(dir, "a.sup");
		Assert.True(Subtitles.Instance.ProcessSubtitles(null));
		return s.OutputSUPFile;
	}

	void Read(string file)
	{
		sup.Filename = file;
		sup.ReadSUP();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ProcessSubtitles_WritesSupThatReadsBack(bool orgRendering)
	{
		Read(WriteSup(orgRendering));
		Subtitles subs = Subtitles.Instance;
		Assert.Equal(3, sup.GetNoOfSubtitles());
		for (int i = 0; i < 3; i++)
		{
			// Start times come back exact.
			Assert.Equal(Anchor.Add(subs.GetStartTime(i, true).TimeOfDay), sup.GetStartTime(i));
			// stop times are stored in units of 1024/90000 s
			Assert.InRange((sup.GetEndTime(i) - Anchor - subs.GetEndTime(i, true).TimeOfDay).TotalMilliseconds, -6, 6);
			Point where = i == 1 ? new Point(100, 300) : s.subtitleWindow.Location;
			Assert.Equal(where, sup.GetBitmapPosition(i).Location);
			Assert.Equal(new byte[] { 15, 15, 15, 15 }, sup.GetTransparency(i));
		}
		// The subtitle's colour entry 1 is the text colour chosen in Settings.
		Assert.Equal((byte)s.colorIndex[1], sup.GetColors(0)[1]);
	}

	[Fact]
	public void SaveSubtitles_AfterShiftReadsBackShifted()
	{
		Read(WriteSup(true));
		Rectangle pos = sup.GetBitmapPosition(2);
		DateTime start = sup.GetStartTime(2), end = sup.GetEndTime(2);
		sup.ShiftTime(TimeSpan.FromMilliseconds(-500));
		// The bitmaps move 20 pixels up, so Y drops by 20 in the file read back.
		sup.ShiftSubtitles(-20);
		sup.SetColors(2, new byte[] { 1, 2, 3, 4 });
		sup.SetTransparency(2, new byte[] { 0, 15, 8, 15 });
		string b = Path.Combine(dir, "b.sup"), c = Path.Combine(dir, "c.sup");
		sup.SaveSubtitles(b);
		Read(b);
		Assert.Equal(3, sup.GetNoOfSubtitles());
		Assert.Equal(new Rectangle(pos.X, pos.Y - 20, pos.Width, pos.Height), sup.GetBitmapPosition(2));
		Assert.Equal(start.AddMilliseconds(-500), sup.GetStartTime(2));
		Assert.Equal(end.AddMilliseconds(-500), sup.GetEndTime(2));
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, sup.GetColors(2));
		Assert.Equal(new byte[] { 0, 15, 8, 15 }, sup.GetTransparency(2));
		// the pictures survive: saving what was read gives the same file
		sup.SaveSubtitles(c);
		// Saving the file read back gives c.sup with the same bytes as b.sup.
		Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(c));
	}

	// Every 2nd subtitle, read on a thread; the callback comes on the progress bar's thread.
	[Fact]
	public void ReadSUP_WithCallback_EverySecondOnProgressBarThread()
	{
		string file = WriteSup(true);
		using (Form f = new Form())
		{
			ProgressBar pb = new ProgressBar();
			f.Controls.Add(pb);
			f.Show();
			int uiThread = Thread.CurrentThread.ManagedThreadId, cbThread = -1;
			bool result = false;
			// With ShowEverySUP set to 1, every second subtitle is read: 0 and 2 of the three,
			// which become 0 and 1.
			s.ShowEverySUP = 1;
			sup.Filename = file;
			sup.myProgressBar = pb;
			sup.myCallback = delegate(bool r) { result = r; cbThread = Thread.CurrentThread.ManagedThreadId; };
			new Thread(sup.ReadSUP).Start();
			// Messages are pumped for up to 500 times 10 ms, about 5 s, because the callback is
			// run on the progress bar's thread, which is this one.
			for (int k = 0; k < 500 && cbThread < 0; k++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(result);
			Assert.Equal(uiThread, cbThread);
			Assert.Equal(100, pb.Value);
			Assert.Equal(2, sup.GetNoOfSubtitles());
			// The kept second subtitle is the third one, which starts at one hour.
			Assert.Equal(Anchor.AddHours(1), sup.GetStartTime(1));
		}
	}

	[Fact]
	public void ReadSUP_BadFiles_ReportFalse()
	{
		bool result = true;
		sup.myCallback = delegate(bool r) { result = r; };
		string notSup = Path.Combine(dir, "x.sup");
		File.WriteAllText(notSup, "1\n00:00:01,000 --> 00:00:02,000\nText\n");
		Read(notSup);
		// A text file is no SUP: the callback reports false and no subtitles are kept.
		Assert.False(result);
		Assert.Equal(0, sup.GetNoOfSubtitles());

		Read(Path.Combine(dir, "missing.sup"));
		Assert.False(result);

		// a cut-off last subtitle: the ones before it are kept
		byte[] d = File.ReadAllBytes(WriteSup(true));
		// Cutting 5 bytes from the end breaks only the last of the three subtitles.
		Array.Resize(ref d, d.Length - 5);
		File.WriteAllBytes(notSup, d);
		Read(notSup);
		Assert.False(result);
		Assert.Equal(2, sup.GetNoOfSubtitles());
	}
}
