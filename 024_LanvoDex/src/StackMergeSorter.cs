/*
 * Duplicates a block at the top of the stack: it pops a count, pops that many items, then pushes
 * the block back twice in its original order.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;

internal class StackMergeSorter : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object top = stack.Pop();
        // The count may be an int or a double, and a double is truncated toward zero, so 2.9
        // becomes 2.
        int length = top is int ? (int)top : (int)(double)top;
        // The count has already been popped when this check throws.
        if (stack.Count < length)
        {
            throw new ArgumentException(StringMgr.GetString("MethodManager.5"));
        }
        object[] array = new object[length + 1];
        // Filling from the end keeps the bottom-to-top order, so stack a b c with count 2 yields b
        // c.
        for (int i = length - 1; i >= 0; i--)
        {
            array[i] = stack.Pop();
        }
        array[length] = length;
        length = (int)array[length];
        object[] array2 = new object[length * 2];
        for (int i = 0; i < length; i++)
        {
            array2[i] = array[i];
            // With b c the result is b c b c, pushed left to right so the copy ends on top.
            array2[length + i] = array[i];
        }
        for (int i = 0; i < array2.Length; i++)
        {
            object value = array2[i];
            stack.Push(value);
        }
    }
}
