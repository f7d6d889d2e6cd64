using System;
using LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter from/to <see cref="GridFlow"/> and <see cref="String"/>.
/// </summary>
internal class GridFlowConverter : CssConverterBase<GridFlow>
{
    /// <summary>
    /// Gets the string value of the specified <see cref="GridFlow"/> value.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <returns>The string value that corresponds to the value.</returns>
    public override string Serialize(GridFlow value)
    {
        switch (value)
        {
            case GridFlow.Rows:
                return "rows";
            case GridFlow.None:
                return "none";
            case GridFlow.Columns:
                return "columns";
        }

        throw new ArgumentException("Unknown Value of GridFlow");
    }

    /// <summary>
    /// Converts the specified string value to the corresponding enum value.
    /// </summary>
    /// <param name="valueString">The value string to convert to an enum value.</param>
    /// <param name="result">The resulting enum value.</param>
    /// <returns>True if the conversion was successful; unknown values throw an <see cref="ArgumentException"/>.</returns>
    public override Boolean ParseText(String valueString, out GridFlow result)
    {
        switch (valueString.ToLower())
        {
            case "rows":
                result = GridFlow.Rows;
                return true;

            case "none":
                result = GridFlow.None;
                return true;

            case "columns":
                result = GridFlow.Columns;
                return true;
        }

        throw new ArgumentException("Unknown Value of GridFlow");
    }

    /// <summary>
    /// Tries to convert the value of the token stream.
    /// </summary>
    /// <param name="tokens">The token stream to read from.</param>
    /// <param name="result">The resulting value.</param>
    /// <returns>True if successful, otherwise false.</returns>
    public override Boolean ParseTokens(TokenStream tokens, out GridFlow result)
    {
        switch (tokens.SkipSpacesAndComments().Type)
        {
            case Parser.TokenType.KeywordNone:
                result = GridFlow.None;
                return true;

            case Parser.TokenType.KeywordRows:
                result = GridFlow.Rows;
                return true;

            case Parser.TokenType.KeywordColumns:
                result = GridFlow.Columns;
                return true;
        }

        result = GridFlow.None;
        return false;
    }
}
