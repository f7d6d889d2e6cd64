/// <summary>
/// Pops the right operand and then the left, converts both through eod, and pushes whether left is
/// less than or equal to right.
/// </summary>
internal class LessOrEqualOperation : FunctionBase, IFunctionOperator
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		double object2 = eod(A_0.Pop());
		double object1 = eod(A_0.Pop());
		A_0.Push(object1 <= object2);
	}
}
