/*
 * Pops a count n, then duplicates the top n remaining items in order: with a, b, c and count 2,
 * the stack ends a, b, c, b, c.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class CopyOperation : Operation, IInstruction
{
    public override void RunStackProgram(Stack<object> stack)
    {
        object value = stack.Pop();
        // A double count is truncated toward zero, so 2.7 copies two items.
        int count = value is int ? (int)value : (int)(double)value;
        if (stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("亰ᄲῴḶะ\u2d78⽺ी䭼⥾", 10));
        }
        object[] items = new object[count + 1];
        // Popping into descending indexes keeps the original bottom-to-top order.
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = stack.Pop();
        }
        items[count] = count;
        int length = (int)items[count];
        object[] copies = new object[length * 2];
        for (int i = 0; i < length; i++)
        {
            copies[i] = items[i];
            copies[length + i] = items[i];
        }
        for (int i = 0; i < copies.Length; i++)
        {
            stack.Push(copies[i]);
        }
    }
}
