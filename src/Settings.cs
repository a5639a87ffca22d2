/*
 * Keeps the program's configuration in one shared instance, filled from XML at startup and written
 * back on request. Settings.xml and Profiles.xml are each read from two places: first the copy
 * beside the executable, then the user's copy in the application-data folder. ReadSettings fills
 * options, shortcut dictionaries, code pages, download links and the four preferred colours.
 * ReadProfiles builds the profile list behind a placeholder at index 0 and copies the first real
 * profile into the font, window and stretch fields. SetColorPaletteMovie later maps the preferred
 * colours onto the movie's palette, and the writers emit the same element names the readers switch
 * on, so both sides must change together.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Microsoft.Win32;


namespace SubtitleCreator
{
    /// <summary>
    /// Every option is a public field of the single instance reached through Instance; the private
    /// constructor means no second copy with different values can be made.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// The static initializer runs the constructor once, when the class is first touched, so
        /// both files are read, and any error boxes are shown, at that moment.
        /// </summary>
        private static Settings instance = new Settings();
        public static Settings Instance
        {
            get
            {
                return instance;
            }
        }

        // Reads the settings and profiles: first the files beside the program (the defaults for
        // first-time users), then the user's own copies in the application-data folder.
        private Settings()
        {
            // The program folder comes from the executable's path. The data folder sits under the
            // roaming application-data folder.
            string programFolder = Path.GetDirectoryName(Application.ExecutablePath);
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SubtitleCreator");
            // CreateDirectory does nothing when the folder already exists. It makes sure the
            // writers have a folder for the user's copies.
            Directory.CreateDirectory(dataFolder);
            // All four paths must be set before ReadSettings and ReadProfiles run, since both open
            // them by name.
            altSettingsFile = Path.Combine(programFolder, "Settings.xml");
            altProfilesFile = Path.Combine(programFolder, "Profiles.xml");
            settingsFile = Path.Combine(dataFolder, "Settings.xml");
            profilesFile = Path.Combine(dataFolder, "Profiles.xml");
            CodePageDictionary = new ArrayList();
            SubtitleDownloads = new ArrayList();
            StartNewSubtitleFile = new ArrayList();
            // A font must exist before ReadProfiles, because ReadProfiles disposes the current
            // drawFont before building the profile's font; a null here would make that call throw.
            drawFont = new Font(FontFamily.GenericSansSerif, 22, FontStyle.Bold);
            lineHeight = 1.0F;
            // VersionNumber goes into the header comment that both writers put at the top of each
            // file.
            VersionNumber = "2.2";
            // The two readers set separate fields, so their order does not change the result. Both
            // must come after the paths and the default font above.
            ReadSettings();
            ReadProfiles();
        }
        public string backgndFile = string.Empty;
        public string settingsFile = string.Empty;
        public string altSettingsFile = string.Empty;  // second choice location of settings.xml file
        public string profilesFile = string.Empty;
        public string altProfilesFile = string.Empty;  // second choice location of profiles.xml file
        public bool settingsEnabled = true;// True=enable the settings feature at startup.
        public Font drawFont = null;
        /// <summary>
        /// Both brushes stay null until SetColorPaletteMovie first runs. Each later call disposes
        /// and replaces them.
        /// </summary>
        public SolidBrush backgndBrush;
        public SolidBrush foregndBrush;
        /// <summary>
        /// ReadProfiles sets the position, width and height from the default profile.
        /// </summary>
        public Rectangle subtitleWindow;
        public StringFormat drawFormat = new StringFormat();
        public Bitmap myBmp;
        public bool ShowOutput = false;
        public string subtitle = string.Empty;
        public string InputSRTFile, InputIFOFile, OutputSUPFile, SUPSyncFile;
        /// <summary>
        /// A 16-entry palette. SetColorPaletteMovie fills indices 1 to 15 from DVDinfo and then
        /// matches against all 16.
        /// </summary>
        public Color[] Colors = new Color[16];
        /// <summary>
        /// These are the role colours that SetColorPaletteMovie picks from Colors through
        /// colorIndex.
        /// </summary>
        public Color backgndColor, foregndColor, outlineColor, antialiasColor;
        public float outlineWidth;
        public bool backgndTransparency, foregndTransparency, outlineTransparency, antialiasTransparency;
        /// <summary>
        /// Holds the palette index chosen for each role: 0 background, 1 foreground, 2 outline, 3
        /// antialias.
        /// </summary>
        public int[] colorIndex = new int[4];
        /// <summary>
        /// After ReadSettings this holds a choice index from 0 to 3, not the line count stored in
        /// the file. WriteSettings converts it back.
        /// </summary>
        public int ShowEverySUP;
        public float fps;
        public bool AddSubtitles;
        /// <summary>
        /// These are the target colours from Settings.xml, in the same role order as colorIndex.
        /// They are only used as matching targets and are written back unchanged.
        /// </summary>
        private Color[] preferedSubtitleColors = new Color[4];
        public string VersionNumber;
        public ArrayList StartNewSubtitleFile;
        /// <summary>
        /// Index 0 is always the "No profile active" placeholder added by ReadProfiles. Real
        /// profiles start at index 1, which is why WriteProfiles skips index 0.
        /// </summary>
        public ArrayList Profiles;
        public float StretchInX;// Enables you to compensate the difference of fonts PAL/NTSC
        public float StretchInY;// when we shoot an NTSC subtitle for Europe and vice versa
        public float lineHeight; // space between lines ; 1.0 is normal, 2.0 is double 
        public bool DebugMode;
        public bool IsWrap;// create new lines - if the horizontal subtitle width is exceeded
        public bool IsVerticalFont; // for Japanese characters which spell vertically - ; may not work in perfect yet
        public bool CleanUp;
        public bool CleanUpInternetReferences;
        public bool CleanUpHearingImpaired;
        public bool CheckForChanges;
        public bool WarnForErrorsInSubtitlesBeforeConversion;
        /// <summary>
        /// Read from and written to Settings.xml as a whole number.
        /// </summary>
        public int MaxCharPerSecond;
        /// <summary>
        /// Taken from the default profile. ReadProfiles multiplies it by the font height to size
        /// the subtitle window.
        /// </summary>
        public int maxLinesPerSubtitle;
        public int VerticalAlignment;// Top = 1 = top; Centre = 2 = middle; Bottom = 3 = bottom
        public float bckgndPicScale = 1;// Scale factor, 1= 100%, 0.5= 50%, 2 = 200%
        public bool ReloadBackground;// if you resize the subtitle area, you have to reload the background picture
                                     // when the setting screen window is kicked out.
        public int selectedProfile;
        public bool profilesActive;
        public string myDVDfile = "f:\\";
        public string PgcDemux, MuxMan, BatchUpdateIFO; // Helper programs needed for creating new DVDs
        public Form myMainForm, SUPPreviewForm, DvdWizardForm;
        public PreviewForm myPreviewForm;
        public bool OrgRendering;
        public bool CheckSubtitleLength, CheckSubDuration;
        public bool Tooltips, FrameMarkers, EnableDVDsync;
        public SyncSubtitle mySyncSubtitles;
        public bool TextBasedSynchronization;
        public bool ShowActualOutput;
        /// <summary>
        /// Both dictionaries are keyed by the same Key text. SpecialKeys maps a key to its
        /// replacement and SpecialKeysDefinition maps it to its description. When a key repeats,
        /// the first entry read is kept.
        /// </summary>
        public SpecialKeysDictionary SpecialKeys = new SpecialKeysDictionary(),
                        SpecialKeysDefinition = new SpecialKeysDictionary();

        // Codepage support for non-ASCII based Fonts
        public int CodePage;
        /// <summary>
        /// Holds CodePageDef entries read from Settings.xml. WriteSettings writes them back as
        /// number and name pairs.
        /// </summary>
        public ArrayList CodePageDictionary;

        /// <summary>
        /// Offsets in milliseconds, read and written as whole numbers.
        /// </summary>
        public int ABrepeatOffsetA, ABrepeatOffsetB;
        public string NewSubtitleText;

        /// <summary>
        /// Holds SubtitleDownload name and URL pairs, read and written in that order.
        /// </summary>
        public ArrayList SubtitleDownloads;
        public string SUPfileName = string.Empty;

        // This function gets the color palette from the movie to be encoded and
        // finds colours which fit best to the colours specified in our Settings.xml file
        public bool SetColorPaletteMovie()
        {
            int i;
            // Entries 1 to 15 are replaced from the movie. Entry 0 keeps whatever value it already
            // had.
            for (i = 1; i < 16; i++)
            {
                Colors[i] = DVDinfo.Instance.GetColorPaletteMovie(i);
            }

            int delta;
            // Each role starts at 255 * 3 = 765, the largest possible sum of three channel
            // differences. This lets a closer palette entry take the role.
            int[] delta_min = { 255 * 3, 255 * 3, 255 * 3, 255 * 3 };
            int red, green, blue;
            for (i = 0; i < 16; i++)
            {
                red = Colors[i].R;
                green = Colors[i].G;
                blue = Colors[i].B;
                for (int j = 0; j < 4; j++)
                {
                    // The distance is the sum of the absolute channel differences. For example,
                    // white (255,255,255) against (240,240,200) gives 15 + 15 + 55 = 85.
                    delta = Math.Abs(red - preferedSubtitleColors[j].R) +
                        Math.Abs(green - preferedSubtitleColors[j].G) +
                        Math.Abs(blue - preferedSubtitleColors[j].B);
                    // The test is strict, so on a tie the lower palette index found first keeps
                    // the role.
                    if (delta_min[j] > delta)
                    {
                        delta_min[j] = delta;
                        colorIndex[j] = i;
                    }
                }
            }

            // We could have found for two levels the same colour from the color palette....
            for (i = 1; i < 4; i++)
                if (colorIndex[0] == colorIndex[i])
                {
                    // When the background matched the same entry as another role, it is moved to
                    // the lowest index from 0 to 14 that roles 1 to 3 do not use. For example,
                    // {3,3,7,9} removes 3, 7 and 9 and gives 0, while {0,0,1,2} gives 3. After one
                    // move the test fails for the remaining roles.
                    ArrayList availableColors = new ArrayList(16);
                    for (int j = 0; j < 15; j++)
                        availableColors.Add(j);
                    for (int j = 1; j < 4; j++)
                        availableColors.Remove(colorIndex[j]);
                    colorIndex[0] = (int)availableColors[0];
                }

            int j1;
            int laterBlue;
            // Every later entry whose blue equals that of entry i is nudged by 1. For example, if
            // entries 4 and 9 both have blue 128, entry 9 becomes 129. This runs after matching,
            // so a role colour may differ by 1 in blue from the entry it matched.
            for (i = 0; i < 16; i++)
            {
                blue = Colors[i].B;
                for (j1 = i + 1; j1 < 16; j1++)
                {
                    laterBlue = Colors[j1].B;
                    // At 255 the value steps down instead, keeping blue within the 0 to 255 range
                    // that Color.FromArgb accepts.
                    if (laterBlue == blue)
                        if (laterBlue < 255) Colors[j1] = Color.FromArgb(Colors[j1].R, Colors[j1].G, Colors[j1].B + 1);
                        else Colors[j1] = Color.FromArgb(Colors[j1].R, Colors[j1].G, Colors[j1].B - 1);
                }

            }

            // We got the palette for the current movie
            backgndColor = Colors[colorIndex[0]];
            foregndColor = Colors[colorIndex[1]];
            outlineColor = Colors[colorIndex[2]];
            antialiasColor = Colors[colorIndex[3]];
            // New brushes are made on every call; those of an earlier call are released.
            if (backgndBrush != null) backgndBrush.Dispose();
            if (foregndBrush != null) foregndBrush.Dispose();
            backgndBrush = new SolidBrush(backgndColor);
            foregndBrush = new SolidBrush(foregndColor);
            // This is the only return, so callers always get true.
            return true;
        }

        // This function reads the Settings.xml file
        public void ReadSettings()
        {
            XmlTextReader reader = null;
            // Pass 0 reads the program-folder copy and pass 1 the user's copy. Plain values from
            // the user's file overwrite earlier ones. SpecialKeys entries keep the first value for
            // a key, so for those the program-folder file wins.
            for (int iTryTwoLocations = 0; iTryTwoLocations < 2; iTryTwoLocations++)
            {
                if (iTryTwoLocations == 0 && File.Exists(this.altSettingsFile))
                {
                    reader = new XmlTextReader(this.altSettingsFile);    // Avoid clash with UAC UserRights etc
                }
                else if (iTryTwoLocations == 1 && File.Exists(this.settingsFile))
                {
                    reader = new XmlTextReader(this.settingsFile);
                }
                else
                {
                    continue;       // case when: no file in this location; the next one is still read
                }
                // With no resolver, external resources such as DTDs are not fetched. Ignoring
                // whitespace makes each reader.Read() after a start tag land on its text node even
                // in indented files, which the Read-then-Value pattern below relies on.
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // This skips the declaration and comments to reach the root element. The root's
                // name matches no case, so it falls through.
                reader.MoveToContent();
                // This state carries from one element to the next: Key precedes Value and
                // Definition, Name precedes URL, and CodePageNumber precedes CodePageName. It is
                // reset for each file.
                string keyValuePairKey = "";
                string currentName = "";
                int currentCodePage = 0;
                try
                {
                    // Only start elements are dispatched. Containers such as KeyValuePairs or
                    // DvdAuthoringTools reach the default case, so only leaf names matter.
                    while (reader.Read())
                    {
                        if (reader.NodeType.Equals(XmlNodeType.Element))
                        {
                            string nodeName = reader.Name;
                            switch (nodeName)
                            {
                                case "IFOreference":
                                    // The path is joined by plain concatenation, so the attribute
                                    // must begin with a separator. WriteSettings writes it in the
                                    // "\Examples\..." form.
                                    InputIFOFile = System.IO.Path.GetDirectoryName(Application.ExecutablePath) +
                                        reader.GetAttribute("Name");
                                    break;
                                case "SUPsynchronization":
                                    // A missing attribute leaves the previous count. The switch
                                    // after the loop maps the final count to an index.
                                    string temp = reader.GetAttribute("ReadEveryXLines");
                                    if (!(temp == null))
                                        ShowEverySUP = Int32.Parse(temp);
                                    break;
                                case "Debug":
                                    temp = reader.GetAttribute("DebugMode");
                                    if (!(temp == null))
                                        DebugMode = Boolean.Parse(temp);
                                    break;
                                case "CleanUp":
                                    // Both the attribute form and the element-text form are
                                    // accepted. WriteSettings writes the text form.
                                    temp = reader.GetAttribute("CleanUpMode");
                                    if (temp == null)
                                    {
                                        reader.Read();
                                        temp = reader.Value;
                                    }
                                    CleanUp = Boolean.Parse(temp);
                                    break;
                                case "CleanUpInternetReferences":
                                    // Read moves onto the element's text. Boolean.Parse accepts
                                    // "True" or "False" in any case, as written by bool.ToString.
                                    // Other text throws, the catch below reports it, and the rest
                                    // of this file is skipped.
                                    reader.Read();
                                    CleanUpInternetReferences = Boolean.Parse(reader.Value);
                                    break;
                                case "CleanUpHearingImpaired":
                                    reader.Read();
                                    CleanUpHearingImpaired = Boolean.Parse(reader.Value);
                                    break;
                                case "CheckForChanges":
                                    reader.Read();
                                    CheckForChanges = Boolean.Parse(reader.Value);
                                    break;
                                case "CheckSubtitleLength":
                                    reader.Read();
                                    CheckSubtitleLength = Boolean.Parse(reader.Value);
                                    break;
                                case "CheckSubDuration":
                                    reader.Read();
                                    CheckSubDuration = Boolean.Parse(reader.Value);
                                    break;
                                case "HaveFrameMarkers":
                                    reader.Read();
                                    FrameMarkers = Boolean.Parse(reader.Value);
                                    break;
                                case "EnableDVDsync":
                                    reader.Read();
                                    EnableDVDsync = Boolean.Parse(reader.Value);
                                    break;
                                case "HaveTooltips":
                                    reader.Read();
                                    Tooltips = Boolean.Parse(reader.Value);
                                    break;
                                case "WarnForErrorsInSubtitlesBeforeConversion":
                                    reader.Read();
                                    WarnForErrorsInSubtitlesBeforeConversion = Boolean.Parse(reader.Value);
                                    break;
                                case "MaxCharPerSecond":
                                    reader.Read();
                                    MaxCharPerSecond = Int32.Parse(reader.Value);
                                    break;
                                case "Key":
                                    reader.Read();
                                    // The key is remembered for the Value and Definition elements
                                    // that follow it in the same KeyValuePair.
                                    keyValuePairKey = reader.Value;
                                    break;
                                case "Value":
                                    reader.Read();
                                    // A key already present keeps its first value. Because the
                                    // program-folder file is read first, its entries beat the
                                    // user's for the same key.
                                    if (!SpecialKeys.Contains(keyValuePairKey))
                                        SpecialKeys.Add(keyValuePairKey, reader.Value);
                                    break;
                                case "Definition":
                                    // The definition attaches to the last Key seen, the same way
                                    // Value does.
                                    reader.Read();
                                    if (!SpecialKeysDefinition.Contains(keyValuePairKey))
                                        SpecialKeysDefinition.Add(keyValuePairKey, reader.Value);
                                    break;
                                case "ABrepeatOffsetA":
                                    reader.Read();
                                    // A non-number throws FormatException, which ends the reading
                                    // of this file.
                                    ABrepeatOffsetA = Int32.Parse(reader.Value);
                                    break;
                                case "ABrepeatOffsetB":
                                    reader.Read();
                                    ABrepeatOffsetB = Int32.Parse(reader.Value);
                                    break;
                                case "NewSubtitleText":
                                    reader.Read();
                                    NewSubtitleText = reader.Value;
                                    break;
                                case "PgcDemux":
                                    reader.Read();
                                    PgcDemux = reader.Value;
                                    break;
                                case "MuxMan":
                                    reader.Read();
                                    MuxMan = reader.Value;
                                    break;
                                case "BatchUpdateIFO":
                                    reader.Read();
                                    BatchUpdateIFO = reader.Value;
                                    break;
                                case "Name":
                                    reader.Read();
                                    // The name waits for the next URL element, which pairs it into
                                    // a SubtitleDownload.
                                    currentName = reader.Value;
                                    break;
                                case "DefaultCodePage":
                                    reader.Read();
                                    CodePage = Int32.Parse(reader.Value);
                                    break;
                                case "CodePageNumber":
                                    reader.Read();
                                    // The number waits for the next CodePageName. A name with no
                                    // number before it in the file uses 0 or the previous number.
                                    currentCodePage = Int32.Parse(reader.Value);
                                    break;
                                case "CodePageName":
                                    reader.Read();
                                    // The duplicate test uses ArrayList.Contains, which relies on
                                    // CodePageDef's Equals.
                                    CodePageDef newCP = new CodePageDef(currentCodePage, reader.Value);
                                    if (!CodePageDictionary.Contains(newCP))
                                        CodePageDictionary.Add(newCP);
                                    break;
                                case "PreferedBackgroundColor":
                                    // All three attributes are required. Int32.Parse(null) throws
                                    // and Color.FromArgb rejects values outside 0 to 255, and
                                    // either one ends reading of this file.
                                    int red = Int32.Parse(reader.GetAttribute("Red"));
                                    int green = Int32.Parse(reader.GetAttribute("Green"));
                                    int blue = Int32.Parse(reader.GetAttribute("Blue"));
                                    preferedSubtitleColors[0] = Color.FromArgb(red, green, blue);
                                    break;
                                case "PreferedForegroundColor":
                                    red = Int32.Parse(reader.GetAttribute("Red"));
                                    green = Int32.Parse(reader.GetAttribute("Green"));
                                    blue = Int32.Parse(reader.GetAttribute("Blue"));
                                    preferedSubtitleColors[1] = Color.FromArgb(red, green, blue);
                                    break;
                                case "PreferedOutlineColor":
                                    red = Int32.Parse(reader.GetAttribute("Red"));
                                    green = Int32.Parse(reader.GetAttribute("Green"));
                                    blue = Int32.Parse(reader.GetAttribute("Blue"));
                                    preferedSubtitleColors[2] = Color.FromArgb(red, green, blue);
                                    break;
                                case "PreferedAntialiasColor":
                                    red = Int32.Parse(reader.GetAttribute("Red"));
                                    green = Int32.Parse(reader.GetAttribute("Green"));
                                    blue = Int32.Parse(reader.GetAttribute("Blue"));
                                    preferedSubtitleColors[3] = Color.FromArgb(red, green, blue);
                                    break;
                                case "URL":
                                    // A new object is made for each URL. The duplicate test goes
                                    // through SubtitleDownload's Equals.
                                    SubtitleDownload mySD = new SubtitleDownload();
                                    mySD.Name = currentName;
                                    reader.Read();
                                    mySD.URL = reader.Value;
                                    if (!SubtitleDownloads.Contains(mySD))
                                        SubtitleDownloads.Add(mySD);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                catch (Exception se)
                {
                    // Any exception stops only the current file. Values already assigned stay set,
                    // and the loop goes on to the next location.
                    string storedLocation;
                    if (0 == iTryTwoLocations)
                    {
                        storedLocation = this.altSettingsFile;
                    }
                    else
                    {
                        storedLocation = this.settingsFile;
                    }
                    MessageBox.Show("Error in Settings.ReadSettings while reading " + storedLocation + Environment.NewLine + se.ToString());
                }
                finally
                {
                    // The reader is closed whether the file was read fully or stopped by an error.
                    if ((null != reader))
                    {
                        reader.Close();
                    }
                }
            }
            // This maps the file's "every X lines" count to a choice index: 1→0, 2→1, 5→2, 10→3.
            // Any other count, including a missing one left at 0, becomes 1, which WriteSettings
            // writes back as 2.
            switch (ShowEverySUP)
            {
                case 1: ShowEverySUP = 0; break;
                case 2: ShowEverySUP = 1; break;
                case 5: ShowEverySUP = 2; break;
                case 10: ShowEverySUP = 3; break;
                default: ShowEverySUP = 1; break;
            }
        }

        // This function writes the Settings.xml file
        public void WriteSettings()
        {
            XmlTextWriter settingsWriter;
            try
            {
                // Creating the writer overwrites any existing file. The text is UTF-16.
                settingsWriter = new XmlTextWriter(settingsFile, System.Text.Encoding.Unicode);
            }
            catch (Exception e1)
            {  // settings file in datalocation failed, try original location, but change 
                try				// settingsFile path to altSettingsFile path
                {
                    // When the user's copy cannot be opened, the program-folder copy is written
                    // instead. settingsFile is redirected to it for later calls.
                    settingsWriter = new XmlTextWriter(altSettingsFile, System.Text.Encoding.Unicode);
                    settingsFile = altSettingsFile;
                }
                catch (Exception e2)
                {
                    // When both locations fail, both errors are shown and nothing is written.
                    MessageBox.Show(e1.Message + Environment.NewLine + e2.Message);
                    return;
                }
            }
            settingsWriter.Formatting = Formatting.Indented;
            settingsWriter.Indentation = 4;
            settingsWriter.WriteStartDocument();
            settingsWriter.WriteComment("Settings for SubtitleCreator " + VersionNumber + Environment.NewLine + Environment.NewLine + "Note:" + Environment.NewLine + "This file exists in two locations: the program's data folder (for first-time users),"
                + Environment.NewLine + "and in the local Application folder (e.g. C:\\Documents and Settings\\John Doe\\Application Data\\SubtitleCreator\\), which is used by default.");

            settingsWriter.WriteStartElement("Settings");
            settingsWriter.WriteComment("IFOreference: contains the name of an IFO file whose color palette you " + Environment.NewLine +
                "want to use (instead of the default color palette of the original DVD)");
            settingsWriter.WriteStartElement("IFOreference");
            // The IFO reference written depends on DVDinfo's IsPAL, not on the InputIFOFile value
            // read earlier.
            if (DVDinfo.Instance.IsPAL)
                settingsWriter.WriteAttributeString("Name", "\\Examples\\VTS_01_0.IFO");
            else
                settingsWriter.WriteAttributeString("Name", "\\Examples\\VTS_01_1.IFO");
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("When you open a SUP file for advanced synchronization of your subtitle, " + Environment.NewLine
                + "you probably don't want to convert every subtitle to a bitmap. Instead, " + Environment.NewLine
                + "select every Xth line, where X can be 1, 2, 5, or 10 (and nothing else)");
            settingsWriter.WriteStartElement("SUPsynchronization");
            // This reverses the mapping in ReadSettings: index 0→1, 1→2, 2→5, 3→10. Any other
            // index writes 2.
            int everyXLines = 2;
            switch (ShowEverySUP)
            {
                case 0: everyXLines = 1; break;
                case 1: everyXLines = 2; break;
                case 2: everyXLines = 5; break;
                case 3: everyXLines = 10; break;
            }
            settingsWriter.WriteAttributeString("ReadEveryXLines", everyXLines.ToString());
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("Sometimes, I want to see the output as bitmap too, so it's easier to " + Environment.NewLine
                + "debug, especially for others. Can be either True or False.");
            settingsWriter.WriteStartElement("Debug");
            settingsWriter.WriteAttributeString("DebugMode", DebugMode.ToString());
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("If your input file is badly formatted, you can set the following" + Environment.NewLine
                + "to true. It will replace double spaces for one, remove spaces " + Environment.NewLine
                + "before ? and !, insert them after , etc.");
            // WriteElementString produces the text form that ReadSettings reads with Read and
            // Value.
            settingsWriter.WriteElementString("CleanUp", CleanUp.ToString());

            settingsWriter.WriteComment("Do you wish me to warn you for errors (duration or length) in the subtitles before you convert the subtitles?");
            settingsWriter.WriteElementString("WarnForErrorsInSubtitlesBeforeConversion",
                WarnForErrorsInSubtitlesBeforeConversion.ToString());

            settingsWriter.WriteComment("Deselect subtitle lines with links or email addresses.");
            settingsWriter.WriteElementString("CleanUpInternetReferences", CleanUpInternetReferences.ToString());

            settingsWriter.WriteComment("Remove text for the hearing impaired.");
            settingsWriter.WriteElementString("CleanUpHearingImpaired", CleanUpHearingImpaired.ToString());

            settingsWriter.WriteComment("If you've changed your input file, you might want to be warned before exit to save it.");
            settingsWriter.WriteElementString("CheckForChanges", CheckForChanges.ToString());

            settingsWriter.WriteComment("Check if the subtitle isn't too long.");
            settingsWriter.WriteElementString("CheckSubtitleLength", CheckSubtitleLength.ToString());

            settingsWriter.WriteComment("True if you want to enable tooltips");
            settingsWriter.WriteElementString("HaveTooltips", Tooltips.ToString());

            settingsWriter.WriteComment("True if you want to enable extra frame markers");
            settingsWriter.WriteElementString("HaveFrameMarkers", FrameMarkers.ToString());

            settingsWriter.WriteComment("Check if the subtitle duration isn't too long or short.");
            settingsWriter.WriteElementString("CheckSubDuration", CheckSubDuration.ToString());

            settingsWriter.WriteComment("Define the max chars per second you allow.");
            settingsWriter.WriteElementString("MaxCharPerSecond", MaxCharPerSecond.ToString());

            settingsWriter.WriteComment("If the DVD doesn't have any existing subtitles, you can use the DVD for synchronization");
            settingsWriter.WriteElementString("EnableDVDsync", EnableDVDsync.ToString());

            settingsWriter.WriteComment("These two values represent the offset in [msec] to use for adding a new subtitle using A-B repeat, i.e. if I use A-B repeat at t=30000msec, the subtitle will start at t-ABrepeatOffsetA msec.");
            settingsWriter.WriteElementString("ABrepeatOffsetA", ABrepeatOffsetA.ToString());
            settingsWriter.WriteElementString("ABrepeatOffsetB", ABrepeatOffsetB.ToString());

            settingsWriter.WriteComment("When creating a new subtitle file, you can specify the first line that should appear here");
            settingsWriter.WriteElementString("NewSubtitleText", NewSubtitleText);

            settingsWriter.WriteComment("Key value pairs allow you to define shortcuts in your srt or sub " + Environment.NewLine
                + "subtitle file, e.g. <s M/> will be replaced by the music symbol or " + Environment.NewLine
                + "<s c/> by the copyright symbol. However, you can also create shortcuts " + Environment.NewLine
                + "for longer sequences, like <s SC/> becomes 'Created by SubtitleCreator'.");
            // Each pair is written as Key, then Value, then Definition. ReadSettings needs this
            // order because Value and Definition attach to the last Key read.
            settingsWriter.WriteStartElement("KeyValuePairs");
            foreach (string key in SpecialKeys.Keys)
            {
                settingsWriter.WriteStartElement("KeyValuePair");
                settingsWriter.WriteElementString("Key", key);
                settingsWriter.WriteElementString("Value", SpecialKeys[key]);
                settingsWriter.WriteElementString("Definition", SpecialKeysDefinition[key]);
                settingsWriter.WriteEndElement();
            }
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("Default code page for non-ASCII based fonts.");
            settingsWriter.WriteElementString("DefaultCodePage", CodePage.ToString());

            settingsWriter.WriteComment("Predefined code pages (add your own if you like).");
            settingsWriter.WriteStartElement("PredefinedCodePages");
            // Number comes before name here, the order in which ReadSettings pairs them.
            foreach (CodePageDef cp in CodePageDictionary)
            {
                settingsWriter.WriteStartElement("CodePageDefinition");
                settingsWriter.WriteElementString("CodePageNumber", cp.CodePage.ToString());
                settingsWriter.WriteElementString("CodePageName", cp.Name);
                settingsWriter.WriteEndElement();
            }
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("When using the DVD authoring wizard, which automatically adds a new subtitle" + Environment.NewLine
                + "to an existing DVD, I need to know the location of the following helper programs:" + Environment.NewLine
                + "PgcDemux for demultiplexing the DVD into its audio/video and subpicture streams" + Environment.NewLine
                + "MuxMan for putting the original DVD plus new subtitle back together" + Environment.NewLine
                + "BatchUpdateIFO to put the new DVD back into the existing menu structure");
            settingsWriter.WriteStartElement("DvdAuthoringTools");
            settingsWriter.WriteElementString("PgcDemux", PgcDemux);
            settingsWriter.WriteElementString("MuxMan", MuxMan);
            settingsWriter.WriteElementString("BatchUpdateIFO", BatchUpdateIFO);
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("I sometimes received emails from novices about where to find subtitles for their movies" + Environment.NewLine
                + "so I thought it would be easier to create an option in the Tools menu for it.");
            settingsWriter.WriteStartElement("SubtitleDownloads");
            // Name comes before URL because the reader builds each entry when it reaches URL,
            // using the last Name seen.
            foreach (SubtitleDownload subtitleDownload in SubtitleDownloads)
            {
                settingsWriter.WriteStartElement("SubtitleDownload");
                settingsWriter.WriteElementString("Name", subtitleDownload.Name);
                settingsWriter.WriteElementString("URL", subtitleDownload.URL);
                settingsWriter.WriteEndElement();
            }
            settingsWriter.WriteEndElement();

            settingsWriter.WriteComment("Maybe you prefer to have yellow subtitles instead of my default white ones, so here is your chance" + Environment.NewLine
                + "to define your own preferences.");
            string[] colorElementNames = new String[4];
            colorElementNames[0] = "PreferedBackgroundColor";
            colorElementNames[1] = "PreferedForegroundColor";
            colorElementNames[2] = "PreferedOutlineColor";
            colorElementNames[3] = "PreferedAntialiasColor";
            settingsWriter.WriteStartElement("PreferedSubtitleColors");
            // The element names follow the role order of preferedSubtitleColors and must match the
            // case labels in ReadSettings.
            for (int i = 0; i < 4; i++)
            {
                settingsWriter.WriteStartElement(colorElementNames[i]);
                settingsWriter.WriteAttributeString("Red", preferedSubtitleColors[i].R.ToString());
                settingsWriter.WriteAttributeString("Green", preferedSubtitleColors[i].G.ToString());
                settingsWriter.WriteAttributeString("Blue", preferedSubtitleColors[i].B.ToString());
                settingsWriter.WriteEndElement();
            }
            settingsWriter.WriteEndElement();

            // This closes the root Settings element. Flush and Close then push out buffered output
            // and release the file.
            settingsWriter.WriteEndElement();
            settingsWriter.Flush();
            settingsWriter.Close();
        }

        // This function writes the Profiles.xml file
        public void WriteProfiles()
        {
            XmlTextWriter profilesWriter;
            try
            {
                profilesWriter = new XmlTextWriter(profilesFile, System.Text.Encoding.Unicode);
            }
            catch (Exception e1)
            {
                try     // if profilesFile fails, try accessing a file in altLocation
                {
                    // If the user's Profiles.xml cannot be opened, the program-folder copy is
                    // written.
                    profilesWriter = new XmlTextWriter(altProfilesFile, System.Text.Encoding.Unicode);
                }
                catch (Exception e2)
                {
                    MessageBox.Show(e1.Message + Environment.NewLine + e2.Message);   // if profilesFile and altProfilesFile both failed
                    return;												// then return
                }
            }
            profilesWriter.Formatting = Formatting.Indented;
            profilesWriter.Indentation = 4;
            profilesWriter.WriteStartDocument();
            profilesWriter.WriteComment("Profiles for SubtitleCreator " + VersionNumber + Environment.NewLine + Environment.NewLine + "Note:" + Environment.NewLine + "This file exists in two locations: the program's data folder (for first-time users),"
                + Environment.NewLine + "and in the local Application folder (e.g. C:\\Documents and Settings\\John Doe\\Application Data\\SubtitleCreator\\), which is used by default.");

            profilesWriter.WriteStartElement("Profiles");
            profilesWriter.WriteComment(Environment.NewLine + "SubtitleCreator profiles are created to easily switch between different movie" + Environment.NewLine
                 + "screen sizes, and are used to store your defaults. You can add as many profiles" + Environment.NewLine
                 + "as you like, but the first one will always be used as the default.");
            Profile tempProfile;
            // Starting at 1 skips the placeholder. ReadProfiles adds the placeholder itself, so a
            // round trip does not repeat it.
            for (int i = 1; i < Profiles.Count; i++)
            {
                tempProfile = (Profile)Profiles[i];
                profilesWriter.WriteStartElement("Profile");
                profilesWriter.WriteAttributeString("Name", tempProfile.Name);

                profilesWriter.WriteStartElement("Font");
                profilesWriter.WriteAttributeString("Name", tempProfile.FontName);
                profilesWriter.WriteAttributeString("Size", tempProfile.FontSize.ToString());
                profilesWriter.WriteAttributeString("Style", tempProfile.FontStyle);
                profilesWriter.WriteAttributeString("Outline", tempProfile.Outline.ToString());
                profilesWriter.WriteEndElement();

                profilesWriter.WriteStartElement("Window");
                profilesWriter.WriteAttributeString("DistanceToLeftBorder", tempProfile.DistanceToLeftBorder.ToString());
                profilesWriter.WriteAttributeString("DistanceToTopBorder", tempProfile.DistanceToTopBorder.ToString());
                profilesWriter.WriteAttributeString("Width", tempProfile.Width.ToString());
                profilesWriter.WriteEndElement();

                profilesWriter.WriteStartElement("Stretch");
                // Stretch values are stored as whole percentages: 1.05 becomes 105 and 0.987
                // becomes 99. ReadProfiles divides by 100, so detail finer than 0.01 is lost.
                profilesWriter.WriteAttributeString("Horizontal", ((int)Math.Round(tempProfile.StretchInX * 100)).ToString());
                profilesWriter.WriteAttributeString("Vertical", ((int)Math.Round(tempProfile.StretchInY * 100)).ToString());
                profilesWriter.WriteEndElement();

                profilesWriter.WriteStartElement("LineHeight");
                // Line height uses the same percentage form: 1.5 becomes 150.
                profilesWriter.WriteAttributeString("Value", ((int)Math.Round(tempProfile.LineHeight * 100)).ToString());
                profilesWriter.WriteEndElement();

                profilesWriter.WriteStartElement("Formatting");
                profilesWriter.WriteAttributeString("Lines", tempProfile.maxLinesPerSubtitle.ToString());
                profilesWriter.WriteAttributeString("Wrap", tempProfile.IsWrap.ToString());
                // 1 is written as Top and 2 as Centre; any other value is written as Bottom.
                // ReadProfiles maps these back without regard to case.
                profilesWriter.WriteAttributeString("VerticalAlignment",
                    tempProfile.VerticalAlignment == 1 ? "Top" : (tempProfile.VerticalAlignment == 2 ? "Centre" : "Bottom"));
                profilesWriter.WriteAttributeString("VerticalFont", tempProfile.IsVerticalFont.ToString());

                // Two closes end Formatting and then Profile.
                profilesWriter.WriteEndElement();
                profilesWriter.WriteEndElement();
            }
            profilesWriter.WriteEndElement();
            profilesWriter.Flush();
            profilesWriter.Close();
        }

        // This function reads the Profile.xml file
        public void ReadProfiles()
        {
            // The list is rebuilt on every call, with the placeholder always at index 0.
            Profiles = new ArrayList();
            Profile tempProfile = new Profile();
            tempProfile.Name = "No profile active";
            Profiles.Add(tempProfile);
            XmlTextReader reader = null;
            for (int iTryTwoLocations = 0; iTryTwoLocations < 2; iTryTwoLocations++)
            {
                // The file order and the skipping of a missing file are the same as in
                // ReadSettings.
                if (iTryTwoLocations == 0 && File.Exists(this.altProfilesFile))
                {
                    reader = new XmlTextReader(this.altProfilesFile);    // Avoid clash with UAC UserRights etc
                }
                else if (iTryTwoLocations == 1 && File.Exists(this.profilesFile))
                {
                    reader = new XmlTextReader(this.profilesFile);
                }
                else
                {
                    continue;   // case when: no file in this location; the next one is still read
                }
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                try
                {
                    while (reader.Read())
                    {
                        // Only a Profile start element begins a new entry. Other elements at this
                        // level are passed over.
                        if (reader.NodeType.Equals(XmlNodeType.Element) &&
                            reader.Name.Equals("Profile"))
                        {
                            tempProfile = new Profile();
                            tempProfile.Name = reader.GetAttribute("Name");
                            // Child elements are read until the reader reaches a node named
                            // Profile, which in well-formed input is this profile's end tag.
                            while (reader.Read() && !reader.Name.Equals("Profile"))
                            {
                                if (reader.NodeType.Equals(XmlNodeType.Element))
                                    switch (reader.Name)
                                    {
                                        case "Font":
                                            // Outline, Size and Name are required. A missing
                                            // number makes Int32.Parse(null) throw, the rest of
                                            // the file is skipped, and profiles already added
                                            // remain.
                                            tempProfile.Outline = Int32.Parse(reader.GetAttribute("Outline"));
                                            tempProfile.FontName = reader.GetAttribute("Name");
                                            tempProfile.FontSize = Int32.Parse(reader.GetAttribute("Size"));
                                            tempProfile.FontStyle = reader.GetAttribute("Style");
                                            break;
                                        case "Window":
                                            tempProfile.DistanceToLeftBorder = Int32.Parse(reader.GetAttribute("DistanceToLeftBorder"));
                                            tempProfile.DistanceToTopBorder = Int32.Parse(reader.GetAttribute("DistanceToTopBorder"));
                                            // Width is optional. Without it, the width is twice
                                            // the space left of 720 after the left border: a
                                            // border of 60 gives (720 - 60) << 1 = 1320.
                                            if (reader.GetAttribute("Width") != null)
                                                tempProfile.Width = Int32.Parse(reader.GetAttribute("Width"));
                                            else
                                                tempProfile.Width = (720 - tempProfile.DistanceToLeftBorder) << 1;
                                            break;
                                        case "Stretch":
                                            // The stored percentages are divided by 100: "105"
                                            // becomes 1.05.
                                            tempProfile.StretchInX = ((float)(Int32.Parse(reader.GetAttribute("Horizontal")))) / 100;
                                            tempProfile.StretchInY = ((float)(Int32.Parse(reader.GetAttribute("Vertical")))) / 100;
                                            break;
                                        case "LineHeight":
                                            tempProfile.LineHeight = ((float)(Int32.Parse(reader.GetAttribute("Value")))) / 100;
                                            break;
                                        case "Formatting":
                                            tempProfile.maxLinesPerSubtitle = Int32.Parse(reader.GetAttribute("Lines"));
                                            tempProfile.IsWrap = Boolean.Parse(reader.GetAttribute("Wrap"));
                                            tempProfile.IsVerticalFont = Boolean.Parse(reader.GetAttribute("VerticalFont"));
                                            // The VerticalAlignment attribute must be present.
                                            // Only "top" and "centre" are recognised, ignoring
                                            // case; anything else becomes 3.
                                            if (reader.GetAttribute("VerticalAlignment").ToLower().Equals("top"))
                                                tempProfile.VerticalAlignment = 1;
                                            else if (reader.GetAttribute("VerticalAlignment").ToLower().Equals("centre"))
                                                tempProfile.VerticalAlignment = 2;
                                            else
                                                tempProfile.VerticalAlignment = 3;
                                            break;
                                        default:
                                            break;
                                    }
                            }
                            // Names are compared with case-sensitive Equals, and the first profile
                            // with a given name is kept. Program-folder profiles therefore beat
                            // same-named user profiles, and a profile named like the placeholder
                            // is dropped.
                            bool allowToAddElement = true;
                            foreach (Profile tempItem in Profiles)
                            {
                                if (tempItem.Name.Equals(tempProfile.Name))
                                {
                                    allowToAddElement = false;
                                    break;
                                }
                            }
                            if (allowToAddElement)
                                Profiles.Add(tempProfile);
                        }
                    }
                }
                catch (Exception se)
                {
                    // An error stops this file only. Profiles added before it stay in the list,
                    // and the next location is still read.
                    string storedLocation;
                    if (0 == iTryTwoLocations)
                    {
                        storedLocation = this.altProfilesFile;
                    }
                    else
                    {
                        storedLocation = this.profilesFile;
                    }
                    MessageBox.Show("Error in Settings.ReadProfiles while reading " + storedLocation + Environment.NewLine + se.ToString());
                }
                finally
                {
                    // The reader is closed after success or error alike.
                    if ((null != reader))
                    {
                        reader.Close();
                    }
                }
            }
            // The default is the first profile read, not the placeholder at index 0, unless no
            // profile was read.
            tempProfile = (Profile)Profiles[Math.Min(1, Profiles.Count - 1)];
            // The outline width comes from the same default profile chosen above.
            outlineWidth = tempProfile.Outline;

            // Dispose the previous font before creating the one of the profile
            drawFont.Dispose();

            // Only the exact strings "Bold" and "Italic" choose a style; any other text gives
            // Regular.
            if (tempProfile.FontStyle.Equals("Bold"))
                drawFont = new System.Drawing.Font(tempProfile.FontName, tempProfile.FontSize, FontStyle.Bold);
            else if (tempProfile.FontStyle.Equals("Italic"))
                drawFont = new System.Drawing.Font(tempProfile.FontName, tempProfile.FontSize, FontStyle.Italic);
            else
                drawFont = new System.Drawing.Font(tempProfile.FontName, tempProfile.FontSize, FontStyle.Regular);
            // These values must be copied before the height is computed, since the height uses the
            // new drawFont, maxLinesPerSubtitle and lineHeight.
            maxLinesPerSubtitle = tempProfile.maxLinesPerSubtitle;
            // subtitleWindow is a struct field, so setting its members changes the stored
            // rectangle directly.
            subtitleWindow.X = tempProfile.DistanceToLeftBorder;
            subtitleWindow.Width = tempProfile.Width;
            subtitleWindow.Y = tempProfile.DistanceToTopBorder;
            lineHeight = tempProfile.LineHeight;
            // Window height is the line count times the font height, plus 10, scaled by the
            // profile's lineHeight. For example, 2 lines at 20 px with lineHeight 1.0 gives
            // (40 + 10) * 1.0 = 50.
            subtitleWindow.Height = (int)Math.Round((maxLinesPerSubtitle * drawFont.GetHeight() + 10) * lineHeight);
            // Stretch factors and wrap flags are copied from the default profile as they are.
            StretchInX = tempProfile.StretchInX;
            StretchInY = tempProfile.StretchInY;
            IsWrap = tempProfile.IsWrap;
            IsVerticalFont = tempProfile.IsVerticalFont;
        }

    }
}
