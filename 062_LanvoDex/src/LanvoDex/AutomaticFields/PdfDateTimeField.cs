using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents static area with date-time string in the PDF document.
    /// </summary>
    public class PdfDateTimeField : PdfStaticField
    {
        #region Fields

        /// <summary>
        /// Stores date and time value.
        /// </summary>
        private DateTime dateTime = DateTime.Now;

        /// <summary>
        /// Stores DateFormatString value.
        /// </summary>
        private string dateFormatString = "d.mm.yyyy";

        #endregion
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        public PdfDateTimeField()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        public PdfDateTimeField(PdfFontBase font) : base(font)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="brush">The brush.</param>
        public PdfDateTimeField(PdfFontBase font, PdfBrush brush) : base(font, brush)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDateTimeField"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="bounds">The bounds.</param>
        public PdfDateTimeField(PdfFontBase font, RectangleF bounds) : base(font, bounds)
        {}

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the format string for the date.
        /// </summary>
        public string DateFormatString
        {
            get
            {
                return this.dateFormatString;
            }
            set
            {
                this.dateFormatString = value;
            }
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Overrides the <see cref="M:LanvoDex.AutomaticFields.PdfAutomaticField.GetValue"/> function.
        /// </summary>
        /// <param name="graphics"><see cref="LanvoDex.Graphics.PdfCanvas"/> that specifies the context of the drawn field.</param>
        /// <returns><see cref="System.String"/> wich stores the actual field's value.</returns>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            // Convert date to string.
            string datetime = this.dateTime.ToString(this.dateFormatString);
            // Return date-time string.
            return datetime;
        }

        #endregion
    }
}
