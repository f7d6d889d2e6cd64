using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represent the annotations type contain underline, strikeout, highlight and squiggly
    /// </summary>
    public class PdfTextMarkupAnnotation : PdfAnnotation
    {
        #region fields
        private byte m_flags;
        private PdfTextMarkupAnnotationType m_textMarkupAnnotationType;
        private PdfArray2 m_qud;
        private byte[] m_color;
        private PdfRGBColor tmColor = new PdfRGBColor();
        private string author;
        private SizeF size;
        private PointF location;
        private PdfFontBase pdfFont;
        private int[] m_points = new int[8];
        #endregion

        #region Properties
        /// <summary>
        /// Get or set the markup annotation type.
        /// </summary>
        public PdfTextMarkupAnnotationType TextMarkupAnnotationType
        {
            get
            {
                return m_textMarkupAnnotationType;
            }
            set
            {
                m_textMarkupAnnotationType = value;
            }
        }
        /// <summary>
        /// Get or set the annotation color.
        /// </summary>
        public PdfRGBColor TextMarkupColor
        {
            get
            {
                return tmColor;
            }
            set
            {
                tmColor = value;
            }
        }
        
        #endregion

        /// <summary>
        /// Construtor for <see cref="PdfTextMarkupAnnotation"/> class.
        /// </summary>
        public PdfTextMarkupAnnotation()
        {
        }
        /// <summary>
        /// Construtor for <see cref="PdfTextMarkupAnnotation"/> class.
        /// </summary>
        /// <param name="markupTitle">The title of the text markup.</param>
        /// <param name="text">Value of the annotation text.</param>
        /// <param name="markupText">The inserted text in the textmarkup annotation.</param>
        /// <param name="point">The inserted point for the textmarkup annotation.</param>
        /// <param name="pdfFont">The font of the PdfFontBase.</param>
        [Obsolete("please use other to overload methods")]
        public PdfTextMarkupAnnotation(string markupTitle, string text, string markupText, PointF point, PdfFontBase pdfFont)
        {
            this.Text = text;
            this.author = markupTitle;
            this.pdfFont = pdfFont;
            this.size = this.pdfFont.MeasureString(markupText);
            this.location = point;
            SetLocation(location);
            this.Initialize();
        }
        /// <summary>
        /// Construtor for <see cref="PdfTextMarkupAnnotation"/> class.
        /// </summary>
        /// <param name="title">The Title of the textMarkup.</param>
        /// <param name="text">The Text of the textMarkup</param>
        /// <param name="rect">The rectangular size of the textMarkup</param>
        /// <param name="font">The default font of the textMarkup</param>
        public PdfTextMarkupAnnotation(string title, string text, RectangleF rect, PdfFontBase font)
        {
            this.Text = text;
            this.author = title;
            this.pdfFont = font;
            this.size = rect.Size;
            SetLocation(rect.Location);
            this.Initialize();
        }

        /// <summary>
        /// Construtor for <see cref="PdfTextMarkupAnnotation"/> class.
        /// </summary>
        /// <param name="title">The Title of the textMarkup.</param>
        /// <param name="text">The Text of the textMarkup</param>
        /// <param name="rect">The rectangular size of the textMarkup</param>
        public PdfTextMarkupAnnotation(string title, string text, RectangleF rect)
        {
            this.Text = text;
            this.author = title;
            this.size = rect.Size;
            SetLocation(rect.Location);
            this.Initialize();
        }
        /// <summary>
        /// Construtor for <see cref="PdfTextMarkupAnnotation"/> class.
        /// </summary>
        /// <param name="rectangle">The Area of PdfTextMarkupAnnotation</param>
        public PdfTextMarkupAnnotation(RectangleF rectangle) :base(rectangle)
        {
        }
        /// <summary>
        /// Initializes the instance of the <see cref="PdfTextMarkupAnnotation"/> class.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Saves annotation to the Disctionary.
        /// </summary>
        protected override void Save()
        {
            PdfArray2 color;
            
            base.Save();
            color = new PdfArray2();
            if (TextMarkupColor.IsEmpty)
            {
                throw new Exception("Color must be specified.");
            }
            float r = (float)TextMarkupColor.RedByte / 255;
            float g = (float)TextMarkupColor.GreenByte / 255;
            float b = (float)TextMarkupColor.BlueByte / 255;
            color.Insert(0, new PdfNumber(r));
            color.Insert(1, new PdfNumber(g));
            color.Insert(2, new PdfNumber(b));
            Dictionary.PutEntry(PdfName.Subtype.Value, new PdfName(TextMarkupAnnotationType));
            Dictionary.PutEntry(PdfName.QuadPoints.Value, m_qud);
            Dictionary.PutEntry(PdfName.C.Value, color);
            Dictionary.SetText(PdfName.T.Value, author);
            Dictionary.SetFloat(PdfName.CA.Value, 0.5f);
        }

        internal void SetWidgetPageSize(SizeF pageSize)
        {
            float[] f = new float[8];
            float leftX = Location.X;
            float rightY = Location.Y;
            float pageHeight = pageSize.Height;
            f[0] = leftX;//1
            f[1] = pageHeight - rightY;
            f[2] = leftX + size.Width;//2
            f[3] = pageHeight - rightY;
            f[4] = leftX;//3
            f[5] = f[1] - size.Height;
            f[6] = leftX + size.Width;//4
            f[7] = f[5];
            this.m_qud = new PdfArray2(f);
        }

    }
}
