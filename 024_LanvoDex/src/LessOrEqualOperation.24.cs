/*
 * Pops the right then left operand as doubles and pushes whether left <= right.
 */
using System.Collections;
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> s)
    {
        var d2 = GetDouble(s.Pop());
        double d1 = GetDouble(s.Pop());
        s.Push(d1 <= d2);
    }
}
