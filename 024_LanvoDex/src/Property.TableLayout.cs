/*
 * Wraps a TableLayout value as a CSS property, built either from parsed terms or from a value
 * directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class P_TableLayout : CssProperty<TableLayout>
{
    internal P_TableLayout(CssTerm value, IList<CssTerm> values) : base(PropertyType.TableLayout, value, values)
    { }

    internal P_TableLayout(TableLayout rValue) : base(PropertyType.TableLayout, rValue)
    { }

    private P_TableLayout()
    { }

    /// <summary>
    /// Gives the base type a blank instance through the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<CssValue<TableLayout>> CreateEmpty()
    {
        return new P_TableLayout();
    }

    /// <summary>
    /// Builds the property already set to TableLayout.Auto.
    /// </summary>
    public static P_TableLayout CreateAuto()
    {
        return new P_TableLayout(TableLayout.Auto);
    }
}
