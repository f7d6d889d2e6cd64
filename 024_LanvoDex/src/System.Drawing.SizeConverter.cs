/*
 * Pops one value, converts it to double, and pushes its ceiling, so 2.1 becomes 3.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : OperationBase, IOperation
{
    public override void Run(Stack<object> stack)
    {
        double num = AsDouble(stack.Pop());
        stack.Push(Math.Ceiling(num));
    }
}
