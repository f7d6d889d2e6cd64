/*
 * Pops the divisor first and the dividend second, then pushes their double quotient, so a zero
 * divisor yields infinity or NaN rather than an exception.
 */
using System.Collections.Generic;

internal class DivideOperation : OperationBase, IEqualityOperation
{
  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    {
      double hex2 = hbt(stack.Pop());
      double hex1 = hbt(stack.Pop());
      stack.Push(hex1 / hex2);
    }
  }
}
