/*
 * Converts GridFlow values to and from CSS, matching text case-insensitively through ToLower and
 * tokens by keyword token type.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Handles conversion of <i>GridFlow</i> values
/// </summary>
internal class GridFlowConverter : CssValueConverter<GridFlow>
{
    public override string Format(GridFlow value)
	{
		switch (value)
		{
			case GridFlow.Rows:
				return "";
			case GridFlow.None:
				return "";
			case GridFlow.Columns:
				return "";
			// Any value outside Rows, None and Columns, such as a cast integer, throws.
			default:
				throw new ArgumentException("");
		}
	}

    public override bool TryParse(string cssValue, out GridFlow result)
	{
		switch (cssValue.ToLower())
		{
			case "none": result = GridFlow.None; return true;
			case "rows": result = GridFlow.Rows; return true;
			case "columns": result = GridFlow.Columns; return true;
		}
		// Unknown text throws rather than returning false.
		throw new ArgumentException("");
	}


    public override bool TryParse(CssTokenReader token, out GridFlow result)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordNone: result = GridFlow.None; return true;
			case TokenType.KeywordRows: result = GridFlow.Rows; return true;
			case TokenType.KeywordColumns: result = GridFlow.Columns; return true;
		}
		// Unmatched tokens give None with false, so callers must check the return value.
		result = GridFlow.None;
        return false;
	}
}
