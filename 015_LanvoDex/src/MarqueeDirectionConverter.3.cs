using System;
using System.Linq;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Extension point for the Writer and Parser implementation implementing the 
/// CSS element <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/>.
/// </summary>
internal class MarqueeDirectionConverter : DecoratedValueWriter<LanvoDex.General.Paper.Css.Model.MarqueeDirection>
{
    #region Public, inherited methods

    /// <summary>
    /// Creates and returns the CSS representation of a <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value.
    /// </summary>
    /// <param name="value">The <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value to return as a CSS string.</param>
    /// <returns>CSS representation of the given <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/>.</returns>
    public override string Format(LanvoDex.General.Paper.Css.Model.MarqueeDirection value)
    {
        switch (value)
        {
            case MarqueeDirection.Forward:
                return Keywords.Forward;
            case MarqueeDirection.Reverse:
                return Keywords.Reverse;
            
            default: throw new ArgumentException(Keywords.Invalid);
        }
    }

    /// <summary>
    /// Parses the CSS representation of an <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value and returns it
    /// as a .NET enumeration..
    /// </summary>
    /// <param name="value">A CSS string representing a <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value.</param>
    /// <param name="result">The parsed <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value.</param>
    /// <returns>true, if the parsing succeeded; an unknown value throws an <see cref="ArgumentException"/>.</returns>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.MarqueeDirection result)
    {
        var fixedValue = value.ToLower();
        if (fixedValue == Keywords.Forward)
        {
            result = MarqueeDirection.Forward;
            return true;
        }
        else if (fixedValue == Keywords.Reverse)
        {
            result = MarqueeDirection.Reverse;
            return true;
        }
        else
            throw new ArgumentException(Keywords.Invalid);
    }

    #endregion

    #region Public, overridden methods

    /// <summary>
    /// Parses the Parser representation of an <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value and returns it
    /// as a .NET enumeration.
    /// </summary>
    /// <param name="tokenReader">A lexer at the start of an <see cref="LanvoDex.General.Paper.Css.Model.MarqueeDirection"/> value.</param>
    /// <param name="result">Returns <see>LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse</see> in case of an error.</param>
    /// <returns>true, iff the parsing succeeded, otherwise false.</returns>
    public override bool TryParseToken(TokenReader tokenReader, out LanvoDex.General.Paper.Css.Model.MarqueeDirection result)
    {
        var isHandled = true;
        switch (tokenReader.GetNextToken())
        {
            case TokenType.KeywordForward:
                result = MarqueeDirection.Forward;
                break;
            case TokenType.KeywordReverse:
                result = MarqueeDirection.Reverse;
                break;
            
                
            default:
                result = MarqueeDirection.Reverse;
                isHandled = false;
                break;

        }
        return isHandled;
    }

    #endregion

}
