/*
 * Wraps a library bookmark in a tree of wrapper nodes that are built lazily. A root node comes
 * from the (id, viewer) constructor: LoadBookmark binds it to entry id of the loaded document's
 * bookmark collection and reads its title and destination eagerly. Parent, Previous, Next and
 * Children create wrapper nodes on first access through CreateWrapper and cache them in fields.
 * Each new node gets this node's Viewer and Document, so it can resolve its own relatives and page
 * numbers. When no library bookmark is bound, every getter just returns its cached field.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Bookmarks;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Attachments;
using LanvoDex;
using System.Drawing;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// PdfDocument Bookmark.
    /// </summary>
    public class PdfDocumentBookmark
    {
        #region Private Fields
        /// <summary>
        /// The library bookmark being wrapped. When it is null, every getter returns its stored
        /// field without any lookup.
        /// </summary>
        PdfBookmark _currentBookmark;
        /// <summary>
        /// Cached destination. Once it is set, whether by LoadBookmark or by the first Destination
        /// read, it is never recomputed.
        /// </summary>
        PdfPagePonit _destination;
        string _title;
        PdfDocumentTextStyle _style;
        Color _color;
        /// <summary>
        /// Needed to reach LoadedDocument, both to turn a destination page into an index and, in
        /// LoadBookmark, to find the bookmark collection.
        /// </summary>
        PdfDocumentViewer _viewer;
        /// <summary>
        /// Passed to GetParent, GetPrevious and GetNext, so navigation from a node relies on this
        /// being set.
        /// </summary>
        PdfDocument _document;
        byte _data;
        /// <summary>
        /// Index into the loaded document's bookmark collection. It is used only by LoadBookmark.
        /// </summary>
        int _id;
        PdfDocumentBookmark _parent;
        PdfDocumentBookmark _previous;
        PdfDocumentBookmark _next;
        List<PdfDocumentBookmark> _children;
        #endregion

        #region Internal Properties
        /// <summary>
        /// Viewer of PdfDocument.
        /// </summary>
        internal PdfDocumentViewer Viewer
        {
            get
            {
                return _viewer;
            }
            set
            {
                _viewer = value;
            }
        }

        /// <summary>
        /// Current PdfDocument.
        /// </summary>
        internal PdfDocument Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Title of bookmark.
        /// </summary>
        public string Title
        {
            get
            {
                // A title from the setter that is non-empty takes precedence. A null or empty one
                // falls back to the bound bookmark's title, which is then cached.
                if (_currentBookmark != null && String.IsNullOrEmpty(_title))
                    _title = _currentBookmark.Title;
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Style of bookmark title in Pdf file.
        /// </summary>
        public PdfDocumentTextStyle Style
        {
            get
            {
                // When bound, the style is re-read and converted on every access. When unbound,
                // the last stored value is returned, which is the default if nothing was ever
                // stored.
                if (_currentBookmark != null)
                {
                    PdfTextStyle pts = _currentBookmark.DisplayStyle;
                    PdfDocumentTextStyle style = (PdfDocumentTextStyle)pts;
                    _style = style;
                }
                return _style;
            }
        }

        /// <summary>
        /// Color of bookmark title in Pdf file.
        /// </summary>
        public Color Color
        {
            get
            {
                // Re-read on each access and converted from the library RGB color to a
                // System.Drawing Color by an explicit cast.
                if (_currentBookmark != null)
                {
                    PdfRGBColor prc = _currentBookmark.Color;
                    Color color = (Color)prc;
                    _color = color;
                }
                return _color;
            }
        }

        /// <summary>
        /// Id of bookmark.
        /// </summary>
        internal int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Destination of bookmark.
        /// </summary>
        public PdfPagePonit Destination
        {
            get
            {
                if (_currentBookmark != null)
                {
                    // Computed only on the first read. A missing destination returns null without
                    // caching, so later reads query the bookmark again.
                    if (_destination == null)
                    {
                        PdfDestination destination = _currentBookmark.Destination;
                        if (destination == null)
                            return null;
                        PointF point = destination.Location;
                        PdfUnitConvertor convertor = new PdfUnitConvertor();
                        // The destination location is stored in PDF points and converted to pixels
                        // for the viewer.
                        point = convertor.ConvertToPixels(point, PdfGraphicsUnit.Point);
                        PdfPageBase page = destination.Page;
                        // Relies on _viewer being set, as it is for nodes built by CreateWrapper
                        // or the id constructor.
                        int pageNumber = _viewer.LoadedDocument.Pages.IndexOf(page);
                        for (int i = 0; i < _viewer.LoadedDocument.Pages.Count; i++)
                        {
                            // Scanning with == overrides the IndexOf result with the first
                            // matching position; if nothing matches, the IndexOf value stands. For
                            // example, if the page is third in the collection, pageNumber becomes
                            // 2.
                            if (_viewer.LoadedDocument.Pages[i] == page)
                            {
                                pageNumber = i;
                                break;
                            }
                        }
                        _destination = new PdfPagePonit(pageNumber, point);
                    }
                }

                return _destination;
            }
        }

        /// <summary>
        /// Parent node of current bookmark.
        /// </summary>
        public PdfDocumentBookmark Parent
        {
            get
            {
                if (_currentBookmark != null)
                {
                    if (_parent == null)
                    {
                        // A node with no parent returns null and nothing is cached, so each later
                        // read asks the library again.
                        PdfBookmark parent = _currentBookmark.GetParent(Document);
                        if (parent == null)
                            return null;
                        _parent = CreateWrapper(parent, this._viewer);
                        _parent.Viewer = Viewer;
                        // CreateWrapper sets only the viewer, so Document must be copied here or
                        // the new node could not find its own relatives.
                        _parent.Document = Document;
                    }
                }
                return _parent;
            }
        }

        /// <summary>
        /// The sibling node of current bookmark.
        /// </summary>
        public PdfDocumentBookmark Previous
        {
            get
            {
                PdfDocumentBookmark _parentNode;
                if (_currentBookmark != null)
                {
                    if (_previous == null)
                    {
                        // Looks up the previous sibling within Document. A null result returns
                        // null and leaves _previous unset.
                        PdfBookmark pon = _currentBookmark.GetPrevious(Document);
                        _parentNode = CreateWrapper(pon, this._viewer);
                        if (pon == null)
                            return null;
                        _previous = _parentNode;
                        _previous.Viewer = Viewer;
                        _previous.Document = Document;
                    }
                }
                return _previous;
            }
        }

        /// <summary>
        /// The sibling node of current bookmark.
        /// </summary>
        public PdfDocumentBookmark Next
        {
            get
            {
                if (_currentBookmark != null)
                {
                    if (_next == null)
                    {
                        // Looks up the next sibling within Document. As with Parent, a missing
                        // sibling is not cached.
                        PdfBookmark next = _currentBookmark.GetNext(Document);
                        if (next == null)
                            return null;
                        _next = CreateWrapper(next, this._viewer);
                        _next.Viewer = Viewer;
                        _next.Document = Document;
                    }
                }
                return _next;
            }
        }

        /// <summary>
        /// The child nodes of current node in type of PdfDocumentBookmark.
        /// </summary>
        public List<PdfDocumentBookmark> Children
        {
            get
            {
                List<PdfDocumentBookmark> docBookmark;
                if (_currentBookmark != null)
                {
                    // The list is built once. A bound bookmark with no children caches an empty
                    // list, while an unbound node returns null because _children is never
                    // assigned.
                    if (_children == null)
                    {
                        docBookmark = new List<PdfDocumentBookmark>();
                        if (_currentBookmark.Count > 0)
                        {
                            // Children keep the library's order, from index 0 to Count-1, and each
                            // gets this node's Viewer and Document.
                            for (int i = 0; i < _currentBookmark.Count; i++)
                            {
                                PdfBookmark bookmark = _currentBookmark[i];
                                PdfDocumentBookmark _node = CreateWrapper(bookmark, this._viewer);
                                _node.Viewer = Viewer;
                                _node.Document = Document;
                                docBookmark.Add(_node);
                            }
                        }
                        _children = docBookmark;
                    }
                }
                return _children;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Binds an existing library bookmark without setting a viewer or document. Those must be
        /// assigned before Destination or navigation is read.
        /// </summary>
        internal PdfDocumentBookmark(PdfBookmark bookmark)
        {
            this._currentBookmark = bookmark;
        }

        internal PdfDocumentBookmark()
        {
        }

        /// <summary>
        /// Reads the document from the viewer before LoadBookmark, which depends on both _viewer
        /// and _id being set.
        /// </summary>
        internal PdfDocumentBookmark(int id, PdfDocumentViewer viewer)
        {
            _viewer = viewer;
            _id = id;
            _document = _viewer.LoadedDocument;
            LoadBookmark();
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Set current bookmark.
        /// </summary>
        internal void LoadBookmark()
        {
            if (_viewer != null)
            {
                // Nothing is bound unless a document with pages is loaded. The node then stays
                // empty, and its getters return defaults or null.
                if (_viewer.PageCount > 0)
                {
                    PdfBookmarkCollection boobmars = _viewer.LoadedDocument.Bookmarks;
                    // An id outside the collection leaves the node unbound. For example, with 3
                    // bookmarks only ids 0 to 2 load.
                    if (boobmars.Count > _id)
                    {
                        PdfBookmark bookmark = boobmars[_id];
                        _currentBookmark = bookmark;
                        _title = bookmark.Title;
                        PdfDestination des = bookmark.Destination;
                        if (des != null)
                        {
                            PdfPageBase page = des.Page;
                            int pageNumber = _viewer.LoadedDocument.Pages.IndexOf(page);
                            for (int i = 0; i < _viewer.LoadedDocument.Pages.Count; i++)
                            {
                                if (_viewer.LoadedDocument.Pages[i] == page)
                                {
                                    pageNumber = i;
                                    break;
                                }
                            }
                            PointF point = des.Location;
                            // Uses the same point-to-pixel conversion and page-index lookup as the
                            // Destination getter, so both paths yield the same PdfPagePonit.
                            point = new PdfUnitConvertor().ConvertToPixels(point, PdfGraphicsUnit.Point);
                            _destination = new PdfPagePonit(pageNumber, point);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Convert PdfBookmark to PdfDocumentBookmark.
        /// </summary>
        /// <param name="pdfBookmark">bookmark instance.</param>
        /// <param name="viewer">current <see cref="PdfDocumentViewer"/>.</param>
        /// <returns>a new instance of PdfDocumentBookmark.</returns>
        internal PdfDocumentBookmark CreateWrapper(PdfBookmark pdfBookmark, PdfDocumentViewer viewer)
        {
            // Uses the parameterless constructor, so the result has no id or document. Callers set
            // Document themselves.
            PdfDocumentBookmark pdfDocBookmark =
                new PdfDocumentBookmark();
            pdfDocBookmark._viewer = viewer;
            pdfDocBookmark._currentBookmark = pdfBookmark;

            return pdfDocBookmark;
        }
        #endregion
    }
}
