/*
 * Models the marks property as a CssPropertyBase over Marks with no term-parsing override of its
 * own, and Initial defaults to Marks.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarksProperty : CssPropertyBase<Marks>
{
    internal MarksProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Marks, term, terms)
    {
    }

    internal MarksProperty(Marks value) : base(PropertyType.Marks, value)
    {
    }

    private MarksProperty()
    {
    }

    /// <summary>
    /// Gives an instance that holds no value, through the private constructor.
    /// </summary>
    protected override CssValue<CssTypedValue<Marks>> __n5feceb66ffc86f38d952786c()
    {
        return new MarksProperty();
    }

    public static MarksProperty Initial()
    {
        return new MarksProperty(Marks.None);
    }
}
