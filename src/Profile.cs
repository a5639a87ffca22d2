/*
 * Holds one named set of subtitle font and layout settings, with default values filled in by the
 * constructor.
 */
namespace SubtitleCreator
{
    public class Profile
    {
        public string Name;
        public string FontName;
        public int FontSize;
        public string FontStyle;
        public int Outline;
        public int DistanceToLeftBorder;
        public int DistanceToTopBorder;
        public int Width;
        public float StretchInX;
        public float StretchInY;
        public float LineHeight;
        public bool IsWrap;
        public bool IsVerticalFont;
        public int maxLinesPerSubtitle;
        public int VerticalAlignment;

     

        /// <summary>
        /// VerticalAlignment is not assigned here, so it keeps the int default of zero.
        /// </summary>
        public Profile()
        {
            Name = "Default";
            FontName = "Arial Narrow";
            FontSize = 22;
            FontStyle = "Bold";
            Outline = 3;
            // With left offset 50 and width 560, the text area ends at 610 horizontally.
            DistanceToLeftBorder = 50;
            DistanceToTopBorder = 400;
            Width = 560;
            StretchInX = 1.0F;
            StretchInY = 1.0F;
            LineHeight = 1.0F;
            IsWrap = true;
            IsVerticalFont = false;
            maxLinesPerSubtitle = 2;
        }
    }
}
