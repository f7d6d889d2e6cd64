namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA signature field.
    /// </summary>
    public class XfaSignatureField : XfaField
    {
        /// <summary>
        /// Initializes a new instance of the XfaSignatureField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        public XfaSignatureField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        { 
        }
    }
}
