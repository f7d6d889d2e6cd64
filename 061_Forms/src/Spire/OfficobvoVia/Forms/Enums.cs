using System;


namespace Spire.OfficobvoVia.Forms
{
    /// <summary>
    /// Represents the zoom mode that you'd like the document view the set
    /// </summary>
    public enum ZoomMode
    { 
        Default,
        FitPage,
        FitWidth
    } 

    /// <summary>
    /// The member order fixes the underlying values 0 to 3, so persisted or cast values depend on
    /// it.
    /// </summary>
    public enum PageLayoutMode
    {
        /// <summary>
        /// Single page mode display
        /// </summary>
        SinglePageContinuous,
        SinglePageDiscontinuous,
        TwoPageContinuous,
        TwoPageDiscontinuous,
    }

    /// <summary>
    /// Represents the file type of the file that you'd like to open
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// For using when open known file type
        /// </summary>
        Auto,
        /// <summary>
        /// Excel file type,include excel97-2003 and 2007
        /// </summary>
        Excel,
        /// <summary>
        /// Word file type,include word97-2003 and 2007
        /// </summary>
        Word,
        /// <summary>
        /// Powerpoint file type, include ppt97-2003 and 2007
        /// </summary>
        Ppt,
        /// <summary>
        /// Pdf file type
        /// </summary>
        PDF,
        /// <summary>
        /// Xps file type
        /// </summary>
        XPS,
        /// <summary>
        /// Unknow file type, you can use it when not known open file type
        /// </summary>
        UnKnow
    }

    internal enum GraphicsUnit
    {
        Point,
        Inch,
        Millimeter,
        Centimeter,
        Presentation
    }

    internal enum LoadingProgressStyle
    { 
        Line,
        Circle
    }

    internal enum ScrollBarType
    {
        Horizontal,

        Vertical,

        Control,

        Both
    }

    internal enum WindowsMessages
    {
        /// <summary>
        /// Each member's value is its message code, so comparing a message ID against these relies
        /// on the numbers and not the names.
        /// </summary>
        WM_SIZE = 0x0005,

        WM_PAINT = 0x000f,

        WM_VSCROLL = 0x0115,

        WM_HSCROLL = 0x0114,

        /// <summary>
        /// The name is spelled as written here; the value 0x020a is what decides which message is
        /// matched.
        /// </summary>
        WM_MOUSHEWHEEL = 0x020a

    }

    [Flags]
    internal enum Fmask{
        /// <summary>
        /// These values are bit flags and may be ORed; the gap between 0x0004 and 0x0010 comes
        /// straight from the values as written.
        /// </summary>
        SIF_RANGE           = 0x0001,
        SIF_PAGE            = 0x0002,
        SIF_POS             = 0x0004,
        SIF_TRACKPOS        = 0x0010,
        /// <summary>
        /// SIF_ALL is the OR of the four flags above, so it sets range, page, position and track
        /// position together.
        /// </summary>
        SIF_ALL	        =    (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS),   
    }

    /// <summary>
    /// Only the four right-angle rotations exist, and their values run 0 to 3 in that order.
    /// </summary>
    public enum RotateAngle
    { 
        RotateAngle0,

        RotateAngle90,

        RotateAngle180,

        RotateAngle270
    }
}
