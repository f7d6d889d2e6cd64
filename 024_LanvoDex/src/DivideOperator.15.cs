/*
 * Pops the divisor and then the dividend, since the right operand is on top, and pushes their
 * quotient.
 */
using System.Collections;
using System.Collections.Generic;

class DivideOperator : StackInstruction, IStackInstruction
{
   
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> operands)
    {
        double num = gyi(operands.Pop());
        double num2 = gyi(operands.Pop());
        operands.Push(num2 / num);
    }

}
