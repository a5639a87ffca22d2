using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace SubtitleCreator
{
	/// <summary>
	/// Summary description for ShiftTimeForm.
	/// </summary>
	public class ShiftTimeForm : System.Windows.Forms.Form
	{
		#region GUI Variables

		private System.Windows.Forms.TextBox textBoxTimeOffset;
		private System.Windows.Forms.Button bShiftTime;

		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		#endregion

		public ShiftTimeForm()
		{
			InitializeComponent();
			if(!Settings.Instance.Tooltips) toolTip1.InitialDelay = 100000;

		}

		/// <summary>
		/// When set, the shift goes to SUP.Instance instead of Subtitles.Instance.
		/// </summary>
		private bool ShiftSUP=false;
		public ShiftTimeForm(bool ShiftSUP)
		{
			InitializeComponent();
			if(!Settings.Instance.Tooltips) toolTip1.InitialDelay = 100000;
			if(ShiftSUP) this.ShiftSUP=true;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShiftTimeForm));
			this.bShiftTime = new System.Windows.Forms.Button();
			this.textBoxTimeOffset = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// bShiftTime
			// 
			this.bShiftTime.Location = new System.Drawing.Point(24, 40);
			this.bShiftTime.Name = "bShiftTime";
			this.bShiftTime.Size = new System.Drawing.Size(118, 28);
			this.bShiftTime.TabIndex = 1;
			this.bShiftTime.Text = "Apply";
			this.toolTip1.SetToolTip(this.bShiftTime, "Shift the subtitle display time forward (+) or backward (-).");
			this.bShiftTime.Click += new System.EventHandler(this.bShiftTime_Click);
			// 
			// textBoxTimeOffset
			// 
			this.textBoxTimeOffset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.textBoxTimeOffset.Location = new System.Drawing.Point(24, 8);
			this.textBoxTimeOffset.MaxLength = 13;
			this.textBoxTimeOffset.Name = "textBoxTimeOffset";
			this.textBoxTimeOffset.Size = new System.Drawing.Size(118, 23);
			this.textBoxTimeOffset.TabIndex = 12;
			this.textBoxTimeOffset.Text = "+00:00:00,000";
			this.textBoxTimeOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTip1.SetToolTip(this.textBoxTimeOffset, "Time format: hh:mm:ss.msec. Arrow up will increase the shift with 100ms, down with" +
				" -100ms.");
			this.textBoxTimeOffset.WordWrap = false;
			this.textBoxTimeOffset.KeyDown += new KeyEventHandler(this.textBoxTimeOffset_KeyDown);
			this.textBoxTimeOffset.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBoxTimeOffset_MouseDown);
			this.textBoxTimeOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxTimeOffset_KeyPress);
			this.textBoxTimeOffset.Enter += new System.EventHandler(this.textBoxTimeOffset_Enter);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 40);
			this.label1.TabIndex = 3;
			this.label1.Text = "Negative values shift the subtitles back in time.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ShiftTimeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(170, 114);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bShiftTime);
			this.Controls.Add(this.textBoxTimeOffset);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShiftTimeForm";
			this.Text = "Set delay (-/+)";
			this.toolTip1.SetToolTip(this, "Use the arrow keys (up/down) to change the time in 100msec increments.");
			this.ResumeLayout(false);

		}
		#endregion


		private void bShiftTime_Click(object sender, System.EventArgs e)
		{
			Subtitles sub=Subtitles.Instance;
			string sh=textBoxTimeOffset.Text;
			long Milliseconds=0;
			// The offset is parsed by position: placeValue is one unit of the current field in
			// milliseconds (3,600,000 for hours, then divided by 60 at each ':') and digitWeight
			// weights its tens and units digits. Index 0 holds the sign and is skipped.
			int placeValue=3600*1000;
			int digitWeight=10;
			for(int i=1;i<sh.Length;i++)
				if(sh[i]==':')
				{
					placeValue/=60;
					digitWeight=10;
				}
				else if(sh[i]==',')
				{
					// After ',' the three millisecond digits weigh 100, 10 and 1; a digit past a
					// field's expected width adds nothing, because digitWeight has reached 0.
					placeValue=1;
					digitWeight=100;
				}
				else
				{
					string ch=new String(sh[i],1);
					// Any character other than a digit, ':' or ',' makes int.Parse throw. Example:
					// "-01:30:00,250" gives 3,600,000 + 1,800,000 + 250 = 5,400,250, then the sign
					// makes it -5,400,250.
					Milliseconds+=int.Parse(ch, CultureInfo.InvariantCulture.NumberFormat)*placeValue*digitWeight;
					digitWeight/=10;		
				}

			if(sh[0]=='-') Milliseconds=-Milliseconds;
			if(!ShiftSUP)
			{
				// The shift is refused unless the first subtitle's start stays above zero; landing
				// exactly on zero is refused too.
				if(sub.GetStartTime(0)+Milliseconds>0)
				{	
					// TimeSpan counts 100 ns ticks, so 1 ms is 10,000 ticks; 250 ms becomes
					// 2,500,000 ticks.
					sub.ShiftTime(new TimeSpan(TimeSpan.TicksPerMillisecond*Milliseconds));
					Hide();
					MessageBox.Show("Time shifted by "+Milliseconds+" msec","Congratulations!",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				else 
					MessageBox.Show("You entered a negative value that is too large:"+Environment.NewLine+
													"The start time of the first subtitle may not become negative!",
													"Warning",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				SUP.Instance.ShiftTime(new TimeSpan(TimeSpan.TicksPerMillisecond*Milliseconds));
				Hide();
				MessageBox.Show("Time shifted by "+Milliseconds+" msec","Congratulations!",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			// Reached on every branch, so the dialog also closes after the warning.
			this.DialogResult=DialogResult.OK;
			this.Close();
		}

		
		private void textBoxTimeOffset_KeyDown(object sender, KeyEventArgs e)
		{
			// sender je altijd een textbox
			TextBox tb1 = (TextBox) sender;
            
			// normalize highlight state to 1 char wide
			tb1.SelectionLength = 1;

			// ignore all characters we don't want
			if 
			(
				(
					(e.KeyCode<Keys.D0 || e.KeyCode>Keys.D9) // normale (engelse) cijfers
				 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Up && e.KeyCode != Keys.Down // cursor rechts/links
					&& e.KeyCode != Keys.Enter // enter/return  
					&& e.KeyCode != Keys.OemMinus && e.KeyCode != Keys.Oemplus // plus en minus
				)
			)
			{
				// At KeyDown the text has not changed yet: a refused key is only swallowed.
				e.Handled = true;
				return;
			}

			// Hier gaan we alles controleren op wat het zou moeten zijn
			// eerst zetten we alle dubbelepunten en komma's op een rij
			string tb1val = tb1.Text.Substring(1, tb1.Text.Length-1);
			string[] fields = tb1val.Split(new char[] {':',','});
			System.DateTime tm; 

			// Het tijdstip zetten
			try
			{
				// The DateTime only carries the value for arithmetic; a field that is missing or
				// out of range (hour over 23, millisecond over 999) throws and the key is
				// refused.
				tm = new DateTime(1970, 2, 28, int.Parse(fields[0], CultureInfo.InvariantCulture.NumberFormat), int.Parse(fields[1], CultureInfo.InvariantCulture.NumberFormat), 
					int.Parse(fields[2], CultureInfo.InvariantCulture.NumberFormat), int.Parse(fields[3], CultureInfo.InvariantCulture.NumberFormat));
			}
			catch 
			{
				e.Handled = true;
				return;
			}

			switch (e.KeyCode)
			{
				case Keys.Left:
					if (tb1.SelectionStart > 0)
					{
						tb1.SelectionStart = tb1.SelectionStart - 1;
						// commapositie niet highlighten
						if (tb1.SelectionStart == 3 || tb1.SelectionStart == 6 || tb1.SelectionStart == 9)
							tb1.SelectionStart = tb1.SelectionStart - 1;
									
					}                
					tb1.SelectionLength = 1;
					break;

				case Keys.Right:
					if (tb1.SelectionStart < tb1.Text.Length - 1)
					{
						tb1.SelectionStart = tb1.SelectionStart + 1;
						// commapositie niet highlighten
						if (tb1.SelectionStart == 0 || tb1.SelectionStart == 3 || tb1.SelectionStart == 6 || tb1.SelectionStart == 9)
							tb1.SelectionStart = tb1.SelectionStart + 1;
					}
					tb1.SelectionLength = 1;
					break;
				case Keys.Up:
					int inc1;
					// A negative offset is kept as a magnitude plus a '-' sign, so moving it up
					// means shrinking the magnitude.
					if (tb1.Text[0] == '+')
						inc1 = 100;
					else
						inc1 = -100;
					tm=tm.AddMilliseconds(inc1);
					// A time on the day before is a wrap below zero, e.g. 00:00:00,050 minus 100
					// ms; the value resets to zero with the sign flipped.
					if (tm.Day==27)
						tb1.Text = "+00:00:00,000";
					else
						tb1.Text = String.Format("{0}{1:00}:{2:00}:{3:00},{4:000}", tb1.Text[0], tm.Hour, tm.Minute, tm.Second, tm.Millisecond);                
					// Puts the highlight on the hundreds-of-milliseconds digit, the one the 100 ms
					// step changes.
					tb1.SelectionStart = 10;
					tb1.SelectionLength = 1;
					break;
				case Keys.Down:
					int inc2;
					if (tb1.Text[0] == '+')
						inc2 = -100;
					else
						inc2 = 100;
					tm=tm.AddMilliseconds(inc2);
					if (tm.Day==27)
						tb1.Text = "-00:00:00,000";
					else
						tb1.Text = String.Format("{0}{1:00}:{2:00}:{3:00},{4:000}", tb1.Text[0], tm.Hour, tm.Minute, tm.Second, tm.Millisecond);                
					tb1.SelectionStart = 10;
					tb1.SelectionLength = 1;
					break;
				default:
					// At the sign position only '+' or '-' change the text; digits are ignored
					// there.
					if (tb1.SelectionStart == 0)
					{
						if(e.KeyCode == Keys.Oemplus)
							tb1.SelectedText = "+";
						if (e.KeyCode == Keys.OemMinus)
							tb1.SelectedText = "-";
						tb1.SelectionStart = 0;
						tb1.SelectionLength = 1;
					}
					else if (e.KeyCode>=Keys.D0 && e.KeyCode <=Keys.D9)
					{
						tb1.SelectedText = String.Format("{0}", (char) e.KeyValue);
						// Steps back so the highlight stays on the digit just typed.
						tb1.SelectionStart = tb1.SelectionStart - 1; 						
						tb1.SelectionLength = 1;
					}

					break;
			}            
			e.Handled = true;

		}

		private void textBoxTimeOffset_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			textBoxTimeOffset.SelectionLength = 1;
			if (textBoxTimeOffset.SelectionStart != 12)
			{
				if (textBoxTimeOffset.SelectionStart == 3 || textBoxTimeOffset.SelectionStart == 6 || textBoxTimeOffset.SelectionStart == 9)
					textBoxTimeOffset.SelectionStart++;
			}
		}

		private void textBoxTimeOffset_Enter(object sender, System.EventArgs e)
		{
			// Focus starts on the units digit of the seconds.
			textBoxTimeOffset.SelectionStart = 8;
			textBoxTimeOffset.SelectionLength = 1;
		}

		private void textBoxTimeOffset_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Swallowing every character leaves all text changes to the KeyDown handler.
			e.Handled = true;

			TextBox tb1 = (TextBox)sender;
			int highlightStart;
			// Hier gaan we kijken of we geen getallen krijgen, die in aanmerking komen voor afkappen
			// eerst zetten we alle dubbelepunten en komma's op een rij
			string tb1val = tb1.Text.Substring(1,tb1.Text.Length-1);
			string []fields = tb1val.Split(new char [] {':', ','});

			// Clamps fields that a typed digit pushed out of range: hours to 23, minutes and
			// seconds to 59, milliseconds to 999. The highlight moves to the last clamped field.
			if(int.Parse(fields[0], CultureInfo.InvariantCulture.NumberFormat) >= 24 || int.Parse(fields[1], CultureInfo.InvariantCulture.NumberFormat) >= 60 || 
				int.Parse(fields[2], CultureInfo.InvariantCulture.NumberFormat) >= 60 || int.Parse(fields[3], CultureInfo.InvariantCulture.NumberFormat) > 999)
			{
				highlightStart=0;
				if (int.Parse(fields[0], CultureInfo.InvariantCulture.NumberFormat) >= 24)
				{
					highlightStart = 1;
					fields[0] = "23";
				}
				if (int.Parse(fields[1], CultureInfo.InvariantCulture.NumberFormat) >= 60)
				{
					highlightStart = 4;
					fields[1] = "59";
				}if (int.Parse(fields[2], CultureInfo.InvariantCulture.NumberFormat) >= 60)
				{
					highlightStart = 7;
					fields[2] = "59";
				}if (int.Parse(fields[3], CultureInfo.InvariantCulture.NumberFormat) > 999)
				{
					highlightStart = 10;
					fields[3] = "999";
				}
				tb1.Text = tb1.Text[0] + fields[0] + ":" + fields[1] + ":" + fields[2] + "," + fields[3];
				tb1.SelectionStart = highlightStart;
				tb1.SelectionLength = 1;
				return;
			}

			// Enter applies the shift, unless the check above clamped a field first.
			if(e.KeyChar!='\r') return;
			bShiftTime_Click(sender,null);
		}
	}
}
