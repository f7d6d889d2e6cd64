namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA button field.
    /// </summary>
    public class XfaButtonField : XfaField
    {
        /// <summary>
        /// Initializes a new instance of the XfaButtonField class.
        /// </summary>
        /// <param name="xfaForm">the source XFA form.</param>
        /// <param name="name">the field name.</param>
        /// <param name="fieldType">the field type.</param>
        public XfaButtonField(XFAForm xfaForm, string name, string fieldType)
            : base (xfaForm, name,fieldType)
        { 
        }
    }
}
