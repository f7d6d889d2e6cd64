/*
 * Pops one value, converts it with GetDouble and pushes the double.
 */
using System.Collections.Generic;

internal class UnaryOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> s)
    {
        s.Push(GetDouble(s.Pop()));
    }
}
