using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Extension point for the Writer and Parser implementation implementing the 
/// CSS element <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/>.
/// </summary>
internal class OverflowConverter : DecoratedValueWriter<LanvoDex.General.Paper.Css.Model.Overflow>
{
    #region Public, inherited methods

    /// <summary>
    /// Creates and returns the CSS representation of a <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value.
    /// </summary>
    /// <param name="value">The <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value to return as a CSS string.</param>
    /// <returns>CSS representation of the given <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/>.</returns>
    public override string Format(LanvoDex.General.Paper.Css.Model.Overflow value)
    {
        switch (value)
        {
            case Overflow.Hidden:
                return Keywords.Hidden;
            case Overflow.Scroll:
                return Keywords.Scroll;
            case Overflow.Visible:
                return Keywords.Visible;
            case Overflow.Auto:
                return Keywords.Auto;                
            default: throw new ArgumentException(Keywords.Invalid);
        }
    }

    /// <summary>
    /// Parses the CSS representation of an <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value and returns it
    /// as a .NET enumeration..
    /// </summary>
    /// <param name="value">A CSS string representing a <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value.</param>
    /// <param name="result">The parsed <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value.</param>
    /// <returns>true, if the parsing succeeded; an unknown value throws an <see cref="ArgumentException"/>.</returns>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Overflow result)
    {
        var fixedValue = value.ToLower();
        if (fixedValue == Keywords.Hidden)
        {
            result = Overflow.Hidden;
            return true;
        }
        else if (fixedValue == Keywords.Scroll)
        {
            result = Overflow.Scroll;
            return true;
        }
        else if (fixedValue == Keywords.Visible)
        {
            result = Overflow.Visible;
            return true;
        }
        else if (fixedValue == Keywords.Auto)
        {
            result = Overflow.Auto;
            return true;
        }           
        else
            throw new ArgumentException(Keywords.Invalid);
    }

    #endregion

    #region Public, overridden methods

    /// <summary>
    /// Parses the Parser representation of an <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value and returns it
    /// as a .NET enumeration.
    /// </summary>
    /// <param name="tokenReader">A lexer at the start of an <see cref="LanvoDex.General.Paper.Css.Model.Overflow"/> value.</param>
    /// <param name="result">Returns <see>LanvoDex.General.Paper.Css.Model.Overflow.Visible</see> in case of an error.</param>
    /// <returns>true, iff the parsing succeeded, otherwise false.</returns>
    public override bool TryParseToken(TokenReader tokenReader, out LanvoDex.General.Paper.Css.Model.Overflow result)
    {
        var isHandled = true;
        switch (tokenReader.GetNextToken())
        {
            case TokenType.KeywordHidden:
                result = Overflow.Hidden;
                break;
            case TokenType.KeywordScroll:
                result = Overflow.Scroll;
                break;
            case TokenType.KeywordVisible:
                result = Overflow.Visible;
                break;
            case TokenType.KeywordAuto:
                result = Overflow.Auto;
                break;              
            default:
                result = Overflow.Visible;
                isHandled = false;
                break;

        }
        return isHandled;
    }
    #endregion

}
