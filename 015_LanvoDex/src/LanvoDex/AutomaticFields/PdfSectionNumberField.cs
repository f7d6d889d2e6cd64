/*
 * Finds the 1-based number of the section that holds the page being drawn and formats it with
 * NumberStyle. There are three paths: a new page in a loaded document is matched by comparing its
 * parent dictionary with the kids array reached from the catalog, a new page in a created document
 * uses the section's position in the document's Sections, and a page widget is matched by
 * comparing object numbers. The result is null when nothing matches.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents section number field
    /// </summary>
    public class PdfSectionNumberField : PdfMultipleNumberValueField
    {

        #region Constructor

        /// <summary>
        /// Represents section number field
        /// </summary>
        public PdfSectionNumberField()
        {
        }

        /// <summary>
        /// Represents section number field
        /// </summary>
        /// <param name="font">Special font for section number</param>
        public PdfSectionNumberField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents section number field
        /// </summary>
        /// <param name="font">Special font for section number</param>
        /// <param name="brush">Special brush</param>
        public PdfSectionNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents section number field
        /// </summary>
        /// <param name="font">Special font for seciton number</param>
        /// <param name="bounds">Rectangle for seciton number</param>
        public PdfSectionNumberField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {

        }

        #endregion

        #region Override methods

        /// <summary>
        /// Return value of current automatic field
        /// </summary>
        /// <param name="graphics">The graphic context where the field will be drawn</param>
        /// <returns>Current field value</returns>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            // Stays null if the page is neither a PdfNewPage nor a PdfPageWidget, or if no kid
            // matches.
            string result = null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = graphics.Page as PdfNewPage;
                if (page.Section.ownerDocument is PdfLoadedDocument)
                {
                    // The page's entry under the key PdfNamedAction.l + 4 is read as a reference
                    // and resolved through the owner document's cross table, giving the dictionary
                    // to look for among the kids.
                    PdfItemHandle parentHolder = page.Dictionary.GetItem(PdfNamedAction.l + 4) as PdfItemHandle;
                    PdfResourceMap parentDictionary = page.Section.ownerDocument.CrossTable.GetObject(parentHolder) as PdfResourceMap;
                    PdfLoadedDocument document = page.Section.ownerDocument as PdfLoadedDocument;
                    PdfResourceMap catalog = document.Catalog;
                    // The same key is read first from the catalog and then from the dictionary it
                    // resolves to, which yields the kids array to scan.
                    PdfResourceMap pagesDictionary = document.CrossTable.GetObject(catalog.GetItem(PdfNamedAction.l + 4)) as PdfResourceMap;
                    PdfArray kids = pagesDictionary.GetItem(PdfNamedAction.l + 4) as PdfArray;
                    // The loop never breaks, so if several kids match, the last one wins; a match
                    // at i = 2 is formatted as section 3.
                    for (int i = 0; i < kids.ItemCount(); i++)
                    {
                        PdfItemHandle kidHolder = kids.GetElement(i) as PdfItemHandle;
                        // Each kid is resolved with GetOrCreateObject and compared with the page's
                        // parent dictionary using Equals.
                        PdfResourceMap kidDictionary = kidHolder.GetOrCreateObject() as PdfResourceMap;
                        if (kidDictionary.Equals(parentDictionary))
                        {
                            result = NumberFormatter.FormatNumber(i + 1, NumberStyle);
                        }
                    }
                }
                else
                {
                    PdfDocumentBase document = page.Document;
                    // Sections are counted from one, so the second section (index 1) gives 2.
                    int sectionIndex = document.Sections.IndexOf(page.Section) + 1;
                    result = NumberFormatter.FormatNumber(sectionIndex, NumberStyle);
                }
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pageWidget = graphics.Page as PdfPageWidget;
                PdfResourceMap catalog = pageWidget.Document.Catalog;
                PdfResourceMap pagesDictionary = pageWidget.CrossTable.GetObject(catalog.GetItem(PdfNamedAction.l + 4)) as PdfResourceMap;
                PdfArray kids = pagesDictionary.GetItem(PdfNamedAction.l + 4) as PdfArray;
                PdfResourceMap pageDictionary = pageWidget.Dictionary;
                PdfItemHandle parentHolder = pageDictionary.GetItem(PdfNamedAction.l + 4) as PdfItemHandle;
                // Page widgets are matched by the object number of the parent reference rather
                // than by dictionary equality.
                int parentNumber = (int)parentHolder.GetReference().ObjectNumber;
                for (int i = 0; i < kids.ItemCount(); i++)
                {
                    PdfItemHandle kidHolder = kids.GetElement(i) as PdfItemHandle;
                    // Kids that have no reference are skipped, because reading ObjectNumber from
                    // them would throw.
                    if (kidHolder.GetReference() != null)
                    {
                        int kidNumber = (int)kidHolder.GetReference().ObjectNumber;
                        if (kidNumber == parentNumber)
                        {
                            result = NumberFormatter.FormatNumber(i + 1, NumberStyle);
                        }
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
