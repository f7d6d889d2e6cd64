/*
 * Pops a procedure and then the condition beneath it, and runs the procedure on the same stack
 * only if the condition is true.
 */
using System.Collections.Generic;

internal class ConditionalStackAction : Operation, IStackOperation
{

    public override void Execute(Stack<object> stack)
	{
		object procedure = stack.Pop();
		object condition = stack.Pop();
		
		if ((bool)condition)
		{
			((NestedInstruction)procedure).Execute(stack);
		}
	}

	void IStackOperation.Execute(Stack<object> stack)
	{
		((Operation)this).Execute(stack);
	}
}
