/*
 * Rotates the top size operands by shift positions: shift and then size are popped, the items are
 * taken off, rotated and pushed back.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections.Generic;

internal class StackRollOperator : Operation, IArithmeticOperation
{
    public override void Execute(Stack<object> operands)
    {
        object shiftO = operands.Pop();
        object sizeO = operands.Pop();

        // Each count may arrive as an int or a double, and a double is truncated toward zero.
        int shift = (shiftO is int) ? (int)shiftO : (int)((double)shiftO);
        int size = (sizeO is int) ? (int)sizeO : (int)((double)sizeO);

        if (operands.Count < size)
            throw new ArgumentException("FAIL");

        // Save all operands, followed by the size and the shift
        object[] superArray = new object[size + 2];

        // Filling from the end puts the deepest item at index 0, so the arrays hold the items in
        // bottom-to-top order.
        for (int k = size - 1; k >= 0; k--)
            superArray[k] = operands.Pop();

        superArray[size] = size;
        superArray[size + 1] = shift;

        object cur_sizeO = superArray[superArray.Length - 2];
        object cur_shiftO = superArray[superArray.Length - 1];

        shift = (cur_shiftO is int) ? (int)cur_shiftO : (int)((double)cur_shiftO);
        size = (cur_sizeO is int) ? (int)cur_sizeO : (int)((double)cur_sizeO);

        object[] valueNeed = new object[size];

        for (int k = 0; k < size; k++)
            valueNeed[k] = superArray[k];

        if (shift >= 0)
        {
            // Roll towards the top of the stack
            for (; shift > 0; shift--)
            {
                // Each pass moves the topmost item to the bottom; with a,b,c (c on top) and shift
                // 1 the result is c,a,b, leaving b on top.
                object last = valueNeed[size - 1];

                for (int k = size - 1; k >= 1; k--)
                    valueNeed[k] = valueNeed[k - 1];

                valueNeed[0] = last;
            }
        }
        else
        {
            // Roll towards the bottom of the stack
            for (int count = Math.Abs(shift); count > 0; count--)
            {
                // Each pass moves the bottom item to the top, undoing one positive step.
                object first = valueNeed[0];

                for (int k = 0; k < size - 1; k++)
                    valueNeed[k] = valueNeed[k + 1];

                valueNeed[size - 1] = first;
            }
        }

        foreach (object i in valueNeed)
            operands.Push(i);
    }
}
