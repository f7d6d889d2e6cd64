internal partial class BorderImageWidthValue : ComponentValue
{
	#region Ctor

	/// <summary>
	/// Builds the four side widths from one to four tokens; an empty list would fail at
	/// parsedValues[0] in the base call, so BorderImageWidthProperty rejects empty input before
	/// constructing this.
	/// </summary>
	internal BorderImageWidthValue(System.Collections.Generic.IList<ComponentValue2> parsedValues)
		: base(parsedValues[0])
	{
		// A fifth token has no side to go to, so it is reported in the error; this check must come
		// before GetValues, whose four-slot array cannot hold more.
		if (parsedValues.Count > 4)
		{
			throw new CssParseException(parsedValues[4]);
		}

		// After expansion the list always has four entries in top, right, bottom, left order, so
		// the indexed reads below stay in range.
		parsedValues = GetValues(parsedValues);
		NumberReaderBase<CssAngle> heightParser = new NumberParser(true);
		// Each side is either the auto keyword, mapped to CssLength.ahhg(), or a token read by the
		// shared number parser and converted to a CssLength.
		if (parsedValues[0].wit() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			top = CssLength.ahhg();
		}
		else
		{
			top = CssLength.__n5feceb66ffc86f38d952786c(heightParser.__n5feceb66ffc86f38d952786c(parsedValues[0]));
		}
		if (parsedValues[1].wit() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			right = CssLength.ahhg();
		}
		else
		{
			right = CssLength.__n5feceb66ffc86f38d952786c(heightParser.__n5feceb66ffc86f38d952786c(parsedValues[1]));
		}
		if (parsedValues[2].wit() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			bottom = CssLength.ahhg();
		}
		else
		{
			bottom = CssLength.__n5feceb66ffc86f38d952786c(heightParser.__n5feceb66ffc86f38d952786c(parsedValues[2]));
		}
		if (parsedValues[3].wit() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			left = CssLength.ahhg();
		}
		else
		{
			left = CssLength.__n5feceb66ffc86f38d952786c(heightParser.__n5feceb66ffc86f38d952786c(parsedValues[3]));
		}
	}

	internal BorderImageWidthValue()
		: base(ComponentValue2.wiv())
	{
		// The initial value is a unitless number 1 on every side, and all four fields hold the
		// same instance.
		var scale = new CssLength(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
		top = right = bottom = left = scale;
	}

	/// <summary>
	/// Fills missing sides by the shorthand pattern: one token goes to all four sides, a b becomes
	/// a b a b, a b c becomes a b c b, and four tokens pass through unchanged.
	/// </summary>
	private static System.Collections.Generic.IList<ComponentValue2> GetValues(System.Collections.Generic.IList<ComponentValue2> parsedValues)
	{
		var tokens = new ComponentValue2[4];
		parsedValues.CopyTo(tokens, 0);
		switch (parsedValues.Count)
		{
			case 1:
				tokens[1] = tokens[2] = tokens[3] = parsedValues[0];
				break;
			case 2:
				tokens[2] = parsedValues[0];
				tokens[3] = parsedValues[1];
				break;
			case 3:
				tokens[3] = parsedValues[1];
				break;
		}

		return tokens;
	}

	#endregion

	#region Implement methods

	/// <summary>
	/// Gets the style declaration literal string
	/// </summary>
	protected override string FormatValue()
	{
		var builder = new System.Text.StringBuilder();
		// Writes the sides into the format string in top, right, bottom, left order.
		builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 17), Top(), Right(), Bottom(), Left());
		return builder.ToString();
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Gets the initial value.
	/// </summary>
	public static BorderImageWidthValue CreateDefault()
	{
		return new BorderImageWidthValue();
	}

	/// <summary>
	/// Gets the border width of the top area.
	/// </summary>
	public CssLength Top()
	{
		return this.top;
	}

	/// <summary>
	/// Gets the border width of the right area.
	/// </summary>
	public CssLength Right()
	{
		return this.right;
	}

	/// <summary>
	/// Gets the border width of the bottom area.
	/// </summary>
	public CssLength Bottom()
	{
		return this.bottom;
	}

	/// <summary>
	/// Gets the border width of the left area.
	/// </summary>
	public CssLength Left()
	{
		return this.left;
	}

	#endregion
}
