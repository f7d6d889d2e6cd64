/// <summary>
/// Pops the divisor first, then the dividend, and pushes their quotient; because both are doubles,
/// a zero divisor gives infinity or NaN rather than an exception.
/// </summary>
internal class DivideOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		double divisor = hcq(A_0.Pop());
		double dividend = hcq(A_0.Pop());
		A_0.Push(dividend / divisor);
	}
}
