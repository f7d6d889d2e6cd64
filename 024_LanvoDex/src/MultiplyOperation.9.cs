/*
 * Color filter that multiplies a component's value by the operand's, normalizes the product, and
 * returns a new ColorComponent.
 */
using System;
internal class MultiplyOperation: ColorFilter
{
	public override ColorComponent Transform(ColorComponent A_0)
	{
		return new ColorComponent(ColorMath.Normalize(A_0.GetValue() * GetOperand().GetValue()), A_0);
	}

	protected override ColorFilter Clone()
	{
		return new MultiplyOperation();
	}

	public MultiplyOperation()
	{
	}
}
