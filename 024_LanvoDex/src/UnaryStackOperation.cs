/*
 * Replaces the stack's top value with gvq's result for it.
 */
using System.Collections.Generic;

internal class UnaryStackOperation : 
  StackOperationBase,
  IStackOperation
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
  {
    // Pop throws on an empty stack.
    A_0.Push((object) gvq(A_0.Pop()));
  }
}
