/*
 * Pops the divisor before the dividend and pushes their double quotient, so a zero divisor yields
 * infinity or NaN.
 */
using System.Collections.Generic;

internal class DivideOperator : StackOperationBase, IUndoStack
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    double divisor = this.hwv(stack.Pop());
    double dividend = this.hwv(stack.Pop());
    stack.Push(dividend / divisor);
  }
}
