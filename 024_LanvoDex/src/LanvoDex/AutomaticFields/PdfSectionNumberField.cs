using System;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Widget;
using LanvoDex.General;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// This class encapsulates logic to draw automatic field representing a number of the current section.
    /// </summary>
    public class PdfSectionNumberField : PdfMultipleNumberValueField
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
        /// </summary>
        public PdfSectionNumberField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfSectionNumberField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfSectionNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfSectionNumberField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            // no code
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string index=null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = graphics.Page as PdfNewPage;
                if (page.Section.ParentDocument is LoadedPdfDocument)
                {
                    PdfReference obj = page.Dictionary[PdfDictionary.DictionaryProperties.P] as PdfReference;
                    PdfDictionary dict = page.Section.ParentDocument.CrossTable.GetObject(obj) as PdfDictionary;
                    LoadedPdfDocument document = page.Section.ParentDocument as LoadedPdfDocument;
                    PdfDictionary cat = document.Catalog;
                    PdfDictionary nodes = document.CrossTable.GetObject(cat[PdfDictionary.DictionaryProperties.Pages]) as PdfDictionary;
                    PdfArray array = nodes[PdfDictionary.DictionaryProperties.Kids] as PdfArray;
                    for (int i = 0; i < array.Count; i++)
                    {
                        PdfReference page_holder = array[i] as PdfReference;
                        PdfDictionary page_container = page_holder.ResolvedObject as PdfDictionary;
                        if (page_container.Equals(dict))
                        {
                            int indexnew = i + 1;
                            index = indexnew.ToString(NumberStyle);
                        }
                    }
                }
                else
                {
                    index = (page.Document.Sections.IndexOf(page.Section) + 1).ToString(NumberStyle);
                }
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget page = graphics.Page as PdfPageWidget;
                PdfDictionary cat = page.Document.Catalog;
                PdfDictionary nodes = page.CrossTable.GetObject(cat[PdfDictionary.DictionaryProperties.Pages]) as PdfDictionary;
                PdfArray pages = nodes[PdfDictionary.DictionaryProperties.Kids] as PdfArray;
                PdfReference holder = page.Dictionary[PdfDictionary.DictionaryProperties.P] as PdfReference;
                int count = (int)holder.Reference.FirstValue;
                for (int i = 0; i < pages.Count; i++)
                {
                    PdfReference _holder = pages[i] as PdfReference;
                    if (_holder.Reference != null)
                    {
                        int number = (int)_holder.Reference.FirstValue;
                        if (count == number)
                        {
                            int pagecount = i + 1;
                            index = pagecount.ToString(NumberStyle);
                        }
                    }
                }
            }
            return index;
        }
        #endregion
    }
}
