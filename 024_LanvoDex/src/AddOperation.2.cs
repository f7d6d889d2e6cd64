/*
 * Replaces the top two stack values with their sum as a double.
 */
using System.Collections;
using System.Collections.Generic;

internal class AddOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
      // Popped first, so the top entry is the right-hand operand.
      double second = ToDouble(stack.Pop());
      double first = ToDouble(stack.Pop());
      double item = first + second;
      stack.Push(item);
    }
}
