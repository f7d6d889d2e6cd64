/*
 * Pops a count n, then pushes the n operands below it a second time, keeping their order. For a b
 * c 2 the stack becomes a b c b c.
 */
using System;
using System.Collections.Generic;

internal class StackRangeOperator : StackOperation, IStackConsumer
{
    /// <exception cref="ArgumentException">
    /// 堆栈中执行了操作符之后种留下的操作数不合法
    /// </exception>
    public override void Execute(Stack<object> stack)
    {
        int m = 18;

        object value = stack.Pop();

        int count = 0;

        // A count that is neither int nor double throws InvalidCastException; a double count is
        // truncated toward zero.
        if (value is int)
            count = (int)value;
        else
            count = (int)(double)value;

        // A count of zero leaves the rest of the stack unchanged. A negative count passes this
        // test and then fails when the array is allocated.
        if (stack.Count < count)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", m));

        object[] dataArray = new object[count];

        for (int i = count - 1; i >= 0; i--)
        {
            dataArray[i] = stack.Pop();
        }

        object[] duplicated = new object[count * 2];

        for (int i = 0; i < count; i++)
        {
            duplicated[i] = dataArray[i];

            duplicated[count + i] = dataArray[i];
        }

        object[] elements = duplicated;

        foreach (var item in elements)
        {
            stack.Push(item);
        }
    }
}
