/*
 * Rolls the top of the operand stack. It pops a shift and then a count, each an int or a double
 * cut to an int, rotates the top count items by shift places and pushes them back. When fewer than
 * count items remain, it throws before popping any of them.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
class PostScriptCalculator : OperationBase, IOperation
{
    public override void Execute(Stack<object> operands)
    {
        object pop = operands.Pop();
        object obj3 = operands.Pop();
        int shift;
        if (!(pop is int))
        {
            shift = (int)((double)pop);
        }
        else
        {
            shift = (int)pop;
        }
        int count;
        if (!(obj3 is int))
        {
            count = (int)((double)obj3);
        }
        else
        {
            count = (int)obj3;
        }
        if (operands.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0));
        }
        object[] objArray = new object[count + 2];
        // The first item popped goes to the highest index, so index 0 holds the deepest item of
        // the group.
        for (int x = count - 1; x >= 0; x--)
        {
            objArray[x] = operands.Pop();
        }
        objArray[count] = count;
        objArray[count + 1] = shift;
        // These read back the count and shift just stored, so the conversions below leave the
        // values unchanged.
        object countValue = objArray[objArray.Length - 2];
        object shiftValue = objArray[objArray.Length - 1];
        if (!(shiftValue is int))
        {
            shift = (int)((double)shiftValue);
        }
        else
        {
            shift = (int)shiftValue;
        }
        if (!(countValue is int))
        {
            count = (int)((double)countValue);
        }
        else
        {
            count = (int)countValue;
        }
        object[] objArray2 = new object[count];
        for (int y = 0; y < count; y++)
        {
            objArray2[y] = objArray[y];
        }
        // Each step moves the top item to the bottom of the group: a b c with count 3 and shift 1
        // becomes c a b.
        if (shift >= 0)
        {
            while (shift > 0)
            {
                object last = objArray2[count - 1];
                for (int y = count - 1; y >= 1; y--)
                {
                    objArray2[y] = objArray2[y - 1];
                }
                objArray2[0] = last;
                shift--;
            }
        }
        else
        {
            // Each step moves the bottom item to the top: a b c with shift -1 becomes b c a.
            for (int left = Math.Abs(shift); left > 0; left--)
            {
                object first = objArray2[0];
                for (int y = 0; y < count - 1; y++)
                {
                    objArray2[y] = objArray2[y + 1];
                }
                objArray2[count - 1] = first;
            }
        }
        object[] objArray3 = objArray2;
        // Pushing from index 0 upward puts the last element back on top.
        for (int y = 0; y < objArray3.Length; y++)
        {
            object obj7 = objArray3[y];
            operands.Push(obj7);
        }
    }
    public PostScriptCalculator()
    {
    }
}
