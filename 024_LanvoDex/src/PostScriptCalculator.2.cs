/*
 * Performs a PostScript-style roll on an operand stack: pops a shift amount and a count, then
 * cyclically rotates the count topmost items by the shift and pushes them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

class PostScriptCalculator : StackOperation, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        object item0 = stack.Pop();
        object item1 = stack.Pop();

        // Operands may be int or double; doubles are truncated toward zero.
        int shift = item0 is int ? (int)item0 : (int)(double)item0;
        int count = item1 is int ? (int)item1 : (int)(double)item1;

        if (stack.Count < count)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));

        // roll[0] ends up as the deepest popped item and roll[count - 1] as the former top, so
        // pushing in index order restores stack order.
        Object[] roll = new Object[count];
        for (int i = count - 1; i >= 0; i--)
            roll[i] = stack.Pop();

        if (count > 0)
        {
            // A positive shift moves the top item down: a b c with count 3 and shift 1 becomes c a
            // b, while shift -1 gives b c a.
            if (shift >= 0)
            {
                while (shift > 0)
                {
                    object last = roll[count - 1];
                    for (int i = count - 1; i >= 1; i--)
                    {
                        roll[i] = roll[i - 1];
                    }
                    roll[0] = last;
                    shift--;
                }
            }
            else
            {
                int times = Math.Abs(shift);
                while (times > 0)
                {
                    object first = roll[0];
                    for (int i = 0; i < count - 1; i++)
                    {
                        roll[i] = roll[i + 1];
                    }
                    roll[count - 1] = first;
                    times--;
                }
            }
        }

        for (int i = 0; i < roll.Length; i++)
        {
            stack.Push(roll[i]);
        }
    }
}
