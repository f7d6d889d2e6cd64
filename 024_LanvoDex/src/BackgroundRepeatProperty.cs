/*
 * Declares the background-repeat keyword property. The shared keyword base parses it from tokens,
 * or it is built straight from a RepeatType, and CreateInitial supplies Repeat.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundRepeatProperty : KeywordProperty<RepeatType>
{
    private BackgroundRepeatProperty()
    {
    }

    internal BackgroundRepeatProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.BackgroundRepeat, page, values)
    {
    }

    internal BackgroundRepeatProperty(RepeatType value)
        : base(PropertyType.BackgroundRepeat, value)
    {
    }

    /// <summary>
    /// Gives the base class a blank instance of this exact subclass through the private
    /// parameterless constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<RepeatType>> CreateEmpty()
    {
        return new BackgroundRepeatProperty();
    }

    public static BackgroundRepeatProperty CreateInitial()
    {
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }
}
