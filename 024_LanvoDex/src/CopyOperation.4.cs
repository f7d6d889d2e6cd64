/*
 * Duplicates the top n stack entries, where n is popped first, by pushing that block twice in its
 * original order.
 */
using System;
using System.Collections.Generic;

internal class CopyOperation : StackOperation, IArithmeticOperation
{
    public override void Execute(Stack<object> A_0)
    {
        object top = A_0.Pop();
        // A double count is truncated toward zero, so 2.9 copies two entries.
        int count = top is int ? (int) top : (int) (double) top;
        if (A_0.Count < count)
        {
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DAnnotation.b("", 5));
        }
        object[] items = new object[count + 1];
        // Filling from the back keeps stack order: with a, b, c on top and count 2, items holds b,
        // c, and the stack ends as a, b, c, b, c.
        for (int index = count - 1; index >= 0; index--)
        {
            items[index] = A_0.Pop();
        }
        items[count] = count;
        int length = (int) items[count];
        object[] copies = new object[length * 2];
        for (int index = 0; index < length; index++)
        {
            copies[index] = items[index];
            copies[length + index] = items[index];
        }
        foreach (object item in copies)
        {
            A_0.Push(item);
        }
    }
}
