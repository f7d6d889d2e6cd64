/*
 * Rotates the top count stack entries by a shift amount. It pops the shift, then the count, and
 * moves the counted items into a buffer with the deepest first. It then rotates the buffer and
 * pushes it back. Both operands may be boxed int or double, and doubles are truncated toward zero.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class RollOperator2 : ActionOperandBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object shiftObject = stack.Pop();
        object countObject = stack.Pop();
        int v;
        if (shiftObject is int)
        {
            v = (int)shiftObject;
        }
        else
        {
            v = (int)(double)shiftObject;
        }

        int count;
        if (countObject is int)
        {
            count = (int)countObject;
        }
        else
        {
            count = (int)(double)countObject;
        }

        // Checked before any item is popped, so on failure only the two operands have been
        // removed.
        if (count < 0 || stack.Count < count)
            throw (new ArgumentException(PdfNamedAction.b("", 15)));

        int j;
        object[] tempStack = new object[count + 2];
        for (j = count - 1; j >= 0; j--)
        {
            tempStack[j] = stack.Pop();
        }

        // Count and shift are stored after the items and read back, so they leave this step
        // unchanged.
        tempStack[count] = count;
        tempStack[count + 1] = v;
        object element = tempStack[tempStack.Length - 2];
        object value = tempStack[tempStack.Length - 1];
        if (!(value is int))
        {
            v = (int)(double)value;
        }
        else
        {
            v = (int)value;
        }

        if (!(element is int))
        {
            count = (int)(double)element;
        }
        else
        {
            count = (int)element;
        }

        // C# remainder keeps the dividend's sign, so a shift of -4 over 3 items becomes -1; count
        // 0 forces the shift to 0.
        if (count > 0)
        {
            v %= count;
        }
        else
        {
            v = 0;
        }

        object[] rolled = new object[count];
        for (int l = 0; l < count; l++)
        {
            rolled[l] = tempStack[l];
        }

        // Each negative step moves the deepest item to the top. Each positive step moves the top
        // item to the bottom, e.g. a b c with c on top and shift 1 becomes c a b, with b on top.
        if (v < 0)
        {
            int times = Math.Abs(v);
            while (times > 0)
            {
                object topObject = rolled[0];
                int r;
                for (r = 0; r < count - 1; r++)
                    rolled[r] = rolled[r + 1];

                rolled[count - 1] = topObject;
                times--;
            }
        }
        else
        {
            while (v > 0)
            {
                object buttomObject = rolled[count - 1];
                int r;

                for (r = count - 1; r >= 1; r--)
                    rolled[r] = rolled[r - 1];

                rolled[0] = buttomObject;
                v--;
            }
        }

        object[] array = rolled;
        int o = 0;
        while (o < array.Length)
        {
            stack.Push(array[o]);
            o++;
        }
    }

    public RollOperator2()
    {
    }
}
