/*
 * Wraps an outline item dictionary from a loaded document and reads its properties on demand from
 * that dictionary through the cross table, while setters pass to the base bookmark or write keys
 * back into the dictionary. Destination is parsed on first access from either a Dest entry or the
 * D entry of an A action. Named destinations are looked up through the loaded document, and the
 * result is stored in base.Destination so later reads reuse it. Sibling navigation uses a list
 * position first and falls back to the Next or Prev keys, and the child list is filled on demand
 * by LoadChildren.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LanvoDex.Bookmarks
{
    /// <summary>
    /// Represents a bookmark read from the outline of an existing document.
    /// </summary>
    public class PdfBookmarkWidget : PdfBookmark
    {
        #region Constructors

        /// <summary>
        /// Only hands the dictionary and cross table to the base; nothing is parsed here, and every
        /// property reads them when accessed.
        /// </summary>
        internal PdfBookmarkWidget(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
            : base(dictionary, crossTable)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the destination to be displayed when the bookmark is examined.
        /// </summary>
        /// <remarks>The value is a <see cref="PdfDestination"/> object either describing the view of the
        /// document that is to appear when the user examines the bookmark, or specifying an
        /// <see cref="PdfAction"/> that is to be performed.</remarks>
        public override PdfDestination Destination
        {
            // The getter parses and caches; once base.Destination is non-null, GetDestination
            // returns it without reparsing the dictionary.
            get { return GetDestination(); }
            set { base.Destination = value; }
        }

        /// <summary>
        /// Gets or sets the title of the bookmark.
        /// </summary>
        /// <remarks>The value is the text of the bookmark. </remarks>
        public override string Title
        {
            get
            {
                string title;
                // A missing Title key yields an empty string rather than null.
                if (Dictionary.ContainsKey(PdfKeys.Title))
                {
                    // Resolved through the cross table so that an indirect reference to the string
                    // is followed.
                    PdfString stringMember = CrossTable.ResolveObject(Dictionary.GetValue(PdfKeys.Title))
                        as PdfString;
                    title = stringMember.Text;
                }
                else
                    title = string.Empty;
                return title;
            }
            set { base.Title = value; }
        }

        /// <summary>
        /// Gets or sets the color of the bookmark text as it is displayed on the screen.
        /// </summary>
        public override PdfRGBColor Color
        {
            get
            {
                PdfRGBColor color;
                const string colorKey = PdfKeys.Color;
                // Without a Color key the text is reported as black, all three channels 0.
                if (Dictionary.ContainsKey(colorKey))
                {
                    PdfArray colorMember = CrossTable.ResolveReference(Dictionary.GetValue(colorKey)) as PdfArray;
                    // Components are read by position 0, 1 and 2 as red, green and blue from the
                    // resolved array, each taken through GetIndex.
                    float red = (colorMember.GetElement(0) as PdfNumber).GetIndex();
                    float green = (colorMember.GetElement(1) as PdfNumber).GetIndex();
                    float blue = (colorMember.GetElement(2) as PdfNumber).GetIndex();
                    color = new PdfRGBColor(red, green, blue);
                }
                else
                    color = new PdfRGBColor((byte)0, (byte)0, (byte)0);

                return color;
            }
            // SetColor writes a new three-number array, replacing any existing Color entry.
            set { SetColor(value); }
        }

        /// <summary>
        /// Gets or sets the text style of the bookmark as it is displayed on the screen.
        /// </summary>
        public override PdfTextStyle DisplayStyle
        {
            get { return GetTextStyle(); }
            set { SetTextStyle(value); }
        }
        /// <summary>
        /// Next and Previous are computed on every read from list position and dictionary keys;
        /// values given to the setters go only to the base.
        /// </summary>
        internal override PdfBookmark Next
        {
            get { return GetNextBookmark(); }
            set { base.Next = value; }
        }
        internal override PdfBookmark Previous
        {
            get { return GetPreviousBookmark(); }
            set { base.Previous = value; }
        }
        internal override PdfBookmarkCollection Parent
        {
            get { return base.Parent; }
        }
        internal override List<PdfBookmarkCollection> List
        {
            get
            {
                // An empty base list triggers LoadChildren, and the same list instance taken
                // before that call is returned; a bookmark without children calls LoadChildren on
                // every read.
                List<PdfBookmarkCollection> list = base.List;
                if (list.Count == 0)
                    LoadChildren();
                return list;
            }
        }

        #endregion

        #region Implementations

        private void SetColor(PdfRGBColor value)
        {
            // Stores the three channel values of the PdfRGBColor as a float array under the Color
            // key.
            float[] f = new float[3] { value.Red, value.Green, value.Blue };
            PdfArray pdfArray = new PdfArray(f);
            Dictionary.SetProperty(PdfKeys.Color, pdfArray);
        }

        private void SetTextStyle(PdfTextStyle value)
        {
            // New flags are ORed with the flags already stored, so setting only adds flags.
            // Example: a stored F of 1 and a value of 2 write 3.
            int i = (int)GetTextStyle();
            i |= (int)value;
            Dictionary.SetProperty(PdfKeys.F, i);
        }

        private PdfDestination GetDestination()
        {
            // This branch runs only while no destination is cached, and when it runs it returns
            // before the action branch is reached.
            if (Dictionary.ContainsKey(PdfKeys.Dest) && base.Destination == null)
            {
                // The Dest value can be an explicit array, or a name or string that the loaded
                // document maps to an array through GetNamedDestination.
                PdfObject element = CrossTable.ResolveObject(Dictionary.GetValue(PdfKeys.Dest));
                PdfArray pdfArrayWidget = element as PdfArray;
                PdfName pdfName = element as PdfName;
                PdfString pdfString = element as PdfString;
                // When the document is not a PdfLoadedDocument, names and strings are not looked
                // up and pdfArrayWidget stays the direct array cast.
                PdfLoadedDocument doc = CrossTable.Document as PdfLoadedDocument;
                if (doc != null)
                {
                    if (pdfName != null)
                        pdfArrayWidget = doc.GetNamedDestination(pdfName);
                    else if (pdfString != null)
                        pdfArrayWidget = doc.GetNamedDestination(pdfString);
                }

                // The first array element is either a page reference or a page number; a number is
                // used as an index into the loaded document's Pages via GetStatus.
                PdfReferenceHolder pageReference = pdfArrayWidget.GetElement(0) as PdfReferenceHolder;
                PdfPageBase page = null;
                if (pageReference == null)
                {
                    if (pdfArrayWidget.GetElement(0) is PdfNumber)
                    {
                        PdfNumber pageIndex = pdfArrayWidget.GetElement(0) as PdfNumber;
                        page = (CrossTable.Document as PdfLoadedDocument).Pages[pageIndex.GetStatus()];
                        PdfName mode = pdfArrayWidget.GetElement(1) as PdfName;
                        // A missing mode name gives a fit-to-page destination, and only when a
                        // page was found.
                        if (mode == null)
                        {
                            if (page != null)
                            {
                                base.Destination = new PdfDestination(page);
                                base.Destination.Mode = PdfDestinationMode.FitToPage;
                            }
                        }
                        else if (mode.GetValue() == PdfKeys.XYZ)
                        {
                            // XYZ form: elements 2, 3 and 4 are left, top and zoom, and any of
                            // them can be absent.
                            PdfNumber left = pdfArrayWidget.GetElement(2) as PdfNumber;
                            PdfNumber top = pdfArrayWidget.GetElement(3) as PdfNumber;
                            PdfNumber zoom = pdfArrayWidget.GetElement(4) as PdfNumber;
                            float topPosition = 0;
                            if (top != null)
                            {
                                SizeF size = page.Size;
                                // Top is flipped against the page height: with a page 792 high and
                                // a top of 700, topPosition is 92.
                                topPosition = size.Height - top.GetIndex();
                            }
                            float leftPosition = 0;
                            if (left != null)
                                leftPosition = left.GetIndex();
                            base.Destination = new PdfDestination(page, new PointF(leftPosition, topPosition));
                            if (zoom != null)
                                base.Destination.Zoom = zoom.GetIndex();
                            // If any of the three numbers is missing, the destination is flagged
                            // with SetLocationSet(false); a missing left or top stays 0. Mode
                            // names other than XYZ build nothing in this branch.
                            if (left == null || top == null || zoom == null)
                                base.Destination.SetLocationSet(false);
                        }
                    }
                }
                else
                {
                    // Reference path: the page is resolved to its dictionary and matched to a
                    // loaded page by GetPageWidgetByRef, so page may stay null.
                    PdfDictionary pageDictionary = CrossTable.ResolveReference(pageReference) as PdfDictionary;
                    if (pageDictionary != null)
                        page = (CrossTable.Document as PdfLoadedDocument).Pages.GetPageWidgetByRef(pageDictionary);
                    PdfName mode = pdfArrayWidget.GetElement(1) as PdfName;
                    if (mode == null)
                    {
                        if (page != null)
                        {
                            base.Destination = new PdfDestination(page);
                            base.Destination.Mode = PdfDestinationMode.FitToPage;
                        }
                    }
                    else if (mode.GetValue() == PdfKeys.XYZ)
                    {
                        PdfNumber left = pdfArrayWidget.GetElement(2) as PdfNumber;
                        PdfNumber top = pdfArrayWidget.GetElement(3) as PdfNumber;
                        PdfNumber zoom = pdfArrayWidget.GetElement(4) as PdfNumber;
                        float topPosition = 0;
                        if (top != null)
                        {
                            // Without a page the raw top value is kept unflipped, since there is
                            // no height to subtract it from.
                            if (page != null)
                            {
                                SizeF size = page.Size;
                                topPosition = size.Height - top.GetIndex();
                            }
                            else
                                topPosition = top.GetIndex();
                        }
                        float leftPosition = 0;
                        if (left != null)
                            leftPosition = left.GetIndex();
                        base.Destination = new PdfDestination(page, new PointF(leftPosition, topPosition));
                        if (zoom != null)
                            base.Destination.Zoom = zoom.GetIndex();
                        if (left == null || top == null || zoom == null)
                            base.Destination.SetLocationSet(false);
                    }
                }
                // Returns what was built, which is null when the mode was not handled or no page
                // was found for a mode-less entry.
                return base.Destination;
            }

            // Reached only when there is no Dest key; the D entry of the action dictionary then
            // supplies the destination.
            if (Dictionary.ContainsKey(PdfKeys.A) && base.Destination == null)
            {
                PdfObject actionElement = CrossTable.ResolveObject(Dictionary.GetValue(PdfKeys.A));
                PdfDictionary dictAction = actionElement as PdfDictionary;
                actionElement = dictAction.GetValue(PdfKeys.D);
                // A reference holder is unwrapped with GetObject before the type checks, so a D
                // entry stored indirectly is still read.
                if (actionElement is PdfReferenceHolder)
                    actionElement = (actionElement as PdfReferenceHolder).GetObject();
                PdfArray arrayAction = actionElement as PdfArray;
                PdfName namedAction = actionElement as PdfName;
                PdfString stringAction = actionElement as PdfString;
                PdfLoadedDocument doc = CrossTable.Document as PdfLoadedDocument;
                if (doc != null)
                {
                    if (namedAction != null)
                        arrayAction = doc.GetNamedDestination(namedAction);
                    else if (stringAction != null)
                        arrayAction = doc.GetNamedDestination(stringAction);
                }

                // Without an array nothing is built and the method ends by returning null.
                if (arrayAction != null)
                {
                    PdfReferenceHolder pageReference = arrayAction.GetElement(0) as PdfReferenceHolder;
                    PdfPageBase page = null;
                    // Only page references are resolved here; any other first element leaves page
                    // null.
                    if (pageReference != null)
                    {
                        PdfDictionary pageDictionary = CrossTable.ResolveReference(pageReference) as PdfDictionary;
                        page = (CrossTable.Document as PdfLoadedDocument).Pages.GetPageWidgetByRef(pageDictionary);
                    }
                    PdfName type = arrayAction.GetElement(1) as PdfName;
                    // FitH carries only a top value, so left is fixed at 0 and a missing top
                    // clears the location flag.
                    if (type.GetValue() == PdfKeys.FitH)
                    {
                        PdfNumber top = arrayAction.GetElement(2) as PdfNumber;
                        float topPosition = 0;
                        if (top != null)
                        {
                            SizeF size = page.Size;
                            topPosition = size.Height - top.GetIndex();
                        }
                        base.Destination = new PdfDestination(page, new PointF(0f, topPosition));
                        if (top == null)
                            base.Destination.SetLocationSet(false);
                    }
                    else if (type.GetValue() == PdfKeys.XYZ)
                    {
                        PdfNumber left = arrayAction.GetElement(2) as PdfNumber;
                        PdfNumber top = arrayAction.GetElement(3) as PdfNumber;
                        PdfNumber zoom = arrayAction.GetElement(4) as PdfNumber;
                        // XYZ builds a destination only when a page was resolved, with the same
                        // flip and defaults as the Dest branch.
                        if (page != null)
                        {
                            float topPosition = 0;
                            if (top != null)
                            {
                                SizeF size = page.Size;
                                topPosition = size.Height - top.GetIndex();
                            }
                            float leftPosition = 0;
                            if (left != null)
                                leftPosition = left.GetIndex();
                            base.Destination = new PdfDestination(page, new PointF(leftPosition, topPosition));
                            if (zoom != null)
                                base.Destination.Zoom = zoom.GetIndex();
                            if (left == null || top == null || zoom == null)
                                base.Destination.SetLocationSet(false);
                        }
                    }
                    else if (page != null)
                    {
                        // Any other fit name becomes fit-to-page when the page is known.
                        base.Destination = new PdfDestination(page);
                        base.Destination.Mode = PdfDestinationMode.FitToPage;
                    }
                }
            }
            // Returns the cached destination, or null when neither branch produced one.
            return base.Destination;
        }

        private PdfTextStyle GetTextStyle()
        {
            // Starts from Regular and ORs in the stored F flags; a missing F gives Regular alone.
            PdfTextStyle style = PdfTextStyle.Regular;
            if (Dictionary.ContainsKey(PdfKeys.F))
            {
                PdfNumber textStyle = CrossTable.ResolveObject(Dictionary.GetValue(PdfKeys.F)) as PdfNumber;
                // The F integer is cast straight to PdfTextStyle, so the flag bits are used as
                // stored.
                int itStyle = textStyle.GetStatus();
                style = style | (PdfTextStyle)itStyle;
            }
            return style;
        }

        private PdfBookmark GetNextBookmark()
        {
            PdfBookmark bookmark = null;
            // Position in the parent's list decides the next sibling. Example: at index 1 of 3,
            // element 2 is returned; at index 2 of 3, i becomes 3 and the Next key is followed.
            int i = Parent.List.IndexOf(this);
            i++;
            if (i < Parent.List.Count)
            {
                bookmark = Parent.List[i] as PdfBookmark;
            }
            else if (Dictionary.ContainsKey(PdfKeys.Next))
            {
                // A Next entry is wrapped in a new PdfBookmarkWidget on each call, so repeated
                // reads give separate instances for the same dictionary.
                PdfDictionary element = CrossTable.ResolveObject(Dictionary.GetValue(PdfKeys.Next))
                    as PdfDictionary;
                bookmark = new PdfBookmarkWidget(element, CrossTable);
            }
            return bookmark;
        }

        private PdfBookmark GetPreviousBookmark()
        {
            PdfBookmark bookmark = null;
            // Looks this bookmark up in List and steps back one; at index 0, or when not found (-1
            // becomes -2), the Prev key is followed instead.
            int i = List.IndexOf(this);
            i -= 1;
            if (i >= 0)
            {
                bookmark = List[i] as PdfBookmark;
            }
            else if (Dictionary.ContainsKey(PdfKeys.Prev))
            {
                // As with Next, a Prev entry is wrapped in a new PdfBookmarkWidget on every call.
                PdfDictionary element = CrossTable.ResolveObject(Dictionary.GetValue(PdfKeys.Prev))
                    as PdfDictionary;
                bookmark = new PdfBookmarkWidget(element, CrossTable);
            }
            return bookmark;
        }

        #endregion
    }
}
