/*
 * Pops a value taken as degrees, converts it to radians by dividing by 180/π, and pushes its sine,
 * so 90 gives 1.
 */
using System;
using System.Collections.Generic;

internal class SineOperator : OperatorBase, IStackConsumer
{
    public override void Execute(Stack<Object> stack)
    {
        stack.Push(Math.Sin(ToDouble(stack.Pop()) / (180 / Math.PI)));
    }
}
