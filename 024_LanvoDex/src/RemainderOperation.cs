/*
 * Pops the divisor, then the dividend, and pushes their remainder; pushing 7 and then 3 gives 1.
 */
#pragma warning disable
internal class RemainderOperation :  StackInstruction, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		double divisor = hbq(stack.Pop());
		double dividend = hbq(stack.Pop());
		stack.Push(dividend % divisor);
	}
}
