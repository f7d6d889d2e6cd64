/*
 * Parses one or two component values into a horizontal and a vertical position, stored as two
 * lengths. The keywords map to fixed percentages (left and top 0%, center 50%, right and bottom
 * 100%), and any other token is parsed as a length. Parse passes a State value from call to call.
 * It records which axis was set last, and that decides where a plain length goes. The
 * parameterless constructor sets both axes to 0%.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssValue2 {
	private enum State {
		Undefined,
		Horizontal,
		Vertical
	}

	private CssLength2 horizontal;
	private CssLength2 vertical;

	internal BackgroundPosition(IList<ComponentValue> valus) : base(ComponentValue.CreateEmpty()) {
		IEnumerator<ComponentValue> ienumerator = valus.GetEnumerator();
		State state = State.Undefined;
		ienumerator.MoveNext();
		Parse(ienumerator.Current, ref state);
		// With only one value, the axis it did not set gets 50%. For example, "top" leaves the
		// state at Vertical, so horizontal becomes 50%, while "10px" leaves it at Horizontal, so
		// vertical becomes 50%.
		if (!ienumerator.MoveNext()) {
			if (state == State.Horizontal) {
				vertical = new CssLength2(50, CssUnitType.Percent);
				return;
			} else {
				horizontal = new CssLength2(50, CssUnitType.Percent);
				return;
			}
		}
		// A second value carries on from the first value's state, and values after the second are
		// not read.
		Parse(ienumerator.Current, ref state);
	}

	internal BackgroundPosition() : base(ComponentValue.CreateEmpty()) => horizontal = vertical = new CssLength2(0, CssUnitType.Percent);

	private void Parse(ComponentValue value, ref State state) {
		switch (value.GetTokenType()) {
			case TokenType.KeywordLeft:
				horizontal = new CssLength2(0, CssUnitType.Percent);
				state = State.Horizontal;
				break;
			case TokenType.KeywordCenter:
				horizontal = new CssLength2(50, CssUnitType.Percent);
				vertical = new CssLength2(50, CssUnitType.Percent);
				// Center resets the state so that a length after it lands on the horizontal axis.
				state = State.Undefined;
				break;
			case TokenType.KeywordRight:
				horizontal = new CssLength2(100, CssUnitType.Percent);
				state = State.Horizontal;
				break;
			case TokenType.KeywordTop:
				vertical = new CssLength2(0, CssUnitType.Percent);
				state = State.Vertical;
				break;
			case TokenType.KeywordBottom:
				vertical = new CssLength2(100, CssUnitType.Percent);
				state = State.Vertical;
				break;
			default:
				// A length goes to the horizontal axis only in the Undefined state; any other
				// state sends it to vertical. So "20px 30px" gives horizontal 20px and vertical
				// 30px, and "top 10px" replaces the top value with 10px.
				if (state == State.Undefined) {
					horizontal = CssLength2.FromValue(new LengthParser(true).Parse(value));
					state = State.Horizontal;
				} else {
					vertical = CssLength2.FromValue(new LengthParser(true).Parse(value));
					state = State.Vertical;
				}
				break;
		}
	}

	/// <summary>
	/// The text is the horizontal length, then a space, then the vertical length.
	/// </summary>
	protected override string GetValueText() {
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat("{0} {1}", horizontal, vertical);
		return builder.ToString();
	}

	public static BackgroundPosition CreateDefault() => new BackgroundPosition();

	public CssLength2 HorizontalPosition => horizontal;

	public CssLength2 VerticalPosition => vertical;
}
