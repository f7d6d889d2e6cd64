/*
 * Replaces the top two stack values with their Equals result.
 */
using System.Collections.Generic;

internal class EqualsOperator : StackOperationBase, IStackOperation
{
  public override void Execute(Stack<object> stack)
  {
    // The top value's Equals is called with the value below it.
    stack.Push(stack.Pop().Equals(stack.Pop()));
  }
}
