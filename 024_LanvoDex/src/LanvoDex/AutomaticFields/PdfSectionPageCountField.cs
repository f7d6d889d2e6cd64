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
    /// This class encapsulates logic to draw automatic field representing a number of the current section page.
    /// </summary>
    public class PdfSectionPageCountField : PdfMultipleNumberValueField
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
        /// </summary>
        public PdfSectionPageCountField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfSectionPageCountField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfSectionPageCountField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSectionPageCountField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfSectionPageCountField(PdfFontBase font, RectangleF bounds)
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
                PdfNewPage page = PdfDynamicField.GetPageFromCanvas(graphics);

                PdfSection section = page.Section;
                int count = section.Count;
                index = count.ToString(NumberStyle);
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget page = graphics.Page as PdfPageWidget;
                PdfDictionary cat = page.Document.Catalog;
                PdfDictionary nodes = page.CrossTable.GetObject(cat[PdfDictionary.DictionaryProperties.Pages]) as PdfDictionary;
                PdfArray pages = nodes[PdfDictionary.DictionaryProperties.Kids] as PdfArray;
                for (int i = 0; i < pages.Count; i++)
                {
                    new PdfReference((IAutomaticFieldCollection)page);
                    PdfReference holder = pages[i] as PdfReference;
                    PdfDictionary obj = holder.ResolvedObject as PdfDictionary;
                    string title = obj[PdfDictionary.DictionaryProperties.T].ToString();
                    if (title == PageProperties.Title)
                    {
                        PdfArray kids = page.CrossTable.GetObject(obj[PdfDictionary.DictionaryProperties.Kids]) as PdfArray;
                        for (int j = 0; j < kids.Count; j++)
                        {
                            PdfReference kidHolder = kids[j] as PdfReference;
                            PdfDictionary kid = page.CrossTable.GetObject(kidHolder) as PdfDictionary;
                            if (kid.Equals(page.Dictionary))
                            {
                                int pagecount = kids.Count;
                                index = pagecount.ToString(NumberStyle);
                            }
                        }
                    }
                }
            }
            return index;
        }
        #endregion
    }
}
