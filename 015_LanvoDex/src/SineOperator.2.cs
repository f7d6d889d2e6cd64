/*
 * Pops an angle in degrees, converts it to radians and pushes its sine.
 */
using System;
using System.Collections.Generic;

internal class SineOperator : ActionOperandBase, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Sin(ToDouble(stack.Pop()) / 57.29577951308232));
    }
}
