/*
 * Pops one operand, converts it to double and pushes the smallest integral value not below it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal class CeilingFunction : OperationBase, IStackOperation
{
    public override void Process(Stack<object> runtime)
    {
        runtime.Push(Math.Ceiling(ConvertDouble(runtime.Pop())));
    }
}
