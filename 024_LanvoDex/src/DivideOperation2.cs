/*
 * Replaces the top two stack values with the lower one divided by the top one.
 */
using System.Collections;
using System.Collections.Generic;

internal class DivideOperation2 : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
      // The top entry is the divisor, so pushing 6 then 3 yields 2.
      double divisor = ToDouble(stack.Pop());
      double dividend = ToDouble(stack.Pop());
      // A zero divisor gives infinity or NaN here, not an exception.
      double item = dividend / divisor;
      stack.Push(item);
    }
}
