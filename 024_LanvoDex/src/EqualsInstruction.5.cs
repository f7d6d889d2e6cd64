/*
 * Pops the top two stack values and pushes whether they are equal.
 */
using System;
using System.Collections.Generic;

internal class EqualsInstruction : StackOperationBase, IStackInstruction
	{
	    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	    {
	        // The top value's Equals gets the value beneath it, so a null top throws.
	        stack.Push((object)stack.Pop().Equals(stack.Pop()));
	    }
	}
