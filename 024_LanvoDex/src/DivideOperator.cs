/// <summary>
/// Pops the right operand, then the left, converts both to double, and pushes their quotient.
/// </summary>
internal class DivideOperator : OperatorBase, IStackConsumer
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		double rightSideValue = GetValueFromStackObject(stack.Pop());
		double leftSideValue = GetValueFromStackObject(stack.Pop());
		// Double division by zero gives infinity or NaN rather than throwing.
		stack.Push(leftSideValue / rightSideValue);
	}
}
