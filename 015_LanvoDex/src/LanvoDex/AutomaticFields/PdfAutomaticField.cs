using System.Drawing;
using LanvoDex.Graphics;
using System;

namespace LanvoDex.AutomaticFields
{
    //General automatic field class
    //Defined automatic text which can be placed in PDF graphics.
    /// <summary>
    /// Represents the automatic field, to place in PDF file.
    /// </summary>
    public abstract class PdfAutomaticField : PdfGraphicsWidget
    {

        //Fields
        RectangleF m_bounds = RectangleF.Empty; //bounds of the field
        PdfFontBase m_font; //Font of the automatic field
        PdfBrush m_brush;   //Brush of the field's text
        PdfPen m_pen;    //Border of the field
        SizeF m_actualSize = SizeF.Empty; //If the size is not specified, will use it.

        PdfStringFormat m_stringFormat;

        //Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfAutomaticField"/> class.
        /// </summary>
        protected PdfAutomaticField()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfAutomaticField"/> class.
        /// </summary>
        /// <param name="font">Font of the automatic field</param>
        protected PdfAutomaticField(PdfFontBase font)
        {
            this.Font = font;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfAutomaticField"/> class.
        /// </summary>
        /// <param name="font">Font of the automatic field</param>
        /// <param name="brush">Brush of the field's text</param>
        protected PdfAutomaticField(PdfFontBase font, PdfBrush brush)
        {
            this.Font = font;
            this.Brush = brush;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfAutomaticField"/> class.
        /// </summary>
        /// <param name="font">Font of the automatic field</param>
        /// <param name="bounds">bounds of the drawing field</param>
        protected PdfAutomaticField(PdfFontBase font, RectangleF bounds)
        {
            this.Font = font;
            this.Bounds = bounds;
        }

        /// <summary>
        /// Gets or sets a RectangleF value which specifies the bounds of the field
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return m_bounds;
            }
            set
            {
                m_bounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the field.
        /// </summary>
        public SizeF Size
        {
            get
            {
                return this.m_bounds.Size;
            }
            set
            {
                this.m_bounds.Size = value;
            }
        }

        /// <summary>
        /// Gets or sets the location of the field.
        /// </summary>
        public PointF Location
        {
            get
            {
                return this.m_bounds.Location;
            }
            set
            {
                this.m_bounds.Location = value;
            }
        }

        /// <summary>
        /// Gets or sets Font of the automatic field
        /// </summary>
        public PdfFontBase Font
        {
            get
            {
                return this.m_font;
            }
            set
            {
                if(value == null)
                    throw new ArgumentNullException("AutoFields_Arg_Null");
                this.m_font = value;
            }
        }

        /// <summary>
        /// Gets or sets Brush of the field's text
        /// </summary>
        public PdfBrush Brush
        {
            get
            {
                return this.m_brush;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("AutoFields_Arg_Null");
                this.m_brush = value;
            }
        }

        /// <summary>
        /// Gets or sets Border of the field
        /// </summary>
        public PdfPen Pen
        {
            get
            {
                return this.m_pen;
            }
            set
            {
                this.m_pen = value;
            }
        }

        /// <summary>
        /// Gets or sets string format that is applied on text
        /// </summary>
        public PdfStringFormat StringFormat
        {
            get
            {
                return this.m_stringFormat;
            }
            set
            {
                this.m_stringFormat = value;
            }
        }        

        //Public Methods
        /// <summary>
        /// Draws the field on the specified canvas using the specified location.
        /// </summary>
        /// <param name="graphics">The canvas to draw on.</param>
        /// <param name="x">The x-coordinate of the control.</param>
        /// <param name="y">The y-coordinate of the control.</param>
        public override void Draw(PdfCanvas graphics, float x, float y)
        {
            base.Draw(graphics, x, y);

            graphics.AutomaticFields.Add(new AutoFieldLayout(this, new PointF(x, y)));

        }
        //Protected methods

        /// <summary>
        /// Gets the text value of the field for the specified canvas.
        /// </summary>
        /// <param name="graphics">The canvas the field is drawn on.</param>
        /// <returns>The text of the field.</returns>
        protected internal abstract string GetValue(PdfCanvas graphics);

        protected internal virtual void PerformDraw(PdfCanvas graphics, PointF location, float scalingX, float scalingY)
        {
            if (Bounds.Height == 0 || Bounds.Width == 0)
            {
                string value = GetValue(graphics);
                this.m_actualSize = this.GetFont().MeasureString(value, Size, this.StringFormat);
            }
        }
        

        //Drawing process
        /// <summary>
        /// Measures automatic field.
        /// </summary>
        protected SizeF GetSize()
        {
            if (Bounds.Height == 0 || Bounds.Width == 0)
            {
                return this.m_actualSize;
            }
            return this.Size;
        }        

        protected override void DrawInternal(PdfCanvas graphics)
        {
            //Do not  call to base implementation.
        }

        //Helpers
        protected PdfBrush GetBrush()
        {
            if (this.m_brush != null)
            {
                return this.m_brush;
            }
            else
            {
                return PdfBrushes.Black;
            }
        }

        protected PdfFontBase GetFont()
        {
            if (this.m_font != null)
            {
                return this.m_font;
            }
            else
            {
                return PdfNewDocument.DefaultFont;
            }
        }

    }
}
