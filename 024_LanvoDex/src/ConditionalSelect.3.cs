using System.Collections.Generic;

/// <summary>
/// Executes first of topmost procedures, depending on provided boolean.
/// </summary>
internal class ConditionalSelect : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object elseProcedure = stack.Pop();
		object ifProcedure = stack.Pop();
		object condition = stack.Pop();
		bool isTrue = (bool)condition;
		if (isTrue)
		{
			((StackNode)ifProcedure).__n19581e27de7ced00ff1ce50b(stack);
			return;
		}
		((StackNode)elseProcedure).__n19581e27de7ced00ff1ce50b(stack);
	}
}
