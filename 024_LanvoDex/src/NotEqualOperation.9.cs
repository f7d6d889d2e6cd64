/// <summary>
/// Pops the top value and the one beneath it, and pushes true unless the top value Equals the one
/// beneath.
/// </summary>
internal class NotEqualOperation : FunctionBase, IFunctionOperator
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		A_0.Push(!A_0.Pop().Equals(A_0.Pop()));
	}
}
