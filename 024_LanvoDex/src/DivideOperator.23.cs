/*
 * Pops the divisor first, then the dividend, and pushes their quotient as a double.
 */
using System.Collections.Generic;

class DivideOperator:StackOperation,IEqualityOperator
{
   public override void Execute(Stack<object> operands)
   {
      double num2 = ToDouble(operands.Pop());
      double num1 = ToDouble(operands.Pop());
      // A double divided by zero gives infinity or NaN instead of throwing.
      operands.Push(num1 / num2);
   }
}
