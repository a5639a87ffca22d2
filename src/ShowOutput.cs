using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SubtitleCreator
{
	/// <summary>
	/// Summary description for ShowOutput.
	/// </summary>
	public class ShowOutput : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Drawing.Graphics g;

		public ShowOutput()
		{
			InitializeComponent();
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
				// The Graphics made at load goes with the form.
				if (g != null)
					g.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShowOutput));
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(746, 130);
			this.ControlBox = false;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShowOutput";
			this.ShowInTaskbar = false;
			this.Text = "Processing subtitles";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ShowOutput_Load);

		}
		#endregion

		private void ShowOutput_Load(object sender, System.EventArgs e)
		{
			// The Graphics is created once at load and reused for every repaint.
			g=this.CreateGraphics();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws through the stored Graphics rather than e.Graphics, at a 1-pixel offset.
			// Because base.OnPaint is not called, Paint event handlers never run.
			g.DrawImage(Settings.Instance.myBmp, 1, 1);
		}


	}
}
