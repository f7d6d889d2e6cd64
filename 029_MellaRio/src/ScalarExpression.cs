/// <summary>
/// Applies the subclass's one-argument Compute to a single operand's numeric value. A missing
/// operand gives NumberValue2.Default, an operand whose DataType() is 0 passes through unchanged,
/// and a non-number gives ErrorToken.Value().
/// </summary>
internal abstract class ScalarExpression : Node
{
	public abstract double Compute(double value);

	public override bool IsNumeric
	{
		get
		{
			return true;
		}
	}

	protected override IRangeFormatter Compute(FormulaEvaluationCell cell)
	{
		IRangeFormatter operand = Items();
		if (operand == null)
		{
			return NumberValue2.Default;
		}
		operand = operand.Evaluate(cell);
		if (operand == null)
		{
			return NumberValue2.Default;
		}
		if (operand.DataType() == 0)
		{
			return operand;
		}
		NumberValue2 number = operand.ConvertTo(cell, MarkerKind.Number);
		if (number == null)
		{
			return ErrorToken.Value();
		}
		return new NumberValue2(Compute(number.Value47));
	}

	/// <summary>
	/// Overridable operand source, which defaults to the right child.
	/// </summary>
	public virtual IRangeFormatter Items()
	{
		return RightChild();
	}
}
