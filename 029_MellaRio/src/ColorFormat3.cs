/*
 * Expression node, with token code 8 and precedence 5, that evaluates its left operand and then
 * its right one and joins their text.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Text;

internal class ColorFormat3 : ExpressionBase {
	[System.Runtime.CompilerServices.SpecialName]
	public override byte GetTokenCode() {
		return 8;
	}

	public override void AppendOperator(StringBuilder yp1y, ParseContext ctx) {
		int num = 13;
		yp1y.Append(CellsColor.b("", num));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetPrecedence() {
		return 5;
	}

	protected override Operand Compute(ParseContext ctx) {
		string leftText = null;
		Operand operand = this.GetLeft();
		if (operand != null)
		{
			operand = operand.Evaluate(ctx);
			if (operand != null)
			{
				// A result of node kind 0 is returned as it is, so the right side is not evaluated
				// when the left side yields one.
				if (operand.GetNodeKind() == 0)
				{
					return operand;
				}
				TextValue value = operand.__n4b227777d4dd1fc61c6f884f(ctx);
				// An operand that cannot be read as text makes the whole result a value error.
				if (value == null)
				{
					return ErrorValue.ValueError;
				}
				leftText = value.GetText();
			}
		}
		string rightText = null;
		operand = this.GetRight();
		if (operand != null)
		{
			operand = operand.Evaluate(ctx);
			if (operand != null)
			{
				if (operand.GetNodeKind() == 0)
				{
					return operand;
				}
				TextValue value = operand.__n4b227777d4dd1fc61c6f884f(ctx);
				if (value == null)
				{
					return ErrorValue.ValueError;
				}
				rightText = value.GetText();
			}
		}
		// A missing side adds nothing: left "ab" with no right side gives "ab"; with neither side
		// the result is TextValue.qel.
		if (leftText != null)
		{
			if (rightText != null)
			{
				return new TextValue(leftText + rightText);
			}
			return new TextValue(leftText);
		}
		if (rightText != null)
		{
			return new TextValue(rightText);
		}
		return TextValue.qel;
	}
}
