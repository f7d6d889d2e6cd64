/*
 * Pops a count n, then pushes a copy of the value that was n places beneath it, counting from
 * zero, leaving the other values in their original order.
 */
#pragma warning disable
using System;
using System.Collections.Generic;

internal class StackSegmentReverser : OperationBase, IOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		object top = A_0.Pop();
		int count;
		// A double count is truncated toward zero, so 2.9 gives 2.
		if (top is int)
			count = (int)top;
		else
			count = (int)(double)top;
		if (A_0.Count < count + 1)
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		object[] items = new object[count + 2];
		// Popping from index count down to zero stores the deepest value in items[0].
		for (int index = count; index >= 0; index--)
			items[index] = A_0.Pop();
		items[count + 1] = count;
		int last = items.Length - 1;
		int length = (int)items[last];
		object[] result = new object[length + 2];
		for (int index = 0; index <= length; index++)
			result[index] = items[index];
		// For example, a,b,c with count 2 becomes a,b,c,a.
		result[length + 1] = items[0];
		foreach (object item in result)
			A_0.Push(item);
	}
}
