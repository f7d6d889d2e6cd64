/*
 * Replaces the top two stack values with a boolean telling whether they are equal.
 */
using System;
internal class EqualityStackOperation : OperationBase, IEqualityOperation
{
  public override void Execute(System.Collections.Generic.Stack<object> stack)
  {
    // The top item's Equals is called with the item below it; Pop throws if fewer than two remain.
    stack.Push(stack.Pop().Equals(stack.Pop()));
  }

  public EqualityStackOperation()
  {
  }
}
