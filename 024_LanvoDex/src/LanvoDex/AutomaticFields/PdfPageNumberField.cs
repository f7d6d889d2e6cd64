using System;
using System.Collections.Generic;
using LanvoDex;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// This class encapsulates logic to draw automatic field representing a number of the current page.
    /// </summary>
    public class PdfPageNumberField : PdfMultipleNumberValueField
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
        /// </summary>
        public PdfPageNumberField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfPageNumberField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfPageNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfPageNumberField(PdfFontBase font, RectangleF bounds)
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
            string pagenumber=null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = PdfDynamicField.GetPageFromCanvas(graphics);
                if (page.Section.ParentDocument is LoadedPdfDocument)
                {
                    LoadedPdfDocument section = page.Section.ParentDocument as LoadedPdfDocument;
                    int count = (page.Section.ParentDocument as LoadedPdfDocument).Pages.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (section.Pages[i] is PdfNewPage)
                        {
                            PdfNewPage _page = (PdfNewPage)section.Pages[i];
                            if (_page.Dictionary.Equals(graphics.Page.Dictionary))
                            {

                                int number = i + 1;
                                pagenumber = number.ToString();
                            }
                        }
                    }
                }
                else
                    pagenumber = InternalGetValue(page);
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pageWidget = PdfDynamicField.GetPageWidgetFromCanvas(graphics);
                pagenumber = InternalLoadedGetValue(pageWidget);
            }
            return pagenumber;
        }
        #endregion //Overrides

        #region Internal Methods
        protected string InternalGetValue(PdfNewPage page)
        {
            string pagenumber = null;
            PdfDocumentBase document = page.Section.Parent.Document;
            int number1 = document.Pages.IndexOf(page) + 1;

            pagenumber = number1.ToString(NumberStyle);
            return pagenumber;
        }

        protected string InternalLoadedGetValue(PdfPageWidget pageWidget)
         {
             string pagenumber = null;

             LoadedPdfDocument document = pageWidget.Document as LoadedPdfDocument;
             int number1 = document.Pages.IndexOf(pageWidget) + 1;
             pagenumber = number1.ToString(NumberStyle);
             return pagenumber;
         }
        #endregion
    }
}
