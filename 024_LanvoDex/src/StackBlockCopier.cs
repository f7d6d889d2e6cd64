/*
 * Duplicates the top block of stack items: it pops a count, then that many items, and pushes them
 * back twice in their original order.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class StackBlockCopier : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object top = stack.Pop();
		// The count may be an int or a double, and a double is truncated toward zero.
		int count = top is int ? (int)top : (int)(double)top;
		if (stack.Count < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 4));
		}
		object[] items = new object[count + 1];
		for (int index = count - 1; index >= 0; index--)
		{
			items[index] = stack.Pop();
		}
		items[count] = count;
		count = (int)items[count];
		object[] copies = new object[count * 2];
		// For example, stack a b c 2 leaves a b c b c.
		for (int index = 0; index < count; index++)
		{
			copies[index] = items[index];
			copies[count + index] = items[index];
		}
		foreach (object value in copies)
		{
			stack.Push(value);
		}
	}

	public StackBlockCopier()
	{
	}
}
