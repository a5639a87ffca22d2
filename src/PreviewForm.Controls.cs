/*
 * The partial PreviewForm's event handlers link the form's controls to the shared settings object
 * (mySettings), the subtitle collection (mySubs) and the DVD player. The position, width and
 * line-count spinners either edit the selected subtitle, when IsEditingCurrent is set, or move the
 * common subtitle window. Mouse down, move and up drive those same spinners, so a drag goes
 * through the spinners' change handlers. The formatting buttons rewrite the tags in the selected
 * row's text and store the result both in mySubs and in the list row. File menu items open, create
 * and convert subtitle files and read the IFO, and most handlers end with Invalidate so the
 * preview repaints from the new state.
 */
#region Using directives

using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DShowNET;
using DShowNET.Dvd;
using SubtitleCreator;

#endregion

namespace SubtitleCreator
{
	/// <summary>
	/// PreviewForm's handlers of its controls (the subtitle window's position, the colours, the
	/// mouse, the lists) and of its file and formatting menu items.
	/// </summary>
	public partial class PreviewForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Works only while playback is paused; in any other play state the click does nothing. It
		/// seeks the DVD to just before the selected subtitle's start and then resumes playing
		/// through the play handler.
		/// </summary>
		private void jump2Subtitle_Click(object sender, System.EventArgs e)
		{
			if (playState == PlayState.Paused)
			{
				DateTime dt = mySubs.GetSubtitle(SelectedSub).StartTime;
				// A subtitle in the first two seconds plays from the title's start.
				dt = dt.AddSeconds(-Math.Min(2, dt.TimeOfDay.TotalSeconds));
				// The time code takes whole hours, minutes and seconds, and frames is 0, so the
				// fraction of a second is dropped. Example: a start of 00:01:05.700 minus 2 s
				// gives 00:01:03.700, which is sent as 0 h, 1 min, 3 s, frame 0.
				DvdTimeCode dtc;
				dtc.bHours   = (byte)dt.Hour;
				dtc.bMinutes = (byte)dt.Minute;
				dtc.bSeconds = (byte)dt.Second;
				dtc.bFrames  = 0;

				// Flush drops queued player commands so the jump takes effect at once. The play
				// handler is then called with null arguments to resume playback.
				dvdCtrl.PlayAtTime(ref dtc, DvdCmdFlags.Flush, null);
				
				menuPbackPlay_Click(null, null);
			}
		}
		
		private void bFont_Click(object sender, System.EventArgs e)
		{
			FontDialog myFontDialog = new FontDialog();
			myFontDialog.Font = mySettings.drawFont;
			myFontDialog.ShowEffects = false;
			myFontDialog.AllowScriptChange = false;
			if ( myFontDialog.ShowDialog() == DialogResult.OK)
			{
				// The font is a setting for the whole window, so while a single subtitle is being
				// edited the chosen font is not applied.
				if (IsEditingCurrent) return;

				// mySettings owns the font, so the old one is disposed before it is replaced.
				mySettings.drawFont.Dispose();
				// The size is rounded to whole points, so 17.6 becomes 18; the style comes from
				// the dialog, where ShowEffects is off.
				mySettings.drawFont = new Font(myFontDialog.Font.Name, (int)Math.Round(myFontDialog.Font.Size), myFontDialog.Font.Style);
				// Window height is (lines × font height + 10) × lineHeight. Example: 2 lines, font
				// height 20 and lineHeight 1.2 give (40 + 10) × 1.2 = 60.
				mySettings.subtitleWindow.Height = (int)Math.Round((mySettings.maxLinesPerSubtitle * mySettings.drawFont.GetHeight()+10)* mySettings.lineHeight);
				// The vertical limit is reduced so the taller window still ends inside the video
				// frame.
				nupVerticalPos.Maximum = myDVDInfo.VideoSizeY - mySettings.subtitleWindow.Height;
				// A manual change means the settings no longer match a profile, so profile use is
				// switched off and the selection reset to 0.
				mySettings.profilesActive = false;
				mySettings.selectedProfile = 0;
				if (mySettings.CheckSubtitleLength) CheckSub(-1);
				Invalidate();
			}
		}
		
		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The position spinners, the width spinner and the line spinner share one pattern. In
		/// edit-current mode they write all four spinner values into the selected subtitle.
		/// Otherwise they change the common subtitleWindow.
		/// </summary>
		private void nupHorizontalPos_ValueChanged(object sender, System.EventArgs e)
		{
			// ReadProfiles clears IsInitialized while it loads spinner values, so this handler
			// neither writes those values back nor resets the profile.
			if (!IsInitialized) return;

			if (IsEditingCurrent)
			{
				// All four spinners are copied, not only this one, so whichever spinner fires, the
				// subtitle holds the full current set; it is stored back with SetSubtitle.
				Subtitle sub = mySubs.GetSubtitle(SelectedSub);
				sub.x = (int)nupHorizontalPos.Value;
				sub.y = (int)nupVerticalPos.Value;
				sub.width  = (int)nupWidth.Value;
				sub.lines = (int)nupSetLines.Value;                
				mySubs.SetSubtitle(SelectedSub, sub);
				// During a drag, MouseMove repaints once after changing the spinners, so
				// repainting here is skipped.
				if (!IsDrag) Invalidate();
			}
			else
			{
				mySettings.profilesActive = false;
				mySettings.selectedProfile = 0;
				// The limit keeps the window's right edge inside the video. Example: video width
				// 720 and window width 600 give a maximum X of 120.
				nupHorizontalPos.Maximum = myDVDInfo.VideoSizeX - mySettings.subtitleWindow.Width;

				mySettings.subtitleWindow.X = (int)nupHorizontalPos.Value;
				if (!IsDrag) Invalidate();
			}
		}
		
		private void nupVerticalPos_ValueChanged(object sender, System.EventArgs e)
		{
			if (!IsInitialized) return;

			if (IsEditingCurrent)
			{
				Subtitle sub = mySubs.GetSubtitle(SelectedSub);
				sub.x = (int)nupHorizontalPos.Value;
				sub.y = (int)nupVerticalPos.Value;
				sub.width  = (int)nupWidth.Value;
				sub.lines = (int)nupSetLines.Value;
				mySubs.SetSubtitle(SelectedSub, sub);
				if (!IsDrag) Invalidate();
			}
			else
			{
				mySettings.profilesActive = false;
				mySettings.selectedProfile = 0;
				// Same rule vertically: with a video height of 576 and a window height of 60, the
				// top can be at most 516.
				nupVerticalPos.Maximum = myDVDInfo.VideoSizeY - mySettings.subtitleWindow.Height;
				
				mySettings.subtitleWindow.Y = (int)nupVerticalPos.Value;
				if (!IsDrag) Invalidate();
			}
		}
		
		private void nupWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (!IsInitialized) return;

			if (IsEditingCurrent)
			{
				Subtitle sub = mySubs.GetSubtitle(SelectedSub);
				sub.x = (int)nupHorizontalPos.Value;
				sub.y = (int)nupVerticalPos.Value;
				sub.width  = (int)nupWidth.Value;
				sub.lines = (int)nupSetLines.Value;
				mySubs.SetSubtitle(SelectedSub, sub);
				if (!IsDrag) Invalidate();
			}
			else
			{
				mySettings.profilesActive = false;
				mySettings.selectedProfile = 0;
                // Window width is kept between 40 and the full video width.
                nupWidth.Minimum = 40;
				nupWidth.Maximum = myDVDInfo.VideoSizeX;

				mySettings.subtitleWindow.Width = (int)nupWidth.Value;
				// If the wider window would pass the right edge, the X spinner is moved left
				// instead. Its own handler then stores X and repaints, which is why no Invalidate
				// follows here. Example: width 600 at X 200 in a 720-wide video sets X to 120.
				if (mySettings.subtitleWindow.Width + mySettings.subtitleWindow.X > myDVDInfo.VideoSizeX)
				{
					nupHorizontalPos.Value = myDVDInfo.VideoSizeX - mySettings.subtitleWindow.Width;
				}
				else
					if (!IsDrag) Invalidate();
			}
		}
		
		/// <summary>
		/// Shared handler for the PAL and NTSC menu items. It acts like a radio pair: both are
		/// unchecked and then the clicked one is checked. The item's text decides the standard.
		/// </summary>
		private void SelectPAL_NTSC_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!IsInitialized) return;
			menuItemPAL.Checked = false;
			menuItemNTSC.Checked = false;
			MenuItem clickedItem = ((MenuItem)sender);
			clickedItem.Checked = true;

			switch(clickedItem.Text)
			{
				case "PAL":
					myDVDInfo.IsPAL = true;
					break;
				case "NTSC":
					myDVDInfo.IsPAL = false;
					break;
			}
			SetPAL_NTSC();
		}

		/// <summary>
		/// Applies myDVDInfo.IsPAL. It sets the matching video size, limits the vertical spinner to
		/// it, places the list and the options panel below the video, and swaps the bundled
		/// background picture for the other standard.
		/// </summary>
		private void SetPAL_NTSC()
		{
			if (myDVDInfo.IsPAL)
			{
				myDVDInfo.SetPAL();
				nupVerticalPos.Maximum = myDVDInfo.VideoSizeY - mySettings.subtitleWindow.Height;
				// Lowering Maximum can lower the spinner's value, and NumericUpDown throws if
				// Value is set above Maximum, so the stored Y is clamped first.
				nupVerticalPos.Value = Math.Min(nupVerticalPos.Maximum, mySettings.subtitleWindow.Y);
				
				listViewEx1.Location = new Point(listViewEx1.Location.X, myDVDInfo.VideoSizeY+8);
				listViewEx1.Size = new Size(listViewEx1.Size.Width, ClientSize.Height - listViewEx1.Location.Y - 4);
				pSubOptions.Location = new Point(pSubOptions.Location.X, myDVDInfo.VideoSizeY);

				// Only the bundled NTSC picture in the Data folder next to the executable is
				// swapped; a background chosen by the user is kept.
				if (Path.GetFileName(mySettings.backgndFile).EndsWith("NTSC720x480.JPG"))
				{
					mySettings.backgndFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data", "Pal720x576.JPG");
					CreateBitmapFromFile(g, mySettings.backgndFile);
				}
			}
			else
			{
				myDVDInfo.SetNTSC();
				nupVerticalPos.Maximum = myDVDInfo.VideoSizeY - mySettings.subtitleWindow.Height;
				nupVerticalPos.Value = Math.Min(nupVerticalPos.Maximum, mySettings.subtitleWindow.Y);

				listViewEx1.Location = new Point(listViewEx1.Location.X, myDVDInfo.VideoSizeY+8);
				listViewEx1.Size = new Size(listViewEx1.Size.Width, ClientSize.Height - listViewEx1.Location.Y - 4);
                // In NTSC mode the options panel sits 4 pixels lower than in PAL mode.
                pSubOptions.Location = new Point(pSubOptions.Location.X, myDVDInfo.VideoSizeY + 4);

				if (Path.GetFileName(mySettings.backgndFile).EndsWith("Pal720x576.JPG"))
				{
					mySettings.backgndFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data", "NTSC720x480.JPG");
					CreateBitmapFromFile(g, mySettings.backgndFile);
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Lets the user pick any image as the preview background and then offers the scale dialog.
		/// </summary>
		private void buttonBackgroundPicture_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog myOpenFileDialog = new OpenFileDialog();
			
			myOpenFileDialog.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.TIF)|*.BMP;*.JPG;*.GIF;*.TIF|All files (*.*)|*.*";
			myOpenFileDialog.FilterIndex = 1 ;
			myOpenFileDialog.RestoreDirectory = true ;
			myOpenFileDialog.ShowReadOnly = true;
			myOpenFileDialog.AddExtension = true;
			myOpenFileDialog.CheckFileExists = true;
			myOpenFileDialog.CheckPathExists = true;
			myOpenFileDialog.Title = "Open the background image that you wish to use";
			
			if (myOpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				mySettings.backgndFile = myOpenFileDialog.FileName;
				// The picture is loaded and shown before the scale dialog opens, so the user sees
				// it while choosing a scale.
				CreateBitmapFromFile(g, mySettings.backgndFile);
				Invalidate();

				BgndPicScale bgndPicScale = new BgndPicScale();
				// The scale dialog may change mySettings.bckgndPicScale. The old value is kept so
				// that a second repaint happens only when OK was pressed and the scale actually
				// changed.
				float currentScale = mySettings.bckgndPicScale;
				if ((bgndPicScale.ShowDialog() == DialogResult.OK) && (mySettings.bckgndPicScale != currentScale)) Invalidate();
			}
		}

		/// <summary>
		/// Copies the profile at the given index of mySettings.Profiles into the settings, then
		/// into the menu checks and spinners, and repaints.
		/// </summary>
		private void ReadProfiles(int selectedProfile)
		{
			Profile p = (Profile)mySettings.Profiles[selectedProfile];
			mySettings.outlineWidth = p.Outline;
			mySettings.drawFont.Dispose();
			// FontStyle is compared as text: "Bold" and "Italic" map to those styles, and any
			// other value gives Regular.
			if (p.FontStyle.Equals("Bold"))
			{
				mySettings.drawFont = new Font(p.FontName, p.FontSize, FontStyle.Bold);
			}
			else if (p.FontStyle.Equals("Italic"))
			{
				mySettings.drawFont = new Font(p.FontName, p.FontSize, FontStyle.Italic);
			}
			else
				mySettings.drawFont = new Font(p.FontName, p.FontSize, FontStyle.Regular);

			mySettings.lineHeight = p.LineHeight;
			mySettings.maxLinesPerSubtitle = p.maxLinesPerSubtitle;
			
			mySettings.subtitleWindow.X = p.DistanceToLeftBorder;
			mySettings.subtitleWindow.Width = p.Width;
			mySettings.subtitleWindow.Y = p.DistanceToTopBorder;
			// Height follows from the profile's lines, font and line height, using the same
			// formula as the font and line handlers.
			mySettings.subtitleWindow.Height = (int)Math.Round((mySettings.maxLinesPerSubtitle * mySettings.drawFont.GetHeight()+10) * mySettings.lineHeight);

			mySettings.StretchInX = p.StretchInX;
			mySettings.StretchInY = p.StretchInY;
			mySettings.IsWrap = p.IsWrap;
			mySettings.IsVerticalFont = p.IsVerticalFont;
			mySettings.VerticalAlignment = p.VerticalAlignment;
			// Vertical writing turns off the subtitle length and duration checks and hides their
			// menu items. Horizontal writing shows the items again but does not re-enable the
			// checks.
			if (mySettings.IsVerticalFont)
			{
				mySettings.CheckSubDuration = mySettings.CheckSubtitleLength = false;
				miCheckSubLength.Checked = miCheckSubDuration.Checked = false;
				miCheckSubLength.Visible = miCheckSubDuration.Visible = false;
				miWritingTopDown.Checked = true;
			}
			else
			{
				miCheckSubLength.Visible = miCheckSubDuration.Visible = true;
				miWritingTopDown.Checked = false;
			}
			// With IsInitialized false, the spinner changes below do not reach their handlers.
			// Otherwise those handlers would clear profilesActive and selectedProfile, or write
			// values into a subtitle.
			IsInitialized = false;
			// Here the horizontal limit is a fixed 700, not derived from the window width as the
			// position handler does.
			nupHorizontalPos.Maximum  = 700;
			nupHorizontalPos.Value    = mySettings.subtitleWindow.X;
			nupVerticalPos.Maximum    = myDVDInfo.VideoSizeY;
			// The profile's Y is clamped because setting Value above Maximum throws.
			nupVerticalPos.Value      = Math.Min(nupVerticalPos.Maximum, mySettings.subtitleWindow.Y);
			nupWidth.Maximum          = myDVDInfo.VideoSizeX;
			nupWidth.Value            = mySettings.subtitleWindow.Width;
			nupHorizontalScale.Value  = (decimal)p.StretchInX;
			nupVerticalScale.Value    = (decimal)p.StretchInY;
			nupLineHeight.Value       = (decimal)p.LineHeight;				
			nupSetLines.Value         = p.maxLinesPerSubtitle;
			IsInitialized  = true;
			Invalidate();
		}

		
		/// <summary>
		/// Clears the form's entry in the settings; PreviewForm_Closing then runs as for any close.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			mySettings.myPreviewForm = null;
			Close();		
		}
		
		private void nupSetLines_ValueChanged(object sender, System.EventArgs e)
		{
			if (!IsInitialized) return;

			if (IsEditingCurrent)
			{
				Subtitle sub = mySubs.GetSubtitle(SelectedSub);
				sub.x = (int)nupHorizontalPos.Value;
				sub.y = (int)nupVerticalPos.Value;
				sub.width  = (int)nupWidth.Value;
				sub.lines = (int)nupSetLines.Value;
				mySubs.SetSubtitle(SelectedSub, sub);
				if (!IsDrag) Invalidate();
			}
			else
			{
				// Outside edit-current mode the line count changes the window height. If the
				// window would then pass the bottom of the video, it is moved up. Example: video
				// height 576, Y 500 and new height 110 give Y 466.
				mySettings.maxLinesPerSubtitle = (int)nupSetLines.Value;
				mySettings.subtitleWindow.Height = (int)Math.Round((mySettings.maxLinesPerSubtitle * mySettings.drawFont.GetHeight()+10) * mySettings.lineHeight);
				if (mySettings.subtitleWindow.Height + mySettings.subtitleWindow.Y > myDVDInfo.VideoSizeY)
				{
					mySettings.subtitleWindow.Y = myDVDInfo.VideoSizeY - mySettings.subtitleWindow.Height;
				}
				mySettings.profilesActive = false;
				mySettings.selectedProfile = 0;
				if (!IsDrag) Invalidate();
			}
		}
		
		/// <summary>
		/// Removes any left or right alignment tags from the selected subtitle, then tags every
		/// line for the clicked side.
		/// </summary>
		private void bAlign_Click(object sender, System.EventArgs e)
		{
			SubtitleTextHasChanged = true;
			Button clickedButton = ((Button)sender);	
			Subtitle sub = Subtitles.Instance.GetSubtitle(SelectedSub);
			// The text is taken from column 5 of the selected list row, which shows the subtitle
			// text.
			sub.Text = listViewEx1.Items[Selected].SubItems[5].Text;
			// Tags are removed only when the text begins with "<a ". Both single- and double-space
			// forms are removed everywhere in the text.
			if (sub.Text.StartsWith("<a "))
			{
				sub.Text = sub.Text.Replace("<a left/>", "");
				sub.Text = sub.Text.Replace("<a  left/>", "");
				sub.Text = sub.Text.Replace("<a right/>", "");
				sub.Text = sub.Text.Replace("<a  right/>", "");
				sub.Text = sub.Text.Trim();
			}
			// The tag goes before the text and after every "|", which separates lines. Example:
			// "Hi|there" becomes "<a left/>Hi|<a left/>there". A button with any other name leaves
			// the text with the tags removed.
			switch(clickedButton.Name)
			{
				case "bAlignLeft": 
					sub.Text = "<a left/>" + sub.Text;
					sub.Text = sub.Text.Replace("|", "|<a left/>");
					break;

				case "bAlignRight":
					sub.Text = "<a right/>" + sub.Text;
					sub.Text = sub.Text.Replace("|", "|<a right/>");
					break;
			}

			// The subtitle and the row are updated together, the row is reselected, and focus goes
			// back to the list.
			mySubs.SetSubtitle(SelectedSub, sub);
			listViewEx1.Items[Selected].SubItems[5].Text = sub.Text;
			listViewEx1.Items[Selected].Selected = true;
			listViewEx1.Select();

			Invalidate();
		}
		
		/// <summary>
		/// Toggles a style for the whole selected subtitle. If the open tag appears anywhere, every
		/// open and close tag of that kind is removed; otherwise the whole text is wrapped.
		/// Example: "Hi" becomes "&lt;b&gt;Hi&lt;/b&gt;", and "&lt;b&gt;Hi&lt;/b&gt;
		/// &lt;b&gt;x&lt;/b&gt;" becomes "Hi x". Any button other than bBold or bItalic toggles
		/// underline.
		/// </summary>
		private void bFormatStyle_Click(object sender, System.EventArgs e)
		{
			SubtitleTextHasChanged = true;
			Button clickedButton = ((Button)sender);	
			Subtitle sub = Subtitles.Instance.GetSubtitle(SelectedSub);
			sub.Text = listViewEx1.Items[Selected].SubItems[5].Text;
			#region bBold - type tags && italic - type tags
			if (clickedButton.Name.Equals("bBold"))
			{
				if (sub.Text.IndexOf("<b>", 0, sub.Text.Length) >= 0)
				{
					sub.Text = sub.Text.Replace("<b>", "");
					sub.Text = sub.Text.Replace("</b>", "");
				}
				else
				{
					sub.Text = "<b>" + sub.Text + "</b>";
				}
			}
			else if (clickedButton.Name.Equals("bItalic"))
			{
				if (sub.Text.IndexOf("<i>", 0, sub.Text.Length) >= 0)
				{
					sub.Text = sub.Text.Replace("<i>", "");
					sub.Text = sub.Text.Replace("</i>", "");
				}
				else
				{
					sub.Text = "<i>" + sub.Text + "</i>";
				}
			}
			#endregion
			else
			{
				if (sub.Text.IndexOf("<u>", 0, sub.Text.Length) >= 0)
				{
					sub.Text = sub.Text.Replace("<u>", "");
					sub.Text = sub.Text.Replace("</u>", "");
				}
				else
				{
					sub.Text = "<u>" + sub.Text + "</u>";
				}
			}
			mySubs.SetSubtitle(SelectedSub, sub);
			listViewEx1.Items[Selected].SubItems[5].Text = sub.Text;
			listViewEx1.Items[Selected].Selected = true;
			listViewEx1.Select();

			Invalidate();
		}
		
		/// <summary>
		/// Each colour combo stores its index into mySettings.Colors in its own colorIndex slot: 0
		/// background, 1 text, 2 outline, 3 antialias. Background and text also get a new brush,
		/// and the old one is disposed first. Outline and antialias store only the colour.
		/// </summary>
		private void cbColor_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(((ComboBox)sender).Name)
			{
				case "cbBackgroundColor":
					mySettings.colorIndex[0] =  cbBackgroundColor.SelectedIndex;
					mySettings.backgndColor =  mySettings.Colors[mySettings.colorIndex[0]];
					if (mySettings.backgndBrush != null) mySettings.backgndBrush.Dispose();
					mySettings.backgndBrush =  new SolidBrush(mySettings.backgndColor);
					break;
				
				case "cbTextColor":
					mySettings.colorIndex[1] =  cbTextColor.SelectedIndex;
					mySettings.foregndColor =  mySettings.Colors[mySettings.colorIndex[1]];
					if (mySettings.foregndBrush != null) mySettings.foregndBrush.Dispose();
					mySettings.foregndBrush =  new SolidBrush(mySettings.foregndColor);
					break;
				
				case "cbOutlineColor":
					mySettings.colorIndex[2] =  cbOutlineColor.SelectedIndex;
					mySettings.outlineColor =  mySettings.Colors[mySettings.colorIndex[2]];
					break;
				
				case "cbAntialiasColor":
					mySettings.colorIndex[3] =  cbAntialiasColor.SelectedIndex;
					mySettings.antialiasColor =  mySettings.Colors[mySettings.colorIndex[3]];
					break;
			}
			Invalidate();
		}

		/// <summary>
		/// Owner-draws one combo item: the two-digit palette index followed by a framed swatch of
		/// that palette colour.
		/// </summary>
		private void cbColor_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0) return;	// as in SUPPreviewForm: an emptied combo draws no swatch
			// create the colour-swatch for the combobox
			Graphics g    = e.Graphics;
			// The swatch bitmap is created to match the screen's graphics, filled with the colour,
			// and drawn at 1:1 size through the source and destination rectangles.
			Graphics screen = this.CreateGraphics();
			Bitmap bitmap = new Bitmap(colorBoxWidth, colorBoxHeight, screen);
			Graphics tmp  = Graphics.FromImage(bitmap);
			tmp.Clear(mySettings.Colors[ e.Index]);
			Rectangle source = new Rectangle(0, 0, colorBoxWidth, colorBoxHeight);

			// place the swatch infront of the color name
			Rectangle r = e.Bounds;
			r.Y += 1;
			r.Height = source.Height;
			r.X += 2;
			r.Width = source.Width;

			// bounds of the color text
			Rectangle textBounds = new Rectangle(2, r.Y + (r.Height - e.Font.Height) / 2, (int)e.Graphics.MeasureString("999", e.Font).Width, e.Font.Height); ;

			// draw the color swatch
			r.X += textBounds.Right;

			g.DrawImage(bitmap, r, source, GraphicsUnit.Pixel);

			SolidBrush fillBrush = new SolidBrush(mySettings.Colors[e.Index]);
			g.DrawRectangle(Pens.Black, r);

			// A selected item gets the highlight background behind its number and highlight text;
			// other items use the item's background and window text.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				fillBrush.Color = SystemColors.Highlight;
				g.FillRectangle(fillBrush, textBounds);
				fillBrush.Color = SystemColors.HighlightText;

			}
			else
			{
				fillBrush.Color = e.BackColor;
				g.FillRectangle(fillBrush, textBounds);
				fillBrush.Color = SystemColors.WindowText;
			}

			// The index is drawn as two digits, so 3 shows as "03".
			g.DrawString(e.Index.ToString("00"), e.Font, fillBrush, textBounds);
			// Everything created here is disposed; e.Graphics belongs to the event and is not
			// disposed.
			fillBrush.Dispose();
			tmp.Dispose();
			bitmap.Dispose();
			screen.Dispose();
		}
		
		/// <summary>
		/// Shared handler: the checkbox name selects which of the four transparency flags follows
		/// the box.
		/// </summary>
		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox clickedBox = (CheckBox)sender;
			switch(clickedBox.Name)
			{
				case "cbBackgroundTransparency":
					mySettings.backgndTransparency = clickedBox.Checked;
					break;

				case "cbTextTransparency":
					mySettings.foregndTransparency = clickedBox.Checked;
					break;
				
				case "cbOutlineTransparency":
					mySettings.outlineTransparency = clickedBox.Checked;
					break;
				
				case "cbAntialiasTransparency":
					mySettings.antialiasTransparency = clickedBox.Checked;
					break;
			}
			Invalidate();
		}
		
		private void PreviewForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Ending the drag here is what MouseMove checks before it moves or resizes again.
			IsDrag = false;
			Invalidate();
		}
		
		/// <summary>
		/// In DVD menu mode the pointer is passed to the player to select a menu button. Otherwise
		/// the pointer is changed to video coordinates and checked against the window's borders to
		/// set a flag and a cursor. During a drag the spinners are then changed, and their handlers
		/// store the result.
		/// </summary>
		private void PreviewForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (dvdCtrl != null && menuMode == MenuMode.Buttons)
			{
				DsPOINT p;
				p.X = e.X;
				p.Y = e.Y;
				dvdCtrl.SelectAtPosition(p);
				return;
			}
			// Screen to video pixels: with previewScale 0.5, pointer x 300 becomes 600.
			decimal pX = (decimal)(e.X / previewScale);
			decimal pY = (decimal)(e.Y / previewScale);
			// Each border is a band sensitivity pixels either side of the edge. The box height
			// is (lines * font height + 10) * lineHeight, the same formula used for subtitleWindow.Height.
			// Side borders are tested first, so a corner resizes the width.
			if (pX <= nupHorizontalPos.Value+ sensitivity && pX >= nupHorizontalPos.Value- sensitivity && // left border
				pY <= (nupVerticalPos.Value + (nupSetLines.Value * (decimal)mySettings.drawFont.GetHeight()+10) * (decimal)mySettings.lineHeight) + sensitivity && pY >= nupVerticalPos.Value - sensitivity)
			{
				IsVerticalBorder = true;
				Cursor = Cursors.SizeWE;
			}
			else if (pX <= nupHorizontalPos.Value + nupWidth.Value + sensitivity && pX >= (nupHorizontalPos.Value + nupWidth.Value) - sensitivity && // right border
				pY <= (nupVerticalPos.Value + (nupSetLines.Value * (decimal)mySettings.drawFont.GetHeight()+10) * (decimal)mySettings.lineHeight) + sensitivity && pY >= nupVerticalPos.Value - sensitivity)
			{
				IsVerticalBorder = true;
				Cursor = Cursors.SizeWE;
			}
			else if (pY <= nupVerticalPos.Value + sensitivity && pY >= nupVerticalPos.Value - sensitivity) // upper border
			{
				IsHorizontalBorder = true;
				Cursor = Cursors.SizeNS;
			}
			else if (
				pY <= (nupVerticalPos.Value + (nupSetLines.Value * (decimal)mySettings.drawFont.GetHeight()+10) * (decimal)mySettings.lineHeight) + sensitivity &&  //lower border
				pY >= (nupVerticalPos.Value + (nupSetLines.Value * (decimal)mySettings.drawFont.GetHeight()+10) * (decimal)mySettings.lineHeight) - sensitivity &&
				pX <= mySettings.subtitleWindow.X + nupWidth.Value + sensitivity &&
				pX >= mySettings.subtitleWindow.X - sensitivity
				)
			{
				IsHorizontalBorder = true;
				Cursor = Cursors.SizeNS;
			}
			else if (pX <= nupHorizontalPos.Value + (nupWidth.Value) - sensitivity && pX >= nupHorizontalPos.Value + sensitivity &&
				     pY <= (nupVerticalPos.Value + (nupSetLines.Value * (decimal)mySettings.drawFont.GetHeight()+10) * (decimal)mySettings.lineHeight) - sensitivity && pY >= (nupVerticalPos.Value) + sensitivity)
			{
				IsInside = true;
				Cursor = Cursors.Hand;
			}
			else Cursor = Cursors.Arrow;

			if (IsDrag)
			{
				// The grab offset is kept: a window grabbed 30 pixels right of its left edge, with
				// the pointer at 330, moves to X 300.
				int newX = (int)pX - distance2corner.X;
				int newY = (int)pY - distance2corner.Y;
				if (IsInside)
				{
					// Positions outside a spinner's range are skipped, not clamped, so the window
					// stops at the last valid position.
					if (nupHorizontalPos.Minimum <= newX && newX <= nupHorizontalPos.Maximum)
					{
						nupHorizontalPos.Value = newX;
					}
					if (nupVerticalPos.Minimum <= newY && newY <= nupVerticalPos.Maximum)
					{
						nupVerticalPos.Value = newY;
					}
				}
				else if (IsVerticalBorder)
				{
					// A grab close to the left edge moves that edge and keeps the right edge
					// fixed. Example: left 100 and width 400 (right edge 500) with the pointer at
					// 120 give X 120 and width 380.
					if (distance2corner.X < sensitivity) // the left border is part of the resizing
					{
						int rightBorder = (int)(nupHorizontalPos.Value + nupWidth.Value);
						if (nupHorizontalPos.Minimum <= pX && pX <= nupHorizontalPos.Maximum)
						{
							nupHorizontalPos.Value = pX;
						}
						if (nupWidth.Minimum <= rightBorder - nupHorizontalPos.Value && rightBorder - nupHorizontalPos.Value <= nupWidth.Maximum)
						{
							nupWidth.Value = rightBorder - nupHorizontalPos.Value;
						}
					}
					else if (nupWidth.Minimum <= pX - nupHorizontalPos.Value && pX - nupHorizontalPos.Value <= nupWidth.Maximum)
					{
						nupWidth.Value = pX - nupHorizontalPos.Value;
					}
				}
				else if (IsHorizontalBorder)// vertical movement
				{
					// Vertical resizing changes the line count by one, and the direction is set by
					// the pointer's place relative to startPoint. At the top border, moving up
					// adds a line; at the bottom border, moving down adds one. Because IsDrag is
					// cleared here, one press-and-move changes at most one line.
					int nLines = (int)nupSetLines.Value;
					IsDrag = false; // otherwise nupSetLines will not change its value

					if (distance2corner.Y < sensitivity) // the upper border is part of the resizing
					{
						// Before the line count changes, newY is set to the box's bottom edge,
						// so the new top can be found by subtracting the new height, keeping the
						// bottom in place. Example: top 400, font height 20, lineHeight 1, two
						// lines: bottom = 400 + (2*20+10)*1 = 450; with three lines the height is
						// 70 and the top becomes 380.
						newY = (int)((float)nupVerticalPos.Value + ((float)nupSetLines.Value * mySettings.drawFont.GetHeight()+10) * mySettings.lineHeight);

						if (pY - startPoint.Y < 0)
						{
							nLines++;
							if (nLines <= nupSetLines.Maximum) nupSetLines.Value = nLines;
						}						
						else
						{
							nLines--;
							if (nLines >= nupSetLines.Minimum) nupSetLines.Value = nLines;
						}
						// The new height is measured from the spinner's actual value, so if the
						// line limit blocked the change, the top stays where it was.
						newY -= (int)(((float)nupSetLines.Value * mySettings.drawFont.GetHeight()+10) * mySettings.lineHeight);
						if (nupVerticalPos.Minimum <= newY && newY <= nupVerticalPos.Maximum)
						{
							nupVerticalPos.Value = newY;
						}
					}					
					else 
					{
						if (pY - startPoint.Y < 0)
						{
							nLines--;
							if (nLines >= nupSetLines.Minimum) nupSetLines.Value = nLines;
						}						
						else
						{
							nLines++;
							if (nLines <= nupSetLines.Maximum) nupSetLines.Value = nLines;
						}						
					}
				}
				Invalidate();				
			}

			// The flags are cleared so every move is classified afresh; MouseDown reads the
			// cursor, not these flags.
			this.IsHorizontalBorder = false;
			this.IsVerticalBorder = false;
			this.IsInside = false;
		}
		
		/// <summary>
		/// The clicked item's text selects the alignment code: Top 1, Middle 2, Bottom 3. Other
		/// texts leave the code unchanged but still get the check mark.
		/// </summary>
		private void menuVerticalAlignment_Click(object sender, System.EventArgs e)
		{
			menuItemVATop.Checked = false;
			menuItemVACentre.Checked = false;
			menuItemVABottom.Checked = false;
			MenuItem clickedItem = ((MenuItem)sender);
			clickedItem.Checked = true;
			switch(clickedItem.Text)
			{
				case "Top" :
					mySettings.VerticalAlignment = 1;
					break;
				case "Middle":
					mySettings.VerticalAlignment = 2;
					break;
				case "Bottom":
					mySettings.VerticalAlignment = 3;
					break;
			}
			Invalidate();
		}
		
		private void menuItemProfile_Click(object sender, System.EventArgs e)
		{
			MenuItem clickedItem = ((MenuItem)sender);
			// Menu item n matches Profiles[n], because menuItemProfile_Popup builds the items in
			// that order, so the item's Index picks the profile.
			for (int n=0; n<mySettings.Profiles.Count; n++) menuItemProfile.MenuItems[n].Checked = false;
			clickedItem.Checked = true;
			ReadProfiles(clickedItem.Index);
			mySettings.selectedProfile = clickedItem.Index;
			// Runs the subtitle check with -1 after the new profile's font and window are applied.
			CheckSub(-1);
		}		

		private void PreviewForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{			
			// The save question is asked only when change checking is on and the text has changed.
			// Yes saves and closes, No closes without saving, and Cancel keeps the form open.
			if (mySettings.CheckForChanges && SubtitleTextHasChanged)
			{
				switch (MessageBox.Show(this, "Your subtitle file has changed. Do you wish to save it before exiting?", "Save changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
				{
					case DialogResult.Yes: 
						Subtitles.Instance.SaveSubtitles("");
						break;
					case DialogResult.Cancel:
						e.Cancel = true;
						return;
				}
			}

			// Removes the form's links in the settings. DirectShow interfaces are released only
			// when DVD playback was enabled, and any running SUP reading thread is aborted.
			mySettings.myPreviewForm = null;
			mySettings.myDVDfile = null;
			if (mbDVDplayback.Enabled)
			{
				CloseInterfaces(); // clean up DirectShow interfaces
			}
			if (readSUPThread != null) readSUPThread.Abort();
		}

		private void PreviewForm_Load(object sender, System.EventArgs e)
		{
			mySettings.myPreviewForm = this;
			// The editor arrays are indexed by list column. In the main list, columns 2, 3 and 5
			// (show time, hide time and text) get text boxes; columns set to null have no editor.
			Editors = new Control[] {null, null, textBoxShow, textBoxHide, null, textBoxSubtitle};
			EditorsLV2 = new Control[] {textBoxSyncTime};

			listViewEx1.DoubleClickActivation = true;

			// Column 4 is hidden by giving it zero width.
			listViewEx1.Columns[4].Width = 0;
			listViewEx1.Columns[5].Width = 536;
		}

		private void listViewEx1_SubItemClicked(object sender, ListViewEx.SubItemEventArgs e)
		{
			SubtitleTextHasChanged = true;
			// Columns 0, 1 and 4 have no editor, so clicks on them start no editing.
			if (e.SubItem == 0 || e.SubItem == 1 || e.SubItem == 4)
			{
				return; 
			}

			Selected = e.Item.Index;

			listViewEx1.StartEditing(Editors[e.SubItem], e.Item, e.SubItem);
		}
		
		private void listViewEx2_SubItemClicked(object sender, ListViewEx.SubItemEventArgs e)
		{
			SubtitleTextHasChanged = true;
			// In the second list only column 0 has an editor; column 1 is skipped.
			if (e.SubItem == 1)
			{
				return; 
			}

			Selected = e.Item.Index;

			listViewEx2.StartEditing(EditorsLV2[e.SubItem], e.Item, e.SubItem);
		}

		private void PreviewForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A right click opens the context menu at the pointer and starts no drag.
			if (e.Button == MouseButtons.Right)
			{
				contextMenuPreview.Show(this, new Point(e.X, e.Y));
				return;
			}
			// MouseMove has set the cursor for the window's inside or border under the pointer;
			// the drag it continues keeps the pointer's distance to the window's corner.
			if (e.Button != MouseButtons.Left || (Cursor != Cursors.Hand && Cursor != Cursors.SizeWE && Cursor != Cursors.SizeNS)) return;
			// startPoint and distance2corner are in video pixels. distance2corner is the pointer's
			// offset from the window's top-left corner, which MouseMove uses to move the window
			// and to tell the left or top edge from the far edge.
			startPoint = new Point((int)(e.X / previewScale), (int)(e.Y / previewScale));
			distance2corner = new Point(startPoint.X - (int)nupHorizontalPos.Value, startPoint.Y - (int)nupVerticalPos.Value);
			IsDrag = true;
		}

		private void PreviewForm_Resize(object sender, System.EventArgs e)
		{
			// Skipped while minimised, when the client size is too small to lay out.
			if (WindowState == FormWindowState.Minimized) return;
			// The preview fills the area left of the controls down to the list, which keeps at
			// least about 100 pixels of height below it.
			previewScale = Math.Min((float)(gbSubtitleWindow.Left - 8) / myDVDInfo.VideoSizeX, (float)(ClientSize.Height - 110) / myDVDInfo.VideoSizeY);
			// The list starts 8 pixels below the scaled video, and the options panel sits 8 pixels
			// above the list.
			listViewEx1.Location = new Point(listViewEx1.Left, (int)(myDVDInfo.VideoSizeY * previewScale) + 8);
			listViewEx1.Size = new Size(pSubOptions.Left - 8, ClientSize.Height - listViewEx1.Top - 4);
			pSubOptions.Location = new Point(pSubOptions.Left, listViewEx1.Top - 8);
			Invalidate();
		}

		private void PreviewForm_KeyDown_1(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+A starts the A-B repeat and Ctrl+F opens Find. Any other key is not marked
			// handled and passes on.
			if (!e.Control) return;
			if (e.KeyCode == Keys.A)
				bABrepeat_Click(bABrepeat, e);
			else if (e.KeyCode == Keys.F)
				bFind_Click(bFind, e);
			else
				return;
			e.Handled = true;
		}

		private void listViewEx1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndexChanged also fires while the selection is empty between two selections;
			// that call is ignored.
			if (listViewEx1.SelectedIndices.Count == 0) return;
			Selected = listViewEx1.SelectedIndices[0];
			// The rows need not be all subtitles (only the errors shown), so the subtitle comes
			// from the row's number.
			SelectedSub = int.Parse(listViewEx1.Items[Selected].SubItems[1].Text) - 1;
			ShowPositionControls();
			Invalidate();
		}

		private void listViewEx1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the check box changes, so the new state comes from
			// e.NewValue. The row's number is turned into the subtitle index as in the selection
			// handler.
			mySubs.SetIncludeSub(int.Parse(listViewEx1.Items[e.Index].SubItems[1].Text) - 1, e.NewValue == CheckState.Checked);
		}

		private void textBoxShow_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter commits the start or end time, as textBoxSubtitle_KeyPress_1 does for the text.
			if (e.KeyChar == '\r')
			{
				// The text-changed handler is called with null event arguments to commit the time;
				// the row is then checked, reselected, scrolled into view and focused.
				textBoxShow_TextChanged(sender, null);
				e.Handled = true;
				listViewEx1.Items[Selected].Checked = true;
				listViewEx1.Items[Selected].Selected = true;
				listViewEx1.Items[Selected].EnsureVisible();
				listViewEx1.Select();
			}
		}

		private void cbInsertSymbol_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Item 0 is the prompt; the others read "KEY: definition".
			if (cbInsertSymbol.SelectedIndex <= 0 || listViewEx1.Items.Count == 0) return;
			string item = (string)cbInsertSymbol.SelectedItem;
			Subtitle sub = mySubs.GetSubtitle(SelectedSub);
			// "KEY: definition" inserts "<s KEY/>" before the text. Example: "AB: x" gives "<s
			// AB/>".
			sub.Text = "<s " + item.Substring(0, item.IndexOf(": ")) + "/>" + sub.Text;
			listViewEx1.Items[Selected].SubItems[5].Text = sub.Text;
			SubtitleTextHasChanged = true;
			// Resetting to item 0 lets the same symbol be picked again; that change calls this
			// handler, which returns at the first check.
			cbInsertSymbol.SelectedIndex = 0;
			Invalidate();
		}

		private void miInsertSub_Click(object sender, System.EventArgs e)
		{
			// A new subtitle after the selected one, or before it; Selected and SelectedSub move
			// to it (miSplitSub_Click relies on that).
			int index = (sender == miInsertSubBefore) ? SelectedSub : SelectedSub + 1;
			if (sender != miInsertSubBefore) Selected++;
			Subtitle sub = new Subtitle();
			if (playState == PlayState.ABrepeat)
			{
				// Frames become milliseconds at the video rate: frame 12 at 25 fps gives 480 ms.
				float fps = myDVDInfo.IsPAL ? 25.0f : 29.97f;
				sub.StartTime = new DateTime(1970, 2, 28, timeA.bHours, timeA.bMinutes, timeA.bSeconds, (int)(timeA.bFrames * 1000.0f / fps));
				sub.EndTime = new DateTime(1970, 2, 28, timeB.bHours, timeB.bMinutes, timeB.bSeconds, (int)(timeB.bFrames * 1000.0f / fps));
			}
			else
			{
				// Between the neighbours: from 1 ms after the previous one to 1 ms before the
				// next one; at the end of the list it lasts two seconds.
				sub.StartTime = (index > 0 ? mySubs.GetSubtitle(index - 1).EndTime : new DateTime(1970, 2, 28)).AddMilliseconds(1);
				sub.EndTime = index < mySubs.GetNoOfSubtitles() ? mySubs.GetSubtitle(index).StartTime.AddMilliseconds(-1) : sub.StartTime.AddSeconds(2);
			}
			sub.Text = mySettings.NewSubtitleText;
			sub.Include = true;
			mySubs.InsertSubtitle(index, sub);
			SelectedSub = index;
			// The number columns are left empty, and UpdateLineNumbers fills them after the row is
			// inserted.
			ListViewItem lvi = new ListViewItem(new string[] { "", "", Time2String(sub.StartTime), Time2String(sub.EndTime), "", sub.Text });
			lvi.Checked = true;
			listViewEx1.Items.Insert(Selected, lvi);
			UpdateLineNumbers();
			if (mySettings.CheckSubtitleLength || mySettings.CheckSubDuration) CheckSub(Selected);
			SubtitleTextHasChanged = true;
			Invalidate();
		}

		private void bFind_Click(object sender, System.EventArgs e)
		{
			// The search runs only when the Find dialog is closed with OK.
			FindText ftform = new FindText();
			if (ftform.ShowDialog() == DialogResult.OK)
				miFind_Click(sender, e);
		}

		private void miChangeAllSubtitles_Click(object sender, System.EventArgs e)
		{
			miChangeAllSubtitles.Checked = !miChangeAllSubtitles.Checked;
			// Off: the position controls edit the selected subtitle alone.
			IsEditingCurrent = !miChangeAllSubtitles.Checked;
			ShowPositionControls();
			Invalidate();
		}

		private void miRendering_Click(object sender, System.EventArgs e)
		{
			// The menu check shows the opposite of OrgRendering.
			mySettings.OrgRendering = !mySettings.OrgRendering;
			miRendering.Checked = !mySettings.OrgRendering;
		}

		private void IDButtonBrowseSRT_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Subtitle files (*.srt, *.sub)|*.srt;*.sub";
			dialog.RestoreDirectory = true;
			dialog.CheckFileExists = true;
			dialog.Title = "Open the text subtitles";
			if (dialog.ShowDialog() == DialogResult.OK)
				OpenSubtitleFile(dialog.FileName);
		}

		StreamReader OpenSubtitleReader(string fileName)
		{
			// As Main: code page 0 is ANSI without byte order mark detection.
			if (mySettings.CodePage == 0)
				return new StreamReader(fileName, System.Text.Encoding.GetEncoding(0), false, 1024);
			// With any other code page, detectEncodingFromByteOrderMarks is true, so a byte order
			// mark in the file overrides the chosen code page.
			return new StreamReader(fileName, System.Text.Encoding.GetEncoding(mySettings.CodePage), true);
		}

		/// <summary>
		/// Reads a SubRip or MicroDVD file as Main's conversion does (joined to the loaded
		/// subtitles when AddSubtitles is set) and shows it.
		/// </summary>
		public void OpenSubtitleFile(string fileName)
		{
			StreamReader reader = OpenSubtitleReader(fileName);
			float fps = 0.0F;
			// The file is read as MicroDVD when its extension is .sub or its first character is
			// '{'.
			if (fileName.ToLower().EndsWith(".sub") | (reader.Peek() == '{'))
			{
				// A MicroDVD rate line {1}{1}25 gives the rate; without one, the user is asked.
				try
				{
					// "{1}{1}25" splits into "", "1", "", "1", "25", so element 4 is the rate. A
					// first line such as "{10}{20}Hello" does not parse, the exception is
					// swallowed, and fps stays 0.
					fps = float.Parse(reader.ReadLine().Split(new char[] { '{', '}' })[4]);
				}
				catch
				{
				}
				// Only these six rates are accepted. Otherwise the file is reopened, because its
				// first line has already been read, and the rate comes from the dialog through
				// mySettings.fps. An accepted rate line is left consumed.
				if (fps != 23.976F && fps != 23.978F && fps != 24.0F && fps != 25F && fps != 29.97F && fps != 30F)
				{
					reader.Close();
					reader = OpenSubtitleReader(fileName);
					new dialogSubtitleFrameRate().ShowDialog();
					fps = mySettings.fps;
				}
			}
			// For SubRip, fps stays 0.
			mySubs.ReadSubtitles(reader, mySettings.AddSubtitles, fps);
			reader.Close();
			mySettings.InputSRTFile = fileName;
			// The output goes next to the input: movie.srt becomes movie.sup.
			mySettings.OutputSUPFile = Path.ChangeExtension(fileName, "sup");
			// Both indices reset to the first subtitle because the list is rebuilt; the title
			// shows the new count.
			Selected = SelectedSub = 0;
			DisplaySubtitles();
			Text = "SubtitleCreator " + mySettings.VersionNumber + " (" + mySubs.GetNoOfSubtitles() + " lines)";
			bFind.Enabled = true;
			Invalidate();
		}

		private void miAddSubtitles_Click(object sender, System.EventArgs e)
		{
			miAddSubtitles.Checked = !miAddSubtitles.Checked;
			// The setting decides whether the next opened file is joined to the loaded subtitles.
			mySettings.AddSubtitles = miAddSubtitles.Checked;
		}

		private void miCreateNewSubtitleFile_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "SubRip files (*.srt)|*.srt";
			dialog.RestoreDirectory = true;
			dialog.Title = "Name the new subtitle file";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				// Writes a one-entry SubRip file, running from 1 s to 3 s with the default
				// new-subtitle text, in the chosen code page. It is then opened through the normal
				// reading path.
				File.WriteAllText(dialog.FileName, "1" + Environment.NewLine + "00:00:01,000 --> 00:00:03,000" + Environment.NewLine
					+ mySettings.NewSubtitleText + Environment.NewLine, System.Text.Encoding.GetEncoding(mySettings.CodePage));
				OpenSubtitleFile(dialog.FileName);
			}
		}

		/// <summary>
		/// Open IFO: asks for the IFO, or with a null sender (the wizard) uses InputIFOFile.
		/// </summary>
		public void IDButtonBrowseRef_Click(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = "InFOrmation files (*.ifo)|*.ifo;*.IFO";
				dialog.RestoreDirectory = true;
				dialog.CheckFileExists = true;
				dialog.Title = "Open a IFO file to load the DVD's color palette";
				dialog.FileName = mySettings.InputIFOFile;
				if (dialog.ShowDialog() != DialogResult.OK) return;
				mySettings.InputIFOFile = dialog.FileName;
			}
			// The IFO fills myDVDInfo and the palette. Colours and background are then refreshed,
			// and SetPAL_NTSC lays out the form for myDVDInfo.IsPAL as it now stands.
			myDVDInfo.ReadIFO(mySettings.InputIFOFile);
			mySettings.SetColorPaletteMovie();
			SetIFOColours();
			CreateBitmapFromFile(g, mySettings.backgndFile);
			SetPAL_NTSC();
		}

		private void IDButtonStart_Click(object sender, System.EventArgs e)
		{
			// Rows whose background is not the window colour are the marked errors. The first one
			// found triggers a single question; No cancels the conversion.
			if (mySettings.WarnForErrorsInSubtitlesBeforeConversion)
				foreach (ListViewItem lvi in listViewEx1.Items)
					if (lvi.BackColor != SystemColors.Window)
					{
						if (MessageBox.Show(this, "Some subtitles are too long or too short (marked in the list). Do you wish to convert them anyway?",
							"Errors in the subtitles", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
						break;
					}
			Cursor = Cursors.WaitCursor;
			// ProcessSubtitles updates the progress bar while the wait cursor shows; afterwards
			// the bar is reset to its minimum.
			mySubs.ProcessSubtitles(IDProgressBar);
			Cursor = Cursors.Default;
			IDProgressBar.Value = IDProgressBar.Minimum;
			// The wizard (null sender) goes on by itself, without the report.
			if (sender != null)
				MessageBox.Show(this, "Subtitles are converted successfully to: " + Path.GetFileName(mySettings.OutputSUPFile) + ".",
					"Congratulations!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void IDButtonBrowseOutput_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "SUbtitle Packets files (*.sup)|*.sup";
			dialog.RestoreDirectory = true;
			dialog.FileName = mySettings.OutputSUPFile;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				mySettings.OutputSUPFile = dialog.FileName;
				// Conversion starts as soon as the output name is chosen. The sender is passed on,
				// so the success report is shown.
				IDButtonStart_Click(sender, e);
			}
		}

		private void bSaveSubtitles_Click(object sender, System.EventArgs e)
		{
			mySubs.SaveSubtitles("");
			// Clearing the flag stops PreviewForm_Closing from asking to save.
			SubtitleTextHasChanged = false;
		}

		private void menuItemProfile_Popup(object sender, System.EventArgs e)
		{
			// In the order of Profiles: menuItemProfile_Click takes the item's index.
			menuItemProfile.MenuItems.Clear();
			foreach (Profile p in mySettings.Profiles)
				menuItemProfile.MenuItems.Add(p.Name, new EventHandler(menuItemProfile_Click));
			// The check mark shows mySettings.selectedProfile, which must be a valid index into
			// the rebuilt items.
			menuItemProfile.MenuItems[mySettings.selectedProfile].Checked = true;
		}
	}
}
