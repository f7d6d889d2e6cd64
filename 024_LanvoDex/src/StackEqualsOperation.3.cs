/*
 * Replaces the top two stack values with whether they are equal.
 */
using System;
using System.Collections.Generic;

internal class StackEqualsOperation:
	StackOperation,
	IStackInstruction
{
  public override void __n5feceb66ffc86f38d952786c(  Stack<object> stack) 
  {
        // The top value's Equals is called, and a null top value throws.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    
   
    return ;
  }
}
