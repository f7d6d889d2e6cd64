using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Text;

internal class ColorFormat3 : ExpressionBase {
	[System.Runtime.CompilerServices.SpecialName]
	public override byte ByteSize() {
		return 8;
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder yp1y, ParseContext ctx) {
		int num = 13;
		yp1y.Append(CellsColor.b("", num));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int __n5feceb66ffc86f38d952786c() {
		return 5;
	}

	protected override Operand __n5feceb66ffc86f38d952786c(ParseContext ctx) {
		string leftText = null;
		Operand operand = this.tlo();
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
					return ErrorValue.tme;
				}
				leftText = value.GetText();
			}
		}
		string rightText = null;
		operand = this.tlq();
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
					return ErrorValue.tme;
				}
				rightText = value.GetText();
			}
		}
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
