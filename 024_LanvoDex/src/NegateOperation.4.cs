/*
 * Pops one operand, converts it through hig and pushes its negation as a double, so 3 becomes
 * -3.0.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Tables;
using LanvoDex;

internal class NegateOperation : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double value = hig(stack.Pop());
        stack.Push(-value);
    }
}
