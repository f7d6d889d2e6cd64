using System;
using System.Collections.Generic;

internal class RollOperation : OperatorBase, IOperator
{
    #region Methods
    /// <summary>
    /// Rotates the top entries of the stack.
    /// </summary>
    /// <param name="stack">The stack.</param>
    public override void Execute(Stack<object> stack)
    {
        // The stack holds the number of entries and the shift, e.g:
        // a b c 3 1 roll
        // leaves c a b.
        object shiftHolder = stack.Pop();
        object countHolder = stack.Pop();

        int shift = shiftHolder is int ? (int)shiftHolder : (int)(double)shiftHolder;
        int count = countHolder is int ? (int)countHolder : (int)(double)countHolder;

        if (stack.Count < count)
        {
            throw new ArgumentException("stack");
        }

        object[] operands = new object[count];
        for (int i = count - 1; i >= 0; i--)
        {
            operands[i] = stack.Pop();
        }

        if (count > 0)
        {
            if (shift >= 0)
            {
                // Move every entry up one place, the top one goes to the bottom
                for (; shift > 0; shift--)
                {
                    object last = operands[count - 1];
                    for (int i = count - 1; i >= 1; i--)
                    {
                        operands[i] = operands[i - 1];
                    }
                    operands[0] = last;
                }
            }
            else
            {
                // Move every entry down one place, the bottom one goes to the top
                for (int remaining = Math.Abs(shift); remaining > 0; remaining--)
                {
                    object first = operands[0];
                    for (int i = 0; i < count - 1; i++)
                    {
                        operands[i] = operands[i + 1];
                    }
                    operands[count - 1] = first;
                }
            }
        }

        foreach (object operand in operands)
        {
            stack.Push(operand);
        }
    }
    #endregion
}
