/// <summary>
/// Converts between the GridFlow enum and text. It formats a value as a string, parses lowercased
/// text by comparing it in turn with three expressions, and maps a keyword token from a TokenReader
/// to None, Rows or Columns.
/// </summary>
internal class GridFlowConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.GridFlow>
{
	/// <summary>
	/// Columns, None and Rows each have a return. Any other value reaches the ArgumentException.
	/// </summary>
	public override string FormatGridFlow(LanvoDex.General.Paper.Css.Model.GridFlow value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.GridFlow.Columns:
			return LanvoDex.Actions.PdfNamedAction.b("", 16);
		case LanvoDex.General.Paper.Css.Model.GridFlow.None:
			return LanvoDex.Actions.PdfNamedAction.b("", 16);
		case LanvoDex.General.Paper.Css.Model.GridFlow.Rows:
			return LanvoDex.Actions.PdfNamedAction.b("", 16);
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
	}

	public override bool ParseGridFlowText(string text, out LanvoDex.General.Paper.Css.Model.GridFlow result)
	{
		string lowered;
		// Lowercasing first makes the comparisons ignore case. The first matching test wins, and
		// text that matches none throws instead of returning false.
		if ((lowered = text.ToLower()) != null)
		{
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				result = LanvoDex.General.Paper.Css.Model.GridFlow.None;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				result = LanvoDex.General.Paper.Css.Model.GridFlow.Rows;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				result = LanvoDex.General.Paper.Css.Model.GridFlow.Columns;
				return true;
			}
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
	}

	public override bool ParseGridFlowToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.GridFlow result)
	{
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
			result = LanvoDex.General.Paper.Css.Model.GridFlow.None;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRows:
			result = LanvoDex.General.Paper.Css.Model.GridFlow.Rows;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumns:
			result = LanvoDex.General.Paper.Css.Model.GridFlow.Columns;
			return true;
		// Unknown tokens set result to None and return false.
		default:
			result = LanvoDex.General.Paper.Css.Model.GridFlow.None;
			return false;
		}
	}
}
