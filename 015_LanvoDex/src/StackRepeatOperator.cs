/*
 * Pops a count n and pushes a copy of the item n positions below the top, leaving the other items
 * in place. The count may be an int, or a double that is truncated.
 */
using System;
using System.Collections.Generic;

internal class StackRepeatOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        object top = stack.Pop();
        int count;
        if (top is int)
            count = (int)top;
        else
            count = (int)(double)top;

        // For example, with a b c under n = 2, three items are popped and a b c a pushed back;
        // fewer than n + 1 items throws.
        if (stack.Count < count + 1)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));

        object[] operands = new object[count + 2];
        for (int i = count; i >= 0; i--)
            operands[i] = stack.Pop();

        operands[count + 1] = count;
        int last = (int)operands[operands.Length - 1];

        object[] result = new object[last + 2];
        for (int i = 0; i <= last; i++)
            result[i] = operands[i];
        result[last + 1] = operands[0];

        foreach (object item in result)
            stack.Push(item);
    }
}
