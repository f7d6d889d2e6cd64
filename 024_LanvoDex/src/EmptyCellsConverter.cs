/*
 * Maps EmptyCells to and from the keywords show and hide through token parsing, string parsing and
 * text output, with ToText producing the lowercase forms TryParse accepts.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class EmptyCellsConverter:RelativeValueConverter<EmptyCells>
{
	public override bool TryParseToken(CssTokenReader token, out EmptyCells result)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordShow:
				result = EmptyCells.Show;
				return true;
			case TokenType.KeywordHide:
				result = EmptyCells.Hide;
				return true;
			default:
				// An unmatched token returns false; Show is only a filler value.
				result = EmptyCells.Show;
				return false;
		}
	}

	public override bool TryParse(string str, out EmptyCells result)
	{
		// Lowercasing first means HIDE matches hide; unknown strings throw instead of returning
		// false.
		switch (str.ToLower())
		{
			case "show":
				result = EmptyCells.Show;
				return true;
			case "hide":
				result = EmptyCells.Hide;
				return true;
			default:
				throw new ArgumentException("str");
		}
	}

	public override string ToText(EmptyCells value)
	{
		switch (value)
		{
			case EmptyCells.Show:
				return "show";
			case EmptyCells.Hide:
				return "hide";
			default:
				throw new ArgumentException("value");
		}
	}
}
