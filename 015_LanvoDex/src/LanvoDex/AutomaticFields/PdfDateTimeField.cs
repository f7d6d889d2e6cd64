using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents date time field
    /// </summary>
    public class PdfDateTimeField : PdfStaticField
    {
        #region Fields

        private DateTime date;

        private string dateFormatString;

        #endregion

        #region Constructor

        /// <summary>
        /// Represents date time field
        /// </summary>
        public PdfDateTimeField()
        {
            this.date = DateTime.Now;
            this.dateFormatString = PdfNamedAction.l + 6;
        }

        /// <summary>
        /// Represents date time field
        /// </summary>
        /// <param name="font">Special font for date time field</param>
        public PdfDateTimeField(PdfFontBase font)
            : base(font)
        {
            this.date = DateTime.Now;
            this.dateFormatString = PdfNamedAction.l + 7;
        }

        /// <summary>
        /// Represents date time field
        /// </summary>
        /// <param name="font">Special font for date time field</param>
        /// <param name="brush">Special brush</param>
        public PdfDateTimeField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            this.date = DateTime.Now;
            this.dateFormatString = PdfNamedAction.l + 0;
        }

        /// <summary>
        /// Represents date time field
        /// </summary>
        /// <param name="font">Special font for date time field</param>
        /// <param name="bounds">Rectangle for date tiem field</param>
        public PdfDateTimeField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            this.date = DateTime.Now;
            this.dateFormatString = PdfNamedAction.l + 13;
        }

        #endregion

        #region  Properties

        /// <summary>
        /// Gets or sets date time field format
        /// </summary>
        public string DateFormatString
        {
            get
            {
                return dateFormatString;
            }
            set
            {
                dateFormatString = value;
            }
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Return value of current automatic field
        /// </summary>
        /// <param name="graphics">The graphic context where the field will be drawn</param>
        /// <returns>Current field value</returns>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string result = date.ToString(dateFormatString);
            return result;
        }

        #endregion
    }
}
