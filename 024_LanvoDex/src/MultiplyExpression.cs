/*
 * Expression node that subtracts one evaluated operand from another, both evaluated in the same
 * context, and prints the two operands around a separator string.
 */
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using LanvoDex.Actions;

internal class MultiplyExpression : MeasureBase
{
	public MultiplyExpression(Expression A_0, Expression A_1)
		: base(A_0, A_1)
	{
	}

	protected internal override double GetDifference(EvaluationContext A_0)
	{
		// Subtraction is order-sensitive: swapping the two calls flips the sign of the result.
		return mep().Evaluate(A_0) - meq().Evaluate(A_0);
	}

	public override string ToString()
	{
		return string.Concat(new object[3] { mep(), PdfNamedAction.b("", 3), meq() });
	}
}
