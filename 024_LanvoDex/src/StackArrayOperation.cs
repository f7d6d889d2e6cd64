/*
 * Duplicates the top n entries of the stack: pops n, checks depth, then pushes those entries back
 * twice in their original order.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LanvoDex.Tables;
using LanvoDex;

internal class StackArrayOperation : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object top = stack.Pop();
        int count;
        if (top is int)
        {
            count = (int)top;
        }
        else
        {
            // A double count is truncated toward zero, so 2.9 copies two entries.
            count = (int)((double)top);
        }
        // A negative count passes this check and then makes the array allocation throw
        // OverflowException.
        if (stack.Count < count)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(null, 12));
        }
        // take the top values off the stack, keeping their order
        object[] items = new object[count];
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = stack.Pop();
        }
        // put them back followed by a copy of them
        object[] copies = new object[count * 2];
        for (int i = 0; i < count; i++)
        {
            copies[i] = items[i];
            copies[count + i] = items[i];
        }
        // For 1, 2, 3 beneath a count of 2, the stack ends as 1, 2, 3, 2, 3.
        foreach (object item in copies)
        {
            stack.Push(item);
        }
    }
}
