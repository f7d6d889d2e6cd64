#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipProperty : TypedProperty<ClipValue>
{
    internal ClipProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.Clip, page, values)
    {
    }

    internal ClipProperty(ClipValue declaration)
        : base(PropertyType.Clip, declaration)
    {
    }

    private ClipProperty()
    {
    }

    internal override ClipValue Header(IList<TokenReader> values)
    {
        // With no tokens there is nothing to point at, so the error names the property's own name
        // token.
        if (values.Count == 0)
        {
            throw new CssParseException(GetNameToken());
        }

        var token = values[0];
        // Only the first token is examined. With auto, all four edges get that token and no length
        // is set.
        if (token.GetTokenType() == TokenType.KeywordAuto)
        {
            var autoClip = new ClipValue();
            autoClip.SetTop(token);
            autoClip.SetLeft(token);
            autoClip.SetBottom(token);
            autoClip.SetRight(token);
            return autoClip;
        }

        if (token.GetTokenType() != TokenType.KeywordShape)
        {
            throw new CssParseException(GetNameToken());
        }

        var clip = new ClipValue();
        // The shape token's text becomes a sequence of argument tokens, read in top, right,
        // bottom, left order, each after one MoveNext.
        var arguments = CssTokenPatterns.CreateNumeric(token.GetText(), CssTokenPatterns.NumberType.Arguments);

        arguments.MoveNext();
        // A non-auto argument must parse as a length, or the exception names that argument. For
        // example, 5px sets the top edge with both its token and its length.
        if (arguments.GetCurrent().GetTokenType() != TokenType.KeywordAuto)
        {
            if (!new LengthParser().TryParse(arguments.GetCurrent(), out var top))
            {
                throw new CssParseException(arguments.GetCurrent());
            }

            clip.SetTop(arguments.GetCurrent(), top);
        }
        else
        {
            clip.SetTop(arguments.GetCurrent());
        }

        arguments.MoveNext();
        if (arguments.GetCurrent().GetTokenType() != TokenType.KeywordAuto)
        {
            if (!new LengthParser().TryParse(arguments.GetCurrent(), out var right))
            {
                throw new CssParseException(arguments.GetCurrent());
            }

            clip.SetRight(arguments.GetCurrent(), right);
        }
        else
        {
            clip.SetLeft(arguments.GetCurrent());
        }

        arguments.MoveNext();
        if (arguments.GetCurrent().GetTokenType() != TokenType.KeywordAuto)
        {
            // The bottom argument follows the same rule, keeping its token and, when it is not
            // auto, its parsed length.
            if (!new LengthParser().TryParse(arguments.GetCurrent(), out var bottom))
            {
                throw new CssParseException(arguments.GetCurrent());
            }

            clip.SetBottom(arguments.GetCurrent(), bottom);
        }
        else
        {
            clip.SetBottom(arguments.GetCurrent());
        }

        arguments.MoveNext();
        if (arguments.GetCurrent().GetTokenType() != TokenType.KeywordAuto)
        {
            if (!new LengthParser().TryParse(arguments.GetCurrent(), out var left))
            {
                throw new CssParseException(arguments.GetCurrent());
            }

            clip.SetLeft(arguments.GetCurrent(), left);
        }
        else
        {
            clip.SetRight(arguments.GetCurrent());
        }

        return clip;
    }

    protected override TypedProperty<ClipValue> CreateEmpty()
    {
        return new ClipProperty();
    }

    public static ClipProperty CreateInitial()
    {
        return new ClipProperty(ClipValue.CreateAuto());
    }
}
