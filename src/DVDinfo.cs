/*
 * Reads a DVD IFO file into one shared DVDinfo object: audio and subtitle language lists, per-PGC
 * data with a 16-color palette, and the video size and aspect flags. ReadIFO does all the work,
 * seeking to fixed byte offsets and reading fields in order through one BinaryReader. It uses
 * ReadUInt32 for big-endian words and Short2FullLanguageName to turn two-letter codes into names.
 * The palette of the PGC with the longest playback time, and a background image path, are written
 * into the shared Settings object, which is fetched by the Instance getter. Read errors are shown
 * in a message box rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Collections;

namespace SubtitleCreator
{
	public class DVDinfo
	{
		/// <summary>
		/// Created once when the class is first used and handed out by Instance, so every caller of
		/// Instance shares one set of fields.
		/// </summary>
		private static DVDinfo instance = new DVDinfo();

		/// <summary>
		/// Filled by ReadIFO, one entry per PGC found in the file; it is replaced on each call.
		/// </summary>
		public PGC[] pgc;
		/// <summary>
		/// Index into pgc of the PGC with the greatest PlaybackTime; its palette is the one
		/// GetColorPaletteMovie returns.
		/// </summary>
		public int MoviePGC;
		public string[] audioDesc;
		/// <summary>
		/// Holds SubtitleDescription objects. The capacity of 32 matches the cap ReadIFO puts on
		/// the subtitle count.
		/// </summary>
		public ArrayList SubtitleDescriptions = new ArrayList(32);
		public bool IsPAL = true;
		public bool AutoPS;
		public bool AutoLB;
		public bool Letterboxed = false;
		public int VideoSizeX;
		public int VideoSizeY;
		/// <summary>
		/// Set by ReadIFO to 4:3 (1.3333334) or 16:9 (1.7777778); it stays 1.0 until a file has
		/// been read.
		/// </summary>
		public float DAR=1.0f;
		public bool IsAnamorphic = false;

		private static Settings mySettings;
		/// <summary>
		/// Built on the first language lookup and then reused by every later lookup.
		/// </summary>
		private static Hashtable langNames;

		public static DVDinfo Instance {
			get {
				// ReadIFO writes colors and the background path through mySettings, which is set
				// only here. The object should therefore be reached through Instance before
				// ReadIFO runs.
				if (mySettings == null)
				{
					mySettings = Settings.Instance;
				}
				return instance;
			}
		}

		/// <summary>
		/// The count comes from a single byte, so at most 255 entries are made.
		/// </summary>
		private void CreatePGCs(uint nPGCs)
		{
			this.pgc = new PGC[nPGCs];
		}

		private UInt32 ReadUInt32(BinaryReader br)
		{
			UInt32 value;
			// Assembles the four bytes most significant first (big-endian), unlike
			// BinaryReader.ReadInt32, which is little-endian. For example, bytes 00 00 01 02 give
			// 258.
			value = ((UInt32)br.ReadByte()) << 24 | ((UInt32)br.ReadByte()) << 16 | 
				((UInt32)br.ReadByte()) << 8 | ((UInt32)br.ReadByte());

			return value;
		}

		/// <summary>
		/// Works in two steps: the code is mapped to an index, and the index is mapped to a name by
		/// the switch below. The input is lowercased first, so "EN" becomes "en", then 24, then
		/// "English". Any code not in the table returns an empty string.
		/// </summary>
		private string Short2FullLanguageName(string ShortLanguageName)
		{
			if (langNames==null)
			{
				// The table has 139 codes numbered 0 to 138, and each number matches one case of
				// the switch below. Adding a language means adding both a key here and a case
				// there with the same number.
				Hashtable myCodes = new Hashtable(278,0.5F);
				myCodes.Add("aa",0);
				myCodes.Add("ab",1);
				myCodes.Add("af",2);
				myCodes.Add("am",3);
				myCodes.Add("ar",4);
				myCodes.Add("as",5);
				myCodes.Add("ay",6);
				myCodes.Add("az",7);
				myCodes.Add("ba",8);
				myCodes.Add("be",9);
				myCodes.Add("bg",10);
				myCodes.Add("bh",11);
				myCodes.Add("bi",12);
				myCodes.Add("bn",13);
				myCodes.Add("bo",14);
				myCodes.Add("br",15);
				myCodes.Add("ca",16);
				myCodes.Add("co",17);
				myCodes.Add("cs",18);
				myCodes.Add("cy",19);
				myCodes.Add("da",20);
				myCodes.Add("de",21);
				myCodes.Add("dz",22);
				myCodes.Add("el",23);
				myCodes.Add("en",24);
				myCodes.Add("eo",25);
				myCodes.Add("es",26);
				myCodes.Add("et",27);
				myCodes.Add("eu",28);
				myCodes.Add("fa",29);
				myCodes.Add("fi",30);
				myCodes.Add("fj",31);
				myCodes.Add("fo",32);
				myCodes.Add("fr",33);
				myCodes.Add("fy",34);
				myCodes.Add("ga",35);
				myCodes.Add("gd",36);
				myCodes.Add("gl",37);
				myCodes.Add("gn",38);
				myCodes.Add("gu",39);
				myCodes.Add("ha",40);
				myCodes.Add("he",41);
				myCodes.Add("hi",42);
				myCodes.Add("hr",43);
				myCodes.Add("hu",44);
				myCodes.Add("hy",45);
				myCodes.Add("ia",46);
				myCodes.Add("id",47);
				myCodes.Add("ie",48);
				myCodes.Add("ik",49);
				myCodes.Add("is",50);
				myCodes.Add("it",51);
				myCodes.Add("iu",52);
				myCodes.Add("ja",53);
				myCodes.Add("jw",54);
				myCodes.Add("ka",55);
				myCodes.Add("kk",56);
				myCodes.Add("kl",57);
				myCodes.Add("km",58);
				myCodes.Add("kn",59);
				myCodes.Add("ko",60);
				myCodes.Add("ks",61);
				myCodes.Add("ku",62);
				myCodes.Add("ky",63);
				myCodes.Add("la",64);
				myCodes.Add("ln",65);
				myCodes.Add("lo",66);
				myCodes.Add("lt",67);
				myCodes.Add("lv",68);
				myCodes.Add("mg",69);
				myCodes.Add("mi",70);
				myCodes.Add("mk",71);
				myCodes.Add("ml",72);
				myCodes.Add("mn",73);
				myCodes.Add("mo",74);
				myCodes.Add("mr",75);
				myCodes.Add("ms",76);
				myCodes.Add("mt",77);
				myCodes.Add("my",78);
				myCodes.Add("na",79);
				myCodes.Add("ne",80);
				myCodes.Add("nl",81);
				myCodes.Add("no",82);
				myCodes.Add("oc",83);
				myCodes.Add("om",84);
				myCodes.Add("or",85);
				myCodes.Add("pa",86);
				myCodes.Add("pl",87);
				myCodes.Add("ps",88);
				myCodes.Add("pt",89);
				myCodes.Add("qu",90);
				myCodes.Add("rm",91);
				myCodes.Add("rn",92);
				myCodes.Add("ro",93);
				myCodes.Add("ru",94);
				myCodes.Add("rw",95);
				myCodes.Add("sa",96);
				myCodes.Add("sd",97);
				myCodes.Add("sg",98);
				myCodes.Add("sh",99);
				myCodes.Add("si",100);
				myCodes.Add("sk",101);
				myCodes.Add("sl",102);
				myCodes.Add("sm",103);
				myCodes.Add("sn",104);
				myCodes.Add("so",105);
				myCodes.Add("sq",106);
				myCodes.Add("sr",107);
				myCodes.Add("ss",108);
				myCodes.Add("st",109);
				myCodes.Add("su",110);
				myCodes.Add("sv",111);
				myCodes.Add("sw",112);
				myCodes.Add("ta",113);
				myCodes.Add("te",114);
				myCodes.Add("tg",115);
				myCodes.Add("th",116);
				myCodes.Add("ti",117);
				myCodes.Add("tk",118);
				myCodes.Add("tl",119);
				myCodes.Add("tn",120);
				myCodes.Add("to",121);
				myCodes.Add("tr",122);
				myCodes.Add("ts",123);
				myCodes.Add("tt",124);
				myCodes.Add("tw",125);
				myCodes.Add("ug",126);
				myCodes.Add("uk",127);
				myCodes.Add("ur",128);
				myCodes.Add("uz",129);
				myCodes.Add("vi",130);
				myCodes.Add("vo",131);
				myCodes.Add("wo",132);
				myCodes.Add("xh",133);
				myCodes.Add("yi",134);
				myCodes.Add("yo",135);
				myCodes.Add("za",136);
				myCodes.Add("zh",137);
				myCodes.Add("zu",138);
				langNames = myCodes;
			}

			string retval="";
			string key = ShortLanguageName.ToLower();
			object code = langNames[key];
			// The switch runs only when the key was found. Otherwise retval keeps its empty
			// default.
			if (code != null)
			switch ((int)code)
			{
				case 0:retval="Afar";break;
				case 1:retval="Abkhazian";break;
				case 2:retval="Afrikaans";break;
				case 3:retval="Amharic";break;
				case 4:retval="Arabic";break;
				case 5:retval="Assamese";break;
				case 6:retval="Aymara";break;
				case 7:retval="Azerbaijani";break;
				case 8:retval="Bashkir";break;
				case 9:retval="Byelorussian";break;
				case 10:retval="Bulgarian";break;
				case 11:retval="Bihari";break;
				case 12:retval="Bislama";break;
				case 13:retval="Bengali; Bangla";break;
				case 14:retval="Tibetan";break;
				case 15:retval="Breton";break;
				case 16:retval="Catalan";break;
				case 17:retval="Corsican";break;
				case 18:retval="Czech";break;
				case 19:retval="Welsh";break;
				case 20:retval="Danish";break;
				case 21:retval="German";break;
				case 22:retval="Bhutani";break;
				case 23:retval="Greek";break;
				case 24:retval="English";break;
				case 25:retval="Esperanto";break;
				case 26:retval="Spanish";break;
				case 27:retval="Estonian";break;
				case 28:retval="Basque";break;
				case 29:retval="Persian";break;
				case 30:retval="Finnish";break;
				case 31:retval="Fiji";break;
				case 32:retval="Faroese";break;
				case 33:retval="French";break;
				case 34:retval="Frisian";break;
				case 35:retval="Irish";break;
				case 36:retval="Scots Gaelic";break;
				case 37:retval="Galician";break;
				case 38:retval="Guarani";break;
				case 39:retval="Gujarati";break;
				case 40:retval="Hausa";break;
				case 41:retval="Hebrew (formerly iw)";break;
				case 42:retval="Hindi";break;
				case 43:retval="Croatian";break;
				case 44:retval="Hungarian";break;
				case 45:retval="Armenian";break;
				case 46:retval="Interlingua";break;
				case 47:retval="Indonesian (formerly in)";break;
				case 48:retval="Interlingue";break;
				case 49:retval="Inupiak";break;
				case 50:retval="Icelandic";break;
				case 51:retval="Italian";break;
				case 52:retval="Inuktitut";break;
				case 53:retval="Japanese";break;
				case 54:retval="Javanese";break;
				case 55:retval="Georgian";break;
				case 56:retval="Kazakh";break;
				case 57:retval="Greenlandic";break;
				case 58:retval="Cambodian";break;
				case 59:retval="Kannada";break;
				case 60:retval="Korean";break;
				case 61:retval="Kashmiri";break;
				case 62:retval="Kurdish";break;
				case 63:retval="Kirghiz";break;
				case 64:retval="Latin";break;
				case 65:retval="Lingala";break;
				case 66:retval="Laothian";break;
				case 67:retval="Lithuanian";break;
				case 68:retval="Latvian, Lettish";break;
				case 69:retval="Malagasy";break;
				case 70:retval="Maori";break;
				case 71:retval="Macedonian";break;
				case 72:retval="Malayalam";break;
				case 73:retval="Mongolian";break;
				case 74:retval="Moldavian";break;
				case 75:retval="Marathi";break;
				case 76:retval="Malay";break;
				case 77:retval="Maltese";break;
				case 78:retval="Burmese";break;
				case 79:retval="Nauru";break;
				case 80:retval="Nepali";break;
				case 81:retval="Dutch";break;
				case 82:retval="Norwegian";break;
				case 83:retval="Occitan";break;
				case 84:retval="(Afan) Oromo";break;
				case 85:retval="Oriya";break;
				case 86:retval="Punjabi";break;
				case 87:retval="Polish";break;
				case 88:retval="Pashto, Pushto";break;
				case 89:retval="Portuguese";break;
				case 90:retval="Quechua";break;
				case 91:retval="Rhaeto-Romance";break;
				case 92:retval="Kirundi";break;
				case 93:retval="Romanian";break;
				case 94:retval="Russian";break;
				case 95:retval="Kinyarwanda";break;
				case 96:retval="Sanskrit";break;
				case 97:retval="Sindhi";break;
				case 98:retval="Sangho";break;
				case 99:retval="Serbo-Croatian";break;
				case 100:retval="Sinhalese";break;
				case 101:retval="Slovak";break;
				case 102:retval="Slovenian";break;
				case 103:retval="Samoan";break;
				case 104:retval="Shona";break;
				case 105:retval="Somali";break;
				case 106:retval="Albanian";break;
				case 107:retval="Serbian";break;
				case 108:retval="Siswati";break;
				case 109:retval="Sesotho";break;
				case 110:retval="Sundanese";break;
				case 111:retval="Swedish";break;
				case 112:retval="Swahili";break;
				case 113:retval="Tamil";break;
				case 114:retval="Telugu";break;
				case 115:retval="Tajik";break;
				case 116:retval="Thai";break;
				case 117:retval="Tigrinya";break;
				case 118:retval="Turkmen";break;
				case 119:retval="Tagalog";break;
				case 120:retval="Setswana";break;
				case 121:retval="Tonga";break;
				case 122:retval="Turkish";break;
				case 123:retval="Tsonga";break;
				case 124:retval="Tatar";break;
				case 125:retval="Twi";break;
				case 126:retval="Uighur";break;
				case 127:retval="Ukrainian";break;
				case 128:retval="Urdu";break;
				case 129:retval="Uzbek";break;
				case 130:retval="Vietnamese";break;
				case 131:retval="Volapuk";break;
				case 132:retval="Wolof";break;
				case 133:retval="Xhosa";break;
				case 134:retval="Yiddish (formerly ji)";break;
				case 135:retval="Yoruba";break;
				case 136:retval="Zhuang";break;
				case 137:retval="Chinese";break;
				case 138:retval="Zulu";break;
			}
			return retval;
		}

		/// <summary>
		/// Fields are read strictly in file order after each seek, so moving or dropping a read
		/// shifts every later field. The work goes in this order: audio languages, subtitle
		/// entries, subtitle presence flags, the PGC table and palettes, the movie PGC choice, then
		/// the video attributes.
		/// </summary>
		public void ReadIFO(string Filename)
		{
			string ShortLanguageCode;
			byte[] bytes = new byte[2];
			byte nbAudioStreams = 0;

			// Cleared first so entries from a previous file are not mixed in. If reading fails
			// partway, the list keeps whatever was added before the error.
			SubtitleDescriptions.Clear();

			FileStream fs = null;
			try
			{
				fs = new FileStream(Filename, FileMode.Open, FileAccess.Read);

				BinaryReader br = new BinaryReader(fs);
				Stream sReader = br.BaseStream;

				sReader.Seek(515, SeekOrigin.Begin);
				nbAudioStreams = br.ReadByte();
				// The audio count is capped at 8 and the subtitle count below at 32, which sizes
				// the arrays and loops. Each audio entry is 8 bytes: 2 language bytes plus a skip
				// of 6 in the loop.
				if (nbAudioStreams>8)
				{
					nbAudioStreams=8;
				}
				audioDesc = new string[nbAudioStreams];

				// Skips two bytes after the count byte, so the first audio entry starts at offset
				// 518.
				sReader.Seek(2, SeekOrigin.Current);
				for (int i=0;i<nbAudioStreams;i++)
				{
					br.Read(bytes, 0, 2);
					// The two bytes are taken as characters, so the bytes 'e' and 'n' give "en".
					ShortLanguageCode = string.Format("{0}{1}",(char)bytes[0],(char)bytes[1]);
					// Gives strings such as "en - English". An unknown code leaves only the code
					// and the separator.
					audioDesc[i]= ShortLanguageCode + " - " + Short2FullLanguageName(ShortLanguageCode);
					sReader.Seek(6, SeekOrigin.Current);
				}

				sReader.Seek(597, SeekOrigin.Begin);
				byte nbSubpictureStreams = br.ReadByte();
				if (nbSubpictureStreams>32)
				{
					nbSubpictureStreams = 32;
				}

				sReader.Seek(600, SeekOrigin.Begin);
				// Each subtitle entry is 6 bytes: 2 language bytes, 1 skipped byte, 1 extension
				// byte and a 2-byte skip. So entry k starts at offset 600 + 6k.
				for (int i=0;i<nbSubpictureStreams;i++)
				{
					SubtitleDescription mySubtitleDescription = new SubtitleDescription();

					br.Read(bytes, 0, 2);
					mySubtitleDescription.ShortLanguageCode = string.Format("{0}{1}",(char)bytes[0],(char)bytes[1]);
					sReader.Seek(1, SeekOrigin.Current);

					bytes[0] = br.ReadByte();
					// Codes not listed here, such as 4 or 8, leave Desc untouched.
					switch (bytes[0])
					{
						case 1:
							mySubtitleDescription.Desc = "(caption/normal size char)";
							break;
						case 2:
							mySubtitleDescription.Desc = "(caption/large size char)";
							break;
						case 3:
							mySubtitleDescription.Desc = "(caption for children)";
							break;
						case 5:
							mySubtitleDescription.Desc = "(closed caption/normal size char)";
							break;
						case 6:
							mySubtitleDescription.Desc = "(closed caption/large size char)";
							break;
						case 7:
							mySubtitleDescription.Desc = "(closed caption for children)";
							break;
						case 9:
							mySubtitleDescription.Desc = "(forced caption)";
							break;
						case 13:
							mySubtitleDescription.Desc = "(director comments/normal size char)";
							break;
						case 14:
							mySubtitleDescription.Desc = "(director comments/large size char)";
							break;
						case 15:
							mySubtitleDescription.Desc = "(director comments for children)";
							break;
						default:
							break;
					}
					mySubtitleDescription.IsPresent = false;
					// An extension of 0 is stored as 1. Desc has already been chosen from the raw
					// byte, so it is left unset for 0.
					if( bytes[0] == 0)
					{
						bytes[0] = 1;
					}
					mySubtitleDescription.LanguageExtension=bytes[0];
					mySubtitleDescription.Language = Short2FullLanguageName(mySubtitleDescription.ShortLanguageCode);
					SubtitleDescriptions.Add(mySubtitleDescription);
					sReader.Seek(2, SeekOrigin.Current);
				}

				sReader.Seek(28, SeekOrigin.Begin);
				// Reads one 4-byte little-endian value per subtitle entry, starting at offset 28;
				// a non-zero value marks that entry present. The PGC loop below can also mark
				// entries present.
				for (int i = 0; i < SubtitleDescriptions.Count; i++)
				{
					if (br.ReadInt32()!=0)
					{
						((SubtitleDescription)SubtitleDescriptions[i]).IsPresent = true;
					}
				}

				sReader.Seek(204, SeekOrigin.Begin);
				UInt32 pgciTTpos = ReadUInt32(br);
				// The word read at offset 204 counts 2048-byte blocks. The table base is that many
				// blocks into the file, and its second byte is the PGC count. For example, a word
				// of 3 gives base 6144 and a count read at 6145.
				sReader.Seek(2048 * pgciTTpos + 1, SeekOrigin.Begin);
				long pgciTTbase = sReader.Position - 1;
				byte nPGCs = br.ReadByte();
				CreatePGCs(nPGCs);
				for (int i = 0; i < nPGCs; i++)
				{
					// Table entries are 8 bytes each starting at base + 12, so PGC 1's entry is at
					// base + 20. Each entry's first word is an offset from the base, and that
					// PGC's fields start 2 bytes past it.
					sReader.Seek(pgciTTbase + 12  + i*8, SeekOrigin.Begin);
					pgciTTpos = ReadUInt32(br);
					sReader.Seek(pgciTTbase + pgciTTpos + 2, SeekOrigin.Begin);

					pgc[i].Programs = br.ReadByte();
					pgc[i].Cells = br.ReadByte();
					pgc[i].PlaybackTime = ReadUInt32(br);
					pgc[i].ProhibitedUserOperations = ReadUInt32(br);
					// Eight 2-byte audio status words follow the playback and operation words,
					// then 32 big-endian 4-byte subpicture words. These sizes fix where the
					// navigation fields and palette start.
					pgc[i].AudioStreamStatus = new short[8];
					for (int j=0;j<8;j++)
					{
						pgc[i].AudioStreamStatus[j]=br.ReadInt16();
					}
					pgc[i].SubpictureStreamStatus = new uint[32];
					for (int j=0;j<32;j++)
					{
						pgc[i].SubpictureStreamStatus[j]=ReadUInt32(br);
						//Check if Subtitle is present
						// Check if subtitles are listed under subpicture status array
						if (pgc[i].SubpictureStreamStatus[j]>0)
						{
							// It is! 

							try
							{
								//Store and use the stated filename (we do not know if these are
								// correct but this will be shown to the user, who may or may not not know)
								// when he or she tries to do the conversion.
								SubtitleDescription mySubtitleDescription=(SubtitleDescription)SubtitleDescriptions[j];
						
								byte SubtitleStream = 32;
								// The status word is checked byte by byte from bits 16-23 down to
								// bits 0-7, then bits 24-28 (the 4:3 stream), and the first
								// non-zero field picks the stream number. If all are zero, the
								// name stays at stream 0x20.
								byte streamNumber = (byte)((pgc[i].SubpictureStreamStatus[j] & 0xFF0000) >> 16);
								if (streamNumber > 0)
								{
									// For example, status 0x00030000 gives stream number 3, so the
									// stream is 0x23 and the file name is "Subpictures_23.sup".
									SubtitleStream += streamNumber;
								}
								else
								{
									streamNumber = (byte)((pgc[i].SubpictureStreamStatus[j] & 0xFF00) >> 8);
									if (streamNumber > 0)
									{
										SubtitleStream += streamNumber;
									}
									else
									{
										streamNumber = (byte)(pgc[i].SubpictureStreamStatus[j] & 0xFF);
										if (streamNumber == 0)
										{
											streamNumber = (byte)((pgc[i].SubpictureStreamStatus[j] & 0x1F000000) >> 24);
										}
										if (streamNumber > 0)
										{
											SubtitleStream += streamNumber;
										}
									}
								}
								// ToString("X") writes the stream number in hex without leading
								// zeros.
								mySubtitleDescription.Filename = @"Subpictures_" + SubtitleStream.ToString("X") + @".sup";
								mySubtitleDescription.IsPresent = true;
							}
							catch
							{
							}
						}
					}
					pgc[i].nextPGCnumber = br.ReadInt16();
					pgc[i].prevPGCnumber = br.ReadInt16();
					pgc[i].GoUpPGCnumber = br.ReadInt16();
					pgc[i].PGCPlaybackMode = br.ReadByte();
					pgc[i].StillTimeInSeconds = br.ReadByte();
					pgc[i].Colors = new System.Drawing.Color[16];
					// Each of the 16 palette entries takes 4 bytes. The last three are Y, Cr and
					// Cb.
					for (int j=0;j<16;j++)
					{
						//First byte needs to be ignored.
						br.ReadByte();
						int y = (br.ReadByte() - 0x10);
						int cr = (br.ReadByte() - 0x80);
						int cb = (br.ReadByte() - 0x80);
						// Converts the Y, Cr and Cb bytes to RGB and clamps each channel to 0-255.
						// For example, Y = 0xEB with Cr = Cb = 0x80 gives y = 219 and cr = cb = 0.
						// Each channel is then 1.174 × 219 ≈ 257, clamped to 255, which is white.
						pgc[i].Colors[j]=Color.FromArgb((int)Math.Min(Math.Max(Math.Round(1.174f*y+1.5958f*cr+0.0153f*cb),0),255),(int) Math.Min(Math.Max(Math.Round(1.174f*y-0.8135f*cr-0.3744f*cb),0),255),(int) Math.Min(Math.Max(Math.Round(1.174f*y-0.0013f*cr+2.0349f*cb),0),255));
					}
				}
				MoviePGC=0;
				
				// Is this the longest PGC on the DVD? If yes, store this value
				// as MoviePGC is, we will later use only the colors from this
				// PGC.
				for (int i=1; i<nPGCs;i++)
				{
					// The test is strictly greater, so on a tie the lower PGC index is kept.
					// PlaybackTime is compared as a raw 32-bit value.
					if (pgc[i].PlaybackTime>pgc[MoviePGC].PlaybackTime)
					{
						MoviePGC = i;
					}
				}

				for (int i = 0; i < 16; i++)
				{
					// Copies the chosen palette into the shared settings, so later code that reads
					// mySettings.Colors sees this DVD's colors.
					mySettings.Colors[i]=pgc[MoviePGC].Colors[i];
				}

				// The video attribute byte at 512: bits 4-5 choose the height and bits 2-3 the
				// aspect; any non-zero value counts as 576 or 16:9.
				sReader.Seek(512, SeekOrigin.Begin);
				byte videoAttributes = br.ReadByte();
				if (((videoAttributes & 0x30) >> 4)==0)
				{
					VideoSizeY = 480;
				}
				else
				{
					VideoSizeY = 576;
				}
				if (((videoAttributes & 0x0C) >> 2)==0)
				{
					this.DAR = 1.3333334f;
				}
				else
				{
					this.DAR = 1.7777778f;
				}

				AutoPS = true;
				AutoLB = true;
				// Bit 0 set turns AutoPS off and bit 1 set turns AutoLB off; both default to true.
				if ((videoAttributes & 0x1)>0)
				{
					AutoPS = false;
				}
				if ((videoAttributes & 0x2)>0)
				{
					AutoLB = false;
				}
				
				// The next byte (513) gives the letterbox flag in bit 2, anamorphic in bit 1
				// (clear means true) and width in bits 3-4. Width code 3 halves the height, for
				// example 576 to 288.
				videoAttributes = br.ReadByte();
				// Starts true and is turned off only when the bit is set, so a clear bit means
				// letterboxed.
				Letterboxed = true;
				if ((videoAttributes & 0x4)>0)
				{
					Letterboxed = false;
				}
				if (((videoAttributes & 0x2) >> 1)==0)
				{
					IsAnamorphic = true;
				}
				else
				{
					IsAnamorphic = false;
				}
				// Codes 2 and 3 both give a width of 352; only code 3 also changes the height.
				switch((videoAttributes & 0x18) >> 3)
				{
					case 0:this.VideoSizeX = 720;
						break;
					case 1:this.VideoSizeX = 704;
						break;
					case 2:this.VideoSizeX = 352;
						break;
					case 3:this.VideoSizeX = 352;
						this.VideoSizeY = this.VideoSizeY / 2;
						break;
				}
				
				// SetNTSC and SetPAL overwrite VideoSizeX and VideoSizeY with full frame sizes, so
				// the width and halved height found above never survive this method; a halved
				// NTSC height (240) is still NTSC.
				if (this.VideoSizeY==480 || this.VideoSizeY==240)
				{
					SetNTSC();
					// The background image is looked up in a Data folder next to the running
					// executable, with one file for NTSC and one for PAL.
					mySettings.backgndFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data", "NTSC720x480.JPG");
					this.IsPAL=false;

				}
				else
				{
					SetPAL();
					mySettings.backgndFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data", "Pal720x576.JPG");
					this.IsPAL=true;
				}
			}
			catch
			{
				// Any exception from the reads or seeks lands here. Fields already assigned before
				// the error keep their new values, and pgc may hold a partly filled table.
				MessageBox.Show("Error reading IFO file: " + Filename, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// The file is closed whether or not it could be read, so it is not left locked.
				if (fs != null)
					fs.Close();
			}

		}

		/// <summary>
		/// Public, so callers can force PAL full-frame size; it resets the width to 720 whatever
		/// ReadIFO found.
		/// </summary>
		public void SetPAL()
		{
			this.IsPAL = true;
			this.VideoSizeX = 720;
			this.VideoSizeY = 576;
		}

		public void SetNTSC()
		{
			this.IsPAL = false;
			this.VideoSizeX = 720;
			this.VideoSizeY = 480;
		}

		/// <summary>
		/// Valid only after ReadIFO has filled pgc; ColorIndex must be 0 to 15, the size of each
		/// palette.
		/// </summary>
		public Color GetColorPaletteMovie(int ColorIndex)
		{
			return pgc[MoviePGC].Colors[ColorIndex];
		}
	}
}
