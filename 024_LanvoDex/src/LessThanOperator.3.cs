/// <summary>
/// Pops b, then a, each as a double via hhj, and pushes the boxed result of a &lt; b.
/// </summary>
internal class LessThanOperator : OperationBase, IOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		double b = hhj(A_0.Pop());
		double a = hhj(A_0.Pop());
		A_0.Push((object)(a < b));
	}
}
