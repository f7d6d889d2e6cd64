using System;
using System.Collections.Generic;

/// <summary>
/// Performs one operation/arithmatic function.
/// </summary>
internal class AbsoluteOperator : StackOperation, IStackOperator
{
	#region Methods
	//absolute value
	public override void Evaluate(Stack<object> stack)
	{
		stack.Push(Math.Abs(Evaluate(stack.Pop())));
	}
	#endregion
}
