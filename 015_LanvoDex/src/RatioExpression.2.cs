/*
 * Represents division of two expression nodes: evaluation divides the operand values, and the
 * description joins the operands with a slash.
 */
using System.Linq;
internal class RatioExpression : BinaryOperation
{
  public RatioExpression(ExpressionNode first, ExpressionNode second) : base(first, second) { }
  protected internal override double Evaluate(EvaluationContext context)
    => (First().Evaluate(context) / Second().Evaluate(context));
  public override string Describe()
    => string.Concat(First(), "/", Second());
}
