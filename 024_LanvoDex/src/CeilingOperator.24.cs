/*
 * Replaces the top operand with its ceiling, computed as a double.
 */
using System;
using System.Collections.Generic;

class CeilingOperator:StackOperation,IEqualityOperator
{
   public override void Execute(Stack<object> operands)
   {
      operands.Push(Math.Ceiling(ToDouble(operands.Pop())));
   }
}
