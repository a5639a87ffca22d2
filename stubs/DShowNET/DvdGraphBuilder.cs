// A plain stand-in for the DVD part of DShowNET, the .NET wrapper of Windows' DirectShow DVD
// navigator, decoder and video renderer, which these machines lack: only the types and members
// that SubtitleCreator calls, written from its calls. DvdGraphBuilder plays a DVD folder on a
// clock and draws no video: the title is the longest program chain of the folder's VTS_xx_0.IFO
// files, its chapters are that chain's programs. The location (title, chapter, time) and domain
// go out as events, posted to the window given to SetNotifyWindow on that window's UI thread;
// IDvdInfo2 gives the title's length and the video attributes.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DShowNET.Dvd
{
	public struct DvdTimeCode
	{
		public byte bHours, bMinutes, bSeconds, bFrames;
	}

	public enum DvdDomain { FirstPlay = 1, VideoManagerMenu, VideoTitleSetMenu, Title, Stop }

	[Flags]
	public enum DvdCmdFlags { None = 0, Flush = 1, SendEvt = 2 }

	public enum DvdMenuID { Title = 2, Root = 3 }

	/// <summary>Receives the command that a call with SendEvt started; DvdCmdEnd ends it.</summary>
	public class OptIDvdCmd
	{
		public object dvdCmd;
	}

	public struct DvdVideoAttr
	{
		public bool panScanPermitted, letterboxPermitted, isSourceLetterboxed, isFilmMode;
		public int aspectX, aspectY, frameRate, frameHeight, sourceResolutionX, sourceResolutionY;
	}

	public interface IDvdGraphBuilder
	{
		int RenderDvdVideoVolume(string lpcwszPathName, int dwFlags);
		int GetFiltergraph(out IGraphBuilder ppGB);
	}

	public interface IDvdControl2
	{
		int PlayForwards(double dSpeed, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd);
		int PlayBackwards(double dSpeed, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd);
		int PlayNextChapter(DvdCmdFlags dwFlags, OptIDvdCmd ppCmd);
		int PlayPrevChapter(DvdCmdFlags dwFlags, OptIDvdCmd ppCmd);
		int PlayAtTime(ref DvdTimeCode pTime, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd);
		int ShowMenu(DvdMenuID MenuID, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd);
		int SelectAtPosition(DsPOINT point);
	}

	public interface IDvdInfo2
	{
		int GetTotalTitleTime(out DvdTimeCode pTotalTime, out int ulTimeCodeFlags);
		int GetCurrentVideoAttributes(out DvdVideoAttr pATR);
	}

	/// <summary>The DVD graph with its navigator, media control, events and video window.</summary>
	public class DvdGraphBuilder : IDvdGraphBuilder, IGraphBuilder, IDvdControl2, IDvdInfo2,
		IMediaControl, IMediaEventEx, IVideoWindow, IVideoFrameStep
	{
		const int E_FAIL = unchecked((int)0x80004005), E_ABORT = unchecked((int)0x80004004);

		double[] chapters;				// chapter starts in ms
		double length, fps = 25, pos, rate = 1;
		DvdVideoAttr attr;
		DvdDomain domain = DvdDomain.Stop;
		bool running;
		DateTime since;
		System.Threading.Timer timer;
		int chapter, second = -1, buttons, button, cookie;
		Rectangle video;
		Queue events = new Queue();
		Control notify;
		IntPtr hwnd;
		int msg;

		public int RenderDvdVideoVolume(string path, int flags)
		{
			if (Directory.Exists(path))
				foreach (string file in Directory.GetFiles(path))
				{
					string name = Path.GetFileName(file).ToUpper();
					if (name.StartsWith("VTS_") && name.EndsWith("_0.IFO"))
						try { ReadIfo(file); } catch {}
				}
			return chapters == null ? E_FAIL : 0;
		}

		static int BE(BinaryReader br, int bytes)
		{
			int v = 0;
			for (int i = 0; i < bytes; i++) v = v << 8 | br.ReadByte();
			return v;
		}

		double Ms(byte[] bcd)
		{
			int[] v = new int[4];
			for (int i = 0; i < 4; i++) v[i] = (bcd[i] >> 4 & (i == 3 ? 3 : 15)) * 10 + (bcd[i] & 15);
			return ((v[0] * 60 + v[1]) * 60 + v[2]) * 1000 + v[3] * 1000 / fps;
		}

		/// <summary>Takes the IFO's longest program chain when it is longer than the title so far:
		/// its playback time, and the start of each program's entry cell from the cell times.</summary>
		void ReadIfo(string file)
		{
			using (BinaryReader br = new BinaryReader(File.OpenRead(file)))
			{
				Stream s = br.BaseStream;
				s.Seek(0x200, SeekOrigin.Begin);
				int v0 = br.ReadByte(), v1 = br.ReadByte();
				bool pal = (v0 & 0x30) != 0;
				s.Seek(0xCC, SeekOrigin.Begin);
				long pgci = 2048L * BE(br, 4);
				s.Seek(pgci, SeekOrigin.Begin);
				int n = BE(br, 2);
				for (int i = 0; i < n; i++)
				{
					s.Seek(pgci + 12 + 8 * i, SeekOrigin.Begin);
					long pgc = pgci + BE(br, 4);
					s.Seek(pgc + 2, SeekOrigin.Begin);
					int programs = br.ReadByte(), cells = br.ReadByte();
					fps = pal ? 25 : 29.97;
					double ms = Ms(br.ReadBytes(4));
					if (chapters != null && ms <= length) continue;
					s.Seek(pgc + 0xE6, SeekOrigin.Begin);
					long map = pgc + BE(br, 2), cellTable = pgc + BE(br, 2);
					double[] cellStart = new double[cells + 1];
					for (int c = 0; c < cells; c++)
					{
						s.Seek(cellTable + 24 * c + 4, SeekOrigin.Begin);
						cellStart[c + 1] = cellStart[c] + Ms(br.ReadBytes(4));
					}
					s.Seek(map, SeekOrigin.Begin);
					chapters = new double[Math.Max(programs, 1)];
					for (int p = 0; p < programs; p++)
						chapters[p] = cellStart[Math.Min(Math.Max(br.ReadByte() - 1, 0), cells)];
					length = ms;
					attr.frameRate = pal ? 25 : 30;
					attr.frameHeight = pal ? 576 : 480;
					attr.aspectX = (v0 & 0x0C) == 0 ? 4 : 16;
					attr.aspectY = (v0 & 0x0C) == 0 ? 3 : 9;
					attr.panScanPermitted = (v0 & 2) == 0;
					attr.letterboxPermitted = (v0 & 1) == 0;
					int res = v1 >> 3 & 7;
					attr.sourceResolutionX = res == 0 ? 720 : res == 1 ? 704 : 352;
					attr.sourceResolutionY = res == 3 ? attr.frameHeight / 2 : attr.frameHeight;
					attr.isSourceLetterboxed = (v1 & 4) != 0;
					attr.isFilmMode = (v1 & 1) != 0;
				}
			}
		}

		public int GetFiltergraph(out IGraphBuilder ppGB)
		{
			ppGB = this;
			return 0;
		}

		// The clock: title time runs at rate (negative backwards) while running in the title.

		double Now()
		{
			double t = pos + (running && domain == DvdDomain.Title ? (DateTime.UtcNow - since).TotalMilliseconds * rate : 0);
			return Math.Max(0, Math.Min(length, t));
		}

		void Mark(bool run)
		{
			pos = Now();
			since = DateTime.UtcNow;
			running = run;
			if (run && timer == null) timer = new System.Threading.Timer(Tick, null, 0, 100);
			if (!run && timer != null)
			{
				timer.Dispose();
				timer = null;
			}
		}

		void Tick(object state)
		{
			lock (this) if (running && domain == DvdDomain.Title) Report(false);
		}

		DvdTimeCode TimeCode(double ms)
		{
			DvdTimeCode tc;
			tc.bHours = (byte)(ms / 3600000);
			tc.bMinutes = (byte)(ms / 60000 % 60);
			tc.bSeconds = (byte)(ms / 1000 % 60);
			tc.bFrames = (byte)(ms % 1000 * fps / 1000);
			return tc;
		}

		int ChapterAt(double ms)
		{
			int c = 1;
			while (c < chapters.Length && chapters[c] <= ms) c++;
			return c;
		}

		/// <summary>Posts a chapter start when the chapter changed and the time when its second
		/// changed (or always).</summary>
		void Report(bool always)
		{
			double t = Now();
			if (ChapterAt(t) != chapter) Post(DsEvCode.DvdChaptStart, chapter = ChapterAt(t), 0);
			if (always || (int)(t / 1000) != second)
			{
				second = (int)(t / 1000);
				DvdTimeCode tc = TimeCode(t);
				Post(DsEvCode.DvdCurrentHmsfTime, tc.bHours | tc.bMinutes << 8 | tc.bSeconds << 16 | tc.bFrames << 24, 0);
			}
		}

		void Post(DsEvCode code, int p1, int p2)
		{
			lock (events) events.Enqueue(new int[] { (int)code, p1, p2 });
			Control c = notify;
			IntPtr h = hwnd;
			int m = msg;
			if (c != null)
				try
				{
					c.BeginInvoke((MethodInvoker)delegate
					{
						Message message = Message.Create(h, m, IntPtr.Zero, IntPtr.Zero);
						c.WindowTarget.OnMessage(ref message);
					});
				}
				catch {}	// the window is gone
		}

		void Domain(DvdDomain d)
		{
			Mark(running);
			domain = d;
			Post(DsEvCode.DvdDomChange, (int)d, 0);
		}

		int Done(DvdCmdFlags flags, OptIDvdCmd cmd)
		{
			if ((flags & DvdCmdFlags.SendEvt) != 0 && cmd != null)
			{
				cmd.dvdCmd = ++cookie;
				Post(DsEvCode.DvdCmdEnd, cookie, 0);
			}
			return 0;
		}

		int Seek(double ms, DvdCmdFlags flags, OptIDvdCmd cmd)
		{
			lock (this)
			{
				if (domain != DvdDomain.Title) return E_FAIL;
				Mark(running);
				pos = Math.Max(0, Math.Min(length, ms));
				Report(true);
				return Done(flags, cmd);
			}
		}

		// IMediaControl: Run starts the title from its beginning after a stop.

		public int Run()
		{
			lock (this)
			{
				if (domain == DvdDomain.Stop)
				{
					pos = 0;
					chapter = 0;
					Domain(DvdDomain.Title);
					Post(DsEvCode.DvdTitleChange, 1, 0);
				}
				Mark(true);
				Report(true);
			}
			return 0;
		}

		public int Pause()
		{
			lock (this)
			{
				Mark(false);
				Report(true);
			}
			return 0;
		}

		public int Stop()
		{
			lock (this)
			{
				Mark(false);
				if (domain != DvdDomain.Stop) Domain(DvdDomain.Stop);
			}
			return 0;
		}

		// IDvdControl2: playing leaves a menu for the title.

		public int PlayForwards(double dSpeed, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd)
		{
			lock (this)
			{
				if (domain == DvdDomain.Stop) return E_FAIL;
				if (domain != DvdDomain.Title) Domain(DvdDomain.Title);
				Mark(running);
				rate = dSpeed;
				return Done(dwFlags, ppCmd);
			}
		}

		public int PlayBackwards(double dSpeed, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd)
		{
			int hr = PlayForwards(-dSpeed, DvdCmdFlags.None, null);
			return hr < 0 ? hr : Done(dwFlags, ppCmd);
		}

		public int PlayNextChapter(DvdCmdFlags dwFlags, OptIDvdCmd ppCmd)
		{
			lock (this)
				return domain != DvdDomain.Title || ChapterAt(Now()) >= chapters.Length ? E_FAIL
					: Seek(chapters[ChapterAt(Now())], dwFlags, ppCmd);
		}

		public int PlayPrevChapter(DvdCmdFlags dwFlags, OptIDvdCmd ppCmd)
		{
			lock (this)
				return domain != DvdDomain.Title ? E_FAIL : Seek(chapters[Math.Max(ChapterAt(Now()) - 2, 0)], dwFlags, ppCmd);
		}

		public int PlayAtTime(ref DvdTimeCode pTime, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd)
		{
			return Seek(((pTime.bHours * 60 + pTime.bMinutes) * 60 + pTime.bSeconds) * 1000 + pTime.bFrames * 1000 / fps, dwFlags, ppCmd);
		}

		/// <summary>The root menu (title set menu) and the title menu (video manager menu) hold
		/// one button per chapter, stacked from the top of the video window.</summary>
		public int ShowMenu(DvdMenuID MenuID, DvdCmdFlags dwFlags, OptIDvdCmd ppCmd)
		{
			lock (this)
			{
				if (domain == DvdDomain.Stop) return E_FAIL;
				Domain(MenuID == DvdMenuID.Root ? DvdDomain.VideoTitleSetMenu : DvdDomain.VideoManagerMenu);
				buttons = chapters.Length;
				Post(DsEvCode.DvdButtonChange, buttons, button = 1);
				return Done(dwFlags, ppCmd);
			}
		}

		public int SelectAtPosition(DsPOINT point)
		{
			lock (this)
			{
				if (domain == DvdDomain.Title || domain == DvdDomain.Stop || !video.Contains(point.X, point.Y)) return E_FAIL;
				int b = 1 + (point.Y - video.Top) * buttons / video.Height;
				if (b != button) Post(DsEvCode.DvdButtonChange, buttons, button = b);
				return 0;
			}
		}

		// IDvdInfo2

		public int GetTotalTitleTime(out DvdTimeCode pTotalTime, out int ulTimeCodeFlags)
		{
			pTotalTime = TimeCode(length);
			ulTimeCodeFlags = fps == 25 ? 1 : 2;	// 25 or 30 frames per second
			return 0;
		}

		public int GetCurrentVideoAttributes(out DvdVideoAttr pATR)
		{
			pATR = attr;
			return 0;
		}

		// IMediaEventEx: the window's UI thread gets lMsg for each event, GetEvent hands them out.

		public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData)
		{
			notify = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
			this.hwnd = hwnd;
			msg = lMsg;
			return 0;
		}

		public int GetEvent(out DsEvCode lEventCode, out int lParam1, out int lParam2, int msTimeout)
		{
			lock (events)
			{
				int[] e = events.Count > 0 ? (int[])events.Dequeue() : new int[3];
				lEventCode = (DsEvCode)e[0];
				lParam1 = e[1];
				lParam2 = e[2];
				return e[0] == 0 ? E_ABORT : 0;
			}
		}

		// IVideoWindow: no video is drawn; the position places the menu buttons.

		public int put_Owner(IntPtr Owner) { return 0; }
		public int put_WindowStyle(int WindowStyle) { return 0; }
		public int put_Visible(int Visible) { return 0; }

		public int SetWindowPosition(int Left, int Top, int Width, int Height)
		{
			video = new Rectangle(Left, Top, Width, Height);
			return 0;
		}

		// IVideoFrameStep: one step pauses and moves on by that many frames.

		public int Step(int dwFrames, object pStepObject)
		{
			lock (this)
			{
				if (domain != DvdDomain.Title) return E_FAIL;
				Mark(false);
				pos = Math.Min(length, pos + dwFrames * 1000 / fps);
				Report(true);
			}
			return 0;
		}
	}
}
