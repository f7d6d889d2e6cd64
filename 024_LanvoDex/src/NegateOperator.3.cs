/*
 * Pops one operand, converts it with ToNumber and pushes its negation.
 */
using System.Collections.Generic;

internal class NegateOperator : StackOperation, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    {

        stack.Push(-this.ToNumber(stack.Pop()));
    }
}
