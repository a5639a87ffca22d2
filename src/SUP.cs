using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

namespace SubtitleCreator
{
	/// <summary>
	/// Process-wide singleton holding the subtitles of a DVD subpicture stream (.sup). Per subtitle
	/// the file has 'S','P', the presentation time (4 bytes little-endian, 90 kHz), 4 unused bytes
	/// and the subpicture unit (big-endian): its size, the offset of its control sequences, the
	/// 2-bit run-length coded picture (top field, then bottom field) and the control sequences.
	/// Pixel values 0 to 3 are background, text, outline and antialias, the order of the colour
	/// and transparency arrays (transparency 0x00 is see-through, 0x0f opaque).
	/// </summary>
	public class SUP
	{
		private static SUP instance=new SUP();
		private ArrayList List=new ArrayList();
		private static DateTime Anchor=new DateTime(1970,02,28,0,0,0);

		public delegate void ReturnResultCallback(bool myResult);
		public ReturnResultCallback myCallback;
		public string Filename;
		public ProgressBar myProgressBar;
		public volatile bool Abort;

		private class SubPicture
		{
			public Bitmap Image;
			public Rectangle Position;
			public byte[] Colors=new byte[4];
			public byte[] Transparency=new byte[4];
			public DateTime StartTime, EndTime;
		}

		private SUP()
		{
		}

		public static SUP Instance
		{
			get {return instance;}
		}

		public int GetNoOfSubtitles()
		{
			return List.Count;
		}

		private SubPicture Get(int Index)
		{
			return (SubPicture)List[Index];
		}

		public Bitmap GetBitmap(int Index)
		{
			return Get(Index).Image;
		}

		public Rectangle GetBitmapPosition(int Index)
		{
			return Get(Index).Position;
		}

		public void SetBitmapPosition(int Index, Rectangle Position)
		{
			Get(Index).Position=Position;
		}

		public Rectangle GetSubtitleRectangle(int Index)
		{
			return new Rectangle(0,0,Get(Index).Image.Width,Get(Index).Image.Height);
		}

		public byte[] GetColors(int Index)
		{
			return Get(Index).Colors;
		}

		public void SetColors(int Index, byte[] Colors)
		{
			Get(Index).Colors=Colors;
			SetPalette(Get(Index));
		}

		public byte[] GetTransparency(int Index)
		{
			return Get(Index).Transparency;
		}

		public void SetTransparency(int Index, byte[] Transparency)
		{
			Get(Index).Transparency=Transparency;
			SetPalette(Get(Index));
		}

		public DateTime GetStartTime(int Index)
		{
			return Get(Index).StartTime;
		}

		public DateTime GetEndTime(int Index)
		{
			return Get(Index).EndTime;
		}

		public void ShiftSubtitles(int Offset)
		{
			foreach (SubPicture Sub in List)
				Sub.Position.Y+=Offset;
		}

		public void ShiftTime(TimeSpan Offset)
		{
			foreach (SubPicture Sub in List)
			{
				Sub.StartTime=Sub.StartTime.Add(Offset);
				Sub.EndTime=Sub.EndTime.Add(Offset);
			}
		}

		public void ClearSUP()
		{
			List.Clear();
		}

		public void RemoveSUP(int Index)
		{
			List.RemoveAt(Index);
		}

		// Appends one subtitle: the part 'area' of 'image', every pixel set to the nearest of the
		// four subtitle colours, shown at 'position' moved by area's offset from (1,1), where the
		// callers start drawing.
		public void WriteSup(FileStream fs, Bitmap image, int startMs, int durationMs, Rectangle position, RectangleF area)
		{
			Settings Options=Settings.Instance;
			int x0=Math.Max(0,(int)Math.Floor(area.X)), y0=Math.Max(0,(int)Math.Floor(area.Y));
			int w=Math.Min(image.Width,(int)Math.Ceiling(area.Right))-x0, h=Math.Min(image.Height,(int)Math.Ceiling(area.Bottom))-y0;
			BitmapData bd=image.LockBits(new Rectangle(x0,y0,w,h),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
			int[] argb=new int[w*h];
			for (int y=0; y<h; y++)
				Marshal.Copy((IntPtr)((long)bd.Scan0+y*bd.Stride),argb,y*w,w);
			image.UnlockBits(bd);

			Color[] Four={Options.backgndColor,Options.foregndColor,Options.outlineColor,Options.antialiasColor};
			byte[] Pixels=new byte[w*h];
			for (int i=0; i<Pixels.Length; i++)
			{
				int Best=int.MaxValue;
				for (byte c=0; c<4; c++)
				{
					int dr=((argb[i]>>16)&0xff)-Four[c].R, dg=((argb[i]>>8)&0xff)-Four[c].G, db=(argb[i]&0xff)-Four[c].B;
					if (dr*dr+dg*dg+db*db<Best)
					{
						Best=dr*dr+dg*dg+db*db;
						Pixels[i]=c;
					}
				}
			}
			byte[] Colors=new byte[4];
			for (int c=0; c<4; c++)
				Colors[c]=(byte)Options.colorIndex[c];
			bool[] Transparent={Options.backgndTransparency,Options.foregndTransparency,Options.outlineTransparency,Options.antialiasTransparency};
			byte[] Transparency=new byte[4];
			for (int c=0; c<4; c++)
				Transparency[c]=Transparent[c] ? (byte)0x00 : (byte)0x0f;
			WritePicture(fs,Pixels,new Rectangle(position.X+x0-1,position.Y+y0-1,w,h),Colors,Transparency,(long)startMs*90,durationMs);
		}

		// Writes all held subtitles with their current pictures, positions, colours, transparency
		// and times.
		public void SaveSubtitles(string FileName)
		{
			FileStream fs=new FileStream(FileName,FileMode.Create,FileAccess.Write);
			foreach (SubPicture Sub in List)
			{
				int w=Sub.Image.Width, h=Sub.Image.Height;
				byte[] Pixels=new byte[w*h];
				BitmapData bd=Sub.Image.LockBits(new Rectangle(0,0,w,h),ImageLockMode.ReadOnly,PixelFormat.Format8bppIndexed);
				for (int y=0; y<h; y++)
					Marshal.Copy((IntPtr)((long)bd.Scan0+y*bd.Stride),Pixels,y*w,w);
				Sub.Image.UnlockBits(bd);
				WritePicture(fs,Pixels,new Rectangle(Sub.Position.X,Sub.Position.Y,w,h),Sub.Colors,Sub.Transparency,
					(long)Math.Round((Sub.StartTime-Anchor).TotalMilliseconds*90),(int)Math.Round((Sub.EndTime-Sub.StartTime).TotalMilliseconds));
			}
			fs.Flush();
			fs.Close();
		}

		private static void Put16(Stream s, int v)
		{
			s.WriteByte((byte)(v>>8));
			s.WriteByte((byte)v);
		}

		private static void WritePicture(Stream fs, byte[] Pixels, Rectangle Pos, byte[] Colors, byte[] Transparency, long Pts, int DurationMs)
		{
			MemoryStream spu=new MemoryStream();
			spu.Position=4;
			EncodeField(spu,Pixels,Pos.Width,Pos.Height,0);
			int Bottom=(int)spu.Position;
			EncodeField(spu,Pixels,Pos.Width,Pos.Height,1);
			// Two control sequences: display with colours, contrast, area and field offsets at
			// once, then stop after the duration (in units of 1024/90000 s).
			int Ctrl=(int)spu.Position, Stop=Ctrl+24;
			Put16(spu,0);
			Put16(spu,Stop);
			spu.WriteByte(0x01);
			spu.WriteByte(0x03);
			spu.WriteByte((byte)(Colors[3]<<4|Colors[2]));
			spu.WriteByte((byte)(Colors[1]<<4|Colors[0]));
			spu.WriteByte(0x04);
			spu.WriteByte((byte)(Transparency[3]<<4|Transparency[2]));
			spu.WriteByte((byte)(Transparency[1]<<4|Transparency[0]));
			int ex=Pos.Right-1, ey=Pos.Bottom-1;
			spu.WriteByte(0x05);
			spu.WriteByte((byte)(Pos.X>>4));
			spu.WriteByte((byte)(Pos.X<<4|ex>>8&0x0f));
			spu.WriteByte((byte)ex);
			spu.WriteByte((byte)(Pos.Y>>4));
			spu.WriteByte((byte)(Pos.Y<<4|ey>>8&0x0f));
			spu.WriteByte((byte)ey);
			spu.WriteByte(0x06);
			Put16(spu,4);
			Put16(spu,Bottom);
			spu.WriteByte(0xff);
			Put16(spu,(DurationMs*90+512)/1024);
			Put16(spu,Stop);
			spu.WriteByte(0x02);
			spu.WriteByte(0xff);
			spu.Position=0;
			Put16(spu,(int)spu.Length);
			Put16(spu,Ctrl);

			byte[] Header={(byte)'S',(byte)'P',(byte)Pts,(byte)(Pts>>8),(byte)(Pts>>16),(byte)(Pts>>24),0,0,0,0};
			fs.Write(Header,0,Header.Length);
			spu.WriteTo(fs);
		}

		// Run-length codes every 2nd line from 'First': runs of 1-3, 4-15, 16-63 and 64-255 pixels
		// take 1 to 4 nibbles (length<<2|colour), a run to the end of the line 4 nibbles with length
		// 0; each line ends on a whole byte.
		private static void EncodeField(Stream s, byte[] p, int w, int h, int First)
		{
			int Pending=-1;
			for (int y=First; y<h; y+=2)
			{
				for (int x=0; x<w; )
				{
					int c=p[y*w+x], n=1;
					while (x+n<w && n<255 && p[y*w+x+n]==c)
						n++;
					int v=c, Nibbles=4;
					if (x+n<w)
					{
						v=n<<2|c;
						Nibbles=n<4 ? 1 : n<16 ? 2 : n<64 ? 3 : 4;
					}
					x+=n;
					for (int k=Nibbles-1; k>=0; k--)
					{
						int nib=v>>(4*k)&0x0f;
						if (Pending<0)
							Pending=nib;
						else
						{
							s.WriteByte((byte)(Pending<<4|nib));
							Pending=-1;
						}
					}
				}
				if (Pending>=0)
				{
					s.WriteByte((byte)(Pending<<4));
					Pending=-1;
				}
			}
		}

		private static int Nibble(byte[] d, int n)
		{
			return (n&1)==0 ? d[n>>1]>>4 : d[n>>1]&0x0f;
		}

		private static void DecodeField(byte[] d, int Start, byte[] p, int w, int h, int First)
		{
			int n=Start*2;
			for (int y=First; y<h; y+=2)
			{
				for (int x=0; x<w; )
				{
					int v=Nibble(d,n++);
					if (v<0x04)
					{
						v=v<<4|Nibble(d,n++);
						if (v<0x10)
						{
							v=v<<4|Nibble(d,n++);
							if (v<0x40)
							{
								v=v<<4|Nibble(d,n++);
								if (v<0x04)
									v|=(w-x)<<2;
							}
						}
					}
					for (int Run=Math.Min(v>>2,w-x); Run>0; Run--)
						p[y*w+x++]=(byte)(v&3);
				}
				n=(n+1)&~1;
			}
		}

		private static int Get16(byte[] d, int i)
		{
			return d[i]<<8|d[i+1];
		}

		// Decodes the subpicture unit at 'spu', shown at presentation time 'Pts'.
		private SubPicture Decode(byte[] d, int spu, long Pts)
		{
			SubPicture Sub=new SubPicture();
			int Top=0, Bottom=0, StartDelay=0, StopDelay=-1;
			for (int Seq=spu+Get16(d,spu+2), Last=-1; Seq>Last; )
			{
				int Delay=Get16(d,Seq), c=Seq+4;
				for (bool End=false; !End; )
				{
					switch (d[c++])
					{
						case 0x00:
						case 0x01:
							StartDelay=Delay;
							break;
						case 0x02:
							StopDelay=Delay;
							break;
						case 0x03:
						case 0x04:
							byte[] Four={(byte)(d[c+1]&0x0f),(byte)(d[c+1]>>4),(byte)(d[c]&0x0f),(byte)(d[c]>>4)};
							if (d[c-1]==0x03)
								Sub.Colors=Four;
							else
								Sub.Transparency=Four;
							c+=2;
							break;
						case 0x05:
							int sx=d[c]<<4|d[c+1]>>4, ex=(d[c+1]&0x0f)<<8|d[c+2];
							int sy=d[c+3]<<4|d[c+4]>>4, ey=(d[c+4]&0x0f)<<8|d[c+5];
							Sub.Position=new Rectangle(sx,sy,ex-sx+1,ey-sy+1);
							c+=6;
							break;
						case 0x06:
							Top=Get16(d,c);
							Bottom=Get16(d,c+2);
							c+=4;
							break;
						case 0x07:
							c+=Get16(d,c);
							break;
						case 0xff:
							End=true;
							break;
						default:
							throw new FormatException("Unknown SUP command");
					}
				}
				Last=Seq;
				Seq=spu+Get16(d,Seq+2);
			}
			int w=Sub.Position.Width, h=Sub.Position.Height;
			byte[] Pixels=new byte[w*h];
			DecodeField(d,spu+Top,Pixels,w,h,0);
			DecodeField(d,spu+Bottom,Pixels,w,h,1);
			Sub.Image=new Bitmap(w,h,PixelFormat.Format8bppIndexed);
			BitmapData bd=Sub.Image.LockBits(new Rectangle(0,0,w,h),ImageLockMode.WriteOnly,PixelFormat.Format8bppIndexed);
			for (int y=0; y<h; y++)
				Marshal.Copy(Pixels,y*w,(IntPtr)((long)bd.Scan0+y*bd.Stride),w);
			Sub.Image.UnlockBits(bd);
			SetPalette(Sub);
			Sub.StartTime=Anchor.AddMilliseconds((Pts+StartDelay*1024)/90.0);
			Sub.EndTime=StopDelay<0 ? Sub.StartTime : Anchor.AddMilliseconds((Pts+StopDelay*1024)/90.0);
			return Sub;
		}

		// Palette entries 0 to 3 show the subtitle's own colours from the DVD palette.
		private static void SetPalette(SubPicture Sub)
		{
			ColorPalette Pal=Sub.Image.Palette;
			for (int c=0; c<4; c++)
				Pal.Entries[c]=Color.FromArgb(Sub.Transparency[c]*17,Settings.Instance.Colors[Sub.Colors[c]]);
			Sub.Image.Palette=Pal;
		}

		private void ShowProgress(int Percent)
		{
			if (myProgressBar==null)
				return;
			MethodInvoker Show=delegate
			{
				myProgressBar.Minimum=0;
				myProgressBar.Maximum=100;
				myProgressBar.Value=Percent;
			};
			if (myProgressBar.InvokeRequired)
				myProgressBar.BeginInvoke(Show);
			else
				Show();
		}

		// Reads Filename into the held list, keeping every 1st, 2nd, 5th or 10th subtitle as
		// Settings.ShowEverySUP (0 to 3) says. Stops early when Abort is set; a callback is called
		// when done on the progress bar's thread, with false when the file could not be read or
		// the reading was aborted.
		public void ReadSUP()
		{
			ArrayList NewList=new ArrayList();
			bool Result=true;
			int Every;
			switch (Settings.Instance.ShowEverySUP)
			{
				case 1: Every=2; break;
				case 2: Every=5; break;
				case 3: Every=10; break;
				default: Every=1; break;
			}
			Abort=false;
			try
			{
				byte[] d=File.ReadAllBytes(Filename);
				int Percent=0;
				ShowProgress(0);
				for (int i=0, Pos=0; Pos<d.Length && !Abort; i++)
				{
					if (d[Pos]!='S' || d[Pos+1]!='P')
						throw new FormatException("Not a SUP file");
					long Pts=d[Pos+2]|d[Pos+3]<<8|d[Pos+4]<<16|(long)d[Pos+5]<<24;
					if (i%Every==0)
						NewList.Add(Decode(d,Pos+10,Pts));
					Pos+=10+Get16(d,Pos+10);
					if ((int)((long)Pos*100/d.Length)!=Percent)
						ShowProgress(Percent=(int)Math.Min(100,(long)Pos*100/d.Length));
				}
				Result=!Abort;
			}
			catch (Exception)
			{
				Result=false;
			}
			List=NewList;
			if (myCallback!=null)
			{
				if (myProgressBar!=null && myProgressBar.InvokeRequired)
					myProgressBar.BeginInvoke(myCallback,new object[] {Result});
				else
					myCallback(Result);
			}
		}
	}
}
