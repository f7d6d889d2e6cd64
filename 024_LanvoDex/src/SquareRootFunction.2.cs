/*
 * Replaces the top stack operand with its square root, pushed back as a boxed double.
 */
using System.Collections.Generic;

internal class SquareRootFunction : StackOperation, IStackOperation
{
	public override void Evaluate(Stack<object> stack)
	{
		// A negative operand produces NaN rather than an exception, because Math.Sqrt returns NaN.
		object item = System.Math.Sqrt(ᜀ(stack.Pop()));
		stack.Push(item);
	}
}
