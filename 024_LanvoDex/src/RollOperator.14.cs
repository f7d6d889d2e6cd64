/*
 * Rotates the top count stack items by shift places. Shift is popped first and count next, and
 * either may be an int or a double.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        object obj = A_0.Pop();
        object obj2 = A_0.Pop();
        int shift;
        if (obj is int)
        {
            shift = (int)obj;
        }
        else
        {
            shift = (int)((double)obj);
        }
        int count;
        if (obj2 is int)
        {
            count = (int)obj2;
        }
        else
        {
            count = (int)((double)obj2);
        }
        // The count check runs after both operands are popped, so it measures only the items left.
        if (count < 0 || A_0.Count < count)
        {
            throw new ArgumentException("item");
        }
        // Reduces large shifts; the C# remainder keeps the sign, so count 3 with shift -4 gives
        // -1.
        shift = count == 0 ? 0 : shift % count;
        object[] items = new object[count];
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = A_0.Pop();
        }
        // Positive shifts move the top item to the bottom of the group: a b c (bottom to top) with
        // count 3 and shift 1 becomes c a b.
        if (shift >= 0)
        {
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int i = count - 1; i >= 1; i--)
                {
                    items[i] = items[i - 1];
                }
                items[0] = last;
                shift--;
            }
        }
        else
        {
            for (int remaining = Math.Abs(shift); remaining > 0; remaining--)
            {
                object first = items[0];
                for (int i = 0; i < count - 1; i++)
                {
                    items[i] = items[i + 1];
                }
                items[count - 1] = first;
            }
        }
        for (int i = 0; i < items.Length; i++)
        {
            A_0.Push(items[i]);
        }
    }
}
