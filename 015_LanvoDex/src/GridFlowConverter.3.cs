using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Extension point for the Writer and Parser implementation implementing the 
/// CSS element <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/>.
/// </summary>
internal class GridFlowConverter : DecoratedValueWriter<LanvoDex.General.Paper.Css.Model.GridFlow>
{
    #region Public, inherited methods

    /// <summary>
    /// Creates and returns the CSS representation of a <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value.
    /// </summary>
    /// <param name="value">The <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value to return as a CSS string.</param>
    /// <returns>CSS representation of the given <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/>.</returns>
    public override string Format(LanvoDex.General.Paper.Css.Model.GridFlow value)
    {
        switch (value)
        {
            case GridFlow.None:
                return Keywords.None;
            case GridFlow.Rows:
                return Keywords.Rows;
            case GridFlow.Columns:
                return Keywords.Columns;                
            default: throw new ArgumentException(Keywords.Invalid);
        }
    }

    /// <summary>
    /// Parses the CSS representation of an <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value and returns it
    /// as a .NET enumeration..
    /// </summary>
    /// <param name="value">A CSS string representing a <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value.</param>
    /// <param name="result">The parsed <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value.</param>
    /// <returns>true, if the parsing succeeded; an unknown value throws an <see cref="ArgumentException"/>.</returns>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.GridFlow result)
    {
        var fixedValue = value.ToLower();
        if (fixedValue == Keywords.None)
        {
            result = GridFlow.None;
            return true;
        }
        else if (fixedValue == Keywords.Rows)
        {
            result = GridFlow.Rows;
            return true;
        }
        else if (fixedValue == Keywords.Columns)
        {
            result = GridFlow.Columns;
            return true;
        }            
        else
            throw new ArgumentException(Keywords.Invalid);
    }

    #endregion

    #region Public, overridden methods

    /// <summary>
    /// Parses the Parser representation of an <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value and returns it
    /// as a .NET enumeration.
    /// </summary>
    /// <param name="tokenReader">A lexer at the start of an <see cref="LanvoDex.General.Paper.Css.Model.GridFlow"/> value.</param>
    /// <param name="result">Returns <see>LanvoDex.General.Paper.Css.Model.GridFlow.None</see> in case of an error.</param>
    /// <returns>true, iff the parsing succeeded, otherwise false.</returns>
    public override bool TryParseToken(TokenReader tokenReader, out LanvoDex.General.Paper.Css.Model.GridFlow result)
    {
        var isHandled = true;
        switch (tokenReader.GetNextToken())
        {
            case TokenType.KeywordNone:
                result = GridFlow.None;
                break;
            case TokenType.KeywordRows:
                result = GridFlow.Rows;
                break;
            case TokenType.KeywordColumns:
                result = GridFlow.Columns;
                break;              
            default:
                result = GridFlow.None;
                isHandled = false;
                break;

        }
        return isHandled;
    }
    #endregion
}
