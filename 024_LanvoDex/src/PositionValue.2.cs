/*
 * Parses a one- or two-token position into a horizontal value xvx and a vertical value xvw, each
 * an spr5130 in percent for keywords. A state flag records which axis the last token set, so a
 * bare number goes to the horizontal axis first and to the vertical one after any earlier token.
 * With a single token, the axis it left unset gets 50%.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class PositionValue : spr3832
{
	internal PositionValue(IList<ComponentValue> tokens) : base(ComponentValue.xvo())
	{
		IEnumerator<ComponentValue> enumerator = tokens.GetEnumerator();
		State state = State.Undefined;
		enumerator.MoveNext();
		ParseComponent(enumerator.Current, ref state);
		if (enumerator.MoveNext())
		{
			ParseComponent(enumerator.Current, ref state);
			return;
		}

		// With one token, "left" gives 0% 50%, "top" gives 50% 0%, and "center" has already set
		// both.
		if (state == State.Horizontal)
		{
			xvw = new spr5130(50f, CssUnitType.Percent);
		}
		else
		{
			xvx = new spr5130(50f, CssUnitType.Percent);
		}
	}

	/// <summary>
	/// With no tokens, both axes start at 0%.
	/// </summary>
	internal PositionValue() : base(ComponentValue.xvo())
	{
		xvx = xvw = new spr5130(0f, CssUnitType.Percent);
	}

	private void ParseComponent(ComponentValue value, ref State state)
	{
		switch (value.xvm())
		{
			case TokenType.KeywordLeft:
				xvx = new spr5130(0f, CssUnitType.Percent);
				state = State.Horizontal;
				return;
			case TokenType.KeywordCenter:
				xvx = new spr5130(50f, CssUnitType.Percent);
				xvw = new spr5130(50f, CssUnitType.Percent);
				state = State.Undefined;
				return;
			case TokenType.KeywordRight:
				xvx = new spr5130(100f, CssUnitType.Percent);
				state = State.Horizontal;
				return;
			case TokenType.KeywordTop:
				xvw = new spr5130(0f, CssUnitType.Percent);
				state = State.Vertical;
				return;
			case TokenType.KeywordBottom:
				xvw = new spr5130(100f, CssUnitType.Percent);
				state = State.Vertical;
				return;
		}

		if (state != State.Undefined)
		{
			xvw = spr5130.__n4b227777d4dd1fc61c6f884f(new NumericValueParser(true).__n5feceb66ffc86f38d952786c(value));
			state = State.Vertical;
		}
		else
		{
			xvx = spr5130.__n4b227777d4dd1fc61c6f884f(new NumericValueParser(true).__n5feceb66ffc86f38d952786c(value));
			state = State.Horizontal;
		}
	}

	protected override string BuildCssText()
	{
		StringBuilder builder = new StringBuilder();
		// xvx is passed first and xvw second to the format returned by PdfNamedAction.b.
		builder.AppendFormat(PdfNamedAction.b("", 9), xvx, xvw);
		return builder.ToString();
	}

	public static PositionValue CreateDefault()
	{
		return new PositionValue();
	}

	public spr5130 HorizontalPosition()
	{
		return xvx;
	}

	public spr5130 VerticalPosition()
	{
		return xvw;
	}
}
