/*
 * Pops two values through gtz and pushes whether the earlier-pushed one is smaller.
 */
using System.Collections.Generic;

internal class LessThanInstruction : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		object object1 = stack.Pop();
		double num = gtz(object1);
		object object2 = stack.Pop();
		double num2 = gtz(object2);
		// Pushing 2 then 5 yields true.
		stack.Push(num2 < num);
	}
}
