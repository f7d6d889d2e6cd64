namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA barcode field.
    /// </summary>
    public class XfaBarcodeField : XfaField
    {
        private int length;
        private string value;
        private char startChar;
        private char endChar;

        /// <summary>
        /// Initializes a new instance of the XfaBarcodeField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        public XfaBarcodeField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        { 
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        public int Length
        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value
        {
            get
            {
                if (!isLoaded)
                {
                    this.value = this.XfaForm[this.Name];
                    this.isLoaded = true;
                }
                return this.value;
            }
            set 
            {
                this.value = value;
                if (this.value != null)
                {
                    if (this.length > 0 && this.value.Length > this.length)
                    {
                        this.value = this.value.Substring(0, this.length);
                    }
                }
                this.XfaForm[this.Name] = this.value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the start character.
        /// </summary>
        public char StartChar
        {
            get
            {
                return this.startChar;
            }
            set
            {
                this.startChar = value;
            }
        }

        /// <summary>
        /// Gets or sets the end character.
        /// </summary>
        public char EndChar
        {
            get
            {
                return this.endChar;
            }
            set {
                this.endChar = value;
            }
        }
    }
}
