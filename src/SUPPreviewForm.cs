/*
 * Shows one subtitle bitmap from the shared SUP singleton on top of a background picture at DVD
 * frame size, and lets the user remap its four palette entries, move it vertically, shift times,
 * load and save SUP files and export every subtitle as a picture. Loading runs SUP.ReadSUP on a
 * new thread and hands the result to ShowSUPPreview, which fills the list. List selection sets
 * curSUP, and UpdateMenu copies that subtitle's colors, transparency, position and times into the
 * controls and repaints. OnPaint reads the combo boxes and checkboxes through Map2Palette and adds
 * VerticalSUPOffset, so the controls act as pending edits until a "This" or "All" button writes
 * them back. The form registers itself in the static Settings instance and unregisters when
 * closed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using ListViewEx;
using DShowNET;

namespace SubtitleCreator
{
	/// <summary>
	/// Form to preview DVD background with SUP
    /// </summary>
	public class SUPPreviewForm : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static and shared by all instances; each constructor overwrites it with
        /// Settings.Instance.
        /// </summary>
        static Settings mySettings;
        static SUP mySUPs;
        /// <summary>
        /// Transparency byte meaning fully transparent, also used as alpha in Map2Palette; opaque
        /// is written as 0x0f to the SUP and drawn with alpha 0xff.
        /// </summary>
        const byte TRANSPARENT = 0x00;
        /// <summary>
        /// Index into the SUP collection, kept in step with listBoxSUP's selection and read by
        /// OnPaint, UpdateMenu and the apply buttons.
        /// </summary>
        int curSUP;                                                    // currently selected SUP
        private System.Windows.Forms.GroupBox groupBoxColors;
        private System.Windows.Forms.ComboBox cbAntialiasColor;
        private System.Windows.Forms.ComboBox cbOutlineColor;
        private System.Windows.Forms.ComboBox cbTextColor;
        private System.Windows.Forms.CheckBox cbAntialiasTransparency;
        private System.Windows.Forms.CheckBox cbOutlineTransparency;
        private System.Windows.Forms.CheckBox cbTextTransparency;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox cbBackgroundTransparency;
        private System.Windows.Forms.ComboBox cbBackgroundColor;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button bPrevSUP;
        private System.Windows.Forms.Button bNextChap;
        private System.Windows.Forms.TrackBar tbSUPposition;
        /// <summary>
        /// Factor from subtitle pixels to list thumbnail pixels, set in listBoxSUP_LayoutChanged.
        /// </summary>
        private float thumbnailScale;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lVerticalOffset;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListBox listBoxSUP;
        const int colorBoxWidth = 14;
        const int colorBoxHeight = 14;

        /// <summary>
        /// Owned by this form and replaced only in CreateBitmapFromFile; null means the frame is
        /// drawn without a picture.
        /// </summary>
        Bitmap myBackground = null;
        private System.Windows.Forms.Button bSetCurSUP;
        private System.Windows.Forms.Button bSetAllSUPs;
        private System.Windows.Forms.Button bApplyOffset;
        private System.Windows.Forms.Button bApplyOffsetCur;

        /// <summary>
        /// Recomputed on every paint as the largest scale at which the whole frame fits beside the
        /// panel.
        /// </summary>
        float previewScale = 1.0f;              // size of preview picture
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem miShowSubtitlePreview;
        private System.Windows.Forms.MenuItem miChangeBkgnd;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar IDProgressBar;
        private System.Windows.Forms.Button bAbort;
        private System.Windows.Forms.Button bSaveBMP;
        private System.Windows.Forms.Button bSaveSUP;
        private System.Windows.Forms.Button bOpenSUP;
        private System.Windows.Forms.Button bOpenIFO;
        private System.Windows.Forms.Button bClose;
        private System.Windows.Forms.MenuItem miPAL_NTSC;
        private System.Windows.Forms.MenuItem miPAL;
        private System.Windows.Forms.MenuItem miNTSC;
        private System.Windows.Forms.MenuItem menuItem1;
        Thread readSUPThread;
        private System.Windows.Forms.ContextMenu contextMenu2;
        private System.Windows.Forms.MenuItem miRemoveSubtitle;
        private System.Windows.Forms.TextBox tbStartTime;
        private System.Windows.Forms.TextBox tbEndTime;
        private System.Windows.Forms.Button bDelay;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;

        #region Constructor, destructor

        /// <summary>
        /// Registers itself in Settings and loads the background before the first paint, which
        /// draws it.
        /// </summary>
        public SUPPreviewForm()
		{
            // Cleared again in SUPPreviewForm_Closed.
            mySettings = Settings.Instance;
            mySettings.SUPPreviewForm = this;
            mySUPs = SUP.Instance;
			// Must come before SetIFOColours, which fills and selects the combo boxes it creates.
			InitializeComponent();
			StartPosition = FormStartPosition.CenterScreen;
			
			CreateBitmapFromFile();
			
			// Selecting items here fires cbColor_SelectedIndexChanged, which only invalidates.
			SetIFOColours();
			// UpdateMenu returns early until now, so it cannot set SelectedIndex on combo boxes
			// that are still empty.
			IsInitialized = true;
			UpdateMenu();
			// With tooltips turned off in the settings, a 100-second initial delay keeps them from
			// appearing in practice.
			if (!mySettings.Tooltips) toolTip1.InitialDelay = 100000;;
		}

        #endregion

        #region Private Methods

        /// <summary>
        /// Owner-draws one entry of a color combo: a two-digit index at the left, then a 14x14
        /// swatch of mySettings.Colors at that index framed in black. Item 5 is drawn as "05"
        /// beside a swatch of Colors[5]; the number's background follows the selection state.
        /// </summary>
        private void cbColor_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // A negative index means there is no item to draw.
            if (e.Index < 0) return;

            Graphics g = e.Graphics;
            // The screen Graphics only gives the temporary swatch bitmap its resolution.
            Graphics screen = CreateGraphics();
            Bitmap colorBox = new Bitmap(colorBoxWidth,colorBoxHeight,screen);
            Graphics cbg = Graphics.FromImage(colorBox);
            cbg.Clear(mySettings.Colors[e.Index]);
            Rectangle rectSrc = new Rectangle(0,0,colorBoxWidth,colorBoxHeight);
            Rectangle rectDest = e.Bounds;
            rectDest.Y += 1;
            rectDest.Height = rectSrc.Height;
            rectDest.X += 2;
            rectDest.Width = rectSrc.Width;
            // The number box is as wide as "999" and centred on the swatch's height.
            Rectangle rectNum = new Rectangle(2,rectDest.Y+(rectDest.Height-e.Font.Height)/2,
                                (int)(e.Graphics.MeasureString("999",e.Font).Width),e.Font.Height);
            // The swatch starts right after the number box.
            rectDest.X += rectNum.Right;
            g.DrawImage(colorBox, rectDest, rectSrc, GraphicsUnit.Pixel);
            SolidBrush br = new SolidBrush(mySettings.Colors[e.Index]);
            g.DrawRectangle(Pens.Black,rectDest);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                br.Color = System.Drawing.SystemColors.Highlight;
                g.FillRectangle(br,rectNum);
                br.Color = System.Drawing.SystemColors.HighlightText;
            }
            else
            {
                br.Color = e.BackColor;
                g.FillRectangle(br,rectNum);
                br.Color = System.Drawing.SystemColors.WindowText;
            }
            
            g.DrawString(e.Index.ToString("00"), e.Font, br, rectNum);
            // Every GDI object created for this draw is released here, since the handler runs for
            // each visible item.
            br.Dispose();
            cbg.Dispose();
            colorBox.Dispose();
            screen.Dispose();
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Both color combos and all four transparency checkboxes share
		/// cbColor_SelectedIndexChanged. bAbort sits exactly where bClose is and starts disabled.
		/// The slider runs vertically from -576 to 0, and the code stores negated frame rows in it.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SUPPreviewForm));
            this.bPrevSUP = new System.Windows.Forms.Button();
            this.bNextChap = new System.Windows.Forms.Button();
            this.groupBoxColors = new System.Windows.Forms.GroupBox();
            this.bSetAllSUPs = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.bSetCurSUP = new System.Windows.Forms.Button();
            this.cbAntialiasColor = new System.Windows.Forms.ComboBox();
            this.cbOutlineColor = new System.Windows.Forms.ComboBox();
            this.cbTextColor = new System.Windows.Forms.ComboBox();
            this.cbAntialiasTransparency = new System.Windows.Forms.CheckBox();
            this.cbOutlineTransparency = new System.Windows.Forms.CheckBox();
            this.cbTextTransparency = new System.Windows.Forms.CheckBox();
            this.cbBackgroundTransparency = new System.Windows.Forms.CheckBox();
            this.cbBackgroundColor = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tbSUPposition = new System.Windows.Forms.TrackBar();
            this.bApplyOffset = new System.Windows.Forms.Button();
            this.bApplyOffsetCur = new System.Windows.Forms.Button();
            this.tbStartTime = new System.Windows.Forms.TextBox();
            this.tbEndTime = new System.Windows.Forms.TextBox();
            this.bDelay = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lVerticalOffset = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listBoxSUP = new System.Windows.Forms.ListBox();
            this.contextMenu2 = new System.Windows.Forms.ContextMenu();
            this.miRemoveSubtitle = new System.Windows.Forms.MenuItem();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.miChangeBkgnd = new System.Windows.Forms.MenuItem();
            this.miPAL_NTSC = new System.Windows.Forms.MenuItem();
            this.miPAL = new System.Windows.Forms.MenuItem();
            this.miNTSC = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miShowSubtitlePreview = new System.Windows.Forms.MenuItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this.bOpenSUP = new System.Windows.Forms.Button();
            this.bOpenIFO = new System.Windows.Forms.Button();
            this.bSaveSUP = new System.Windows.Forms.Button();
            this.bSaveBMP = new System.Windows.Forms.Button();
            this.bClose = new System.Windows.Forms.Button();
            this.bAbort = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.IDProgressBar = new System.Windows.Forms.ProgressBar();
            this.groupBoxColors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSUPposition)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // bPrevSUP
            // 
            this.bPrevSUP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bPrevSUP.Image = ((System.Drawing.Image)(resources.GetObject("bPrevSUP.Image")));
            this.bPrevSUP.Location = new System.Drawing.Point(208, 440);
            this.bPrevSUP.Name = "bPrevSUP";
            this.bPrevSUP.Size = new System.Drawing.Size(32, 32);
            this.bPrevSUP.TabIndex = 2;
            this.toolTip1.SetToolTip(this.bPrevSUP, "Previous subtitle");
            this.bPrevSUP.Click += new System.EventHandler(this.bPrevSUP_Click);
            // 
            // bNextChap
            // 
            this.bNextChap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bNextChap.Image = ((System.Drawing.Image)(resources.GetObject("bNextChap.Image")));
            this.bNextChap.Location = new System.Drawing.Point(240, 440);
            this.bNextChap.Name = "bNextChap";
            this.bNextChap.Size = new System.Drawing.Size(32, 32);
            this.bNextChap.TabIndex = 1;
            this.toolTip1.SetToolTip(this.bNextChap, "Next subtitle");
            this.bNextChap.Click += new System.EventHandler(this.bNextChap_Click);
            // 
            // groupBoxColors
            // 
            this.groupBoxColors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxColors.Controls.Add(this.bSetAllSUPs);
            this.groupBoxColors.Controls.Add(this.label2);
            this.groupBoxColors.Controls.Add(this.bSetCurSUP);
            this.groupBoxColors.Controls.Add(this.cbAntialiasColor);
            this.groupBoxColors.Controls.Add(this.cbOutlineColor);
            this.groupBoxColors.Controls.Add(this.cbTextColor);
            this.groupBoxColors.Controls.Add(this.cbAntialiasTransparency);
            this.groupBoxColors.Controls.Add(this.cbOutlineTransparency);
            this.groupBoxColors.Controls.Add(this.cbTextTransparency);
            this.groupBoxColors.Controls.Add(this.cbBackgroundTransparency);
            this.groupBoxColors.Controls.Add(this.cbBackgroundColor);
            this.groupBoxColors.Controls.Add(this.label9);
            this.groupBoxColors.Controls.Add(this.label10);
            this.groupBoxColors.Controls.Add(this.label11);
            this.groupBoxColors.Controls.Add(this.label12);
            this.groupBoxColors.Location = new System.Drawing.Point(48, 8);
            this.groupBoxColors.Name = "groupBoxColors";
            this.groupBoxColors.Size = new System.Drawing.Size(224, 160);
            this.groupBoxColors.TabIndex = 19;
            this.groupBoxColors.TabStop = false;
            this.groupBoxColors.Text = "Remap font colors with preview";
            this.toolTip1.SetToolTip(this.groupBoxColors, "Preview the selected changes: if you are happy with them, either set the current " +
                    "or all subtitles.");
            // 
            // bSetAllSUPs
            // 
            this.bSetAllSUPs.Location = new System.Drawing.Point(128, 120);
            this.bSetAllSUPs.Name = "bSetAllSUPs";
            this.bSetAllSUPs.Size = new System.Drawing.Size(40, 32);
            this.bSetAllSUPs.TabIndex = 18;
            this.bSetAllSUPs.Text = "All";
            this.toolTip1.SetToolTip(this.bSetAllSUPs, "Set all subtitles to above settings.");
            this.bSetAllSUPs.Click += new System.EventHandler(this.bSetAllSUPs_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(56, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 23);
            this.label2.TabIndex = 19;
            this.label2.Text = "Apply to:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bSetCurSUP
            // 
            this.bSetCurSUP.Location = new System.Drawing.Point(176, 120);
            this.bSetCurSUP.Name = "bSetCurSUP";
            this.bSetCurSUP.Size = new System.Drawing.Size(40, 32);
            this.bSetCurSUP.TabIndex = 18;
            this.bSetCurSUP.Text = "This";
            this.toolTip1.SetToolTip(this.bSetCurSUP, "Set the current subtitle to the selected colors and transparency.");
            this.bSetCurSUP.Click += new System.EventHandler(this.bSetCurSUP_Click);
            // 
            // cbAntialiasColor
            // 
            this.cbAntialiasColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbAntialiasColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntialiasColor.ItemHeight = 16;
            this.cbAntialiasColor.Location = new System.Drawing.Point(64, 96);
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
            this.cbOutlineColor.Location = new System.Drawing.Point(64, 72);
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
            this.cbTextColor.Location = new System.Drawing.Point(64, 48);
            this.cbTextColor.Name = "cbTextColor";
            this.cbTextColor.Size = new System.Drawing.Size(72, 22);
            this.cbTextColor.TabIndex = 15;
            this.cbTextColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            this.cbTextColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbColor_DrawItem);
            // 
            // cbAntialiasTransparency
            // 
            this.cbAntialiasTransparency.Location = new System.Drawing.Point(144, 96);
            this.cbAntialiasTransparency.Name = "cbAntialiasTransparency";
            this.cbAntialiasTransparency.Size = new System.Drawing.Size(72, 27);
            this.cbAntialiasTransparency.TabIndex = 7;
            this.cbAntialiasTransparency.Text = "Transp.";
            this.cbAntialiasTransparency.CheckedChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            // 
            // cbOutlineTransparency
            // 
            this.cbOutlineTransparency.Location = new System.Drawing.Point(144, 72);
            this.cbOutlineTransparency.Name = "cbOutlineTransparency";
            this.cbOutlineTransparency.Size = new System.Drawing.Size(72, 27);
            this.cbOutlineTransparency.TabIndex = 6;
            this.cbOutlineTransparency.Text = "Transp.";
            this.cbOutlineTransparency.CheckedChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            // 
            // cbTextTransparency
            // 
            this.cbTextTransparency.Location = new System.Drawing.Point(144, 48);
            this.cbTextTransparency.Name = "cbTextTransparency";
            this.cbTextTransparency.Size = new System.Drawing.Size(72, 27);
            this.cbTextTransparency.TabIndex = 5;
            this.cbTextTransparency.Text = "Transp.";
            this.cbTextTransparency.CheckedChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            // 
            // cbBackgroundTransparency
            // 
            this.cbBackgroundTransparency.Checked = true;
            this.cbBackgroundTransparency.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBackgroundTransparency.Location = new System.Drawing.Point(144, 24);
            this.cbBackgroundTransparency.Name = "cbBackgroundTransparency";
            this.cbBackgroundTransparency.Size = new System.Drawing.Size(72, 21);
            this.cbBackgroundTransparency.TabIndex = 4;
            this.cbBackgroundTransparency.Text = "Transp.";
            this.cbBackgroundTransparency.CheckedChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            // 
            // cbBackgroundColor
            // 
            this.cbBackgroundColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbBackgroundColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBackgroundColor.ItemHeight = 16;
            this.cbBackgroundColor.Location = new System.Drawing.Point(64, 24);
            this.cbBackgroundColor.Name = "cbBackgroundColor";
            this.cbBackgroundColor.Size = new System.Drawing.Size(72, 22);
            this.cbBackgroundColor.TabIndex = 14;
            this.cbBackgroundColor.SelectedIndexChanged += new System.EventHandler(this.cbColor_SelectedIndexChanged);
            this.cbBackgroundColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbColor_DrawItem);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 24);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 24);
            this.label9.TabIndex = 0;
            this.label9.Text = "Color 0:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 72);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(52, 24);
            this.label10.TabIndex = 0;
            this.label10.Text = "Color 2:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 48);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(52, 24);
            this.label11.TabIndex = 0;
            this.label11.Text = "Color 1:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 96);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(52, 24);
            this.label12.TabIndex = 0;
            this.label12.Text = "Color 3:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbSUPposition
            // 
            this.tbSUPposition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSUPposition.Cursor = System.Windows.Forms.Cursors.Hand;
            this.tbSUPposition.Location = new System.Drawing.Point(8, -16);
            this.tbSUPposition.Maximum = 0;
            this.tbSUPposition.Minimum = -576;
            this.tbSUPposition.Name = "tbSUPposition";
            this.tbSUPposition.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tbSUPposition.Size = new System.Drawing.Size(56, 584);
            this.tbSUPposition.TabIndex = 21;
            this.tbSUPposition.TickFrequency = 10;
            this.tbSUPposition.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.toolTip1.SetToolTip(this.tbSUPposition, "Slide the subtitle to the new location (valid for all subtitles)");
            this.tbSUPposition.Scroll += new System.EventHandler(this.tbSUPposition_Scroll);
            // 
            // bApplyOffset
            // 
            this.bApplyOffset.Location = new System.Drawing.Point(128, 16);
            this.bApplyOffset.Name = "bApplyOffset";
            this.bApplyOffset.Size = new System.Drawing.Size(40, 32);
            this.bApplyOffset.TabIndex = 24;
            this.bApplyOffset.Text = "All";
            this.toolTip1.SetToolTip(this.bApplyOffset, "Shift the position of all SUPs vertically.");
            this.bApplyOffset.Click += new System.EventHandler(this.bApplyOffset_Click);
            // 
            // bApplyOffsetCur
            // 
            this.bApplyOffsetCur.Location = new System.Drawing.Point(176, 16);
            this.bApplyOffsetCur.Name = "bApplyOffsetCur";
            this.bApplyOffsetCur.Size = new System.Drawing.Size(40, 32);
            this.bApplyOffsetCur.TabIndex = 24;
            this.bApplyOffsetCur.Text = "This";
            this.toolTip1.SetToolTip(this.bApplyOffsetCur, "Only shift the current SUP vertically.");
            this.bApplyOffsetCur.Click += new System.EventHandler(this.bApplyOffsetCur_Click);
            // 
            // tbStartTime
            // 
            this.tbStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStartTime.Location = new System.Drawing.Point(48, 448);
            this.tbStartTime.MaxLength = 12;
            this.tbStartTime.Name = "tbStartTime";
            this.tbStartTime.ReadOnly = true;
            this.tbStartTime.Size = new System.Drawing.Size(80, 22);
            this.tbStartTime.TabIndex = 29;
            this.tbStartTime.Text = "00:00:00,000";
            this.tbStartTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.tbStartTime, "Start displaying subtitle.");
            // 
            // tbEndTime
            // 
            this.tbEndTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEndTime.Location = new System.Drawing.Point(128, 448);
            this.tbEndTime.MaxLength = 12;
            this.tbEndTime.Name = "tbEndTime";
            this.tbEndTime.ReadOnly = true;
            this.tbEndTime.Size = new System.Drawing.Size(80, 22);
            this.tbEndTime.TabIndex = 30;
            this.tbEndTime.Text = "00:00:00,000";
            this.tbEndTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.tbEndTime, "End displaying subtitle.");
            // 
            // bDelay
            // 
            this.bDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bDelay.Location = new System.Drawing.Point(208, 480);
            this.bDelay.Name = "bDelay";
            this.bDelay.Size = new System.Drawing.Size(64, 32);
            this.bDelay.TabIndex = 29;
            this.bDelay.Text = "Delay";
            this.toolTip1.SetToolTip(this.bDelay, "Shift the SUP times");
            this.bDelay.Click += new System.EventHandler(this.bDelay_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 23);
            this.label1.TabIndex = 23;
            this.label1.Text = "Vert. offset:";
            // 
            // lVerticalOffset
            // 
            this.lVerticalOffset.Location = new System.Drawing.Point(88, 24);
            this.lVerticalOffset.Name = "lVerticalOffset";
            this.lVerticalOffset.Size = new System.Drawing.Size(32, 23);
            this.lVerticalOffset.TabIndex = 23;
            this.lVerticalOffset.Text = "0";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.bApplyOffset);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lVerticalOffset);
            this.groupBox1.Controls.Add(this.bApplyOffsetCur);
            this.groupBox1.Location = new System.Drawing.Point(48, 168);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(224, 56);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Change vertical offset";
            // 
            // listBoxSUP
            // 
            this.listBoxSUP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxSUP.BackColor = System.Drawing.SystemColors.Control;
            this.listBoxSUP.ContextMenu = this.contextMenu2;
            this.listBoxSUP.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listBoxSUP.HorizontalExtent = 700;
            this.listBoxSUP.HorizontalScrollbar = true;
            this.listBoxSUP.Location = new System.Drawing.Point(48, 232);
            this.listBoxSUP.Name = "listBoxSUP";
            this.listBoxSUP.ScrollAlwaysVisible = true;
            this.listBoxSUP.Size = new System.Drawing.Size(224, 192);
            this.listBoxSUP.TabIndex = 1;
            this.listBoxSUP.MouseHover += new System.EventHandler(this.listBoxSUP_MouseHover);
            this.listBoxSUP.Layout += new System.Windows.Forms.LayoutEventHandler(this.listBoxSUP_LayoutChanged);
            this.listBoxSUP.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.listBoxSUP_MeasureItem);
            this.listBoxSUP.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxSUP_DrawItem);
            this.listBoxSUP.SelectedIndexChanged += new System.EventHandler(this.listBoxSUP_SelectedIndexChanged);
            // 
            // contextMenu2
            // 
            this.contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miRemoveSubtitle});
            // 
            // miRemoveSubtitle
            // 
            this.miRemoveSubtitle.Index = 0;
            this.miRemoveSubtitle.Text = "Remove current subtitle";
            this.miRemoveSubtitle.Click += new System.EventHandler(this.miRemoveSubtitle_Click);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miChangeBkgnd,
            this.miPAL_NTSC,
            this.menuItem1,
            this.miShowSubtitlePreview});
            // 
            // miChangeBkgnd
            // 
            this.miChangeBkgnd.Index = 0;
            this.miChangeBkgnd.Text = "Load background";
            this.miChangeBkgnd.Click += new System.EventHandler(this.miChangeBkgnd_Click);
            // 
            // miPAL_NTSC
            // 
            this.miPAL_NTSC.Index = 1;
            this.miPAL_NTSC.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miPAL,
            this.miNTSC});
            this.miPAL_NTSC.Text = "Video format (PAL/NTSC)";
            this.miPAL_NTSC.Popup += new System.EventHandler(this.miPAL_NTSC_Popup);
            // 
            // miPAL
            // 
            this.miPAL.Index = 0;
            this.miPAL.RadioCheck = true;
            this.miPAL.Text = "PAL";
            this.miPAL.Click += new System.EventHandler(this.miPAL_Click);
            // 
            // miNTSC
            // 
            this.miNTSC.Index = 1;
            this.miNTSC.RadioCheck = true;
            this.miNTSC.Text = "NTSC";
            this.miNTSC.Click += new System.EventHandler(this.miPAL_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // miShowSubtitlePreview
            // 
            this.miShowSubtitlePreview.Index = 3;
            this.miShowSubtitlePreview.Text = "Show subtitle target area";
            this.miShowSubtitlePreview.Click += new System.EventHandler(this.miShowSubtitlePreview_Click);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.tbEndTime);
            this.panel2.Controls.Add(this.tbStartTime);
            this.panel2.Controls.Add(this.bOpenSUP);
            this.panel2.Controls.Add(this.bOpenIFO);
            this.panel2.Controls.Add(this.bSaveSUP);
            this.panel2.Controls.Add(this.bSaveBMP);
            this.panel2.Controls.Add(this.bClose);
            this.panel2.Controls.Add(this.groupBoxColors);
            this.panel2.Controls.Add(this.bAbort);
            this.panel2.Controls.Add(this.listBoxSUP);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.tbSUPposition);
            this.panel2.Controls.Add(this.bNextChap);
            this.panel2.Controls.Add(this.bPrevSUP);
            this.panel2.Controls.Add(this.bDelay);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new System.Drawing.Point(704, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(312, 560);
            this.panel2.TabIndex = 0;
            // 
            // bOpenSUP
            // 
            this.bOpenSUP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOpenSUP.Location = new System.Drawing.Point(128, 480);
            this.bOpenSUP.Name = "bOpenSUP";
            this.bOpenSUP.Size = new System.Drawing.Size(80, 32);
            this.bOpenSUP.TabIndex = 28;
            this.bOpenSUP.Text = "Open SUP";
            this.bOpenSUP.Click += new System.EventHandler(this.bOpenSUPFile_Click);
            // 
            // bOpenIFO
            // 
            this.bOpenIFO.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOpenIFO.Location = new System.Drawing.Point(48, 480);
            this.bOpenIFO.Name = "bOpenIFO";
            this.bOpenIFO.Size = new System.Drawing.Size(80, 32);
            this.bOpenIFO.TabIndex = 28;
            this.bOpenIFO.Text = "Open IFO";
            this.bOpenIFO.Click += new System.EventHandler(this.miOpenIFO_Click);
            // 
            // bSaveSUP
            // 
            this.bSaveSUP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bSaveSUP.Location = new System.Drawing.Point(128, 520);
            this.bSaveSUP.Name = "bSaveSUP";
            this.bSaveSUP.Size = new System.Drawing.Size(80, 32);
            this.bSaveSUP.TabIndex = 28;
            this.bSaveSUP.Text = "Save SUP";
            this.bSaveSUP.Click += new System.EventHandler(this.bSaveAsSUP_Click);
            // 
            // bSaveBMP
            // 
            this.bSaveBMP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bSaveBMP.Location = new System.Drawing.Point(48, 520);
            this.bSaveBMP.Name = "bSaveBMP";
            this.bSaveBMP.Size = new System.Drawing.Size(80, 32);
            this.bSaveBMP.TabIndex = 28;
            this.bSaveBMP.Text = "Save BMP";
            this.bSaveBMP.Click += new System.EventHandler(this.bSaveAsPicture_Click);
            // 
            // bClose
            // 
            this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bClose.Location = new System.Drawing.Point(208, 520);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(64, 32);
            this.bClose.TabIndex = 29;
            this.bClose.Text = "Close";
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // bAbort
            // 
            this.bAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bAbort.Enabled = false;
            this.bAbort.Location = new System.Drawing.Point(208, 520);
            this.bAbort.Name = "bAbort";
            this.bAbort.Size = new System.Drawing.Size(64, 32);
            this.bAbort.TabIndex = 27;
            this.bAbort.Text = "Abort";
            this.bAbort.Click += new System.EventHandler(this.bAbort_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(48, 424);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 23);
            this.label3.TabIndex = 31;
            this.label3.Text = "Show";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.Location = new System.Drawing.Point(128, 424);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 23);
            this.label4.TabIndex = 32;
            this.label4.Text = "Hide";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // IDProgressBar
            // 
            this.IDProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.IDProgressBar.Location = new System.Drawing.Point(0, 562);
            this.IDProgressBar.Name = "IDProgressBar";
            this.IDProgressBar.Size = new System.Drawing.Size(984, 16);
            this.IDProgressBar.TabIndex = 26;
            // 
            // SUPPreviewForm
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(982, 576);
            this.ContextMenu = this.contextMenu1;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.IDProgressBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "SUPPreviewForm";
            this.Text = "Manipulate SUP files";
            this.toolTip1.SetToolTip(this, "Right click for more options.");
            this.Load += new System.EventHandler(this.SUPPreviewForm_Load);
            this.Closed += new System.EventHandler(this.SUPPreviewForm_Closed);
            this.groupBoxColors.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbSUPposition)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// OnPaint covers the whole client area with one bitmap, so erasing first would only add
		/// flicker.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
            // Overridden to do nothing to supress background painting
		}

		/// <summary>
		/// Composes the frame at video resolution in backBuffer: background, current subtitle with
		/// remapped palette and pending offset, optional yellow target rectangle and a black
		/// border. It then scales that into finalBuffer and draws finalBuffer to the screen in one
		/// call.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			DVDinfo myDVD = DVDinfo.Instance;
			// Frame size follows DVDinfo, so switching PAL/NTSC changes the buffer on the next
			// paint.
			Bitmap backBuffer = new Bitmap(myDVD.VideoSizeX, myDVD.VideoSizeY,e.Graphics);
			Graphics g = Graphics.FromImage(backBuffer);
            g.Clear(SystemColors.Control);
			GraphicsUnit gu = GraphicsUnit.Pixel;				// define display graph dimensions

			// Other code sets ReloadBackground to ask for the picture to be reloaded at the next
			// paint.
			if (mySettings.ReloadBackground)
			{
				CreateBitmapFromFile();
				mySettings.ReloadBackground = false;
			}
			// Without a background picture (none set, or unreadable) the frame stays plain.
			if (myBackground != null)
			{
				Rectangle rectDest;
				// For anamorphic video with a non-unit scale, the background fills the full width and
				// takes its height from its own aspect ratio. If that is taller than the frame, it is
				// clamped to the frame height and takes its width from its aspect ratio.
				if (DVDinfo.Instance.IsAnamorphic && mySettings.bckgndPicScale != 1.0f)
				{
					rectDest = new Rectangle(0,0,DVDinfo.Instance.VideoSizeX,
						DVDinfo.Instance.VideoSizeX * myBackground.Height / myBackground.Width);
					if (rectDest.Height > DVDinfo.Instance.VideoSizeY)
						rectDest = new Rectangle(0, 0, DVDinfo.Instance.VideoSizeY * myBackground.Width / myBackground.Height,
							DVDinfo.Instance.VideoSizeY);
				}
				else
				{
					rectDest = new Rectangle(0, 0, DVDinfo.Instance.VideoSizeX,
						(int)(DVDinfo.Instance.VideoSizeY * mySettings.bckgndPicScale));
				}

				// Centres the picture vertically. Non-anamorphic, with VideoSizeY 576 and scale
				// 0.75, the height is 432 and Y = (576 - 432) >> 1 = 72.
				rectDest.Y = (DVDinfo.Instance.VideoSizeY - rectDest.Height) >> 1;
				// The whole picture is drawn: libgdiplus does not stretch the width through the
				// source-rectangle overload when the heights match, this one does.
				g.DrawImage(myBackground,rectDest);
			}
			SUP mySup = SUP.Instance;
			if (mySup.GetNoOfSubtitles() > 0)
			{
				// Cloned so the palette remap changes only this copy and not the bitmap held by
				// SUP.
				Bitmap bm = (Bitmap)mySup.GetBitmap(curSUP).Clone();
				Rectangle location = mySup.GetBitmapPosition(curSUP);
                // The pending offset is only added for display here; the SUP position stays
                // unchanged until an apply button is used.
                location.Y += VerticalSUPOffset;
				// Image.Palette returns a copy, so the remapped palette has to be assigned back
				// before it takes effect.
				bm.Palette = Map2Palette(bm.Palette);
				g.DrawImage(bm,location,new Rectangle(0,0,bm.Width,bm.Height),gu);
				bm.Dispose();
			}
			// check if the subtitle preview has to be displayed
			if (miShowSubtitlePreview.Checked)
				g.DrawRectangle(Pens.Yellow, mySettings.subtitleWindow);
			g.DrawRectangle(Pens.Black, new Rectangle(0,0,DVDinfo.Instance.VideoSizeX,DVDinfo.Instance.VideoSizeY)); 

			Bitmap finalBuffer = new Bitmap(this.Width, this.Height, e.Graphics);
			Graphics fg = Graphics.FromImage(finalBuffer);
			fg.Clear(SystemColors.Control);
			// Available width is form width minus panel plus 20, and available height is form
			// height minus progress bar minus 40. Taking the minimum keeps the aspect ratio. For a
			// 1000x600 form, a 312-wide panel and a 720x576 frame, horizontal = 708/720 = 0.983
			// and vertical = 544/576 = 0.944, so the preview is 680x544.
			float previewhorizontalscale = (float)(this.Width - panel2.Width + 20) / (float)backBuffer.Width;
			float previewverticalscale = (float)(this.Height - IDProgressBar.Height - 40) / (float)backBuffer.Height;
			previewScale = Math.Min(previewhorizontalscale, previewverticalscale);
			RectangleF rectPreview = new RectangleF(0,0,
				previewScale*backBuffer.Width,
				previewScale*backBuffer.Height);

			// The slider tracks the preview height. It is resized only when that height differs,
			// so an unchanged paint does not resize the control.
			if (this.tbSUPposition.Size.Height != (int)rectPreview.Height + 30)
			{
				this.tbSUPposition.Size = new Size(this.tbSUPposition.Size.Width, (int)rectPreview.Height + 30);
			}
			fg.DrawImage(backBuffer, rectPreview);
			e.Graphics.DrawImage(finalBuffer, 0, 0, finalBuffer.Width, finalBuffer.Height);
			finalBuffer.Dispose();
			g.Dispose();
			fg.Dispose();
			backBuffer.Dispose();
		}

        /// <summary>
        /// Rewrites palette entries 0 to 3 from the four combo/checkbox pairs. Each entry gets the
        /// RGB of mySettings.Colors at the chosen index, with alpha 0 if its box is ticked and 0xff
        /// otherwise. For example, text combo 7 unticked makes entry 1 opaque Colors[7]. Other
        /// entries are left as they are.
        /// </summary>
        System.Drawing.Imaging.ColorPalette Map2Palette(ColorPalette pal)
		{
			byte[] newColorIndex = new byte[4];
			newColorIndex[0] = (byte)cbBackgroundColor.SelectedIndex;
			newColorIndex[1] = (byte)cbTextColor.SelectedIndex;
			newColorIndex[2] = (byte)cbOutlineColor.SelectedIndex;
			newColorIndex[3] = (byte)cbAntialiasColor.SelectedIndex;
			bool[] newTransparency =  new bool[4];
			newTransparency[0] = cbBackgroundTransparency.Checked;
			newTransparency[1] = cbTextTransparency.Checked;
			newTransparency[2] = cbOutlineTransparency.Checked;
			newTransparency[3] = cbAntialiasTransparency.Checked;
			
			for (int entry = 0; entry < 4; entry++)
			{
				int ci = newColorIndex[entry];
				if (newTransparency[entry])
					pal.Entries[entry] = Color.FromArgb(TRANSPARENT, mySettings.Colors[ci].R,
						mySettings.Colors[ci].G, mySettings.Colors[ci].B);
				else
					pal.Entries[entry] = Color.FromArgb(0xff, mySettings.Colors[ci].R,
						mySettings.Colors[ci].G, mySettings.Colors[ci].B);
			}
			return pal;
		}
		
		/// <summary>
		/// The previous bitmap is disposed before anything else, including before the null check on
		/// the file name; without a file, or with one that is no picture, there is no background.
		/// </summary>
		void CreateBitmapFromFile()
		{
			if (myBackground != null)
				myBackground.Dispose();
			myBackground = null;
			if (mySettings.backgndFile == null)
				return;

			try 
			{
				// For anamorphic video the picture keeps its height and is stretched to width =
				// height / bckgndPicScale, rounded. A 576-row picture at scale 0.75 becomes 768
				// wide, and OnPaint then fits it to the frame.
				if (DVDinfo.Instance.IsAnamorphic)
				{
					Bitmap origBackground = new Bitmap(mySettings.backgndFile);
					Rectangle rectDest =  new Rectangle(0,0,
						(int)Math.Round(origBackground.Height/mySettings.bckgndPicScale),
						origBackground.Height);
					myBackground = new Bitmap(rectDest.Width,rectDest.Height);
					Graphics g = Graphics.FromImage(myBackground);
					g.DrawImage(origBackground,rectDest);
					g.Dispose();
					origBackground.Dispose();
				}
				else
					myBackground = new Bitmap(mySettings.backgndFile);
			}
			catch
			{
				// On any failure myBackground stays null, so the frame is painted without a
				// picture.
				MessageBox.Show("Error reading file: "+mySettings.backgndFile,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		
		private void bClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Does nothing while the list has no selection, and stops at the first subtitle.
		/// </summary>
		private void bPrevSUP_Click(object sender, System.EventArgs e)
		{
			if (listBoxSUP.SelectedIndex < 0)
				return;
			if (curSUP > 0)
				curSUP--;
			listBoxSUP.SelectedIndex = curSUP;
			UpdateMenu();
		}

		/// <summary>
		/// Moves to the next subtitle and stops at the last one.
		/// </summary>
		private void bNextChap_Click(object sender, System.EventArgs e)
		{
			if (listBoxSUP.SelectedIndex < 0)
				return;
			if (curSUP < mySUPs.GetNoOfSubtitles()-1)
				curSUP++;
			listBoxSUP.SelectedIndex = curSUP;
			UpdateMenu();
		}

		bool IsInitialized = false;
        /// <summary>
        /// Copies the current subtitle's four color indices and transparencies into the combos and
        /// checkboxes, places the slider at its bottom edge, shows its start and end times, and
        /// always repaints. With no subtitles only the repaint happens.
        /// </summary>
        private void UpdateMenu()
		{
			if (!IsInitialized)
				return;
			if (mySUPs.GetNoOfSubtitles() > 0)
			{
				byte[] col = mySUPs.GetColors(curSUP);
				byte[] trans = mySUPs.GetTransparency(curSUP);
				cbBackgroundColor.SelectedIndex = col[0];
				cbBackgroundTransparency.Checked =  trans[0] == TRANSPARENT;
				cbTextColor.SelectedIndex = col[1];
				cbTextTransparency.Checked =  trans[1] == TRANSPARENT;
				cbOutlineColor.SelectedIndex = col[2];
				cbOutlineTransparency.Checked =  trans[2] == TRANSPARENT;
				cbAntialiasColor.SelectedIndex = col[3];
				cbAntialiasTransparency.Checked =  trans[3] == TRANSPARENT;
                Rectangle Position = mySUPs.GetBitmapPosition(curSUP);
                // The slider holds the negated bottom row of the subtitle, pending offset
                // included. Y 500, height 40, offset 0 gives pos 540 and slider value -540.
                int pos = Position.Y + Position.Height + VerticalSUPOffset;
                // Inside the frame the slider always moves. Outside it, the slider moves only
                // while pos is below 576, the magnitude of its minimum.
                if (0 < pos && pos < DVDinfo.Instance.VideoSizeY)
                    tbSUPposition.Value = -pos;
                else if (pos < -tbSUPposition.Minimum)
                    tbSUPposition.Value = -pos;
                // Times show as HH:MM:SS,mmm, for example 01:02:03,045.
                DateTime dt = mySUPs.GetStartTime(curSUP);
				tbStartTime.Text = String.Format("{0:00}:{1:00}:{2:00},{3:000}",
								dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
				dt = mySUPs.GetEndTime(curSUP);
				tbEndTime.Text = String.Format("{0:00}:{1:00}:{2:00},{3:000}",
								dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
			}
			Invalidate();
		}

		/// <summary>
		/// Writes every subtitle's raw bitmap, without the preview remap or offset. The chosen name
		/// gets a 1-based four-digit number and the position appended: subtitle 3 at x 100, y 450,
		/// w 520, h 60 saved as "SUP.png" becomes SUP0003-x100y450w520h060.png. Only the exact
		/// lower-case extensions in the switch are written; any other extension saves nothing.
		/// </summary>
		private void bSaveAsPicture_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog myFileDialog = new SaveFileDialog();
			myFileDialog.Filter = "Portable Network Graphics (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg;*.jpeg";
			myFileDialog.FilterIndex = 1 ;
			myFileDialog.RestoreDirectory = true ;
			myFileDialog.AddExtension = true;
			myFileDialog.CheckFileExists = false;
            myFileDialog.FileName = "SUP";
			if (myFileDialog.ShowDialog() != DialogResult.OK)
				return;

			SUP mySUP = SUP.Instance;

			string ext = Path.GetExtension(myFileDialog.FileName);
			for (int i = 0; i < mySUP.GetNoOfSubtitles(); i++)
			{
				Rectangle r = mySUP.GetBitmapPosition(i);
				string bmfile = Path.GetDirectoryName(myFileDialog.FileName) + Path.DirectorySeparatorChar
					+ Path.GetFileNameWithoutExtension(myFileDialog.FileName)
					+ (i+1).ToString("0000")
					+ "-x"+r.X.ToString("000")
					+ "y"+r.Y.ToString("000")
					+ "w"+r.Width.ToString("000")
					+ "h"+r.Height.ToString("000")
					+ ext;
				switch (ext)
				{
					case ".png":
						mySUP.GetBitmap(i).Save(bmfile,ImageFormat.Png);
						break;
					case ".bmp":
						mySUP.GetBitmap(i).Save(bmfile,ImageFormat.Bmp);
						break;
					case ".jpg":
					case ".jpeg":
						mySUP.GetBitmap(i).Save(bmfile,ImageFormat.Jpeg);
						break;
				}
			}
		}

		/// <summary>
		/// Turns the slider into a pending offset: the wanted bottom row (-Value) minus the
		/// subtitle's current bottom row. With a bottom of 540 and the slider at -500, the offset
		/// is -40, moving the subtitle up 40 rows.
		/// </summary>
		private void tbSUPposition_Scroll(object sender, System.EventArgs e)
		{
			if (listBoxSUP.SelectedIndex < 0)
				return;
            Rectangle r = SUP.Instance.GetBitmapPosition(curSUP);
            VerticalSUPOffset = -tbSUPposition.Value - (r.Y + r.Height);
			lVerticalOffset.Text = VerticalSUPOffset.ToString();
			Invalidate();
		}

		/// <summary>
		/// The save runs on the UI thread under a wait cursor; the success message follows whenever
		/// SaveSubtitles returns without throwing.
		/// </summary>
		private void bSaveAsSUP_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog myFileDialog = new SaveFileDialog();
			myFileDialog.Filter = "SUP subtitles (*.sup)|*.sup" ;
			myFileDialog.FilterIndex = 1 ;
			myFileDialog.RestoreDirectory = true ;
			myFileDialog.AddExtension = true;
			myFileDialog.CheckFileExists = false;
			myFileDialog.FileName = "SUP";
			if (myFileDialog.ShowDialog() != DialogResult.OK)
				return;

			Cursor = Cursors.WaitCursor;
			mySUPs.SaveSubtitles(myFileDialog.FileName);
			Cursor = Cursors.Default;
			MessageBox.Show("Successfully saved the new SUP!","OK",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}


        private void listBoxSUP_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A cleared selection, as after Items.Clear, is ignored so curSUP keeps its last
            // value.
            if (listBoxSUP.SelectedIndex < 0) return;
            curSUP = listBoxSUP.SelectedIndex;
            UpdateMenu();
        }

        private void listBoxSUP_MouseHover(object sender, EventArgs e)
        {
            listBoxSUP.Focus();
        }

        private void listBoxSUP_LayoutChanged(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // A 500-pixel-wide source fills the list width; a 224-wide list gives a scale of
            // 0.448.
            thumbnailScale = (float)listBoxSUP.Width / 500.0f;
        }

        /// <summary>
        /// Row height is the scaled subtitle height or the font height, whichever is larger, plus
        /// 2. Width is the scaled width plus the width of "99999". A 520x60 subtitle at scale 0.448
        /// is 26 rows high, beating a 13-pixel font, so the row is 28.
        /// </summary>
        private void listBoxSUP_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            if (e.Index < 0) return;

            SUP mysups = SUP.Instance;
            Rectangle rectSrc = mysups.GetSubtitleRectangle(e.Index);
            e.ItemHeight = Math.Max((int)(rectSrc.Height * thumbnailScale), listBoxSUP.Font.Height)+2;
            e.ItemWidth = ((int)(rectSrc.Width * thumbnailScale)) + (int)(e.Graphics.MeasureString("99999", listBoxSUP.Font).Width);
        }

        /// <summary>
        /// One brush shared by all draws; its color is reset before each use.
        /// </summary>
        private static SolidBrush _textBrush = new SolidBrush(SystemColors.WindowText);

        /// <summary>
        /// Draws a 1-based four-digit number at the left and, to its right, the subtitle's
        /// rectangle from its bitmap scaled by thumbnailScale and framed in black. The row is
        /// identified by e.Index, not by the stored item.
        /// </summary>
        private void listBoxSUP_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            SUP thisSup = SUP.Instance;
            Bitmap subPic = thisSup.GetBitmap(e.Index);
            Graphics g = e.Graphics;

            Rectangle rectSrc = thisSup.GetSubtitleRectangle(e.Index);
            Rectangle rectDest = e.Bounds;
            rectDest.Y += 1;
            rectDest.Height = (int)(rectSrc.Height * thumbnailScale);
            rectDest.X += 2;
            rectDest.Width = (int)(rectSrc.Width * thumbnailScale);
            Rectangle rectNum = new Rectangle(2, rectDest.Y + (rectDest.Height - e.Font.Height) / 2, 
                                        (int)(e.Graphics.MeasureString("99999", listBoxSUP.Font).Width), e.Font.Height);
            rectDest.X += rectNum.Right;
            g.DrawImage(subPic, rectDest, rectSrc, GraphicsUnit.Pixel);
            g.DrawRectangle(Pens.Black, rectDest);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                _textBrush.Color = System.Drawing.SystemColors.Highlight;
                g.FillRectangle(_textBrush, rectNum);
                _textBrush.Color = System.Drawing.SystemColors.HighlightText;
            }
            else
            {
                _textBrush.Color = listBoxSUP.BackColor;
                g.FillRectangle(_textBrush, rectNum);
                _textBrush.Color = System.Drawing.SystemColors.WindowText;
            }
            string s = (e.Index + 1).ToString("0000");
            g.DrawString(s, e.Font, _textBrush, rectNum);
        }

        /// <summary>
        /// Commits the pending offset to every subtitle and clears it.
        /// </summary>
        private void bApplyOffset_Click(object sender, System.EventArgs e)
		{
            mySUPs.ShiftSubtitles(VerticalSUPOffset);
			VerticalSUPOffset = 0;
			lVerticalOffset.Text = "0";
			MessageBox.Show("Successfully translated all SUPs vertically!","OK",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}

		/// <summary>
		/// Writes the combo selections and checkbox states to every subtitle. Transparency is 0 for
		/// ticked and 0x0f otherwise, the reverse of UpdateMenu, which treats only 0 as
		/// transparent.
		/// </summary>
		private void bSetAllSUPs_Click(object sender, System.EventArgs e)
		{
			byte[] ci = new byte[4];
			ci[0] = (byte)cbBackgroundColor.SelectedIndex;
			ci[1] = (byte)cbTextColor.SelectedIndex;
			ci[2] = (byte)cbOutlineColor.SelectedIndex;
			ci[3] = (byte)cbAntialiasColor.SelectedIndex;
			byte[] trans = new byte[4];
			trans[0] = cbBackgroundTransparency.Checked ? TRANSPARENT : (byte)0x0f;
			trans[1] = cbTextTransparency.Checked ? TRANSPARENT : (byte)0x0f;
			trans[2] = cbOutlineTransparency.Checked ? TRANSPARENT : (byte)0x0f;
			trans[3] = cbAntialiasTransparency.Checked ? TRANSPARENT : (byte)0x0f;

			for (int i = 0; i < mySUPs.GetNoOfSubtitles(); i++)
			{
				mySUPs.SetColors(i,ci);
				mySUPs.SetTransparency(i,trans);
			}
			MessageBox.Show("Successfully changed all SUP colors and transparencies to selected settings!","OK",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}

		/// <summary>
		/// Same conversion as bSetAllSUPs_Click, applied to curSUP only.
		/// </summary>
		private void bSetCurSUP_Click(object sender, System.EventArgs e)
		{
			byte[] ci = new byte[4];
			ci[0] = (byte)cbBackgroundColor.SelectedIndex;
			ci[1] = (byte)cbTextColor.SelectedIndex;
			ci[2] = (byte)cbOutlineColor.SelectedIndex;
			ci[3] = (byte)cbAntialiasColor.SelectedIndex;
			byte[] trans = new byte[4];
			trans[0] = cbBackgroundTransparency.Checked ? TRANSPARENT : (byte)0x0f;
			trans[1] = cbTextTransparency.Checked ? TRANSPARENT : (byte)0x0f;
			trans[2] = cbOutlineTransparency.Checked ? TRANSPARENT : (byte)0x0f;
			trans[3] = cbAntialiasTransparency.Checked ? TRANSPARENT : (byte)0x0f;

			mySUPs.SetColors(curSUP,ci);
			mySUPs.SetTransparency(curSUP,trans);
		}

        /// <summary>
        /// Pending vertical shift in frame rows: set by the slider, added in OnPaint and
        /// UpdateMenu, and reset to 0 once applied.
        /// </summary>
        int VerticalSUPOffset = 0;
        /// <summary>
        /// Only Y is clamped, to 0..VideoSizeY. Y 500 plus offset 100 on a 576-row frame becomes
        /// 576.
        /// </summary>
        private void bApplyOffsetCur_Click(object sender, System.EventArgs e)
        {
            Rectangle rectSUP = mySUPs.GetBitmapPosition(curSUP);
            rectSUP.Y += VerticalSUPOffset;
            rectSUP.Y = Math.Min(Math.Max(0,rectSUP.Y),DVDinfo.Instance.VideoSizeY);
            mySUPs.SetBitmapPosition(curSUP, rectSUP);
            VerticalSUPOffset = 0;
            lVerticalOffset.Text = "0";
        }

		/// <summary>
		/// Shared by all color combos and transparency checkboxes. A repaint is enough because
		/// Map2Palette reads the controls at paint time.
		/// </summary>
		private void cbColor_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Invalidate();
		}
		
		private void miShowSubtitlePreview_Click(object sender, System.EventArgs e)
		{
			miShowSubtitlePreview.Checked = !miShowSubtitlePreview.Checked;
			Invalidate();
		}

		/// <summary>
		/// The picture is loaded with the scale in effect before BgndPicScale is shown; a changed
		/// scale afterwards only triggers a repaint.
		/// </summary>
		private void miChangeBkgnd_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.TIF)|*.BMP;*.JPG;*.GIF;*.TIF|All files (*.*)|*.*" ;
			openFileDialog1.FilterIndex = 1 ;
			openFileDialog1.RestoreDirectory = true ;
			openFileDialog1.ShowReadOnly = true ;
			openFileDialog1.AddExtension = true;
			openFileDialog1.CheckFileExists = true;
			openFileDialog1.CheckPathExists = true;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				mySettings.backgndFile = openFileDialog1.FileName;
				CreateBitmapFromFile();
				Invalidate();
				BgndPicScale bs = new BgndPicScale();
                float oldScale = mySettings.bckgndPicScale;
				if (bs.ShowDialog() == DialogResult.OK && mySettings.bckgndPicScale != oldScale)
					Invalidate();
			}
		}


        #endregion

        /// <summary>
        /// Unregisters the form, asks for the background to be reloaded and shows the form held in
        /// Settings.myPreviewForm again.
        /// </summary>
        private void SUPPreviewForm_Closed(object sender, EventArgs e)
        {
            mySettings.SUPPreviewForm = null;
            mySettings.ReloadBackground = true;
            mySettings.myPreviewForm.Show();
        }

        private void miExit_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

		/// <summary>
		/// The locals mySettings and mySUPs hide the static fields but refer to the same
		/// singletons. The list is emptied, Close is swapped for Abort, and SUP gets the file name,
		/// progress bar and ShowSUPPreview callback before ReadSUP starts on a new thread.
		/// </summary>
		private void bOpenSUPFile_Click(object sender, System.EventArgs e)
		{
			Settings mySettings = Settings.Instance;
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Title = "Load SUP files to manipulate";
			openFileDialog1.Filter = "Subtitle files (*.sup)|*.sup" ;
			openFileDialog1.FilterIndex = 1 ;
			openFileDialog1.RestoreDirectory = true ;
			openFileDialog1.ShowReadOnly = true ;
			openFileDialog1.AddExtension = true;
			openFileDialog1.CheckFileExists = true;
			openFileDialog1.CheckPathExists = true;
			if (mySettings.SUPSyncFile != null)
				openFileDialog1.FileName = mySettings.SUPSyncFile;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				listBoxSUP.Items.Clear();
				SUP mySUPs = SUP.Instance;
				mySettings.SUPSyncFile = openFileDialog1.FileName;
				Cursor = Cursors.WaitCursor;
				bClose.Visible = bClose.Enabled = false;				// change to Abort button
				bAbort.Visible = bAbort.Enabled = true;				
				mySUPs.Filename = mySettings.SUPSyncFile;
				mySUPs.myProgressBar = IDProgressBar;
				mySettings.ShowEverySUP = 0;
				mySUPs.myCallback = new SUP.ReturnResultCallback(ShowSUPPreview);
				readSUPThread = new Thread(new ThreadStart(mySUPs.ReadSUP));
				readSUPThread.Start();
			}
		}

        /// <summary>
        /// Restores the Close button and progress bar, then on success lists indices 0..n-1 and
        /// selects the first. That selection fires listBoxSUP_SelectedIndexChanged, which calls
        /// UpdateMenu.
        /// </summary>
        public void ShowSUPPreview(bool myResult)
        {
            // Failed or aborted, the read still gives the Close button back.
            Cursor = Cursors.Default;
            bAbort.Visible = bAbort.Enabled = false;
            bClose.Visible = bClose.Enabled = true;
            IDProgressBar.Value = IDProgressBar.Minimum;
            if (myResult)
            {
                if (mySUPs.GetNoOfSubtitles() > 0)
                {
                    listBoxSUP.BeginUpdate();
                    for (int i = 0; i < mySUPs.GetNoOfSubtitles(); i++)
                        listBoxSUP.Items.Add(i);
                    listBoxSUP.SelectedIndex = 0;
                    listBoxSUP.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Reads the IFO into DVDinfo and rebuilds the color combos from it.
        /// </summary>
        private void miOpenIFO_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "InFOrmation files (*.ifo)|*.ifo;*.IFO";
			openFileDialog1.FilterIndex = 1 ;
			openFileDialog1.RestoreDirectory = true ;
			openFileDialog1.ShowReadOnly = true ;
			openFileDialog1.AddExtension = true;
			openFileDialog1.CheckFileExists = true;
			openFileDialog1.CheckPathExists = true;
			openFileDialog1.Title = "Open a IFO file to load the DVD's color palette";
			openFileDialog1.FileName = "VTS_01_0.IFO";
            
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
                mySettings.InputIFOFile = openFileDialog1.FileName;
				DVDinfo.Instance.ReadIFO(openFileDialog1.FileName);
				SetIFOColours();
			}
		}

		/// <summary>
		/// Fills each combo with the 16 indices into mySettings.Colors, then resets the selections
		/// and transparencies to the Settings defaults rather than to the current subtitle.
		/// BeginUpdate/EndUpdate stop a redraw after each added item.
		/// </summary>
		private void SetIFOColours()
        {
			cbBackgroundColor.BeginUpdate();
			cbTextColor.BeginUpdate();
			cbOutlineColor.BeginUpdate();
			cbAntialiasColor.BeginUpdate();
			cbBackgroundColor.Items.Clear();
			cbTextColor.Items.Clear();
			cbOutlineColor.Items.Clear();
			cbAntialiasColor.Items.Clear();

			for (int i = 0; i < 16; i++)
			{
				cbBackgroundColor.Items.Add(i);
				cbTextColor.Items.Add(i);
				cbOutlineColor.Items.Add(i);
				cbAntialiasColor.Items.Add(i);
			}
			cbBackgroundColor.EndUpdate();
			cbTextColor.EndUpdate();
			cbOutlineColor.EndUpdate();
			cbAntialiasColor.EndUpdate();
			
			cbBackgroundColor.SelectedIndex = mySettings.colorIndex[0];
			cbTextColor.SelectedIndex = mySettings.colorIndex[1];
			cbOutlineColor.SelectedIndex = mySettings.colorIndex[2];
			cbAntialiasColor.SelectedIndex = mySettings.colorIndex[3];
			cbBackgroundTransparency.Checked = mySettings.backgndTransparency;
			cbTextTransparency.Checked = mySettings.foregndTransparency;
			cbOutlineTransparency.Checked = mySettings.outlineTransparency;
			cbAntialiasTransparency.Checked = mySettings.antialiasTransparency;
		}

		private void miAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm aboutForm = new AboutForm();
			aboutForm.ShowDialog();
		}

		/// <summary>
		/// Sets the flag on SUP. The button is enabled only between bOpenSUPFile_Click and
		/// ShowSUPPreview.
		/// </summary>
		private void bAbort_Click(object sender, System.EventArgs e)
		{
			SUP.Instance.Abort = true;
		}

		private void miPAL_Click(object sender, System.EventArgs e)
		{
			DVDinfo mydvd = DVDinfo.Instance;
			// PAL and NTSC share this handler: the clicked item becomes the format.
			miPAL.Checked = (sender == miPAL);
			miNTSC.Checked = !miPAL.Checked;
			mydvd.IsPAL = miPAL.Checked;
			if (mydvd.IsPAL)
			{
				mydvd.SetPAL();
				// Swaps in the bundled picture for the new format only while the default picture
				// of the other format is in use; ReloadBackground makes OnPaint load it.
				if (Path.GetFileName(mySettings.backgndFile).EndsWith("NTSC720x480.JPG"))
				{
					mySettings.backgndFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data", "Pal720x576.JPG");
					mySettings.ReloadBackground = true;
				}
			}
			else
			{
				mydvd.SetNTSC();
				if (Path.GetFileName(mySettings.backgndFile).EndsWith("Pal720x576.JPG"))
				{
					mySettings.backgndFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data", "NTSC720x480.JPG");
					mySettings.ReloadBackground = true;
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Syncs the radio marks to DVDinfo each time the submenu opens.
		/// </summary>
		private void miPAL_NTSC_Popup(object sender, System.EventArgs e)
		{
			if (DVDinfo.Instance.IsPAL)
			{
				miPAL.Checked = true;
				miNTSC.Checked = false;
			}
			else
			{
				miPAL.Checked = false;
				miNTSC.Checked = true;
			}
		}

		/// <summary>
		/// Empties any subtitles left in the SUP singleton so they match the empty list.
		/// </summary>
		private void SUPPreviewForm_Load(object sender, System.EventArgs e)
		{
			SUP mysups = SUP.Instance;
			if (mysups.GetNoOfSubtitles() > 0)
				mysups.ClearSUP();
		}

		/// <summary>
		/// After removal the list is rebuilt through ShowSUPPreview(true), which selects the first
		/// remaining subtitle.
		/// </summary>
		private void miRemoveSubtitle_Click(object sender, System.EventArgs e)
		{
			if (listBoxSUP.SelectedIndex < 0)
				return;
			int i = listBoxSUP.SelectedIndex;
			SUP.Instance.RemoveSUP(i);
			listBoxSUP.Items.Clear();
			ShowSUPPreview(true);
		}

		/// <summary>
		/// Times are shifted by ShiftTimeForm; on OK UpdateMenu refreshes the shown start and end
		/// times.
		/// </summary>
		private void bDelay_Click(object sender, System.EventArgs e)
		{
			ShiftTimeForm stForm = new ShiftTimeForm(true);
			if (stForm.ShowDialog() == DialogResult.OK)
				UpdateMenu();
		}
	}
}
