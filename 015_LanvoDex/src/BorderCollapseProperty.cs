/*
 * Binds the border-collapse property type to the struct-value parsing in CssStructValue. It adds
 * only constructors tagged with PropertyType.BorderCollapse, a blank-instance factory and the
 * initial value Separate.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Border-collapse property parser
 */
internal class BorderCollapseProperty : CssStructValue<BorderCollapse>
{
    private BorderCollapseProperty()
    {}

    internal BorderCollapseProperty(Token token, IList<Token> tokens)
    : base(PropertyType.BorderCollapse, token, tokens)
    { }

    private BorderCollapseProperty(BorderCollapse value)
    : base(PropertyType.BorderCollapse, value)
    { }

    protected override CssPropertyValue<StructValue<BorderCollapse>> CreateInstance()
    {
        return new BorderCollapseProperty();
    }

    public static BorderCollapseProperty GetInitial()
    {
        // Each call builds a new property holding BorderCollapse.Separate.
        return new BorderCollapseProperty(BorderCollapse.Separate);
    }
}
