#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineOffsetProperty : TypedProperty<FlexBasisValue>
{
    internal OutlineOffsetProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.OutlineOffset, page, values)
    {
    }

    private OutlineOffsetProperty(FlexBasisValue declaration)
        : base(PropertyType.OutlineOffset, declaration)
    {
    }

    private OutlineOffsetProperty()
    {
    }

    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        // Only the value token is read and wrapped. No single-value check is made and no important
        // flag is read here.
        var parser = new ValueParser2(GetNameToken(), values);
        return new FlexBasisValue(parser.ReadValue());
    }

    /// <summary>
    /// Gives the base class a blank instance of this subclass.
    /// </summary>
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new OutlineOffsetProperty();
    }

    internal static OutlineOffsetProperty CreateInitial()
    {
        return new OutlineOffsetProperty(FlexBasisValue.Zero());
    }
}
