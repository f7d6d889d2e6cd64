/*
 * Parses the bottom offset property into an OptionalValueNode from a single token. The auto
 * keyword gives a node with no length, and any other token must parse as a length or
 * CssSyntaxException is thrown. The important flag is recorded from the token list before the
 * token is examined.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BottomPropertyParser : CssPropertyBase<OptionalValueNode>
{
    internal BottomPropertyParser(CssToken2 parent, IList<CssToken2> values) :
        base(PropertyType.Bottom, parent, values)
    {
    }

    internal BottomPropertyParser(OptionalValueNode value) :
        base(PropertyType.Bottom, value)
    {
    }

    private BottomPropertyParser() { }

    internal override OptionalValueNode ParseValue(IList<CssToken2> values)
    {
        var parser = new CssValueParser(GetOwner(), values);
        parser.EnsureSingle();
        SetImportant(parser.IsImportant());
        var single = parser.GetSingle();
        var type = single.TokenType();

        switch (type)
        {
            case TokenType.KeywordAuto:
                // Auto is built from the token alone, with no length, unlike the length case
                // below.
                return new OptionalValueNode(single);
            default:
                CssLength3 length;
                if (new NumberValueParser().TryParse(single, out length))
                {
                    return new OptionalValueNode(single, length);
                }

                // A token that is neither auto nor a parsable length, such as some other keyword,
                // is rejected here.
                throw new CssSyntaxException(single);
        }
    }

    protected override CssPropertyBase<OptionalValueNode> CreateParser()
    {
        return new BottomPropertyParser();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BottomPropertyParser DefaultInstance()
    {
        return new BottomPropertyParser(OptionalValueNode.CreateDefault());
    }
}
