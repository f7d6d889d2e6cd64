using System;
using System.Collections.Generic;

/// <summary>
/// Performs one operation/arithmatic function.
/// </summary>
internal class CeilingOperator : StackOperation, IStackOperator
{
	#region Methods
	public override void Evaluate(Stack<object> stack)
	{
		stack.Push(Math.Ceiling(Evaluate(stack.Pop())));
	}
	#endregion
}
