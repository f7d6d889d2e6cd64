/*
 * Replaces the top two stack values with a boxed bool saying whether they are equal.
 */
using System;
using System.Collections.Generic;
using System.Collections;
internal class EqualsOperation:StackOperationBase,IStackOperation
{
  public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
  {
    // The popped top value's own Equals decides the result; with fewer than two items, Pop throws.
    stack.Push(stack.Pop().Equals(stack.Pop()));
  }
}
