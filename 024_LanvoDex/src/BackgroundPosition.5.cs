/*
 * Turns one or two CSS background-position tokens into a horizontal and a vertical AutoIndex. The
 * parsing constructor feeds the tokens in order through ApplyToken. ApplyToken maps left, right,
 * top, bottom and center to 0, 50 or 100 percent, and sends a non-keyword to whichever axis the
 * shared State says comes next. When only one token is given, the axis it did not set falls back
 * to 50 percent. The parameterless constructor gives 0% 0%.
 */
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssValueBase
{
	private enum State
	{
		Undefined,
		Horizontal,
		Vertical
	}

	private AutoIndex horizontal;

	private AutoIndex vertical;

	/// <summary>
	/// Only the first two tokens are read, and any later tokens are ignored. The State value is
	/// carried from the first call to the second so that the second token knows which axis is still
	/// open.
	/// </summary>
	internal BackgroundPosition(IList<ComponentValue> values)
		: base(ComponentValue.wxb())
	{
		IEnumerator<ComponentValue> enumerator = values.GetEnumerator();
		BackgroundPosition.State val = State.Undefined;
		enumerator.MoveNext();
		ApplyToken(enumerator.Current, ref val);
		if (enumerator.MoveNext())
		{
			// The second token is applied with the state left by the first. For "left 20px", left
			// sets State.Horizontal, so 20px goes to vertical.
			ApplyToken(enumerator.Current, ref val);
		}
		else if (val == State.Horizontal)
		{
			// The single token set the horizontal axis (left, right or a bare value), so vertical
			// is centred.
			vertical = new AutoIndex(50f, CssUnitType.Percent);
		}
		else
		{
			// The single token was top, bottom or center, so horizontal is centred. For center,
			// both axes were already 50%.
			horizontal = new AutoIndex(50f, CssUnitType.Percent);
		}
	}

	internal BackgroundPosition()
		: base(ComponentValue.wxb())
	{
		horizontal = (vertical = new AutoIndex(0f, CssUnitType.Percent));
	}

	private void ApplyToken(ComponentValue token, ref BackgroundPosition.State state)
	{
		switch (token.wwz())
		{
		case TokenType.KeywordCenter:
			horizontal = new AutoIndex(50f, CssUnitType.Percent);
			vertical = new AutoIndex(50f, CssUnitType.Percent);
			// Resetting to Undefined sends a following bare value to horizontal. "center 10px"
			// gives horizontal 10px and vertical 50%.
			state = BackgroundPosition.State.Undefined;
			break;
		case TokenType.KeywordLeft:
			horizontal = new AutoIndex(0f, CssUnitType.Percent);
			state = BackgroundPosition.State.Horizontal;
			break;
		case TokenType.KeywordRight:
			horizontal = new AutoIndex(100f, CssUnitType.Percent);
			state = BackgroundPosition.State.Horizontal;
			break;
		case TokenType.KeywordTop:
			vertical = new AutoIndex(0f, CssUnitType.Percent);
			state = BackgroundPosition.State.Vertical;
			break;
		case TokenType.KeywordBottom:
			vertical = new AutoIndex(100f, CssUnitType.Percent);
			state = BackgroundPosition.State.Vertical;
			break;
		default:
			// A bare value goes to horizontal when no axis is chosen yet, and to vertical
			// otherwise. "10px 20px" gives horizontal 10px and vertical 20px.
			if (state == BackgroundPosition.State.Undefined)
			{
				horizontal = AutoIndex.__n4b227777d4dd1fc61c6f884f(new CssTermParser(true).__n5feceb66ffc86f38d952786c(token));
				state = BackgroundPosition.State.Horizontal;
			}
			else
			{
				vertical = AutoIndex.__n4b227777d4dd1fc61c6f884f(new CssTermParser(true).__n5feceb66ffc86f38d952786c(token));
				state = BackgroundPosition.State.Vertical;
			}
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string ToCssText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat("", (object)horizontal, (object)vertical);
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BackgroundPosition CreateDefault()
	{
		return new BackgroundPosition();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AutoIndex GetHorizontal()
	{
		return horizontal;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AutoIndex GetVertical()
	{
		return vertical;
	}
}
