using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents composite, which is combination of one or more automatic fields
    /// </summary>
    public class PdfCompositeField : PdfMultipleValueField
    {
        #region Fields

        private PdfAutomaticField[] automaticFields;

        private string text = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        public PdfCompositeField()
        {

        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="font">Font for composite</param>
        public PdfCompositeField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="font">Font for composite</param>
        /// <param name="brush">Brush composite</param>
        public PdfCompositeField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="font">Font for composite</param>
        /// <param name="text">Composite text</param>
        public PdfCompositeField(PdfFontBase font, string text)
            : base(font)
        {
            this.Text = text;
        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="font">Font for composite</param>
        /// <param name="brush">Brush for composite</param>
        /// <param name="text">Composite text</param>
        public PdfCompositeField(PdfFontBase font, PdfBrush brush, string text)
            : base(font, brush)
        {
            this.Text = text;
        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="text">Composite text</param>
        /// <param name="list">Array of automatic fields</param>
        public PdfCompositeField(string text, params PdfAutomaticField[] list)
        {
            this.automaticFields = list;
            this.Text = text;
        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="font">Font for composite</param>
        /// <param name="text">Composite text</param>
        /// <param name="list">Array of automatic fields</param>
        public PdfCompositeField(PdfFontBase font, string text, params PdfAutomaticField[] list)
            : base(font)
        {
            this.Text = text;
            this.automaticFields = list;
        }

        /// <summary>
        /// Represents composite, which is combination of one or more automatic fields
        /// </summary>
        /// <param name="font">Font for composite</param>
        /// <param name="brush">Brush for composite</param>
        /// <param name="text">Composite text</param>
        /// <param name="list">Array of automatic fields</param>
        public PdfCompositeField(PdfFontBase font, PdfBrush brush, string text, params PdfAutomaticField[] list)
            : base(font, brush)
        {
            this.Text = text;
            this.automaticFields = list;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets text
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException(PdfNamedAction.l + 1);
                }
                text = value;
            }
        }

        /// <summary>
        /// Gets or sets array of automatic fields
        /// </summary>
        public PdfAutomaticField[] AutomaticFields
        {
            get
            {
                return automaticFields;
            }
            set
            {
                automaticFields = value;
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
            int k = 0;
            string[] array = null;
            if (automaticFields != null)
            {
                if (automaticFields.Length > 0)
                {
                    array = new string[automaticFields.Length];
                    k = 0;
                    PdfAutomaticField[] array2 = automaticFields;
                    for (int i = 0; i < array2.Length; i++)
                    {
                        PdfAutomaticField pdfAutomaticField = array2[i];
                        array[k++] = pdfAutomaticField.GetValue(graphics);
                    }
                    return string.Format(text, array);
                }
            }
            return text;
        }

        #endregion
    }
}
