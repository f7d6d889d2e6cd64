/*
 * An XFA button field carrying only the base name, form and type.
 */
namespace LanvoDex.Widget
{
    public class XfaButtonField : XfaField
    {
        public XfaButtonField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {

        }
        
    }
}
