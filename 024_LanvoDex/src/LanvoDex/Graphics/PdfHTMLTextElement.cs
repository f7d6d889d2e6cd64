using System;
using System.Drawing;
using LanvoDex.Fonts;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// HTMLText Element.
    /// </summary>
    public class PdfHTMLTextElement
    {
        PdfFontBase _font;

        PdfBrush _brush;

        string _htmlText;
        TextAlign _textAlign;
        #region Constructors
        /// <summary>
        /// Creates a HTML Text element.
        /// </summary>

        public PdfHTMLTextElement()
        {
            _font = new PdfFont(PdfFontFamily.Helvetica, 3);
            _brush = PdfBrushes.Black;
            _htmlText = "";
            _textAlign = TextAlign.Left;
        }

        /// <summary>
        /// Creates a HTML Text element with HTMLText, font and brush.
        /// </summary>
        /// <param name="htmlText">HTMLText</param>
        /// <param name="font">Font</param>
        /// <param name="brush">Brush</param>
        public PdfHTMLTextElement(string htmlText, PdfFontBase font, PdfBrush brush)
        {
            _htmlText = htmlText;
            _font = font;
            _brush = brush;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets and set Font.
        /// </summary>
        public PdfFontBase Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        /// <summary>
        /// Gets and set Brush.
        /// </summary>
        public PdfBrush Brush
        {
            get
            {
                return _brush;
            }
            set
            {
                _brush = value;
            }
        }

        /// <summary>
        /// Gets and sets HTMLText.
        /// </summary>
        public string HTMLText
        {
            get
            {
                return _htmlText;
            }
            set
            {
                _htmlText = value;
            }
        }
        public TextAlign TextAlign
        {
            get
            {
                return _textAlign;
            }
            set
            {
                _textAlign = value;
            }
        }
        #endregion

        #region Method 
            
            /// <summary>
            /// Draws the HTML to page at the specified location with specified size and format.
            /// </summary>
            /// <param name="page">必选項。 The  page of PdfNewPage.</param>
            /// <param name="layoutRectangle">必选項。 The layout rectangle.</param>
            /// <param name="format">必选項。 The PdfMetafileLayoutFormat.</param>
        public PdfLayoutResult Draw(PdfNewPage page, RectangleF layoutRectangle, PdfMetafileLayoutFormat format)
        {
            if (layoutRectangle.Height < 0)
            {
                throw new ArgumentNullException("page");
            }

            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            HtmlRichTextBox richTextBox = new HtmlRichTextBox();
            richTextBox.SetFontAndBrush(_htmlText, _font, _brush);
            richTextBox.SelectAll();
            richTextBox.SetAlignment(_textAlign);
            richTextBox.Width = (int)layoutRectangle.Width;
            PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
            float width = pdfUnitConvertor.ConvertUnits(layoutRectangle.Width, PdfGraphicsUnit.Point, PdfGraphicsUnit.Pixel);
            float height = pdfUnitConvertor.ConvertUnits(layoutRectangle.Height, PdfGraphicsUnit.Point, PdfGraphicsUnit.Pixel);
            Image image = RichTextRenderer.RenderToImage(richTextBox, width, height);
            PdfImage pdfImage = PdfImage.FromImage(image);
            richTextBox.Dispose();
            return pdfImage.Draw(page, new PointF(layoutRectangle.X, layoutRectangle.Y), format);
        }

            /// <summary>
            /// Draws the HTML to page graphics at the specified location with specified size.
            /// </summary>
            /// <param name="graphics">必选項。 The  PdfCanvas.</param>
            /// <param name="layoutRectangle">必选項。 The layout rectangle.</param>
        public void Draw(PdfCanvas graphics, RectangleF layoutRectangle)
        {
            if (layoutRectangle.Height < 0)
            {
                throw new ArgumentNullException("graphics");
            }

            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }

            HtmlRichTextBox richTextBox = new HtmlRichTextBox();
            richTextBox.SetFontAndBrush(_htmlText, _font, _brush);
            richTextBox.SelectAll();
            richTextBox.SetAlignment(_textAlign);
            richTextBox.Width = (int)layoutRectangle.Width;
            PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
            float width = pdfUnitConvertor.ConvertUnits(layoutRectangle.Width, PdfGraphicsUnit.Point, PdfGraphicsUnit.Pixel);
            float height = pdfUnitConvertor.ConvertUnits(layoutRectangle.Height, PdfGraphicsUnit.Point, PdfGraphicsUnit.Pixel);
            Image image = RichTextRenderer.RenderToImage(richTextBox, width, height);
            PdfImage pdfImage = PdfImage.FromImage(image);
            richTextBox.Dispose();
            pdfImage.Draw(graphics, new PointF(layoutRectangle.X, layoutRectangle.Y));
        }

            /// <summary>
            /// Draws the HTML to page at the specified location with the specified size and format.
            /// </summary>
            /// <param name="page">必选項。 The  page of PdfNewPage.</param>
            /// <param name="location">必选項。 The layout location.</param>
            /// <param name="width">必选項。 The layout width.</param>
            /// <param name="format">必选項。 The  PdfMetafileLayoutFormat.</param>
            /// <returns> A PdfLayoutResult.</returns>
        public PdfLayoutResult Draw(PdfNewPage page, PointF location,float width, PdfMetafileLayoutFormat format)
        {

            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            HtmlRichTextBox richTextBox = new HtmlRichTextBox();
            richTextBox.SetFontAndBrush(_htmlText, _font, _brush);
            richTextBox.SelectAll();
            richTextBox.SetAlignment(_textAlign);
            Image image = RichTextRenderer.RenderToImage(richTextBox.Rtf, width, -1,PdfImageType.Metafile);
            RectangleF layoutRectangle = new RectangleF(location, new SizeF(width+25, (float)(image.Height)));
            richTextBox.Dispose();
            return Draw(page, layoutRectangle, format);
        }


            /// <summary>
            /// Draws the HTML to page graphics at the specified location with specified size.
            /// </summary>
            /// <param name="graphics">必选項。 The  PdfCanvas.</param>
            /// <param name="location">必选項。 The layout location.</param>
            /// <param name="width">必选項。 The layout width.</param>
            /// <param name="height">必选項。 The layout height.</param>
        public void Draw(PdfCanvas graphics, PointF location, float width, float height)
        {
            RectangleF layoutRectangle = new RectangleF(location, new SizeF(width, height));

            this.Draw(graphics, layoutRectangle);
        }


        /// <summary>
        /// Draws the HTML to page at the specified location with specified size and format.
        /// </summary>
        /// <param name="page">必选項。 The  page of PdfNewPage.</param>
        /// <param name="location">必选項。 The layout location.</param>
        /// <param name="width">必选項。 The layout width.</param>
        /// <param name="height">必选項。 The layout height.</param>
        /// <param name="format">必选項。 The  PdfMetafileLayoutFormat.</param>
        /// <returns> A PdfLayoutResult.</returns>
        public PdfLayoutResult Draw(PdfNewPage page, PointF location, float width, float height, PdfMetafileLayoutFormat format)
        {
            RectangleF layoutRectangle = new RectangleF(location, new SizeF(width, height));
            return this.Draw(page, layoutRectangle, format);
        }
        #endregion

    }
}
