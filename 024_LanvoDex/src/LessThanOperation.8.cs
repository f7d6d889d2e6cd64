/*
 * Pops two operands, converts both to double with the inherited Convert, and pushes whether the
 * lower operand is less than the top one.
 */
using System;
using System.Collections.Generic;

class LessThanOperation : StackInstruction, IStackEvaluator
{
    public override void Execute(Stack<object> stack)
    {
        // The right operand is on top, so it is popped first.
        object op2 = stack.Pop();
        object op1 = stack.Pop();
        double o2 = Convert(op2);
        double o1 = Convert(op1);


        bool  result = o1 < o2;

        stack.Push(result);
    }

}
