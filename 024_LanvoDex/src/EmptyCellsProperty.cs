/*
 * Models the CSS empty-cells property as a CssProperty typed on the EmptyCells enum, built either
 * from parsed CSS values or directly from an enum value.
 */
using System.Collections.Generic;

internal class EmptyCellsProperty :
    CssProperty<LanvoDex.General.Paper.Css.Model.EmptyCells>
{
    internal EmptyCellsProperty(CssValue A_0, IList<CssValue> A_1)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.EmptyCells, A_0, A_1)
    {
    }

    internal EmptyCellsProperty(LanvoDex.General.Paper.Css.Model.EmptyCells A_0)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.EmptyCells, A_0)
    {
    }

    private EmptyCellsProperty()
    {
    }

    /// <summary>
    /// The default comes from the private parameterless constructor, so the base class decides what
    /// it holds.
    /// </summary>
    protected override CssProperty2<ValueBox<LanvoDex.General.Paper.Css.Model.EmptyCells>> CreateDefaultValue()
    {
        return new EmptyCellsProperty();
    }

    /// <summary>
    /// Returns a new instance set to Show on each call.
    /// </summary>
    public static EmptyCellsProperty GetShow()
    {
        return new EmptyCellsProperty(LanvoDex.General.Paper.Css.Model.EmptyCells.Show);
    }
}
