/*
 * Rotates a group of entries at the top of the stack. It pops a shift amount, then a count, then
 * that many entries, rotates those entries by the shift and pushes them back in their new order.
 * Each operand may be a boxed int or double, and a double is truncated toward zero.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.Actions
{
#pragma warning disable
    internal class StackSorter : StackOperation, IStackInstruction
    {
        public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
        {
            object shiftOperand = A_0.Pop();
            object countOperand = A_0.Pop();

            int shift;
            if (shiftOperand is int)
            {
                shift = (int)shiftOperand;
            }
            else
            {
                shift = (int)(double)shiftOperand;
            }

            int count;
            if (countOperand is int)
            {
                count = (int)countOperand;
            }
            else
            {
                count = (int)(double)countOperand;
            }

            // The check uses what is left after both operands are popped. A count of zero passes
            // and pushes nothing back.
            if (count < 0 || A_0.Count < count)
            {
                throw new ArgumentException(PdfNamedAction.b("", 16));
            }

            object[] operands = new object[count + 2];
            // Filling from the end keeps the bottom-to-top order, so operands[0] is the deepest
            // entry of the group.
            for (int idx = count - 1; idx >= 0; idx--)
            {
                operands[idx] = A_0.Pop();
            }
            operands[count] = (object)count;
            operands[count + 1] = (object)shift;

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

            // Keeps the sign of the shift but makes it smaller than count. For example, 7 with
            // count 3 gives 1, and -4 gives -1.
            shift = count > 0 ? shift % count : 0;

            object[] items = new object[count];
            for (int k = 0; k < count; k++)
            {
                items[k] = operands[k];
            }

            if (shift >= 0)
            {
                // Each pass moves every item one slot toward the top and wraps the topmost to the
                // bottom. With shift 1, a b c becomes c a b, leaving b on top.
                while (shift > 0)
                {
                    object last = items[count - 1];
                    for (int idx = count - 1; idx >= 1; idx--)
                    {
                        items[idx] = items[idx - 1];
                    }
                    items[0] = last;
                    shift--;
                }
            }
            else
            {
                // A negative shift rotates the other way, so a b c with shift -1 becomes b c a.
                int steps = Math.Abs(shift);
                while (steps > 0)
                {
                    object first = items[0];
                    for (int idx = 0; idx < count - 1; idx++)
                    {
                        items[idx] = items[idx + 1];
                    }
                    items[count - 1] = first;
                    steps--;
                }
            }

            object[] result = items;
            // Pushing in array order leaves items[count - 1] on top.
            for (int j = 0; j < result.Length; j++)
            {
                object item = result[j];
                A_0.Push(item);
            }
        }

        public StackSorter()
        {
        }
    }
}
