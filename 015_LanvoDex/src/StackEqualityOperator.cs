/*
 * Replaces the top two stack values with the bool result of top.Equals(second).
 */
using System.Collections.Generic;

internal class StackEqualityOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object>
        stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
