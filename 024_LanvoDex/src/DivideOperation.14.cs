/// <summary>
/// Pops the divisor (top) and then the dividend, each via base.gtg, and pushes dividend divided by
/// divisor.
/// </summary>
internal class DivideOperation : OperationBase, IOperation
{
	public DivideOperation()
	{
	}

	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> operands)
	{
		double divisor = base.gtg(operands.Pop());
		double dividend = base.gtg(operands.Pop());
		operands.Push(dividend / divisor);
	}
}
