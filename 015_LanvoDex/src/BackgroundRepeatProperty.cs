/*
 * Holds the background-repeat property as a RepeatType value. It is built either from tokens, for
 * parsing, or directly from a value. The private constructor serves CreateInstance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


/// <summary>
/// Handle css property "background-repeat"
/// </summary>
internal class BackgroundRepeatProperty : CssStructValue<RepeatType>
{
    private BackgroundRepeatProperty()
    {
    }
    internal BackgroundRepeatProperty(Token errorTerm, IList<Token> terms)
        : base(PropertyType.BackgroundRepeat, errorTerm, terms)
    {
    }

    internal BackgroundRepeatProperty(RepeatType val)
        : base(PropertyType.BackgroundRepeat, val)
    {
    }
    protected override CssPropertyValue<StructValue<RepeatType>> CreateInstance()
    {
        return new BackgroundRepeatProperty();
    }
    /// <summary>
    /// Builds a fresh instance holding RepeatType.Repeat on every call.
    /// </summary>
    public static BackgroundRepeatProperty CreateRepeat()
    {
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }
}
