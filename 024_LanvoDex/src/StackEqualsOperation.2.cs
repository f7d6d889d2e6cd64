/*
 * Replaces the top two stack values with their Equals result.
 */
using System;
using System.Collections.Generic;

internal class StackEqualsOperation : StackOperation, IStackConsumer
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(stack.Pop().Equals(stack.Pop()));
	}
}
