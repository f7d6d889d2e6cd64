/*
 * Pops a count n and copies the value n places below the new top onto the stack, leaving
 * everything beneath it in place.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackArrayPacker : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object top = stack.Pop();
		int count;
		if (top is int)
		{
			count = (int)top;
		}
		else
		{
			// A double count is truncated toward zero, so 2.9 gives 2.
			count = (int)(double)top;
		}
		// After the count is popped, at least n+1 values must remain, or this throws.
		if (stack.Count < count + 1)
		{
			throw new ArgumentException(PdfNamedAction.b("鎃ぜᜍꖏ胑诓", 16));
		}
		object[] items = new object[count + 2];
		for (int i = count; i >= 0; i--)
		{
			items[i] = stack.Pop();
		}
		items[count + 1] = count;
		int last = (int)items[items.Length - 1];
		object[] result = new object[last + 2];
		for (int i = 0; i <= last; i++)
		{
			result[i] = items[i];
		}
		// With n = 2 and a b c on the stack (c on top), a b c a is pushed back.
		result[last + 1] = items[0];
		foreach (object item in result)
		{
			stack.Push(item);
		}
	}
}
