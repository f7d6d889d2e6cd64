/*
 * Rotates the top count stack items by shift places. It pops shift and then count, lifts those
 * items off, rotates them and pushes them back in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;

internal class RollOperation : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        int key = 18;
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        // An int is taken as is, and a double is truncated toward zero. Any other type throws
        // InvalidCastException.
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // A negative count, or more items than remain, throws ArgumentException. By then both
        // operands have already been popped.
        if (count < 0 || stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("\0", key));
        }

        object[] popped = new object[count + 2];
        for (int index = count - 1; index >= 0; index--)
        {
            popped[index] = stack.Pop();
        }
        popped[count] = count;
        popped[count + 1] = shift;
        object storedCount = popped[popped.Length - 2];
        object storedShift = popped[popped.Length - 1];
        count = storedCount is int ? (int)storedCount : (int)(double)storedCount;
        shift = storedShift is int ? (int)storedShift : (int)(double)storedShift;
        // In C#, % keeps the sign of shift, so shift −7 with count 3 becomes −1. A count of 0
        // forces 0 and so avoids a division by zero.
        shift = count == 0 ? 0 : shift % count;

        object[] items = new object[count];
        for (int index = 0; index < count; index++)
        {
            items[index] = popped[index];
        }

        if (shift >= 0)
        {
            // items[0] is the deepest item. Each positive step moves the top item to the bottom,
            // so a b c with shift 1 becomes c a b.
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
            // Each negative step moves the bottom item to the top, so a b c with shift −1 becomes
            // b c a.
            int remaining = Math.Abs(shift);
            while (remaining > 0)
            {
                object first = items[0];
                for (int index = 0; index < count - 1; index++)
                {
                    items[index] = items[index + 1];
                }
                items[count - 1] = first;
                remaining--;
            }
        }

        foreach (object item in items)
        {
            stack.Push(item);
        }
    }
}
