// Replacement for UtilityLibrary.WinControls.OutlookBar/OutlookBarBand: a WinForms panel and band with the properties 047 sets.
using System.Drawing;
using System.Windows.Forms;

namespace UtilityLibrary.WinControls
{
    public enum BorderType
    {
        None
    }

    public enum IconView
    {
        Large
    }

    /// <summary>A navigation bar: a panel holding its bands; 047 sets its look and docks it (no band is added).</summary>
    public class OutlookBar : Panel
    {
        public int AnimationSpeed { get; set; }

        public Bitmap BackgroundBitmap { get; set; }

        public BorderType BorderType { get; set; }

        public bool FlatArrowButtons { get; set; }

        public Color LeftTopColor { get; set; }

        public Color RightBottomColor { get; set; }
    }

    /// <summary>One band of an OutlookBar: its caption colour, background and icon lists.</summary>
    public class OutlookBarBand : Control
    {
        public Color Background { get; set; }

        public IconView IconView { get; set; }

        public ImageList LargeImageList { get; set; }

        public ImageList SmallImageList { get; set; }

        public Color TextColor { get; set; }
    }
}
