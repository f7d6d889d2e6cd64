/*
 * Turns one or two CSS tokens into a horizontal and a vertical CssLength and writes them back out
 * through ToCssString. The token constructor feeds each token to ReadToken in order, passing a
 * State that records which axis the last token set, so a bare length lands on the axis not yet
 * taken. Create and the parameterless constructor give 0% 0%.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class BackgroundPosition : CssPropertyBase2
{
	internal BackgroundPosition(IList<CssNode> tokens)
		: base(CssNode.whc())
	{
		IEnumerator<CssNode> enumerator = tokens.GetEnumerator();
		State state = State.Undefined;
		enumerator.MoveNext();
		ReadToken(enumerator.Current, ref state);
		// With a single token, the axis it did not set becomes 50%: "top" gives horizontal 50% and
		// vertical 0%, while a length such as 10px gives horizontal 10px and vertical 50%. Tokens
		// after the second are never read.
		if (!enumerator.MoveNext())
		{
			if (state != State.Horizontal)
			{
				horizontal = new CssLength(50f, CssUnitType.Percent);
			}
			else
			{
				vertical = new CssLength(50f, CssUnitType.Percent);
			}
			return;
		}
		ReadToken(enumerator.Current, ref state);
	}

	internal BackgroundPosition()
		: base(CssNode.whc())
	{
		vertical = (horizontal = new CssLength(0f, CssUnitType.Percent));
	}

	private void ReadToken(CssNode token, ref State state)
	{
		switch (token.wha())
		{
		case TokenType.KeywordCenter:
			horizontal = new CssLength(50f, CssUnitType.Percent);
			vertical = new CssLength(50f, CssUnitType.Percent);
			// Resetting to Undefined lets a following length take the horizontal axis, so "center
			// 10px" ends with horizontal 10px and vertical 50%.
			state = State.Undefined;
			break;
		case TokenType.KeywordRight:
			horizontal = new CssLength(100f, CssUnitType.Percent);
			state = State.Horizontal;
			break;
		case TokenType.KeywordTop:
			vertical = new CssLength(0f, CssUnitType.Percent);
			state = State.Vertical;
			break;
		case TokenType.KeywordLeft:
			horizontal = new CssLength(0f, CssUnitType.Percent);
			state = State.Horizontal;
			break;
		case TokenType.KeywordBottom:
			vertical = new CssLength(100f, CssUnitType.Percent);
			state = State.Vertical;
			break;
		default:
			// Only the state decides the axis for a non-keyword token: "left 30%" sets horizontal
			// 0% and then, since left left the state at Horizontal, vertical 30%.
			if (state == State.Undefined)
			{
				horizontal = CssLength.__n4b227777d4dd1fc61c6f884f(new CssParser(true).__n5feceb66ffc86f38d952786c(token));
				state = State.Horizontal;
			}
			else
			{
				vertical = CssLength.__n4b227777d4dd1fc61c6f884f(new CssParser(true).__n5feceb66ffc86f38d952786c(token));
				state = State.Vertical;
			}
			break;
		}
	}

	protected override string ToCssString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(PdfNamedAction.b("", 11), horizontal, vertical);
		return stringBuilder.ToString();
	}

	public static BackgroundPosition Create()
	{
		return new BackgroundPosition();
	}

	public CssLength Horizontal()
	{
		return horizontal;
	}

	public CssLength Vertical()
	{
		return vertical;
	}
}
