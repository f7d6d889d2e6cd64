/*
 * Base for keyword properties whose tokens may list several enum flags; Header checks each token
 * through Inspect and ORs the matches into one T value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal abstract class EnumPropertyBase<T> : KeywordProperty<T> where T : struct
{
    internal EnumPropertyBase(
        PropertyType propertyType,
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(propertyType, sourceToken, tokens)
    { }

    internal EnumPropertyBase(PropertyType propertyType, KeywordValue<T> value)
        : base(propertyType, value)
    { }

    /// <summary>
    /// Wraps a bare enum value with an empty token, since it has no source text.
    /// </summary>
    internal EnumPropertyBase(PropertyType propertyType, T value)
        : this(propertyType, new KeywordValue<T>(TokenReader.CreateEmpty(), value))
    { }

    protected EnumPropertyBase()
    { }

    private static bool Inspect(TokenReader token, out int value)
    {
        T v;
        if (new TagPropertyInspector<T>().Inspect(token, out v))
        {
            // Boxing then unboxing to int assumes T is an enum with an int underlying type.
            value = (int)(Object)v;
            return true;
        }
        else
        {
            value = 0;
            return false;
        }
    }

    /// <summary>
    /// Flags combine bitwise, so tokens mapping to 1 and 4 give 5; an Important token sets
    /// Important and adds nothing, and tokens must be non-empty because tokens[0] becomes the
    /// source token.
    /// </summary>
    internal override KeywordValue<T> Header(IList<TokenReader> tokens)
    {
        int v = 0;
        var f = true;
        foreach (var t in tokens)
        {
            var s = t;
            if (s.Type == TokenType.Important)
            {
                Important = true;
                continue;
            }

            int t0;
            if (!Inspect(s, out t0))
            {
                throw new CssParseException(s);
            }

            if (f)
            {
                f = false;
                v = t0;
            }
            else
            {
                v |= t0;
            }
        }
        return new KeywordValue<T>(tokens[0], (T)Enum.ToObject(typeof(T), v));
    }
}
