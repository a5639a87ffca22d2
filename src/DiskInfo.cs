/*
 * Declares three plain value types with public fields and no behaviour: a name and URL pair, a
 * record of program and cell counts, playback time, stream status arrays, linked numbers, playback
 * mode, still time and a colour table, and an hour, minute, second and millisecond time.
 */
using System.Security;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace SubtitleCreator
{
    public struct SubtitleDownload
    {
        public string Name;
        public string URL;
    }

    public struct PGC
    {
        public byte Programs;
        public byte Cells;
        public uint PlaybackTime;
        public uint ProhibitedUserOperations;
        public short[] AudioStreamStatus;
        public uint[] SubpictureStreamStatus;
        public short nextPGCnumber;
        public short prevPGCnumber;
        public short GoUpPGCnumber;
        public byte PGCPlaybackMode;
        public byte StillTimeInSeconds;
        public Color[] Colors;
    }

    public struct TIME
    {
        public int Hour;
        public int Minute;
        public int Second;
        public int MilliSecond;
    }
}
