/*
 * Plays a DVD in the preview through a DirectShow DVD graph and ties playback to the subtitle
 * list. mbDVDplayback_Click builds the graph and keeps its control, info, window, media and step
 * interfaces in form fields. CloseInterfaces stops playback, drops those fields and resets
 * playState, menuMode and pendingCmd, and the playback handlers check the fields for null first.
 * The graph posts WM_DVD_EVENT to the form, and WndProc reads its events to track time, title,
 * chapter, domain and command completion, selecting the subtitle showing at the current time. Sync
 * points taken from that time in listViewEx2 go to SyncForm.MoveOnto to retime the subtitles.
 */
#region Using directives

using System;
using System.IO;
using System.Windows.Forms;
using DShowNET;
using DShowNET.Dvd;

#endregion

namespace SubtitleCreator
{
	/// <summary>
	/// The Form PreviewForm: DVD playback beside the subtitles and synchronization with the DVD.
	/// </summary>
	public partial class PreviewForm : System.Windows.Forms.Form
	{
		// Speed for playing forwards and backwards; 1 is normal.
		double playSpeed = 1.0;

		public void mbDVDplayback_Click(object sender, System.EventArgs e)
		{
			// The wizard sets myDVDfile to its DVD's IFO; without an existing one, any IFO file in
			// the DVD's folder is asked for.
			string dvdPath = mySettings.myDVDfile;
			if (dvdPath == null || !(File.Exists(dvdPath) || Directory.Exists(dvdPath)))
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "DVD IFO files (*.ifo)|*.ifo;*.IFO";
				openFileDialog.Title = "Select any IFO file in the directory which holds the VOB files";
				if (openFileDialog.ShowDialog() != DialogResult.OK) return;
				dvdPath = openFileDialog.FileName;
			}
			// RenderDvdVideoVolume is given a folder, so a chosen IFO file becomes the folder that
			// holds it; a path that is already a folder passes unchanged.
			if (File.Exists(dvdPath)) dvdPath = Path.GetDirectoryName(dvdPath);

			// Any earlier graph is torn down before a new one is built.
			CloseInterfaces();
			try
			{
				dvdGraph = new DvdGraphBuilder();
				// A negative HRESULT means the volume could not be rendered; throwing sends this
				// case to the same cleanup as a failed interface cast.
				if (dvdGraph.RenderDvdVideoVolume(dvdPath, 0) < 0)
					throw new IOException("No DVD in " + dvdPath);
				dvdGraph.GetFiltergraph(out graphBuilder);
				dvdCtrl = (IDvdControl2) dvdGraph;
				dvdInfo = (IDvdInfo2) dvdGraph;
				videoWin = (IVideoWindow) dvdGraph;
				mediaCtrl = (IMediaControl) graphBuilder;
				mediaEvt = (IMediaEventEx) graphBuilder;
				videoStep = (IVideoFrameStep) graphBuilder;
				cmdOption = new OptIDvdCmd();

				// Graph events now arrive at this form as WM_DVD_EVENT messages, which WndProc
				// handles.
				mediaEvt.SetNotifyWindow(Handle, WM_DVD_EVENT, IntPtr.Zero);
				// The video window is a child of the form and covers the preview.
				videoWin.put_Owner(Handle);
				videoWin.put_WindowStyle(WS_CHILD | WS_CLIPSIBLINGS | WS_CLIPCHILDREN);
				// The window takes the DVD's video size scaled by previewScale, placed at the
				// form's top-left corner.
				videoWin.SetWindowPosition(0, 0, (int)(myDVDInfo.VideoSizeX * previewScale), (int)(myDVDInfo.VideoSizeY * previewScale));
			}
			catch
			{
				// Drops whatever was set before the failure, so later handlers see null interfaces
				// and do nothing.
				CloseInterfaces();
				labelDVDbuttons.Visible = true;
				labelDVDbuttons.BringToFront();
				return;
			}
			labelDVDbuttons.Visible = false;
			// The DVD buttons, A-B repeat and jump-to-subtitle are enabled only after a graph has
			// been built.
			foreach (Control c in panelDVDbuttons.Controls) c.Enabled = true;
			bABrepeat.Enabled = bJump2Subtitle.Enabled = true;
			playState = PlayState.Stopped;
			// Playback starts at once at playSpeed, through the same path as the Play menu.
			menuPbackPlay_Click(null, null);
			UpdateTrackBar();
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg != WM_DVD_EVENT)
			{
				base.WndProc(ref m);
				return;
			}
			// With a timeout of 0, GetEvent fails at once when the queue is empty, which ends the
			// loop; the null check stops it after CloseInterfaces.
			DsEvCode code;
			int p1, p2;
			// Each message takes every event that the player holds.
			while (mediaEvt != null && mediaEvt.GetEvent(out code, out p1, out p2, 0) >= 0)
			{
				switch (code)
				{
					case DsEvCode.DvdCurrentHmsfTime:
						// BitConverter splits p1 in machine byte order; byte 0 is taken as hours
						// through byte 3 as frames.
						byte[] hmsf = BitConverter.GetBytes(p1);
						currnTime.bHours = hmsf[0];
						currnTime.bMinutes = hmsf[1];
						currnTime.bSeconds = hmsf[2];
						currnTime.bFrames = hmsf[3];
						// The slider is updated on every time event, so it follows playback.
						UpdateTrackBar();
						// The subtitle that shows at this time (the last one started) is selected.
						int msec = ((currnTime.bHours * 60 + currnTime.bMinutes) * 60 + currnTime.bSeconds) * 1000;
						// msec leaves out the frames, so 0:01:05 at any frame gives 65000. The
						// scan moves on while the next subtitle has already started, so n stays 0
						// when none has started and ends on the last subtitle after the end.
						int n = 0;
						while (n + 1 < mySubs.GetNoOfSubtitles() && mySubs.GetStartTime(n + 1) <= msec) n++;
						// Selecting only on a change avoids reselecting and scrolling on every
						// time event; the count check covers a list shorter than the subtitles.
						if (n != SelectedSub && n < listViewEx1.Items.Count)
						{
							listViewEx1.Items[n].Selected = true;
							listViewEx1.Items[n].EnsureVisible();
						}
						break;
					case DsEvCode.DvdTitleChange:
						currnTitle = p1;
						break;
					case DsEvCode.DvdChaptStart:
						currnChapter = p1;
						break;
					case DsEvCode.DvdDomChange:
						currnDomain = (DvdDomain) p1;
						// Entering a title or stopping leaves menu mode; other domains keep the
						// mode set by button events.
						if (currnDomain == DvdDomain.Title || currnDomain == DvdDomain.Stop)
							menuMode = MenuMode.No;
						break;
					case DsEvCode.DvdButtonChange:
						// A positive p1 is the number of menu buttons available.
						menuMode = (p1 > 0) ? MenuMode.Buttons : MenuMode.No;
						break;
					case DsEvCode.DvdCmdEnd:
						// The command sent with SendEvt has finished, so the pending flag and the
						// command held in cmdOption are cleared.
						pendingCmd = false;
						cmdOption.dvdCmd = null;
						break;
				}
			}
		}

		private void menuPbackPlay_Click(object sender, System.EventArgs e)
		{
			if (mediaCtrl == null) return;
			// Playing forwards also ends a pause, a stop, backwards play or a menu.
			if (mediaCtrl.Run() >= 0 && (pendingCmd = dvdCtrl.PlayForwards(playSpeed, DvdCmdFlags.SendEvt, cmdOption) >= 0))
			{
				playState = PlayState.Playing;
				// The state changes only when both Run and the DVD command succeed; -1 is the COM
				// true value, which shows the video window over the preview.
				videoWin.put_Visible(-1);
			}
		}

		private void menuPbackPause_Click(object sender, System.EventArgs e)
		{
			if (mediaCtrl == null) return;
			if (mediaCtrl.Pause() >= 0) playState = PlayState.Paused;
		}

		private void bPbackStop_Click(object sender, System.EventArgs e)
		{
			if (mediaCtrl == null) return;
			if (mediaCtrl.Stop() >= 0) playState = PlayState.Stopped;
			// The subtitle positioning preview shows again instead of the video.
			videoWin.put_Visible(0);
			// Repaints the form now that the video window is hidden.
			Invalidate();
		}

		private void bPbackPlayBackwards_Click(object sender, System.EventArgs e)
		{
			if (mediaCtrl == null) return;
			if (mediaCtrl.Run() >= 0 && (pendingCmd = dvdCtrl.PlayBackwards(playSpeed, DvdCmdFlags.SendEvt, cmdOption) >= 0))
			{
				// This mirrors forward play but with PlayBackwards at the same playSpeed.
				playState = PlayState.PlayingBackwards;
				videoWin.put_Visible(-1);
			}
		}

		private void bpNextChapt_Click(object sender, System.EventArgs e)
		{
			if (dvdCtrl == null) return;
			// pendingCmd records whether the command was accepted, and DvdCmdEnd in WndProc clears
			// it.
			pendingCmd = dvdCtrl.PlayNextChapter(DvdCmdFlags.SendEvt, cmdOption) >= 0;
		}

		private void bPrevChapt_Click(object sender, System.EventArgs e)
		{
			if (dvdCtrl == null) return;
			pendingCmd = dvdCtrl.PlayPrevChapter(DvdCmdFlags.SendEvt, cmdOption) >= 0;
		}

		private void menuOptionRootMenu_Click(object sender, System.EventArgs e)
		{
			if (dvdCtrl == null) return;
			// Flush empties the graph's buffers first, so the menu shows without waiting for video
			// already queued.
			pendingCmd = dvdCtrl.ShowMenu(DvdMenuID.Root, DvdCmdFlags.Flush | DvdCmdFlags.SendEvt, cmdOption) >= 0;
		}

		private void menuOptionTitleMenu_Click(object sender, System.EventArgs e)
		{
			if (dvdCtrl == null) return;
			pendingCmd = dvdCtrl.ShowMenu(DvdMenuID.Title, DvdCmdFlags.Flush | DvdCmdFlags.SendEvt, cmdOption) >= 0;
		}

		private void miPlayback_Click(object sender, System.EventArgs e)
		{
			if (mediaCtrl == null) return;
			// The menu item's caption chooses the action, so renaming an item changes what this
			// switch matches.
			switch (((MenuItem) sender).Text)
			{
				case "Start":				menuPbackPlay_Click(sender, e); return;
				case "Pause":				menuPbackPause_Click(sender, e); return;
				case "Stop":				bPbackStop_Click(sender, e); return;
				case "Next chapter":		bpNextChapt_Click(sender, e); return;
				case "Previous chapter":	bPrevChapt_Click(sender, e); return;
				case "Step":
					// One frame on; the player stays paused after it.
					if (videoStep.Step(1, null) >= 0) playState = PlayState.Paused;
					return;
				// Increase and Decrease double and halve the current speed, for example 1 to 2 to
				// 4, or 1 to 0.5 to 0.25.
				case "Normal":		playSpeed = 1.0; break;
				case "Increase":	playSpeed *= 2; break;
				case "Decrease":	playSpeed /= 2; break;
				case "Double":		playSpeed = 2.0; break;
				case "Half":		playSpeed = 0.5; break;
			}
			// A new speed applies at once while playing, else at the next play.
			if (playState == PlayState.PlayingBackwards)
				pendingCmd = dvdCtrl.PlayBackwards(playSpeed, DvdCmdFlags.SendEvt, cmdOption) >= 0;
			else if (playState == PlayState.Playing || playState == PlayState.ABrepeat)
				pendingCmd = dvdCtrl.PlayForwards(playSpeed, DvdCmdFlags.SendEvt, cmdOption) >= 0;
		}

		private void menuOptionVideoAttr_Click(object sender, System.EventArgs e)
		{
			if (dvdInfo == null) return;
			DvdVideoAttr va;
			// The attributes are read fresh each time; title, chapter, time and domain are the
			// values WndProc last stored.
			dvdInfo.GetCurrentVideoAttributes(out va);
			MessageBox.Show(this, string.Format(
				"Source resolution: {0}x{1}\nFrame height: {2} lines, {3} frames/s\nAspect ratio: {4}:{5}\n" +
				"Source letterboxed: {6}\nFilm mode: {7}\nPan-scan permitted: {8}\nLetterbox permitted: {9}\n\n" +
				"Now at: title {10}, chapter {11}, {12:00}:{13:00}:{14:00} ({15})",
				va.sourceResolutionX, va.sourceResolutionY, va.frameHeight, va.frameRate, va.aspectX, va.aspectY,
				va.isSourceLetterboxed, va.isFilmMode, va.panScanPermitted, va.letterboxPermitted,
				currnTitle, currnChapter, currnTime.bHours, currnTime.bMinutes, currnTime.bSeconds, currnDomain),
				"DVD video attributes", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void trackBarDVDpos_Scroll(object sender, System.EventArgs e)
		{
			if (dvdCtrl == null) return;
			// The slider counts whole seconds, as UpdateTrackBar sets it.
			DvdTimeCode dtc;
			// For a slider value of 3725 this gives 1 hour, 62 % 60 = 2 minutes and 5 seconds,
			// with frames set to 0.
			dtc.bHours   = (byte)(trackBarDVDpos.Value / 3600);
			dtc.bMinutes = (byte)(trackBarDVDpos.Value / 60 % 60);
			dtc.bSeconds = (byte)(trackBarDVDpos.Value % 60);
			dtc.bFrames  = 0;
			// No event flag or command object is passed, so a jump leaves pendingCmd as it was.
			dvdCtrl.PlayAtTime(ref dtc, DvdCmdFlags.Flush, null);
		}

		/// <summary>
		/// Each call is guarded by a null check, so this works whether no interfaces, some or all
		/// were set; it runs before a graph is built and after a failed one.
		/// </summary>
		private void CloseInterfaces()
		{
			if (mediaCtrl != null) mediaCtrl.Stop();
			// A zero window handle stops further WM_DVD_EVENT messages, and the video window is
			// hidden and released from the form before the references are dropped.
			if (mediaEvt != null) mediaEvt.SetNotifyWindow(IntPtr.Zero, WM_DVD_EVENT, IntPtr.Zero);
			if (videoWin != null)
			{
				videoWin.put_Visible(0);
				videoWin.put_Owner(IntPtr.Zero);
			}
			// Clearing every field is what makes the handlers' null checks disable them; Init
			// marks that no graph exists.
			dvdGraph = null;
			dvdCtrl = null;
			dvdInfo = null;
			videoWin = null;
			graphBuilder = null;
			mediaCtrl = null;
			mediaEvt = null;
			videoStep = null;
			cmdOption = null;
			pendingCmd = false;
			menuMode = MenuMode.No;
			playState = PlayState.Init;
		}

		/// <summary>
		/// Frames become milliseconds at 25 or 29.97 per second; for example, PAL frame 12 at
		/// 0:01:05 gives "00:01:05,480". The subtitle number is stored 1-based.
		/// </summary>
		private void bSetSubtitle_Click(object sender, System.EventArgs e)
		{
			// A sync point: the DVD's time now and the number of the subtitle that starts then.
			listViewEx2.Items.Add(new ListViewItem(new string[] {
				string.Format("{0:00}:{1:00}:{2:00},{3:000}", currnTime.bHours, currnTime.bMinutes, currnTime.bSeconds,
					(int) (currnTime.bFrames * 1000.0f/(myDVDInfo.IsPAL ? 25.0f : 29.97f))),
				"" + (SelectedSub + 1) }));
			// A point now exists, so deleting and synchronizing become possible.
			bDelSubtitle.Enabled = bSynchronize.Enabled = true;
		}

		private void bDelSubtitle_Click(object sender, System.EventArgs e)
		{
			if (listViewEx2.SelectedItems.Count > 0) listViewEx2.SelectedItems[0].Remove();
			// The buttons stay enabled only while at least one point is left.
			bDelSubtitle.Enabled = bSynchronize.Enabled = listViewEx2.Items.Count > 0;
		}

		private void bSynchronize_Click(object sender, System.EventArgs e)
		{
			// The list is sorted by time; each point moves its subtitle's start to its time.
			int points = listViewEx2.Items.Count;
			int[] sub = new int[points];
			int[] at = new int[points];
			for (int i = 0; i < points; i++)
			{
				// The time text is read back in the form bSetSubtitle wrote it, and the 1-based
				// subtitle number becomes an index again.
				at[i] = string2timeMsec(listViewEx2.Items[i].SubItems[0].Text);
				sub[i] = int.Parse(listViewEx2.Items[i].SubItems[1].Text) - 1;
			}
			// With one point all subtitles are shifted; with more, MoveOnto expects the subtitle
			// indices in ascending order.
			SyncForm.MoveOnto(sub, at);
			UpdateSubtitleTimes();
		}
	}
}
