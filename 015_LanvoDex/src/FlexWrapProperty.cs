/*
 * Holds the flex-wrap CSS property as a FlexWrap value, built from declaration tokens passed to
 * the base class or from a value given directly; the default is Nowrap.
 */
using System.Collections.Generic;

internal class FlexWrapProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.FlexWrap>
{
    internal FlexWrapProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexWrap, rule, values)
    {
    }

    internal FlexWrapProperty(LanvoDex.General.Paper.Css.Model.FlexWrap value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexWrap, value) { }

    private FlexWrapProperty() { ; }

    /// <summary>
    /// Gives the base class a blank FlexWrapProperty through the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.FlexWrap>> CreateInstance()
    {
        return new FlexWrapProperty();
    }
    
    /// <summary>
    /// Return default value: Nowrap
    /// </summary>
    public static FlexWrapProperty CreateDefault
    {
        get { return new FlexWrapProperty(LanvoDex.General.Paper.Css.Model.FlexWrap.Nowrap); }
    }
}
