/*
 * Declares the property tagged PropertyType.EmptyCells as an EnumProperty over EmptyCells. It
 * inherits token parsing and defaults to EmptyCells.Show.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class EmptyCellsProperty : EnumProperty<EmptyCells>
{
    internal EmptyCellsProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.EmptyCells, name, values)
    {
    }

    internal EmptyCellsProperty(EmptyCells value)
        : base(PropertyType.EmptyCells, value)
    {
    }

    private EmptyCellsProperty()
    {
    }

    /// <summary>
    /// Hands base-class code a new, empty instance of this exact subclass through the private
    /// constructor.
    /// </summary>
    protected override CssProperty<CssValue2<EmptyCells>> __n5feceb66ffc86f38d952786c()
    {
        return new EmptyCellsProperty();
    }

    [SpecialName]
    public static EmptyCellsProperty CreateDefault()
    {
        return new EmptyCellsProperty(EmptyCells.Show);
    }
}
