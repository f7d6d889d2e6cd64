/*
 * Replaces the top two stack values with whether they differ, compared by Equals.
 */
using System.Collections.Generic;

internal class NotEqualsStep : StackOperation, IOperation
{
    public override void PushNotEquals(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }

    public NotEqualsStep()
    {
    }
}
