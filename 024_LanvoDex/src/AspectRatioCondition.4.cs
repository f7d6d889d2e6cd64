/*
 * Checks whether the device's width-to-height ratio equals an aspect ratio read from a CSS media
 * token. The constructor accepts only an AspectRatio token as maxValue and throws
 * CssParseException for any other token. It reads the token's first two numbers as numerator and
 * denominator. IsSatisfied compares the two quotients for exact float equality: 4/3 matches an
 * 800×600 device, because both quotients round to the same float.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;
using LanvoDex.General.Paper.Typography;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class AspectRatioCondition : BinaryCondition, IMediaCondition
{
    float numerator, denominator;

    public AspectRatioCondition(TokenReader minValue, TokenReader maxValue)
        : base(minValue, maxValue)
    {
        if (maxValue.GetTokenType() == TokenType.AspectRatio)
        {
            NumberEnumerator enumerator = CssEnumHelper.GetValues(
                maxValue.Value, CssEnumHelper.NumberType.Number);
            try
            {
                // The first number is the numerator and the second is the denominator, so this
                // order must follow the order in which the token lists them.
                enumerator.MoveNext();
                numerator = new CssValueParser(true).Parse(enumerator.Current).NumericValue;
                enumerator.MoveNext();
                denominator = new CssValueParser(true).Parse(enumerator.Current).NumericValue;
            }
            finally
            {
                if (enumerator != null)
                    ((IDisposable)enumerator).Dispose();
            }
        }
        else
            throw new CssParseException(maxValue);
    }

    public override bool IsSatisfied(ElementInfo element)
    {
        return numerator / denominator == (float)element.Device.Width / (float)element.Device.Height;
    }
}
