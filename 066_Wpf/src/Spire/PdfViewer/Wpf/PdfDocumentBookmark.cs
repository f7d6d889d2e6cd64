/*
 * Presents one bookmark from the loaded PDF as a node that can be navigated to its parent,
 * siblings and children. There are two ways to build a node. The (id, viewer) constructor takes
 * the top-level bookmark at that index and fills in its title and destination at once.
 * CreateBookmark wraps any given PdfBookmark, and the navigation getters then copy Viewer and
 * Document onto each new node. Navigation results are built on first access and cached once found,
 * and they use viewer.LoadedDocument, so the viewer must be set before they are read. Destinations
 * are converted from PDF points to pixels, and their page index is found by matching page
 * references.
 */
using LanvoDex.Bookmarks;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex;

namespace Spire.PdfViewer.Wpf
{
    public class PdfDocumentBookmark
    {
        #region fields
        private PdfBookmark bookmark;
        private PdfPagePonit destination;
        private PdfDocumentTextStyle style;
        private string title;
        private Color color;
        private PdfDocumentViewer viewer;
        private int id;
        private PdfDocumentBookmark parent;
        private PdfDocumentBookmark previous;
        private PdfDocumentBookmark next;
        private List<PdfDocumentBookmark> children;
        #endregion

        #region internal
        /// <summary>
        /// Navigation getters pass this viewer on to every node they create.
        /// </summary>
        internal PdfDocumentViewer Viewer
        {
            get { return viewer; }
            set { viewer = value; }
        }

        /// <summary>
        /// CreateBookmark leaves this unset, so callers that build related nodes copy it over
        /// themselves.
        /// </summary>
        internal PdfDocumentSource Document { get; set; }
        #endregion

        #region public members
        public string Title
        {
            get
            {
                // A non-empty title, whether set or cached, takes priority over the bookmark's
                // title. Setting null or an empty string makes the next read fall back to the
                // bookmark's title again.
                if (string.IsNullOrEmpty(title))
                {
                    if (bookmark != null)
                    {
                        title = bookmark.Title;
                    }
                }
                return title;
            }
            set
            {
                title = value;
            }
        }

        public PdfDocumentTextStyle Style
        {
            get
            {
                // The style is re-read and cast to the viewer's style type on every call, not
                // cached for later use.
                if (bookmark != null)
                {
                    PdfTextStyle textStyle = bookmark.DisplayStyle;
                    style = (PdfDocumentTextStyle)textStyle;
                }
                return style;
            }
        }

        public Color Color
        {
            get
            {
                // Without a bookmark this returns the last computed colour, or an all-zero colour
                // if none was ever computed.
                if (bookmark != null)
                {
                    PdfRGBColor rgbColor = bookmark.Color;
                    // Alpha comes from the colour in its System.Drawing form, while red, green and
                    // blue come from its bytes.
                    Color result = new Color()
                    {
                        A = ((System.Drawing.Color)rgbColor).A,
                        R = rgbColor.RedByte,
                        G = rgbColor.GreenByte,
                        B = rgbColor.BlueByte
                    };
                    color = result;
                }
                return color;
            }
        }

        internal int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public PdfPagePonit Destination
        {
            get
            {
                // The destination is computed once and then reused, including the value that
                // Initialize may have stored already.
                if (bookmark != null && destination == null)
                {
                    PdfDestination pdfDestination = bookmark.Destination;
                    if (pdfDestination == null)
                    {
                        // A bookmark without a destination yields null and stores nothing, so each
                        // later read asks the bookmark again.
                        return null;
                    }
                    System.Drawing.PointF location = pdfDestination.Location;
                    Point point = new Point()
                    {
                        X = location.X,
                        Y = location.Y
                    };
                    PdfUnitConvertor convertor = new PdfUnitConvertor();
                    System.Drawing.PointF pt = new System.Drawing.PointF((float)point.X, (float)point.Y);
                    pt = convertor.ConvertToPixels(pt, PdfGraphicsUnit.Point);
                    point.X = pt.X;
                    point.Y = pt.Y;

                    PdfPageBase page = pdfDestination.Page;
                    // IndexOf gives a first guess. The loop then replaces it with the first
                    // position whose page is the same reference, so a match found by reference
                    // always wins.
                    int pageIndex = viewer.LoadedDocument.Pages.IndexOf(page);
                    int i = 0;
                    while (i < viewer.LoadedDocument.Pages.Count)
                    {
                        if (viewer.LoadedDocument.Pages[i] == page)
                        {
                            pageIndex = i;
                            break;
                        }
                        i++;
                    }
                    destination = new PdfPagePonit(pageIndex, point);
                }
                return destination;
            }
        }

        public PdfDocumentBookmark Parent
        {
            get
            {
                // Only a parent that is found gets cached. A top-level bookmark, whose parent
                // lookup returns null, repeats the lookup on every read.
                if (parent == null)
                {
                    if (bookmark != null)
                    {
                        PdfBookmark parentBookmark = bookmark.GetParent(viewer.LoadedDocument);
                        if (parentBookmark != null)
                        {
                            // CreateBookmark already sets the viewer, but Document must be copied
                            // here because CreateBookmark does not set it.
                            PdfDocumentBookmark result = CreateBookmark(parentBookmark, viewer);
                            parent = result;
                            parent.Viewer = Viewer;
                            parent.Document = Document;
                        }
                    }
                }
                return parent;
            }
        }

        public PdfDocumentBookmark Previous
        {
            get
            {
                // As with Parent, a missing previous sibling is looked up again on each read.
                if (previous == null)
                {
                    if (bookmark != null)
                    {
                        PdfDocumentBookmark result = null;
                        PdfBookmark previousBookmark = bookmark.GetPrevious(viewer.LoadedDocument);
                        if (previousBookmark != null)
                        {
                            result = CreateBookmark(previousBookmark, viewer);
                            previous = result;
                            previous.Viewer = Viewer;
                            previous.Document = Document;
                        }
                    }
                }
                return previous;
            }
        }

        public PdfDocumentBookmark Next
        {
            get
            {
                // The next sibling is cached only when it exists. The last bookmark at a level
                // queries the document each time.
                if (next == null && bookmark != null)
                {
                    PdfBookmark nextBookmark = bookmark.GetNext(viewer.LoadedDocument);
                    if (nextBookmark != null)
                    {
                        PdfDocumentBookmark result = CreateBookmark(nextBookmark, viewer);
                        next = result;
                        next.Viewer = Viewer;
                        next.Document = Document;
                    }
                }
                return next;
            }
        }

        public List<PdfDocumentBookmark> Children
        {
            get
            {
                // The list is cached even when it is empty, so a bookmark with no children yields
                // an empty list rather than null. A node with no bookmark yields null.
                if (children == null)
                {
                    if (bookmark != null)
                    {
                        List<PdfDocumentBookmark> list = new List<PdfDocumentBookmark>();
                        if (bookmark.Count > 0)
                        {
                            int i = 0;
                            // Children are wrapped in the bookmark's own index order, each one
                            // getting this node's Viewer and Document.
                            while (i < bookmark.Count)
                            {
                                PdfBookmark childBookmark = bookmark[i];

                                PdfDocumentBookmark child = CreateBookmark(childBookmark, viewer);
                                child.Viewer = Viewer;
                                child.Document = Document;
                                list.Add(child);
                                i++;
                            }
                        }
                        children = list;
                    }
                }
                return children;
            }
        }
        #endregion

        #region ctor
        internal PdfDocumentBookmark(PdfBookmark bookmark)
        {
            this.bookmark = bookmark;
        }
        internal PdfDocumentBookmark()
        {
        }
        /// <summary>
        /// Document is set to the loaded document's PDFStandard value, and Initialize then resolves
        /// the bookmark for this id.
        /// </summary>
        internal PdfDocumentBookmark(int id, PdfDocumentViewer viewer)
        {
            this.viewer = viewer;
            this.id = id;
            Document = this.viewer.LoadedDocument.PDFStandard;
            Initialize();
        }
        #endregion

        #region internal members
        internal void Initialize()
        {
            // If there is no viewer, the viewer has no pages, or the id is not below the number of
            // top-level bookmarks, the node stays empty. For example, with three top-level
            // bookmarks, id 3 leaves bookmark null and every getter returns its default.
            if (viewer != null && viewer.PageCount > 0)
            {
                PdfBookmarkCollection bookmarks = viewer.LoadedDocument.Bookmarks;
                if (bookmarks.Count > id)
                {
                    // Only top-level bookmarks are reached through an id; nested ones come from
                    // Children.
                    PdfBookmark current = bookmarks[id];
                    bookmark = current;
                    title = current.Title;
                    PdfDestination pdfDestination = current.Destination;
                    if (pdfDestination != null)
                    {
                        PdfPageBase page = pdfDestination.Page;
                        int pageIndex = viewer.LoadedDocument.Pages.IndexOf(page);
                        // This is the same page matching as in the Destination getter: a page
                        // found by reference replaces the IndexOf result.
                        int i = 0;
                        while (i < viewer.LoadedDocument.Pages.Count)
                        {
                            if (viewer.LoadedDocument.Pages[i] == page)
                            {
                                pageIndex = i;
                                break;
                            }
                            i++;
                        }
                        Point point = new Point()
                        {
                            X = pdfDestination.Location.X,
                            Y = pdfDestination.Location.Y
                        };
                        // Like the Destination getter, this converts the location from PDF points
                        // to pixels. Because the Destination getter only computes when nothing is
                        // cached, any bookmark built through this path returns these values.
                        System.Drawing.PointF pt = new PdfUnitConvertor().ConvertToPixels(new System.Drawing.PointF((float)point.X, (float)point.Y), PdfGraphicsUnit.Point);
                        point.X = pt.X;
                        point.Y = pt.Y;
                        destination = new PdfPagePonit(pageIndex, point);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a bare node with id 0 and no Document, and Initialize is not run on it. The
        /// title and destination are instead read lazily from the wrapped bookmark.
        /// </summary>
        internal PdfDocumentBookmark CreateBookmark(PdfBookmark bookmark, PdfDocumentViewer viewer)
        {
            return new PdfDocumentBookmark()
            {
                viewer = viewer,
                bookmark = bookmark
            };
        }
        #endregion

    }
}
