/*
 * Rotates part of the stack: it pops a shift and a count, takes the next count values, rotates
 * them cyclically by shift places and pushes them back, so a positive shift moves the top value
 * deeper.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class SortStackOperation : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The shift is on top and the count under it; each must be a boxed int or double, a double
        // is truncated by the cast, and any other type throws InvalidCastException.
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift;
        if (shiftValue is int)
        {
            shift = (int)shiftValue;
        }
        else
        {
            shift = (int)(double)shiftValue;
        }
        int count;
        if (countValue is int)
        {
            count = (int)countValue;
        }
        else
        {
            count = (int)(double)countValue;
        }
        // Too few values throws before any operand is popped.
        if (stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("䍮䑰䕲䭴万䵸", 11));
        }
        object[] operands = new object[count + 2];
        // Filling from the end keeps stack order, so the old top lands at index count - 1.
        for (int index = count - 1; index >= 0; index--)
        {
            operands[index] = stack.Pop();
        }
        operands[count] = count;
        operands[count + 1] = shift;
        object storedCount = operands[operands.Length - 2];
        object storedShift = operands[operands.Length - 1];
        if (storedShift is int)
        {
            shift = (int)storedShift;
        }
        else
        {
            shift = (int)(double)storedShift;
        }
        if (storedCount is int)
        {
            count = (int)storedCount;
        }
        else
        {
            count = (int)(double)storedCount;
        }
        object[] items = new object[count];
        for (int index = 0; index < count; index++)
        {
            items[index] = operands[index];
        }
        if (shift >= 0)
        {
            // Each pass moves the last element to the front, so a, b, c with shift 1 becomes c, a,
            // b; shift is not reduced modulo count.
            while (shift > 0 && count > 0)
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
            // Shift -1 turns a, b, c into b, c, a.
            int steps = Math.Abs(shift);
            while (steps > 0 && count > 0)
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
        // Pushing in array order makes index count - 1 the new top.
        foreach (object item in items)
        {
            stack.Push(item);
        }
    }
}
