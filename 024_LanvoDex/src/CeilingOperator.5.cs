/*
 * Pops one value, converts it through hwv, and pushes its ceiling.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : StackOperationBase, IUndoStack
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    stack.Push(Math.Ceiling(this.hwv(stack.Pop())));
  }
}
