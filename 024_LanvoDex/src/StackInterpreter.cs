/*
 * Pops a count n, an int or a double truncated to int, then pushes a copy of the item n places
 * below the new top and leaves the rest of the stack in its original order. With a b c and 2 on
 * top, the result is a b c a.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackInterpreter : StackOperation, IStackOperation
{
    #region Public Methods

    public override void Execute(Stack<object> stack)
    {
        object top = stack.Pop();
        int count = top is int ? (int)top : (int)(double)top;
        // At least n+1 items must remain under the count, or this throws ArgumentException.
        if (!(stack.Count >= count + 1))
        {
            throw new ArgumentException(PdfNamedAction.b("", 2));
        }
        object[] items = new object[count + 2];
        for (int index = count; index >= 0; index--)
        {
            items[index] = stack.Pop();
        }
        items[count + 1] = count;
        int last = items.Length - 1;
        int length = (int)items[last];
        object[] result = new object[length + 2];
        for (int index = 0; index <= length; index++)
        {
            result[index] = items[index];
        }
        result[length + 1] = items[0];
        for (int index = 0; index < result.Length; index++)
        {
            stack.Push(result[index]);
        }
    }

    #endregion
}
