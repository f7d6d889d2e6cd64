/*
 * Pushes the boolean false onto the operand stack when executed.
 */
using System.Collections.Generic;

internal class PushFalseOperator : PostScriptOperator, IPostScriptOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(false);
	}
}
