/*
 * Pops a count, then pops that many values, and pushes those values back twice in their original
 * order. A count stored as a double is truncated. Example: a,b,c,2 becomes a,b,c,b,c. If the stack
 * holds fewer values than the count, it throws ArgumentException.
 */
using System;
using System.Collections.Generic;

internal class StackRollOperator : ActionOperandBase, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    {
        object top = stack.Pop();
        int count = top is int ? (int)top : (int)(double)top;
        if (stack.Count < count)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        object[] items = new object[count + 1];
        for (int index = count - 1; index >= 0; --index)
            items[index] = stack.Pop();
        items[count] = (object)count;
        int copyCount = (int)items[count];
        object[] copies = new object[copyCount * 2];
        for (int index = 0; index < copyCount; ++index)
        {
            copies[index] = items[index];
            copies[copyCount + index] = items[index];
        }
        foreach (object obj in copies)
            stack.Push(obj);
    }
}
