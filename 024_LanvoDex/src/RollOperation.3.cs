/*
 * Implements a stack roll: it pops a shift and a count, rotates the top count items by shift
 * positions, and pushes them back.
 */
using System;

class RollOperation : StackOperation, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift;
        // A boxed int or double is accepted; any other type fails the unboxing cast.
        if (shiftValue is int)
            shift = (int)shiftValue;
        else
            shift = (int)(double)shiftValue;
        int count;
        if (countValue is int)
            count = (int)countValue;
        else
            count = (int)(double)countValue;
        if (count < 0 || stack.Count < count)
            throw new ArgumentException("");
        // C# % keeps the sign, so count 3 with shift -4 gives -1.
        shift = count == 0 ? 0 : shift % count;
        object[] items = new object[count];
        // Filling from the back leaves items[0] as the deepest of the rolled items.
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = stack.Pop();
        }
        if (shift >= 0)
        {
            // Each pass moves every item one place toward the top and wraps the top item to the
            // bottom. Example: a b c with c on top and shift 1 becomes c a b.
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
            int steps = Math.Abs(shift);
            while (steps > 0)
            {
                object first = items[0];
                for (int i = 0; i < count - 1; i++)
                {
                    items[i] = items[i + 1];
                }
                items[count - 1] = first;
                steps--;
            }
        }
        foreach (object item in items)
        {
            stack.Push(item);
        }
    }
}
