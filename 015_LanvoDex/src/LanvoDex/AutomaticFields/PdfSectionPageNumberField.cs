/*
 * Produces the page number of a page within its section, formatted by NumberStyle through
 * NumberFormatter. Pages created in this library ask their section for the page's index, while
 * page widgets walk the document's page tree through the cross table instead. The multiple-value
 * base keeps one template per canvas, so each page shows its own number.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Dynamic automatic field, representing the current page number of the current section.
    /// </summary>
    public class PdfSectionPageNumberField : PdfMultipleNumberValueField
    {
        #region Constructors

        public PdfSectionPageNumberField()
            : base()
        {
        }
        public PdfSectionPageNumberField(PdfFontBase font)
            : base(font)
        {
        }
        public PdfSectionPageNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
        }
        public PdfSectionPageNumberField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
        }

        #endregion

        #region Overrides

        protected internal override string GetValue(PdfCanvas graphics)
        {
            string result = null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage newpage = GetNewPage(graphics);
                PdfSection newpageSection = newpage.Section;
                // IndexOfPage is zero-based, so the first page of a section, at index 0, yields 1.
                int pageNumber = newpageSection.IndexOfPage(newpage) + 1;
                result = NumberFormatter.FormatNumber(pageNumber, NumberStyle);
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget page = graphics.Page as PdfPageWidget;
                PdfResourceMap catalog = page.Document.Catalog;
                // Resolves the catalog's Pages entry through the cross table and reads its Kids
                // array, then scans each kid in order.
                PdfResourceMap pages = page.CrossTable.GetObject(catalog.GetItem(PdfDictionary.PropertyPages)) as PdfResourceMap;
                PdfArray kids = pages.GetItem(PdfDictionary.PropertyKids) as PdfArray;
                int kidIndex = 0;
                while (kidIndex < kids.Count)
                {
                    PdfItemHandle pageHandle = new PdfItemHandle(page);
                    PdfItemHandle kidHandle = kids.GetItem(kidIndex) as PdfItemHandle;
                    PdfResourceMap kid = kidHandle.GetObject() as PdfResourceMap;
                    string str = kid.GetItem(PdfDictionary.PropertyContents).ToString();
                    // Only kids whose contents text matches this literal are searched for the
                    // page.
                    if (str == "")
                    {
                        PdfArray sectionPages = page.CrossTable.GetObject(kid.GetItem("")) as PdfArray;
                        int pageIndex = 0;
                        while (pageIndex < sectionPages.Count)
                        {
                            PdfItemHandle referenceHolder = sectionPages.GetItem(pageIndex) as PdfItemHandle;
                            // The page matches when the object behind a new handle to it equals
                            // the object this entry refers to. The loop keeps going after a match,
                            // so the last matching entry decides the number, and no match leaves
                            // the result null.
                            if (pageHandle.GetObject().Equals(referenceHolder.GetObject()))
                            {
                                int resultPage = pageIndex + 1;
                                result = NumberFormatter.FormatNumber(resultPage, NumberStyle);
                            }
                            pageIndex++;
                        }
                    }
                    kidIndex++;
                }
            }

            return result;
        }

        #endregion
    }
}
