/*
 * Parses the perspective property into a PaddingValue by reading one term from the processed
 * tokens, and a static factory returns an instance holding PaddingValue's default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PerspectiveProperty : TypedProperty<PaddingValue>
{
    internal PerspectiveProperty(TokenReader context, IList<TokenReader> parameters)
        : base(PropertyType.Perspective, context, parameters)
    {
    }

    internal PerspectiveProperty(PaddingValue initialValue)
        : base(PropertyType.Perspective, initialValue)
    {
    }

    /// <summary>
    /// Used only by Clone, which returns an instance built without a type, context or value.
    /// </summary>
    private PerspectiveProperty()
    {

    }

    internal override PaddingValue Resolve(IList<TokenReader> processedData)
    {
        // Unlike the align-self resolver, no keyword pass runs before ParseTerm here.
        PropertyTermParser parser = new PropertyTermParser(GetContext(), processedData);

        return new PaddingValue(parser.ParseTerm());
    }

    protected override TypedProperty<PaddingValue> Clone()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty FromValue()
    {
        return new PerspectiveProperty(PaddingValue.CreateDefault());
    }
}
