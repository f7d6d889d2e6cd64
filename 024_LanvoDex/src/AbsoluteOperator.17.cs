/*
 * Pops one operand, converts it to double and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

class AbsoluteOperator:StackOperation,IEqualityOperator
{
   public override void Execute(Stack<object> operands)
   {
      operands.Push(Math.Abs(ToDouble(operands.Pop())));
   }
}
