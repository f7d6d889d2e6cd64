/*
 * Pops one operand, converts it with ConvertToPdfReal and pushes its base-10 logarithm; the
 * explicit PdfFunction member forwards to it.
 */
using System;
using System.Collections.Generic;

internal class Log10Operation : ZalviTraFunction , PdfFunction
{
    public override void Apply(Stack<object> stack)
    {
        stack.Push(Math.Log10(ConvertToPdfReal(stack.Pop())));
    }
    void PdfFunction.Apply(Stack<object> stack)
    {
        Apply(stack);
    }
}
