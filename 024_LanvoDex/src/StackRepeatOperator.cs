/*
 * Pops a count n, then duplicates the n entries beneath it as one block. For example, the stack
 * [a, b, c, 2] becomes [a, b, c, b, c], and a count of zero only removes the count.
 */
using System;
using System.Collections.Generic;

internal class StackRepeatOperator : OperatorBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        object top = A_0.Pop();
        // The count may arrive as an int or a double; a double is truncated toward zero.
        int count = top is int ? (int)top : (int)(double)top;

        // If fewer than n entries remain, ArgumentException is raised with the count already
        // popped.
        if (A_0.Count < count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        object[] taken = new object[count + 1];
        for (int i = count - 1; i >= 0; i--)
        {
            taken[i] = A_0.Pop();
        }

        taken[count] = count;
        int length = (int)taken[count];
        object[] repeated = new object[length * 2];
        for (int i = 0; i < length; i++)
        {
            repeated[i] = taken[i];
            repeated[length + i] = taken[i];
        }

        foreach (object item in repeated)
        {
            A_0.Push(item);
        }
    }
}
