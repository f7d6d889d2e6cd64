#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : TypedProperty<FlexBasisValue>
{
    internal ColumnCountProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.ColumnCount, page, values)
    {
    }

    internal ColumnCountProperty(FlexBasisValue declaration)
        : base(PropertyType.ColumnCount, declaration)
    {
    }

    private ColumnCountProperty()
    {
    }

    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        var parser = new ValueParser2(GetNameToken(), values);
        // Unlike the width properties, no important flag is read here, and the token goes to
        // FlexBasisValue as it is, with no keyword or length check in this method.
        parser.CheckSingleValue();
        return new FlexBasisValue(parser.ReadValue());
    }

    /// <summary>
    /// Returns a blank instance of this subclass for the base class to use.
    /// </summary>
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new ColumnCountProperty();
    }

    public static ColumnCountProperty CreateInitial()
    {
        return new ColumnCountProperty(FlexBasisValue.Auto());
    }
}
