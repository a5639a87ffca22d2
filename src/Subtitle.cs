using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text;

namespace SubtitleCreator
{
	// This class is used for showing a subtitle in the GUI. It mainly converts the RichTextBox strings to
	// graphical paths, including the outline and the autoline break functions.

	public class Subtitle
	{
     
        public DateTime   StartTime;
        public DateTime   EndTime;
        public int        x;
        public int        y;
        public int        width;
        public int        lines;
        public string     Text = "";
        public bool       Include;

        private int i;

        private int colorIndex;
        private int difference;
        private int currentDifference;
		
        public enum RenderStyle 
        {
            FullAntiAlias = 0x01,
            ActualOutput  = 0x02
        }

		private const int HA_LEFT    = 1;
		private const int HA_RIGHT   = 2;
		private const int HA_CENTER  = 0;

		private unsafe bool ComparePixel(byte* bitmapData, Color color)
		{
			return (*bitmapData == color.B && *(bitmapData+1) == color.G && 
				    *(bitmapData+2) == color.R && *(bitmapData+3) == color.A);
		}

		private unsafe void SetPixel(byte* bitmapData, Color color)
		{
			*bitmapData     = color.B;
			*(bitmapData+1) = color.G;
			*(bitmapData+2) = color.R;
			*(bitmapData+3) = color.A;
		}

		public GraphicsPath VerticalString2Path(string orgString, Graphics g, Rectangle subWindow, int lines)
		{
			Settings settings = Settings.Instance;

			// Narrows the window by the outline width on each side so the outline stays inside.
			subWindow.X     += (int) settings.outlineWidth;
			subWindow.Width -= (int)(2*settings.outlineWidth);

			StringFormat fmt = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical);
			GraphicsPath path = new GraphicsPath();

			int fontstyle = (int) settings.drawFont.Style;

			// Only a leading tag sets the style, and it replaces the base style rather than adding
			// to it.
			if (orgString.StartsWith("<i>")) fontstyle = (int) FontStyle.Italic;
			if (orgString.StartsWith("<b>")) fontstyle = (int) FontStyle.Bold;

			path.AddString(RemoveFormatting(orgString), settings.drawFont.FontFamily, fontstyle, 
				settings.drawFont.Size, subWindow, fmt);
			return path;
		}

		public GraphicsPath String2Path(string orgString, Graphics g, Rectangle subWindow, int lines)
		{
			Settings settings = Settings.Instance;

			if(settings.IsVerticalFont)
				return VerticalString2Path(orgString, g, subWindow, lines);

			GraphicsPath outputPath  = new GraphicsPath(FillMode.Winding);
			GraphicsPath currentPath = new GraphicsPath();
			
			char[] separators        = {'<','>'};

			PointF orgPoint     = new Point(subWindow.X, subWindow.Y);
			PointF currentPoint = orgPoint;

			RectangleF pBounds;

			int lineSum  = 0;
			int halign   =  HA_CENTER;   // 0=CENTER; 1=LEFT; 2=RIGHT;
			int override_halign = HA_CENTER;

			Font drawing = (Font)settings.drawFont.Clone(); 
			Font previousFont = null;

			int drawingStyleI;
			int previousStyle = 0;

			StringFormat drawingFormat = StringFormat.GenericTypographic;

			drawingFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			drawingFormat.Alignment    = StringAlignment.Near;
			drawingFormat.FormatFlags |= StringFormatFlags.NoWrap;

			Matrix transform = new Matrix();

			string[]    line2Par = orgString.Split('|');
	
			if(settings.IsWrap) 
			{
				// Only rewraps when there is a single line or more lines than allowed; more lines
				// are first joined into one paragraph.
				if (line2Par.Length == 1 || line2Par.Length > lines) 
				{
					if (line2Par.Length > lines) 
					{   // ceate one big parapgraph
						orgString = orgString.Replace("|", " ");
					}

					float width = 0;
					bool outsideTag = true;
					int textLength = 0;
					if(orgString.IndexOfAny("<".ToCharArray(), 0, orgString.Length) != -1) 
					{ 
						// Tags is found 
						string plainString = RemoveFormatting(orgString);
						width = MeasureDisplayStringWidth(g, plainString, settings.drawFont, drawingFormat);
						textLength = plainString.Length;
					}
					else
					{
						width = MeasureDisplayStringWidth(g, orgString, settings.drawFont, drawingFormat);   
						textLength = orgString.Length;
					}
					// Average character width from the unformatted text; an empty string gives 0/0
					// here.
					float charWidth = (width / textLength);

					if(width > settings.subtitleWindow.Width || line2Par.Length > lines)
					{
						int parts;
						if (line2Par.Length > lines)
							parts = lines;
						else
							parts = (int) Math.Min(lines,
								Math.Ceiling((textLength*charWidth/settings.subtitleWindow.Width)));

						for(int j=1; j<parts; j++) 
						{ // walk through the string and look after the best break point.
							// Target break at the j-th equal share of visible characters, mapped
							// back to an index in the tagged string.
							int k = EquivalentPositionInFormattedLine(orgString, j*textLength/parts);
							int i = 0;  outsideTag = true;

							// Searches back for the last space outside a tag; an opening '<' also
							// counts as a candidate, which the forward search moves to that tag's end.
							for(int x=0; x < k; x++) 
							{
								if(orgString[x] == '<') { outsideTag = false; i = x; }
								else if(orgString[x] == '>') outsideTag = true;
								else if(outsideTag && orgString[x] == ' ') i = x;
							}
							int p = i;
							// From a tag's '<' the forward search starts inside that tag.
							outsideTag = orgString[i] != '<';

							// Then searches forward the same distance, up to the end of the text,
							// for a space or tag end outside a tag; the nearer of the two is used.
							for(int x=i+1; x < k+(k-i) && x < orgString.Length; x++) 
							{
								if(orgString[x] == '<') 
									outsideTag = false;
								else if(orgString[x] == '>') 
								{
									outsideTag = true; 
									i = x;
								}
								else if(outsideTag && orgString[x] == ' ') 
								{ 
									i = x; 
									break; 
								}
							}

							if(k-p < i-k) i = p;         // use the back one if it was closer to the optimal.

							// With no space or tag end found (i still 0), the text is not broken
							// here, so no character is lost.
							if(orgString[i] != ' ' && orgString[i] != '<' && orgString[i] != '>') continue;

							// The chosen character is replaced by '|'; a tag end picked as break
							// point still closes its tag at the end of the line.
							orgString = orgString.Remove(i, 1);
							orgString = orgString.Insert(i, "|");
						}

						line2Par = orgString.Split('|');
					}
				}
			}

			drawingStyleI = (int)settings.drawFont.Style;

			/*..Go through all lines..*/
			for(int i=0; i<line2Par.Length; i++) 
			{
				string line = line2Par[i];

				if (line.IndexOf("<s", 0, line.Length) >= 0) 
					line = translateChar(line);
				// Prefixing every tag with a backslash lets the split on '<' and '>' tell tag
				// pieces (starting with '\') from text pieces, so text between tags keeps its own
				// piece.
				line = line.Replace("<", @"<\");

				// At most 100 pieces are produced; anything past that stays joined in the last
				// piece.
				string[] enumStringCommandSep = line.Split(separators, 100);
				if (enumStringCommandSep.Length > 1) 
				{ // String contained command characters
					for (int k=0; k < enumStringCommandSep.Length; k ++) 
					{
						string s = enumStringCommandSep[k];

						if (s.Length > 0) 
						{
							// A tag piece needs at least two characters, and a closing tag at
							// least three, or indexing s[1] or s[2] throws.
							if (s[0] == '\\') 
								switch(s[1]) 
								{
									// Opening tags flip the style relative to the current font, so
									// "<i>" on an already italic font turns italic off.
									case 'i' :
										if (drawing.Italic)
											drawingStyleI &= ~((int)FontStyle.Italic);
										else
											drawingStyleI |= ( (int)FontStyle.Italic );
										break;
									case 'b' :
										if (drawing.Bold)
											drawingStyleI &= ~((int)FontStyle.Bold);
										else
											drawingStyleI |= ( (int)FontStyle.Bold );
										break;
									case 'a' :
									{
										char[] c = {' ', '/'};
										if (s.ToLower().TrimEnd(c).EndsWith("left")) 
											halign = HA_LEFT;
										else if (s.ToLower().TrimEnd(c).EndsWith("right"))
											halign = HA_RIGHT;
										else
											halign = HA_CENTER;
										// The first non-centre alignment tag sets the whole-block
										// alignment; a second tag, or a centre tag, clears it back
										// to centre.
										if (halign != HA_CENTER && override_halign == HA_CENTER)
											override_halign = halign;
										else
											override_halign = HA_CENTER;
										break;
									}
									// A font tag is split on single quotes, so name, style and
									// size must sit in quoted fields 1, 3 and 5; if parsing fails
									// the previous font is kept.
									case 'f' :
									{ 
										previousFont      = (Font)drawing.Clone(); 
										previousStyle = drawingStyleI;
										drawing.Dispose();
										try 
										{
											string[] fields = s.Split(new char[] {'\''}, 7);
											drawing = new Font(fields[1], float.Parse(fields[5]));
							
											// Any style word other than "regular" or "italic"
											// gives bold (1); italic is 2.
											if (fields[3].ToLower().Equals("regular"))
												drawingStyleI = (int)FontStyle.Regular;
											else if (fields[3].ToLower().Equals("italic"))
												drawingStyleI = (int)FontStyle.Italic;
											else
												drawingStyleI = (int)FontStyle.Bold;
										} 
										catch 
										{
											drawing = (Font)previousFont.Clone();
										}
										break;
									}
									// Size tags step from the current font, e.g. a 20pt font
									// becomes 18 for 's', 22 for 'l' and 24 for 'L'. Only one
									// previous font is kept, so nested size or font tags restore
									// just one level.
									case 's' :
									{
										previousFont      = (Font)drawing.Clone();
										previousStyle = drawingStyleI;
										drawing.Dispose();
										drawing = new Font(previousFont.FontFamily, previousFont.Size - 2);
										break;
									}
									case 'l' :
									{
										previousFont  = (Font)drawing.Clone();
										previousStyle = drawingStyleI;
										drawing.Dispose();
										drawing = new Font(previousFont.FontFamily, previousFont.Size + 2);
										break;
									}
									case 'L' :
									{
										previousFont  = (Font)drawing.Clone();
										previousStyle = drawingStyleI;
										drawing.Dispose();
										drawing = new Font(previousFont.FontFamily, previousFont.Size + 4);
										break;
									}
									case 'u' :
										if (drawing.Underline)
											drawingStyleI &= ~((int)FontStyle.Underline);
										else
											drawingStyleI |= ((int)FontStyle.Underline);
										break;

									// Closing tags mirror the opening ones: they restore the
									// font's own style bit rather than simply clearing it.
									case '/' :
										switch(s[2]) 
										{
											case 'i' :
												if (drawing.Italic)
													drawingStyleI |= ( (int)FontStyle.Italic);
												else
													drawingStyleI &= ~((int)FontStyle.Italic);
												break;
											case 'b' :
												if (drawing.Bold)
													drawingStyleI |=   (int)FontStyle.Bold;
												else
													drawingStyleI &= ~((int)FontStyle.Bold);
												break;
											case 'u' :
												if (drawing.Underline)
													drawingStyleI |= (int)FontStyle.Underline;
												else
													drawingStyleI &= ~((int)FontStyle.Underline);
												break;
											case 'l' :
											case 'L' :
											case 'f' :
											case 's' :
												if (previousFont != null) 
												{
													try 
													{
														Font closed = drawing;
														drawing           = (Font) previousFont.Clone();
														closed.Dispose();
														drawingStyleI = previousStyle;
														previousFont.Dispose();
													} 
													catch{}
												}
												break;
								
										}
										break;
								}
							else 
							{
								currentPath.AddString(enumStringCommandSep[k], drawing.FontFamily, drawingStyleI, 
									drawing.GetHeight()/(float)1.15, currentPoint, drawingFormat);

								Font temporaryFont = new Font(drawing.FontFamily, drawing.Size, (FontStyle)drawingStyleI);
								
								currentPoint.X += MeasureDisplayStringWidth(g, enumStringCommandSep[k], temporaryFont, drawingFormat);
								temporaryFont.Dispose();
							}
						}
					}
				}
				else 
				{
					currentPath.AddString(line, drawing.FontFamily, drawingStyleI, 
						drawing.GetHeight()/(float)1.15, currentPoint, drawingFormat);
				}

				pBounds = currentPath.GetBounds();

				// Per-line alignment uses the line's width only; halign resets to centre for each
				// line.
				if (halign == HA_CENTER) 
				{
					transform.Translate(((subWindow.Width - pBounds.Width) / 2), 0);
					currentPath.Transform(transform);
				} 
				else 
					if (halign == HA_RIGHT) 
				{
					transform.Translate( subWindow.Width-pBounds.Width, 0);
					currentPath.Transform(transform);
				}

				// Lines without visible glyphs are left out, but they still advance the vertical
				// position.
				if(pBounds.Height != 0) 
					outputPath.AddPath(currentPath, false);

				lineSum++;
				halign = HA_CENTER;

				transform.Reset();
				currentPath.Reset();

				currentPoint.X = orgPoint.X;
				// Line spacing follows the font active at the end of this line times the
				// configured line height.
				currentPoint.Y += drawing.GetHeight() * settings.lineHeight;
			}

			// A reference string with tall capitals and descenders is laid out once per line so
			// vertical placement depends on the line count, not on which letters the text holds.
			GraphicsPath pathLower = new GraphicsPath();

			PointF orgLowerPoint = orgPoint;
			for(int j=0; j<lineSum; j++) 
			{
				// This adds a lower case alphabet to find the highest point for the alignment
				// Surely the ugliest solution, but didn't find any better one
				pathLower.AddString("ÎAHKLMþçgjpqy", drawing.FontFamily, (int)FontStyle.Regular, drawing.GetHeight()/(float)1.15, 
					orgLowerPoint, drawingFormat);

				orgLowerPoint.Y += settings.drawFont.GetHeight() * settings.lineHeight;
			}

			if(settings.StretchInX != 1.0f || settings.StretchInY != 1.0f) 
			{
				transform.Scale(settings.StretchInX, settings.StretchInY);
				outputPath.Transform(transform);
				pathLower.Transform(transform);
				transform.Reset();
			}
			
			pBounds = outputPath.GetBounds();
			// Extra 4 px of height margin; only pBounds width is later used.
			pBounds.Height+= 4;
			
			RectangleF bBounds = pathLower.GetBounds();
			if(pBounds.Width > subWindow.Width ||  bBounds.Height > subWindow.Height) 
			{
				transform.Reset();

				// Uniform scaling by the smaller factor keeps the aspect ratio, with 4 px and 10
				// px margins.
				float scaleX = subWindow.Width / (pBounds.Width + 4);
				float scaleY = subWindow.Height / (bBounds.Height + 10);

				if(scaleX < scaleY) 
					transform.Scale(scaleX, scaleX); 
				else
					transform.Scale(scaleY, scaleY);

				outputPath.Transform(transform);
				pathLower.Transform(transform);
				transform.Reset();
			}

			pBounds = outputPath.GetBounds();
			bBounds = pathLower.GetBounds();

			float dx = 0;

			if (override_halign == HA_CENTER)
				dx = (subWindow.Width - pBounds.Width) / 2 - pBounds.X + orgPoint.X;
			else if (override_halign == HA_LEFT)
				dx = -pBounds.X + orgPoint.X;
			else
				dx = subWindow.Width - pBounds.Width - pBounds.X + orgPoint.X;

			// VerticalAlignment 3 places the block at the bottom, 2 in the middle, anything else
			// at the top with small fixed offsets.
			if (settings.VerticalAlignment == 3) 
				transform.Translate(dx, ((subWindow.Height-bBounds.Height))-bBounds.Y + orgPoint.Y - 7);
			else if (settings.VerticalAlignment == 2) 
				transform.Translate(dx, ((subWindow.Height-bBounds.Height)/2)-bBounds.Y + orgPoint.Y);
			else
				transform.Translate(dx, -bBounds.Y + orgPoint.Y + 5);

			outputPath.Transform(transform);


			drawingFormat.Dispose();
			drawing.Dispose();

			return outputPath;
		}


		// Draws the subtitle in its window (its own x, y, width and lines when set, else the
		// settings' window) with outline, antialias and text as ProcessSubtitles does. bottomOffset
		// gets that window on the video frame. The returned picture holds its content from (1,1),
		// and newBottomOffset is where that content stands on the video frame (empty when nothing
		// is drawn): the whole window with an opaque background, else the drawn pixels only.
		// ActualOutput is what goes into the SUP: softened against interlace flicker, then every
		// pixel set to the nearest of the four subtitle colours. FullAntiAlias is the smooth
		// picture for the preview, on a transparent background when the background is transparent.
		public unsafe Bitmap Render(RenderStyle style, ref Rectangle bottomOffset, ref Rectangle newBottomOffset)
		{
			Settings settings = Settings.Instance;
			int maxLines = settings.maxLinesPerSubtitle;
			if (x + y + lines == 0)
				bottomOffset = settings.subtitleWindow;
			else
			{
				bottomOffset = new Rectangle(x, y, width, (int)((lines * settings.drawFont.GetHeight() + 10) * settings.lineHeight));
				maxLines = lines;
			}
			Color backgnd = (style == RenderStyle.FullAntiAlias && settings.backgndTransparency) ? Color.Transparent : settings.backgndColor;
			Bitmap image = new Bitmap(bottomOffset.Width + 2, bottomOffset.Height + 2, PixelFormat.Format32bppArgb);
			Graphics g = Graphics.FromImage(image);
			g.Clear(backgnd);
			if (style == RenderStyle.FullAntiAlias)
				g.SmoothingMode = SmoothingMode.AntiAlias;

			GraphicsPath path = String2Path(Text, g, new Rectangle(1, 1, bottomOffset.Width, bottomOffset.Height), maxLines);
			Pen myPen = new Pen(settings.outlineColor, settings.outlineWidth);
			myPen.Alignment = PenAlignment.Outset;
			myPen.LineJoin = LineJoin.Miter;
			myPen.MiterLimit = 2;
			g.DrawPath(myPen, path);
			myPen.Dispose();
			myPen = new Pen(settings.antialiasColor, 1.5f);
			myPen.Alignment = PenAlignment.Outset;
			myPen.LineJoin = LineJoin.Miter;
			myPen.MiterLimit = 2;
			g.DrawPath(myPen, path);
			myPen.Dispose();
			using (SolidBrush brush = new SolidBrush(settings.foregndColor))
				g.FillPath(brush, path);
			g.Dispose();
			path.Dispose();

			int w = image.Width, h = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte* bits = (byte*)data.Scan0;
			int stride = data.Stride;
			if (style == RenderStyle.ActualOutput)
			{
				// Each row is blended 1:2:1 with the rows above and below, so that a line one
				// pixel high does not flicker between the two interlaced fields.
				byte[] org = new byte[stride * h];
				System.Runtime.InteropServices.Marshal.Copy(data.Scan0, org, 0, org.Length);
				for (int row = 1; row < h - 1; row++)
					for (int k = row * stride; k < row * stride + 4 * w; k++)
						bits[k] = (byte)((org[k - stride] + 2 * org[k] + org[k + stride] + 2) >> 2);

				Color[] colors = { settings.backgndColor, settings.foregndColor, settings.outlineColor, settings.antialiasColor };
				for (int row = 0; row < h; row++)
					for (byte* p = bits + row * stride; p < bits + row * stride + 4 * w; p += 4)
					{
						for (colorIndex = 0; colorIndex < 4 && !ComparePixel(p, colors[colorIndex]); colorIndex++) ;
						if (colorIndex == 4)
						{
							difference = int.MaxValue;
							for (int c = 0; c < 4; c++)
							{
								currentDifference = Math.Abs(p[0] - colors[c].B) + Math.Abs(p[1] - colors[c].G) + Math.Abs(p[2] - colors[c].R);
								if (currentDifference < difference)
								{
									difference = currentDifference;
									colorIndex = c;
								}
							}
						}
						SetPixel(p, colors[colorIndex]);
					}
			}

			// With an opaque background the whole window is the content, else the pixels that
			// differ from the background.
			if (!settings.backgndTransparency)
			{
				image.UnlockBits(data);
				newBottomOffset = bottomOffset;
				return image;
			}
			int left = w, top = h, right = -1, bottom = -1;
			for (int row = 0; row < h; row++)
				for (int col = 0; col < w; col++)
				{
					byte* p = bits + row * stride + 4 * col;
					if (backgnd.A == 0 ? p[3] != 0 : !ComparePixel(p, backgnd))
					{
						left = Math.Min(left, col); right = Math.Max(right, col);
						top = Math.Min(top, row); bottom = Math.Max(bottom, row);
					}
				}
			if (right < 0)
			{
				image.UnlockBits(data);
				newBottomOffset = Rectangle.Empty;
				return image;
			}
			Rectangle content = Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
			newBottomOffset = new Rectangle(bottomOffset.X + content.X - 1, bottomOffset.Y + content.Y - 1, content.Width, content.Height);

			// Copies the content to (1,1) of a picture one pixel larger on each side.
			Bitmap output = new Bitmap(content.Width + 2, content.Height + 2, PixelFormat.Format32bppArgb);
			g = Graphics.FromImage(output);
			g.Clear(backgnd);
			g.Dispose();
			BitmapData outData = output.LockBits(new Rectangle(0, 0, output.Width, output.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int row = 0; row < content.Height; row++)
			{
				byte* from = bits + (content.Y + row) * stride + 4 * content.X;
				byte* to = (byte*)outData.Scan0 + (row + 1) * outData.Stride + 4;
				for (int k = 0; k < 4 * content.Width; k++)
					to[k] = from[k];
			}
			output.UnlockBits(outData);
			image.UnlockBits(data);
			image.Dispose();
			return output;
		}

		private string translateChar(string str) 
		{
			Settings settings = Settings.Instance;
			if(settings.SpecialKeys.Count == 0) 
				return str;

			string identifier;

			foreach (string key in settings.SpecialKeys.Keys)
			{
				identifier = string.Format("<s {0}/>", key);

				str = str.Replace(identifier, settings.SpecialKeys[key]);
			}
			return str;
		}

        /// <summary>
        /// Returns the right edge of the measured range inside a fixed 3000x300 box, which includes
        /// trailing spaces by the format flag; an empty string returns 0.
        /// </summary>
        public static float MeasureDisplayStringWidth(Graphics g, string text, Font font, StringFormat format) 
		{
			RectangleF rect = new RectangleF(0f, 0f, 3000f, 300f);
			CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
			Region[] regions = new Region[1];

			format.SetMeasurableCharacterRanges(ranges);

			if (text.Equals("")) 
				return 0.0f;

            regions = g.MeasureCharacterRanges(text, font, rect, format);
			rect = regions[0].GetBounds(g);
			regions[0].Dispose();

            return rect.Right;
        }

		/*..This function gives the position in the formatted string..*/
		private int EquivalentPositionInFormattedLine(string line, int pos) 
		{
			char[] separator = {'<'};

			// Without tags the visible position equals the string position.
			if(line.IndexOfAny(separator) == -1) return pos;       // No formatings i the line..

			int count = 0;
			bool outsideTag = true;

			int i = 0;
			for(;i<line.Length; i++) 
			{
				if(line[i] == '<') outsideTag = false;
				else
					if(line[i] == '>') outsideTag = true;
				else
					if(outsideTag) 
					count++;

				// Returns the index of the pos-th visible character; if it is never reached the
				// string length is returned.
				if(count == pos) return i;
			}

			return i;
		}

		/*..This function check if the character is within a "<...>" sequence..*/
		public bool InsideCommandSequence(string line, int pos) 
		{
			int count = 0;
			for(int i=0; i<Math.Min(line.Length, pos); i++) 
			{
				if(line[i] == '<') count++;
				else
					if(line[i] == '>') count--;
			}

			return (count > 0);
		}


		/*..Remove formatting from the strings..*/
		public string RemoveFormatting(string line) 
		{
			// Line separators become newlines so the plain text keeps its line breaks.
			line = line.Replace("|", System.Environment.NewLine);

			if(line.IndexOf("<") < 0) 
				return line;

			StringBuilder sb = new StringBuilder();
			for(int i=0; i<line.Length; i++) 
			{
				if(line[i] == '<') 
				{
					while(++i < line.Length && line[i] != '>');
				}
				else 
				{
					sb.Append(line[i]);
				}
			}

			return sb.ToString();
		}
	}
}
