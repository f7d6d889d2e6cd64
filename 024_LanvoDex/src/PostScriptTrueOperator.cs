/*
 * Pushes the boolean true onto the operand stack when executed.
 */
using System.Collections.Generic;

internal class PostScriptTrueOperator : PostScriptOperator, IPostScriptOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(true);
	}
}
