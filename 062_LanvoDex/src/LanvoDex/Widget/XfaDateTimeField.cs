namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA datetime field.
    /// </summary>
    public class XfaDateTimeField : XfaField
    {
        private string dateTimeFormats;
        private string value;

        /// <summary>
        /// Initializes a new instance of the XfaDateTimeField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        /// <param name="picture">the picture.</param>
        public XfaDateTimeField(XFAForm xfaForm, string name, string fieldType, string picture)
            : base(xfaForm, name, fieldType)
        {
            this.dateTimeFormats = picture;
        }

        /// <summary>
        /// Gets or sets the date time value.
        /// </summary>
        public string Value
        {
            get
            {
                if (!isLoaded)
                {
                    this.value = this.XfaForm[this.Name];
                    isLoaded = true;
                }
                return value;
            }
            set
            {
                this.value = value;
                this.XfaForm[this.Name] = this.value;
                return;
            }
        }

        /// <summary>
        /// Gets the date time formats.
        /// </summary>
        public string DateTimeFormats
        {
            get
            {
                return this.dateTimeFormats;
            }
        }
    }
}
