/*
 * Pops one stack value, truncates it toward zero (-2.7 becomes -2) and pushes the result.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperation : StackOperationBase, IUndoStack
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    stack.Push((object) Math.Truncate(hwv(stack.Pop())));
  }
}
