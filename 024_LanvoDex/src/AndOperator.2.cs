/*
 * Pops two operands and pushes their AND: a bitwise AND when the deeper operand is an Int32,
 * otherwise a logical AND of two booleans.
 */
using System;
using System.Collections.Generic;

internal class AndOperator : Operation, IArithmeticOperation
{
    public override void Execute(Stack<object> operands)
    {
        object second = operands.Pop();
        object first = operands.Pop();

        // Only the deeper operand's type picks the branch; both values then go through Double and
        // are truncated to int.
        if (first.GetType() == typeof(Int32))
        {
            int first_int = (int)Double(first);
            int second_int = (int)Double(second);
            operands.Push((int)(first_int & second_int));
            return;
        }

        bool a = (bool)first;
        bool b = (bool)second;
        operands.Push(a && b);
    }
}
