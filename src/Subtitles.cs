/*
 * Keeps one shared, ordered list of Subtitle objects and the operations on it. ReadSubtitles fills
 * the list from an SRT stream or a frame-numbered stream, applying the clean-up options from the
 * Settings singleton. SaveSubtitles writes the list back out as SRT, and ProcessSubtitles renders
 * each included subtitle to an image for the SUP singleton. Indexed methods read List directly.
 * The parameterless getters read a shared cursor that ReadSubtitles places on the first subtitle:
 * GetSubtitle() and GetSubtitleText() advance it, while GetStartTime() and GetDuration() do not.
 * Times are DateTime values, but only their time of day is used when converting to milliseconds or
 * writing text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Drawing2D;

namespace SubtitleCreator
{
	public class Subtitles
	{
		/// <summary>
		/// Created eagerly; the private constructor means Instance is the only way to reach the
		/// list.
		/// </summary>
		private static Subtitles instance=new Subtitles();
		/// <summary>
		/// Cursor for the parameterless getters; it is reset only by ReadSubtitles, so inserts and
		/// deletes do not move it.
		/// </summary>
		private System.Collections.IEnumerator myEnumerator;
		/// <summary>
		/// Holds Subtitle objects in reading order; 2000 is only the starting capacity, and the
		/// list grows past it.
		/// </summary>
		private ArrayList List=new ArrayList(2000);

		private Subtitles()
		{
		}
		
		public static Subtitles Instance 
		{
			get  {return instance;}
		}

		/// <summary>
		/// An fps of 0 selects SRT parsing; any other value selects the frame-numbered format,
		/// where frame divided by fps gives seconds. Returns true when the stream was read to its
		/// end.
		/// </summary>
		public bool ReadSubtitles(StreamReader sr, bool AddSubtitles, float fps)
		{
			string strLine;
			DateTime StartTimeOffset;
			Subtitle TmpSub;

			if (List.Count!=0 && AddSubtitles==true)
			{
				// When appending, the new times are shifted by the last subtitle's end time of
				// day, so the added file follows the loaded one.
				StartTimeOffset=new System.DateTime(1970, 02, 28, GetSubtitle(List.Count-1).EndTime.Hour,GetSubtitle(List.Count-1).EndTime.Minute, GetSubtitle(List.Count-1).EndTime.Second, GetSubtitle(List.Count-1).EndTime.Millisecond);
			}
			else
			{
				// Loading without appending starts at midnight on a fixed date and discards the
				// current list and cursor.
				StartTimeOffset=new System.DateTime(1970, 02, 28, 0,0,0,0);
				List.Clear();
				myEnumerator=null;
			}

			try
			{
				for (strLine = sr.ReadLine(); strLine !=null ; strLine = sr.ReadLine())
				{
					//Ignore Blank lines
					while (strLine=="")
						strLine = sr.ReadLine();

					if (strLine==null)
						break;

					TmpSub=new Subtitle();

					// In SRT, the index line is parsed only so that a non-numeric line throws into
					// the catch; its value is dropped, and SaveSubtitles renumbers.
					if (fps==0)
					{
						//We are loading an SRT file
						int.Parse(strLine);
						strLine=sr.ReadLine();
						if(strLine!="")
						{
							// "00:01:02,500 --> 00:01:04,000" splits into 00,01,02,500 at indices
							// 0-3, the arrow at 4 and 00,01,04,000 at 5-8.
							string[] stringTimes=strLine.Split(new Char [] {':', ',',' ','<','/'});
							// The offset is added one field at a time and DateTime carries
							// overflow, so 00:59:30,000 plus an offset of 00:01:00,000 gives
							// 01:00:30,000.
							TmpSub.StartTime=TmpSub.StartTime.AddHours( int.Parse(stringTimes[0])+StartTimeOffset.Hour);
							TmpSub.StartTime=TmpSub.StartTime.AddMinutes( int.Parse(stringTimes[1])+StartTimeOffset.Minute);
							TmpSub.StartTime=TmpSub.StartTime.AddSeconds( int.Parse(stringTimes[2])+StartTimeOffset.Second);
							TmpSub.StartTime=TmpSub.StartTime.AddMilliseconds( int.Parse(stringTimes[3])+StartTimeOffset.Millisecond);

							TmpSub.EndTime=TmpSub.EndTime.AddHours(int.Parse(stringTimes[5])+StartTimeOffset.Hour);
							TmpSub.EndTime=TmpSub.EndTime.AddMinutes(int.Parse(stringTimes[6])+StartTimeOffset.Minute);
							TmpSub.EndTime=TmpSub.EndTime.AddSeconds(int.Parse(stringTimes[7])+StartTimeOffset.Second);
							TmpSub.EndTime=TmpSub.EndTime.AddMilliseconds(int.Parse(stringTimes[8])+StartTimeOffset.Millisecond);
							

							//This is a custom line for the DVD format
							if (stringTimes.Length>=15 && stringTimes[10].Equals("w"))
							{
									// For "...,000 <w 10,20,300,2 /w>" the space and '<' leave an
									// empty item at 9, "w" at 10, then x=10, y=20, width=300 and
									// lines=2 at 11-14, the same form SaveSubtitles writes.
									TmpSub.x=int.Parse(stringTimes[11]);
									TmpSub.y=int.Parse(stringTimes[12]);
									TmpSub.width=int.Parse(stringTimes[13]);
									TmpSub.lines=int.Parse(stringTimes[14]);
							}
							
							//Get the Subtitle text
							bool FirstPara=true;
							// Text lines are joined with '|' up to the next blank line or end of
							// stream; '|' is the in-memory line break throughout this class.
							for(strLine=sr.ReadLine(); (strLine!=null && strLine!=""); strLine=sr.ReadLine())
							{
								if (FirstPara)
								{
									FirstPara=false;
									TmpSub.Text=strLine;								
								}
								else
									TmpSub.Text=TmpSub.Text+"|"+strLine;
							}
						}
					}
					else
					{
						//We are loading a Sub file
						string[] stringTimes=strLine.Split(new Char [] {'{','}'},5);
						// "{100}{200}Hello" splits, with at most 5 parts, into "", "100", "",
						// "200", "Hello"; at fps 25 this gives a start of 4 s and an end of 8 s
						// after the offset.
						TmpSub.StartTime=StartTimeOffset;
						TmpSub.StartTime=TmpSub.StartTime.AddSeconds((float.Parse(stringTimes[1]))/fps);		
						TmpSub.EndTime=StartTimeOffset;
						TmpSub.EndTime=TmpSub.EndTime.AddSeconds((float.Parse(stringTimes[3]))/fps);		
						// The limit of 5 keeps any later braces inside the text part.
						TmpSub.Text=stringTimes[stringTimes.Length-1];
						TmpSub.Text=TmpSub.Text.Replace("{Y:i}","<i>");
						TmpSub.Text=TmpSub.Text.Replace("{Y:b}","<b>");
						TmpSub.Text=TmpSub.Text.Replace("{Y:bi}","<b><i>");
						// After the known style codes become tags, any other brace code is removed
						// along with everything before it, e.g. "{c:red}Hi" leaves "Hi".
						stringTimes=TmpSub.Text.Split(new Char [] {'{','}'});
						TmpSub.Text=stringTimes[stringTimes.Length-1];
						
					}
					// Every subtitle is included unless the internet-reference check below or a
					// later SetIncludeSub turns it off.
					TmpSub.Include=true;
					Settings Options=Settings.Instance;

					// Spacing around punctuation is normalised, then number separators are
					// restored, e.g. "1,000" becomes "1, 000" and then "1,000" again.
					if (Options.CleanUp)
					{
						TmpSub.Text=TmpSub.Text.Replace(" ?", "? ");
						TmpSub.Text=TmpSub.Text.Replace(" !", "! ");
						TmpSub.Text=TmpSub.Text.Replace(" ,", ", ");
						TmpSub.Text=TmpSub.Text.Replace(" .", ". ");
						TmpSub.Text=TmpSub.Text.Replace(",", ", ");
						TmpSub.Text=TmpSub.Text.Replace(".", ". ");
						TmpSub.Text=TmpSub.Text.Replace(" |", "|");
						TmpSub.Text=TmpSub.Text.Replace("| ", "|");
						TmpSub.Text=TmpSub.Text.Replace("    ", " ");
						TmpSub.Text=TmpSub.Text.Replace("   ", " ");
						TmpSub.Text=TmpSub.Text.Replace("  ", " ");
						TmpSub.Text=TmpSub.Text.Replace(". 0", ".0");
						TmpSub.Text=TmpSub.Text.Replace(", 0", ",0");
						TmpSub.Text=TmpSub.Text.Replace(". . .", "...");
						// An empty text is left alone; a lone dash becomes "- " and then nothing,
						// which drops the subtitle below.
						if (TmpSub.Text.StartsWith("-"))
						{
							// A dash not followed by a space gets one, e.g. "-Hi" becomes "- Hi";
							// dashes that start later lines get one through the "|-" replace.
							if (TmpSub.Text.Length<2 || TmpSub.Text[1]!=' ')
								TmpSub.Text="- "+TmpSub.Text.Substring(1,TmpSub.Text.Length-1);

							TmpSub.Text=TmpSub.Text.Replace("|-", "|- ");
							TmpSub.Text=TmpSub.Text.Replace("  "," ");
							// With a single line the dialogue dash is stripped again, so "- Hi"
							// ends as "Hi".
							if (TmpSub.Text.IndexOf("|")<0)
							{
								TmpSub.Text=TmpSub.Text.Substring(2,TmpSub.Text.Length-2);
							}
						}
					}

					if(Options.CleanUpHearingImpaired)
					{
						// Characters from an opening bracket or parenthesis up to any closing one
						// are dropped without nesting, so "[a (b) c] Hi" keeps " c Hi".
						if ((TmpSub.Text.IndexOf("[")>=0) || (TmpSub.Text.IndexOf("(")>=0))
						{
							bool Skip=false;
							string InputString=TmpSub.Text;
							StringBuilder sb=new StringBuilder(InputString.Length);
							for (int i=0;i<InputString.Length;i++)
							{
								if (InputString[i]=='[' || InputString[i]=='(')
									Skip=true;
								else if (InputString[i]==']' || InputString[i]==')')
									Skip=false;
								else if (Skip==false)
									sb.Append(InputString[i]);
							}
							//Make sure there is nothing here we don't want as the first char
							if (sb.Length>0 && sb[0]=='|')
								sb.Remove(0,1);

							// Only one pass of "||" to "|" is made; text left empty here is later
							// left out of the list.
							TmpSub.Text=sb.ToString();
							TmpSub.Text=TmpSub.Text.Replace("||","|");
						}						
					}

					if (Options.CleanUpInternetReferences)
					{
						// A subtitle with an address-like text is still added, but marked
						// excluded, so saving and rendering skip it.
						if ((TmpSub.Text.IndexOf("@",0,TmpSub.Text.Length)>=0) || (TmpSub.Text.IndexOf("www.",0,TmpSub.Text.Length)>=0) || (TmpSub.Text.IndexOf("http",0,TmpSub.Text.Length)>=0)  || (TmpSub.Text.IndexOf("HTTP",0,TmpSub.Text.Length)>=0))
							TmpSub.Include=false;
					}

					//Make sure we don't go back is time. This isn't a magical time machine you know!
					if (List.Count>0)
						if (TmpSub.StartTime<=((Subtitle)List[List.Count-1]).EndTime)
							TmpSub.StartTime=((Subtitle)List[List.Count-1]).EndTime.AddMilliseconds(1);

					//This stops weird spaces and blank lines from been included
					if (TmpSub.Text.Length!=0)
						List.Add(TmpSub);
				}

				// The cursor is rebuilt after loading because earlier enumerators are no longer
				// valid once the list changes.
				myEnumerator=List.GetEnumerator();
				myEnumerator.MoveNext();
				sr.Close();
				return true;
			}
			catch
			{
				// On a parse error the subtitles read so far (and those loaded before, when
				// adding) stay, followed by one excluded error entry named after the count
				// reached, and false is returned.
				TmpSub=new Subtitle();
				TmpSub.StartTime=StartTimeOffset;
				TmpSub.EndTime=StartTimeOffset;
				TmpSub.Text="Error reading subtitle number "+List.Count.ToString();
				TmpSub.Include=false;
				List.Add(TmpSub);
				myEnumerator=List.GetEnumerator();
				myEnumerator.MoveNext();
				sr.Close();
				return false;
			}
		}




		/// <summary>
		/// Writes included subtitles as SRT; an empty FileName means an automatic save beside
		/// Options.InputSRTFile with the .srt extension and no message box.
		/// </summary>
		public void SaveSubtitles(string FileName)
		{
			int iSubNo=0;
			Settings Options=Settings.Instance;
			bool ShowDoneMsgbox=true;
			if (FileName=="")
			{
				ShowDoneMsgbox=false;
				FileName=Path.GetDirectoryName(Options.InputSRTFile)+"\\"+Path.GetFileNameWithoutExtension(Options.InputSRTFile)+".srt";
			}
			FileStream fs = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.None);
			StreamWriter sw;
			// Code page 0 passes 0 to Encoding.GetEncoding, which the .NET Framework maps to the
			// system default ANSI code page.
			if (Options.CodePage==0)
				sw = new StreamWriter(fs, System.Text.Encoding.GetEncoding(0), 1024);
			else
				sw = new StreamWriter(fs, System.Text.Encoding.GetEncoding(Options.CodePage), 1024);

			for (int i=0; i<GetNoOfSubtitles();i++)
			{
				Subtitle Sub=GetSubtitle(i);
				// Excluded subtitles and texts of one character or less are skipped, and the
				// numbering stays consecutive over those written.
				if(Sub.Include==true && Sub.Text.Length>1)					
				{
					sw.WriteLine((++iSubNo).ToString());

					DateTime StartTime=GetStartTime(i,true);
					DateTime EndTime=GetEndTime(i,true);
					// The "<w x,y,width,lines /w>" suffix is written only when a position is set,
					// and ReadSubtitles parses it back.
					if (Sub.x+Sub.y+Sub.lines+Sub.width==0)
						sw.WriteLine(StartTime.Hour.ToString("00")+":"+StartTime.Minute.ToString("00")+":"+StartTime.Second.ToString("00")+","+StartTime.Millisecond.ToString("000")+" --> "+EndTime.Hour.ToString("00")+":"+EndTime.Minute.ToString("00")+":"+EndTime.Second.ToString("00")+","+EndTime.Millisecond.ToString("000"));
					else
						sw.WriteLine(StartTime.Hour.ToString("00")+":"+StartTime.Minute.ToString("00")+":"+StartTime.Second.ToString("00")+","+StartTime.Millisecond.ToString("000")+" --> "+EndTime.Hour.ToString("00")+":"+EndTime.Minute.ToString("00")+":"+EndTime.Second.ToString("00")+","+EndTime.Millisecond.ToString("000")+" <w "+Sub.x.ToString()+","+Sub.y.ToString()+","+Sub.width.ToString()+","+Sub.lines.ToString()+" /w>");

					string strLine=GetSubtitleText(i);
					// '|' becomes a real line break, and the blank line after it ends the SRT
					// entry.
					strLine=strLine.Replace("|",Environment.NewLine);
					sw.WriteLine(strLine);
					sw.WriteLine("");
				}
			}
			sw.Flush();
			sw.Close();
			if (ShowDoneMsgbox == true)
				MessageBox.Show("Subtitles are saved successfully to: "+Path.GetFileName(FileName)+".","Congratulations!",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
		}
		
		/// <summary>
		/// Returns the subtitle under the cursor and moves the cursor to the next one.
		/// </summary>
		public Subtitle GetSubtitle()
		{
			Subtitle Sub=(Subtitle)myEnumerator.Current;
			myEnumerator.MoveNext();
			return Sub;
		}
		
		/// <summary>
		/// Copies the values into the stored object rather than replacing it, so its Include flag
		/// is left unchanged.
		/// </summary>
		public void SetSubtitle(int Index, Subtitle Sub)
		{
			((Subtitle)List[Index]).lines=Sub.lines;
			((Subtitle)List[Index]).Text=Sub.Text;
			((Subtitle)List[Index]).x=Sub.x;
			((Subtitle)List[Index]).y=Sub.y;
			((Subtitle)List[Index]).width=Sub.width;
			((Subtitle)List[Index]).StartTime=Sub.StartTime;
			((Subtitle)List[Index]).EndTime=Sub.EndTime;


		}
		
		/// <summary>
		/// Neither insert nor delete updates the cursor used by the parameterless getters.
		/// </summary>
		public void InsertSubtitle(int Index, Subtitle Sub)
		{
			List.Insert(Index,Sub);
		}

		public void DeleteSubtitle(int Index)
		{
			List.RemoveAt(Index);
		}

		/// <summary>
		/// An index outside the list yields a fresh Subtitle instead of an exception, which both
		/// the appending offset and the save loop depend on.
		/// </summary>
		public Subtitle GetSubtitle(int Index)
		{
			if (Index<List.Count && Index>-1)
				return (Subtitle)List[Index];
			else
				return new Subtitle();	
		}

		/// <summary>
		/// Like GetSubtitle(), this advances the cursor after reading.
		/// </summary>
		public string GetSubtitleText()
		{
			Subtitle Sub=(Subtitle)myEnumerator.Current;
			myEnumerator.MoveNext();
			return Sub.Text;
		}

		public string GetSubtitleText(int Index)
		{
			Subtitle Sub=(Subtitle)List[Index];
			return Sub.Text;
		}

		public int GetNoOfSubtitles()
		{
			return List.Count;
		}

		/// <summary>
		/// Time of day in milliseconds, e.g. 01:02:03.004 gives (3600+120+3)*1000+4 = 3723004; the
		/// cursor is not moved.
		/// </summary>
		public int GetStartTime()
		{
			Subtitle Sub=(Subtitle)myEnumerator.Current;
			int TotalTime=((Sub.StartTime.Hour*3600)+(Sub.StartTime.Minute*60)+(Sub.StartTime.Second))*1000+Sub.StartTime.Millisecond;
			return TotalTime;		
		}

		/// <summary>
		/// An index past the end yields 0; a negative index is passed to the ArrayList, which
		/// throws.
		/// </summary>
		public int GetStartTime(int Index)
		{
			if (Index>=List.Count)
				return 0;

			Subtitle Sub=(Subtitle)List[Index];
			int TotalTime=((Sub.StartTime.Hour*3600)+(Sub.StartTime.Minute*60)+(Sub.StartTime.Second))*1000+Sub.StartTime.Millisecond;
			return TotalTime;	
		}

		/// <summary>
		/// The flag only selects this overload; past the end it returns midnight on the same fixed
		/// date used for loading.
		/// </summary>
		public DateTime GetStartTime(int Index, bool InDateTimeFormat)
		{
			if (Index>=List.Count)
				return new DateTime(1970,02,28,0,0,0);

			Subtitle Sub=(Subtitle)List[Index];
			return Sub.StartTime;	
		}

		public int GetEndTime(int Index)
		{
			if (Index>=List.Count)
				return 0;
			Subtitle Sub=(Subtitle)List[Index];
			int TotalTime=((Sub.EndTime.Hour*3600)+(Sub.EndTime.Minute*60)+(Sub.EndTime.Second))*1000+Sub.EndTime.Millisecond;
			return TotalTime;	
		}

		/// <summary>
		/// Unlike the other time getters, this one has no bounds check.
		/// </summary>
		public DateTime GetEndTime(int Index, bool InDateTimeFormat)
		{
			Subtitle Sub=(Subtitle)List[Index];
			return Sub.EndTime;	
		}
	
		/// <summary>
		/// Milliseconds between start and end time of day, e.g. 00:00:01,000 to 00:00:03,500 gives
		/// 2500.
		/// </summary>
		public int GetDuration(int Index)
		{
			Subtitle Sub=(Subtitle)List[Index];
			int StartTime=((Sub.StartTime.Hour*3600)+(Sub.StartTime.Minute*60)+(Sub.StartTime.Second))*1000+Sub.StartTime.Millisecond;
			int EndTime=((Sub.EndTime.Hour*3600)+(Sub.EndTime.Minute*60)+(Sub.EndTime.Second))*1000+Sub.EndTime.Millisecond;
			return (EndTime-StartTime);
		}

		/// <summary>
		/// Returns hundredths of a second rather than milliseconds, so 2500 ms gives 250.
		/// </summary>
		public int GetDuration()
		{
			Subtitle Sub=(Subtitle)myEnumerator.Current;
			int StartTime=((Sub.StartTime.Hour*3600)+(Sub.StartTime.Minute*60)+(Sub.StartTime.Second))*1000+Sub.StartTime.Millisecond;
			int EndTime=((Sub.EndTime.Hour*3600)+(Sub.EndTime.Minute*60)+(Sub.EndTime.Second))*1000+Sub.EndTime.Millisecond;
			return((EndTime-StartTime)/10);		
		}

		public void SetIncludeSub(int Index, bool val)
		{
			Subtitle Sub=(Subtitle)List[Index];
			Sub.Include=val;
		}

		/// <summary>
		/// Renders every included subtitle and appends it to Options.OutputSUPFile through the SUP
		/// singleton, either with each Subtitle's own Render or by drawing text paths here; it
		/// returns true once the loop finishes.
		/// </summary>
		public bool ProcessSubtitles(ProgressBar myProgressBar)
		{
			//Convert the Subs to Images
			Settings Options=Settings.Instance;
			Subtitles Subs=Subtitles.Instance;

			SUP MySUP=SUP.Instance;
			FileStream Suptitle = new FileStream(Options.OutputSUPFile, FileMode.Create, FileAccess.Write);

			int StartTime=0;
			int EndTime=0;

			// The progress bar runs from 1 to the list count and is stepped once per subtitle,
			// included or not.
			if (Options.OrgRendering == false)
			{
				Bitmap Image;
				Rectangle BottomOffset,NewBottomOffset;

				if (myProgressBar!=null)
				{
					myProgressBar.Minimum=1;
					myProgressBar.Maximum=List.Count;
					myProgressBar.Value=myProgressBar.Minimum;
				}
				BottomOffset=new Rectangle();
				NewBottomOffset=new Rectangle();

				for (int i=0; i<GetNoOfSubtitles(); i++)
				{
					// Lets the window repaint and handle input during a long render on the UI
					// thread.
					Application.DoEvents();
					Subtitle Sub=GetSubtitle(i);
					if (Sub.Include==true)
					{
						Image=Sub.Render(Subtitle.RenderStyle.ActualOutput,ref BottomOffset, ref NewBottomOffset);
						// A render with an empty result rectangle writes nothing and does not move
						// EndTime.
						if (NewBottomOffset.Width>0 && NewBottomOffset.Height>0)
						{							
							if (Options.DebugMode)
							{
								string FileString=Path.GetDirectoryName(Options.OutputSUPFile);
								// Debug images are named by list position, e.g. index 4 gives
								// "subtitle005.png" next to the SUP file.
								FileString+=Path.DirectorySeparatorChar+"subtitle"+(i+1).ToString("000")+".png";
								Image.Save(FileString, System.Drawing.Imaging.ImageFormat.Png);
							}
							// Start times are forced to follow the last written end: with a
							// previous start of 1000 and a duration of 2000, EndTime is 3000, so a
							// next start of 2900 becomes 3001.
							StartTime=Subs.GetStartTime(i);
							if (StartTime<=EndTime)
								StartTime=EndTime+1;

							EndTime=StartTime+Subs.GetDuration(i);
							// The original duration is passed, so a shifted subtitle keeps its
							// length.
							MySUP.WriteSup(Suptitle, Image, StartTime, Subs.GetDuration(i),NewBottomOffset,new Rectangle(1,1,NewBottomOffset.Width,NewBottomOffset.Height));
						}
					}
					if (myProgressBar!=null)
						myProgressBar.Increment(1);

				}
				Suptitle.Flush();
				Suptitle.Close();
				return true;
			}
			else //Compressed rendering
			{
				// A single bitmap the size of the subtitle window is reused for every subtitle; it
				// grows for larger positioned subtitles and never shrinks.
				Bitmap image=new Bitmap(Options.subtitleWindow.Width,Options.subtitleWindow.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				Graphics g=System.Drawing.Graphics.FromImage(image);
				Form frm=null;
				// With ShowOutput on, a preview form is shown and refreshed after each subtitle,
				// followed by a one-second Delay.
				if (Options.ShowOutput==true)
				{
					frm=new ShowOutput();
					frm.ClientSize=new System.Drawing.Size(Options.subtitleWindow.Width, Options.subtitleWindow.Height);
					frm.Show();
				}

				if (myProgressBar!=null)
				{
					myProgressBar.Minimum=1;
					myProgressBar.Maximum=List.Count;
					myProgressBar.Value=myProgressBar.Minimum;
				}

				for (int i=0; i<GetNoOfSubtitles(); i++)
				{
					Application.DoEvents();
					Subtitle Sub=GetSubtitle(i);
					if (Sub.Include==true)
					{						
						g.Clear(Options.backgndColor);
						int MaxLines=Options.maxLinesPerSubtitle;
						Rectangle ImageSize;
						// A positioned subtitle uses its own box, with a height of lines times
						// font height plus 10, scaled by lineHeight, and its own line limit.
						if (Sub.x+Sub.y+Sub.lines==0)
							ImageSize=Options.subtitleWindow;
						else
						{
							ImageSize=new Rectangle(Sub.x,Sub.y,Sub.width,(int)((Sub.lines*Options.drawFont.GetHeight()+10)*Options.lineHeight));
							MaxLines=Sub.lines;
							if (image.Width<ImageSize.Width || image.Height<ImageSize.Height)
							{
								g.Dispose();
								image.Dispose();
								image=new Bitmap(ImageSize.Width,ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
								g=System.Drawing.Graphics.FromImage(image);
								g.Clear(Options.backgndColor);
							}
						}
						// Drawing always starts near the image corner; the real position reaches
						// WriteSup separately through ReRect.
						ImageSize.X=1;
						ImageSize.Y=1;						

						GraphicsPath path=Sub.String2Path(Sub.Text, g, ImageSize, MaxLines);

						RectangleF BottomOffset;
						// An opaque background sends the whole box, while a transparent one sends
						// only the bounds of the drawn text path.
						if (Options.backgndTransparency==false)
						{
							if (Sub.x+Sub.y+Sub.lines+Sub.width==0)
								BottomOffset=new RectangleF(1,1,Options.subtitleWindow.Width,(Options.maxLinesPerSubtitle*Options.drawFont.GetHeight()+10)*Options.lineHeight);
							else
								BottomOffset=new RectangleF(1,1,Sub.width,(Sub.lines*Options.drawFont.GetHeight()+10)*Options.lineHeight);
						}
						else
							BottomOffset=path.GetBounds();


						// The outline is drawn first, then a 1.5-pixel antialias stroke, then the
						// fill on top, so the fill covers the inner part of both strokes.
						Pen MyPen=new Pen(Options.outlineColor, Options.outlineWidth);
						MyPen.Alignment=PenAlignment.Outset;
						MyPen.LineJoin=LineJoin.Miter;
						MyPen.MiterLimit=2;
						g.DrawPath(MyPen,path);						
						MyPen.Dispose();
						
						MyPen=new Pen(Options.antialiasColor, 1.5f);
						MyPen.Alignment=PenAlignment.Outset;
						MyPen.LineJoin=LineJoin.Miter;
						MyPen.MiterLimit=2;
						g.DrawPath(MyPen,path);
						MyPen.Dispose();
						g.FillPath(Options.foregndBrush,path);

						if (Options.ShowOutput==true)
						{
							frm.Refresh();
							Delay(new TimeSpan(0,0,1));
						}

						if ((BottomOffset.Height>0 && BottomOffset.Width>0) && BottomOffset.Y>=0 && BottomOffset.X>=0)
						{	
							if (Options.DebugMode)
							{
								string FileString=Path.GetDirectoryName(Options.OutputSUPFile);
								FileString+=Path.DirectorySeparatorChar+"subtitle"+(i+1).ToString("000")+".png";
								image.Save(FileString, System.Drawing.Imaging.ImageFormat.Png);
							}
							// The same end-time rule as in the other branch keeps the written
							// subtitles from overlapping.
							StartTime=GetStartTime(i);
							if (StartTime<=EndTime)
								StartTime=EndTime+1;
							EndTime=StartTime+GetDuration(i);
							// Unpositioned subtitles are placed in the whole subtitle window, and
							// positioned ones in their own box recomputed from x, y, width and
							// lines.
							if (Sub.x+Sub.y+Sub.lines+Sub.width==0)
								MySUP.WriteSup(Suptitle, image, StartTime, Subs.GetDuration(i),Options.subtitleWindow,BottomOffset);
							else
							{
								Rectangle ReRect=new Rectangle(Sub.x,Sub.y,Sub.width,(int)((Sub.lines*Options.drawFont.GetHeight()+10)*Options.lineHeight));
								MySUP.WriteSup(Suptitle, image, StartTime, Subs.GetDuration(i),ReRect,BottomOffset);
								
							}
						}
						path.Dispose();

					}
					if (myProgressBar!=null)
						myProgressBar.Increment(1);
				}
				Suptitle.Flush();
				Suptitle.Close();
				g.Dispose();
				image.Dispose();
				if (Options.ShowOutput==true)
					frm.Close();
				
				return true;
			}
		}

		/// <summary>
		/// Moves every start and end by the same offset without checking order or going below
		/// midnight.
		/// </summary>
		public void ShiftTime(TimeSpan offset)
		{
			for (int i=0; i<List.Count; i++)
			{
				Subtitle Sub=(Subtitle)List[i];
				Sub.StartTime=Sub.StartTime.Add(offset);
				Sub.EndTime=Sub.EndTime.Add(offset);
			}
		}

		/// <summary>
		/// For indices From up to but not including To, each time t in milliseconds becomes
		/// t*Speed+SpeedOffset; e.g. a start at 10000 with Speed 1.1 and offset 500 becomes 11500.
		/// </summary>
		public void AdjustTime(int From, int To, float Speed, float SpeedOffset)
		{
			float TotalTime;
			float NewTotalTime;
			TimeSpan TimeToAdd;
			for (int i=From; i<To; i++)
			{
				Subtitle Sub=(Subtitle)List[i];
				TotalTime=GetStartTime(i);
				NewTotalTime=(TotalTime*Speed)+SpeedOffset;
				// The difference in milliseconds times 10000 gives ticks, so 1500 ms is 15,000,000
				// ticks.
				TimeToAdd=new TimeSpan((long)((NewTotalTime-TotalTime)*10000));
				Sub.StartTime=Sub.StartTime.Add(TimeToAdd);
				TotalTime=GetEndTime(i);
				NewTotalTime=TotalTime*Speed+SpeedOffset;
				TimeToAdd=new TimeSpan((long)((NewTotalTime-TotalTime)*10000));
				Sub.EndTime=Sub.EndTime.Add(TimeToAdd);
			}
		}

		/// <summary>
		/// Busy-waits on the clock without handling window messages, so the UI thread stays blocked
		/// and a CPU core stays busy for the whole delay.
		/// </summary>
		public void Delay(TimeSpan delay) 
		{
			DateTime start= DateTime.Now;
			while (DateTime.Now < start.Add(delay)); 
		}
	}
}
