/*
 * Handles the preview window's menu items and editing controls. It loads a subtitle or SUP file to
 * synchronize with, changes display, outline, wrap, stretch and background-picture settings on the
 * shared mySettings object, and edits the subtitles shown in listViewEx1 while keeping mySubs in
 * step. Most look-related handlers change a setting, switch profiles off and call Invalidate so
 * the preview repaints. SUP files are read through the SUP singleton, either on a worker thread
 * with ReadSUPResult as callback or synchronously with RepositionSUP, and bAbort sets its Abort
 * flag. CheckSub colours rows whose text reads too fast or is too tall for the subtitle window.
 */
namespace SubtitleCreator
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.IO;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Windows.Forms;
  using ListViewEx;

  public partial class PreviewForm : Form
  {
    /// <summary>
    /// Picks the file to synchronize with. A name that does not end in "sup" takes the text path. A
    /// SUP file is read by the SUP singleton on a new thread.
    /// </summary>
    private void miOpenSUP_Click(object sender, EventArgs e)
    {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Title = "Load synchronized subtitle";
      dialog.Filter = "Subtitle files (*.sup, *.srt, *.sub)|*.sup;*.srt;*.sub";
      dialog.FilterIndex = 1;
      dialog.RestoreDirectory = true;
      dialog.ShowReadOnly = true;
      dialog.AddExtension = true;
      dialog.CheckFileExists = true;
      dialog.CheckPathExists = true;
      // Reopens the dialog on the last sync file when one is stored.
      if (mySettings.SUPSyncFile != null)
      {
        dialog.FileName = mySettings.SUPSyncFile;
      }
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        // Reset first, so choosing a SUP clears a flag left over from an earlier text load.
        mySettings.TextBasedSynchronization = false;
        // ToLower makes the test case-insensitive, so "a.SUP" counts as SUP. Any .srt or .sub file
        // goes to OpenTextSubtitleForSync instead.
        if (dialog.FileName.ToLower().EndsWith("sup") == false)
        {
          mySettings.TextBasedSynchronization = true;
          this.OpenTextSubtitleForSync(dialog.FileName);
        }
        else
        {
          // In wizard mode the SUP may still be in the middle of being extracted. The
          // Celltimes.txt file in the same folder is taken as the sign that extraction has
          // finished.
          if (this.bWizard.Visible)
          {
            // The backslash concatenation names Celltimes.txt in the same folder as the chosen
            // SUP.
            string myCellTimesFile = Path.GetDirectoryName(dialog.FileName) + @"\Celltimes.txt";
            if (!File.Exists(myCellTimesFile))
            {
              MessageBox.Show(this, "Waiting for PgcDemux to finish extracting the original SUP files (Abort stops waiting)", "Extracting SUP...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Keeps the UI responsive by pumping messages while polling every 500 ms until
            // Celltimes.txt appears beside the chosen file, or the Abort button is pressed.
            SUP.Instance.Abort = false;
            // Abort was cleared just above, so only a press during this wait ends it. bAbort is
            // shown so that press is possible.
            this.bAbort.Visible = this.bAbort.Enabled = true;
            while (File.Exists(myCellTimesFile) == false && !SUP.Instance.Abort)
            {
              Application.DoEvents();
              Thread.Sleep(500);
            }
            this.bAbort.Visible = this.bAbort.Enabled = false;
            // An abort during the wait returns before the sync file setting is changed or anything
            // is read.
            if (SUP.Instance.Abort)
              return;
          }
          SUP mySUP = SUP.Instance;
          // This is stored before the read starts, so the next open dialog starts at this file
          // even if the read fails.
          mySettings.SUPSyncFile = dialog.FileName;
          this.Cursor = Cursors.WaitCursor;
          this.bAbort.Visible = this.bAbort.Enabled = true;
          // SUP is a single shared instance, so the file name, progress bar and callback must all
          // be set before the thread starts.
          mySUP.Filename = mySettings.SUPSyncFile;
          mySUP.myProgressBar = this.IDProgressBar;
          mySUP.myCallback = new SUP.ReturnResultCallback(this.ReadSUPResult);
          // The handler returns without waiting for the read, so the window stays responsive while
          // the read runs.
          this.readSUPThread = new Thread(new ThreadStart(mySUP.ReadSUP));
          this.readSUPThread.Start();
        }
      }
    }

    /// <summary>
    /// Result callback for the threaded read. It restores the cursor and resets the progress bar;
    /// bAbort is disabled but stays visible. On success it offers SyncForm and updates times only
    /// on OK. miShowAdvSync is enabled after any successful read, whether or not the dialog was
    /// accepted.
    /// </summary>
    public void ReadSUPResult(bool myResult)
    {
      this.Cursor = Cursors.Default;
      this.bAbort.Enabled = false;
      this.IDProgressBar.Value = this.IDProgressBar.Minimum;
      // A read that failed or was aborted gives nothing to synchronize with.
      if (!myResult)
        return;
      SyncForm myForm = new SyncForm();
      if (myForm.ShowDialog() == DialogResult.OK)
      {
        this.UpdateSubtitleTimes();
      }
      this.miShowAdvSync.Enabled = true;
    }

    /// <summary>
    /// Checks the item at index ShowEverySUP after clearing all items. Values above 3 fall outside
    /// the four values miDisplayLine writes, so they are reset to 1. For example, a stored 7
    /// becomes 1, the "every 2nd line" choice. Item positions must follow the same 0 to 3 order.
    /// </summary>
    private void miDisplay_Popup(object sender, EventArgs e)
    {
      for (int i = 0; i < this.miDisplay.MenuItems.Count; i++)
      {
        this.miDisplay.MenuItems[i].Checked = false;
      }
      if (mySettings.ShowEverySUP > 3)
      {
        mySettings.ShowEverySUP = 1;
      }
      this.miDisplay.MenuItems[mySettings.ShowEverySUP].Checked = true;
    }

    /// <summary>
    /// Maps the clicked item's text to ShowEverySUP: 0 every line, 1 every 2nd, 2 every 5th, 3
    /// every 10th. Text that matches none of these leaves the setting unchanged.
    /// </summary>
    private void miDisplayLine(object sender, EventArgs e)
    {
      MenuItem item = (MenuItem) sender;
      string text = item.Text;
      if (text != null)
      {
        // IsInterned returns the interned instance or null. The == tests below compare string
        // values, so a null result simply matches nothing.
        text = string.IsInterned(text);
        if (text == "every line")
        {
          mySettings.ShowEverySUP = 0;
        }
        else if (text == "every 2nd line")
        {
          mySettings.ShowEverySUP = 1;
        }
        else if (text == "every 5th line")
        {
          mySettings.ShowEverySUP = 2;
        }
        else if (text == "every 10th line")
        {
          mySettings.ShowEverySUP = 3;
        }
      }
    }

    /// <summary>
    /// Reopens SyncForm. This item is enabled only after a successful read in ReadSUPResult.
    /// UpdateSubtitleTimes runs only when the dialog returns OK.
    /// </summary>
    private void miShowAdvSync_Click(object sender, EventArgs e)
    {
      SyncForm myForm = new SyncForm();
      if (myForm.ShowDialog() == DialogResult.OK)
      {
        this.UpdateSubtitleTimes();
      }
    }

    /// <summary>
    /// Shifts times through ShiftTimeForm and refreshes the list times only when the dialog returns
    /// OK.
    /// </summary>
    private void miShiftTime_Click(object sender, EventArgs e)
    {
      ShiftTimeForm myForm = new ShiftTimeForm();
      if (myForm.ShowDialog() == DialogResult.OK)
      {
        this.UpdateSubtitleTimes();
      }
    }

    /// <summary>
    /// Both dialogs write mySettings.fps. The first rate is kept in fromFps before the second
    /// dialog overwrites it, so the setting ends at the wanted rate. Dialog results are not
    /// checked, so the conversion uses whatever fps holds after each dialog.
    /// </summary>
    private void miConvertFrameRate_Click(object sender, EventArgs e)
    {
      // The dialog's first control is its question.
      dialogSubtitleFrameRate dialog = new dialogSubtitleFrameRate();
      dialog.Controls[0].Text = "Frame rate the subtitles were timed for:";
      dialog.ShowDialog();
      // This must be read between the two dialogs, because both write the same field.
      float fromFps = mySettings.fps;
      dialog = new dialogSubtitleFrameRate();
      dialog.Controls[0].Text = "Frame rate wanted:";
      dialog.ShowDialog();
      ConvertFrameRate(fromFps, mySettings.fps);
      this.UpdateSubtitleTimes();
    }

    // Every time scales by the ratio of the rates: 25 fps subtitles shown at 23.976 fps come
    // later by 25/23.976.
    public static void ConvertFrameRate(float fromFps, float toFps)
    {
      // The range runs from index 0 over the full count, so every subtitle is scaled, with an
      // offset of 0. Equal rates give a factor of 1 and leave times as they are.
      Subtitles.Instance.AdjustTime(0, Subtitles.Instance.GetNoOfSubtitles(), fromFps / toFps, 0);
    }

    /// <summary>
    /// outlineWidth doubles as the menu index: miOutline_Click stores the item's Index, so item n
    /// means width n.
    /// </summary>
    private void miOutline_Popup(object sender, EventArgs e)
    {
      for (int i = 0; i < this.miOutline.MenuItems.Count; i++)
      {
        this.miOutline.MenuItems[i].Checked = false;
      }
      this.miOutline.MenuItems[(int) mySettings.outlineWidth].Checked = true;
    }

    /// <summary>
    /// The item's position is stored as the width. Like the other look settings, a change here
    /// switches profiles off and resets selectedProfile to 0.
    /// </summary>
    private void miOutline_Click(object sender, EventArgs e)
    {
      MenuItem item = (MenuItem) sender;
      mySettings.outlineWidth = item.Index;
      mySettings.profilesActive = false;
      mySettings.selectedProfile = 0;
      base.Invalidate();
    }

    /// <summary>
    /// The menu check is toggled first and then copied to IsWrap, so the check mark and the setting
    /// always agree.
    /// </summary>
    private void miAutoWrap_Click(object sender, EventArgs e)
    {
      this.miAutoWrap.Checked = !this.miAutoWrap.Checked;
      mySettings.IsWrap = this.miAutoWrap.Checked;
      mySettings.profilesActive = false;
      mySettings.selectedProfile = 0;
      base.Invalidate();
    }

    private void miAbout_Click(object sender, EventArgs e)
    {
      AboutForm form = new AboutForm();
      form.ShowDialog();
    }

    /// <summary>
    /// Runs the usual load steps in order: subtitles, an optional second subtitle file, the
    /// reference, then the sync file. Each step runs whether or not the user cancelled the previous
    /// one.
    /// </summary>
    private void miExpressMode_Click(object sender, EventArgs e)
    {
      this.IDButtonBrowseSRT_Click(null, null);
      if (MessageBox.Show("Do you need to load a second subtitle file?", "Load second SRT or SUB?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        // AddSubtitles is turned on before the second browse and stays on afterwards.
        this.miAddSubtitles.Checked = true;
        mySettings.AddSubtitles = this.miAddSubtitles.Checked;
        this.IDButtonBrowseSRT_Click(null, null);
      }
      this.IDButtonBrowseRef_Click(sender, e);
      this.miOpenSUP_Click(sender, e);
    }

    /// <summary>
    /// Only sets the shared flag. The wait loop in miOpenSUP_Click checks it every 500 ms.
    /// </summary>
    private void bAbort_Click(object sender, EventArgs e)
    {
      SUP.Instance.Abort = true;
    }

    /// <summary>
    /// Hides this window while SUPPreviewForm is open. ShowDialog blocks until that form closes,
    /// and nothing here shows this window again.
    /// </summary>
    private void miManipulateSUP_Click(object sender, EventArgs e)
    {
      SUPPreviewForm form = new SUPPreviewForm();
      base.Hide();
      form.ShowDialog();
      form.Activate();
    }

    private void miManual_Click(object sender, EventArgs e)
    {
      this.OpenAcrobatDocument(@"\Documentation\SubtitleCreator user guide.pdf");
    }

    private void miAddingSubtitlesGuide_Click(object sender, EventArgs e)
    {
      this.OpenAcrobatDocument(@"\Documentation\Adding subtitles to a DVD.pdf");
    }

    /// <summary>
    /// Starts the program named in StartInfo with the PDF's path under the executable's folder.
    /// Backslashes are swapped for the platform separator. Any failure to start, such as the
    /// program not being found, shows the attempted path in an error box.
    /// </summary>
    private void OpenAcrobatDocument(string FileName)
    {
      Process myProcess = new Process();
      myProcess.StartInfo.FileName = "AcroRd32";
      // The path is quoted because the document names contain spaces.
      myProcess.StartInfo.Arguments = "\"" + Path.GetDirectoryName(Application.ExecutablePath) + FileName.Replace('\\', Path.DirectorySeparatorChar) + "\"";
      try
      {
        myProcess.Start();
      }
      catch
      {
        MessageBox.Show("Error reading manual: " + myProcess.StartInfo.Arguments, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
    }

    /// <summary>
    /// Mirrors myDVDInfo.IsPAL so that exactly one of the two items is checked.
    /// </summary>
    private void menuItemPAL_NTSC_Popup(object sender, EventArgs e)
    {
      if (myDVDInfo.IsPAL)
      {
        this.menuItemPAL.Checked = true;
        this.menuItemNTSC.Checked = false;
      }
      else
      {
        this.menuItemPAL.Checked = false;
        this.menuItemNTSC.Checked = true;
      }
    }

    /// <summary>
    /// The up-down value is copied as a float. Like other manual look changes, this switches
    /// profiles off and repaints.
    /// </summary>
    private void nupHorizontalScale_ValueChanged(object sender, EventArgs e)
    {
      mySettings.StretchInX = (float) this.nupHorizontalScale.Value;
      mySettings.selectedProfile = 0;
      mySettings.profilesActive = false;
      base.Invalidate();
    }

    /// <summary>
    /// Same as the horizontal handler, but for StretchInY.
    /// </summary>
    private void nupVerticalScale_ValueChanged(object sender, EventArgs e)
    {
      mySettings.StretchInY = (float) this.nupVerticalScale.Value;
      mySettings.selectedProfile = 0;
      mySettings.profilesActive = false;
      base.Invalidate();
    }

    /// <summary>
    /// Unchecks every item in miBgndPic, checks the clicked item, and sets the scale from whichever
    /// named item is now checked. These constants must match miBgndPic_Popup exactly, because the
    /// popup finds the item by float equality. Any other item gives a scale of 1. ReloadBackground
    /// is set before Invalidate.
    /// </summary>
    private void miBgndPicScale_Click(object sender, EventArgs e)
    {
      foreach (MenuItem mi in this.miBgndPic.MenuItems)
      {
        mi.Checked = false;
      }
      MenuItem item = (MenuItem) sender;
      item.Checked = true;
      if (this.mi185.Checked)
      {
        mySettings.bckgndPicScale = 0.5405405f;
      }
      else if (this.mi100.Checked)
      {
        mySettings.bckgndPicScale = 1f;
      }
      else if (this.mi133.Checked)
      {
        mySettings.bckgndPicScale = 0.75f;
      }
      else if (this.mi166.Checked)
      {
        mySettings.bckgndPicScale = 0.60240966f;
      }
      else if (this.mi178.Checked)
      {
        mySettings.bckgndPicScale = 0.5625f;
      }
      else if (this.mi221.Checked)
      {
        mySettings.bckgndPicScale = 0.4524887f;
      }
      else if (this.mi235.Checked)
      {
        mySettings.bckgndPicScale = 0.42918456f;
      }
      else if (this.mi276.Checked)
      {
        mySettings.bckgndPicScale = 0.36231884f;
      }
      else
      {
        mySettings.bckgndPicScale = 1f;
      }
      mySettings.ReloadBackground = true;
      base.Invalidate();
    }

    /// <summary>
    /// Only an item whose text is exactly "Anamorphic" (case-sensitive) sets IsAnamorphic. Every
    /// other item clears it and asks for the background to be reloaded.
    /// </summary>
    private void miBngd(object sender, EventArgs e)
    {
      MenuItem item = (MenuItem) sender;
      if (item.Text.Equals("Anamorphic"))
      {
        myDVDInfo.IsAnamorphic = true;
      }
      else
      {
        myDVDInfo.IsAnamorphic = false;
      }
      mySettings.ReloadBackground = true;
      base.Invalidate();
    }

    /// <summary>
    /// Rebuilds the check marks from the settings. It checks the scale item whose constant equals
    /// bckgndPicScale exactly, and mi276 for any value that matches none of the others. It then
    /// checks miAnamorphic or miLetterbox from myDVDInfo.
    /// </summary>
    private void miBgndPic_Popup(object sender, EventArgs e)
    {
      foreach (MenuItem mi in this.miBgndPic.MenuItems)
      {
        mi.Checked = false;
      }
      if (mySettings.bckgndPicScale == 1f)
      {
        this.mi100.Checked = true;
      }
      else if (mySettings.bckgndPicScale == 0.75f)
      {
        this.mi133.Checked = true;
      }
      else if (mySettings.bckgndPicScale == 0.60240966f)
      {
        this.mi166.Checked = true;
      }
      else if (mySettings.bckgndPicScale == 0.5405405f)
      {
        this.mi185.Checked = true;
      }
      else if (mySettings.bckgndPicScale == 0.5625f)
      {
        this.mi178.Checked = true;
      }
      else if (mySettings.bckgndPicScale == 0.4524887f)
      {
        this.mi221.Checked = true;
      }
      else if (mySettings.bckgndPicScale == 0.42918456f)
      {
        this.mi235.Checked = true;
      }
      else
      {
        this.mi276.Checked = true;
      }
      if (myDVDInfo.IsAnamorphic)
      {
        this.miAnamorphic.Checked = true;
      }
      else
      {
        this.miLetterbox.Checked = true;
      }
    }

    /// <summary>
    /// Reapplies the PAL/NTSC setting whenever the window is shown or hidden.
    /// </summary>
    private void PreviewForm_VisibleChanged(object sender, EventArgs e)
    {
      this.SetPAL_NTSC();
    }

    /// <summary>
    /// Numbers column 1 from 1 to n in list order, then selects, focuses and scrolls to row
    /// Selected. Callers must leave Selected as a valid row, as miDeleteSub_Click does by moving it
    /// up when the last row goes.
    /// </summary>
    private void UpdateLineNumbers()
    {
      int i = 0;
      // With only the errors shown, rows 1..n would not name their subtitles: the full list comes
      // back (as in miDeselectLines_Click), with the selected subtitle's row selected.
      if (this.miOnlyShowErrorSubs.Checked)
      {
        // Clamped to the last subtitle: with 10 subtitles left and SelectedSub at 10, row 9 is
        // selected.
        int row = Math.Min(this.SelectedSub, mySubs.GetNoOfSubtitles() - 1);
        this.DisplaySubtitles();
        this.Selected = row;
      }
      this.listViewEx1.BeginUpdate();
      foreach (ListViewItem item in this.listViewEx1.Items)
      {
        // CheckOneSubtitle reads this number back, minus 1, as the subtitle index, so the
        // numbering must follow mySubs order.
        item.SubItems[1].Text = (++i).ToString();
      }
      this.listViewEx1.EndUpdate();
      this.listViewEx1.Items[this.Selected].Selected = true;
      this.listViewEx1.Items[this.Selected].Focused = true;
      this.listViewEx1.Items[this.Selected].EnsureVisible();
      this.listViewEx1.Select();
    }

    /// <summary>
    /// Refuses to remove the only row. Otherwise it removes the subtitle from mySubs and the row
    /// from the list, then renumbers the rows.
    /// </summary>
    private void miDeleteSub_Click(object sender, EventArgs e)
    {
      if ((this.Selected >= 0) && (this.Selected <= mySubs.GetNoOfSubtitles()))
      {
        if (this.listViewEx1.Items.Count == 1)
        {
          MessageBox.Show("You are not allowed to delete the last line!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        else
        {
          // Idx keeps the row to remove, because Selected moves up first when the last row goes,
          // so the selection lands on the new last row.
          int Idx = this.Selected;
          if (this.Selected == (this.listViewEx1.Items.Count - 1))
          {
            this.Selected--;
          }
          mySubs.DeleteSubtitle(this.SelectedSub);
          this.listViewEx1.Items.RemoveAt(Idx);
          this.UpdateLineNumbers();
          // Marks unsaved edits. miSaveSRTas_Click clears the flag after a save.
          this.SubtitleTextHasChanged = true;
        }
      }
    }

    /// <summary>
    /// Inserts a new subtitle through miInsertSub_Click, which must leave the selection on the new
    /// row just below the original. If the text has a '|', the part before the first '|' stays in
    /// the original and the rest moves to the new subtitle. Time is divided by character share.
    /// Text without '|' still gets the inserted subtitle but no split.
    /// </summary>
    private void miSplitSub_Click(object sender, EventArgs e)
    {
      if ((this.Selected >= 0) && (this.Selected <= mySubs.GetNoOfSubtitles()))
      {
        int index;
        Subtitle sub = mySubs.GetSubtitle(this.SelectedSub);
        // The subtitle and its duration are read before the insert changes the selection.
        int duration = mySubs.GetDuration(this.SelectedSub);
        int loc = 0;
        this.miInsertSub_Click(sender, e);
        if ((loc = sub.Text.IndexOf("|", 0, sub.Text.Length)) >= 0)
        {
          Subtitle newSub = mySubs.GetSubtitle(this.SelectedSub);
          string wholeText = sub.Text;
          sub.Text = wholeText.Substring(0, loc);
          newSub.Text = wholeText.Substring(loc + 1, (wholeText.Length - loc) - 1);
          // Example: "Hello|World!" has 12 characters with 5 before the '|', giving 5/12. A 2400
          // ms subtitle then ends 1000 ms after its start.
          float fractionTimeDuration = ((float) sub.Text.Length) / Math.Max(1, wholeText.Length);
          newSub.EndTime = sub.EndTime;
          sub.EndTime = sub.StartTime.AddMilliseconds(fractionTimeDuration * duration);
          // The new subtitle starts 1 ms after the shortened one so they do not overlap, and keeps
          // the original end time.
          newSub.StartTime = sub.EndTime.AddMilliseconds(1.0);
          // Row Selected-1 is the original. Column 2 holds the start, 3 the end and 5 the text.
          this.listViewEx1.Items[index = this.Selected - 1].SubItems[3].Text = Time2String(sub.EndTime);
          this.listViewEx1.Items[index].SubItems[5].Text = sub.Text;
          this.listViewEx1.Items[this.Selected].SubItems[2].Text = Time2String(newSub.StartTime);
          this.listViewEx1.Items[this.Selected].SubItems[3].Text = Time2String(newSub.EndTime);
          this.listViewEx1.Items[this.Selected].SubItems[5].Text = newSub.Text;
          if (mySettings.CheckSubtitleLength || mySettings.CheckSubDuration)
          {
            this.CheckSub(this.Selected - 1);
            this.CheckSub(this.Selected);
          }
          base.Invalidate();
        }
      }
    }

    /// <summary>
    /// Defaults to the input SRT name. The changed flag is cleared only when the user confirms the
    /// save.
    /// </summary>
    private void miSaveSRTas_Click(object sender, EventArgs e)
    {
      SaveFileDialog dialog = new SaveFileDialog();
      dialog.Filter = "SubRip files (*.srt)|*.srt";
      dialog.FilterIndex = 1;
      dialog.RestoreDirectory = true;
      dialog.FileName = mySettings.InputSRTFile;
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        mySubs.SaveSubtitles(dialog.FileName);
        SubtitleTextHasChanged = false;
      }
    }

    /// <summary>
    /// Toggles the setting, mirrors it in the check mark and repaints.
    /// </summary>
    private void miShowActualOutput_Click(object sender, EventArgs e)
    {
      mySettings.ShowActualOutput = !mySettings.ShowActualOutput;
      this.miShowActualOutput.Checked = mySettings.ShowActualOutput;
      base.Invalidate();
    }

    /// <summary>
    /// Toggles CleanUp and its check mark, without repainting.
    /// </summary>
    private void miCleanup_Click(object sender, EventArgs e)
    {
      mySettings.CleanUp = !mySettings.CleanUp;
      this.miCleanup.Checked = mySettings.CleanUp;
    }

    /// <summary>
    /// An index outside the rows, such as the -1 that miCheckSubLength_Click passes, checks every
    /// row. Otherwise only that row is checked.
    /// </summary>
    public void CheckSub(int Index)
    {
      if ((Index < 0) || (Index >= this.listViewEx1.Items.Count))
      {
        foreach (ListViewItem lvi in this.listViewEx1.Items)
        {
          this.CheckOneSubtitle(lvi);
        }
      }
      else
      {
        this.CheckOneSubtitle(this.listViewEx1.Items[Index]);
      }
    }

    /// <summary>
    /// Strips formatting from the row text through subtitle 0, so mySubs must hold at least one
    /// subtitle. The length test runs last, so its colours win when both tests fail. A row passing
    /// every enabled test goes back to black on the window colour, and miGotoLongSub_Click relies
    /// on that colour.
    /// </summary>
    private void CheckOneSubtitle(ListViewItem lvi)
    {
      string s = mySubs.GetSubtitle(0).RemoveFormatting(lvi.SubItems[5].Text);
      bool isOK = true;
      if (mySettings.CheckSubDuration)
      {
        // Characters per second is length × 1000 / duration in ms. For example, 30 characters over
        // 2000 ms gives 15.
        float charPerSecond = (s.Length * 1000f) / mySubs.GetDuration(int.Parse(lvi.SubItems[1].Text) - 1);
        if (charPerSecond > mySettings.MaxCharPerSecond)
        {
          lvi.ForeColor = Color.Red;
          // With a limit of 15 and a speed of 18, the ratio is 1.2: red max(200, 244) = 244, green
          // 255, blue 255 − 51 = 204. Faster text goes deeper, with red floored at 200 and blue at
          // 0.
          lvi.BackColor = Color.FromArgb((int) Math.Round(Math.Max(200f, 255f - (((charPerSecond / mySettings.MaxCharPerSecond) - 1f) * 55f))), 255, (int) Math.Round(Math.Max(0f, 255f - (((charPerSecond / mySettings.MaxCharPerSecond) - 1f) * 255f))));
          isOK = false;
        }
      }
      if (mySettings.CheckSubtitleLength)
      {
        // The text's height when wrapped to the window width, over the window height; above 1 it
        // overflows. For example, 72 px in a 60 px window gives 1.2, which is red 204, green 244,
        // blue 255.
        float heightRatio = this.g.MeasureString(s, mySettings.drawFont, mySettings.subtitleWindow.Width).Height / mySettings.subtitleWindow.Height;
        if (heightRatio > 1f)
        {
          lvi.ForeColor = Color.Red;
          // Blue is always 0xff here, and miCheckSubLength_Click uses that to find length-flagged
          // rows.
          lvi.BackColor = Color.FromArgb((int) Math.Round(Math.Max(0f, 255f - ((heightRatio - 1f) * 255f))), (int) Math.Round(Math.Max(200f, 255f - ((heightRatio - 1f) * 55f))), 0xff);
          isOK = false;
        }
      }
      if (isOK)
      {
        lvi.ForeColor = Color.Black;
        lvi.BackColor = SystemColors.Window;
      }
    }

    /// <summary>
    /// Turning the check on rechecks every row. Turning it off resets only rows whose background
    /// blue is 0xff, the length colour. miGotoLongSub stays enabled while either check is on.
    /// </summary>
    private void miCheckSubLength_Click(object sender, EventArgs e)
    {
      mySettings.CheckSubtitleLength = !mySettings.CheckSubtitleLength;
      this.miCheckSubLength.Checked = mySettings.CheckSubtitleLength;
      if (mySettings.CheckSubtitleLength)
      {
        this.CheckSub(-1);
      }
      else
      {
        foreach (ListViewItem lvi in this.listViewEx1.Items)
        {
          if (lvi.BackColor.B == 0xff)
          {
            lvi.ForeColor = Color.Black;
            lvi.BackColor = SystemColors.Window;
          }
        }
      }
      if (mySettings.CheckSubDuration || mySettings.CheckSubtitleLength)
      {
        this.miGotoLongSub.Enabled = true;
      }
      else
      {
        this.miGotoLongSub.Enabled = false;
      }
    }

    /// <summary>
    /// Any answer other than No proceeds. Each chosen file is read in turn on this thread through
    /// the shared SUP instance, so each file replaces the previous one's state. SUPSyncFile is left
    /// at the last file.
    /// </summary>
    private void miAutoAdjustSUPpos_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show("Do you wish to reposition an original subtitle file (SUP) to the currently selected subtitle area" + Environment.NewLine + "(this will take some time)?", "Reposition original SUP subtitles?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No)
      {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = "SUbtitle Packets files (*.sup)|*.sup";
        dialog.RestoreDirectory = true;
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        dialog.Multiselect = true;
        dialog.Title = "Select all SUP files you wish to reposition";
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          foreach (string name in dialog.FileNames)
          {
            SUP mySUP = SUP.Instance;
            mySettings.SUPSyncFile = name;
            this.Cursor = Cursors.WaitCursor;
            this.bAbort.Visible = this.bAbort.Enabled = true;
            // The read runs synchronously here and hands its result to RepositionSUP, so a file
            // that could not be read is not written back.
            mySUP.myCallback = new SUP.ReturnResultCallback(this.RepositionSUP);
            mySUP.Filename = mySettings.SUPSyncFile;
            mySUP.myProgressBar = this.IDProgressBar;
            // 0 is the "every line" value from miDisplayLine. It stays set after the loop.
            mySettings.ShowEverySUP = 0;
            mySUP.ReadSUP();
          }
        }
      }
    }

    /// <summary>
    /// Finds the lowest bitmap bottom among the first 50 subtitles at most, shifts all subtitles so
    /// that edge meets the bottom of subtitleWindow, and saves over the same file. For example, a
    /// lowest bottom of 520 with window Y 400 and height 150 shifts by +30. With no subtitles the
    /// file is saved unshifted. The cursor, bAbort and progress bar are reset in every case.
    /// </summary>
    public void RepositionSUP(bool myResult)
    {
      SUP mySUP = SUP.Instance;
      if (myResult)
      {
        if (mySUP.GetNoOfSubtitles() > 0)
        {
          int LowestPos = 0;
          for (int i = 0; i < Math.Min(50, mySUP.GetNoOfSubtitles()); i++)
          {
            Rectangle r = mySUP.GetBitmapPosition(i);
            if (LowestPos < (r.Y + r.Height))
            {
              LowestPos = r.Y + r.Height;
            }
          }
          int difference = (mySettings.subtitleWindow.Y + mySettings.subtitleWindow.Height) - LowestPos;
          mySUP.ShiftSubtitles(difference);
        }
        mySUP.SaveSubtitles(mySUP.Filename);
      }
      this.Cursor = Cursors.Default;
      this.bAbort.Visible = this.bAbort.Enabled = false;
      this.IDProgressBar.Value = this.IDProgressBar.Minimum;
    }

    /// <summary>
    /// Copies the box text into the subtitle and its row, rechecks the row and marks it included.
    /// While InsideCommandSequence reports the caret position as inside a sequence, nothing is
    /// copied; the next change outside one copies the whole text.
    /// </summary>
    private void textBoxSubtitle_TextChanged(object sender, EventArgs e)
    {
      TextBox t = (TextBox) sender;
      Subtitle s = mySubs.GetSubtitle(this.SelectedSub);
      if (!s.InsideCommandSequence(t.Text, t.SelectionStart))
      {
        s.Text = t.Text;
        mySubs.SetSubtitle(this.SelectedSub, s);
        this.listViewEx1.Items[this.Selected].SubItems[5].Text = s.Text;
        this.listViewEx1.Items[this.Selected].Checked = true;
        if (mySettings.CheckSubtitleLength || mySettings.CheckSubDuration)
        {
          this.CheckSub(this.Selected);
        }
        this.listViewEx1.Items[this.Selected].Checked = true;
        this.listViewEx1.Items[this.Selected].Selected = true;
        base.Invalidate();
      }
    }

    /// <summary>
    /// Shared by the select and deselect items: text starting with "Select" checks all rows, and
    /// anything else unchecks them. Each subtitle's Include is set to match.
    /// </summary>
    private void miSelectAll_Click(object sender, EventArgs e)
    {
      bool state = false;
      MenuItem mi = (MenuItem) sender;
      if (mi.Text.StartsWith("Select"))
      {
        state = true;
      }
      this.listViewEx1.BeginUpdate();
      foreach (ListViewItem item in this.listViewEx1.Items)
      {
        item.Checked = state;
      }
      this.listViewEx1.EndUpdate();
      for (int i = 0; i < mySubs.GetNoOfSubtitles(); i++)
      {
        mySubs.GetSubtitle(i).Include = state;
      }
    }

    /// <summary>
    /// Joins the lines by turning every '|' into a space. The length stays the same, so characters
    /// per second is unchanged and only the length check is rerun.
    /// </summary>
    private void miRemoveLineBreak_Click(object sender, EventArgs e)
    {
      if ((this.Selected >= 0) && (this.Selected <= mySubs.GetNoOfSubtitles()))
      {
        Subtitle sub = mySubs.GetSubtitle(this.SelectedSub);
        sub.Text = sub.Text.Replace("|", " ");
        mySubs.SetSubtitle(this.SelectedSub, sub);
        this.listViewEx1.Items[this.Selected].SubItems[5].Text = sub.Text;
        if (mySettings.CheckSubtitleLength)
        {
          this.CheckSub(this.Selected);
        }
        base.Invalidate();
      }
    }

    /// <summary>
    /// Edits a time in place with one character selected, skipping the separators at positions 2, 5
    /// and 8. The text is validated before the key is applied; if it fails to parse, the last edit
    /// is undone and the key is dropped. Up and Down step by 100 ms, so 00:00:01,950 goes to
    /// 00:00:02,050. A digit overwrites the selected character, which stays selected. Return passes
    /// through, and every other key is swallowed.
    /// </summary>
    private void textBoxShow_KeyDown(object sender, KeyEventArgs e)
    {
      this.SubtitleTextHasChanged = true;
      TextBox textBox = (TextBox) sender;
      string[] timeParts = textBox.Text.Split(new char[] { ':', ',' });
      DateTime t;
      try
      {
        // Fewer than four parts, a non-number, or an out-of-range value throws, and the catch
        // handles it. Only the time of day is used.
        t = new DateTime(1970, 2, 28, int.Parse(timeParts[0]), int.Parse(timeParts[1]), int.Parse(timeParts[2]), int.Parse(timeParts[3]));
      }
      catch
      {
        textBox.Undo();
        e.Handled = true;
        return;
      }
      switch (e.KeyCode)
      {
        case Keys.Left:
          if (textBox.SelectionStart > 0)
          {
            textBox.SelectionStart--;
            if (((textBox.SelectionStart == 2) || (textBox.SelectionStart == 5)) || (textBox.SelectionStart == 8))
            {
              textBox.SelectionStart--;
            }
          }
          textBox.SelectionLength = 1;
          e.Handled = true;
          break;

        case Keys.Up:
          t = t.AddMilliseconds(100.0);
          textBox.Text = Time2String(t);
          // Position 9 is the first millisecond digit, the one the 100 ms step changes.
          textBox.SelectionStart = 9;
          textBox.SelectionLength = 1;
          e.Handled = true;
          break;

        case Keys.Down:
          t = t.AddMilliseconds(-100.0);
          textBox.Text = Time2String(t);
          textBox.SelectionStart = 9;
          textBox.SelectionLength = 1;
          e.Handled = true;
          break;

        case Keys.Right:
          if (textBox.SelectionStart < (textBox.Text.Length - 1))
          {
            textBox.SelectionStart++;
            if (((textBox.SelectionStart == 2) || (textBox.SelectionStart == 5)) || (textBox.SelectionStart == 8))
            {
              textBox.SelectionStart++;
            }
          }
          textBox.SelectionLength = 1;
          e.Handled = true;
          break;

        default:
          if ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9))
          {
            // For D0 to D9, KeyValue is the character code of the digit.
            textBox.SelectedText = string.Format("{0}", (char) e.KeyValue);
            textBox.SelectionStart--;
            textBox.SelectionLength = 1;
            e.Handled = true;
          }
          if (e.KeyCode != Keys.Return)
          {
            e.Handled = true;
          }
          break;
      }
    }

    /// <summary>
    /// A click that lands on a separator at 2, 5 or 8 moves back one character, so a single digit
    /// is always selected.
    /// </summary>
    private void textBoxShow_MouseDown(object sender, MouseEventArgs e)
    {
      TextBox textBox = (TextBox) sender;
      if (((textBox.SelectionStart == 2) || (textBox.SelectionStart == 5)) || (textBox.SelectionStart == 8))
      {
        if (textBox.SelectionStart > 0)
        {
          textBox.SelectionStart--;
        }
        else
        {
          textBox.SelectionStart++;
        }
      }
      textBox.SelectionLength = 1;
    }

    /// <summary>
    /// Selects the next row whose background is not the window colour, searching after the current
    /// row and then wrapping from the top. The current row itself is skipped, and nothing changes
    /// if no row is flagged. For example, with rows 2 and 8 flagged and row 7 selected, row 8 is
    /// chosen; the next call wraps to row 2.
    /// </summary>
    private void miGotoLongSub_Click(object sender, EventArgs e)
    {
      if (this.listViewEx1.Items.Count > 0)
      {
        int FailedItem = -1;
        for (int i = this.Selected + 1; i < this.listViewEx1.Items.Count; i++)
        {
          if (this.listViewEx1.Items[i].BackColor != SystemColors.Window)
          {
            FailedItem = i;
            break;
          }
        }
        if (FailedItem == -1)
        {
          for (int i = 0; i < this.Selected; i++)
          {
            if (this.listViewEx1.Items[i].BackColor != SystemColors.Window)
            {
              FailedItem = i;
              break;
            }
          }
        }
        if (FailedItem != -1)
        {
          this.Selected = FailedItem;
          this.listViewEx1.Items[this.Selected].Selected = true;
          this.listViewEx1.Items[this.Selected].Focused = true;
          this.listViewEx1.Items[this.Selected].EnsureVisible();
          this.listViewEx1.Select();
        }
      }
    }
  }
}
