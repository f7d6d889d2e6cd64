/*
 * Pops the divisor first and the dividend second, then pushes dividend / divisor as a double.
 */
using System.Collections.Generic;
using LanvoDex.Graphics;

internal class DivideFunction : OperationBase, IStackOperation
{
    public override void Process(Stack<object> runtime)
    {
        double y = ConvertDouble(runtime.Pop());
        double x = ConvertDouble(runtime.Pop());

        runtime.Push(x / y);
    }
}
