/*
 * Evaluates to the left operand times the right operand at a data point, and prints as left,
 * separator, right.
 */
using LanvoDex.Actions;

internal class ProductExpression : DifferenceBase
	{
		public ProductExpression(Length2 A_0, Length2 A_1) : base(A_0, A_1)
		{
		}

		protected internal override double Multiply(DataPoint3 A_0)
		{
			return this.GetLeft().Evaluate(A_0) * this.GetRight().Evaluate(A_0);
		}

		public override string ToString()
		{
			int num = 1;
			return this.GetLeft() + PdfNamedAction.GetString(string.Empty, num) + this.GetRight();
		}
	}
