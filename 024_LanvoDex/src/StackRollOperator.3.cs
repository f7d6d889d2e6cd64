/*
 * Pops a shift and a count, rotates the top count items by the shift, and pushes them back.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

class StackRollOperator : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        int key = 9;
        // The shift is on top with the count below it; each must be a boxed int or double, since
        // any other type fails the unboxing cast, and a double is truncated.
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        if (count < 0 || stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }
        // The C# remainder keeps the sign of the shift, so a shift of -7 with a count of 3 becomes
        // -1; a count of 0 forces the shift to 0, and nothing is moved.
        shift = count > 0 ? shift % count : 0;

        object[] items = new object[count];
        // Filling the array from the end leaves items[0] as the deepest item and items[count - 1]
        // as the old top.
        for (int index = count - 1; index >= 0; index--)
        {
            items[index] = stack.Pop();
        }

        if (shift >= 0)
        {
            // Each step moves the top item to the bottom of the group: with a, b, c (c on top) and
            // a shift of 1, the array becomes c, a, b.
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int index = count - 1; index >= 1; index--)
                {
                    items[index] = items[index - 1];
                }
                items[0] = last;
                shift--;
            }
        }
        else
        {
            // Each step moves the bottom item to the top of the group: with a, b, c and a shift of
            // -1, the array becomes b, c, a.
            int steps = Math.Abs(shift);
            while (steps > 0)
            {
                object first = items[0];
                for (int index = 0; index < count - 1; index++)
                {
                    items[index] = items[index + 1];
                }
                items[count - 1] = first;
                steps--;
            }
        }

        // The items are pushed in index order, so the last array element ends up on top of the
        // stack.
        for (int index = 0; index < items.Length; index++)
        {
            stack.Push(items[index]);
        }
    }
}
