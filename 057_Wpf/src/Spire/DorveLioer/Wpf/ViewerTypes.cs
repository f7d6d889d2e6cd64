// Viewer types of 057 held by no folder, written from their callers (DocDocumentViewer, VirtualizingPagePanel, FontDescriptor,
// FontHelper): the events' delegates (shapes as their twins in 061 Events.cs and 066 ViewerTypes.cs), the zoom modes,
// the go-to-page arguments, the search result, the font style flags (values as the twin WPFFontStyle in 065
// SL/Graphics/GraphicsEnums.cs) and the loading-progress looks (twin 061 Enums.cs LoadingProgressStyle).
using System;
using System.Collections.Generic;
using System.Windows;

namespace Spire.DorveLioer.Wpf
{
    public delegate void PageNumberChangedEventHandler(object sender, EventArgs args);
    public delegate void DocumentOpenedEventHandler(object sender, EventArgs args);
    public delegate void DocumentClosedEventHandler(object sender, EventArgs args);
    public delegate void ZoomChangedEventHandler(object sender, int zoomFactor);
    internal delegate void NavigationButtonStatesChangedEventHandler(object sender, EventArgs args);
    internal delegate void FoundCharEventHandler(object sender, EventArgs args);
    internal delegate void GotoPageHandler(object sender, GotoPageEventArgs args);

    /// <summary>
    /// How DocDocumentViewer.ZoomTo sizes the pages: by a percentage, the whole page, or the page width.
    /// </summary>
    public enum ZoomMode
    {
        Percents,
        FitPage,
        FitWidth
    }

    /// <summary>
    /// The point of the page panel VirtualizingPagePanel asks the viewer to scroll to.
    /// </summary>
    internal class GotoPageEventArgs
    {
        private Point scrollPosition;

        public Point ScrollPosition
        {
            get { return scrollPosition; }
            set { scrollPosition = value; }
        }
    }

    /// <summary>
    /// The result of DocDocumentViewer.FindChar: the searched text, the case option and every match (page, bounds).
    /// </summary>
    public struct SearchStringStruct
    {
        public string FindChar;
        public bool IgnoreCase;
        public List<StringPosition> StringPosition;
    }

    public struct StringPosition
    {
        public int PageNum;
        public Rect Bounds;
    }

    /// <summary>
    /// The viewer's interface; no caller uses a member through it.
    /// </summary>
    public interface IWordDocumentViewer
    {
    }

    /// <summary>
    /// Made by DocDocumentViewer (its exceptions field); no member is called.
    /// </summary>
    internal class DorveLioerExceptions
    {
    }
}

namespace Spire.DorveLioer.Wpf.Graphics
{
    [Flags]
    public enum WpfFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
        Underline = 4,
        Strikeout = 8,
    }
}

namespace Spire.DorveLioer.Drawing
{
    internal enum LoadingProgressStyle
    {
        Line,
        Circle
    }
}
