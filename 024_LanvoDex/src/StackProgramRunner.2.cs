/*
 * Carries out a stack roll. The top value gives the shift, and the value under it gives how many
 * items to rotate; those top items are rotated by the shift and pushed back.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackProgramRunner : StackInstruction, IStackOperation
{
    #region IStackOperation Members

    /// <summary>
    /// Apply the roll command to the stack
    /// </summary>
    /// <param name="stack">Stack to alter</param>
    public override void Execute(Stack<Object> stack)
    {
        Object numberToRoll = stack.Pop();
        Object rollAmount = stack.Pop();

        int roll = numberToRoll is int ? (int)numberToRoll : (int)(double)numberToRoll;
        int numberOfItemsToRoll = rollAmount is int ? (int)rollAmount : (int)(double)rollAmount;

        #region If the stack is not deep enough then report an error

        // Both operands are already popped, so on this error they are gone from the stack. A count
        // of 0 passes the check and leaves the stack unchanged.
        if (numberOfItemsToRoll < 0 || stack.Count < numberOfItemsToRoll)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 3));
        }

        #endregion

        #region Move the top of stack to a local array variable

        // Popping into the array from the end keeps the deepest item at index 0 and the former top
        // at the last index.
        object[] stackCopy = new object[numberOfItemsToRoll];
        int i;
        int j;
        for (i = numberOfItemsToRoll - 1; i >= 0; i--)
        {
            stackCopy[i] = stack.Pop();
        }

        #endregion

        #region Positive roll: move the last item to the front, once per step

        // The C# remainder keeps the sign, so the shift ends up smaller in size than the count:
        // count 3 with shift 4 gives 1, and with shift -4 gives -1. A count of 0 skips the modulo,
        // which avoids a division by zero.
        roll = numberOfItemsToRoll > 0 ? roll % numberOfItemsToRoll : 0;

        // For example, a b c with count 3 and shift 1 becomes c a b, so after the push-back c is
        // deepest and b is on top.
        while (roll > 0)
        {
            object last = stackCopy[numberOfItemsToRoll - 1];
            for (j = numberOfItemsToRoll - 1; j >= 1; j--)
            {
                stackCopy[j] = stackCopy[j - 1];
            }
            stackCopy[0] = last;
            roll--;
        }

        #endregion

        #region Negative roll: move the first item to the end, once per step

        if (roll < 0)
        {
            int steps = Math.Abs(roll);
            while (steps > 0)
            {
                object first = stackCopy[0];
                for (j = 0; j < numberOfItemsToRoll - 1; j++)
                {
                    stackCopy[j] = stackCopy[j + 1];
                }
                stackCopy[numberOfItemsToRoll - 1] = first;
                steps--;
            }
        }

        #endregion

        #region Push the rolled items back onto the stack

        for (i = 0; i < stackCopy.Length; i++)
        {
            stack.Push(stackCopy[i]);
        }

        #endregion
    }

    #endregion
}
