/*
 * Runs the program either as a command-line converter or as the interactive editor with a scaled
 * preview of the video frame. Main runs an installer package, or reads a subtitle file, the
 * settings of a chosen profile and an IFO file, then processes the subtitles without opening a
 * window; otherwise it starts the form. The constructor reads the DVD facts and the movie palette
 * before it fills the controls, then loads the background picture and opens the input file.
 * OnPaint builds a frame at video size from the background, the rendered subtitle and the subtitle
 * window's outline, then draws it scaled in one step. The static mySettings, mySubs and myDVDInfo
 * singletons carry the shared state between these methods.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Text;

using ListViewEx;
using DShowNET;
using DShowNET.Dvd;

namespace SubtitleCreator
{
public partial class PreviewForm : System.Windows.Forms.Form
{
	// DVD events

	const int WM_DVD_EVENT=0x8002;
	/// <summary>
	/// Win32 window-style bits for a child window that clips its child and sibling windows.
	/// </summary>
	const int WS_CHILD =0x40000000;	//child window
	const int WS_CLIPCHILDREN =0x02000000;
	const int WS_CLIPSIBLINGS =0x04000000;

	// Colour swatches in the colour combos; the mouse's reach around the subtitle window's borders

	const int	colorBoxWidth	= 14;
	const int	colorBoxHeight	= 14;
	const int	sensitivity		= 5;

	// Graphics

	Graphics g;
	/// <summary>
	/// The background picture drawn behind the preview frame. It is null when no file is set or the
	/// file could not be read; CreateBitmapFromFile disposes and replaces it.
	/// </summary>
	Bitmap myBackground;
	/// <summary>
	/// Where OnPaint drew the video frame on the form, in form pixels: the video size times
	/// previewScale, anchored at the top-left corner.
	/// </summary>
	RectangleF destRectangle;

    /// <summary>
    /// False while ShowPositionControls writes the four position controls, and true again
    /// afterwards.
    /// </summary>
    bool IsInitialized;
    bool SubtitleTextHasChanged;

    private Label label6;
    private Label label3;
    private Label label4;
    private Label label2;
    private Label label9;
    private Label label10;
    private Label label11;
    private Label label12;
    private CheckBox cbAntialiasTransparency;
    private CheckBox cbOutlineTransparency;
    private CheckBox cbTextTransparency;
    private CheckBox cbBackgroundTransparency;
    private ComboBox cbBackgroundColor;
    private ComboBox cbTextColor;
    private ComboBox cbOutlineColor;
    private ComboBox cbAntialiasColor;
    private GroupBox groupBoxColors;
    private NumericUpDown nupSetLines;
    private NumericUpDown nupHorizontalPos;
    private NumericUpDown nupVerticalPos;
    private NumericUpDown nupWidth;
    private ContextMenu contextMenuPreview;
    private ToolTip toolTipPreview;
    IContainer components;
    private MenuItem mbDVDplayback;
    private GroupBox gbSubtitleWindow;

	/// <summary>
	/// Form pixels per video pixel, recomputed on every OnPaint, so a preview point divided by it
	/// gives a video point.
	/// </summary>
	float previewScale;

    PlayState playState;
    MenuMode menuMode;

	// DVD member variables
	OptIDvdCmd					cmdOption;
	bool						pendingCmd;

	// DVD interface pointers
		
	IDvdGraphBuilder			dvdGraph	= null;
	IDvdControl2				dvdCtrl		= null;
	IDvdInfo2					dvdInfo		= null;
	IVideoWindow				videoWin	= null;
	IGraphBuilder				graphBuilder = null;
	IMediaControl				mediaCtrl	= null;
	IMediaEventEx				mediaEvt	= null;
    IVideoFrameStep			videoStep = null;

	// DVD position

	DvdTimeCode					currnTime;
	int							currnTitle=0;
	int							currnChapter=0;
	DvdDomain					currnDomain;

	/// <summary>
	/// Shared DVD facts: video size, PAL or NTSC, and anamorphic format, all read from the IFO
	/// file.
	/// </summary>
	static DVDinfo				myDVDInfo	= null;

    private MenuItem miStart;
    private MenuItem miPause;
    private MenuItem miStop;
    private MenuItem menuItem1;
    private MenuItem miNormal;
    private MenuItem miDecrease;
    private MenuItem miIncrease;
    private MenuItem miDouble;
    private MenuItem miHalf;
    private MenuItem miNext;
    private MenuItem miPrevious;
    private MenuItem miStep;
    private MenuItem miDVDinfo;
    private Panel panelDVDbuttons;
    private Button bPbackStop;
    private Button bPbackPlay;
    private Button pPbackPause;
    private Button bPrevChapt;
    private Label labelDVDbuttons;
    private Button bOpenDVD;
    private Button bNextChapt;
    private Button bRootMenu;
    private Button bTitleMenu;
    private Button bJump2Subtitle;
    private ListViewEx.ListViewEx listViewEx1;
    private ColumnHeader chChecked;
    private ColumnHeader chNumber;
    private ColumnHeader chShow;
    private ColumnHeader chHide;
    private ColumnHeader chOverride;
    private ColumnHeader chText;
    private TextBox textBoxSubtitle;

	static Settings				mySettings	;
	static Subtitles			mySubs		;

    private TextBox textBoxShow;
    private TextBox textBoxHide;
    private GroupBox gbDVDSync;
    private ListViewEx.ListViewEx listViewEx2;
    private ColumnHeader liNumber;
    private ColumnHeader liTime;
    private Button bSetSubtitle;
    private Button bDelSubtitle;
    private Button bSynchronize;
    private Control[] Editors;
    private TextBox textBoxSyncTime;
    private TrackBar trackBarDVDpos;
    private Button bItalic;
    private Button bBold;
    private Button bAlignLeft;
    private Button bAlignCentre;
    private Button bAlignRight;
    private ComboBox cbInsertSymbol;
    private Button bPbackPlayBackwards;
    private Button bFind;
    private MainMenu mainMenu1;
    MenuItem menuItem18;
    public ProgressBar IDProgressBar;
    private MenuItem miFiles;
	MenuItem miOpenSubtitle;
	MenuItem miOpenIFO;
	MenuItem miSave;
	public MenuItem miSaveAs;
    private MenuItem miSynchronize;
    private MenuItem miExit;
    private MenuItem menuItemProfile;
	private MenuItem miVA;
	private MenuItem menuItemVATop;
	private MenuItem menuItemVACentre;
	private MenuItem menuItemVABottom;
	private MenuItem menuItemPAL_NTSC;
	private MenuItem menuItemPAL;
	private MenuItem menuItemNTSC;
	private MenuItem miChangeAllSubtitles;
	private MenuItem miRendering;
	private MenuItem miAddSubtitles;
    MenuItem menuItem3;
	MenuItem miShiftTime;
	MenuItem miConvertFrameRate;
	MenuItem miOpenSUP;
    private Button bAbort;
	private MenuItem miDisplay;
	private MenuItem miDisplayLine0;
	private MenuItem miDisplayLine1;
	private MenuItem miDisplayLine2;
	private MenuItem miDisplayLine3;
    MenuItem miShowAdvSync;
    private MenuItem miFormatting;
    private MenuItem miChangeFont;
	private MenuItem miSaveSRT;
	private MenuItem menuItem5;
	private MenuItem menuItem6;
	private MenuItem miAutoWrap;
	private MenuItem miSettings;
	private MenuItem miChangeBackground;
	private MenuItem menuItem2;
	private MenuItem miOutline;
	private MenuItem miOutline1;
	private MenuItem miOutline2;
	private MenuItem miOutline3;
	private MenuItem miOutline4;
	private MenuItem miOutline5;
	private MenuItem miOutline6;
	private MenuItem miOutline7;
	private MenuItem miOutline8;
	private MenuItem miOutline0;
	private MenuItem miOverrideIFO;
	private MenuItem miAbout;
    MenuItem miExpressMode;
	private MenuItem menuItem8;
	private MenuItem menuItem7;
	private MenuItem menuItem9;
	MenuItem miManipulateSUP;
    MenuItem miManual;
	private MenuItem miAddingSubtitlesGuide;
	private MenuItem menuItem11;
    private NumericUpDown nupHorizontalScale;
    private NumericUpDown nupVerticalScale;
    private MenuItem miBgndPic;
	MenuItem mi100;
    MenuItem mi133;
    private MenuItem mi166;
	MenuItem mi178;
    private MenuItem mi185;
	MenuItem mi235;
	MenuItem mi276;
	MenuItem miAnamorphic;
	MenuItem miLetterbox;
    private MenuItem menuItem10;
    private MenuItem menuItem12;
    MenuItem menuItem13;
	private GroupBox groupBox1;
    private Panel pSubOptions;
    private ContextMenu contextMenuListView;
    private MenuItem miInsertSub;
    private MenuItem miDeleteSub;
    private MenuItem miSplitSub;
    MenuItem menuItem17;
    private MenuItem miInsertSubBefore;
    MenuItem menuItem20;
    private Label label1;
    private Label label5;
    private MenuItem menuItem19;
	MenuItem miSaveSRTas;
	MenuItem miShowActualOutput;
	MenuItem miCleanup;
    MenuItem miCheckSubLength;
    MenuItem miAutoAdjustSUPpos;
    MenuItem mi221;
    MenuItem miRemoveLineBreak;
    MenuItem miSelectAll;
    MenuItem miUnselectAll;
    MenuItem menuItem26;
    MenuItem miGotoLongSub;
    MenuItem menuItem24;
    private MenuItem miDVDwizard;
    private MenuItem miStoreSettings;
    private MenuItem menuItem14;
    MenuItem menuItem22;
    private GroupBox groupBox2;
    private NumericUpDown nupLineHeight;
    MenuItem menuItem16;
    public Button bWizard;
    private MenuItem menuItem21;
    private MenuItem miCheckForChanges;
    private MenuItem menuItem15;
	MenuItem miDeselect;
    MenuItem miSaveSettings;
    MenuItem menuItem25;
    MenuItem miDownloadSubtitles;
    MenuItem miCleanUpHearingImpaired;
    MenuItem miCheckSubDuration;
    MenuItem menuItem28;
    MenuItem miOnlyShowErrorSubs;
    private MenuItem miEditCurrentSubtitle;
    MenuItem menuItem23;
    private MenuItem miEditSubtitleStartTime;
    private MenuItem miEditSubtitleEndTime;
    MenuItem menuItem30;
    MenuItem menuItem32;
    MenuItem miWarnForErrors;
    MenuItem miRestoreDefaultSettings;
    MenuItem menuItem31;
    MenuItem menuItem4;
    MenuItem miDeselectLines;
    MenuItem menuItem29;
    MenuItem menuItem33;
    MenuItem miCodePages;
    MenuItem menuItem34;
    MenuItem menuItem35;
    MenuItem miManageProfiles;
    MenuItem miWritingTopDown;
    MenuItem miTooltips;
    MenuItem miFrameMarkers;
    MenuItem menuItem39;
    MenuItem miGuideJapanese;
    Button bABrepeat;
    MenuItem menuItem37;
    MenuItem miCreateNewSubtitleFile;
    MenuItem miEnableDVDsync;
    MenuItem miCheckForUpdates;
    MenuItem miFixTooLongLines;
    MenuItem menuItem27;
    MenuItem menuItem36;
    MenuItem miBold;
    MenuItem miItalic;
    MenuItem miUnderline;
    MenuItem miFind;
    MenuItem miAlignLeft;
    MenuItem miAlignRight;
    MenuItem miAlignCentre;
    MenuItem menuItem41;
    MenuItem menuItem40;
    MenuItem menuItem42;
    MenuItem miEditText;
    MenuItem miEditStartTime;
    MenuItem miEditEndTime;
    Control[] EditorsLV2;
	/// <summary>
	/// True while the selected subtitle is edited on its own. The position controls then show its
	/// own window, and OnPaint outlines it in red instead of yellow.
	/// </summary>
	bool		IsEditingCurrent;
	bool		IsDrag;
	bool		IsInside;
	bool		IsVerticalBorder;
	bool		IsHorizontalBorder;

	// GUI constants

	Point			distance2corner;
	Point			startPoint;
	/// <summary>
	/// Index into mySubs of the subtitle that OnPaint renders and ShowPositionControls reads.
	/// </summary>
	int				Selected;
	int				SelectedSub;

	// time measuring

	static long 	lastUpdateAtTime;

	Thread readSUPThread;

    byte ABstatus;
    DvdTimeCode timeA;
    DvdTimeCode timeB;

	/// <summary>
	/// Construct application.
	/// </summary>
	[STAThread]
	static void Main(string[] args)
	{
        // run an installer package passed as /u=<package>
        foreach (string installArgument in args)
        {
            // Only an argument of the form "/u=<package>" matches, in any letter case. Everything
            // after the first '=' is the package path. For example, "/U=setup.msi" starts msiexec
            // from the system folder with /i "setup.msi" and ends the program. Quotes inside the
            // path are removed before it is wrapped in quotes.
            if (installArgument.Split(new char[] { '=' })[0].ToLower() == "/u")
            {
                string package = installArgument.Split(new char[] { '=' })[1];
                string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
                ProcessStartInfo installInfo = new ProcessStartInfo(Path.Combine(systemDir, "msiexec.exe"), "/i \"" + package.Replace("\"", "") + "\"");
                Process.Start(installInfo);
                return;
            }
        }

		//Initial ininstance of Settings class
		//
		mySettings	= Settings.Instance;
		
		//Initial ininstance of Subtitel class
		//
		mySubs		= Subtitles.Instance;
		
        // The first argument must be an existing subtitle file. Any other first argument shows the
        // usage text and ends the program.
        if (args.Length > 0)
		{

            if (File.Exists(args[0]))
		    {

                mySettings.InputSRTFile= args[0];
				// The input is a valid target SRT file.
			}
			else
			{
				MessageBox.Show("Command line options are:\n\n" +
								"\tSubtitleCreator InputSubtitleTextFile [-h] [-iIfoFile] [-px]\n\n" +
								"where:\n\n" +
								"\tInputSubtitleTextFile complies to SubRip's srt or MicroDVD's sub format\n\n" +
								"and optional arguments:\n\n" +
                				"-h\t displays this help\n" +
								"-px\t selects profile number x (numbering starts with 1, where 1 represents the default profile)\n" +
								"-iIFO\t loads the IFO file (no spaces in path).\n\n" +
								"Example:SubtitleCreator test.srt -p1 -iVTS_01_0.IFO\n ",
								"Available command line options",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}

            // Batch conversion happens only with at least one option after the file. With the file
            // alone, control falls through to Application.Run, and the constructor opens
            // InputSRTFile.
            if (args.Length > 1)
			{
				for(int argIndex=1; argIndex<args.Length; argIndex++)
				{
					string argument=args[argIndex];
					string fileName;

					// The option letter is the second character, so the first character (normally
					// '-') is not checked. Unknown letters are ignored.
					switch(argument[1])
					{
						case 'h':	MessageBox.Show("Command line options are:\n\n" +
													"\tSubtitleCreator InputSubtitleTextFile [-h] [-iIfoFile] [-px]\n\n" +
													"where:\n\n" +
													"\tInputSubtitleTextFile complies to SubRip's srt or MicroDVD's sub format\n\n" +
													"and optional arguments:\n\n" +
                							  		"-h\t displays this help\n" +
													"-px\t selects profile number x (numbering starts with 1, where 1 represents the default profile)\n" +
													"-iIFO\t loads the IFO file (no spaces in path).\n\n" +
													"Example:SubtitleCreator test.srt -p1 -iVTS_01_0.IFO\n ",
													"Available command line options",MessageBoxButtons.OK,MessageBoxIcon.Information);
							break;

						case 'p':	mySettings.profilesActive=true;
									// The number after "-p" is a profile index. An index of Count
									// or more, or below 1, is replaced by the last index, Count-1.
									// For example, with three stored profiles (indices 0 to 2),
									// "-p5" selects profile 2 and shows a warning.
									if((mySettings.selectedProfile=int.Parse(argument.Substring(2,(argument.Length-2))))>=mySettings.Profiles.Count
										||mySettings.selectedProfile<1)
									{
										mySettings.selectedProfile = (mySettings.Profiles.Count - 1);
										MessageBox.Show("Warning: there are not so many profiles. Using profile " + mySettings.selectedProfile + ".",
														"Warning: wrong profile specified",MessageBoxButtons.OK,MessageBoxIcon.Warning);
									}
									break;
	
						// An IFO path that does not exist is ignored, so the IFO file already in
						// the settings stays in use.
						case 'i':	fileName=argument.Substring(2,(argument.Length-2));
									if (File.Exists(fileName))
									{
										mySettings.InputIFOFile=fileName;
									}
									break;

                        default: break;
					}
				}

                //default settings:

				myDVDInfo=DVDinfo.Instance;
																
				// The SUP file goes beside the input file: "film.srt" becomes "film.sup".
				mySettings.OutputSUPFile=Path.ChangeExtension(mySettings.InputSRTFile, "sup");

                Profile myParams = (Profile) mySettings.Profiles[mySettings.selectedProfile];
				
                mySettings.outlineWidth = myParams.Outline;
                // The old font is disposed before one of the three branches below replaces it.
                // Font style "Bold" or "Italic" picks that style; any other text gives a regular
                // font.
                mySettings.drawFont.Dispose();
                
                if (myParams.FontStyle.Equals("Bold"))
				{
                    mySettings.drawFont = new Font(myParams.FontName, myParams.FontSize, FontStyle.Bold);
                }
                else if (myParams.FontStyle.Equals("Italic"))
                {
                    mySettings.drawFont = new Font(myParams.FontName, myParams.FontSize, FontStyle.Italic);
                }
                else
                {
                    mySettings.drawFont = new Font(myParams.FontName, myParams.FontSize, FontStyle.Regular);
                }

                mySettings.lineHeight=myParams.LineHeight;
									
				mySettings.maxLinesPerSubtitle = myParams.maxLinesPerSubtitle;
				
				mySettings.subtitleWindow.X = myParams.DistanceToLeftBorder;
				mySettings.subtitleWindow.Width = myParams.Width;
				
				mySettings.subtitleWindow.Y = myParams.DistanceToTopBorder;				
				// The window height is (lines × font height + 10) × line height, rounded. For
				// example, 2 lines of a 30-pixel font at line height 1.0 give (60 + 10) × 1.0 =
				// 70. OnPaint draws the frame with the same formula.
				mySettings.subtitleWindow.Height=
                    (int)Math.Round((mySettings.maxLinesPerSubtitle*mySettings.drawFont.GetHeight()+10F)*mySettings.lineHeight);					

                mySettings.StretchInX = myParams.StretchInX;
                mySettings.StretchInY = myParams.StretchInY;
                mySettings.IsWrap = myParams.IsWrap;
                mySettings.IsVerticalFont = myParams.IsVerticalFont;
                mySettings.VerticalAlignment = myParams.VerticalAlignment;

                // As in the constructor, the IFO file is read before the movie palette is set.
                myDVDInfo.ReadIFO(mySettings.InputIFOFile);
                mySettings.SetColorPaletteMovie();
				
				// read subtitles from command line option
				//
				StreamReader myStreamReader;
				// Code page 0 means the system's default ANSI encoding, read without
				// byte-order-mark detection. Any other code page detects a byte order mark when
				// the file has one.
				if (mySettings.CodePage==0)
				{
					myStreamReader = new StreamReader(mySettings.InputSRTFile, Encoding.GetEncoding(0), false, 1024);	// read in ANSI without byte order mask
				}
				else
				{
					myStreamReader = new StreamReader(mySettings.InputSRTFile, Encoding.GetEncoding(mySettings.CodePage), true);
				}

                float fps = 0.0F;

                int firstChar = myStreamReader.Peek();
                // MicroDVD input is recognised by a ".sub" extension or by a '{' as its first
                // character. Peek does not consume that character.
                if (mySettings.InputSRTFile.ToLower().EndsWith(".sub") | (firstChar == '{')) // Special MicroDVD format
                {
                    string firstLine = myStreamReader.ReadLine();
                    // A frame-rate line such as "{1}{1}23.976" splits into "", "1", "", "1",
                    // "23.976", so element 4 is the text after the second brace pair. Only the six
                    // listed rates are accepted. Any other value, a parse error or a missing
                    // element gives 0.
                    string[] firstBits = firstLine.Split(new char[] { '{', '}' });

                    try
                    {
                        fps = float.Parse(firstBits[4]);
                        if (fps != 23.976F && fps != 23.978F && fps != 24.0F && fps != 25F && fps != 29.97F && fps != 30F)
                        {
                            fps = 0.0F;
                        }
                    }
                    catch
                    {
                        fps = 0.0F;
                    }

                    // With no usable rate, the reader is reopened because ReadLine has already
                    // consumed the first line, and the dialog supplies the rate through
                    // mySettings.fps. With a usable rate, the rate line stays consumed and reading
                    // continues after it.
                    if (fps == 0.0F) // have to ask for frame rate
                    {
                        myStreamReader.Close();
                        if (mySettings.CodePage == 0)
                        {
                            myStreamReader = new StreamReader(mySettings.InputSRTFile, Encoding.GetEncoding(0), false, 1024);
                        }
                        else
                        {
                            myStreamReader = new StreamReader(mySettings.InputSRTFile, Encoding.GetEncoding(mySettings.CodePage), true);
                        }
                        dialogSubtitleFrameRate myFPSForm = new dialogSubtitleFrameRate();
                        myFPSForm.ShowDialog();
                        fps = mySettings.fps;
                    }
                }

				// fps stays 0 for non-MicroDVD input. After processing, the program ends without
				// showing the form.
				mySubs.ReadSubtitles(myStreamReader, false, fps);
				mySubs.ProcessSubtitles(null);

				return;
			}
		}

        Application.Run(new PreviewForm());
	}

	public PreviewForm()
	{
		InitializeComponent();
		mySettings = Settings.Instance;
		mySubs = Subtitles.Instance;
		mySettings.myPreviewForm = this;

		// The DVD facts come first: the position controls' ranges and the preview use the
		// video size, and the colour combos the movie's palette.
		myDVDInfo = DVDinfo.Instance;
		myDVDInfo.ReadIFO(mySettings.InputIFOFile);
		mySettings.SetColorPaletteMovie();
		// Graphics of the form, kept and passed to CreateBitmapFromFile.
		g = CreateGraphics();

		// Setting the stretch and line height controls marks the profile as overruled, so the
		// default profile (1, when none is selected; the placeholder 0 when none was read) is
		// marked active again afterwards.
		int profile = Math.Min(Math.Max(1, mySettings.selectedProfile), mySettings.Profiles.Count - 1);
		UpdateMenuToolbar();
		ReadProfiles(profile);
		mySettings.selectedProfile = profile;
		mySettings.profilesActive = true;
		SetIFOColours();
		menuItemProfile_Popup(null, null);
		miShowActualOutput.Checked = mySettings.ShowActualOutput;
		miAutoWrap.Checked = mySettings.IsWrap;
		miEnableDVDsync.Checked = !mySettings.EnableDVDsync;
		miEnableDVDsync_Click(null, null);

		// The menu order is the order of CodePageDictionary, which miCodePage_Click relies on.
		foreach (CodePageDef cp in mySettings.CodePageDictionary)
			miCodePages.MenuItems.Add(cp.Name, new EventHandler(miCodePage_Click)).Checked = cp.CodePage == mySettings.CodePage;

		// Until a DVD is opened only 'Open DVD' acts; without a DVD player its label shows.
		foreach (Control c in panelDVDbuttons.Controls)
			if (c is Button) c.Enabled = c == bOpenDVD;
		bABrepeat.Enabled = bJump2Subtitle.Enabled = false;
		try
		{
			// Constructing the builder only probes whether DirectShow's DVD graph builder can be
			// created. The object is discarded, and a failure shows the "no DVD player" label.
			new DvdGraphBuilder();
		}
		catch
		{
			labelDVDbuttons.Visible = true;
		}

		// The background must be loaded before PreviewForm_Resize.
		CreateBitmapFromFile(g, mySettings.backgndFile);
		PreviewForm_Resize(null, null);

		if (mySettings.InputSRTFile != null)
			OpenSubtitleFile(mySettings.InputSRTFile);
	}

	/// <summary>
	/// Fills the four colour combos with the 16 palette entries, selects the chosen ones and sets
	/// the transparency boxes.
	/// </summary>
	private void SetIFOColours()
	{
		// The combo order matches colorIndex 0 to 3 (background, text, outline, antialias), the
		// same order as OnPaint's transparency map. Each combo holds the numbers 0 to 15, so the
		// selected index is the palette index. A stored index outside 0 to 15 makes SelectedIndex
		// throw.
		ComboBox[] boxes = { cbBackgroundColor, cbTextColor, cbOutlineColor, cbAntialiasColor };
		for (int n = 0; n < 4; n++)
		{
			boxes[n].Items.Clear();
			for (int i = 0; i < 16; i++)
				boxes[n].Items.Add(i);
			boxes[n].SelectedIndex = mySettings.colorIndex[n];
		}
		cbBackgroundTransparency.Checked = mySettings.backgndTransparency;
		cbTextTransparency.Checked = mySettings.foregndTransparency;
		cbOutlineTransparency.Checked = mySettings.outlineTransparency;
		cbAntialiasTransparency.Checked = mySettings.antialiasTransparency;
	}

	static string Time2String(DateTime t)
	{
		// SubRip timestamp from the time of day, without the date. For example, 1 h 2 min 3.045 s
		// gives "01:02:03,045".
		return string.Format("{0:00}:{1:00}:{2:00},{3:000}", t.Hour, t.Minute, t.Second, t.Millisecond);
	}

	/// <summary>
	/// "hh:mm:ss,mmm" in milliseconds; any other text throws.
	/// </summary>
	private int string2timeMsec(string time)
	{
		// Splitting on ':' and ',' must give exactly four parts. For example, "01:02:03,045" gives
		// ((1×60+2)×60+3)×1000+45 = 3723045. A non-numeric part throws from int.Parse.
		string[] parts = time.Split(':', ',');
		if (parts.Length != 4)
			throw new FormatException("Expected 'hh:mm:ss,mmm': " + time);
		return ((int.Parse(parts[0]) * 60 + int.Parse(parts[1])) * 60 + int.Parse(parts[2])) * 1000 + int.Parse(parts[3]);
	}

	/// <summary>
	/// Shows the subtitles' times again, after a shift or a synchronization.
	/// </summary>
	private void UpdateSubtitleTimes()
	{
		foreach (ListViewItem lvi in listViewEx1.Items)
		{
			// Column 1 holds the 1-based subtitle number, so subtracting 1 gives the index in
			// mySubs. Columns 2 and 3 receive the start and end times.
			Subtitle sub = mySubs.GetSubtitle(int.Parse(lvi.SubItems[1].Text) - 1);
			lvi.SubItems[2].Text = Time2String(sub.StartTime);
			lvi.SubItems[3].Text = Time2String(sub.EndTime);
		}
		if (mySettings.CheckSubDuration) CheckSub(-1);
		Invalidate();
	}

	/// <summary>
	/// The position controls show the selected subtitle's own window while it is edited alone
	/// (when it has one), else the window of all subtitles.
	/// </summary>
	private void ShowPositionControls()
	{
		Subtitle sub = mySubs.GetSubtitle(SelectedSub);
		// A subtitle has its own window when x, y, width and lines do not all add up to 0. Each
		// NumericUpDown throws if a value lies outside its Minimum to Maximum range.
		bool own = IsEditingCurrent && sub.x + sub.y + sub.width + sub.lines != 0;
		IsInitialized = false;
		nupHorizontalPos.Value = own ? sub.x : mySettings.subtitleWindow.X;
		nupVerticalPos.Value = own ? sub.y : mySettings.subtitleWindow.Y;
		nupWidth.Value = own ? sub.width : mySettings.subtitleWindow.Width;
		nupSetLines.Value = own ? sub.lines : mySettings.maxLinesPerSubtitle;
		IsInitialized = true;
	}

	/// <summary>
	/// The preview: a frame of the video size with the background picture, the selected subtitle
	/// and the subtitle window's frame, scaled into the area left of the controls and above the
	/// list (preview pixel / previewScale = video pixel).
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		// Everything is drawn at video resolution first, so positions match video pixels. The
		// result is scaled only once, at the end.
		int w = myDVDInfo.VideoSizeX, h = myDVDInfo.VideoSizeY;
		Bitmap frame = new Bitmap(w, h, e.Graphics);
		Graphics fg = Graphics.FromImage(frame);
		fg.Clear(Color.Black);
		// A background change is only flagged in the settings, and the picture is rebuilt here on
		// the next paint.
		if (mySettings.ReloadBackground)
		{
			CreateBitmapFromFile();
			mySettings.ReloadBackground = false;
		}
		if (myBackground != null)
		{
			// As in SUPPreviewForm: a scaled anamorphic picture fills the width (or, if that is
			// too tall, the height) at its own aspect ratio, else the picture format sets the
			// height; the picture is centred vertically.
			Rectangle dest = new Rectangle(0, 0, w, (int)(h * mySettings.bckgndPicScale));
			if (myDVDInfo.IsAnamorphic && mySettings.bckgndPicScale != 1.0f)
			{
				dest = new Rectangle(0, 0, w, w * myBackground.Height / myBackground.Width);
				if (dest.Height > h)
					dest = new Rectangle(0, 0, h * myBackground.Width / myBackground.Height, h);
			}
			dest.Y = (h - dest.Height) >> 1;
			fg.DrawImage(myBackground, dest);
		}
		if (mySubs.GetNoOfSubtitles() > 0)
		{
			Rectangle bottomOffset = new Rectangle(), newBottomOffset = new Rectangle();
			// Render fills newBottomOffset with the place of the subtitle in the frame. An empty
			// rectangle draws nothing. The rendered bitmap is read from pixel (1,1) and disposed
			// after every paint.
			Bitmap sub = mySubs.GetSubtitle(SelectedSub).Render(mySettings.ShowActualOutput ? Subtitle.RenderStyle.ActualOutput : Subtitle.RenderStyle.FullAntiAlias,
				ref bottomOffset, ref newBottomOffset);
			if (newBottomOffset.Width > 0 && newBottomOffset.Height > 0)
			{
				// The colours marked transparent let the background show through.
				Color[] colors = { mySettings.backgndColor, mySettings.foregndColor, mySettings.outlineColor, mySettings.antialiasColor };
				bool[] transparent = { mySettings.backgndTransparency, mySettings.foregndTransparency, mySettings.outlineTransparency, mySettings.antialiasTransparency };
				System.Collections.ArrayList map = new System.Collections.ArrayList();
				for (int i = 0; i < 4; i++)
					if (transparent[i])
					{
						ColorMap cm = new ColorMap();
						cm.OldColor = colors[i];
						cm.NewColor = Color.Transparent;
						map.Add(cm);
					}
				ImageAttributes ia = new ImageAttributes();
				if (map.Count > 0) ia.SetRemapTable((ColorMap[])map.ToArray(typeof(ColorMap)));
				fg.DrawImage(sub, newBottomOffset, 1, 1, newBottomOffset.Width, newBottomOffset.Height, GraphicsUnit.Pixel, ia);
			}
			sub.Dispose();
		}
		// The frame that PreviewForm_MouseMove drags and resizes, from the position controls.
		fg.DrawRectangle(IsEditingCurrent ? Pens.Red : Pens.Yellow, (float)nupHorizontalPos.Value, (float)nupVerticalPos.Value, (float)nupWidth.Value,
			((float)nupSetLines.Value * mySettings.drawFont.GetHeight() + 10) * mySettings.lineHeight);
		if (mySettings.FrameMarkers)
		{
			// Title-safe area (90% of the frame) and the frame's centre lines.
			Pen marker = new Pen(Color.White);
			marker.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			// The dashed rectangle leaves a 5% margin on each side. For example, at 720×576 it
			// starts at (36,28) and measures 648×519. The two lines cross at the frame's centre.
			fg.DrawRectangle(marker, w / 20, h / 20, w - w / 10, h - h / 10);
			fg.DrawLine(marker, w / 2, 0, w / 2, h);
			fg.DrawLine(marker, 0, h / 2, w, h / 2);
			marker.Dispose();
		}
		fg.Dispose();

		// The preview fills the area left of the subtitle-window group and above the list, minus 8
		// pixels, and keeps the video's aspect ratio. For example, with the group at 600, the list
		// at 500 and a 720×576 video, the scale is min(592/720, 492/576) = 0.822.
		previewScale = Math.Min((float)(gbSubtitleWindow.Left - 8) / w, (float)(listViewEx1.Top - 8) / h);
		destRectangle = new RectangleF(0, 0, w * previewScale, h * previewScale);
		// The whole client area is composed off-screen and drawn in one call, with the area
		// outside the frame in the control colour. Together with the empty OnPaintBackground, this
		// is what prevents flicker.
		Bitmap buffer = new Bitmap(ClientSize.Width, ClientSize.Height, e.Graphics);
		Graphics bg = Graphics.FromImage(buffer);
		bg.Clear(SystemColors.Control);
		bg.DrawImage(frame, destRectangle);
		e.Graphics.DrawImage(buffer, 0, 0);
		bg.Dispose();
		buffer.Dispose();
		frame.Dispose();
	}

	private void UpdateMenuToolbar()
	{
        // The decimal values must lie within each control's range, or the assignment throws.
        nupHorizontalScale.Value = (decimal)mySettings.StretchInX;
        nupVerticalScale.Value = (decimal)mySettings.StretchInY;
        nupLineHeight.Value = (decimal)mySettings.lineHeight;

		// The symbol combo is rebuilt only when auto-texts exist. Item 0 is the prompt, so item
		// i+1 shows the i-th key, in the keys' enumeration order, as "key: definition".
		if (mySettings.SpecialKeys.Count >0)
		{
			cbInsertSymbol.BeginUpdate();
			cbInsertSymbol.Items.Clear();	// restoring the default settings fills it again
			cbInsertSymbol.Items.Add("Insert auto-text");

			foreach (string mySymbol in mySettings.SpecialKeys.Keys)
			{
				cbInsertSymbol.Items.Add(string.Format("{0}: {1}",
                                                        mySymbol,
                                                        mySettings.SpecialKeysDefinition[mySymbol]));
			}
			cbInsertSymbol.Visible = true;
			cbInsertSymbol.EndUpdate();
		}

        // The menu item is checked when the original rendering is off.
        miRendering.Checked = !mySettings.OrgRendering;

		menuItemPAL.Checked=false;
		menuItemNTSC.Checked=false;
		if (myDVDInfo.IsPAL)
		{
			menuItemPAL.Checked=true;
		}
		else
		{
			menuItemNTSC.Checked=true;
		}
 
		menuItemVATop.Checked=false;
		menuItemVACentre.Checked=false;
		menuItemVABottom.Checked=false;
		// 1 selects top, 2 centre, and any other value bottom.
		if (mySettings.VerticalAlignment==1)
		{
			menuItemVATop.Checked=true;
		}
		else if (mySettings.VerticalAlignment==2)
		{
			menuItemVACentre.Checked=true;
		}
		else
		{
			menuItemVABottom.Checked=true;
		}

		miCheckForChanges.Checked=mySettings.CheckForChanges;

		miDeselect.Checked=mySettings.CleanUpInternetReferences;
        miCleanUpHearingImpaired.Checked = mySettings.CleanUpHearingImpaired;
		miCleanup.Checked=mySettings.CleanUp;

		miCheckSubDuration.Checked=mySettings.CheckSubDuration;
        miCheckSubLength.Checked = mySettings.CheckSubtitleLength;

		miTooltips.Checked=mySettings.Tooltips;
		// Tooltips are silenced with a 100-second initial delay. When tooltips are on, the delay
		// is left unchanged here.
		if (!mySettings.Tooltips)
		{
			toolTipPreview.InitialDelay=100000;
		}
		miFrameMarkers.Checked=mySettings.FrameMarkers;

		miWarnForErrors.Checked=mySettings.WarnForErrorsInSubtitlesBeforeConversion;

		// The restore item is only ever hidden here, when the settings file in use is the
		// alternative file itself.
		if (mySettings.settingsFile.Equals(mySettings.altSettingsFile))
		{
			miRestoreDefaultSettings.Visible=false;
		}

        miDownloadSubtitles_Popup();

	}

	/// <summary>
	/// The track bar counts whole seconds of the title; frames are ignored. For example, a total of
	/// 1:30:00 gives a maximum of 5401 and ticks every 540. A current time beyond the maximum
	/// resets the position to 0. Maximum is set before Value so the value stays in range, and any
	/// failure of the DVD queries ends in an error message.
	/// </summary>
	private void UpdateTrackBar()
	{
		// UpdateTrackBar
		DvdTimeCode	total;
		total=new DvdTimeCode();

		try
		{
			int			Flags;
			dvdInfo.GetTotalTitleTime(out total, out Flags);

			trackBarDVDpos.Minimum=0;
            int newValue = currnTime.bHours * 3600 + currnTime.bMinutes * 60 + currnTime.bSeconds;
			int newMax = total.bHours * 3600 + total.bMinutes * 60 + total.bSeconds + 1;
			if (newValue > newMax) newValue=0;
            trackBarDVDpos.Maximum = newMax;
            trackBarDVDpos.TickFrequency = (int)Math.Round(newMax / 10.0);
			trackBarDVDpos.SmallChange=10;	// Keyboard only
			trackBarDVDpos.LargeChange=600;  // Keyboard only
            trackBarDVDpos.Value = newValue;

			trackBarDVDpos.Enabled=true;
		}

		catch
		{
			MessageBox.Show("Error setting trackbar time", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}	
	} // UpdateTrackBar


	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
        // The DVD interfaces are closed before the designer components are disposed, and only on
        // an explicit Dispose.
        if (disposing)
        {
            CloseInterfaces();

            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
	}

	/// <summary>
	/// Nothing is erased here, because OnPaint covers the whole client area with its buffer.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs e)
	{
		// Ignore to prevent flickering

	} // OnPaintBackground

	/// <summary>
	/// For an anamorphic DVD, the picture is resampled to width = height / bckgndPicScale. For
	/// example, an 800-line picture at scale 0.75 becomes 1067×800. The result uses a bitmap
	/// compatible with the form's screen Graphics; otherwise the file is loaded unchanged. On a
	/// read failure, a message is shown and myBackground stays null.
	/// </summary>
	private void CreateBitmapFromFile (Graphics g, string FILE_NAME)
	{
		if (myBackground != null) myBackground.Dispose();
		// A file that is no picture leaves no background, not the disposed one.
		myBackground = null;

		try 
		{
			if (myDVDInfo.IsAnamorphic)
			{
				Bitmap orgImage = new Bitmap(mySettings.backgndFile);
                Rectangle destDim = new Rectangle(0, 0, (int)Math.Round(orgImage.Height / mySettings.bckgndPicScale), orgImage.Height);
				Graphics screen = Graphics.FromHwnd (mySettings.myPreviewForm.Handle);
				myBackground = new Bitmap (destDim.Width, destDim.Height, screen);
				Graphics m_g = Graphics.FromImage (myBackground);
				m_g.DrawImage (orgImage, destDim);
				m_g.Dispose ();
				screen.Dispose ();
				orgImage.Dispose ();
			}
			else
			{
				myBackground = new Bitmap (mySettings.backgndFile);
			}
		}
		catch 
		{
			MessageBox.Show("Error reading file: " + mySettings.backgndFile, 
                "Error", 
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
		}
	} // CreateBitmapFromFile

	/// <summary>
	/// Same conversion without the screen Graphics, used when OnPaint finds ReloadBackground set. A
	/// null file name simply leaves no background.
	/// </summary>
	private void CreateBitmapFromFile ()
	{
		if (myBackground != null) myBackground.Dispose();
		myBackground = null;

		if (mySettings.backgndFile==null) return;
		try 
		{
			if (myDVDInfo.IsAnamorphic)
			{
				Bitmap orgImage = new Bitmap(mySettings.backgndFile);
                Rectangle destDim = new Rectangle(0, 0, (int)Math.Round(orgImage.Height / mySettings.bckgndPicScale), orgImage.Height);

				myBackground = new Bitmap (destDim.Width, destDim.Height);
				Graphics m_g = Graphics.FromImage (myBackground);
				m_g.DrawImage (orgImage, destDim);
				m_g.Dispose ();
				orgImage.Dispose ();
			}
			else
			{
				myBackground = new Bitmap (mySettings.backgndFile);
			}
		}
		catch 
		{
			MessageBox.Show(
				"Error reading file: " + mySettings.backgndFile, 
                "Error", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Error);
		}
	} // CreateBitmapFromFile
}
}
