/*
 * Copies a stack item to the top. The popped count n may be an int or a double truncated toward
 * zero, and it picks the item n places below the top; at least n+1 items must remain or an
 * ArgumentException is thrown.
 */
using System;
using System.Collections.Generic;

internal class ArrayOperator : Operation2, IStackOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object operand = stack.Pop();
		int count;
		if (operand is int)
		{
			count = (int)operand;
		}
		else
		{
			count = (int)(double)operand;
		}
		if (stack.Count < count + 1)
		{
			throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", 9));
		}
		object[] items = new object[count + 2];
		for (int i = count; i >= 0; i--)
		{
			items[i] = stack.Pop();
		}
		items[count + 1] = count;
		int last = items.Length - 1;
		int length = (int)items[last];
		object[] result = new object[length + 2];
		for (int i = 0; i <= length; i++)
		{
			result[i] = items[i];
		}
		// With n=2 on a, b, c (c on top), items holds a, b, c, 2, and the stack ends as a, b, c,
		// a.
		result[length + 1] = items[0];
		for (int i = 0; i < result.Length; i++)
		{
			stack.Push(result[i]);
		}
	}
}
