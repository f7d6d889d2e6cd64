/*
 * Pops a count n, then pushes a copy of the element n places below the new top, leaving the rest
 * of the stack in place. For example, with a b c on the stack (c on top) and then 2, the stack
 * becomes a b c a.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
internal class RollOperator : OperatorBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        int seed = 14;
        object top = stack.Pop();
        int count;
        if (top is int)
        {
            count = (int)top;
        }
        else
        {
            // Any other type throws InvalidCastException here, and a double is truncated, so 2.9
            // gives 2.
            count = (int)(double)top;
        }
        // Needs at least n + 1 elements left after popping the count, or it throws
        // ArgumentException.
        if (stack.Count < count + 1)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("쪥離정ǩ艷", seed));
        }
        object[] items = new object[(count + 2)];
        int index;
        // Filling from the back leaves the deepest popped element at index 0.
        for (index = count; index >= 0; index--)
        {
            items[index] = stack.Pop();
        }
        items[count + 1] = count;
        int last = items.Length - 1;
        int depth = (int)items[last];
        object[] result = new object[(depth + 2)];
        for (index = 0; index <= depth; index++)
        {
            result[index] = items[index];
        }
        // The deepest element is appended after the restored elements, so it is pushed last and
        // ends up on top.
        result[(depth + 1)] = items[0];
        foreach (object item in result)
        {
            stack.Push(item);
        }
    }
}
