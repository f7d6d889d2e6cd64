/*
 * Pops the top stack value, converts it with hvg, and pushes its negation.
 */
using System.Collections.Generic;

internal class NegateOperator : OperatorBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {

        if (true)
        {
            A_0.Push(-hvg(A_0.Pop()));
        }
    }
}
