/*
 * Replaces the top operand with its ceiling, converting it with gyi first, so the stack size stays
 * the same.
 */
using System;
using System.Collections;
using System.Collections.Generic;

class CeilingOperator : StackInstruction, IStackInstruction
{
   
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> operands)
    {
        operands.Push(Math.Ceiling(gyi(operands.Pop())));
    }

}
