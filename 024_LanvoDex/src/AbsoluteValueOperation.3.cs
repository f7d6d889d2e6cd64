/// <summary>
/// Pops the top operand, passes it through base.gtg and pushes its absolute value back.
/// </summary>
internal class AbsoluteValueOperation : OperationBase, IOperation
{
	public AbsoluteValueOperation()
	{
	}

	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> operands)
	{
		operands.Push(System.Math.Abs(base.gtg(operands.Pop())));
	}
}
