/*
 * Loads a subtitle file into memory as a list of timed entries and answers queries about them by
 * index. The constructor picks the format. Brace-delimited frame numbers need a frame rate, taken
 * from the file's first line or from a dialog and shared settings. Numbered entries with clock
 * times are read when the rate stays zero. ReadSubtitles fills the list and, whether it succeeds
 * or fails, leaves an enumerator on its first entry, and the getters then read from that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace SubtitleCreator
{
    public class SyncSubtitle
    {
        IEnumerator myEnumerator;
        ArrayList List = new ArrayList(2000);

        public SyncSubtitle(string filename)
        {
            float fps = 0F;
            using (StreamReader sr = new StreamReader(filename))
            {
                // A .sub extension in any letter case, or a first character of '{', selects
                // frame-based reading; otherwise fps stays zero and the numbered format is used.
                if (filename.ToLower().EndsWith(".sub") | sr.Peek() == '{')
                {
                    string line = sr.ReadLine();
                    string[] frame = line.Split(new char[] { '{', '}' });
                    try
                    {
                        // A first line such as {1}{1}23.976 splits into "", "1", "", "1",
                        // "23.976", so the fifth piece holds the rate, and only the listed rates
                        // are accepted. When a rate is accepted, that line has already been
                        // consumed and is not read as an entry.
                        fps = float.Parse(frame[4]);
                        if (fps != 23.976F && fps != 23.978F && fps != 24F && fps != 25F && fps != 29.97F && fps != 30F)
                            fps = 0F;
                    }
                    catch
                    {
                        fps = 0F;
                    }
                    if (fps == 0F)
                    {
                        // Rewinds, and drops what the reader holds ahead, so the first line is read
                        // again as an entry.
                        sr.BaseStream.Position = 0;
                        sr.DiscardBufferedData();
                        dialogSubtitleFrameRate dlg = new dialogSubtitleFrameRate();
                        dlg.ShowDialog();
                        dlg.Dispose();
                        // If the settings also give zero, the file is then read as numbered
                        // entries.
                        fps = Settings.Instance.fps;
                    }
                }
                ReadSubtitles(sr, fps);
            }
        }

        void ReadSubtitles(StreamReader sr, float fps)
        {
            // Base for every time; its hour, minute, second and millisecond are all zero, so
            // adding them below changes nothing.
            DateTime RefDate = new DateTime(1970, 2, 28, 0, 0, 0, 0);
            List.Clear();
            myEnumerator = null;

            try
            {
                string line = sr.ReadLine();
                while (line != null)
                {
                    while (line == "") //Blank lines
                        line = sr.ReadLine();
                    if (line == null)
                        break;

                    Subtitle item = new Subtitle();

                    if (fps == 0)
                    {
                        // Only checks that the entry starts with a number; a non-number throws and
                        // falls to the catch.
                        int.Parse(line);
                        line = sr.ReadLine();
                        if (line != "")
                        {
                            // For 00:01:02,345 --> 00:01:04,000 the pieces are 00, 01, 02, 345,
                            // -->, 00, 01, 04, 000, so the start uses pieces 0 to 3 and the end
                            // uses pieces 5 to 8.
                            string[] parts = line.Split(new char[] { ':', ',', ' ', '<', '/' });
                            item.StartTime = item.StartTime.AddHours(Int32.Parse(parts[0]) + RefDate.Hour);
                            item.StartTime = item.StartTime.AddMinutes(Int32.Parse(parts[1]) + RefDate.Minute);
                            item.StartTime = item.StartTime.AddSeconds(Int32.Parse(parts[2]) + RefDate.Second);
                            item.StartTime = item.StartTime.AddMilliseconds(Int32.Parse(parts[3]) + RefDate.Millisecond);

                            item.EndTime = item.EndTime.AddHours(Int32.Parse(parts[5]) + RefDate.Hour);
                            item.EndTime = item.EndTime.AddMinutes(Int32.Parse(parts[6]) + RefDate.Minute);
                            item.EndTime = item.EndTime.AddSeconds(Int32.Parse(parts[7]) + RefDate.Second);
                            item.EndTime = item.EndTime.AddMilliseconds(Int32.Parse(parts[8]) + RefDate.Millisecond);

                            // Optional placement values follow a w marker at piece 10 and fill x,
                            // y, width and lines from pieces 11 to 14.
                            if ((parts.Length >= 15) && (parts[10].Equals("w")))
                            {
                                item.x = Int32.Parse(parts[11]);
                                item.y = Int32.Parse(parts[12]);
                                item.width = Int32.Parse(parts[13]);
                                item.lines = Int32.Parse(parts[14]);
                            }

                            bool FirstLine = true;
                            line = sr.ReadLine();
                            // Text lines run to the next blank line or the end of the file and are
                            // joined with '|'.
                            while (line != null && line != "")
                            {
                                if (FirstLine)
                                {
                                    FirstLine = false;
                                    item.Text = line;
                                }
                                else
                                    item.Text = item.Text + '|' + line;

                                line = sr.ReadLine();
                            }
                        }
                    }
                    else //*.SUB file
                    {
                        // Split into at most five pieces, so braces inside the text stay in the
                        // last piece: {100}{200}Hello gives "", 100, "", 200, Hello. At 25 fps the
                        // start is then 100 / 25 = 4 seconds after RefDate.
                        string[] parts = line.Split(new char[] { '{', '}' }, 5); //Split by '{' and '}'
                        item.StartTime = RefDate;
                        item.StartTime = item.StartTime.AddSeconds(float.Parse(parts[1]) / fps);
                        item.EndTime = RefDate;
                        item.EndTime = item.EndTime.AddSeconds(float.Parse(parts[3]) / fps);
                        item.Text = parts[parts.Length - 1];
                        item.Text = item.Text.Replace("{Y:i}", "<i>");
                        item.Text = item.Text.Replace("{Y:b}", "<b>");
                        item.Text = item.Text.Replace("{Y:bi}", "<b><i>");
                        // After the known style codes become tags, only the text after the last
                        // remaining brace is kept, so {y:u}Hello becomes Hello.
                        parts = item.Text.Split(new char[] { '{', '}' });
                        item.Text = parts[parts.Length - 1];
                    }
                    item.Include = true;
                    // Entries with empty text are dropped.
                    if (item.Text.Length != 0)
                        List.Add(item);

                    line = sr.ReadLine();
                }

                myEnumerator = List.GetEnumerator();
                // Moves to the first entry; on an empty list this returns false and the enumerator
                // has no current item.
                myEnumerator.MoveNext();
            }
            catch
            {
                // On any read error the list holds one excluded placeholder, whose message gives
                // the number of entries read before the error.
                Subtitle item = new Subtitle();

                item.StartTime = RefDate;
                item.EndTime = RefDate;
                item.Text = "Error reading subtitle number " + List.Count.ToString();
                item.Include = false;

                List.Clear();
                List.Add(item);

                myEnumerator = List.GetEnumerator();
                myEnumerator.MoveNext();
            }
        }

        public int GetNoOfSubtitles()
        {
            return List.Count;
        }

        public string GetSubtitleText(int Index)
        {
            return (List[Index] as Subtitle).Text;
        }

        public int GetStartTime(int Index)
        {
            if (Index >= List.Count)
                return 0;

            Subtitle sub = (Subtitle)List[Index];
            // Milliseconds since midnight, ignoring the date: 01:02:03.450 gives ((3600 + 120 + 3)
            // * 1000) + 450 = 3723450. Only indexes past the end are guarded, and they return 0.
            return ((((sub.StartTime.Hour * 3600) + (sub.StartTime.Minute * 60) + (sub.StartTime.Second)) * 1000) + sub.StartTime.Millisecond);
        }

        public DateTime GetStartTime(int Index, bool InDateTimeFormat)
        {
            if (Index >= List.Count)
                return new DateTime(1970, 2, 28, 0, 0, 0);

            return ((Subtitle)List[Index]).StartTime;
        }

        public DateTime GetEndTime(int Index, bool InDateTimeFormat)
        {
            if (Index >= List.Count)
                return new DateTime(1970, 2, 28, 0, 0, 0);

            return ((Subtitle)List[Index]).EndTime;
        }
    }
}
