/*
 * Presents a page dictionary that already exists in a loaded document as a page, reading its
 * geometry from box arrays and resolving its resources through the PageContentSink cross table.
 * The constructor checks its arguments, stores the document and cross table, loads the page
 * contents, and then hooks the dictionary's save events. GetResources resolves the resources entry
 * once and writes the wrapped result back into the page or the document's object list, and later
 * calls use the base implementation. AddAnnotation appends to an existing annotations array, and
 * ParseNumberToken is a standalone token scanner over a text string.
 */
using LanvoDex.Actions;



namespace LanvoDex
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;
    using System.IO;

    using LanvoDex.Annotations;
    using LanvoDex.Graphics;



    /// <summary>
    /// Represents a single page of the PDF document as rectangular region. 
    /// </summary>
    public class PdfPageWidget : PdfPageBase
    {
        #region Fields
        /// <summary>
        /// Set to true at the end of every GetResources call, so the resolve-and-replace branch
        /// there runs at most once per instance.
        /// </summary>
        private bool m_disposed = false;
        private PdfDocumentBase m_document = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the size of page.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                // The box is looked up through GetInheritedValue against CrossTable. Items 2 and 3
                // are used directly as width and height, unlike ActualSize, which subtracts the
                // lower-left corner.
                PdfBoxArray mediaBox = Dictionary.GetInheritedValue(CrossTable, PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1)) as PdfBoxArray;

                float width = NameUtil.ToNode(mediaBox.GetItem(2)).GetNumberValue();
                float height = NameUtil.ToNode(mediaBox.GetItem(3)).GetNumberValue();

                SizeF size = new SizeF(width, height);
                return size;
            }
        }

        /// <summary>
        /// Gets the actual size of the Page.
        /// </summary>
        public override SizeF ActualSize
        {
            get
            {
                PdfBoxArray mediaBox;
                // If the page dictionary itself holds the first key, that box is used; otherwise
                // the lookup falls back to the second key.
                if (Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 2)))
                    mediaBox = Dictionary.GetInheritedValue(CrossTable, PdfNamedAction.DecryptString("", 2), PdfNamedAction.DecryptString("", 2)) as PdfBoxArray;
                else
                    mediaBox = Dictionary.GetInheritedValue(CrossTable, PdfNamedAction.DecryptString("", 2), PdfNamedAction.DecryptString("", 2)) as PdfBoxArray;

                // Example: a box [10 20 610 812] gives width 610 and height 812 here, and 600 by
                // 792 after the subtraction below.
                float width = (mediaBox.GetItem(2) as PdfNumber).FloatValue;
                float height = (mediaBox.GetItem(3) as PdfNumber).FloatValue;
                width -= (mediaBox.GetItem(0) as PdfNumber).FloatValue;
                height -= (mediaBox.GetItem(1) as PdfNumber).FloatValue;
                SizeF innerSize = new SizeF(width, height);
                return innerSize;
            }
        }

        /// <summary>
        /// Returns the document context.
        /// </summary>
        public override PdfDocumentBase Document
        {
            get { return m_document; }
        }
        internal override PointF Origin
        {
            get
            {
                // The origin is the box's lower-left corner, items 0 and 1, so a box [10 20 610
                // 812] gives (10, 20).
                PdfBoxArray mediaBox = Dictionary.GetInheritedValue(CrossTable, PdfNamedAction.DecryptString("", 6), PdfNamedAction.DecryptString("", 6)) as PdfBoxArray;

                float x = (mediaBox.GetItem(0) as PdfNumber).FloatValue;
                float y = (mediaBox.GetItem(1) as PdfNumber).FloatValue;

                return new PointF(x, y);
            }
        }
        #endregion

        #region Overrided methods
        /// <summary>
        /// Returns page resources dictionary.
        /// </summary>
        /// <returns>Resources dictionary.</returns>
        internal override PdfResources GetResources()
        {
            PdfResources resource = null;
            // On the first call, the entry is resolved, which may follow a reference, and wrapped
            // in PdfResources. If ResolveObject returned the same object, the entry was a direct
            // dictionary and is replaced in the page dictionary; otherwise the indirect object is
            // replaced in the document's object list so existing references reach the wrapper.
            if (Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 3)) && !m_disposed)
            {
                IPdfPrimitive resources = Dictionary.GetItem(PdfNamedAction.DecryptString("", 3));
                PdfDictionaryObject dict = PageContent.ResolveObject(resources) as PdfDictionaryObject;
                resource = new PdfResources(dict);
                if (ReferenceEquals(dict, resources))
                    Dictionary.SetItem(PdfNamedAction.DecryptString("", 3), resource);
                else
                    PageContent.GetDocument().PdfObjects.Replace(dict, resource);
                SetResources(resource);
            }
            else
            {
                // Fallback path: if the base resources are empty but the key is present, the code
                // descends up to two levels through nested entries under the same key,
                // dereferencing reference holders on the way.
                resource = base.GetResources();
                if ((resource.CollectEntries().Count == 0 || resource.GetItems().Count == 0)
                    && Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                {
                    IPdfPrimitive item = Dictionary.GetItem(PdfNamedAction.DecryptString("", 3));
                    PdfDictionaryObject parent = null;
                    if (item is PdfReferenceHolder)
                        parent = ((PdfReferenceHolder)item).Object as PdfDictionaryObject;
                    else
                        parent = item as PdfDictionaryObject;

                    if (parent.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                    {
                        item = parent.GetItem(PdfNamedAction.DecryptString("", 3));
                        if (item is PdfReferenceHolder)
                            item = ((PdfReferenceHolder)item).Object;
                        parent = item as PdfDictionaryObject;
                    }

                    if (parent != null && parent.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                    {
                        item = parent.GetItem(PdfNamedAction.DecryptString("", 3));
                        // A non-empty direct dictionary is copied up into the page and wrapped. A
                        // reference holder is copied up as-is and its target is wrapped; any other
                        // value leaves the base result in place.
                        if (item is PdfDictionaryObject && ((PdfDictionaryObject)item).GetItems().Count > 0)
                        {
                            Dictionary.SetItem(PdfNamedAction.DecryptString("", 3), item);
                            resource = new PdfResources((PdfDictionaryObject)item);
                        }
                        else if (item is PdfReferenceHolder)
                        {
                            Dictionary.SetItem(PdfNamedAction.DecryptString("", 3), item);
                            resource = new PdfResources((PdfDictionaryObject)((PdfReferenceHolder)item).Object);
                        }
                    }
                }
            }
            // Set on every path, including the fallback, so the first branch is never re-entered.
            m_disposed = true;
            return resource;
        }  
        #endregion

        #region Constructors

        internal PdfPageWidget(PdfDocumentBase document, PageContentSink crossTable, PdfDictionaryObject widgetDictionary)
            : base(widgetDictionary, crossTable)
        {
            // These checks run after the base constructor has already received widgetDictionary
            // and crossTable.
            if (document == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
            if (crossTable == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));

            m_document = document;
            // PageContent must be set before LoadPageContents. GetResources and AddAnnotation also
            // resolve objects through it.
            PageContent = crossTable;

            LoadPageContents();

            // The begin-save handler forwards to OnBeginSave, and the end-save handler does
            // nothing.
            Dictionary.AddBeginSaveHandler(new PdfChangeHandler(PdfPage_BeginSave));
            Dictionary.AddEndSaveHandler(new PdfChangeHandler(PdfPage_EndSave));
        }       

        #endregion

        #region Implimentation

        /// <summary>
        /// Appends only when the annotations entry already exists; otherwise the call returns
        /// without adding anything. The annotation dictionary is stored through a reference holder,
        /// the array is marked modified, and it is then written back under the same key.
        /// </summary>
        internal void AddAnnotation(PdfAnnotation annotation)
        {
            if (Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 19)))
            {
                PdfBoxArray annots = PageContent.ResolveObject(Dictionary.GetItem(PdfNamedAction.DecryptString("", 19))) as PdfBoxArray;
                PdfReferenceHolder widgetHolder = new PdfReferenceHolder(annotation.Dictionary);
                annots.Add(widgetHolder);
                annots.Modify();
                Dictionary.SetProperty(PdfNamedAction.DecryptString("", 19), annots);
            }
        }
        private void PdfPage_EndSave(object sender, IPageSettingsSource ev)
        {
        }

        /// <summary>
        /// Raises OnBeginSave with a new, empty EventArgs, so the parser's event data is not passed
        /// on.
        /// </summary>
        private void PdfPage_BeginSave(object sender, IPageSettingsSource ev)
        {
            OnBeginSave(new EventArgs());
        }

        #region Text Parsing

        /// <summary>
        /// Scans the tokens of a text and returns the token that comes two places before the marker token.
        /// </summary>
        /// <param name="text">Text to scan</param>
        /// <param name="width">Number read directly before the marker token</param>
        /// <returns>Token found, or null</returns>
        internal string ParseNumberToken(string text, out float width)
        {
            // Width stays 0 unless the marker token is found. The text is turned into ASCII bytes,
            // so any non-ASCII character becomes '?' before tokenizing.
            width = 0;
            string returnValue = null;
            byte[] b = System.Text.Encoding.ASCII.GetBytes(text);
            using (MemoryStream stream = new MemoryStream(b))
            using (PdfTokenParser parser = new PdfTokenParser(stream))
            {
                parser.SetPosition(0L);
                // Two tokens are read ahead, so returnValue always trails the current token by
                // two. Text with fewer than two tokens returns null.
                string previousToken = parser.GetToken();
                string token = parser.GetToken();
                while (token != null && token != string.Empty)
                {
                    returnValue = previousToken;
                    previousToken = token;
                    token = parser.GetToken();
                    // Example: for tokens "a b 12 M", where M is the marker, the loop ends with
                    // width 12 and returns "b". Without a marker, "a b c" returns "b", the
                    // second-to-last token.
                    if (token == PdfNamedAction.DecryptString("", 1))
                    {
                        // Parsed with the invariant culture, so "12.5" parses the same in every
                        // locale. A non-numeric token before the marker throws FormatException.
                        width = (float)double.Parse(previousToken, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                }
            }
            return returnValue;
        }

        #endregion
       
        #endregion
    }
}
