/// <summary>
/// Rotates the top count items of the operand stack by shift places, where shift is popped from the
/// top and count from just below it.
/// </summary>
internal class RollOperator : StackOperation, IEqualityOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        object obj = A_0.Pop();
        object obj2 = A_0.Pop();
		int dash = 9;

        int shift;
        // Operands that are not int are unboxed as double and truncated; any other type throws
        // InvalidCastException.
        if (obj is int)
        {
            shift = (int)obj;
        }
        else
        {
            shift = (int)(double)obj;
        }
        int count;
        if (obj2 is int)
        {
            count = (int)obj2;
        }
        else
        {
            count = (int)(double)obj2;
        }
        // A negative count, or one larger than what remains on the stack, throws before any item
        // below the two operands is removed.
        if (count < 0 || A_0.Count < count)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", dash));
        }
        object[] items = new object[count];
        // Filling the array from its end leaves items[0] as the deepest item and items[count-1] as
        // the former top.
        for (int d = count - 1; d >= 0; d--)
        {
            items[d] = A_0.Pop();
        }
        if (count > 0)
        {
            // C# % keeps the sign of shift, so it stays within -(count-1)..count-1; when count is
            // 0, the rotation is skipped.
            shift %= count;
        }
        else
        {
            shift = 0;
        }
        if (shift >= 0)
        {
            // Example: items a,b,c with c on top and shift 1 become c,a,b, so b ends on top; a
            // negative shift rotates the other way.
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int d = count - 1; d >= 1; d--)
                {
                    items[d] = items[d - 1];
                }
                items[0] = last;
                shift--;
            }
        }
        else
        {
            int m = System.Math.Abs(shift);
            while (m > 0)
            {
                object first = items[0];
                for (int d = 0; d < count - 1; d++)
                {
                    items[d] = items[d + 1];
                }
                items[count - 1] = first;
                m--;
            }
        }
        for (int s = 0; s < items.Length; s++)
        {
            A_0.Push(items[s]);
        }
    }
    public RollOperator() {}
}
