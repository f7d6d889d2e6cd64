/// <summary>
/// Rotates the top count stack items by shift places. Shift is popped first, then count, each taken
/// as an int or truncated from a double. The items are popped into an array in stack order,
/// rotated, and pushed back.
/// </summary>
internal class StackProgram : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // Rejects a negative count or one larger than the remaining depth.
        if (count < 0 || stack.Count < count)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        // C# % keeps the sign, so with count 3 a shift of 4 gives 1 and -4 gives -1. A positive
        // shift moves the last item to the front, turning a, b, c (c on top) into c, a, b; a
        // negative shift turns the other way. Count 0 forces shift 0 and changes nothing.
        shift = count > 0 ? shift % count : 0;

        object[] items = new object[count];
        for (int index = count - 1; index >= 0; index--)
            items[index] = stack.Pop();

        if (shift >= 0)
        {
            for (; shift > 0; shift--)
            {
                object last = items[count - 1];
                for (int index = count - 1; index >= 1; index--)
                    items[index] = items[index - 1];
                items[0] = last;
            }
        }
        else
        {
            for (int remaining = System.Math.Abs(shift); remaining > 0; remaining--)
            {
                object first = items[0];
                for (int index = 0; index < count - 1; index++)
                    items[index] = items[index + 1];
                items[count - 1] = first;
            }
        }

        for (int index = 0; index < items.Length; index++)
            stack.Push(items[index]);
    }
}
