/*
 * Replaces the top operand with its negation, converted through Double.
 */
using System;
using System.Collections.Generic;

internal class NegateOperator : Operation, IArithmeticOperation
{
    public override void Execute(Stack<object> operands)
    {
        operands.Push(-Double(operands.Pop()));
    }
}
