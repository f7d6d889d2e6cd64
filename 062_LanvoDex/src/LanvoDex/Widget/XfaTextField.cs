namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA text field.
    /// </summary>
    public class XfaTextField : XfaField
    {
        private string tempValue;
        private string value;

        /// <summary>
        /// Initializes a new instance of the XfaTextField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        public XfaTextField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        { 
        }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        public string Value
        {
            get
            {
                if (this.isLoaded == false)
                {
                    this.value = this.XfaForm[this.Name];
                    this.isLoaded = true;
                }
                if ((this.value == "" || this.value == null) && (this.tempValue != null) && (this.tempValue != ""))
                {
                    this.value = this.tempValue;
                }
                return this.value;
            }
            set
            {
                this.value = value;
                this.XfaForm[this.Name] = value;
                return;
            }
        }

        internal void SetTemplateValue(string value)
        {
            this.tempValue = value;
        }

        internal string TemplateValue
        {
            get
            {
                return this.tempValue;
            }
        }
    }
}
