/*
 * Pops a depth n and copies the item n places below the top onto the top, leaving the others in
 * place; n is truncated if it arrives as a double.
 */
using LanvoDex.ColorSpace;
using System;
using System.Collections.Generic;


internal class StackEvaluator : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        int key = 6;
        object value = A_0.Pop();
        int depth = value is int ? (int)value : (int)(double)value;
        if (A_0.Count < depth + 1)
        {
            throw new ArgumentException(PdfICCColor.b("", key));
        }
        object[] items = new object[depth + 2];
        // Pops n+1 items, so items[0] is the deepest one. For a stack a b c with c on top and
        // depth 2, the result is a b c a; depth 0 duplicates the top.
        for (int index = depth; index >= 0; index--)
        {
            items[index] = A_0.Pop();
        }
        items[depth + 1] = depth;
        int count = (int)items[items.Length - 1];
        object[] result = new object[count + 2];
        for (int index = 0; index <= count; index++)
        {
            result[index] = items[index];
        }
        result[count + 1] = items[0];
        foreach (object item in result)
        {
            A_0.Push(item);
        }
    }
}
