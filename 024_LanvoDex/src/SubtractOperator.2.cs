/*
 * Pops the subtrahend from the top, then the minuend beneath it, and pushes minuend minus
 * subtrahend.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.Functions;

internal class SubtractOperator : Operator, IEvaluable
{
    public override void Execute(Stack<object> stack)
    {
        double right = ᜀ(stack.Pop());
        double left = ᜀ(stack.Pop());
        stack.Push(left - right);
    }
}
