using System;
using LanvoDex;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Automatic field that holds date and time.
    /// </summary>
    public class PdfDateTimeField : PdfStaticField
    {
        #region Fields (2)

        DateTime m_dateTime;
        string m_dateFormatString;

        #endregion Fields

        #region Constructors (4)

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        public PdfDateTimeField()
        {
            m_dateTime = DateTime.Now;
            m_dateFormatString = "F";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="Font"/>.</param>
        public PdfDateTimeField(PdfFontBase font)
            : base(font)
        {
            m_dateTime = DateTime.Now;
            this.m_dateFormatString = "F";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfDateTimeField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            m_dateTime = DateTime.Now;
            this.m_dateFormatString = "F";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfDateTimeField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            m_dateTime = DateTime.Now;
            m_dateFormatString = "F";
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets or sets the date format string.
        /// </summary>
        /// <value>The date format string.</value>
        public string DateFormatString
        {
            get { return m_dateFormatString; }
            set { m_dateFormatString = value; }
        }

        #endregion Properties

        #region Methods (1)

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string dateString = m_dateTime.ToString(this.DateFormatString);
            return dateString;
        }

        #endregion Methods
    }
}
