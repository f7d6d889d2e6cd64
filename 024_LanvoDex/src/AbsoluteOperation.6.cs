/*
 * Replaces the top stack value with the absolute value of its evz result.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperation : StackOperationBase, IStackOperation {
  public override void __n5feceb66ffc86f38d952786c(Stack<object> que) {
    que.Push(Math.Abs(evz(que.Pop())));
  }
}
