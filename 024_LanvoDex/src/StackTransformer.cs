/*
 * Pops a shift (top) and a count, then rotates the top count entries of the stack. Each positive
 * step moves the topmost entry to the bottom of that block, and each negative step does the
 * reverse. Either operand may be an int or a double.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Annotations;

internal class StackTransformer : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object shiftOperand = stack.Pop();
        object countOperand = stack.Pop();
        // A double operand is truncated toward zero, so 2.9 becomes 2.
        int shift = shiftOperand is int ? (int)shiftOperand : (int)(double)shiftOperand;
        int count = countOperand is int ? (int)countOperand : (int)(double)countOperand;
        // The check runs before the block is popped, but the two operands have already been
        // removed.
        if (stack.Count < count)
        {
            throw new ArgumentException(Pdf3DRendermode.b("", 2));
        }

        // The two extra slots hold count and shift, which are read back below and give the same
        // values.
        object[] popped = new object[count + 2];
        for (int index = count - 1; index >= 0; index--)
        {
            popped[index] = stack.Pop();
        }
        popped[count] = count;
        popped[count + 1] = shift;

        object storedCount = popped[popped.Length - 2];
        object storedShift = popped[popped.Length - 1];
        shift = storedShift is int ? (int)storedShift : (int)(double)storedShift;
        count = storedCount is int ? (int)storedCount : (int)(double)storedCount;

        object[] items = new object[count];
        for (int index = 0; index < count; index++)
        {
            items[index] = popped[index];
        }

        // Example: with a b c on the stack (c on top), count 3 and shift 1, items [a,b,c] become
        // [c,a,b], while shift -1 gives [b,c,a]. Shifts are not reduced modulo count.
        if (shift >= 0)
        {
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

        // Pushing from index 0 upward puts items[count-1] on top.
        foreach (object item in items)
        {
            stack.Push(item);
        }
    }
    public StackTransformer()
    {
    }
}
