/*
 * An XFA signature field carrying only the base name, form and type.
 */
namespace LanvoDex.Widget
{
    public class XfaSignatureField : XfaField
    {
        public XfaSignatureField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {

        }
        
    }
}
