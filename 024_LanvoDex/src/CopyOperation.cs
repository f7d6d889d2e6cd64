/*
 * Pops a count and duplicates that many topmost stack items in their original order, so the block
 * appears twice on top.
 */
using System;
using System.Collections.Generic;

internal class CopyOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object value = stack.Pop();
        int count;
        // A double count is truncated toward zero.
        if (value is int)
        {
            count = (int)value;
        }
        else
        {
            count = (int)(double)value;
        }

        if (stack.Count < count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        // Filling descending indexes keeps the original order: with a,b,c and count 2, items is
        // b,c, copies is b,c,b,c, and the stack ends as a,b,c,b,c.
        object[] items = new object[count + 1];
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = stack.Pop();
        }

        items[count] = count;
        int length = (int)items[count];
        object[] copies = new object[length * 2];
        for (int j = 0; j < length; j++)
        {
            copies[j] = items[j];
            copies[length + j] = items[j];
        }

        foreach (object item in copies)
        {
            stack.Push(item);
        }
    }
}
