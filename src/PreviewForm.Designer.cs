#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using ListViewEx;
using System.Security.Cryptography;
using System.Xml.Serialization;

#endregion

namespace SubtitleCreator
{
    public partial class PreviewForm : Form
    {
        /// <summary>
        /// Decimal arrays end in scale flags: 131072 means two places, so 5 becomes 0.05.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PreviewForm));
            this.nupSetLines = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.gbSubtitleWindow = new System.Windows.Forms.GroupBox();
            this.nupHorizontalPos = new System.Windows.Forms.NumericUpDown();
            this.nupVerticalPos = new System.Windows.Forms.NumericUpDown();
            this.nupWidth = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nupVerticalScale = new System.Windows.Forms.NumericUpDown();
            this.nupHorizontalScale = new System.Windows.Forms.NumericUpDown();
            this.groupBoxColors = new System.Windows.Forms.GroupBox();
            this.cbAntialiasColor = new System.Windows.Forms.ComboBox();
            this.cbOutlineColor = new System.Windows.Forms.ComboBox();
            this.cbTextColor = new System.Windows.Forms.ComboBox();
            this.cbAntialiasTransparency = new System.Windows.Forms.CheckBox();
            this.cbOutlineTransparency = new System.Windows.Forms.CheckBox();
            this.cbTextTransparency = new System.Windows.Forms.CheckBox();
            this.cbBackgroundTransparency = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.cbBackgroundColor = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.contextMenuPreview = new System.Windows.Forms.ContextMenu();
            this.mbDVDplayback = new System.Windows.Forms.MenuItem();
            this.miStart = new System.Windows.Forms.MenuItem();
            this.miPause = new System.Windows.Forms.MenuItem();
            this.miStop = new System.Windows.Forms.MenuItem();
            this.miStep = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miNormal = new System.Windows.Forms.MenuItem();
            this.miIncrease = new System.Windows.Forms.MenuItem();
            this.miDecrease = new System.Windows.Forms.MenuItem();
            this.miDouble = new System.Windows.Forms.MenuItem();
            this.miHalf = new System.Windows.Forms.MenuItem();
            this.menuItem35 = new System.Windows.Forms.MenuItem();
            this.miNext = new System.Windows.Forms.MenuItem();
            this.miPrevious = new System.Windows.Forms.MenuItem();
            this.menuItem34 = new System.Windows.Forms.MenuItem();
            this.miDVDinfo = new System.Windows.Forms.MenuItem();
            this.toolTipPreview = new System.Windows.Forms.ToolTip(this.components);
            this.bOpenDVD = new System.Windows.Forms.Button();
            this.bPbackStop = new System.Windows.Forms.Button();
            this.bPbackPlay = new System.Windows.Forms.Button();
            this.pPbackPause = new System.Windows.Forms.Button();
            this.bNextChapt = new System.Windows.Forms.Button();
            this.bPrevChapt = new System.Windows.Forms.Button();
            this.bRootMenu = new System.Windows.Forms.Button();
            this.bTitleMenu = new System.Windows.Forms.Button();
            this.bJump2Subtitle = new System.Windows.Forms.Button();
            this.gbDVDSync = new System.Windows.Forms.GroupBox();
            this.bSynchronize = new System.Windows.Forms.Button();
            this.bSetSubtitle = new System.Windows.Forms.Button();
            this.bDelSubtitle = new System.Windows.Forms.Button();
            this.listViewEx2 = new ListViewEx.ListViewEx();
            this.liTime = new System.Windows.Forms.ColumnHeader();
            this.liNumber = new System.Windows.Forms.ColumnHeader();
            this.bABrepeat = new System.Windows.Forms.Button();
            this.bItalic = new System.Windows.Forms.Button();
            this.bBold = new System.Windows.Forms.Button();
            this.bAlignLeft = new System.Windows.Forms.Button();
            this.bAlignCentre = new System.Windows.Forms.Button();
            this.bAlignRight = new System.Windows.Forms.Button();
            this.cbInsertSymbol = new System.Windows.Forms.ComboBox();
            this.bPbackPlayBackwards = new System.Windows.Forms.Button();
            this.trackBarDVDpos = new System.Windows.Forms.TrackBar();
            this.bFind = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.bWizard = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.nupLineHeight = new System.Windows.Forms.NumericUpDown();
            this.panelDVDbuttons = new System.Windows.Forms.Panel();
            this.labelDVDbuttons = new System.Windows.Forms.Label();
            this.listViewEx1 = new ListViewEx.ListViewEx();
            this.chChecked = new System.Windows.Forms.ColumnHeader();
            this.chNumber = new System.Windows.Forms.ColumnHeader();
            this.chShow = new System.Windows.Forms.ColumnHeader();
            this.chHide = new System.Windows.Forms.ColumnHeader();
            this.chOverride = new System.Windows.Forms.ColumnHeader();
            this.chText = new System.Windows.Forms.ColumnHeader();
            this.contextMenuListView = new System.Windows.Forms.ContextMenu();
            this.miSplitSub = new System.Windows.Forms.MenuItem();
            this.miRemoveLineBreak = new System.Windows.Forms.MenuItem();
            this.miFixTooLongLines = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.miGotoLongSub = new System.Windows.Forms.MenuItem();
            this.miOnlyShowErrorSubs = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.miInsertSubBefore = new System.Windows.Forms.MenuItem();
            this.miInsertSub = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.miDeleteSub = new System.Windows.Forms.MenuItem();
            this.menuItem26 = new System.Windows.Forms.MenuItem();
            this.miSelectAll = new System.Windows.Forms.MenuItem();
            this.miUnselectAll = new System.Windows.Forms.MenuItem();
            this.menuItem30 = new System.Windows.Forms.MenuItem();
            this.menuItem32 = new System.Windows.Forms.MenuItem();
            this.menuItem23 = new System.Windows.Forms.MenuItem();
            this.miEditCurrentSubtitle = new System.Windows.Forms.MenuItem();
            this.miEditSubtitleStartTime = new System.Windows.Forms.MenuItem();
            this.miEditSubtitleEndTime = new System.Windows.Forms.MenuItem();
            this.textBoxSubtitle = new System.Windows.Forms.TextBox();
            this.textBoxShow = new System.Windows.Forms.TextBox();
            this.textBoxHide = new System.Windows.Forms.TextBox();
            this.textBoxSyncTime = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miFiles = new System.Windows.Forms.MenuItem();
            this.miExpressMode = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.miOpenSubtitle = new System.Windows.Forms.MenuItem();
            this.miAddSubtitles = new System.Windows.Forms.MenuItem();
            this.menuItem37 = new System.Windows.Forms.MenuItem();
            this.miCreateNewSubtitleFile = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.miOpenIFO = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.miSave = new System.Windows.Forms.MenuItem();
            this.miSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.miSaveSRT = new System.Windows.Forms.MenuItem();
            this.miSaveSRTas = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.menuItem27 = new System.Windows.Forms.MenuItem();
            this.menuItem42 = new System.Windows.Forms.MenuItem();
            this.miEditText = new System.Windows.Forms.MenuItem();
            this.miEditStartTime = new System.Windows.Forms.MenuItem();
            this.miEditEndTime = new System.Windows.Forms.MenuItem();
            this.menuItem36 = new System.Windows.Forms.MenuItem();
            this.miAlignLeft = new System.Windows.Forms.MenuItem();
            this.miAlignCentre = new System.Windows.Forms.MenuItem();
            this.miAlignRight = new System.Windows.Forms.MenuItem();
            this.menuItem41 = new System.Windows.Forms.MenuItem();
            this.miBold = new System.Windows.Forms.MenuItem();
            this.miItalic = new System.Windows.Forms.MenuItem();
            this.miUnderline = new System.Windows.Forms.MenuItem();
            this.menuItem40 = new System.Windows.Forms.MenuItem();
            this.miFind = new System.Windows.Forms.MenuItem();
            this.miFormatting = new System.Windows.Forms.MenuItem();
            this.menuItemPAL_NTSC = new System.Windows.Forms.MenuItem();
            this.miOverrideIFO = new System.Windows.Forms.MenuItem();
            this.menuItemPAL = new System.Windows.Forms.MenuItem();
            this.menuItemNTSC = new System.Windows.Forms.MenuItem();
            this.menuItem31 = new System.Windows.Forms.MenuItem();
            this.miChangeFont = new System.Windows.Forms.MenuItem();
            this.miOutline = new System.Windows.Forms.MenuItem();
            this.miOutline0 = new System.Windows.Forms.MenuItem();
            this.miOutline1 = new System.Windows.Forms.MenuItem();
            this.miOutline2 = new System.Windows.Forms.MenuItem();
            this.miOutline3 = new System.Windows.Forms.MenuItem();
            this.miOutline4 = new System.Windows.Forms.MenuItem();
            this.miOutline5 = new System.Windows.Forms.MenuItem();
            this.miOutline6 = new System.Windows.Forms.MenuItem();
            this.miOutline7 = new System.Windows.Forms.MenuItem();
            this.miOutline8 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miAutoWrap = new System.Windows.Forms.MenuItem();
            this.miRendering = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.miVA = new System.Windows.Forms.MenuItem();
            this.menuItemVATop = new System.Windows.Forms.MenuItem();
            this.menuItemVACentre = new System.Windows.Forms.MenuItem();
            this.menuItemVABottom = new System.Windows.Forms.MenuItem();
            this.menuItem33 = new System.Windows.Forms.MenuItem();
            this.miWritingTopDown = new System.Windows.Forms.MenuItem();
            this.miCodePages = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.menuItemProfile = new System.Windows.Forms.MenuItem();
            this.miManageProfiles = new System.Windows.Forms.MenuItem();
            this.miStoreSettings = new System.Windows.Forms.MenuItem();
            this.miSettings = new System.Windows.Forms.MenuItem();
            this.miShowActualOutput = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.miChangeAllSubtitles = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.miCheckSubLength = new System.Windows.Forms.MenuItem();
            this.miCheckSubDuration = new System.Windows.Forms.MenuItem();
            this.miWarnForErrors = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItem28 = new System.Windows.Forms.MenuItem();
            this.miCleanup = new System.Windows.Forms.MenuItem();
            this.miCleanUpHearingImpaired = new System.Windows.Forms.MenuItem();
            this.miDeselect = new System.Windows.Forms.MenuItem();
            this.miCheckForChanges = new System.Windows.Forms.MenuItem();
            this.menuItem25 = new System.Windows.Forms.MenuItem();
            this.miTooltips = new System.Windows.Forms.MenuItem();
            this.miFrameMarkers = new System.Windows.Forms.MenuItem();
            this.miEnableDVDsync = new System.Windows.Forms.MenuItem();
            this.menuItem39 = new System.Windows.Forms.MenuItem();
            this.miSaveSettings = new System.Windows.Forms.MenuItem();
            this.miRestoreDefaultSettings = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.miChangeBackground = new System.Windows.Forms.MenuItem();
            this.miBgndPic = new System.Windows.Forms.MenuItem();
            this.mi100 = new System.Windows.Forms.MenuItem();
            this.mi133 = new System.Windows.Forms.MenuItem();
            this.mi166 = new System.Windows.Forms.MenuItem();
            this.mi178 = new System.Windows.Forms.MenuItem();
            this.mi185 = new System.Windows.Forms.MenuItem();
            this.mi221 = new System.Windows.Forms.MenuItem();
            this.mi235 = new System.Windows.Forms.MenuItem();
            this.mi276 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.miAnamorphic = new System.Windows.Forms.MenuItem();
            this.miLetterbox = new System.Windows.Forms.MenuItem();
            this.miSynchronize = new System.Windows.Forms.MenuItem();
            this.miShiftTime = new System.Windows.Forms.MenuItem();
            this.miConvertFrameRate = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miOpenSUP = new System.Windows.Forms.MenuItem();
            this.miDisplay = new System.Windows.Forms.MenuItem();
            this.miDisplayLine0 = new System.Windows.Forms.MenuItem();
            this.miDisplayLine1 = new System.Windows.Forms.MenuItem();
            this.miDisplayLine2 = new System.Windows.Forms.MenuItem();
            this.miDisplayLine3 = new System.Windows.Forms.MenuItem();
            this.miShowAdvSync = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.miManipulateSUP = new System.Windows.Forms.MenuItem();
            this.miAutoAdjustSUPpos = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.miDeselectLines = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.miDVDwizard = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.miManual = new System.Windows.Forms.MenuItem();
            this.miAddingSubtitlesGuide = new System.Windows.Forms.MenuItem();
            this.miGuideJapanese = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.miDownloadSubtitles = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.miCheckForUpdates = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.IDProgressBar = new System.Windows.Forms.ProgressBar();
            this.bAbort = new System.Windows.Forms.Button();
            this.pSubOptions = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.nupSetLines)).BeginInit();
            this.gbSubtitleWindow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupHorizontalPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupVerticalPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupVerticalScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupHorizontalScale)).BeginInit();
            this.groupBoxColors.SuspendLayout();
            this.gbDVDSync.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDVDpos)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupLineHeight)).BeginInit();
            this.panelDVDbuttons.SuspendLayout();
            this.pSubOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // nupSetLines
            // 
            this.nupSetLines.Location = new System.Drawing.Point(88, 87);
            this.nupSetLines.Minimum = new decimal(new int[] {
																 1,
																 0,
																 0,
																 0});
            this.nupSetLines.Name = "nupSetLines";
            this.nupSetLines.Size = new System.Drawing.Size(72, 22);
            this.nupSetLines.TabIndex = 2;
            this.nupSetLines.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupSetLines.Value = new decimal(new int[] {
															   3,
															   0,
															   0,
															   0});
            this.nupSetLines.ValueChanged += new System.EventHandler(this.nupSetLines_ValueChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 87);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 20);
            this.label6.TabIndex = 0;
            this.label6.Text = "#Lines";
            // 
            // gbSubtitleWindow
            // 
            this.gbSubtitleWindow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSubtitleWindow.Controls.Add(this.nupHorizontalPos);
            this.gbSubtitleWindow.Controls.Add(this.nupVerticalPos);
            this.gbSubtitleWindow.Controls.Add(this.nupWidth);
            this.gbSubtitleWindow.Controls.Add(this.nupSetLines);
            this.gbSubtitleWindow.Controls.Add(this.label3);
            this.gbSubtitleWindow.Controls.Add(this.label4);
            this.gbSubtitleWindow.Controls.Add(this.label2);
            this.gbSubtitleWindow.Controls.Add(this.label6);
            this.gbSubtitleWindow.Location = new System.Drawing.Point(730, 208);
            this.gbSubtitleWindow.Name = "gbSubtitleWindow";
            this.gbSubtitleWindow.Size = new System.Drawing.Size(168, 112);
            this.gbSubtitleWindow.TabIndex = 3;
            this.gbSubtitleWindow.TabStop = false;
            this.gbSubtitleWindow.Text = "Position the subtitles";
            this.toolTipPreview.SetToolTip(this.gbSubtitleWindow, "Change the location of the subtitle window\n(either global position or current su" +
				"btitle).");
            // 
            // nupHorizontalPos
            // 
            this.nupHorizontalPos.Increment = new decimal(new int[] {
																		5,
																		0,
																		0,
                                                                        0});
            this.nupHorizontalPos.Location = new System.Drawing.Point(88, 21);
            this.nupHorizontalPos.Maximum = new decimal(new int[] {
																	  700,
																	  0,
																	  0,
																	  0});
            this.nupHorizontalPos.Name = "nupHorizontalPos";
            this.nupHorizontalPos.Size = new System.Drawing.Size(72, 22);
            this.nupHorizontalPos.TabIndex = 6;
            this.nupHorizontalPos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupHorizontalPos.Value = new decimal(new int[] {
																	20,
																	0,
																	0,
																	0});
            this.nupHorizontalPos.ValueChanged += new System.EventHandler(this.nupHorizontalPos_ValueChanged);
            // 
            // nupVerticalPos
            // 
            this.nupVerticalPos.Increment = new decimal(new int[] {
																	  5,
																	  0,
																	  0,
																	  0});
            this.nupVerticalPos.Location = new System.Drawing.Point(88, 43);
            this.nupVerticalPos.Maximum = new decimal(new int[] {
																	600,
																	0,
																	0,
																	0});
            this.nupVerticalPos.Name = "nupVerticalPos";
            this.nupVerticalPos.Size = new System.Drawing.Size(72, 22);
            this.nupVerticalPos.TabIndex = 6;
            this.nupVerticalPos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupVerticalPos.Value = new decimal(new int[] {
																  480,
																  0,
																  0,
																  0});
            this.nupVerticalPos.ValueChanged += new System.EventHandler(this.nupVerticalPos_ValueChanged);
            // 
            // nupWidth
            // 
            this.nupWidth.Increment = new decimal(new int[] {
																10,
																0,
																0,
																0});
            this.nupWidth.Location = new System.Drawing.Point(88, 65);
            this.nupWidth.Maximum = new decimal(new int[] {
															  720,
															  0,
															  0,
															  0});
            this.nupWidth.Minimum = new decimal(new int[] {
															  40,
															  0,
															  0,
															  0});
            this.nupWidth.Name = "nupWidth";
            this.nupWidth.Size = new System.Drawing.Size(72, 22);
            this.nupWidth.TabIndex = 6;
            this.nupWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupWidth.Value = new decimal(new int[] {
															700,
															0,
															0,
															0});
            this.nupWidth.ValueChanged += new System.EventHandler(this.nupWidth_ValueChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 20);
            this.label3.TabIndex = 7;
            this.label3.Text = "Vertical:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 65);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 19);
            this.label4.TabIndex = 7;
            this.label4.Text = "Width";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 21);
            this.label2.TabIndex = 7;
            this.label2.Text = "Horizontal:";
            // 
            // nupVerticalScale
            // 
            this.nupVerticalScale.DecimalPlaces = 2;
            this.nupVerticalScale.Increment = new decimal(new int[] {
                                                                        5,
                                                                        0,
                                                                        0,
                                                                        131072});
            this.nupVerticalScale.Location = new System.Drawing.Point(28, 43);
            this.nupVerticalScale.Maximum = new decimal(new int[] {
                                                                      3,
                                                                      0,
                                                                      0,
                                                                      0});
            this.nupVerticalScale.Name = "nupVerticalScale";
            this.nupVerticalScale.Size = new System.Drawing.Size(48, 22);
            this.nupVerticalScale.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.nupVerticalScale, "Stretch the subtitle vertically.");
            this.nupVerticalScale.Value = new decimal(new int[] {
                                                                    10,
                                                                    0,
                                                                    0,
                                                                    65536});
            this.nupVerticalScale.ValueChanged += new System.EventHandler(this.nupVerticalScale_ValueChanged);
            // 
            // nupHorizontalScale
            // 
            this.nupHorizontalScale.DecimalPlaces = 2;
            this.nupHorizontalScale.Increment = new decimal(new int[] {
                                                                          5,
                                                                          0,
                                                                          0,
                                                                          131072});
            this.nupHorizontalScale.Location = new System.Drawing.Point(28, 21);
            this.nupHorizontalScale.Maximum = new decimal(new int[] {
                                                                        3,
                                                                        0,
                                                                        0,
                                                                        0});
            this.nupHorizontalScale.Name = "nupHorizontalScale";
            this.nupHorizontalScale.Size = new System.Drawing.Size(48, 22);
            this.nupHorizontalScale.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.nupHorizontalScale, "Stretch the subtitle horizontally.");
            this.nupHorizontalScale.Value = new decimal(new int[] {
                                                                      100,
                                                                      0,
                                                                      0,
                                                                      131072});
            this.nupHorizontalScale.ValueChanged += new System.EventHandler(this.nupHorizontalScale_ValueChanged);
            // 
            // groupBoxColors
            // 
            this.groupBoxColors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxColors.Controls.Add(this.cbAntialiasColor);
            this.groupBoxColors.Controls.Add(this.cbOutlineColor);
            this.groupBoxColors.Controls.Add(this.cbTextColor);
            this.groupBoxColors.Controls.Add(this.cbAntialiasTransparency);
            this.groupBoxColors.Controls.Add(this.cbOutlineTransparency);
            this.groupBoxColors.Controls.Add(this.cbTextTransparency);
            this.groupBoxColors.Controls.Add(this.cbBackgroundTransparency);
            this.groupBoxColors.Controls.Add(this.label10);
            this.groupBoxColors.Controls.Add(this.label11);
            this.groupBoxColors.Controls.Add(this.label12);
            this.groupBoxColors.Controls.Add(this.cbBackgroundColor);
            this.groupBoxColors.Controls.Add(this.label9);
            this.groupBoxColors.Location = new System.Drawing.Point(730, 80);
            this.groupBoxColors.Name = "groupBoxColors";
            this.groupBoxColors.Size = new System.Drawing.Size(255, 120);
            this.groupBoxColors.TabIndex = 18;
            this.groupBoxColors.TabStop = false;
            this.groupBoxColors.Text = "Set font colors ";
            this.toolTipPreview.SetToolTip(this.groupBoxColors, "Set the four colors for subtitles,\nand their transparency.");
            // 
            // cbAntialiasColor
            // 
            this.cbAntialiasColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbAntialiasColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntialiasColor.ItemHeight = 16;
            this.cbAntialiasColor.Location = new System.Drawing.Point(88, 88);
            this.cbAntialiasColor.Name = "cbAntialiasColor";
            this.cbAntialiasColor.Size = new System.Drawing.Size(72, 22);
            this.cbAntialiasColor.TabIndex = 17;
            this.cbAntialiasColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            this.cbAntialiasColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbColor_DrawItem);
            // 
            // cbOutlineColor
            // 
            this.cbOutlineColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbOutlineColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOutlineColor.ItemHeight = 16;
            this.cbOutlineColor.Location = new System.Drawing.Point(88, 63);
            this.cbOutlineColor.Name = "cbOutlineColor";
            this.cbOutlineColor.Size = new System.Drawing.Size(72, 22);
            this.cbOutlineColor.TabIndex = 16;
            this.cbOutlineColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            this.cbOutlineColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbColor_DrawItem);
            // 
            // cbTextColor
            // 
            this.cbTextColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbTextColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTextColor.ItemHeight = 16;
            this.cbTextColor.Location = new System.Drawing.Point(88, 40);
            this.cbTextColor.Name = "cbTextColor";
            this.cbTextColor.Size = new System.Drawing.Size(72, 22);
            this.cbTextColor.TabIndex = 15;
            this.cbTextColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            this.cbTextColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbColor_DrawItem);
            // 
            // cbAntialiasTransparency
            // 
            this.cbAntialiasTransparency.Location = new System.Drawing.Point(176, 88);
            this.cbAntialiasTransparency.Name = "cbAntialiasTransparency";
            this.cbAntialiasTransparency.Size = new System.Drawing.Size(72, 27);
            this.cbAntialiasTransparency.TabIndex = 7;
            this.cbAntialiasTransparency.Text = "Transp.";
            this.cbAntialiasTransparency.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // cbOutlineTransparency
            // 
            this.cbOutlineTransparency.Location = new System.Drawing.Point(176, 63);
            this.cbOutlineTransparency.Name = "cbOutlineTransparency";
            this.cbOutlineTransparency.Size = new System.Drawing.Size(72, 28);
            this.cbOutlineTransparency.TabIndex = 6;
            this.cbOutlineTransparency.Text = "Transp.";
            this.cbOutlineTransparency.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // cbTextTransparency
            // 
            this.cbTextTransparency.Location = new System.Drawing.Point(176, 40);
            this.cbTextTransparency.Name = "cbTextTransparency";
            this.cbTextTransparency.Size = new System.Drawing.Size(72, 27);
            this.cbTextTransparency.TabIndex = 5;
            this.cbTextTransparency.Text = "Transp.";
            this.cbTextTransparency.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // cbBackgroundTransparency
            // 
            this.cbBackgroundTransparency.Checked = true;
            this.cbBackgroundTransparency.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBackgroundTransparency.Location = new System.Drawing.Point(176, 16);
            this.cbBackgroundTransparency.Name = "cbBackgroundTransparency";
            this.cbBackgroundTransparency.Size = new System.Drawing.Size(72, 21);
            this.cbBackgroundTransparency.TabIndex = 4;
            this.cbBackgroundTransparency.Text = "Transp.";
            this.cbBackgroundTransparency.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(10, 63);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(86, 29);
            this.label10.TabIndex = 0;
            this.label10.Text = "Outline:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(10, 40);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(86, 28);
            this.label11.TabIndex = 0;
            this.label11.Text = "Text:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(10, 88);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(86, 27);
            this.label12.TabIndex = 0;
            this.label12.Text = "Anti-alias:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbBackgroundColor
            // 
            this.cbBackgroundColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbBackgroundColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBackgroundColor.ItemHeight = 16;
            this.cbBackgroundColor.Location = new System.Drawing.Point(88, 16);
            this.cbBackgroundColor.Name = "cbBackgroundColor";
            this.cbBackgroundColor.Size = new System.Drawing.Size(72, 22);
            this.cbBackgroundColor.TabIndex = 14;
            this.cbBackgroundColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            this.cbBackgroundColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbColor_DrawItem);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(10, 16);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(86, 27);
            this.label9.TabIndex = 0;
            this.label9.Text = "Background:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // contextMenuPreview
            // 
            this.contextMenuPreview.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                this.mbDVDplayback,
                                                                                                this.miStart,
                                                                                                this.miPause,
                                                                                                this.miStop,
                                                                                                this.miStep,
                                                                                                this.menuItem1,
                                                                                                this.menuItem35,
                                                                                                this.miNext,
                                                                                                this.miPrevious,
                                                                                                this.menuItem34,
                                                                                                this.miDVDinfo});
            // 
            // mbDVDplayback
            // 
            this.mbDVDplayback.Index = 0;
            this.mbDVDplayback.Text = "Open DVD";
            this.mbDVDplayback.Click += new System.EventHandler(this.mbDVDplayback_Click);
            // 
            // miStart
            // 
            this.miStart.Index = 1;
            this.miStart.Text = "Start";
            this.miStart.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miPause
            // 
            this.miPause.Index = 2;
            this.miPause.Text = "Pause";
            this.miPause.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miStop
            // 
            this.miStop.Index = 3;
            this.miStop.Text = "Stop";
            this.miStop.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miStep
            // 
            this.miStep.Index = 4;
            this.miStep.Text = "Step";
            this.miStep.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miNormal,
                                                                                       this.miIncrease,
                                                                                       this.miDecrease,
                                                                                       this.miDouble,
                                                                                       this.miHalf});
            this.menuItem1.Text = "Speed";
            this.menuItem1.Visible = false;
            // 
            // miNormal
            // 
            this.miNormal.Index = 0;
            this.miNormal.Text = "Normal";
            this.miNormal.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miIncrease
            // 
            this.miIncrease.Index = 1;
            this.miIncrease.Text = "Increase";
            this.miIncrease.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miDecrease
            // 
            this.miDecrease.Index = 2;
            this.miDecrease.Text = "Decrease";
            this.miDecrease.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miDouble
            // 
            this.miDouble.Index = 3;
            this.miDouble.Text = "Double";
            this.miDouble.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miHalf
            // 
            this.miHalf.Index = 4;
            this.miHalf.Text = "Half";
            this.miHalf.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // menuItem35
            // 
            this.menuItem35.Index = 6;
            this.menuItem35.Text = "-";
            // 
            // miNext
            // 
            this.miNext.Index = 7;
            this.miNext.Text = "Next chapter";
            this.miNext.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // miPrevious
            // 
            this.miPrevious.Index = 8;
            this.miPrevious.Text = "Previous chapter";
            this.miPrevious.Click += new System.EventHandler(this.miPlayback_Click);
            // 
            // menuItem34
            // 
            this.menuItem34.Index = 9;
            this.menuItem34.Text = "-";
            // 
            // miDVDinfo
            // 
            this.miDVDinfo.Index = 10;
            this.miDVDinfo.Text = "About";
            this.miDVDinfo.Click += new System.EventHandler(this.menuOptionVideoAttr_Click);
            // 
            // bOpenDVD
            // 
            this.bOpenDVD.Image = ((System.Drawing.Image)(resources.GetObject("bOpenDVD.Image")));
            this.bOpenDVD.Location = new System.Drawing.Point(16, 8);
            this.bOpenDVD.Name = "bOpenDVD";
            this.bOpenDVD.Size = new System.Drawing.Size(26, 25);
            this.bOpenDVD.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bOpenDVD, "Open a new DVD: select any IFO file in the directory which holds the VOB files.\nD" +
				"VD playback doesn\'t work if another app locks DirectX, like DVDShrink!");
            this.bOpenDVD.Click += new System.EventHandler(this.mbDVDplayback_Click);
            // 
            // bPbackStop
            // 
            this.bPbackStop.Image = ((System.Drawing.Image)(resources.GetObject("bPbackStop.Image")));
            this.bPbackStop.Location = new System.Drawing.Point(94, 8);
            this.bPbackStop.Name = "bPbackStop";
            this.bPbackStop.Size = new System.Drawing.Size(26, 25);
            this.bPbackStop.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bPbackStop, "Stop the DVD and display the subtitle positioning window.");
            this.bPbackStop.Click += new System.EventHandler(this.bPbackStop_Click);
            // 
            // bPbackPlay
            // 
            this.bPbackPlay.Image = ((System.Drawing.Image)(resources.GetObject("bPbackPlay.Image")));
            this.bPbackPlay.Location = new System.Drawing.Point(172, 8);
            this.bPbackPlay.Name = "bPbackPlay";
            this.bPbackPlay.Size = new System.Drawing.Size(26, 25);
            this.bPbackPlay.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bPbackPlay, "Play the movie.");
            this.bPbackPlay.Click += new System.EventHandler(this.menuPbackPlay_Click);
            // 
            // pPbackPause
            // 
            this.pPbackPause.Image = ((System.Drawing.Image)(resources.GetObject("pPbackPause.Image")));
            this.pPbackPause.Location = new System.Drawing.Point(146, 8);
            this.pPbackPause.Name = "pPbackPause";
            this.pPbackPause.Size = new System.Drawing.Size(26, 25);
            this.pPbackPause.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.pPbackPause, "Pause the movie. When paused, you can also synchronize\nthe DVD, and Jump to a part" +
				"icular subtitle.");
            this.pPbackPause.Click += new System.EventHandler(this.menuPbackPause_Click);
            // 
            // bNextChapt
            // 
            this.bNextChapt.Image = ((System.Drawing.Image)(resources.GetObject("bNextChapt.Image")));
            this.bNextChapt.Location = new System.Drawing.Point(198, 8);
            this.bNextChapt.Name = "bNextChapt";
            this.bNextChapt.Size = new System.Drawing.Size(26, 25);
            this.bNextChapt.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bNextChapt, "Previous Chapter.");
            this.bNextChapt.Click += new System.EventHandler(this.bpNextChapt_Click);
            // 
            // bPrevChapt
            // 
            this.bPrevChapt.Image = ((System.Drawing.Image)(resources.GetObject("bPrevChapt.Image")));
            this.bPrevChapt.Location = new System.Drawing.Point(224, 8);
            this.bPrevChapt.Name = "bPrevChapt";
            this.bPrevChapt.Size = new System.Drawing.Size(26, 25);
            this.bPrevChapt.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bPrevChapt, "Next Chapter.");
            this.bPrevChapt.Click += new System.EventHandler(this.bPrevChapt_Click);
            // 
            // bRootMenu
            // 
            this.bRootMenu.Image = ((System.Drawing.Image)(resources.GetObject("bRootMenu.Image")));
            this.bRootMenu.Location = new System.Drawing.Point(42, 8);
            this.bRootMenu.Name = "bRootMenu";
            this.bRootMenu.Size = new System.Drawing.Size(26, 25);
            this.bRootMenu.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bRootMenu, "Show root menu, if present.");
            this.bRootMenu.Click += new System.EventHandler(this.menuOptionRootMenu_Click);
            // 
            // bTitleMenu
            // 
            this.bTitleMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.bTitleMenu.Location = new System.Drawing.Point(68, 8);
            this.bTitleMenu.Name = "bTitleMenu";
            this.bTitleMenu.Size = new System.Drawing.Size(26, 25);
            this.bTitleMenu.TabIndex = 0;
            this.bTitleMenu.Text = "T";
            this.toolTipPreview.SetToolTip(this.bTitleMenu, "Show title menu, if present.");
            this.bTitleMenu.Click += new System.EventHandler(this.menuOptionTitleMenu_Click);
            // 
            // bJump2Subtitle
            // 
            this.bJump2Subtitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.bJump2Subtitle.Location = new System.Drawing.Point(128, 40);
            this.bJump2Subtitle.Name = "bJump2Subtitle";
            this.bJump2Subtitle.Size = new System.Drawing.Size(32, 30);
            this.bJump2Subtitle.TabIndex = 0;
            this.bJump2Subtitle.Text = "J";
            this.toolTipPreview.SetToolTip(this.bJump2Subtitle, "Start playing two seconds before the current subtitle.");
            this.bJump2Subtitle.Click += new System.EventHandler(this.jump2Subtitle_Click);
            // 
            // gbDVDSync
            // 
            this.gbDVDSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbDVDSync.Controls.Add(this.bSynchronize);
            this.gbDVDSync.Controls.Add(this.bSetSubtitle);
            this.gbDVDSync.Controls.Add(this.bDelSubtitle);
            this.gbDVDSync.Controls.Add(this.listViewEx2);
            this.gbDVDSync.Location = new System.Drawing.Point(730, 328);
            this.gbDVDSync.Name = "gbDVDSync";
            this.gbDVDSync.Size = new System.Drawing.Size(255, 120);
            this.gbDVDSync.TabIndex = 24;
            this.gbDVDSync.TabStop = false;
            this.gbDVDSync.Text = "Synchronize with DVD";
            this.toolTipPreview.SetToolTip(this.gbDVDSync, "Pause the DVD, select the subtitle that\nshould appear at this time, and insert " +
				"Sub.");
            // 
            // bSynchronize
            // 
            this.bSynchronize.Enabled = false;
            this.bSynchronize.Location = new System.Drawing.Point(160, 88);
            this.bSynchronize.Name = "bSynchronize";
            this.bSynchronize.Size = new System.Drawing.Size(88, 24);
            this.bSynchronize.TabIndex = 2;
            this.bSynchronize.Text = "Synchronize";
            this.bSynchronize.Click += new System.EventHandler(this.bSynchronize_Click);
            // 
            // bSetSubtitle
            // 
            this.bSetSubtitle.Location = new System.Drawing.Point(160, 24);
            this.bSetSubtitle.Name = "bSetSubtitle";
            this.bSetSubtitle.Size = new System.Drawing.Size(88, 24);
            this.bSetSubtitle.TabIndex = 1;
            this.bSetSubtitle.Text = "Insert sub";
            this.toolTipPreview.SetToolTip(this.bSetSubtitle, "Select which subtitle you want to display at the current time.");
            this.bSetSubtitle.Click += new System.EventHandler(this.bSetSubtitle_Click);
            // 
            // bDelSubtitle
            // 
            this.bDelSubtitle.Enabled = false;
            this.bDelSubtitle.Location = new System.Drawing.Point(160, 57);
            this.bDelSubtitle.Name = "bDelSubtitle";
            this.bDelSubtitle.Size = new System.Drawing.Size(88, 24);
            this.bDelSubtitle.TabIndex = 1;
            this.bDelSubtitle.Text = "Delete sub";
            this.toolTipPreview.SetToolTip(this.bDelSubtitle, "Delete the selected subtitle.");
            this.bDelSubtitle.Click += new System.EventHandler(this.bDelSubtitle_Click);
            // 
            // listViewEx2
            // 
            this.listViewEx2.AllowColumnReorder = true;
            this.listViewEx2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.liTime,
																						  this.liNumber});
            this.listViewEx2.DoubleClickActivation = false;
            this.listViewEx2.FullRowSelect = true;
            this.listViewEx2.Location = new System.Drawing.Point(8, 24);
            this.listViewEx2.Name = "listViewEx2";
            this.listViewEx2.Size = new System.Drawing.Size(144, 88);
            this.listViewEx2.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewEx2.TabIndex = 0;
            this.listViewEx2.View = System.Windows.Forms.View.Details;
            this.listViewEx2.SubItemClicked += new ListViewEx.SubItemEventHandler(this.listViewEx2_SubItemClicked);
            // 
            // liTime
            // 
            this.liTime.Text = "      At time";
            this.liTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.liTime.Width = 90;
            // 
            // liNumber
            // 
            this.liNumber.Text = "No.  ";
            this.liNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.liNumber.Width = 50;
            // 
            // bABrepeat
            // 
            this.bABrepeat.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.bABrepeat.Location = new System.Drawing.Point(88, 40);
            this.bABrepeat.Name = "bABrepeat";
            this.bABrepeat.Size = new System.Drawing.Size(32, 30);
            this.bABrepeat.TabIndex = 16;
            this.bABrepeat.Text = "AB";
            this.toolTipPreview.SetToolTip(this.bABrepeat, "A-B repeat mode for adding new subtitles to a DVD (CTRL-A).");
            this.bABrepeat.Click += new System.EventHandler(this.bABrepeat_Click);
            // 
            // bItalic
            // 
            this.bItalic.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.bItalic.Location = new System.Drawing.Point(48, 40);
            this.bItalic.Name = "bItalic";
            this.bItalic.Size = new System.Drawing.Size(32, 30);
            this.bItalic.TabIndex = 15;
            this.bItalic.Text = "i";
            this.toolTipPreview.SetToolTip(this.bItalic, "Toggle ITALIC for current subtitle (CTRL-I).");
            this.bItalic.Click += new System.EventHandler(this.bFormatStyle_Click);
            // 
            // bBold
            // 
            this.bBold.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.bBold.Location = new System.Drawing.Point(8, 40);
            this.bBold.Name = "bBold";
            this.bBold.Size = new System.Drawing.Size(32, 30);
            this.bBold.TabIndex = 14;
            this.bBold.Text = "B";
            this.toolTipPreview.SetToolTip(this.bBold, "Toggle BOLD for current subtitle (CTRL-B).");
            this.bBold.Click += new System.EventHandler(this.bFormatStyle_Click);
            // 
            // bAlignLeft
            // 
            this.bAlignLeft.Image = ((System.Drawing.Image)(resources.GetObject("bAlignLeft.Image")));
            this.bAlignLeft.Location = new System.Drawing.Point(8, 8);
            this.bAlignLeft.Name = "bAlignLeft";
            this.bAlignLeft.Size = new System.Drawing.Size(32, 30);
            this.bAlignLeft.TabIndex = 11;
            this.toolTipPreview.SetToolTip(this.bAlignLeft, "Align current subtitle to the left  (CTRL-L).");
            this.bAlignLeft.Click += new System.EventHandler(this.bAlign_Click);
            // 
            // bAlignCentre
            // 
            this.bAlignCentre.Image = ((System.Drawing.Image)(resources.GetObject("bAlignCentre.Image")));
            this.bAlignCentre.Location = new System.Drawing.Point(48, 8);
            this.bAlignCentre.Name = "bAlignCentre";
            this.bAlignCentre.Size = new System.Drawing.Size(32, 30);
            this.bAlignCentre.TabIndex = 12;
            this.toolTipPreview.SetToolTip(this.bAlignCentre, "Centre current subtitle.");
            this.bAlignCentre.Click += new System.EventHandler(this.bAlign_Click);
            // 
            // bAlignRight
            // 
            this.bAlignRight.Image = ((System.Drawing.Image)(resources.GetObject("bAlignRight.Image")));
            this.bAlignRight.Location = new System.Drawing.Point(88, 8);
            this.bAlignRight.Name = "bAlignRight";
            this.bAlignRight.Size = new System.Drawing.Size(32, 30);
            this.bAlignRight.TabIndex = 13;
            this.toolTipPreview.SetToolTip(this.bAlignRight, "Align current subtitle to the right (CTRL-R).");
            this.bAlignRight.Click += new System.EventHandler(this.bAlign_Click);
            // 
            // cbInsertSymbol
            // 
            this.cbInsertSymbol.Location = new System.Drawing.Point(8, 72);
            this.cbInsertSymbol.Name = "cbInsertSymbol";
            this.cbInsertSymbol.Size = new System.Drawing.Size(152, 24);
            this.cbInsertSymbol.TabIndex = 28;
            this.cbInsertSymbol.Text = "Insert auto-text";
            this.toolTipPreview.SetToolTip(this.cbInsertSymbol, "Insert the shortcut at the beginning of the string, or use <s KEY/>,\nwhere KEY is" +
				" chosen from the list, to insert it manually.");
            this.cbInsertSymbol.Visible = false;
            this.cbInsertSymbol.SelectedIndexChanged += new System.EventHandler(this.cbInsertSymbol_SelectedIndexChanged);
            // 
            // bPbackPlayBackwards
            // 
            this.bPbackPlayBackwards.Image = ((System.Drawing.Image)(resources.GetObject("bPbackPlayBackwards.Image")));
            this.bPbackPlayBackwards.Location = new System.Drawing.Point(120, 8);
            this.bPbackPlayBackwards.Name = "bPbackPlayBackwards";
            this.bPbackPlayBackwards.Size = new System.Drawing.Size(26, 25);
            this.bPbackPlayBackwards.TabIndex = 0;
            this.toolTipPreview.SetToolTip(this.bPbackPlayBackwards, "Play the movie.");
            this.bPbackPlayBackwards.Click += new System.EventHandler(this.bPbackPlayBackwards_Click);
            // 
            // trackBarDVDpos
            // 
            this.trackBarDVDpos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBarDVDpos.Enabled = false;
            this.trackBarDVDpos.Location = new System.Drawing.Point(730, 40);
            this.trackBarDVDpos.Name = "trackBarDVDpos";
            this.trackBarDVDpos.Size = new System.Drawing.Size(264, 56);
            this.trackBarDVDpos.TabIndex = 25;
            this.trackBarDVDpos.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.toolTipPreview.SetToolTip(this.trackBarDVDpos, "Scan through the movie.");
            this.trackBarDVDpos.Scroll += new System.EventHandler(this.trackBarDVDpos_Scroll);
            // 
            // bFind
            // 
            this.bFind.Enabled = false;
            this.bFind.Image = ((System.Drawing.Image)(resources.GetObject("bFind.Image")));
            this.bFind.Location = new System.Drawing.Point(128, 8);
            this.bFind.Name = "bFind";
            this.bFind.Size = new System.Drawing.Size(32, 30);
            this.bFind.TabIndex = 16;
            this.toolTipPreview.SetToolTip(this.bFind, "Find a simple string of text (CTRL-F).");
            this.bFind.Click += new System.EventHandler(this.bFind_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.nupVerticalScale);
            this.groupBox1.Controls.Add(this.nupHorizontalScale);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(898, 208);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(88, 72);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Stretch";
            this.toolTipPreview.SetToolTip(this.groupBox1, "Stretch the subtitle horizontally and/or vertically.");
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "X:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(24, 23);
            this.label5.TabIndex = 1;
            this.label5.Text = "Y:";
            // 
            // bWizard
            // 
            this.bWizard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bWizard.Location = new System.Drawing.Point(730, 456);
            this.bWizard.Name = "bWizard";
            this.bWizard.Size = new System.Drawing.Size(256, 24);
            this.bWizard.TabIndex = 34;
            this.bWizard.Text = "Create SUP and return to wizard";
            this.toolTipPreview.SetToolTip(this.bWizard, "Create the SUP and start the wizard again.");
            this.bWizard.Visible = false;
            this.bWizard.Click += new System.EventHandler(this.bWizard_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.nupLineHeight);
            this.groupBox2.Location = new System.Drawing.Point(898, 280);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(88, 40);
            this.groupBox2.TabIndex = 33;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Line height";
            this.toolTipPreview.SetToolTip(this.groupBox2, "Set the vertical distance between lines.");
            // 
            // nupLineHeight
            // 
            this.nupLineHeight.DecimalPlaces = 2;
            this.nupLineHeight.Increment = new decimal(new int[] {
																	  5,
																	  0,
																	  0,
																	  131072});
            this.nupLineHeight.Location = new System.Drawing.Point(28, 16);
            this.nupLineHeight.Name = "nupLineHeight";
            this.nupLineHeight.Size = new System.Drawing.Size(48, 22);
            this.nupLineHeight.TabIndex = 0;
            this.nupLineHeight.Value = new decimal(new int[] {
																 100,
																 0,
																 0,
																 131072});
            this.nupLineHeight.ValueChanged += new System.EventHandler(this.nupLineHeight_ValueChanged);
            // 
            // panelDVDbuttons
            // 
            this.panelDVDbuttons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDVDbuttons.Controls.Add(this.pPbackPause);
            this.panelDVDbuttons.Controls.Add(this.bPbackPlayBackwards);
            this.panelDVDbuttons.Controls.Add(this.bTitleMenu);
            this.panelDVDbuttons.Controls.Add(this.bRootMenu);
            this.panelDVDbuttons.Controls.Add(this.bOpenDVD);
            this.panelDVDbuttons.Controls.Add(this.bPbackStop);
            this.panelDVDbuttons.Controls.Add(this.bPbackPlay);
            this.panelDVDbuttons.Controls.Add(this.bNextChapt);
            this.panelDVDbuttons.Controls.Add(this.bPrevChapt);
            this.panelDVDbuttons.Controls.Add(this.labelDVDbuttons);
            this.panelDVDbuttons.Location = new System.Drawing.Point(730, 0);
            this.panelDVDbuttons.Name = "panelDVDbuttons";
            this.panelDVDbuttons.Size = new System.Drawing.Size(255, 40);
            this.panelDVDbuttons.TabIndex = 19;
            // 
            // labelDVDbuttons
            // 
            this.labelDVDbuttons.Location = new System.Drawing.Point(8, 3);
            this.labelDVDbuttons.Name = "labelDVDbuttons";
            this.labelDVDbuttons.Size = new System.Drawing.Size(240, 33);
            this.labelDVDbuttons.TabIndex = 1;
            this.labelDVDbuttons.Text = "DVD playback not available (install DirectX and DVD decoder)";
            this.labelDVDbuttons.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelDVDbuttons.Visible = false;
            // 
            // listViewEx1
            // 
            this.listViewEx1.AllowColumnReorder = true;
            this.listViewEx1.AllowDrop = true;
            this.listViewEx1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.listViewEx1.CheckBoxes = true;
            this.listViewEx1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.chChecked,
																						   this.chNumber,
																						   this.chShow,
																						   this.chHide,
																						   this.chOverride,
																						   this.chText});
            this.listViewEx1.ContextMenu = this.contextMenuListView;
            this.listViewEx1.DoubleClickActivation = false;
            this.listViewEx1.FullRowSelect = true;
            this.listViewEx1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewEx1.Location = new System.Drawing.Point(0, 554);
            this.listViewEx1.MultiSelect = false;
            this.listViewEx1.Name = "listViewEx1";
            this.listViewEx1.Size = new System.Drawing.Size(810, 92);
            this.listViewEx1.TabIndex = 20;
            this.listViewEx1.View = System.Windows.Forms.View.Details;
            this.listViewEx1.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewEx1_DragEnter);
            this.listViewEx1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewEx1_DragDrop);
            this.listViewEx1.SelectedIndexChanged += new System.EventHandler(this.listViewEx1_SelectedIndexChanged);
            this.listViewEx1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewEx1_DragEnter);
            this.listViewEx1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewEx1_ItemCheck);
            this.listViewEx1.SubItemClicked += new ListViewEx.SubItemEventHandler(this.listViewEx1_SubItemClicked);
            // 
            // chChecked
            // 
            this.chChecked.Text = "";
            this.chChecked.Width = 26;
            // 
            // chNumber
            // 
            this.chNumber.Text = "No.";
            this.chNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chNumber.Width = 40;
            // 
            // chShow
            // 
            this.chShow.Text = "Show";
            this.chShow.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chShow.Width = 90;
            // 
            // chHide
            // 
            this.chHide.Text = "Hide";
            this.chHide.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chHide.Width = 90;
            // 
            // chOverride
            // 
            this.chOverride.Text = "Override";
            this.chOverride.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chOverride.Width = 0;
            // 
            // chText
            // 
            this.chText.Text = "Text";
            this.chText.Width = 558;
            // 
            // contextMenuListView
            // 
            this.contextMenuListView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                 this.miSplitSub,
                                                                                                 this.miRemoveLineBreak,
                                                                                                 this.miFixTooLongLines,
                                                                                                 this.menuItem17,
                                                                                                 this.miGotoLongSub,
                                                                                                 this.miOnlyShowErrorSubs,
                                                                                                 this.menuItem24,
                                                                                                 this.miInsertSubBefore,
                                                                                                 this.miInsertSub,
                                                                                                 this.menuItem20,
                                                                                                 this.miDeleteSub,
                                                                                                 this.menuItem26,
                                                                                                 this.miSelectAll,
                                                                                                 this.miUnselectAll,
                                                                                                 this.menuItem30,
                                                                                                 this.menuItem32,
                                                                                                 this.menuItem23});
            // 
            // miSplitSub
            // 
            this.miSplitSub.Index = 0;
            this.miSplitSub.Text = "Split subtitle at |";
            this.miSplitSub.Click += new System.EventHandler(this.miSplitSub_Click);
            // 
            // miRemoveLineBreak
            // 
            this.miRemoveLineBreak.Index = 1;
            this.miRemoveLineBreak.Text = "Remove line break";
            this.miRemoveLineBreak.Click += new System.EventHandler(this.miRemoveLineBreak_Click);
            // 
            // miFixTooLongLines
            // 
            this.miFixTooLongLines.Index = 2;
            this.miFixTooLongLines.Text = "Fix lines that are too long";
            this.miFixTooLongLines.Click += new System.EventHandler(this.miFixTooLongLines_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 3;
            this.menuItem17.Text = "-";
            // 
            // miGotoLongSub
            // 
            this.miGotoLongSub.Index = 4;
            this.miGotoLongSub.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            this.miGotoLongSub.Text = "Go to too long subtitle";
            this.miGotoLongSub.Click += new System.EventHandler(this.miGotoLongSub_Click);
            // 
            // miOnlyShowErrorSubs
            // 
            this.miOnlyShowErrorSubs.Index = 5;
            this.miOnlyShowErrorSubs.Text = "Only show subtitles with errors";
            this.miOnlyShowErrorSubs.Click += new System.EventHandler(this.miOnlyShowErrorSubs_Click);
            // 
            // menuItem24
            // 
            this.menuItem24.Index = 6;
            this.menuItem24.Text = "-";
            // 
            // miInsertSubBefore
            // 
            this.miInsertSubBefore.Index = 7;
            this.miInsertSubBefore.Text = "Insert subtitle (before)";
            this.miInsertSubBefore.Click += new System.EventHandler(this.miInsertSub_Click);
            // 
            // miInsertSub
            // 
            this.miInsertSub.Index = 8;
            this.miInsertSub.Shortcut = System.Windows.Forms.Shortcut.Ins;
            this.miInsertSub.Text = "Insert subtitle (after)";
            this.miInsertSub.Click += new System.EventHandler(this.miInsertSub_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 9;
            this.menuItem20.Text = "-";
            // 
            // miDeleteSub
            // 
            this.miDeleteSub.Index = 10;
            this.miDeleteSub.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.miDeleteSub.Text = "Delete subtitle";
            this.miDeleteSub.Click += new System.EventHandler(this.miDeleteSub_Click);
            // 
            // menuItem26
            // 
            this.menuItem26.Index = 11;
            this.menuItem26.Text = "-";
            // 
            // miSelectAll
            // 
            this.miSelectAll.Index = 12;
            this.miSelectAll.Text = "Select all subtitles";
            this.miSelectAll.Click += new System.EventHandler(this.miSelectAll_Click);
            // 
            // miUnselectAll
            // 
            this.miUnselectAll.Index = 13;
            this.miUnselectAll.Text = "Unselect all subtitles";
            this.miUnselectAll.Click += new System.EventHandler(this.miSelectAll_Click);
            // 
            // menuItem30
            // 
            this.menuItem30.Index = 14;
            this.menuItem30.Text = "Unselect lines with http or @";
            this.menuItem30.Click += new System.EventHandler(this.miDeselectLines_Click);
            // 
            // menuItem32
            // 
            this.menuItem32.Index = 15;
            this.menuItem32.Text = "-";
            // 
            // menuItem23
            // 
            this.menuItem23.Index = 16;
            this.menuItem23.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.miEditCurrentSubtitle,
                                                                                        this.miEditSubtitleStartTime,
                                                                                        this.miEditSubtitleEndTime});
            this.menuItem23.Text = "Edit current subtitle...";
            // 
            // miEditCurrentSubtitle
            // 
            this.miEditCurrentSubtitle.Index = 0;
            this.miEditCurrentSubtitle.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.miEditCurrentSubtitle.Text = "text";
            this.miEditCurrentSubtitle.Click += new System.EventHandler(this.miEditCurrentSubtitle_Click);
            // 
            // miEditSubtitleStartTime
            // 
            this.miEditSubtitleStartTime.Index = 1;
            this.miEditSubtitleStartTime.Shortcut = System.Windows.Forms.Shortcut.CtrlF2;
            this.miEditSubtitleStartTime.Text = "start time";
            this.miEditSubtitleStartTime.Click += new System.EventHandler(this.miEditSubtitleStartTime_Click);
            // 
            // miEditSubtitleEndTime
            // 
            this.miEditSubtitleEndTime.Index = 2;
            this.miEditSubtitleEndTime.Shortcut = System.Windows.Forms.Shortcut.AltF2;
            this.miEditSubtitleEndTime.Text = "end time";
            this.miEditSubtitleEndTime.Click += new System.EventHandler(this.miEditSubtitleEndTime_Click);
            // 
            // textBoxSubtitle
            // 
            this.textBoxSubtitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxSubtitle.Location = new System.Drawing.Point(592, 440);
            this.textBoxSubtitle.Name = "textBoxSubtitle";
            this.textBoxSubtitle.TabIndex = 21;
            this.textBoxSubtitle.Text = "textBoxSubtitle";
            this.textBoxSubtitle.Visible = false;
            this.textBoxSubtitle.TextChanged += new System.EventHandler(this.textBoxSubtitle_TextChanged);
            this.textBoxSubtitle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSubtitle_KeyDown);
            this.textBoxSubtitle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSubtitle_KeyPress_1);
            // 
            // textBoxShow
            // 
            this.textBoxShow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxShow.Location = new System.Drawing.Point(592, 472);
            this.textBoxShow.Name = "textBoxShow";
            this.textBoxShow.TabIndex = 22;
            this.textBoxShow.Text = "textBoxShow";
            this.textBoxShow.Visible = false;
            this.textBoxShow.TextChanged += new System.EventHandler(this.textBoxShow_TextChanged);
            this.textBoxShow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxShow_KeyDown);
            this.textBoxShow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBoxShow_MouseDown);
            this.textBoxShow.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxShow_KeyPress);
            // 
            // textBoxHide
            // 
            this.textBoxHide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxHide.Location = new System.Drawing.Point(592, 504);
            this.textBoxHide.Name = "textBoxHide";
            this.textBoxHide.TabIndex = 23;
            this.textBoxHide.Text = "textBoxHide";
            this.textBoxHide.Visible = false;
            this.textBoxHide.TextChanged += new System.EventHandler(this.textBoxShow_TextChanged);
            this.textBoxHide.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxShow_KeyDown);
            this.textBoxHide.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBoxShow_MouseDown);
            this.textBoxHide.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxShow_KeyPress);
            // 
            // textBoxSyncTime
            // 
            this.textBoxSyncTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxSyncTime.Location = new System.Drawing.Point(592, 408);
            this.textBoxSyncTime.Name = "textBoxSyncTime";
            this.textBoxSyncTime.TabIndex = 22;
            this.textBoxSyncTime.Text = "textBoxSyncTime";
            this.textBoxSyncTime.Visible = false;
            this.textBoxSyncTime.TextChanged += new System.EventHandler(this.textBoxShow_TextChanged);
            this.textBoxSyncTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxShow_KeyDown);
            this.textBoxSyncTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBoxShow_MouseDown);
            this.textBoxSyncTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSyncTime_KeyPress);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.miFiles,
                                                                                      this.menuItem27,
                                                                                      this.miFormatting,
                                                                                      this.menuItem21,
                                                                                      this.miSettings,
                                                                                      this.menuItem22,
                                                                                      this.miSynchronize,
                                                                                      this.menuItem9,
                                                                                      this.menuItem6});
            // 
            // miFiles
            // 
            this.miFiles.Index = 0;
            this.miFiles.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.miExpressMode,
                                                                                     this.menuItem8,
                                                                                     this.miOpenSubtitle,
                                                                                     this.miAddSubtitles,
                                                                                     this.menuItem37,
                                                                                     this.miCreateNewSubtitleFile,
                                                                                     this.menuItem5,
                                                                                     this.miOpenIFO,
                                                                                     this.menuItem16,
                                                                                     this.miSave,
                                                                                     this.miSaveAs,
                                                                                     this.menuItem19,
                                                                                     this.miSaveSRT,
                                                                                     this.miSaveSRTas,
                                                                                     this.menuItem7,
                                                                                     this.miExit});
            this.miFiles.Text = "&File";
            // 
            // miExpressMode
            // 
            this.miExpressMode.Index = 0;
            this.miExpressMode.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
            this.miExpressMode.Text = "Express mode";
            this.miExpressMode.Click += new System.EventHandler(this.miExpressMode_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 1;
            this.menuItem8.Text = "-";
            // 
            // miOpenSubtitle
            // 
            this.miOpenSubtitle.Index = 2;
            this.miOpenSubtitle.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.miOpenSubtitle.Text = "Open text subtitles";
            this.miOpenSubtitle.Click += new System.EventHandler(this.IDButtonBrowseSRT_Click);
            // 
            // miAddSubtitles
            // 
            this.miAddSubtitles.Index = 3;
            this.miAddSubtitles.Shortcut = System.Windows.Forms.Shortcut.CtrlJ;
            this.miAddSubtitles.Text = "Join subtitle files";
            this.miAddSubtitles.Click += new System.EventHandler(this.miAddSubtitles_Click);
            // 
            // menuItem37
            // 
            this.menuItem37.Index = 4;
            this.menuItem37.Text = "-";
            // 
            // miCreateNewSubtitleFile
            // 
            this.miCreateNewSubtitleFile.Index = 5;
            this.miCreateNewSubtitleFile.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.miCreateNewSubtitleFile.Text = "Create subtitle file";
            this.miCreateNewSubtitleFile.Click += new System.EventHandler(this.miCreateNewSubtitleFile_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 6;
            this.menuItem5.Text = "-";
            // 
            // miOpenIFO
            // 
            this.miOpenIFO.Index = 7;
            this.miOpenIFO.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.miOpenIFO.Text = "Open IFO";
            this.miOpenIFO.Click += new System.EventHandler(this.IDButtonBrowseRef_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 8;
            this.menuItem16.Text = "-";
            // 
            // miSave
            // 
            this.miSave.Index = 9;
            this.miSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.miSave.Text = "Save SUP";
            this.miSave.Click += new System.EventHandler(this.IDButtonStart_Click);
            // 
            // miSaveAs
            // 
            this.miSaveAs.Index = 10;
            this.miSaveAs.Text = "Save SUP as ...";
            this.miSaveAs.Click += new System.EventHandler(this.IDButtonBrowseOutput_Click);
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 11;
            this.menuItem19.Text = "-";
            // 
            // miSaveSRT
            // 
            this.miSaveSRT.Index = 12;
            this.miSaveSRT.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
            this.miSaveSRT.Text = "Save SRT";
            this.miSaveSRT.Click += new System.EventHandler(this.bSaveSubtitles_Click);
            // 
            // miSaveSRTas
            // 
            this.miSaveSRTas.Index = 13;
            this.miSaveSRTas.Text = "Save SRT as ...";
            this.miSaveSRTas.Click += new System.EventHandler(this.miSaveSRTas_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 14;
            this.menuItem7.Text = "-";
            // 
            // miExit
            // 
            this.miExit.Index = 15;
            this.miExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.miExit.Text = "E&xit";
            this.miExit.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // menuItem27
            // 
            this.menuItem27.Index = 1;
            this.menuItem27.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.menuItem42,
                                                                                        this.menuItem36,
                                                                                        this.menuItem41,
                                                                                        this.menuItem40,
                                                                                        this.miFind});
            this.menuItem27.Text = "&Edit";
            // 
            // menuItem42
            // 
            this.menuItem42.Index = 0;
            this.menuItem42.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miEditText,
                                                                                       this.miEditStartTime,
                                                                                       this.miEditEndTime});
            this.menuItem42.Text = "Edit subtitle";
            // 
            // miEditText
            // 
            this.miEditText.Index = 0;
            this.miEditText.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.miEditText.Text = "Text";
            this.miEditText.Click += new System.EventHandler(this.miEditText_Click);
            // 
            // miEditStartTime
            // 
            this.miEditStartTime.Index = 1;
            this.miEditStartTime.Shortcut = System.Windows.Forms.Shortcut.CtrlF2;
            this.miEditStartTime.Text = "Start time";
            this.miEditStartTime.Click += new System.EventHandler(this.miEditStartTime_Click);
            // 
            // miEditEndTime
            // 
            this.miEditEndTime.Index = 2;
            this.miEditEndTime.Shortcut = System.Windows.Forms.Shortcut.AltF2;
            this.miEditEndTime.Text = "End time";
            this.miEditEndTime.Click += new System.EventHandler(this.miEditEndTime_Click);
            // 
            // menuItem36
            // 
            this.menuItem36.Index = 1;
            this.menuItem36.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.miAlignLeft,
                                                                                        this.miAlignCentre,
                                                                                        this.miAlignRight});
            this.menuItem36.Text = "Align subtitle";
            // 
            // miAlignLeft
            // 
            this.miAlignLeft.Index = 0;
            this.miAlignLeft.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.miAlignLeft.Text = "Left";
            this.miAlignLeft.Click += new System.EventHandler(this.miAlignLeft_Click);
            // 
            // miAlignCentre
            // 
            this.miAlignCentre.Index = 1;
            this.miAlignCentre.Text = "Centre";
            this.miAlignCentre.Click += new System.EventHandler(this.miAlignCentre_Click);
            // 
            // miAlignRight
            // 
            this.miAlignRight.Index = 2;
            this.miAlignRight.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.miAlignRight.Text = "Right";
            this.miAlignRight.Click += new System.EventHandler(this.miAlignRight_Click);
            // 
            // menuItem41
            // 
            this.menuItem41.Index = 2;
            this.menuItem41.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.miBold,
                                                                                        this.miItalic,
                                                                                        this.miUnderline});
            this.menuItem41.Text = "Format subtitle";
            // 
            // miBold
            // 
            this.miBold.Index = 0;
            this.miBold.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
            this.miBold.Text = "Bold font";
            this.miBold.Click += new System.EventHandler(this.miBold_Click);
            // 
            // miItalic
            // 
            this.miItalic.Index = 1;
            this.miItalic.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            this.miItalic.Text = "Italic font";
            this.miItalic.Click += new System.EventHandler(this.miItalic_Click);
            // 
            // miUnderline
            // 
            this.miUnderline.Index = 2;
            this.miUnderline.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
            this.miUnderline.Text = "Underline font";
            this.miUnderline.Click += new System.EventHandler(this.miUnderline_Click);
            // 
            // menuItem40
            // 
            this.menuItem40.Index = 3;
            this.menuItem40.Text = "-";
            // 
            // miFind
            // 
            this.miFind.Index = 4;
            this.miFind.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.miFind.Text = "Find text";
            this.miFind.Click += new System.EventHandler(this.miFind_Click);
            // 
            // miFormatting
            // 
            this.miFormatting.Index = 2;
            this.miFormatting.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.menuItemPAL_NTSC,
                                                                                          this.menuItem31,
                                                                                          this.miChangeFont,
                                                                                          this.miOutline,
                                                                                          this.menuItem2,
                                                                                          this.miAutoWrap,
                                                                                          this.miRendering,
                                                                                          this.menuItem18,
                                                                                          this.miVA,
                                                                                          this.menuItem33,
                                                                                          this.miWritingTopDown,
                                                                                          this.miCodePages});
            this.miFormatting.Text = "F&ormatting";
            // 
            // menuItemPAL_NTSC
            // 
            this.menuItemPAL_NTSC.Index = 0;
            this.menuItemPAL_NTSC.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.miOverrideIFO,
                                                                                             this.menuItemPAL,
                                                                                             this.menuItemNTSC});
            this.menuItemPAL_NTSC.Text = "Video format (PAL/NTSC)";
            this.menuItemPAL_NTSC.Popup += new System.EventHandler(this.menuItemPAL_NTSC_Popup);
            // 
            // miOverrideIFO
            // 
            this.miOverrideIFO.Index = 0;
            this.miOverrideIFO.Text = "\"Override IFO settings\"";
            this.miOverrideIFO.Visible = false;
            // 
            // menuItemPAL
            // 
            this.menuItemPAL.Index = 1;
            this.menuItemPAL.RadioCheck = true;
            this.menuItemPAL.Text = "PAL";
            this.menuItemPAL.Click += new System.EventHandler(this.SelectPAL_NTSC_CheckedChanged);
            // 
            // menuItemNTSC
            // 
            this.menuItemNTSC.Index = 2;
            this.menuItemNTSC.RadioCheck = true;
            this.menuItemNTSC.Text = "NTSC";
            this.menuItemNTSC.Click += new System.EventHandler(this.SelectPAL_NTSC_CheckedChanged);
            // 
            // menuItem31
            // 
            this.menuItem31.Index = 1;
            this.menuItem31.Text = "-";
            // 
            // miChangeFont
            // 
            this.miChangeFont.Index = 2;
            this.miChangeFont.Text = "Change font";
            this.miChangeFont.Click += new System.EventHandler(this.bFont_Click);
            // 
            // miOutline
            // 
            this.miOutline.Index = 3;
            this.miOutline.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.miOutline0,
                                                                                      this.miOutline1,
                                                                                      this.miOutline2,
                                                                                      this.miOutline3,
                                                                                      this.miOutline4,
                                                                                      this.miOutline5,
                                                                                      this.miOutline6,
                                                                                      this.miOutline7,
                                                                                      this.miOutline8});
            this.miOutline.Text = "Outline width";
            this.miOutline.Popup += new System.EventHandler(this.miOutline_Popup);
            // 
            // miOutline0
            // 
            this.miOutline0.Index = 0;
            this.miOutline0.Text = "0";
            this.miOutline0.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline1
            // 
            this.miOutline1.Index = 1;
            this.miOutline1.RadioCheck = true;
            this.miOutline1.Text = "1";
            this.miOutline1.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline2
            // 
            this.miOutline2.Index = 2;
            this.miOutline2.RadioCheck = true;
            this.miOutline2.Text = "2";
            this.miOutline2.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline3
            // 
            this.miOutline3.Index = 3;
            this.miOutline3.RadioCheck = true;
            this.miOutline3.Text = "3";
            this.miOutline3.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline4
            // 
            this.miOutline4.Index = 4;
            this.miOutline4.RadioCheck = true;
            this.miOutline4.Text = "4";
            this.miOutline4.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline5
            // 
            this.miOutline5.Index = 5;
            this.miOutline5.RadioCheck = true;
            this.miOutline5.Text = "5";
            this.miOutline5.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline6
            // 
            this.miOutline6.Index = 6;
            this.miOutline6.Text = "6";
            this.miOutline6.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline7
            // 
            this.miOutline7.Index = 7;
            this.miOutline7.Text = "7";
            this.miOutline7.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // miOutline8
            // 
            this.miOutline8.Index = 8;
            this.miOutline8.Text = "8";
            this.miOutline8.Click += new System.EventHandler(this.miOutline_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            this.menuItem2.Text = "-";
            // 
            // miAutoWrap
            // 
            this.miAutoWrap.Checked = true;
            this.miAutoWrap.Index = 5;
            this.miAutoWrap.Text = "Auto-wrap lines";
            this.miAutoWrap.Click += new System.EventHandler(this.miAutoWrap_Click);
            // 
            // miRendering
            // 
            this.miRendering.Index = 6;
            this.miRendering.Text = "Use anti-flicker filter";
            this.miRendering.Click += new System.EventHandler(this.miRendering_Click);
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 7;
            this.menuItem18.Text = "-";
            // 
            // miVA
            // 
            this.miVA.Index = 8;
            this.miVA.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                 this.menuItemVATop,
                                                                                 this.menuItemVACentre,
                                                                                 this.menuItemVABottom});
            this.miVA.Text = "Vertical Alignment";
            // 
            // menuItemVATop
            // 
            this.menuItemVATop.Index = 0;
            this.menuItemVATop.RadioCheck = true;
            this.menuItemVATop.Text = "Top";
            this.menuItemVATop.Click += new System.EventHandler(this.menuVerticalAlignment_Click);
            // 
            // menuItemVACentre
            // 
            this.menuItemVACentre.Index = 1;
            this.menuItemVACentre.RadioCheck = true;
            this.menuItemVACentre.Text = "Middle";
            this.menuItemVACentre.Click += new System.EventHandler(this.menuVerticalAlignment_Click);
            // 
            // menuItemVABottom
            // 
            this.menuItemVABottom.Index = 2;
            this.menuItemVABottom.RadioCheck = true;
            this.menuItemVABottom.Text = "Bottom";
            this.menuItemVABottom.Click += new System.EventHandler(this.menuVerticalAlignment_Click);
            // 
            // menuItem33
            // 
            this.menuItem33.Index = 9;
            this.menuItem33.Text = "-";
            // 
            // miWritingTopDown
            // 
            this.miWritingTopDown.Index = 10;
            this.miWritingTopDown.Text = "Write top-down, R2L";
            this.miWritingTopDown.Click += new System.EventHandler(this.miWritingTopDown_Click);
            // 
            // miCodePages
            // 
            this.miCodePages.Index = 11;
            this.miCodePages.Text = "Select character encoding";
            // 
            // menuItem21
            // 
            this.menuItem21.Index = 3;
            this.menuItem21.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.menuItemProfile,
                                                                                       this.miManageProfiles,
                                                                                       this.miStoreSettings});
            this.menuItem21.Text = "&Profiles";
            // 
            // menuItemProfile
            // 
            this.menuItemProfile.Index = 0;
            this.menuItemProfile.Text = "Apply profile";
            this.menuItemProfile.Popup += new System.EventHandler(this.menuItemProfile_Popup);
            this.menuItemProfile.Click += new System.EventHandler(this.menuItemProfile_Click);
            // 
            // miManageProfiles
            // 
            this.miManageProfiles.Index = 1;
            this.miManageProfiles.Text = "Manage profiles";
            this.miManageProfiles.Click += new System.EventHandler(this.miManageProfiles_Click);
            // 
            // miStoreSettings
            // 
            this.miStoreSettings.Index = 2;
            this.miStoreSettings.Text = "Save current profile";
            this.miStoreSettings.Click += new System.EventHandler(this.miStoreSettings_Click);
            // 
            // miSettings
            // 
            this.miSettings.Index = 4;
            this.miSettings.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miShowActualOutput,
                                                                                       this.menuItem13,
                                                                                       this.miChangeAllSubtitles,
                                                                                       this.menuItem12,
                                                                                       this.miCheckSubLength,
                                                                                       this.miCheckSubDuration,
                                                                                       this.miWarnForErrors,
                                                                                       this.menuItem15,
                                                                                       this.menuItem28,
                                                                                       this.miCheckForChanges,
                                                                                       this.menuItem25,
                                                                                       this.miTooltips,
                                                                                       this.miFrameMarkers,
                                                                                       this.miEnableDVDsync,
                                                                                       this.menuItem39,
                                                                                       this.miSaveSettings,
                                                                                       this.miRestoreDefaultSettings});
            this.miSettings.Text = "&Settings";
            // 
            // miShowActualOutput
            // 
            this.miShowActualOutput.Index = 0;
            this.miShowActualOutput.Text = "Display actual output (no extra AA)";
            this.miShowActualOutput.Click += new System.EventHandler(this.miShowActualOutput_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 1;
            this.menuItem13.Text = "-";
            // 
            // miChangeAllSubtitles
            // 
            this.miChangeAllSubtitles.Checked = true;
            this.miChangeAllSubtitles.Index = 2;
            this.miChangeAllSubtitles.Text = "Apply changes to all subtitles";
            this.miChangeAllSubtitles.Click += new System.EventHandler(this.miChangeAllSubtitles_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 3;
            this.menuItem12.Text = "-";
            // 
            // miCheckSubLength
            // 
            this.miCheckSubLength.Checked = true;
            this.miCheckSubLength.Index = 4;
            this.miCheckSubLength.Text = "Highlight too long subtitles (blue)";
            this.miCheckSubLength.Click += new System.EventHandler(this.miCheckSubLength_Click);
            // 
            // miCheckSubDuration
            // 
            this.miCheckSubDuration.Index = 5;
            this.miCheckSubDuration.Text = "Highlight errors with duration (green)";
            this.miCheckSubDuration.Click += new System.EventHandler(this.miCheckSubDuration_Click);
            // 
            // miWarnForErrors
            // 
            this.miWarnForErrors.Index = 6;
            this.miWarnForErrors.Text = "Before converting, warn for errors";
            this.miWarnForErrors.Click += new System.EventHandler(this.miWarnForErrors_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 7;
            this.menuItem15.Text = "-";
            // 
            // menuItem28
            // 
            this.menuItem28.Index = 8;
            this.menuItem28.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miCleanup,
                                                                                       this.miCleanUpHearingImpaired,
                                                                                       this.miDeselect});
            this.menuItem28.Text = "While loading subtitles";
            // 
            // miCleanup
            // 
            this.miCleanup.Checked = true;
            this.miCleanup.Index = 0;
            this.miCleanup.Text = "Fix spaces";
            this.miCleanup.Click += new System.EventHandler(this.miCleanup_Click);
            // 
            // miCleanUpHearingImpaired
            // 
            this.miCleanUpHearingImpaired.Index = 1;
            this.miCleanUpHearingImpaired.Text = "Remove [hearing impaired text]";
            this.miCleanUpHearingImpaired.Click += new System.EventHandler(this.miCleanUpHearingImpaired_Click);
            // 
            // miDeselect
            // 
            this.miDeselect.Index = 2;
            this.miDeselect.Text = "Deselect lines with http or @";
            this.miDeselect.Click += new System.EventHandler(this.miDeselect_Click);
            // 
            // miCheckForChanges
            // 
            this.miCheckForChanges.Index = 9;
            this.miCheckForChanges.Text = "Before exiting, check for text changes";
            this.miCheckForChanges.Click += new System.EventHandler(this.miCheckForChanges_Click);
            // 
            // menuItem25
            // 
            this.menuItem25.Index = 10;
            this.menuItem25.Text = "-";
            // 
            // miTooltips
            // 
            this.miTooltips.Checked = true;
            this.miTooltips.Index = 11;
            this.miTooltips.Text = "Show tooltips";
            this.miTooltips.Click += new System.EventHandler(this.miTooltips_Click);
            // 
            // miFrameMarkers
            // 
            this.miFrameMarkers.Index = 12;
            this.miFrameMarkers.Text = "Show frame markers";
            this.miFrameMarkers.Click += new System.EventHandler(this.miFrameMarkers_Click);
            // 
            // miEnableDVDsync
            // 
            this.miEnableDVDsync.Index = 13;
            this.miEnableDVDsync.Text = "Show DVD synchronization window";
            this.miEnableDVDsync.Click += new System.EventHandler(this.miEnableDVDsync_Click);
            // 
            // menuItem39
            // 
            this.menuItem39.Index = 14;
            this.menuItem39.Text = "-";
            // 
            // miSaveSettings
            // 
            this.miSaveSettings.Index = 15;
            this.miSaveSettings.Text = "Save settings";
            this.miSaveSettings.Click += new System.EventHandler(this.miSaveSettings_Click);
            // 
            // miRestoreDefaultSettings
            // 
            this.miRestoreDefaultSettings.Index = 16;
            this.miRestoreDefaultSettings.Text = "Restore default settings";
            this.miRestoreDefaultSettings.Click += new System.EventHandler(this.miRestoreDefaultSettings_Click);
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 5;
            this.menuItem22.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miChangeBackground,
                                                                                       this.miBgndPic});
            this.menuItem22.Text = "&Background";
            // 
            // miChangeBackground
            // 
            this.miChangeBackground.Index = 0;
            this.miChangeBackground.Text = "Load background";
            this.miChangeBackground.Click += new System.EventHandler(this.buttonBackgroundPicture_Click);
            // 
            // miBgndPic
            // 
            this.miBgndPic.Index = 1;
            this.miBgndPic.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.mi100,
                                                                                      this.mi133,
                                                                                      this.mi166,
                                                                                      this.mi178,
                                                                                      this.mi185,
                                                                                      this.mi221,
                                                                                      this.mi235,
                                                                                      this.mi276,
                                                                                      this.menuItem10,
                                                                                      this.miAnamorphic,
                                                                                      this.miLetterbox});
            this.miBgndPic.Text = "Background picture format";
            this.miBgndPic.Popup += new System.EventHandler(this.miBgndPic_Popup);
            // 
            // mi100
            // 
            this.mi100.Index = 0;
            this.mi100.RadioCheck = true;
            this.mi100.Text = "1 : 1";
            this.mi100.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi133
            // 
            this.mi133.Index = 1;
            this.mi133.RadioCheck = true;
            this.mi133.Text = "4 : 3 (TV)";
            this.mi133.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi166
            // 
            this.mi166.Index = 2;
            this.mi166.RadioCheck = true;
            this.mi166.Text = "1.66 : 1";
            this.mi166.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi178
            // 
            this.mi178.Index = 3;
            this.mi178.RadioCheck = true;
            this.mi178.Text = "1.78 : 1 (16 : 9)";
            this.mi178.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi185
            // 
            this.mi185.Index = 4;
            this.mi185.RadioCheck = true;
            this.mi185.Text = "1.85 : 1 (flat)";
            this.mi185.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi221
            // 
            this.mi221.Index = 5;
            this.mi221.Text = "2.21 : 1";
            this.mi221.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi235
            // 
            this.mi235.Index = 6;
            this.mi235.RadioCheck = true;
            this.mi235.Text = "2.35 : 1";
            this.mi235.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // mi276
            // 
            this.mi276.Index = 7;
            this.mi276.RadioCheck = true;
            this.mi276.Text = "2.76 : 1";
            this.mi276.Click += new System.EventHandler(this.miBgndPicScale_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 8;
            this.menuItem10.Text = "-";
            // 
            // miAnamorphic
            // 
            this.miAnamorphic.Index = 9;
            this.miAnamorphic.RadioCheck = true;
            this.miAnamorphic.Text = "Anamorphic";
            this.miAnamorphic.Click += new System.EventHandler(this.miBngd);
            // 
            // miLetterbox
            // 
            this.miLetterbox.Index = 10;
            this.miLetterbox.RadioCheck = true;
            this.miLetterbox.Text = "Letterbox";
            this.miLetterbox.Click += new System.EventHandler(this.miBngd);
            // 
            // miSynchronize
            // 
            this.miSynchronize.Index = 6;
            this.miSynchronize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.miShiftTime,
                                                                                          this.miConvertFrameRate,
                                                                                          this.menuItem3,
                                                                                          this.miOpenSUP,
                                                                                          this.miDisplay,
                                                                                          this.miShowAdvSync});
            this.miSynchronize.Text = "S&ynchronize";
            // 
            // miShiftTime
            // 
            this.miShiftTime.Index = 0;
            this.miShiftTime.Text = "Set delay (-/+)";
            this.miShiftTime.Click += new System.EventHandler(this.miShiftTime_Click);
            // 
            // miConvertFrameRate
            // 
            this.miConvertFrameRate.Index = 1;
            this.miConvertFrameRate.Text = "Convert frame rate";
            this.miConvertFrameRate.Click += new System.EventHandler(this.miConvertFrameRate_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "-";
            // 
            // miOpenSUP
            // 
            this.miOpenSUP.Index = 3;
            this.miOpenSUP.Text = "Load synchronized subtitles";
            this.miOpenSUP.Click += new System.EventHandler(this.miOpenSUP_Click);
            // 
            // miDisplay
            // 
            this.miDisplay.Index = 4;
            this.miDisplay.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.miDisplayLine0,
                                                                                      this.miDisplayLine1,
                                                                                      this.miDisplayLine2,
                                                                                      this.miDisplayLine3});
            this.miDisplay.Text = "When loading synchronized SUP, process";
            this.miDisplay.Popup += new System.EventHandler(this.miDisplay_Popup);
            // 
            // miDisplayLine0
            // 
            this.miDisplayLine0.Index = 0;
            this.miDisplayLine0.RadioCheck = true;
            this.miDisplayLine0.Text = "every line";
            this.miDisplayLine0.Click += new System.EventHandler(this.miDisplayLine);
            // 
            // miDisplayLine1
            // 
            this.miDisplayLine1.Index = 1;
            this.miDisplayLine1.RadioCheck = true;
            this.miDisplayLine1.Text = "every 2nd line";
            this.miDisplayLine1.Click += new System.EventHandler(this.miDisplayLine);
            // 
            // miDisplayLine2
            // 
            this.miDisplayLine2.Index = 2;
            this.miDisplayLine2.RadioCheck = true;
            this.miDisplayLine2.Text = "every 5th line";
            this.miDisplayLine2.Click += new System.EventHandler(this.miDisplayLine);
            // 
            // miDisplayLine3
            // 
            this.miDisplayLine3.Index = 3;
            this.miDisplayLine3.RadioCheck = true;
            this.miDisplayLine3.Text = "every 10th line";
            this.miDisplayLine3.Click += new System.EventHandler(this.miDisplayLine);
            // 
            // miShowAdvSync
            // 
            this.miShowAdvSync.Enabled = false;
            this.miShowAdvSync.Index = 5;
            this.miShowAdvSync.Text = "Compare with loaded subtitles";
            this.miShowAdvSync.Click += new System.EventHandler(this.miShowAdvSync_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 7;
            this.menuItem9.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miManipulateSUP,
                                                                                       this.miAutoAdjustSUPpos,
                                                                                       this.menuItem29,
                                                                                       this.miDeselectLines,
                                                                                       this.menuItem14,
                                                                                       this.miDVDwizard});
            this.menuItem9.Text = "&Tools";
            // 
            // miManipulateSUP
            // 
            this.miManipulateSUP.Index = 0;
            this.miManipulateSUP.Text = "Manipulate SUP";
            this.miManipulateSUP.Click += new System.EventHandler(this.miManipulateSUP_Click);
            // 
            // miAutoAdjustSUPpos
            // 
            this.miAutoAdjustSUPpos.Index = 1;
            this.miAutoAdjustSUPpos.Text = "Auto-adjust SUP position";
            this.miAutoAdjustSUPpos.Click += new System.EventHandler(this.miAutoAdjustSUPpos_Click);
            // 
            // menuItem29
            // 
            this.menuItem29.Index = 2;
            this.menuItem29.Text = "-";
            // 
            // miDeselectLines
            // 
            this.miDeselectLines.Index = 3;
            this.miDeselectLines.Text = "Deselect lines containing http or @";
            this.miDeselectLines.Click += new System.EventHandler(this.miDeselectLines_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 4;
            this.menuItem14.Text = "-";
            // 
            // miDVDwizard
            // 
            this.miDVDwizard.Index = 5;
            this.miDVDwizard.Text = "DVD Authoring Wizard";
            this.miDVDwizard.Click += new System.EventHandler(this.miDVDwizard_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 8;
            this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.miManual,
                                                                                      this.miAddingSubtitlesGuide,
                                                                                      this.miGuideJapanese,
                                                                                      this.menuItem4,
                                                                                      this.miDownloadSubtitles,
                                                                                      this.menuItem11,
                                                                                      this.miCheckForUpdates,
                                                                                      this.miAbout});
            this.menuItem6.Text = "&Help";
            // 
            // miManual
            // 
            this.miManual.Index = 0;
            this.miManual.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.miManual.Text = "User Guide";
            this.miManual.Click += new System.EventHandler(this.miManual_Click);
            // 
            // miAddingSubtitlesGuide
            // 
            this.miAddingSubtitlesGuide.Index = 1;
            this.miAddingSubtitlesGuide.Text = "Guide: Adding subtitles to a DVD";
            this.miAddingSubtitlesGuide.Click += new System.EventHandler(this.miAddingSubtitlesGuide_Click);
            // 
            // miGuideJapanese
            // 
            this.miGuideJapanese.Index = 2;
            this.miGuideJapanese.Text = "Guide and SC in Japanese (guidewriter)";
            this.miGuideJapanese.Click += new System.EventHandler(this.miGuideJapanese_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "-";
            // 
            // miDownloadSubtitles
            // 
            this.miDownloadSubtitles.Index = 4;
            this.miDownloadSubtitles.Text = "Download subtitles";
            this.miDownloadSubtitles.Click += new System.EventHandler(this.miDownloadSubtitles_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 5;
            this.menuItem11.Text = "-";
            // 
            // miCheckForUpdates
            // 
            this.miCheckForUpdates.Index = 6;
            this.miCheckForUpdates.Text = "Check for updates";
            this.miCheckForUpdates.Click += new System.EventHandler(this.miCheckForUpdates_Click);
            // 
            // miAbout
            // 
            this.miAbout.Index = 7;
            this.miAbout.Text = "About SubtitleCreator";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // IDProgressBar
            // 
            this.IDProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.IDProgressBar.Location = new System.Drawing.Point(730, 456);
            this.IDProgressBar.Name = "IDProgressBar";
            this.IDProgressBar.Size = new System.Drawing.Size(183, 23);
            this.IDProgressBar.TabIndex = 29;
            // 
            // bAbort
            // 
            this.bAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bAbort.Enabled = false;
            this.bAbort.Location = new System.Drawing.Point(922, 456);
            this.bAbort.Name = "bAbort";
            this.bAbort.Size = new System.Drawing.Size(55, 24);
            this.bAbort.TabIndex = 30;
            this.bAbort.Text = "Abort";
            this.bAbort.Click += new System.EventHandler(this.bAbort_Click);
            // 
            // pSubOptions
            // 
            this.pSubOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pSubOptions.Controls.Add(this.cbInsertSymbol);
            this.pSubOptions.Controls.Add(this.bBold);
            this.pSubOptions.Controls.Add(this.bItalic);
            this.pSubOptions.Controls.Add(this.bFind);
            this.pSubOptions.Controls.Add(this.bABrepeat);
            this.pSubOptions.Controls.Add(this.bJump2Subtitle);
            this.pSubOptions.Controls.Add(this.bAlignLeft);
            this.pSubOptions.Controls.Add(this.bAlignCentre);
            this.pSubOptions.Controls.Add(this.bAlignRight);
            this.pSubOptions.Location = new System.Drawing.Point(818, 550);
            this.pSubOptions.Name = "pSubOptions";
            this.pSubOptions.Size = new System.Drawing.Size(168, 104);
            this.pSubOptions.TabIndex = 31;
            // 
            // PreviewForm
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(992, 694);
            this.Controls.Add(this.bWizard);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.IDProgressBar);
            this.Controls.Add(this.bAbort);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbDVDSync);
            this.Controls.Add(this.textBoxHide);
            this.Controls.Add(this.textBoxShow);
            this.Controls.Add(this.textBoxSubtitle);
            this.Controls.Add(this.panelDVDbuttons);
            this.Controls.Add(this.groupBoxColors);
            this.Controls.Add(this.gbSubtitleWindow);
            this.Controls.Add(this.textBoxSyncTime);
            this.Controls.Add(this.trackBarDVDpos);
            this.Controls.Add(this.pSubOptions);
            this.Controls.Add(this.listViewEx1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "PreviewForm";
            this.Text = "SubtitleCreator";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PreviewForm_KeyDown_1);
            this.Resize += new System.EventHandler(this.PreviewForm_Resize);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm_MouseDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PreviewForm_Closing);
            this.Load += new System.EventHandler(this.PreviewForm_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreviewForm_MouseUp);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.PreviewForm_Layout);
            this.VisibleChanged += new System.EventHandler(this.PreviewForm_VisibleChanged);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.nupSetLines)).EndInit();
            this.gbSubtitleWindow.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nupHorizontalPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupVerticalPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupVerticalScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupHorizontalScale)).EndInit();
            this.groupBoxColors.ResumeLayout(false);
            this.gbDVDSync.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDVDpos)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nupLineHeight)).EndInit();
            this.panelDVDbuttons.ResumeLayout(false);
            this.pSubOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
