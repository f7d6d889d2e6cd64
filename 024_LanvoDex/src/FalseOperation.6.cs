/*
 * Pushes the boolean false, boxed as object, onto the working stack it is given.
 */
using System.Collections.Generic;

internal class FalseOperation : StackOperation, IStackOperation
	{
	public override void PushFalse(Stack<object> workingStack)
		{
			workingStack.Push((object) false);
		}
	}
