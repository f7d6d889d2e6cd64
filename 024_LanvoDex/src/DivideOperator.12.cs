/*
 * Pops the divisor first and then the dividend, so the value pushed earlier is divided by the one
 * pushed last, using double arithmetic.
 */
using System.Collections.Generic;

internal class DivideOperator : StackOperation, IStackOperation
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    double divisor = hbo(stack.Pop());
    double dividend = hbo(stack.Pop());
    stack.Push(dividend / divisor);
  }
}
