/*
 * Handles the preview form's menu items, buttons, text boxes and list events, keeping the shared
 * mySettings object, the mySubs subtitle store and the listViewEx1 rows in step. Most toggles flip
 * a menu check mark and copy it into a setting, then redraw or recheck as needed. Edits to times
 * and text are written back through mySubs by index, and they depend on DisplaySubtitles building
 * one row per subtitle in subtitle order, so that row n is subtitle n. Filtering the list to
 * flagged rows breaks that match, so handlers that index rows rebuild the full list first.
 * Drag-and-drop, code page changes and the wizard button all reload subtitles through
 * OpenSubtitleFile or start conversion, and the A/B repeat button steps through three states
 * driven by the DVD playback time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DShowNET.Dvd;
using ListViewEx;
using System.Diagnostics;
using System.Timers;
using System.Security.Permissions;

namespace SubtitleCreator
{
	public partial class PreviewForm : System.Windows.Forms.Form
	{
		#region VARIABLES

		internal enum MenuMode {No, Buttons, Still};

		#endregion

		#region EVENTS

		/// <summary>
		/// The wizard form is created once and cached in mySettings. If creating or showing it
		/// throws, the cache is cleared, so the next click tries to create it again.
		/// </summary>
		private void miDVDwizard_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (mySettings.DvdWizardForm == null)
				{
					mySettings.DvdWizardForm = new DvdWizardForm();
				}
				mySettings.DvdWizardForm.Show();
				mySettings.DvdWizardForm.Activate();
				mySettings.DvdWizardForm.BringToFront();
			}
			catch
			{
				MessageBox.Show("Error opening the wizard - couldn't find PgcDemux or MuxMan",
					"Error locating files",MessageBoxButtons.OK,MessageBoxIcon.Error);
				mySettings.DvdWizardForm = null;
			}
		}

		/// <summary>
		/// profilesActive is false only after a profile setting has been changed by hand, as
		/// nupLineHeight_ValueChanged does. Only then is the user offered a new profile. Cancelling
		/// the profile dialog returns before WriteProfiles, and answering No saves nothing.
		/// </summary>
		private void miStoreSettings_Click(object sender, System.EventArgs e)
		{
			if (!mySettings.profilesActive)
			{
				if (MessageBox.Show("You've overruled the default profile. Do you wish to create a new profile?",
					"Save as new profile?",MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes)
				{
					CreateNewProfileForm newProfile = new CreateNewProfileForm();
					if (newProfile.ShowDialog()==DialogResult.Cancel)	
						return;
					mySettings.WriteProfiles();
				}
			}
			else
				MessageBox.Show("No profile setting (font, position, etc.) has changed,\nso no need to save the settings!",
					"Save skipped, as no changes were detected",MessageBoxButtons.OK,MessageBoxIcon.Information );
		}

		/// <summary>
		/// One handler serves both time boxes and tells them apart by control Name. The parsed
		/// milliseconds are added to a fixed base day, so only the time of day carries the value;
		/// for example, if string2timeMsec returns 62500, the time becomes 00:01:02.500. Any
		/// exception, whether from parsing or from fetching the subtitle, undoes the box's last
		/// edit and shows the expected format.
		/// </summary>
		private void textBoxShow_TextChanged(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TextBox tb = (TextBox) sender;
			try
			{
				Subtitle s = mySubs.GetSubtitle(SelectedSub);
				DateTime dt = new DateTime(1970,2,28, 0,0,0);
				dt = dt.AddMilliseconds(string2timeMsec(tb.Text));
				switch (tb.Name)
				{
					case "textBoxHide":
						s.EndTime = dt;
						break;
					case "textBoxShow":
						s.StartTime = dt;
						break;
				}
				mySubs.SetSubtitle(SelectedSub, s);
				if(mySettings.CheckSubDuration)
					CheckSub(Selected);
				// The edited subtitle's row is ticked whether or not the duration check ran.
				listViewEx1.Items[Selected].Checked = true;
			}
			catch
			{
				tb.Undo();
				MessageBox.Show("Error parsing the time values.\nExpected 'hh:mm:ss,xxx'",
					"Error with the time format!",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The window height is (maxLinesPerSubtitle × font height + 10) × lineHeight, rounded; for
		/// example, 2 lines at height 20 with lineHeight 1.5 gives (40 + 10) × 1.5 = 75. Setting
		/// selectedProfile to 0 and profilesActive to false marks a manual override, which
		/// miStoreSettings_Click then offers to save as a profile.
		/// </summary>
		private void nupLineHeight_ValueChanged(object sender, System.EventArgs e)
		{
			mySettings.lineHeight = (float)nupLineHeight.Value;
			mySettings.subtitleWindow.Height = (int)Math.Round((mySettings.maxLinesPerSubtitle*
				mySettings.drawFont.GetHeight() + 10)
				* mySettings.lineHeight);
			mySettings.selectedProfile = 0;
			mySettings.profilesActive = false;
			Invalidate();
		}

		/// <summary>
		/// The output goes to an SC_TEMP folder beside the input file, keeping its name with a .sup
		/// extension; for example, C:\subs\movie.srt becomes C:\subs\SC_TEMP\movie.sup. Conversion
		/// is then started through IDButtonStart_Click with null arguments, and any exception from
		/// showing the wizard is ignored.
		/// </summary>
		private void bWizard_Click(object sender, System.EventArgs e)
		{
			bWizard.Visible = false;
			miSaveAs.Enabled = true;
			mySettings.OutputSUPFile = Path.GetDirectoryName(mySettings.InputSRTFile) +
				"\\SC_TEMP\\" + Path.ChangeExtension(Path.GetFileName(mySettings.InputSRTFile),"sup");
			IDButtonStart_Click(null,null);
			try
			{
				mySettings.DvdWizardForm.Show();
				mySettings.DvdWizardForm.Activate();
				mySettings.DvdWizardForm.BringToFront();
			}
			catch{}
		}

		/// <summary>
		/// Each toggle below flips its check mark and copies the new state into the matching
		/// setting.
		/// </summary>
		private void miCheckForChanges_Click(object sender, System.EventArgs e)
		{
			miCheckForChanges.Checked = ! miCheckForChanges.Checked;
			mySettings.CheckForChanges = miCheckForChanges.Checked;
		}

		/// <summary>
		/// This menu item drives CleanUpInternetReferences.
		/// </summary>
		private void miDeselect_Click(object sender, System.EventArgs e)
		{
			miDeselect.Checked = ! miDeselect.Checked;
			mySettings.CleanUpInternetReferences = miDeselect.Checked;
		}

		/// <summary>
		/// Marking every keypress handled stops typed characters from reaching the box, so it
		/// cannot be edited by typing.
		/// </summary>
		private void textBoxSyncTime_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = true;
		}

		private void textBoxSubtitle_KeyPress_1(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Enter commits the text by calling the TextChanged handler directly, then hands
				// focus back to the list with the row ticked, selected and scrolled into view.
				textBoxSubtitle_TextChanged(sender,null);
				e.Handled = true;
				listViewEx1.Select();
				listViewEx1.Items[Selected].Checked = true;
				listViewEx1.Items[Selected].Selected = true;
				listViewEx1.Items[Selected].EnsureVisible();
				listViewEx1.Select();

				// if AB repeat is selected, return both changes the text and sets the new endtime
				if (ABstatus != 0)
					bABrepeat_Click(bABrepeat,e);
			}
		}

		private void miSaveSettings_Click(object sender, System.EventArgs e)
		{
			mySettings.WriteSettings();
			MessageBox.Show(this,"Settings saved successfully!","Settings saved",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}

		/// <summary>
		/// The submenu is rebuilt on each popup from SubtitleDownloads, so it always lists the
		/// current entries. Every item shares one click handler, which finds its entry by menu
		/// text.
		/// </summary>
		private void miDownloadSubtitles_Popup()
		{
			miDownloadSubtitles.MenuItems.Clear();
			foreach (SubtitleDownload subd in mySettings.SubtitleDownloads)
				miDownloadSubtitles.MenuItems.Add(subd.Name, new EventHandler(miDownloadSubtitles_Click));
		}
		/// <summary>
		/// The entry is matched by its menu text, and with duplicate names the last match wins. If
		/// nothing matches, url stays empty and nothing is opened.
		/// </summary>
		private void miDownloadSubtitles_Click(object sender, System.EventArgs e)
		{
			string url = "";
			foreach (SubtitleDownload subd in mySettings.SubtitleDownloads)
				if (subd.Name.Equals((sender as MenuItem).Text))
					url = subd.URL;
			if (!url.Equals(""))
				Process.Start("explorer", url);
		}

		private void miCleanUpHearingImpaired_Click(object sender, System.EventArgs e)
		{
			miCleanUpHearingImpaired.Checked = ! miCleanUpHearingImpaired.Checked;
			mySettings.CleanUpHearingImpaired = miCleanUpHearingImpaired.Checked;
		}

		/// <summary>
		/// Turning the check on runs CheckSub(-1). Turning it off resets every row whose background
		/// has a green component of 255 to the default colours. The go-to-long-subtitle item stays
		/// enabled while either the length check or the duration check is on.
		/// </summary>
		private void miCheckSubDuration_Click(object sender, System.EventArgs e)
		{
			miCheckSubDuration.Checked = ! miCheckSubDuration.Checked;
			mySettings.CheckSubDuration = miCheckSubDuration.Checked;
			if (mySettings.CheckSubDuration)
				CheckSub(-1);
			else
			{
				foreach (ListViewItem lvi in listViewEx1.Items)
					if (lvi.BackColor.G == 255)
					{
						lvi.ForeColor = Color.Black;
						lvi.BackColor = SystemColors.Window;
					}
			}
			if (mySettings.CheckSubDuration || mySettings.CheckSubtitleLength)
				miGotoLongSub.Enabled = true;
			else
				miGotoLongSub.Enabled = false;
		}

		/// <summary>
		/// The rows are copied into an ArrayList first, because removing items while enumerating
		/// the live collection would fail. Rows still on the default Window background are the
		/// unflagged ones, and they are removed. After filtering, row positions no longer match
		/// subtitle indices, so unchecking the option rebuilds the list through DisplaySubtitles.
		/// </summary>
		private void miOnlyShowErrorSubs_Click(object sender, System.EventArgs e)
		{
			miOnlyShowErrorSubs.Checked = ! miOnlyShowErrorSubs.Checked;
			if (miOnlyShowErrorSubs.Checked)
			{
				listViewEx1.BeginUpdate();
				foreach (ListViewItem lvi in new System.Collections.ArrayList(listViewEx1.Items))
					if (lvi.BackColor == SystemColors.Window)
						lvi.Remove();
				listViewEx1.EndUpdate();
			}
			else
				DisplaySubtitles();
		}

		/// <summary>
		/// Clears the filter check and rebuilds one row per subtitle in order. The columns are:
		/// blank checkbox, 1-based number, start time, end time (both as hh:mm:ss,fff), position
		/// and text. The position text appears only when x + y + width + lines is non-zero; for
		/// example, 10, 20, 300 and 2 give "x=10, y=20, w=300, l=2". Each row's tick mirrors the
		/// subtitle's Include flag. Checks run over the list afterwards when either check is
		/// enabled.
		/// </summary>
		private void DisplaySubtitles()
		{
			miOnlyShowErrorSubs.Checked = false;
			listViewEx1.Items.Clear();
			listViewEx1.BeginUpdate();
			String[] lvItem = new String[6];
			lvItem[0] = "";				// for the checkbox
			for (int n = 0; n < mySubs.GetNoOfSubtitles(); n++)
			{
				Subtitle sub = mySubs.GetSubtitle(n);

				lvItem[1] = ""+(n+1);
				lvItem[2] = string.Format("{0:00}:{1:00}:{2:00},{3:000}",
					sub.StartTime.Hour, sub.StartTime.Minute, sub.StartTime.Second, sub.StartTime.Millisecond);
				lvItem[3] = string.Format("{0:00}:{1:00}:{2:00},{3:000}",
					sub.EndTime.Hour, sub.EndTime.Minute, sub.EndTime.Second, sub.EndTime.Millisecond);
				lvItem[4] = (sub.x+sub.y+sub.width+sub.lines != 0 ? string.Format("x={0:0}, y={1:0}, w={2:0}, l={3:0}",
					sub.x, sub.y, sub.width, sub.lines) : "");
				lvItem[5] = sub.Text;

				ListViewItem lvi = new ListViewItem(lvItem);
				lvi.Checked = sub.Include;
				listViewEx1.Items.Add(lvi);
			}

			listViewEx1.EndUpdate();

			listViewEx1.Items[0].Selected = true;
			listViewEx1.Select();
			if (mySettings.CheckSubtitleLength || mySettings.CheckSubDuration)
				CheckSub(-1);
		}

		/// <summary>
		/// Only the first dropped file is used. In DragEventArgs.KeyState, bit 8 is Ctrl and bit 4
		/// is Shift, so Ctrl forces appending, Shift forces replacing, and otherwise the current
		/// setting applies. For example, AddSubtitles false with Ctrl pressed gives true. The
		/// setting is changed only for this one OpenSubtitleFile call and is then restored from the
		/// menu check, and the title bar shows the new line count.
		/// </summary>
		private void listViewEx1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// change the AddSubtitles to whatever we had previously unless
			// they've chosen to append when dropping the files
			string[] filenames = (string[]) e.Data.GetData(DataFormats.FileDrop);	// Mono puts one string under "FileName"
			string ext = Path.GetExtension(filenames[0]).ToLower();
			if (ext.Equals(".srt") || ext.Equals(".sub"))
			{
				mySettings.AddSubtitles = (mySettings.AddSubtitles || (e.KeyState & 0x8) == 0x8) && (e.KeyState & 0x4) != 0x4;
				OpenSubtitleFile(filenames[0]);
			}

			mySettings.AddSubtitles = miAddSubtitles.Checked;
			
			Text = "SubtitleCreator " + mySettings.VersionNumber + " (" + Subtitles.Instance.GetNoOfSubtitles() + " lines)";
		}

		/// <summary>
		/// Applies the same Ctrl/Shift rule as the drop handler, so the cursor shows the outcome:
		/// Copy means append, and Link, where the source allows it, means replace. Data without the
		/// "FileName" format leaves the effect untouched.
		/// </summary>
		private void listViewEx1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only accept files, not texts
			if (e.Data.GetDataPresent("FileName"))
			{
				string[] filenames = (string[]) e.Data.GetData(DataFormats.FileDrop);
				string ext = Path.GetExtension(filenames[0]).ToLower();
				if (ext.Equals(".srt") || ext.Equals(".sub"))
				{
					if ((mySettings.AddSubtitles || (e.KeyState & 0x8) == 0x8) && (e.KeyState & 0x4) != 0x4)
						e.Effect = DragDropEffects.Copy;
					else	// Link where the source allows it (Mono's drops allow Copy only)
						e.Effect = (e.AllowedEffect & DragDropEffects.Link) != 0 ? DragDropEffects.Link : DragDropEffects.Copy;
				}
				else
					e.Effect = DragDropEffects.None;
			}				
		}

		// Sync text subtitles
		private void OpenTextSubtitleForSync(string filename)
		{
			// Subtitle times are updated only when the sync dialog returns OK, but advanced sync
			// is enabled either way.
			mySettings.mySyncSubtitles = new SyncSubtitle(filename);
			SyncForm syncf = new SyncForm();
			if (syncf.ShowDialog() == DialogResult.OK)
				UpdateSubtitleTimes();
			miShowAdvSync.Enabled = true;
		}

		/// <summary>
		/// The three edit handlers below fake a click on the Selected row's cell, using column 5
		/// for text, 2 for start time and 3 for end time, so that the list's own cell editor opens.
		/// </summary>
		private void miEditCurrentSubtitle_Click(object sender, System.EventArgs e)
		{
			ListViewEx.SubItemEventArgs args = new ListViewEx.SubItemEventArgs(listViewEx1.Items[Selected],5);
			listViewEx1_SubItemClicked(sender, args);
		}
		private void miEditSubtitleStartTime_Click(object sender, System.EventArgs e)
		{
			ListViewEx.SubItemEventArgs args = new ListViewEx.SubItemEventArgs(listViewEx1.Items[Selected],2);
			listViewEx1_SubItemClicked(sender, args);
		}
		private void miEditSubtitleEndTime_Click(object sender, System.EventArgs e)
		{
			ListViewEx.SubItemEventArgs args = new ListViewEx.SubItemEventArgs(listViewEx1.Items[Selected],3);
			listViewEx1_SubItemClicked(sender, args);
		}
		private void miDeselectLines_Click(object sender, System.EventArgs e)
		{
			if (miOnlyShowErrorSubs.Checked)
			{
				miOnlyShowErrorSubs.Checked = false;
				DisplaySubtitles();
			}
			for (int n=0; n<mySubs.GetNoOfSubtitles(); n++)
			{
				Subtitle s = mySubs.GetSubtitle(n);

				if ( s.Text.IndexOf("@") >= 0 || s.Text.IndexOf("www.") >= 0 || s.Text.IndexOf("http") >= 0 || s.Text.IndexOf("HTTP") >= 0)
				{
						listViewEx1.Items[n].Checked=false;
					s.Include = false;
				}
			}
		}

		/// <summary>
		/// The chained assignment gives both the setting and the check mark the negated value.
		/// </summary>
		private void miWarnForErrors_Click(object sender, System.EventArgs e)
		{
			miWarnForErrors.Checked = mySettings.WarnForErrorsInSubtitlesBeforeConversion = ! miWarnForErrors.Checked;
		}


		private void miRestoreDefaultSettings_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("Are you sure you want to read the default settings?",
				"Restore default settings?",MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes)
			{
				// settingsFile is pointed at altSettingsFile before reading, so the defaults come
				// from the alternative file. The menus and toolbar are then refreshed from the
				// loaded values.
				mySettings.settingsFile = mySettings.altSettingsFile;
				mySettings.ReadSettings();
				UpdateMenuToolbar();
			}
		}

		/// <summary>
		/// Only Ctrl combinations are handled; Ctrl+Shift+arrow and all other keys keep their
		/// default behaviour.
		/// </summary>
		private void textBoxSubtitle_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int cursor, pos;
			// now arrow left/right move one word forwards/backwards
			if ( !e.Control )
				return;
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Left:
					if (e.Shift)
						return;
					cursor = textBoxSubtitle.SelectionStart;
					// This searches back from two before the cursor for a space and lands after
					// it. For example, "one two" with the cursor at 6 moves it to 4, and at 4 to
					// 0. With no space found, it moves to 0.
					pos = textBoxSubtitle.Text.LastIndexOf(" ",Math.Max(0, cursor - 2),Math.Max(0, cursor - 1));
					pos = Math.Max(0, pos + 1);
					textBoxSubtitle.SelectionStart = pos;
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.Right:
					if (e.Shift)
						return;
					cursor = textBoxSubtitle.SelectionStart;
					// The search runs from the cursor to the end, and the cursor lands one past
					// the space found. For example, "one two" with the cursor at 0 moves it to 4.
					pos = textBoxSubtitle.Text.IndexOf(" ",cursor,textBoxSubtitle.Text.Length - cursor);
					// With no space after the cursor, it moves to the end of the text.
					pos = (pos < 0) ? textBoxSubtitle.Text.Length : Math.Min(textBoxSubtitle.Text.Length-1, pos + 1);
					textBoxSubtitle.SelectionStart = pos;
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.Back:
				case System.Windows.Forms.Keys.Up:
				case System.Windows.Forms.Keys.Delete:
					break;
			}
		}

		/// <summary>
		/// The code page items act as radio buttons. The code page is looked up by the item's
		/// position in the submenu, so CodePageDictionary keys must follow the menu order. The open
		/// file is then reloaded so it is decoded with the new code page.
		/// </summary>
		private void miCodePage_Click(object sender, System.EventArgs e)
		{
			MenuItem cp = (MenuItem) sender;
			foreach (MenuItem m in miCodePages.MenuItems)
				m.Checked = false;
			cp.Checked = true;
			mySettings.CodePage = ((CodePageDef) mySettings.CodePageDictionary[cp.Index]).CodePage;
			if (mySettings.InputSRTFile == null) return;	// none open yet: it applies to the next one
			OpenSubtitleFile(mySettings.InputSRTFile);
		}

		private void miManageProfiles_Click(object sender, System.EventArgs e)
		{
			// A new, non-modal manager window is opened on every click.
			ProfileManagerForm pform = new ProfileManagerForm();
			pform.Show();
		}

		private void PreviewForm_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Repaints the preview whenever the layout changes.
			Invalidate();
		}

		/// <summary>
		/// Vertical writing turns off and hides both the length check and the duration check.
		/// Turning it off shows them again but leaves them unchecked.
		/// </summary>
		private void miWritingTopDown_Click(object sender, System.EventArgs e)
		{
			miWritingTopDown.Checked = ! miWritingTopDown.Checked;
			mySettings.IsVerticalFont = miWritingTopDown.Checked;
			Invalidate();
			if (miWritingTopDown.Checked)
			{
				mySettings.CheckSubDuration = mySettings.CheckSubtitleLength = false;
				miCheckSubLength.Checked = miCheckSubDuration.Checked = false;
				miCheckSubLength.Visible = miCheckSubDuration.Visible = false;
			}
			else
				miCheckSubLength.Visible = miCheckSubDuration.Visible = true;
		}

		private void miTooltips_Click(object sender, System.EventArgs e)
		{
			miTooltips.Checked = ! miTooltips.Checked;
			mySettings.Tooltips = miTooltips.Checked;
			// A delay of 100000 ms keeps tooltips from appearing in normal use; turned on again,
			// they take the ToolTip's default delay of 500 ms.
			if (! mySettings.Tooltips)
				toolTipPreview.InitialDelay = 100000;
			else
				toolTipPreview.InitialDelay = 500;
		}

		private void miFrameMarkers_Click(object sender, System.EventArgs e)
		{
			miFrameMarkers.Checked = ! miFrameMarkers.Checked;
			mySettings.FrameMarkers = miFrameMarkers.Checked;
			// Invalidate redraws the preview with or without frame markers.
			Invalidate();
		}

		private void miGuideJapanese_Click(object sender, System.EventArgs e)
		{
			Process.Start("explorer", "http://www.japanese-guide.example/");
		}

		/// <summary>
		/// A three-state cycle driven by ABstatus. State 0 captures time A from the current DVD
		/// time, state 1 captures time B, inserts a subtitle and opens its text for editing, and
		/// state 2 resets. The button text shows the next action: "B", then "--", then "AB". Frames
		/// become milliseconds at 25 fps for PAL and 29.97 fps otherwise; for example, PAL frame 12
		/// gives 12 × 1000 / 25 = 480 ms. A configured offset is added, and the result is converted
		/// back to frames with truncation, so 480 ms gives frame 12 again.
		/// </summary>
		private void bABrepeat_Click(object sender, System.EventArgs e)
		{
			DateTime dt;
			switch (ABstatus)
			{
				case 0:	// set time A
					dt = new DateTime(1970,2,28,
						currnTime.bHours, currnTime.bMinutes, currnTime.bSeconds,
						(int) (currnTime.bFrames * 1000.0f/(myDVDInfo.IsPAL ? 25.0f : 29.97f) ));
					dt = dt.AddMilliseconds(mySettings.ABrepeatOffsetA);
					timeA.bHours = (byte) dt.Hour;
					timeA.bMinutes = (byte) dt.Minute;
					timeA.bSeconds = (byte) dt.Second;
					timeA.bFrames = (byte) (dt.Millisecond*(myDVDInfo.IsPAL ? 25.0f : 29.97f)/1000.0f );
					bABrepeat.Text = "B";
					this.ABstatus++;
					break;
				case 1:	// set time B and make the sub
					dt = new DateTime(1970,2,28,
						currnTime.bHours, currnTime.bMinutes, currnTime.bSeconds,
						(int) (currnTime.bFrames * 1000.0f/(myDVDInfo.IsPAL ? 25.0f : 29.97f) ));
					//copy to B
					dt = dt.AddMilliseconds(mySettings.ABrepeatOffsetB);
					timeB.bHours = (byte) dt.Hour;
					timeB.bMinutes = (byte) dt.Minute;
					timeB.bSeconds = (byte) dt.Second;
					timeB.bFrames = (byte) (dt.Millisecond*(myDVDInfo.IsPAL ? 25.0f : 29.97f)/1000.0f );
					// The play state switches to ABrepeat before the subtitle is inserted.
					playState = PlayState.ABrepeat;
					// set the start sub dt to B
					miInsertSub_Click(miInsertSub, e);
					miEditCurrentSubtitle_Click(sender,e);
					bABrepeat.Text = "--";
					this.ABstatus++;
					break;
				case 2:	// reset AB
					this.ABstatus = 0;
					bABrepeat.Text = "AB";
					playState = PlayState.Playing;
					break;
			}
		}

		/// <summary>
		/// Showing the DVD sync group moves the wizard button and progress bar down to y = 456,
		/// keeping their x. Hiding it moves them to the group's own location. In both cases the
		/// abort button is placed 10 pixels right of the progress bar.
		/// </summary>
		private void miEnableDVDsync_Click(object sender, System.EventArgs e)
		{
			miEnableDVDsync.Checked = ! miEnableDVDsync.Checked;
			mySettings.EnableDVDsync = miEnableDVDsync.Checked;
			Point pt;
			if (miEnableDVDsync.Checked)
			{
				gbDVDSync.Visible = true;
				pt = gbDVDSync.Location;
				pt = new Point(pt.X,456);
			}
			else
			{
				gbDVDSync.Visible = false;
				pt = gbDVDSync.Location;
				pt = new Point(pt.X, pt.Y);
			}
			bWizard.Location = IDProgressBar.Location = pt;
			pt.X = pt.X + IDProgressBar.Size.Width+10;
			bAbort.Location = pt;
		}

		private void miCheckForUpdates_Click(object sender, System.EventArgs e)
		{
			Process.Start("explorer", "http://www.updates.example/");
		}

		/// <summary>
		/// Each subtitle's text, with formatting removed, is measured wrapped at the window width.
		/// If its height is more than 1.05 times the window height, every "|" in the text becomes a
		/// space; for example, a height of 90 in a 75-pixel window gives 1.2, so the lines are
		/// joined. The list is rebuilt afterwards.
		/// </summary>
		private void miFixTooLongLines_Click(object sender, System.EventArgs e)
		{
			for (int n=0; n< mySubs.GetNoOfSubtitles(); n++)
			{
				Subtitle s = mySubs.GetSubtitle(n);

				string sText = s.RemoveFormatting(s.Text);
				float heightRatio = g.MeasureString( sText, mySettings.drawFont, mySettings.subtitleWindow.Width).Height
					/ mySettings.subtitleWindow.Height;
				if ( heightRatio > 1.05f) // one line is OK with 1.05, two is not with 1.95
					s.Text = s.Text.Replace("|"," ");
			}
			DisplaySubtitles();
		}

		/// <summary>
		/// Each menu item below forwards to the matching toolbar handler, passing a button as
		/// sender so the handler knows which action to apply.
		/// </summary>
		private void miAlignLeft_Click(object sender, System.EventArgs e)
		{
			bAlign_Click(bAlignLeft,null);
		}

		private void miAlignCentre_Click(object sender, System.EventArgs e)
		{
			bAlign_Click(bAlignCentre,null);
		}

		private void miAlignRight_Click(object sender, System.EventArgs e)
		{
			bAlign_Click(bAlignRight,null);
		}

		private void miBold_Click(object sender, System.EventArgs e)
		{
			bFormatStyle_Click(bBold,null);
		}

		private void miItalic_Click(object sender, System.EventArgs e)
		{
			bFormatStyle_Click(bItalic,null);
		}

		private void miUnderline_Click(object sender, System.EventArgs e)
		{
			bFormatStyle_Click(bAbort,null);
		}

		/// <summary>
		/// A blank search term opens the find dialog, and cancelling it stops the search. The
		/// search starts at Selected + 1, so repeated finds move past the current row. A result of
		/// -1 leaves the selection unchanged.
		/// </summary>
		private void miFind_Click(object sender, System.EventArgs e)
		{
			SearchText searchT = new SearchText();
			FindText ftform;
			// retrieve blank search
			if (searchT.searchTerm == "") // show the text search box
			{
				ftform = new FindText();
				if (ftform.ShowDialog() != DialogResult.OK)
					return; // cancel if required
			}
			// sarch file
			int subIndex = searchT.FindSubtitle(Selected+1);

			// if found, move to it
			if (subIndex != -1)
			{
				this.Selected = subIndex;
				this.listViewEx1.Items[Selected].Selected = true;
				listViewEx1.Items[Selected].EnsureVisible();
				listViewEx1.Select();
			}
		
		}

		/// <summary>
		/// The Edit menu items reuse the context menu handlers with null arguments, and those
		/// handlers do not read their arguments.
		/// </summary>
		private void miEditText_Click(object sender, System.EventArgs e)
		{
			miEditCurrentSubtitle_Click(null,null);
		}

		private void miEditStartTime_Click(object sender, System.EventArgs e)
		{
			miEditSubtitleStartTime_Click(null,null);
		}

		private void miEditEndTime_Click(object sender, System.EventArgs e)
		{
			miEditSubtitleEndTime_Click(null,null);
		}

		#endregion

		/// <summary>
		/// bABrepeat_Click sets the ABrepeat state and returns to Playing on reset.
		/// </summary>
		internal enum PlayState  {Init, Playing, Paused, Stopped, PlayingBackwards, ABrepeat};
	}
}
