/*
 * Pops the top stack value and pushes gwf's result for it, cast to int.
 */
using System.Collections.Generic;

internal class TopToIntOperation : OperatorBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> o)
    {
        o.Push((int)gwf(o.Pop()));
    }
}
