/*
 * Pops one operand off the runtime stack, converts it to double and pushes its absolute value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal class AbsoluteFunction : OperationBase, IStackOperation
{
    public override void Process(Stack<object> runtime)
    {
        runtime.Push(Math.Abs(ConvertDouble(runtime.Pop())));
    }
}
