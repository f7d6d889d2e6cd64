using LanvoDex.Actions;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a base form field.
    /// </summary>
    public class XfaField
    {
        private string name;
        private string fieldType;
        private XFAForm form;
        internal bool isLoaded;

        /// <summary>
        /// Initializes a new instance of the XfaField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fileType">the field type.</param>
        public XfaField(XFAForm xfaForm, string name, string fileType)
        {
            this.form = xfaForm;
            this.name = name;
            this.fieldType = fileType;
        }

        /// <summary>
        /// Gets the field name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets the source XFA form.
        /// </summary>
        public XFAForm XfaForm
        {
            get
            {
                return this.form;
            }
        }

        /// <summary>
        /// Gets the field type.
        /// </summary>
        public string FieldType
        {
            get
            {
                return this.fieldType;
            }
        }
    }
}
