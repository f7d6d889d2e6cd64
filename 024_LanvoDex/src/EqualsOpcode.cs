/*
 * Pops two values and pushes whether they are equal by Object.Equals.
 */
using System.Collections.Generic;

class EqualsOpcode:StackOperation,IStackOperator
{
	public override void Execute
	 ( Stack<object> stack )
	{
		stack.Push( stack.Pop().Equals(
		 stack.Pop()));
	}
}
