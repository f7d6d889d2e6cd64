/// <summary>
/// Pops a shift (top) and then a count, each an int or a double truncated to int. It then rotates
/// the next count stack items by the shift and pushes them back in their new order.
/// </summary>
internal class RollOperator : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        int num1 = 0;
        object shiftValue = A_0.Pop();
        object countValue = A_0.Pop();
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // Checked after both operands are popped: a negative count, or more items than remain,
        // throws.
        if (count < 0 || A_0.Count < count)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num1));
        // The C# remainder keeps the sign. Shift 5 with count 3 gives 2, and shift -4 gives -1,
        // one left rotation.
        shift = count > 0 ? shift % count : 0;
        object[] items = new object[count];
        for (int index = count - 1; index >= 0; --index)
            items[index] = A_0.Pop();
        // Index 0 holds the deepest item and count-1 the former top, so a positive shift moves
        // items toward the top: a b c with shift 1 becomes c a b.
        if (shift >= 0)
        {
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int index = count - 1; index >= 1; --index)
                    items[index] = items[index - 1];
                items[0] = last;
                --shift;
            }
        }
        else
        {
            int steps = System.Math.Abs(shift);
            while (steps > 0)
            {
                object first = items[0];
                for (int index = 0; index < count - 1; ++index)
                    items[index] = items[index + 1];
                items[count - 1] = first;
                --steps;
            }
        }
        foreach (object item in items)
            A_0.Push(item);
    }

    public RollOperator()
    {
    }
}
