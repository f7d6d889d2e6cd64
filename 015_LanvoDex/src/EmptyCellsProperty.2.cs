/*
 * Represents the EmptyCells property as an enum-valued property whose value type is
 * EnumPropertyValue<EmptyCells>; Default builds one holding EmptyCells.Show.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css;

internal class EmptyCellsProperty : EnumProperty<EmptyCells>
{
    internal EmptyCellsProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.EmptyCells, token, tokens)
    {
    }

    internal EmptyCellsProperty(EmptyCells value)
        : base(PropertyType.EmptyCells, value)
    {

    }

    /// <summary>
    /// Used only by CreateInstance, which gives Clone an empty object to copy the value and base
    /// fields into.
    /// </summary>
    private EmptyCellsProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<EmptyCells>> CreateInstance()
    {
        return new EmptyCellsProperty();
    }

    /// <summary>
    /// Returns an instance of this attribute class with the default value.
    /// </summary>
    /// <returns></returns>
    public static EmptyCellsProperty Default()
    {
        return new EmptyCellsProperty(EmptyCells.Show);
    }

}
