/*
 * Pops one stack value, converts it through hbt, and pushes its ceiling as a double.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperation : OperationBase, IEqualityOperation
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    {
      stack.Push(Math.Ceiling(hbt(stack.Pop())));
    }
  }
}
