/*
 * Duplicates the top items of the stack: it pops a count, pops that many items, then pushes them
 * twice in order, so a b c 2 becomes a b c b c.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ArrayBuildOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		object top = stack.Pop();
		int count;
		if (top is int)
		{
			count = (int)top;
		}
		else
		{
			// A count that is not an int must be a boxed double, and it is truncated toward zero.
			count = (int)(double)top;
		}
		if (stack.Count < count)
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 7));
		}
		object[] items = new object[count + 1];
		for (int index = count - 1; index >= 0; index--)
		{
			items[index] = stack.Pop();
		}
		items[count] = count;
		int length = (int)items[count];
		object[] copies = new object[length * 2];
		for (int index = 0; index < length; index++)
		{
			copies[index] = items[index];
			copies[length + index] = items[index];
		}
		for (int i = 0; i < copies.Length; i++)
		{
			stack.Push(copies[i]);
		}
	}
}
