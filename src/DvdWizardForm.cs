/*
 * Runs a four-step wizard that adds subtitle streams to a DVD's main movie. Each step's group box
 * is enabled by the previous one: choosing the DVD, then the output folders (which may start a
 * subtitle-only PgcDemux run), then the subtitle files, then Start. Start runs PgcDemux, writes a
 * MuxMan project file from the demuxed files, and optionally runs MuxMan and BatchUpdateIFO. Each
 * external tool is polled in a DoEvents loop while AuthoringProgress estimates progress from file
 * sizes. Paths and process handles are static, and track data is shared with the preview form
 * through the Settings and DVDinfo singletons.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Media;

namespace SubtitleCreator
{
	public class DvdWizardForm : System.Windows.Forms.Form
	{
    private System.Windows.Forms.Button bBrowseDVD;
    private System.Windows.Forms.Button bBrowseOutput;
    private System.Windows.Forms.CheckBox cbExtractSUPs;
    private System.Windows.Forms.GroupBox groupBox3;

    private System.Windows.Forms.Button bOpenSubtitleFile;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button bStartAuthoring;
    private System.Windows.Forms.TextBox tbInputPath;
    private System.Windows.Forms.TextBox tbOutputPath;
    private System.Windows.Forms.TextBox tbInputSubtitle;
    private System.Windows.Forms.Button bNext;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.CheckBox cbRepositionOriginalSUP;
    /// <summary>
    /// Set once a subtitle-only demux has been started; the later full demux then adds -nosub so
    /// the subpictures are not extracted a second time.
    /// </summary>
    private static bool IsSUPdemuxed = false;

    private System.Windows.Forms.ComboBox cbSubtitleLanguage;
    private System.Windows.Forms.CheckBox cbMuxAutomatically;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.StatusBar statusBar;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox cbNewSubtitleOnByDefault;
    private System.Windows.Forms.ComboBox cbSubtitleIndex;
    private System.Windows.Forms.StatusBarPanel sbpRemainingTime;
    private System.Windows.Forms.StatusBarPanel sbpRuntime;
    private System.Windows.Forms.StatusBarPanel sbpTotalTime;
    /// <summary>
    /// Shared Settings singleton; holds tool paths, subtitle file paths and the preview form this
    /// wizard drives.
    /// </summary>
    private Settings mySettings;
    private System.Windows.Forms.StatusBarPanel sbpInformation;
    private System.Windows.Forms.CheckBox cbKeepMenus;

    /// <summary>
    /// Shared DVD description; its MoviePGC, SubtitleDescriptions and audioDesc feed the demux
    /// arguments and the project file.
    /// </summary>
    private DVDinfo myDVDInfo;
    /// <summary>
    /// Full path of the largest IFO in the chosen folder, treated as the main movie's IFO.
    /// </summary>
    private static string IfoFileName = "";
    private static string InputPath = "";
    /// <summary>
    /// Ends in a backslash, so file names are appended to it directly, e.g. TempPath +
    /// "Celltimes.txt".
    /// </summary>
    private static string TempPath = "";
    /// <summary>
    /// Starts as the DVD folder; once Next or the output dialogs run it is the new VIDEO_TS folder
    /// ending in a backslash, which BatchUpdateIFO appends "VTS_01_0.IFO" to.
    /// </summary>
    private static string OutputPath = "";
    /// <summary>
    /// Stays true until bNext_Click has derived the subfolders once, so a second click does not
    /// nest them again.
    /// </summary>
    private bool OutputFolderNotSet = true;
    /// <summary>
    /// 1-based track number of the first subtitle added in this wizard; -1 until one is added.
    /// </summary>
    private int FirstAddedSubtitle = -1;

    /// <summary>
    /// The three process handles are static; DvdWizardForm_Closed kills the demux and mux processes
    /// if they are still running.
    /// </summary>
    private static System.Diagnostics.Process pPgc = null;
    private static System.Diagnostics.Process pMux = null;
    private static System.Diagnostics.Process pUpdateIFO = null;

    /// <summary>
    /// Time Start was clicked; AuthoringProgress measures elapsed time from it.
    /// </summary>
    private DateTime dtStartAuthoring;
    /// <summary>
    /// Bytes in the movie's title-set files in InputPath; measured by the first AuthoringProgress
    /// call.
    /// </summary>
    private static long TotalDVDSize = 0;
    /// <summary>
    /// Bytes already in TempPath at the first AuthoringProgress call, subtracted so files demuxed
    /// earlier do not count as progress.
    /// </summary>
    private static long InitialDemuxSize = 0;
    /// <summary>
    /// Raised while cbSubtitleIndex_SelectedIndexChanged copies a track into the controls, so the
    /// checkbox handler does not rewrite the default-subtitle flags.
    /// </summary>
    private bool IgnoreCheckedChanged = false;

		public DvdWizardForm()
		{
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // These totals and the demux flag are static, so they are reset for every new wizard; zero
      // marks the totals as not yet measured.
      TotalDVDSize = 0;
      InitialDemuxSize = 0;
      IsSUPdemuxed = false;
      mySettings = Settings.Instance;
      myDVDInfo = DVDinfo.Instance;
      // Registered on the shared settings until DvdWizardForm_Closed sets it back to null.
      mySettings.DvdWizardForm = this;
      if (mySettings.Tooltips == false)
      {
        toolTip1.InitialDelay = 100000; // "Never" show tooltip
      }
		}

    /// <summary>
    /// Returns true when myFile exists; otherwise asks the user to locate the executable. Only a
    /// file whose name equals Name, ignoring case, is accepted; its path is written through the ref
    /// and settings are saved. Cancel or a different name gives false and leaves myFile unchanged.
    /// </summary>
    private bool DependencyExist(ref string myFile, string Name, bool Optional)
    {
      if (File.Exists(myFile))
        return true;
      else
      {
        OpenFileDialog openFileDialog2 = new OpenFileDialog();
        openFileDialog2.Filter = "Exe files (*.exe)|*.exe";
        openFileDialog2.FilterIndex = 1 ;
        openFileDialog2.AddExtension = true;
        openFileDialog2.CheckFileExists = true;        
        openFileDialog2.FileName = Name;
        if (Optional)
          openFileDialog2.Title = "Locate " + Name;
        else
          openFileDialog2.Title = "Locate " + Name + " (doesn't work without it)";
        // The name check rejects a renamed tool: "pgcdemux.exe" passes for "PgcDemux.exe", while
        // "demux.exe" fails.
        if (openFileDialog2.ShowDialog() == DialogResult.OK && Path.GetFileName(openFileDialog2.FileName).ToLower().Equals(Name.ToLower()))
        {
          myFile = openFileDialog2.FileName;
          // Load passes Settings fields by ref, so the new path is already on the settings when
          // they are written.
          mySettings.WriteSettings();
          return true;
        }
        return false;
      }
    }


    #region InitializeComponent
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DvdWizardForm));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.tbInputPath = new System.Windows.Forms.TextBox();
      this.bBrowseDVD = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.bNext = new System.Windows.Forms.Button();
      this.cbExtractSUPs = new System.Windows.Forms.CheckBox();
      this.tbOutputPath = new System.Windows.Forms.TextBox();
      this.bBrowseOutput = new System.Windows.Forms.Button();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.cbSubtitleIndex = new System.Windows.Forms.ComboBox();
      this.cbSubtitleLanguage = new System.Windows.Forms.ComboBox();
      this.tbInputSubtitle = new System.Windows.Forms.TextBox();
      this.bOpenSubtitleFile = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.cbNewSubtitleOnByDefault = new System.Windows.Forms.CheckBox();
      this.bStartAuthoring = new System.Windows.Forms.Button();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.cbKeepMenus = new System.Windows.Forms.CheckBox();
      this.cbMuxAutomatically = new System.Windows.Forms.CheckBox();
      this.cbRepositionOriginalSUP = new System.Windows.Forms.CheckBox();
      this.statusBar = new System.Windows.Forms.StatusBar();
      this.sbpInformation = new System.Windows.Forms.StatusBarPanel();
      this.sbpRemainingTime = new System.Windows.Forms.StatusBarPanel();
      this.sbpRuntime = new System.Windows.Forms.StatusBarPanel();
      this.sbpTotalTime = new System.Windows.Forms.StatusBarPanel();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox5.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.sbpInformation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.sbpRemainingTime)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.sbpRuntime)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
              | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.tbInputPath);
      this.groupBox1.Controls.Add(this.bBrowseDVD);
      this.groupBox1.Location = new System.Drawing.Point(8, 8);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(664, 56);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Step 1: Locate the DVD";
      // 
      // tbInputPath
      // 
      this.tbInputPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.tbInputPath.BackColor = System.Drawing.SystemColors.Window;
      this.tbInputPath.Location = new System.Drawing.Point(8, 24);
      this.tbInputPath.Name = "tbInputPath";
      this.tbInputPath.ReadOnly = true;
      this.tbInputPath.Size = new System.Drawing.Size(560, 22);
      this.tbInputPath.TabIndex = 1;
      this.tbInputPath.TabStop = false;
      this.tbInputPath.Text = "";
      this.toolTip1.SetToolTip(this.tbInputPath, "Location of the input video (e.g. obtained via DVDShrink).");
      // 
      // bBrowseDVD
      // 
      this.bBrowseDVD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bBrowseDVD.Location = new System.Drawing.Point(576, 16);
      this.bBrowseDVD.Name = "bBrowseDVD";
      this.bBrowseDVD.Size = new System.Drawing.Size(75, 32);
      this.bBrowseDVD.TabIndex = 0;
      this.bBrowseDVD.Text = "Browse";
      this.bBrowseDVD.Click += new System.EventHandler(this.bBrowseDVD_Click);
      // 
      // groupBox2
      // 
      this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
              | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox2.Controls.Add(this.bNext);
      this.groupBox2.Controls.Add(this.cbExtractSUPs);
      this.groupBox2.Controls.Add(this.tbOutputPath);
      this.groupBox2.Controls.Add(this.bBrowseOutput);
      this.groupBox2.Enabled = false;
      this.groupBox2.Location = new System.Drawing.Point(8, 72);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(664, 96);
      this.groupBox2.TabIndex = 1;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Step 2: Select output location (by default, as subdirectory of the movie)";
      // 
      // bNext
      // 
      this.bNext.Location = new System.Drawing.Point(576, 56);
      this.bNext.Name = "bNext";
      this.bNext.Size = new System.Drawing.Size(75, 32);
      this.bNext.TabIndex = 2;
      this.bNext.Text = "Next >>";
      this.toolTip1.SetToolTip(this.bNext, "Create output folders and extract SUP files (if selected)");
      this.bNext.Click += new System.EventHandler(this.bNext_Click);
      // 
      // cbExtractSUPs
      // 
      this.cbExtractSUPs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbExtractSUPs.Checked = true;
      this.cbExtractSUPs.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbExtractSUPs.Location = new System.Drawing.Point(8, 56);
      this.cbExtractSUPs.Name = "cbExtractSUPs";
      this.cbExtractSUPs.Size = new System.Drawing.Size(408, 24);
      this.cbExtractSUPs.TabIndex = 2;
      this.cbExtractSUPs.Text = "Extract original SUP files from DVD (for synchronization)";
      this.toolTip1.SetToolTip(this.cbExtractSUPs, "If the DVD contains original subtitles, you can use them for advanced synchroniza" +
              "tion.");
      // 
      // tbOutputPath
      // 
      this.tbOutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.tbOutputPath.BackColor = System.Drawing.SystemColors.Window;
      this.tbOutputPath.Location = new System.Drawing.Point(8, 28);
      this.tbOutputPath.Name = "tbOutputPath";
      this.tbOutputPath.ReadOnly = true;
      this.tbOutputPath.Size = new System.Drawing.Size(560, 22);
      this.tbOutputPath.TabIndex = 1;
      this.tbOutputPath.TabStop = false;
      this.tbOutputPath.Text = "";
      this.toolTip1.SetToolTip(this.tbOutputPath, "Location of output (folder SC_TEMP contains temporary files, VIDEO_TS new DVD)");
      // 
      // bBrowseOutput
      // 
      this.bBrowseOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bBrowseOutput.Location = new System.Drawing.Point(576, 16);
      this.bBrowseOutput.Name = "bBrowseOutput";
      this.bBrowseOutput.Size = new System.Drawing.Size(75, 32);
      this.bBrowseOutput.TabIndex = 1;
      this.bBrowseOutput.Text = "Browse";
      this.bBrowseOutput.Click += new System.EventHandler(this.bBrowseOutput_Click);
      // 
      // groupBox3
      // 
      this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
              | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox3.Controls.Add(this.cbSubtitleIndex);
      this.groupBox3.Controls.Add(this.cbSubtitleLanguage);
      this.groupBox3.Controls.Add(this.tbInputSubtitle);
      this.groupBox3.Controls.Add(this.bOpenSubtitleFile);
      this.groupBox3.Controls.Add(this.label4);
      this.groupBox3.Controls.Add(this.cbNewSubtitleOnByDefault);
      this.groupBox3.Enabled = false;
      this.groupBox3.Location = new System.Drawing.Point(8, 176);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(664, 88);
      this.groupBox3.TabIndex = 1;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Step 3: Select the (text or binary) subtitle file(s) you wish to add and set its " +
      "language";
      // 
      // cbSubtitleIndex
      // 
      this.cbSubtitleIndex.Items.AddRange(new object[] {
                                                       "1",
                                                       "2",
                                                       "3",
                                                       "4",
                                                       "5",
                                                       "6",
                                                       "7",
                                                       "8",
                                                       "9",
                                                       "10",
                                                       "11",
                                                       "12",
                                                       "13",
                                                       "14",
                                                       "15",
                                                       "16",
                                                       "17",
                                                       "18",
                                                       "19",
                                                       "20",
                                                       "21",
                                                       "22",
                                                       "23",
                                                       "24",
                                                       "25",
                                                       "26",
                                                       "27",
                                                       "28",
                                                       "29",
                                                       "30",
                                                       "31",
                                                       "32"});
      this.cbSubtitleIndex.Location = new System.Drawing.Point(8, 24);
      this.cbSubtitleIndex.Name = "cbSubtitleIndex";
      this.cbSubtitleIndex.Size = new System.Drawing.Size(48, 24);
      this.cbSubtitleIndex.TabIndex = 3;
      this.cbSubtitleIndex.Text = "1";
      this.toolTip1.SetToolTip(this.cbSubtitleIndex, "Add (multiple) new subtitles to your movie. Note that MuxMan has a limit of 8 sub" +
              "titles.");
      this.cbSubtitleIndex.SelectedIndexChanged += new System.EventHandler(this.cbSubtitleIndex_SelectedIndexChanged);
      // 
      // cbSubtitleLanguage
      // 
      this.cbSubtitleLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbSubtitleLanguage.Items.AddRange(new object[] {
                                                          "aa Afar",
                                                          "ab Abkhazian",
                                                          "af Afrikaans",
                                                          "am Amharic",
                                                          "ar Arabic",
                                                          "as Assamese",
                                                          "ay Aymara",
                                                          "az Azerbaijani",
                                                          "ba Bashkir",
                                                          "be Byelorussian",
                                                          "bg Bulgarian",
                                                          "bh Bihari",
                                                          "bi Bislama",
                                                          "bn Bengali; Bangla",
                                                          "bo Tibetan",
                                                          "br Breton",
                                                          "ca Catalan",
                                                          "co Corsican",
                                                          "cs Czech",
                                                          "cy Welsh",
                                                          "da Danish",
                                                          "de German",
                                                          "dz Bhutani",
                                                          "el Greek",
                                                          "en English",
                                                          "eo Esperanto",
                                                          "es Spanish",
                                                          "et Estonian",
                                                          "eu Basque",
                                                          "fa Persian",
                                                          "fi Finnish",
                                                          "fj Fiji",
                                                          "fo Faroese",
                                                          "fr French",
                                                          "fy Frisian",
                                                          "ga Irish",
                                                          "gd Scots Gaelic",
                                                          "gl Galician",
                                                          "gn Guarani",
                                                          "gu Gujarati",
                                                          "ha Hausa",
                                                          "he Hebrew (formerly iw)",
                                                          "hi Hindi",
                                                          "hr Croatian",
                                                          "hu Hungarian",
                                                          "hy Armenian",
                                                          "ia Interlingua",
                                                          "id Indonesian (formerly in)",
                                                          "ie Interlingue",
                                                          "ik Inupiak",
                                                          "is Icelandic",
                                                          "it Italian",
                                                          "iu Inuktitut",
                                                          "ja Japanese",
                                                          "jw Javanese",
                                                          "ka Georgian",
                                                          "kk Kazakh",
                                                          "kl Greenlandic",
                                                          "km Cambodian",
                                                          "kn Kannada",
                                                          "ko Korean",
                                                          "ks Kashmiri",
                                                          "ku Kurdish",
                                                          "ky Kirghiz",
                                                          "la Latin",
                                                          "ln Lingala",
                                                          "lo Laothian",
                                                          "lt Lithuanian",
                                                          "lv Latvian, Lettish",
                                                          "mg Malagasy",
                                                          "mi Maori",
                                                          "mk Macedonian",
                                                          "ml Malayalam",
                                                          "mn Mongolian",
                                                          "mo Moldavian",
                                                          "mr Marathi",
                                                          "ms Malay",
                                                          "mt Maltese",
                                                          "my Burmese",
                                                          "na Nauru",
                                                          "ne Nepali",
                                                          "nl Dutch",
                                                          "no Norwegian",
                                                          "oc Occitan",
                                                          "om (Afan) Oromo",
                                                          "or Oriya",
                                                          "pa Punjabi",
                                                          "pl Polish",
                                                          "ps Pashto, Pushto",
                                                          "pt Portuguese",
                                                          "qu Quechua",
                                                          "rm Rhaeto-Romance",
                                                          "rn Kirundi",
                                                          "ro Romanian",
                                                          "ru Russian",
                                                          "rw Kinyarwanda",
                                                          "sa Sanskrit",
                                                          "sd Sindhi",
                                                          "sg Sangho",
                                                          "sh Serbo-Croatian",
                                                          "si Sinhalese",
                                                          "sk Slovak",
                                                          "sl Slovenian",
                                                          "sm Samoan",
                                                          "sn Shona",
                                                          "so Somali",
                                                          "sq Albanian",
                                                          "sr Serbian",
                                                          "ss Siswati",
                                                          "st Sesotho",
                                                          "su Sundanese",
                                                          "sv Swedish",
                                                          "sw Swahili",
                                                          "ta Tamil",
                                                          "te Telugu",
                                                          "tg Tajik",
                                                          "th Thai",
                                                          "ti Tigrinya",
                                                          "tk Turkmen",
                                                          "tl Tagalog",
                                                          "tn Setswana",
                                                          "to Tonga",
                                                          "tr Turkish",
                                                          "ts Tsonga",
                                                          "tt Tatar",
                                                          "tw Twi",
                                                          "ug Uighur",
                                                          "uk Ukrainian",
                                                          "ur Urdu",
                                                          "uz Uzbek",
                                                          "vi Vietnamese",
                                                          "vo Volapuk",
                                                          "wo Wolof",
                                                          "xh Xhosa",
                                                          "yi Yiddish (formerly ji)",
                                                          "yo Yoruba",
                                                          "za Zhuang",
                                                          "zh Chinese",
                                                          "zu Zulu"});
      this.cbSubtitleLanguage.Location = new System.Drawing.Point(120, 24);
      this.cbSubtitleLanguage.Name = "cbSubtitleLanguage";
      this.cbSubtitleLanguage.Size = new System.Drawing.Size(136, 24);
      this.cbSubtitleLanguage.Sorted = true;
      this.cbSubtitleLanguage.TabIndex = 4;
      this.toolTip1.SetToolTip(this.cbSubtitleLanguage, "Set your language.");
      this.cbSubtitleLanguage.SelectedIndexChanged += new System.EventHandler(this.cbSubtitleLanguage_SelectedIndexChanged);
      // 
      // tbInputSubtitle
      // 
      this.tbInputSubtitle.BackColor = System.Drawing.SystemColors.Window;
      this.tbInputSubtitle.Location = new System.Drawing.Point(264, 24);
      this.tbInputSubtitle.Name = "tbInputSubtitle";
      this.tbInputSubtitle.ReadOnly = true;
      this.tbInputSubtitle.Size = new System.Drawing.Size(304, 22);
      this.tbInputSubtitle.TabIndex = 1;
      this.tbInputSubtitle.TabStop = false;
      this.tbInputSubtitle.Text = "";
      this.toolTip1.SetToolTip(this.tbInputSubtitle, "Open one or multiple subtitle files (SubRip\'s *.SRT, MicroDVD\'s *.SUB, or SUP forma" +
              "t)");
      // 
      // bOpenSubtitleFile
      // 
      this.bOpenSubtitleFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bOpenSubtitleFile.Location = new System.Drawing.Point(576, 16);
      this.bOpenSubtitleFile.Name = "bOpenSubtitleFile";
      this.bOpenSubtitleFile.Size = new System.Drawing.Size(75, 32);
      this.bOpenSubtitleFile.TabIndex = 5;
      this.bOpenSubtitleFile.Text = "Browse";
      this.bOpenSubtitleFile.Click += new System.EventHandler(this.bOpenSubtitleFile_Click);
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(48, 24);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(72, 23);
      this.label4.TabIndex = 4;
      this.label4.Text = "Language:";
      this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // cbNewSubtitleOnByDefault
      // 
      this.cbNewSubtitleOnByDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbNewSubtitleOnByDefault.Location = new System.Drawing.Point(8, 56);
      this.cbNewSubtitleOnByDefault.Name = "cbNewSubtitleOnByDefault";
      this.cbNewSubtitleOnByDefault.Size = new System.Drawing.Size(264, 24);
      this.cbNewSubtitleOnByDefault.TabIndex = 6;
      this.cbNewSubtitleOnByDefault.Text = "Turn this subtitle stream on by default";
      this.toolTip1.SetToolTip(this.cbNewSubtitleOnByDefault, "Turn the currently selected subtitle on by default.");
      this.cbNewSubtitleOnByDefault.CheckedChanged += new System.EventHandler(this.cbNewSubtitleOnByDefault_CheckedChanged);
      // 
      // bStartAuthoring
      // 
      this.bStartAuthoring.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
              | System.Windows.Forms.AnchorStyles.Right)));
      this.bStartAuthoring.Location = new System.Drawing.Point(576, 16);
      this.bStartAuthoring.Name = "bStartAuthoring";
      this.bStartAuthoring.Size = new System.Drawing.Size(75, 32);
      this.bStartAuthoring.TabIndex = 9;
      this.bStartAuthoring.Text = "Start";
      this.bStartAuthoring.Click += new System.EventHandler(this.bStartAuthoring_Click);
      // 
      // groupBox5
      // 
      this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
              | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox5.Controls.Add(this.bStartAuthoring);
      this.groupBox5.Controls.Add(this.cbKeepMenus);
      this.groupBox5.Controls.Add(this.cbMuxAutomatically);
      this.groupBox5.Controls.Add(this.cbRepositionOriginalSUP);
      this.groupBox5.Enabled = false;
      this.groupBox5.Location = new System.Drawing.Point(8, 272);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new System.Drawing.Size(664, 80);
      this.groupBox5.TabIndex = 0;
      this.groupBox5.TabStop = false;
      this.groupBox5.Text = "Step 4: Start the authoring process (demuxing with PgcDemux and muxing with MuxM" +
      "an)";
      // 
      // cbKeepMenus
      // 
      this.cbKeepMenus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbKeepMenus.Location = new System.Drawing.Point(8, 48);
      this.cbKeepMenus.Name = "cbKeepMenus";
      this.cbKeepMenus.Size = new System.Drawing.Size(640, 24);
      this.cbKeepMenus.TabIndex = 10;
      this.cbKeepMenus.Text = "Replace the main movie in original DVD with the new DVD using BatchUpdateIFO";
      this.toolTip1.SetToolTip(this.cbKeepMenus, "If your original DVD contains a menu, you can replace the original DVD\'s movie wit" +
              "h the new movie (with your subtitles).");
      // 
      // cbMuxAutomatically
      // 
      this.cbMuxAutomatically.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbMuxAutomatically.Checked = true;
      this.cbMuxAutomatically.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbMuxAutomatically.Location = new System.Drawing.Point(8, 24);
      this.cbMuxAutomatically.Name = "cbMuxAutomatically";
      this.cbMuxAutomatically.Size = new System.Drawing.Size(208, 24);
      this.cbMuxAutomatically.TabIndex = 7;
      this.cbMuxAutomatically.Text = "Start MuxMan automatically";
      this.toolTip1.SetToolTip(this.cbMuxAutomatically, "If deselected, only demuxing will be done automatically. MuxMan, however, can sti" +
              "ll use the project file that has been created.");
      this.cbMuxAutomatically.CheckedChanged += new System.EventHandler(this.cbMuxAutomatically_CheckedChanged);
      // 
      // cbRepositionOriginalSUP
      // 
      this.cbRepositionOriginalSUP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbRepositionOriginalSUP.Location = new System.Drawing.Point(248, 24);
      this.cbRepositionOriginalSUP.Name = "cbRepositionOriginalSUP";
      this.cbRepositionOriginalSUP.Size = new System.Drawing.Size(328, 24);
      this.cbRepositionOriginalSUP.TabIndex = 8;
      this.cbRepositionOriginalSUP.Text = "Position the original subtitles in the same text area";
      this.toolTip1.SetToolTip(this.cbRepositionOriginalSUP, "When selected, positions the original subtitles in the same location as your own." +
              "");
      // 
      // statusBar
      // 
      this.statusBar.Location = new System.Drawing.Point(0, 388);
      this.statusBar.Name = "statusBar";
      this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                 this.sbpInformation,
                                                                                 this.sbpRemainingTime,
                                                                                 this.sbpRuntime,
                                                                                 this.sbpTotalTime});
      this.statusBar.ShowPanels = true;
      this.statusBar.Size = new System.Drawing.Size(682, 22);
      this.statusBar.SizingGrip = false;
      this.statusBar.TabIndex = 3;
      // 
      // sbpInformation
      // 
      this.sbpInformation.Text = "Specify location of all files...";
      this.sbpInformation.ToolTipText = "Current process that is running";
      this.sbpInformation.Width = 390;
      // 
      // sbpRemainingTime
      // 
      this.sbpRemainingTime.ToolTipText = "Estimated remaining time";
      // 
      // sbpRuntime
      // 
      this.sbpRuntime.ToolTipText = "Running time";
      // 
      // sbpTotalTime
      // 
      this.sbpTotalTime.ToolTipText = "Estimated total duration";
      // 
      // progressBar
      // 
      this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.progressBar.Location = new System.Drawing.Point(8, 360);
      this.progressBar.Name = "progressBar";
      this.progressBar.Size = new System.Drawing.Size(664, 23);
      this.progressBar.Step = 2;
      this.progressBar.TabIndex = 4;
      // 
      // DvdWizardForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
      this.ClientSize = new System.Drawing.Size(682, 410);
      this.Controls.Add(this.statusBar);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.groupBox5);
      this.Controls.Add(this.progressBar);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "DvdWizardForm";
      this.Text = "DVD Authoring Wizard";
      this.toolTip1.SetToolTip(this, "Together with PgcDemux and MuxMan, you can automate the whole process of adding" +
              " a subtitle to a DVD.");
      this.Load += new System.EventHandler(this.DvdWizardForm_Load);
      this.Closed += new System.EventHandler(this.DvdWizardForm_Closed);
      this.groupBox1.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox5.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.sbpInformation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.sbpRemainingTime)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.sbpRuntime)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    // Returns false when PgcDemux was not started.
    private bool DemuxDVD(bool video, bool subtitles)
    {
      // Without the movie IFO there is nothing to demux, and no process is created.
      if (!File.Exists(IfoFileName))
        return false;

      pPgc = new Process();
      pPgc.StartInfo.FileName = Settings.Instance.PgcDemux;
      // PgcDemux's -pgc value is 1-based while MoviePGC is 0-based: MoviePGC 0 gives "-pgc 1".
      pPgc.StartInfo.Arguments = "-pgc " + (myDVDInfo.MoviePGC+1).ToString() + " ";
    
      
      // With video true the subtitles argument is not consulted: the run extracts the m2v (audio
      // not suppressed), and -nosub comes only from IsSUPdemuxed. With video false, subtitles true
      // extracts subpictures only; both false suppresses audio and subpictures.
      if (video)
      {
        pPgc.StartInfo.Arguments += "-m2v ";
        if (IsSUPdemuxed)
          pPgc.StartInfo.Arguments += "-nosub ";
      }
      else
      {
        if (subtitles)
        {
          // This flag is static; the constructor clears it for each new wizard.
          IsSUPdemuxed = true;
          pPgc.StartInfo.Arguments += "-noaud ";
        }
        else
          pPgc.StartInfo.Arguments += "-noaud -nosub ";
      }

      // TempPath ends in a backslash: doubled before the closing quote, Windows and Mono both pass one.
      pPgc.StartInfo.Arguments += "\"" + IfoFileName + "\" \"" + TempPath + "\\\"";
      try
      {
       // Start does not wait; bStartAuthoring polls HasExited, while Next and the output dialog
       // let the subtitle-only run go on in the background.
       pPgc.Start();
      }
      catch(System.Exception ex)
      {
        // The argument string is shown so the failing command line can be checked.
        MessageBox.Show("Error demuxing DVD: " + pPgc.StartInfo.Arguments + "(" + ex.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Step 1: the folder of the chosen file becomes both input and default output, the largest IFO
    /// is taken as the movie, the preview form loads it, and Step 2 is enabled.
    /// </summary>
    private void bBrowseDVD_Click(object sender, System.EventArgs e)
    {
      // ask for IFO file
      OpenFileDialog openFileDialog1 = new OpenFileDialog();
      openFileDialog1.Filter = "InFOrmation files (*.ifo)|*.ifo;*.vob;*.IFO;*.VOB";
      openFileDialog1.FilterIndex = 1 ;
      openFileDialog1.RestoreDirectory = true ;
      openFileDialog1.ShowReadOnly = true;
      openFileDialog1.AddExtension = true;
      openFileDialog1.CheckFileExists = true;
      openFileDialog1.CheckPathExists = true;
      openFileDialog1.Title = "Open an IFO file of the original DVD";

      // Later steps are disabled before the dialog, so after a cancel they stay off and must be
      // redone.
      groupBox2.Enabled = groupBox3.Enabled = groupBox5.Enabled = false;
      if (openFileDialog1.ShowDialog() == DialogResult.OK)
      {
        // Output defaults to the DVD folder; bNext_Click adds SC_TEMP, AUDIO_TS and VIDEO_TS under
        // it.
        InputPath = OutputPath = Path.GetDirectoryName(openFileDialog1.FileName);
        // DVD file names are upper case; the pattern must match them where names are case-sensitive.
        string[] myIfos = Directory.GetFiles(InputPath, "*.IFO");

        // With at most two IFO files the BatchUpdateIFO option is hidden; three or more show it.
        if (myIfos.Length <= 2)
          cbKeepMenus.Visible = false;
        else
          cbKeepMenus.Visible = true;

        // Find largest IFO in order to obtain the movie's IFO (VTS_??_0.ifo are reserved for menus)
        long myIfoSize = 0;
        // Strict > keeps the first of equally sized IFOs; with no IFO found IfoFileName keeps its
        // previous value.
        foreach (string myIfo in myIfos)
        {
          FileInfo myFile = new FileInfo(myIfo);
          if (myFile.Length > myIfoSize)
          {
            myIfoSize = myFile.Length;
            IfoFileName = InputPath + "\\" + myFile.Name;
          }
        }
        
        // Update information
        tbInputPath.Text = InputPath;
        tbOutputPath.Text = OutputPath + " (Temp. files in SC_TEMP subdirectory, new DVD in VIDEO_TS)";
        // InputIFOFile is set before the preview form's handler runs with null sender and args;
        // the status text and subtitle checks below read myDVDInfo after that call.
        mySettings.InputIFOFile = IfoFileName;
        mySettings.myPreviewForm.IDButtonBrowseRef_Click(null, null);
        sbpInformation.Text = "Main movie located in " + Path.GetFileName(IfoFileName) + ", PGC " + (myDVDInfo.MoviePGC+1).ToString() + ".";
        groupBox2.Enabled = true; // enable outputpath's dialog
        bNext.Enabled = true; 
        cbExtractSUPs.Enabled = true; // enable SUP-demux check box 
        cbRepositionOriginalSUP.Enabled = true;        

        // Check whether there are SUP files on the DVD
        int mySubs = myDVDInfo.SubtitleDescriptions.Count;
        if (mySubs == 0) // no SUP files on the DVD
        {
          cbExtractSUPs.Checked = false; // disable SUP-demux check box 
          cbExtractSUPs.Enabled = false;
          cbRepositionOriginalSUP.Enabled = false;
        }
        else
        {
          // select/enable SUP files
          int i;
          // After the loop, i is the number of leading tracks already present on the DVD, which is
          // also the index of the first free track.
          for (i=0;i<mySubs;i++)
            if (!((SubtitleDescription)myDVDInfo.SubtitleDescriptions[i]).IsPresent)
              break;

          cbExtractSUPs.Checked = true; // enable SUP-demux check box
          cbExtractSUPs.Enabled = true;
          cbRepositionOriginalSUP.Enabled = true;
          // i is the first track not present: with tracks 1 and 2 present it is 2, so "3" is
          // selected. With 32 present the selection falls back to index 1, track "2". Setting
          // SelectedIndex fires cbSubtitleIndex_SelectedIndexChanged, which loads that track into
          // the controls.
          cbSubtitleIndex.SelectedIndex = (i < 32) ? i : 1;
          cbSubtitleIndex.SelectionLength = 0;          
        }
      }
    }

    /// <summary>
    /// Step 2 alternative: the first folder chosen receives SC_TEMP, the second receives AUDIO_TS
    /// and VIDEO_TS for the new DVD.
    /// </summary>
    private void bBrowseOutput_Click(object sender, System.EventArgs e)
    {
      FolderBrowserDialog myFolderBrowser = new FolderBrowserDialog();
      myFolderBrowser.ShowNewFolderButton = true;
      // The dialog opens at the root of the IFO's drive.
      myFolderBrowser.SelectedPath = Path.GetPathRoot(IfoFileName);
      myFolderBrowser.Description = "Select the output location for TEMPORARY FILES:\nIn this folder, a new folder called SC_TEMP will be created.";
      if (myFolderBrowser.ShowDialog() == DialogResult.OK)
      {
        TempPath = myFolderBrowser.SelectedPath + "\\SC_TEMP\\";
        myFolderBrowser.Description = "Select the output location for the NEW DVD:\nIn this folder, two new folders, AUDIO_TS and VIDEO_TS, will be created.";
        // Cancelled, SelectedPath keeps the first folder, so the new DVD goes beside SC_TEMP and
        // never into the original DVD's folder.
        myFolderBrowser.ShowDialog();
        OutputPath = myFolderBrowser.SelectedPath + "\\VIDEO_TS\\";

        tbOutputPath.Text = TempPath + " - " + OutputPath;

        // The subtitle-only demux starts here, before the folders below are created.
        if (cbExtractSUPs.Checked == true)
          DemuxDVD(false, true);
        
        groupBox3.Enabled = true;
        sbpInformation.Text = "Select SUB, SRT, or SUP subtitle file";
        // OutputFolderNotSet stays true here; disabling Next keeps bNext_Click from appending
        // subfolders to these paths.
        bNext.Enabled = false;        
        try
        {
          // Create temp directories
          System.IO.Directory.CreateDirectory(TempPath);
          System.IO.Directory.CreateDirectory(myFolderBrowser.SelectedPath + "\\AUDIO_TS\\");
          System.IO.Directory.CreateDirectory(OutputPath);
        }
        catch(System.Exception ex)
        {
          MessageBox.Show("Error creating folders (" + ex.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      // Cancelled before folders are chosen, the output is the DVD's folder, which Next completes
      // with its subfolders; folders chosen before are kept.
      else if (OutputFolderNotSet && bNext.Enabled)
        OutputPath = InputPath;
    }

    /// <summary>
    /// On the first click the subfolders are built under OutputPath: "D:\Movie" gives TempPath
    /// "D:\Movie\SC_TEMP\" and OutputPath "D:\Movie\VIDEO_TS\". A DVD folder that is itself
    /// VIDEO_TS gives "...\VIDEO_TS\VIDEO_TS\".
    /// </summary>
    private void bNext_Click(object sender, System.EventArgs e)
    {
      if (OutputFolderNotSet)
      {
        OutputFolderNotSet = false;
        TempPath = OutputPath + "\\SC_TEMP\\";
        string AudioPath = OutputPath + "\\AUDIO_TS\\";
        OutputPath = OutputPath + "\\VIDEO_TS\\";

        try
        {
          // Create temp directories
          System.IO.Directory.CreateDirectory(TempPath);
          System.IO.Directory.CreateDirectory(AudioPath);
          System.IO.Directory.CreateDirectory(OutputPath);
        }
        catch(System.Exception ex)
        {
          MessageBox.Show("Error creating folders (" + ex.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }

      // Each click with extraction on starts another subtitle-only demux and replaces pPgc.
      if (cbExtractSUPs.Checked == true)
          DemuxDVD(false, true);

      groupBox3.Enabled = true;
      sbpInformation.Text = "Select SUB, SRT, or SUP subtitle file";
    }

    /// <summary>
    /// Step 3: the chosen language is copied onto the selected track, so it must be set first. SUP
    /// files are used as they are; text files are loaded into the preview form for positioning, and
    /// the SUP written from them is expected in TempPath.
    /// </summary>
    private void bOpenSubtitleFile_Click(object sender, System.EventArgs e)
    {
      if (cbSubtitleLanguage.SelectedIndex < 0)
      {
        MessageBox.Show(this, "Please select the subtitle's language first", "Select language", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // Ask for SRT/SUB file
      OpenFileDialog openFileDialog1 = new OpenFileDialog();
      openFileDialog1.Filter = "Subtitle files (*.srt, *.sub, *.sup)|*.srt;*.sub;*.sup|All files|*.*";
      openFileDialog1.FilterIndex = 1 ;
      openFileDialog1.RestoreDirectory = true ;
      openFileDialog1.ShowReadOnly = true;
      openFileDialog1.AddExtension = true;
      openFileDialog1.CheckFileExists = true;
      openFileDialog1.CheckPathExists = true;
      openFileDialog1.Title = "Open a subtitle file";
      if (openFileDialog1.ShowDialog() == DialogResult.OK)
      {
        // The combo shows 1-based track numbers; the description list is 0-based.
        int TrackNumber = int.Parse(cbSubtitleIndex.SelectedItem.ToString())-1;
        SubtitleDescription sub;
        // A track past the list end is appended, not placed at its number: with 2 entries,
        // choosing "5" adds the third entry.
        if (TrackNumber < myDVDInfo.SubtitleDescriptions.Count)
          sub = (SubtitleDescription)myDVDInfo.SubtitleDescriptions[TrackNumber];
        else
        {
          sub = new SubtitleDescription();
          myDVDInfo.SubtitleDescriptions.Add(sub);
        }

        if (FirstAddedSubtitle == -1)
          FirstAddedSubtitle = TrackNumber+1;

        string SelectedItem = (string)cbSubtitleLanguage.SelectedItem;
        // Items read "code name": "de German" gives "de" and "German".
        sub.ShortLanguageCode = SelectedItem.Substring(0,2);
        sub.Language = SelectedItem.Substring(3, SelectedItem.Length-3);

        sub.IsPresent = true;
        // Only turn on one subtitle stream by default
        foreach (SubtitleDescription mySub in myDVDInfo.SubtitleDescriptions)
          mySub.TurnOnByDefault = false;
        sub.TurnOnByDefault = true;
        // When this changes the box, cbNewSubtitleOnByDefault_CheckedChanged clears every flag
        // again and marks the track selected in cbSubtitleIndex.
        cbNewSubtitleOnByDefault.Checked = true;

        if (Path.GetExtension(openFileDialog1.FileName).ToLower().Equals(".sup"))
        {
          // A SUP keeps its full path; WriteProjectFile writes names that contain a folder without
          // prefixing TempPath.
          mySettings.OutputSUPFile = sub.Filename = openFileDialog1.FileName;
          groupBox5.Enabled = true;
          sbpInformation.Text = "Sit back and enjoy the ride...";
        }
        else
        {
          mySettings.InputSRTFile = openFileDialog1.FileName;
          mySettings.myPreviewForm.OpenSubtitleFile(openFileDialog1.FileName);
          if (MessageBox.Show("Do you need to add a second subtitle file?", "Subtitles are split into two files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            // AddSubtitles marks that the second file adds to the subtitles already loaded from
            // the first.
            mySettings.AddSubtitles = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
              mySettings.myPreviewForm.OpenSubtitleFile(openFileDialog1.FileName);
          }
          // When the second dialog was confirmed, FileName is that second file, so the .sup name
          // comes from it: "movie.srt" becomes "movie.sup", expected at TempPath + "movie.sup".
          sub.Filename = Path.GetFileName(openFileDialog1.FileName);
          sub.Filename = Path.ChangeExtension(sub.Filename, "sup");
          mySettings.OutputSUPFile = TempPath + sub.Filename;
          if (mySettings.CheckSubtitleLength)
            mySettings.myPreviewForm.CheckSub(-1);

          sbpInformation.Text = "Position subtitle, clean-up the files, and come back again.";
          // The wizard hides while the preview form plays the DVD; its bWizard button is made
          // visible.
          this.Hide();
          mySettings.myPreviewForm.miSaveAs.Enabled = false;
          mySettings.myDVDfile = IfoFileName;
          mySettings.myPreviewForm.mbDVDplayback_Click(null, null);
          groupBox5.Enabled = true;
          mySettings.myPreviewForm.bWizard.Visible = true;
        }
        tbInputSubtitle.Text = openFileDialog1.FileName;
      }
    }

    /// <summary>
    /// Child tools are killed when the wizard closes; after bStartAuthoring has called Close on a
    /// handle, HasExited throws, and the empty catch absorbs it.
    /// </summary>
    private void DvdWizardForm_Closed(object sender, System.EventArgs e)
    {
      // kill muxer or demultiplexer (if they still exist)
      try 
      {
        if (pMux != null && !pMux.HasExited)
          pMux.Kill();
        if (pPgc != null && !pPgc.HasExited)
          pPgc.Kill();
      }
      catch {}
      Settings.Instance.DvdWizardForm = null;
    }

    /// <summary>
    /// Same hide-and-play sequence as the text-subtitle branch of bOpenSubtitleFile_Click, without
    /// loading a file.
    /// </summary>
    private void bMinimize_Click(object sender, System.EventArgs e)
    {
      this.Hide();
      mySettings.myDVDfile = IfoFileName;
      mySettings.myPreviewForm.mbDVDplayback_Click(null, null);
      sbpInformation.Text = "Sit back and enjoy the ride...";
      groupBox5.Enabled = true;
      mySettings.myPreviewForm.bWizard.Visible = true;
    }

    /// <summary>
    /// Estimates progress from bytes on disk, not from tool output. It writes the bar, window title
    /// and the three time panels.
    /// </summary>
    private void AuthoringProgress()
    {
      long TempSize = 0;
      long OutputSize = 0;

      if (TotalDVDSize == 0)
      {
        string myVTS = Path.GetFileNameWithoutExtension(mySettings.InputIFOFile);
        // Takes the "_NN_" part of the IFO name: "VTS_01_0" gives "_01_", and "*_01_*" matches
        // that title set's IFO, BUP and VOB files.
        myVTS = myVTS.Substring(myVTS.IndexOf("_"), 4);
        string[] myFiles = Directory.GetFiles(InputPath, "*" + myVTS + "*");
        foreach(string myFile in myFiles)
          TotalDVDSize += new FileInfo(myFile).Length;
      }

      string[] TempFiles = Directory.GetFiles(TempPath, "*.*");
      foreach(string myFile in TempFiles)
        TempSize += new FileInfo(myFile).Length;

      if (InitialDemuxSize == 0)
        InitialDemuxSize = TempSize;

      string[] OutputFiles = Directory.GetFiles(OutputPath, "*.*");
      foreach(string myFile in OutputFiles)
        OutputSize += new FileInfo(myFile).Length;

      float PercentageDone;
      // With muxing, the work is the demux output (DVD size less the baseline) plus the mux output
      // (about DVD size). Example: total 4000 MB, baseline 100, temp 2100, output 0 gives
      // 2000/7900, about 25%. Without muxing only the demux counts.
      if (cbMuxAutomatically.Checked)
        PercentageDone = 100*(((float)TempSize-InitialDemuxSize+OutputSize)/(2*TotalDVDSize-InitialDemuxSize));
      else
        PercentageDone = 100*(((float)TempSize-InitialDemuxSize+OutputSize)/TotalDVDSize);

      // Values outside the bar's range leave the bar and title unchanged.
      if (progressBar.Minimum <= PercentageDone && PercentageDone <= progressBar.Maximum)
      {
        progressBar.Value = (int)Math.Round(PercentageDone);
        this.Text = Math.Round(PercentageDone).ToString() + "% of authoring done...";
      }

      // remaining time
      TimeSpan myRunTime = DateTime.Now.Subtract(dtStartAuthoring);
      // Total time is runtime scaled by 100/percent; 1e-6 avoids dividing by zero at 0%. Example:
      // 10 minutes at 25% gives 40 total and 30 remaining. The Hours field drops whole days.
      TimeSpan myTotalTime = new TimeSpan( (long)Math.Round(100*myRunTime.Ticks/(1e-6+PercentageDone)) );
      TimeSpan myRemTime = new TimeSpan(myTotalTime.Ticks - myRunTime.Ticks);

      sbpRemainingTime.Text = String.Format("Rem: {0:00}:{1:00}:{2:00}", myRemTime.Hours, myRemTime.Minutes, myRemTime.Seconds);
      sbpRuntime.Text = String.Format("Run: {0:00}:{1:00}:{2:00}", myRunTime.Hours, myRunTime.Minutes, myRunTime.Seconds);
      sbpTotalTime.Text = String.Format("Tot: {0:00}:{1:00}:{2:00}", myTotalTime.Hours, myTotalTime.Minutes, myTotalTime.Seconds);
    }

    /// <summary>
    /// Step 4: optional skip of demux, optional SUP repositioning, full demux, project file, then
    /// MuxMan and BatchUpdateIFO when checked, each polled until it exits.
    /// </summary>
    private void bStartAuthoring_Click(object sender, System.EventArgs e)
    {
      dtStartAuthoring = DateTime.Now;

      bool SkipDemux = false;
      if (cbSubtitleLanguage.SelectedIndex < 0)
      {
        MessageBox.Show("Please select your subtitle language (Step 3)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      SUP mySUP = SUP.Instance;
      mySettings.myPreviewForm.Hide();

      sbpInformation.Text = "Starting PgcDemux in the background";
      // The first progress call fixes TotalDVDSize and the baseline before new demux output
      // arrives.
      AuthoringProgress();

      string[] Files = Directory.GetFiles(InputPath, "*.*");
      long TotalSize = 0;
      foreach(string myFile in Files)
        TotalSize += new FileInfo(myFile).Length;

      Files = Directory.GetFiles(TempPath, "*.*");
      long TempSize = 0;
      foreach(string myFile in Files)
        TempSize += new FileInfo(myFile).Length;
      // Temp files larger than half of the DVD folder's top-level files suggest an earlier demux:
      // 4 GB of DVD and 2.5 GB of temp files asks the question.
      if (TempSize > TotalSize/2 && MessageBox.Show(this, "The temporary directory already contains many files. Should I skip demuxing?", "Skip demux?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        SkipDemux = true;
        // clear MuxMan folder
        try
        {
          // Deleting and recreating VIDEO_TS removes an earlier mux result; failures are ignored.
          System.IO.Directory.Delete(OutputPath,true);
          System.IO.Directory.CreateDirectory(OutputPath);
        }
        catch
        {}
      }

      if (cbRepositionOriginalSUP.Checked == true)
      {
        // Every "Subpictures*.sup" file in TempPath is read in turn with ShowEverySUP set to 0.
        string[] mySupFileNames = Directory.GetFiles(TempPath, "Subpictures*.sup");
        foreach (string mySupFile in mySupFileNames)
        {
          mySettings.SUPSyncFile = mySupFile;
          mySettings.ShowEverySUP = 0;
          // The read runs synchronously and hands its result to RepositionSUP, so a file that
          // could not be read is not written back.
          mySUP.myCallback = new SUP.ReturnResultCallback(mySettings.myPreviewForm.RepositionSUP);
          mySUP.Filename = mySettings.SUPSyncFile;
          mySUP.myProgressBar = mySettings.myPreviewForm.IDProgressBar;
          mySUP.ReadSUP();
          sbpInformation.Text = "Repositioning all subtitles";
          AuthoringProgress();
        }
      }
      if (!SkipDemux)
      {
        // Demuxing must finish before the project is written, because WriteProjectFile reads
        // Celltimes.txt and LogFile.txt and lists the .ac3/.dts files that PgcDemux produces. A tool
        // that did not start has shown its error, and authoring stops there.
        if (!DemuxDVD(true, true))
        {
          mySettings.myPreviewForm.Show();
          return;
        }
        // Polling every 500 ms with DoEvents keeps the window repainting and the status and
        // progress current while the tool runs.
        while(!pPgc.HasExited)
        {
          sbpInformation.Text = "PgcDemux is demultiplexing the DVD";
          AuthoringProgress();
          Application.DoEvents();
          System.Threading.Thread.Sleep(500);
        }
          
        pPgc.Close();
      }

      // Written even when demux was skipped, from the files already in TempPath.
      WriteProjectFile(TempPath + "MuxManProject.mxp");
      string myDoneMessage = "MuxMan project file created sucessfully";

      if (cbMuxAutomatically.Checked)
      {
        if (!MuxDVD())
        {
          mySettings.myPreviewForm.Show();
          return;
        }
        while(!pMux.HasExited)
        {
          sbpInformation.Text = "MuxMan is multiplexing the new DVD";
          AuthoringProgress();
          Application.DoEvents();
          System.Threading.Thread.Sleep(500);
        }
        
        pMux.Close();
        myDoneMessage = "Finished multiplexing the DVD - Thanks for waiting up for me!";
      }
      // cbMuxAutomatically_CheckedChanged unchecks and disables this box when automatic muxing is
      // off.
      if (cbKeepMenus.Checked)
      {
        if (!BatchUpdateIFO())
        {
          mySettings.myPreviewForm.Show();
          return;
        }
        while(!pUpdateIFO.HasExited)
        {
          sbpInformation.Text = "BatchUpdateIFO is updating the original DVD";
          AuthoringProgress();
          Application.DoEvents();
          System.Threading.Thread.Sleep(500);
        }
        
        pUpdateIFO.Close();
        myDoneMessage = "Finished updating the new DVD!";
      }

      mySettings.myPreviewForm.Show();
      MessageBox.Show(myDoneMessage, "Congratulations", MessageBoxButtons.OK, MessageBoxIcon.Information);
      this.Close();
    }
    
    /// <summary>
    /// Writes a MuxMan project with three sections: Settings (destination and 16-color palette),
    /// Content (video, audio and subpicture streams plus a scene per cell time) and Navigation
    /// (first play, menus and one title with a program per scene). File read errors are reported
    /// and writing continues with what was read.
    /// </summary>
    public void WriteProjectFile(string filename)
    {
        // Read cell information
        int[] Times = new int[99];
        float fps;
        if (DVDinfo.Instance.IsPAL)
          fps = 25.0F;
        else
          fps = 29.97F;

        Times[0] = 0;
        int iTimes = 1;
        try
        {
          using (StreamReader sr = new StreamReader(TempPath + "Celltimes.txt"))
          {
            String line;
            while ((line = sr.ReadLine()) != null)
              Times[iTimes++] = int.Parse(line);
          }
        }
        catch (System.Exception e)
        {
          MessageBox.Show("Error opening file: " + TempPath + "Celltimes.txt(" + e.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // MuxMan requires cell times below the ammount of frames of the video file
        Times[iTimes-1] = Times[iTimes-1] - (int)fps*5;

        // Read audio delay
        int[] delay = new int[8];
        bool inAudioDelays = false;
        int idelay = 0;
        try
        {
          using (StreamReader sr = new StreamReader(TempPath + "LogFile.txt"))
          {
            String line;
            while ((line = sr.ReadLine()) != null)
            {
              // The flag stays on after the header, so every later "Audio_" line is parsed.
              if (line.StartsWith("[Audio Delays]"))
                inAudioDelays = true;
              if (inAudioDelays && line.StartsWith("Audio_"))
              {
                // The value starts after the 8-character prefix: "Audio_1=-40" gives -40, and
                // "Audio_2=450" is clamped to 300. A ninth delay line or a bad number throws, and
                // the rest of the log is skipped.
                int myNewDelay = Int32.Parse(line.Substring(8,line.Length-8));
                if (myNewDelay > 300)
                  myNewDelay = 300;
                else
                  if (myNewDelay < -300)
                  myNewDelay = -300;
                delay[idelay] = myNewDelay;
                idelay++;
              }
            }
          }
        }
        catch (System.Exception e)
        {
          MessageBox.Show("Error opening file: " + TempPath + "LogFile.txt(" + e.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Write project file.
        try
        {
          using (StreamWriter sw = new StreamWriter(filename))
          {
            sw.WriteLine("Section=Settings");
            sw.WriteLine("{");
            sw.WriteLine("\tDestination Folder=" + OutputPath);
            sw.WriteLine("\tItem=Palette");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tName=DefaultPalette");
            // Each palette color is written as "R, G, B" from the settings' first 16 colors.
            for (int i=0;i<16;i++)
              sw.WriteLine("\t\tColor " + i.ToString() + "=" + mySettings.Colors[i].R+", " + mySettings.Colors[i].G + ", " + mySettings.Colors[i].B);
            sw.WriteLine("\t}"); // Palette
            sw.WriteLine("}"); // Settings

            sw.WriteLine("Section=Content");
            sw.WriteLine("{");
            sw.WriteLine("\tItem=Segment");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tName=Segment_1");
              string myDisplayMode, mySubsDisplayMode;
              // Both automatic modes give both display modes; otherwise letterboxed gives
              // letterbox only, and anything else pan-scan only.
              if (myDVDInfo.AutoLB && myDVDInfo.AutoPS)
            {
              myDisplayMode = "P/S and LB";
              mySubsDisplayMode = "Wide/Letter/Pan";
            }
            else
              if (myDVDInfo.Letterboxed)
            {
              myDisplayMode = "Only Letterbox";
              mySubsDisplayMode = "Wide/Letter";
            }
            else
            {
              myDisplayMode = "Only Panscan";
              mySubsDisplayMode = "Wide/Pan";
            }
            sw.WriteLine("\t\tDisplay Mode=" + myDisplayMode);
            sw.WriteLine("\t\tItem=Video Stream");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t\tCoding Mode=Mpeg-2");
            if (DVDinfo.Instance.IsPAL)
              sw.WriteLine("\t\t\tStandard=PAL");
            else
              sw.WriteLine("\t\t\tStandard=NTSC");
            sw.WriteLine("\t\t\tCC Field 1=No");
            sw.WriteLine("\t\t\tCC Field 2=No");
            sw.WriteLine("\t\t\tItem=Video Play");
            sw.WriteLine("\t\t\t{");
            sw.WriteLine("\t\t\t\tFile=" + TempPath + "VideoFile.m2v");
            // A missing VideoFile.m2v throws here; the outer catch reports it, and the file stops
            // at the lines already written.
            sw.WriteLine("\t\t\t\tSize=" + new FileInfo(TempPath + "VideoFile.m2v").Length);
            sw.WriteLine("\t\t\t\tDuration=Actual");
            sw.WriteLine("\t\t\t}");
            sw.WriteLine("\t\t}"); // Video Stream

            // Audio
            string[] myAudioFiles = Directory.GetFiles(TempPath, "*.dts");
            string[] myAudioFilesAC3 = Directory.GetFiles(TempPath, "*.ac3");
            Array.Sort(myAudioFiles);
            Array.Sort(myAudioFilesAC3);
            string[] myAudioFilesAC3DTS = new String[myAudioFiles.Length + myAudioFilesAC3.Length];
            int j = 0;
            for (;j<myAudioFiles.Length;j++)
              myAudioFilesAC3DTS[j] = myAudioFiles[j];
            for (;j<myAudioFilesAC3.Length+myAudioFiles.Length;j++)
              myAudioFilesAC3DTS[j] = myAudioFilesAC3[j-myAudioFiles.Length];
            
            j = 0;
            foreach(string myAudioFile in myAudioFilesAC3DTS)
            {
              FileInfo myAudio = new FileInfo(myAudioFile);
              sw.WriteLine("\t\tItem=Audio Stream");
              sw.WriteLine("\t\t{");
              sw.WriteLine("\t\t\tStream Number=" + (j+1).ToString());

              string myLanguageCode = "en";
              // A description starting with '\0' falls back to "en"; otherwise its first two
              // characters are the language code.
              if (myDVDInfo.audioDesc[j][0] != '\0')
                myLanguageCode = myDVDInfo.audioDesc[j].Substring(0,2);

              sw.WriteLine("\t\t\tLanguage=" + myLanguageCode);
              sw.WriteLine("\t\t\tLanguage Extension=1");
              sw.WriteLine("\t\t\tDelay=" + delay[j]);
              j++;
              sw.WriteLine("\t\t\tItem=Audio Play");
              sw.WriteLine("\t\t\t{");
              sw.WriteLine("\t\t\t\tFile=" + TempPath + myAudio.Name);
              sw.WriteLine("\t\t\t}");
              sw.WriteLine("\t\t}");
            }
            // SUBS
            j=0;
            // Streams are numbered consecutively over present tracks with a file name longer than
            // one character: tracks 1 and 3 become streams 1 and 2.
            for (int ip=0;ip<myDVDInfo.SubtitleDescriptions.Count;ip++)
            {
              SubtitleDescription mySub = (SubtitleDescription)myDVDInfo.SubtitleDescriptions[ip];
              if (mySub.IsPresent && mySub.Filename.Length > 1)
              {
                j++;
                sw.WriteLine("\t\tItem=Sub-Picture Stream");
                sw.WriteLine("\t\t{");
                sw.WriteLine("\t\t\tStream Number=" + j.ToString());
                sw.WriteLine("\t\t\tLanguage=" + mySub.ShortLanguageCode);
                sw.WriteLine("\t\t\tLanguage Extension=" + mySub.LanguageExtension.ToString());
                sw.WriteLine("\t\t\tDisplay Mode=" + mySubsDisplayMode);
                if (mySub.Filename.IndexOfAny(new char[] {'\\', '/'}) >= 0) // contains folder as part of name
                  sw.WriteLine("\t\t\tFile=" + mySub.Filename);
                else
                  sw.WriteLine("\t\t\tFile=" + TempPath + mySub.Filename);
                sw.WriteLine("\t\t}");
              }
            }
            sw.WriteLine("\t\tItem=Scene List");
            sw.WriteLine("\t\t{");
            // Times are frame counts. PAL 90125 gives 3605 s, so "01:00:05:00". NTSC 100 gives
            // 3.34 s, 3 whole seconds, and frame floor(100-89.91) = 10, so "00:00:03:10".
            for (int i=0;i<iTimes;i++)
            {
              float mySecond = Times[i]/fps;
              int myHour = (int)Math.Floor(mySecond/3600); mySecond -= myHour*3600;
              int myMinute = (int)Math.Floor(mySecond/60); mySecond -= myMinute*60;
              int myWholeSecond = (int)Math.Floor(mySecond);
              int myFrame = (int)Math.Floor((Times[i] - fps*(myHour*3600+myMinute*60+myWholeSecond)));
              sw.WriteLine("\t\t\tItem=Scene");
              sw.WriteLine("\t\t\t{");
              // These scene names are the ones each cell links to in the title's program list.
              sw.WriteLine("\t\t\t\tName=Segment_1_scn" + (i+1));
              sw.WriteLine("\t\t\t\tScene Time=" + String.Format("{0:00}:{1:00}:{2:00}:{3:00}",myHour, myMinute, myWholeSecond, myFrame));
              sw.WriteLine("\t\t\t\tUop=00000000");
              sw.WriteLine("\t\t\t}");              
            }
            sw.WriteLine("\t\t}"); // Scene List
            sw.WriteLine("\t}"); // Segment_1
            sw.WriteLine("}"); // Content
            sw.WriteLine("Section=Navigation");
            sw.WriteLine("{");
            // First play, the VMG title menu and the VTS root menu each jump straight to the
            // single title.
            sw.WriteLine("\tItem=First PGC");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tName=FP");
            sw.WriteLine("\t\tMenu ID=No Menu");
            sw.WriteLine("\t\tUop=00000000");
            sw.WriteLine("\t\tPG Playback Mode=Sequential Playback");
            sw.WriteLine("\t\tRepeat Times=0");
            sw.WriteLine("\t\tPGC Still Time=0");
            sw.WriteLine("\t\tPalette=DefaultPalette");
            sw.WriteLine("\t\tItem=Pre Commands");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t\tJumpTT VTS01_TTL01");
            sw.WriteLine("\t\t}"); // Pre Commands
            sw.WriteLine("\t\tItem=Post Commands");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t}"); // Post Commands
            sw.WriteLine("\t\tItem=Cell Commands");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t}"); // Cell Commands
            sw.WriteLine("\t\tItem=Program List");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t}"); // Program List
            sw.WriteLine("\t}"); // First PGC
            sw.WriteLine("\tItem=VMG");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tItem=Language");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t\tName=Unspecified_0");
            sw.WriteLine("\t\t\tLanguage=unspecified");
            sw.WriteLine("\t\t\tItem=PGC");
            sw.WriteLine("\t\t\t{");
            sw.WriteLine("\t\t\t\tName=Unspecified_title");
            sw.WriteLine("\t\t\t\tMenu ID=Title Menu");
            sw.WriteLine("\t\t\t\tUop=00000000");
            sw.WriteLine("\t\t\t\tNext PGC=");
            sw.WriteLine("\t\t\t\tGoUp PGC=");
            sw.WriteLine("\t\t\t\tPG Playback Mode=Sequential Playback");
            sw.WriteLine("\t\t\t\tRepeat Times=0");
            sw.WriteLine("\t\t\t\tPGC Still Time=0");
            sw.WriteLine("\t\t\t\tPalette=DefaultPalette");
            sw.WriteLine("\t\t\t\tItem=Pre Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t\tJumpTT VTS01_TTL01");
            sw.WriteLine("\t\t\t\t}"); // Pre Commands
            sw.WriteLine("\t\t\t\tItem=Post Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Post Commands
            sw.WriteLine("\t\t\t\tItem=Cell Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Cell Commands
            sw.WriteLine("\t\t\t\tItem=Program List");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Program List
            sw.WriteLine("\t\t\t}"); // PGC
            sw.WriteLine("\t\t}"); // Language
            sw.WriteLine("\t}"); // VMG
            sw.WriteLine("\tItem=VTS01");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tItem=Language");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t\tName=Unspecified_1");
            sw.WriteLine("\t\t\tLanguage=unspecified");
            sw.WriteLine("\t\t\tItem=PGC");
            sw.WriteLine("\t\t\t{");
            sw.WriteLine("\t\t\t\tName=Unspecified_root");
            sw.WriteLine("\t\t\t\tMenu ID=Root Menu");
            sw.WriteLine("\t\t\t\tUop=00000000");
            sw.WriteLine("\t\t\t\tNext PGC=");
            sw.WriteLine("\t\t\t\tGoUp PGC=");
            sw.WriteLine("\t\t\t\tPG Playback Mode=Sequential Playback");
            sw.WriteLine("\t\t\t\tRepeat Times=0");
            sw.WriteLine("\t\t\t\tPGC Still Time=0");
            sw.WriteLine("\t\t\t\tPalette=DefaultPalette");
            sw.WriteLine("\t\t\t\tItem=Pre Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t\tJumpVTS_TT VTS01_TTL01");
            sw.WriteLine("\t\t\t\t}"); // Pre Commands
            sw.WriteLine("\t\t\t\tItem=Post Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Post Commands
            sw.WriteLine("\t\t\t\tItem=Cell Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Cell Commands
            sw.WriteLine("\t\t\t\tItem=Program List");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Program List
            sw.WriteLine("\t\t\t}"); // PGC
            sw.WriteLine("\t\t}"); // Language
            sw.WriteLine("\t\tItem=Title");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t\tName=VTS01_TTL01");
            sw.WriteLine("\t\t\tUop=0");
            sw.WriteLine("\t\t\tItem=PGC");
            sw.WriteLine("\t\t\t{");
            sw.WriteLine("\t\t\t\tName=VTS01_TTL01_PGC1");
            sw.WriteLine("\t\t\t\tMenu ID=Title Entry");
            sw.WriteLine("\t\t\t\tUop=00000000");
            sw.WriteLine("\t\t\t\tNext PGC=");
            sw.WriteLine("\t\t\t\tPrev PGC=");
            sw.WriteLine("\t\t\t\tGoUp PGC=");
            sw.WriteLine("\t\t\t\tPG Playback Mode=Sequential Playback");
            sw.WriteLine("\t\t\t\tRepeat Times=0\t");
            sw.WriteLine("\t\t\t\tPGC Still Time=0");
            sw.WriteLine("\t\t\t\tPalette=DefaultPalette");
            sw.WriteLine("\t\t\t\tItem=Pre Commands");
            sw.WriteLine("\t\t\t\t{");
            // Only turn on one subtitle stream by default, by the stream number written above
            j=0;
            for (int ip=0;ip<myDVDInfo.SubtitleDescriptions.Count;ip++)
            {
              SubtitleDescription mySub = (SubtitleDescription)myDVDInfo.SubtitleDescriptions[ip];
              if (mySub.IsPresent && mySub.Filename.Length > 1)
              {
                j++;
                // With tracks 1 and 3 present and track 3 as default this writes "SetSTN
                // subpicture=2:ON"; with no default the Pre Commands block stays empty.
                if (mySub.TurnOnByDefault)
                {
                  sw.WriteLine("\t\t\t\t\tSetSTN subpicture=" + j + ":ON");
                  break;
                }
              }
            }

            sw.WriteLine("\t\t\t\t}"); // Pre Commands
            sw.WriteLine("\t\t\t\tItem=Post Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Post Commands
            sw.WriteLine("\t\t\t\tItem=Cell Commands");
            sw.WriteLine("\t\t\t\t{");
            sw.WriteLine("\t\t\t\t}"); // Cell Commands
            sw.WriteLine("\t\t\t\tItem=Program List");
            sw.WriteLine("\t\t\t\t{");
            // One program with one cell per scene, named with the same i+1 as the scene list, and
            // each program is listed again as a part of title.
            for (int i=0;i<iTimes;i++)
            {
              sw.WriteLine("\t\t\t\t\tItem=Program");
              sw.WriteLine("\t\t\t\t\t{");
              sw.WriteLine("\t\t\t\t\t\tName=VTS01_TTL01_pg" + (i+1));
              sw.WriteLine("\t\t\t\t\t\tItem=Cell");
              sw.WriteLine("\t\t\t\t\t\t{");
              sw.WriteLine("\t\t\t\t\t\t\tName=VTS01_TTL01_cell" + (i+1));
              sw.WriteLine("\t\t\t\t\t\t\tLinked Scene=Segment_1_scn" + (i+1));     
              sw.WriteLine("\t\t\t\t\t\t\tCommand=");
              sw.WriteLine("\t\t\t\t\t\t\tCell Still Time=0");
              sw.WriteLine("\t\t\t\t\t\t\tAccess Restriction Flag=Permitted");
              sw.WriteLine("\t\t\t\t\t\t}"); // Cell
              sw.WriteLine("\t\t\t\t\t}"); // Program
            }
            sw.WriteLine("\t\t\t\t}"); // Program List
            sw.WriteLine("\t\t\t}"); // PGC
            sw.WriteLine("\t\t\tItem=Part of Title List");
            sw.WriteLine("\t\t\t{");
            for (int i=0;i<iTimes;i++)
              sw.WriteLine("\t\t\t\tItem=VTS01_TTL01_pg" + (i+1));
            sw.WriteLine("\t\t\t}"); // Part of Title List
            sw.WriteLine("\t\t}"); // Title
            sw.WriteLine("\t}"); // VTS01
            sw.WriteLine("}"); // Navigation
          }
        }
        catch (System.Exception e)
        {
          MessageBox.Show("Error opening file: " + filename + " (" + e.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // Returns false when MuxMan was not started.
    private bool MuxDVD()
    {
      // MuxMan runs only on a project file written by WriteProjectFile.
      if (!File.Exists(TempPath + "MuxManProject.mxp"))
        return false;

      pMux = new System.Diagnostics.Process();
      pMux.StartInfo.FileName = mySettings.MuxMan;
      // Passes the project, a log path in TempPath and -run, each path in quotes.
      pMux.StartInfo.Arguments = "\"" + TempPath + "MuxManProject.mxp\" -l \"" + TempPath + "muxmanlog\" -run";
      try
      {
        pMux.Start();
      }
      catch(System.Exception ex)
      {
        MessageBox.Show("Error muxing DVD: " + pMux.StartInfo.Arguments + "(" + ex.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
      return true;
    }

    // Returns false when BatchUpdateIFO was not started.
    private bool BatchUpdateIFO()
    {
      pUpdateIFO = new System.Diagnostics.Process();
      pUpdateIFO.StartInfo.FileName = mySettings.BatchUpdateIFO;
      // The original movie IFO and the new VTS_01_0.IFO in OutputPath are passed to
      // BatchUpdateIFO.
      pUpdateIFO.StartInfo.Arguments = "-o\"" + mySettings.InputIFOFile + "\" -a\"" + OutputPath + "VTS_01_0.IFO\" -u";
      try
      {
        pUpdateIFO.Start();
      }
      catch(System.Exception ex)
      {
        MessageBox.Show("Error updating the IFO: " + pUpdateIFO.StartInfo.Arguments + "(" + ex.Message + ")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Renames the selected track only when it is already in the list; for a later track the index
    /// throws and is ignored, and bOpenSubtitleFile_Click reads the language when the file is
    /// added. A cleared selection also throws and is ignored.
    /// </summary>
    private void cbSubtitleLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      try
      { 
        int TrackNumber = int.Parse(cbSubtitleIndex.SelectedItem.ToString())-1;
        SubtitleDescription sub = (SubtitleDescription)myDVDInfo.SubtitleDescriptions[TrackNumber];
        string SelectedItem = (string)cbSubtitleLanguage.SelectedItem;
        sub.ShortLanguageCode = SelectedItem.Substring(0,2);
        sub.Language = SelectedItem.Substring(3, SelectedItem.Length-3);
      }
      catch { }
    }

    /// <summary>
    /// Copies the chosen track's language, file and default flag into the controls; an unknown or
    /// unparsable track clears them.
    /// </summary>
    private void cbSubtitleIndex_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      try
      {
        IgnoreCheckedChanged = true;
        int TrackNumber = int.Parse(cbSubtitleIndex.SelectedItem.ToString())-1;
        if (TrackNumber < myDVDInfo.SubtitleDescriptions.Count)
        {
          SubtitleDescription sub = (SubtitleDescription)myDVDInfo.SubtitleDescriptions[TrackNumber];
          // Matches an item by its "code name" text, as built in bOpenSubtitleFile_Click.
          cbSubtitleLanguage.SelectedItem = sub.ShortLanguageCode + " " + sub.Language;
          // An empty name shows as not present; any other name is shown under TempPath.
          if (sub.Filename == "")
            tbInputSubtitle.Text = " -- Not Present --";
          else
            tbInputSubtitle.Text = TempPath +  sub.Filename;
          cbNewSubtitleOnByDefault.Checked = sub.TurnOnByDefault;
        }
        else
        {
          cbSubtitleLanguage.SelectedIndex = -1;
          tbInputSubtitle.Text = "";
          cbNewSubtitleOnByDefault.Checked = false;
        }
      }
      catch
      {
        cbSubtitleLanguage.SelectedIndex = -1;
        tbInputSubtitle.Text = "";
        cbNewSubtitleOnByDefault.Checked = false;
      }
      // Runs after both branches and the catch, so the checkbox handler is live again.
      IgnoreCheckedChanged = false;
    }

    /// <summary>
    /// Keeps at most one track turned on by default: every flag is cleared, then the selected track
    /// is marked if the box is checked.
    /// </summary>
    private void cbNewSubtitleOnByDefault_CheckedChanged(object sender, System.EventArgs e)
    {
      if (IgnoreCheckedChanged)
        return;

      if (cbSubtitleLanguage.SelectedIndex < 0)
      {
        // Without a language no track is chosen, so the box is forced off; that change re-enters
        // this handler and returns here again.
        cbNewSubtitleOnByDefault.Checked = false;
        return;
      }

      // Only turn on one subtitle stream by default
      foreach (SubtitleDescription mySub in myDVDInfo.SubtitleDescriptions)
        mySub.TurnOnByDefault = false;

      if (cbNewSubtitleOnByDefault.Checked)
      {
        int TrackNumber = int.Parse(cbSubtitleIndex.SelectedItem.ToString())-1;
        ((SubtitleDescription)myDVDInfo.SubtitleDescriptions[TrackNumber]).TurnOnByDefault = true;
      }
    }

    /// <summary>
    /// PgcDemux and MuxMan are required, and the wizard closes if either is not located.
    /// BatchUpdateIFO is optional, and "-1" stored in its setting stops further prompts.
    /// </summary>
    private void DvdWizardForm_Load(object sender, System.EventArgs e)
    {
      // Check existence of executables
      if (!DependencyExist(ref mySettings.PgcDemux, "PgcDemux.exe", false))
      {
        this.Close();
        return;
      }
      if (!DependencyExist(ref mySettings.MuxMan, "MuxMan.exe", false))
      {
        this.Close();
        return;
      }
      if (!File.Exists(mySettings.BatchUpdateIFO))
        if (mySettings.BatchUpdateIFO != "-1")
        if (!DependencyExist(ref mySettings.BatchUpdateIFO, "batchupdateifo.exe", true))
      {
        // Without BatchUpdateIFO the keep-menus step cannot start, so its box is disabled.
        cbKeepMenus.Enabled = false;
        if (MessageBox.Show(this, "BatchUpdateIFO could not be located. Do you wish to look for it next time?", "Try to locate later?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
          mySettings.BatchUpdateIFO = "-1";
          mySettings.WriteSettings();
        }
      }
    }

    /// <summary>
    /// The keep-menus step is tied to automatic muxing: unchecking muxing also unchecks and
    /// disables it.
    /// </summary>
    private void cbMuxAutomatically_CheckedChanged(object sender, System.EventArgs e)
    {
      if (cbMuxAutomatically.Checked == false)
      {
        cbKeepMenus.Checked = false;
        cbKeepMenus.Enabled = false;
      }
      else
      {
        cbKeepMenus.Enabled = true;
      }
    }
	}
} // namespace
