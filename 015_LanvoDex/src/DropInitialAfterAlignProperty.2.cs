/*
 * Style property holding one AlignmentBaseline value, created from declaration tokens or from a
 * given value, with OfBaseline giving AlignmentBaseline.Baseline.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DropInitialAfterAlignProperty : EnumProperty<AlignmentBaseline>
{
    internal DropInitialAfterAlignProperty(TokenReader declaration, IList<TokenReader> history)
        : base(PropertyType.DropInitialAfterAlign, declaration, history)
    {
    }

    internal DropInitialAfterAlignProperty(AlignmentBaseline baseNew)
        : base(PropertyType.DropInitialAfterAlign, baseNew)
    {
    }

    private DropInitialAfterAlignProperty()
    {
    }

    /// <summary>
    /// Gives the base class a new instance from the parameterless constructor, which passes no
    /// property type or value.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<AlignmentBaseline>> CreateInitial()
    {
        return new DropInitialAfterAlignProperty();
    }

    public static DropInitialAfterAlignProperty OfBaseline()
    {
        return new DropInitialAfterAlignProperty(AlignmentBaseline.Baseline);
    }
}
