/*
 * Pops a shift and then a count, takes the top count items off the operand stack, rotates them and
 * pushes them back.
 */
using System;
using LanvoDex.Actions;
/// <summary>
/// Rolls the given number of operand stack items by the given shift.
/// </summary>
internal class StackRunner : StackOperation, IStackOperation
{
    #region IStackOperation Members

    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> operands)
    {
        object shiftOperand = operands.Pop();
        object countOperand = operands.Pop();

        int shift;
        // Operands may be int or double, and doubles are truncated toward zero.
        if (shiftOperand is int)
            shift = (int)shiftOperand;
        else
            shift = (int)(double)shiftOperand;

        int count;
        if (countOperand is int)
            count = (int)countOperand;
        else
            count = (int)(double)countOperand;

        // Throws before popping any item when fewer than count items remain.
        if (operands.Count < count)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));

        // Copy the items so that the deepest one comes first.
        object[] items = new object[count];
        for (int i = count - 1; i >= 0; i--)
            items[i] = operands.Pop();

        // Each positive step moves every item one place toward the top and wraps the top item to
        // the bottom. For bottom-to-top a b c, count 3 and shift 1, the items become c a b. A
        // shift of -1 gives b c a. Steps run one at a time, so the work grows with |shift| times
        // count.
        if (shift >= 0)
        {
            for (; shift > 0; shift--)
            {
                object last = items[count - 1];
                for (int i = count - 1; i >= 1; i--)
                    items[i] = items[i - 1];
                items[0] = last;
            }
        }
        else
        {
            for (int steps = Math.Abs(shift); steps > 0; steps--)
            {
                object first = items[0];
                for (int i = 0; i < count - 1; i++)
                    items[i] = items[i + 1];
                items[count - 1] = first;
            }
        }

        foreach (object item in items)
            operands.Push(item);
    }

    #endregion
}
