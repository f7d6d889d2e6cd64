/*
 * Draws a field whose text is the same across a whole document by keeping one template per
 * document and placing it on each canvas of that document. PerformDraw works out the document from
 * the page type, then reads GetValue. On first use it creates, fills and places the template.
 * Later calls rewrite the cached template in place when the text has changed, and place it on any
 * canvas that has not received it yet. Canvases on other page types are skipped without drawing.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex;
using System.Drawing.Printing;
using System.Drawing.Imaging;




namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Base class for all PDF fields which can have single value.
    /// </summary>
    public abstract class PdfSingleValueField : PdfDynamicField
    {
        #region Fields

        /// <summary>
        /// One cached template and its text per document; every canvas of that document is given
        /// this same template.
        /// </summary>
        private Dictionary<PdfDocumentBase, CachedTemplate> m_locatedFieldDocuments = new Dictionary<PdfDocumentBase, CachedTemplate>();
        /// <summary>
        /// Canvases that already had the template placed, so a repeat draw on the same canvas does
        /// not place it again.
        /// </summary>
        private List<PdfCanvas> m_lastTemplated = new List<PdfCanvas>();

        #endregion

        #region Construcors

        public PdfSingleValueField()
            : base()
        {
        }
        public PdfSingleValueField(PdfFontBase font)
            : base(font)
        {
        }
        public PdfSingleValueField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
        }
        public PdfSingleValueField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
        }
        #endregion

        #region Overrides

        protected internal override void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
        {
            PdfDocumentBase document;

            // Each supported branch calls the base PerformDraw first, which measures the text into
            // the actual size when Bounds has zero width or height, so GetSize below has a size to
            // return.
            if (graphics.Page is PdfNewPage)
            {
                base.PerformDraw(graphics, location, scalingX, scalingY);
                PdfNewPage newpage = GetNewPage(graphics);
                if (newpage.Section.ownerDocument is PdfLoadedDocument)
                {
                    document = newpage.Section.ownerDocument as PdfLoadedDocument;
                    base.PerformDraw(graphics, location, scalingX, scalingY);
                    GetNewPage(graphics);
                }
                else
                {
                    document = newpage.Document;
                }
            }
            else if (graphics.Page is PdfPageWidget)
            {
                base.PerformDraw(graphics, location, scalingX, scalingY);
                PdfPageWidget pw = GetPageWidget(graphics);
                document = pw.Document as PdfLoadedDocument;
            }
            else
            {
                // A page that is neither kind has no document to key the cache on, so nothing is
                // drawn.
                return;
            }

            string value = GetValue(graphics);
            if (!m_locatedFieldDocuments.ContainsKey(document))
            {
                PdfTemplate template = new PdfTemplate(GetSize());
                m_locatedFieldDocuments[document] = new CachedTemplate(template, value);
                template.Graphics.DrawString(value, GetFont(), this.Pen, GetBrush(),
                    new RectangleF(PointF.Empty, GetSize()), this.StringFormat);
                PointF drawLocation1 =
                    new PointF(location.X + this.Location.X, location.Y + this.Location.Y);
                graphics.DrawTemplate(template, drawLocation1, new SizeF(template.Width * scalingX,
                    template.Height * scalingY));
                m_lastTemplated.Add(graphics);
            }
            else
            {
                CachedTemplate position = m_locatedFieldDocuments[document];
                // The template is reset to the current size before the new text is drawn, so the
                // refill starts from a reset template.
                if (position.FieldValue != value)
                {
                    SizeF size = GetSize();
                    position.DrawTemplate.Reset(size);
                    position.DrawTemplate.Graphics.DrawString(value, GetFont(), this.Pen, GetBrush(), new RectangleF(PointF.Empty, size),
                    this.StringFormat);
                }
                if (!m_lastTemplated.Contains(graphics))
                {
                    PointF drawLocation1 = new PointF(location.X + this.Location.X, location.Y + this.Location.Y);
                    graphics.DrawTemplate(position.DrawTemplate, drawLocation1, new SizeF(position.DrawTemplate.Width * scalingX,
                        position.DrawTemplate.Height * scalingY));
                    m_lastTemplated.Add(graphics);
                }
            }
        }


        #endregion
    }
}
