/*
 * Presents a bookmark dictionary that already exists in a loaded document as a PdfBookmark,
 * reading title, color, style, siblings and destination from Dictionary through CrossTable on each
 * get rather than from stored fields. The Title, Next and Previous setters hand values to the base
 * class, while Color and DisplayStyle write entries straight into Dictionary. Next and Previous
 * look first in the parent's List and then fall back to linked dictionaries, wrapping them in new
 * widgets. Destination parses an explicit or named destination once and stores the result in
 * base.Destination, which later gets return unchanged.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General;
using System.Drawing;

namespace LanvoDex.Bookmarks
{
    public class PdfBookmarkWidget : PdfBookmark
    {
        /// <summary>
        /// Both arguments go to the base, which exposes them as Dictionary and CrossTable; every
        /// getter below reads through these two.
        /// </summary>
        internal PdfBookmarkWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable) : base(dictionary, crossTable)
        {
        }
        /// <summary>
        /// Once the setter has put a value into base.Destination, GetDestination skips its parsing
        /// because its conditions require base.Destination to be null. From then on the getter
        /// returns that stored value.
        /// </summary>
        public override PdfDestination Destination
        {
            get
            {
                return GetDestination();
            }
            set
            {
                base.Destination = value;
            }
        }
        /// <summary>
        /// Returns an empty string in two cases: when the key is absent, or when the item is not a
        /// PdfString after passing through CrossTable.WriteObject. Otherwise it returns the decoded
        /// text.
        /// </summary>
        string GetTitle()
        {
            string title = string.Empty;
            if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 8)))
            {
                PdfString text = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 8))) as PdfString;
                if (text == null)
                {
                    title = "";
                }
                else
                {
                    title = text.GetText();
                }
            }
            return title;
        }
        /// <summary>
        /// The getter always reads Dictionary through GetTitle. It does not read back what the
        /// setter handed to base.Title.
        /// </summary>
        public override string Title
        {
            get
            {
                return GetTitle();
            }
            set
            {
                base.Title = value;
            }
        }
        /// <summary>
        /// Reads elements 0, 1 and 2 as red, green and blue, and falls back to black (0, 0, 0) when
        /// the key is absent. The array is expected to exist and hold at least three PdfNumber
        /// items, because neither the array cast nor the element casts are checked before use.
        /// </summary>
        PdfRGBColor GetColor()
        {
            PdfArray2 array;
            PdfRGBColor color;
            if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 1)))
            {
                array = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 1))) as PdfArray2;
                float red = (array.GetElement(0) as PdfNumber).FloatValue();
                float green = (array.GetElement(1) as PdfNumber).FloatValue();
                float blue = (array.GetElement(2) as PdfNumber).FloatValue();
                color = new PdfRGBColor(red, green, blue);
            }
            else
            {
                color = new PdfRGBColor(0, 0, 0);
            }
            return color;
        }
        public override PdfRGBColor Color
        {
            get
            {
                return GetColor();
            }
            set
            {
                SetColor(value);
            }
        }
        /// <summary>
        /// Starts from Regular and ORs the stored integer into it. For example, a stored 2 yields
        /// (PdfTextStyle)((int)Regular | 2). When the key is present, the item must be a PdfNumber
        /// because the cast is not checked.
        /// </summary>
        PdfTextStyle GetDisplayStyle()
        {
            PdfTextStyle style = PdfTextStyle.Regular;
            PdfNumber number;
            if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 9)))
            {
                number = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 9))) as PdfNumber;
                int value = number.IntValue();
                style = (PdfTextStyle)((int)style | value);
            }
            return style;
        }
        /// <summary>
        /// The setter goes through SetDisplayStyle, which merges the new flags with the current
        /// ones. Assigning a style therefore adds flags but never removes any.
        /// </summary>
        public override PdfTextStyle DisplayStyle
        {
            get
            {
                return GetDisplayStyle();
            }
            set
            {
                SetDisplayStyle(value);
            }
        }
        internal override PdfBookmark Next
        {
            get
            {
                return GetNext();
            }
            set
            {
                base.Next = value;
            }
        }
        internal override PdfBookmark Previous
        {
            get
            {
                return GetPrevious();
            }
            set
            {
                base.Previous = value;
            }
        }
        internal override PdfBookmarkCollection Parent
        {
            get
            {
                return base.Parent;
            }
        }
        /// <summary>
        /// Children are built lazily: the first read that finds the base list empty calls
        /// BuildChildren. The list reference was taken before BuildChildren ran, so the built
        /// children appear in the result only if they are added to that same list. A bookmark with
        /// no children calls BuildChildren on every read.
        /// </summary>
        internal override List<PdfBookmarkCollection> List
        {
            get
            {
                List<PdfBookmarkCollection> list = base.List;
                if (list.Count == 0)
                {
                    BuildChildren();
                }
                return list;
            }
        }
        /// <summary>
        /// Finds this bookmark in Parent.List and takes the following entry. For example, at index
        /// 2 of 3 the next index is 3, which is not less than 3, so the dictionary link is used
        /// instead. If this bookmark is not in the list, IndexOf gives -1, which becomes 0, and the
        /// first item is returned. Parent must be non-null.
        /// </summary>
        PdfBookmark GetNext()
        {
            PdfBookmark next = null;
            int index = Parent.List.IndexOf(this);
            index++;
            if (index < Parent.List.Count)
            {
                next = Parent.List[index] as PdfBookmark;
            }
            else if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 2)))
            {
                PdfObjectDictionary nextDictionary = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 2))) as PdfObjectDictionary;
                // Each call builds a new widget, so repeated reads return distinct objects for the
                // same dictionary.
                next = new PdfBookmarkWidget(nextDictionary, CrossTable);
            }
            return next;
        }
        /// <summary>
        /// Mirror of GetNext: at index 0 the index becomes -1 and the dictionary link is used. An
        /// absent entry gives -2 and takes the same fallback.
        /// </summary>
        PdfBookmark GetPrevious()
        {
            PdfBookmark previous = null;
            int index = Parent.List.IndexOf(this);
            index--;
            if (index >= 0)
            {
                previous = Parent.List[index] as PdfBookmark;
            }
            else if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 7)))
            {
                PdfObjectDictionary previousDictionary = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 7))) as PdfObjectDictionary;
                previous = new PdfBookmarkWidget(previousDictionary, CrossTable);
            }
            return previous;
        }
        /// <summary>
        /// Stores the components in red, green, blue order, the same element order GetColor reads
        /// back by index.
        /// </summary>
        void SetColor(PdfRGBColor color)
        {
            float[] components = new float[] {
        color.Red,
      color.Green,
      color.Blue
      };
            PdfArray2 array = new PdfArray2(components);
            Dictionary.PutEntry(PdfNamedAction.DecryptString("", 12), array);
        }
        /// <summary>
        /// ORs the requested flags into the current style. For example, current 1 with new 2 stores
        /// 3; passing Regular leaves the stored bits as they are.
        /// </summary>
        void SetDisplayStyle(PdfTextStyle style)
        {
            int value = 0;
            value = (int)(GetDisplayStyle());
            value |= (int)style;
            Dictionary.SetInteger(PdfNamedAction.DecryptString("", 11), value);
        }
        /// <summary>
        /// Parses only when the key is present and no destination is stored yet. The target is
        /// either an explicit array or a name or string resolved through ResolveDestination. If the
        /// document is not an EditablePdfDocument, or resolution yields no array, base.Destination
        /// is returned untouched.
        /// </summary>
        PdfDestination GetDestination()
        {
            if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 12)) && base.Destination == null)
            {
                IEnabledState target = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 12)));
                PdfArray2 array = target as PdfArray2;
                PdfName name = target as PdfName;
                PdfString text = target as PdfString;
                EditablePdfDocument document = CrossTable.GetDocument() as EditablePdfDocument;
                if (document != null)
                {
                    if (PdfName.NotEqual(name, null))
                    {
                        array = document.ResolveDestination(name);
                    }
                    else if (text != null)
                    {
                        array = document.ResolveDestination(text);
                    }
                }
                if (array == null)
                {
                    return base.Destination;
                }
                // Element 0 holds either an indirect page reference or a plain page number, and
                // the two branches below handle those cases.
                IndirectObjectEntry pageReference = array.GetElement(0) as IndirectObjectEntry;
                PdfPageBase page = null;
                if (IndirectObjectEntry.AreEqual(pageReference, null) && array.GetElement(0) is PdfNumber)
                {
                    PdfNumber pageIndex = array.GetElement(0) as PdfNumber;
                    // This branch requires the document to be an EditablePdfDocument and the
                    // number to be a valid index into Pages; neither is checked here.
                    page = (CrossTable.GetDocument() as EditablePdfDocument).Pages[pageIndex.IntValue()];
                    PdfName mode = array.GetElement(1) as PdfName;
                    if (PdfName.NotEqual(mode, null))
                    {
                        if (mode.Encoded() == PdfNamedAction.DecryptString("", 12))
                        {
                            PdfNumber left = array.GetElement(2) as PdfNumber;
                            PdfNumber top = array.GetElement(3) as PdfNumber;
                            PdfNumber zoom = array.GetElement(4) as PdfNumber;
                            // Converts top by subtracting it from the page height. For example, a
                            // height of 792 and a top of 700 give 92. Left defaults to 0 when
                            // missing.
                            float topValue = top != null ? page.Size.Height - top.FloatValue() : 0f;
                            float leftValue = left != null ? left.FloatValue() : 0f;
                            base.Destination = new PdfDestination(page, new PointF(leftValue, topValue));
                            if (zoom != null)
                            {
                                base.Destination.Zoom = zoom.FloatValue();
                            }
                            // A destination missing left, top or zoom is still kept, but it is
                            // marked invalid.
                            if (left == null || top == null || zoom == null)
                            {
                                base.Destination.SetValid(false);
                            }
                        }
                    }
                    else if (page != null)
                    {
                        base.Destination = new PdfDestination(page);
                        base.Destination.Mode = PdfDestinationMode.FitToPage;
                    }
                }
                // FindPage may leave page null. In that case top is used as stored, without
                // conversion, and the destination is built with a null page.
                if (IndirectObjectEntry.NotEqual(pageReference, null))
                {
                    PdfObjectDictionary pageDictionary = CrossTable.WriteObject((IEnabledState)pageReference) as PdfObjectDictionary;
                    if (pageDictionary != null)
                    {
                        page = (CrossTable.GetDocument() as EditablePdfDocument).Pages.FindPage(pageDictionary);
                    }
                    PdfName mode = array.GetElement(1) as PdfName;
                    if (PdfName.NotEqual(mode, null))
                    {
                        if (mode.Encoded() == PdfNamedAction.DecryptString("", 12))
                        {
                            PdfNumber left = array.GetElement(2) as PdfNumber;
                            PdfNumber top = array.GetElement(3) as PdfNumber;
                            // Zoom is read only when the array has more than four elements. The
                            // numeric branch reads element 4 without this check.
                            PdfNumber zoom = array.ItemCount() > 4 ? array.GetElement(4) as PdfNumber : null;
                            float topValue;
                            if (top == null)
                            {
                                topValue = 0f;
                            }
                            else if (page == null)
                            {
                                topValue = top.FloatValue();
                            }
                            else
                            {
                                topValue = page.Size.Height - top.FloatValue();
                            }
                            float leftValue = left != null ? left.FloatValue() : 0f;
                            base.Destination = new PdfDestination(page, new PointF(leftValue, topValue));
                            if (zoom != null)
                            {
                                base.Destination.Zoom = zoom.FloatValue();
                            }
                            if (left == null || top == null || zoom == null)
                            {
                                base.Destination.SetValid(false);
                            }
                        }
                        else if (mode.Encoded() == PdfNamedAction.DecryptString("", 12))
                        {
                            base.Destination = new PdfDestination(page);
                            base.Destination.Mode = PdfDestinationMode.FitH;
                        }
                    }
                    else if (page != null)
                    {
                        base.Destination = new PdfDestination(page);
                        base.Destination.Mode = PdfDestinationMode.FitToPage;
                    }
                }
                // Whatever was built here stays in base.Destination, so later gets return it
                // without parsing again.
                return base.Destination;
            }
            // This block reads the item as an action dictionary and takes that dictionary's own
            // entry. If the entry is an indirect reference, it is replaced by the object from
            // GetOrCreateObject. The action cast is not checked.
            if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 12)) && base.Destination == null)
            {
                IEnabledState target = CrossTable.WriteObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 12)));
                PdfObjectDictionary action = target as PdfObjectDictionary;
                target = action.GetItem(PdfNamedAction.DecryptString("", 12));
                if (target is IndirectObjectEntry)
                {
                    target = (target as IndirectObjectEntry).GetOrCreateObject();
                }
                PdfArray2 array = target as PdfArray2;
                PdfName name = target as PdfName;
                PdfString text = target as PdfString;
                EditablePdfDocument document = CrossTable.GetDocument() as EditablePdfDocument;
                if (document != null)
                {
                    if (PdfName.NotEqual(name, null))
                    {
                        array = document.ResolveDestination(name);
                    }
                    else if (text != null)
                    {
                        array = document.ResolveDestination(text);
                    }
                }
                if (array == null)
                {
                    return base.Destination;
                }
                IndirectObjectEntry pageReference = array.GetElement(0) as IndirectObjectEntry;
                PdfPageBase page = null;
                if (IndirectObjectEntry.NotEqual(pageReference, null))
                {
                    PdfObjectDictionary pageDictionary = CrossTable.WriteObject((IEnabledState)pageReference) as PdfObjectDictionary;
                    if (pageDictionary != null)
                    {
                        page = (CrossTable.GetDocument() as EditablePdfDocument).Pages.FindPage(pageDictionary);
                    }
                }
                // Without a mode name, the method returns without building anything.
                PdfName mode = array.GetElement(1) as PdfName;
                if (!PdfName.NotEqual(mode, null))
                {
                    return base.Destination;
                }
                // This form carries a single number at index 2, taken as top; left is fixed at 0.
                // Page must be non-null here because page.Size is read whenever top is present.
                if (mode.Encoded() == PdfNamedAction.DecryptString("", 12))
                {
                    PdfNumber top = array.GetElement(2) as PdfNumber;
                    float topValue = top != null ? page.Size.Height - top.FloatValue() : 0f;
                    base.Destination = new PdfDestination(page, new PointF(0f, topValue));
                    if (top == null)
                    {
                        base.Destination.SetValid(false);
                    }
                }
                else if (mode.Encoded() == PdfNamedAction.DecryptString("", 12))
                {
                    PdfNumber left = array.GetElement(2) as PdfNumber;
                    PdfNumber top = array.GetElement(3) as PdfNumber;
                    PdfNumber zoom = null;
                    // Any array whose length is not exactly five gets a zoom of PdfNumber(0). For
                    // such arrays, only a missing left or top can mark the result invalid.
                    if (array.ItemCount() != 5)
                    {
                        zoom = new PdfNumber(0);
                    }
                    else
                    {
                        zoom = array.GetElement(4) as PdfNumber;
                    }
                    // An unresolved page returns the stored destination without building a new
                    // one.
                    if (page == null)
                    {
                        return base.Destination;
                    }
                    float topValue = top != null ? page.Size.Height - top.FloatValue() : 0f;
                    float leftValue = left != null ? left.FloatValue() : 0f;
                    base.Destination = new PdfDestination(page, new PointF(leftValue, topValue));
                    if (zoom != null)
                    {
                        base.Destination.Zoom = zoom.FloatValue();
                    }
                    if (left == null || top == null || zoom == null)
                    {
                        base.Destination.SetValid(false);
                    }
                }
                else if (page != null)
                {
                    // Any other mode name with a known page falls back to FitToPage.
                    base.Destination = new PdfDestination(page);
                    base.Destination.Mode = PdfDestinationMode.FitToPage;
                }
            }
            return base.Destination;
        }
    }
}
