/*
 * Pops a count n and copies the item n places below the top onto the top, leaving the rest in
 * order: a b c with n = 2 becomes a b c a, and n = 0 duplicates the top.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackArrayUnpacker : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object countValue = stack.Pop();
        int count = countValue is int ? (int)countValue : (int)(double)countValue;

        // At least n + 1 items must remain, and a double count is truncated toward zero first.
        if (stack.Count < count + 1)
        {
            throw new ArgumentException(PdfNamedAction.b("", 9));
        }

        object[] popped = new object[count + 2];
        for (int index = count; index >= 0; index--)
        {
            popped[index] = stack.Pop();
        }
        popped[count + 1] = count;
        int last = (int)popped[popped.Length - 1];

        object[] result = new object[last + 2];
        for (int index = 0; index <= last; index++)
        {
            result[index] = popped[index];
        }
        result[last + 1] = popped[0];

        foreach (object item in result)
        {
            stack.Push(item);
        }
    }
}
