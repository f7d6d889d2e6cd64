/*
 * Pops a count (an int, or a double truncated) and throws if fewer items remain. It then lifts
 * that many items off the stack and pushes them back twice in a row.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ArrayBuildOperator : PostScriptOperator, IPostScriptOperator
{
	public override void Execute(Stack<object> stack)
	{
		object top = stack.Pop();
		int count;
		if (top is int)
		{
			count = (int)top;
		}
		else
		{
			count = (int)(double)top;
		}
		if (stack.Count < count)
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 3));
		}
		object[] items = new object[count + 1];
		// Filling from the end keeps their order: with a b c and count 2, the stack ends a b c b
		// c.
		for (int i = count - 1; i >= 0; i--)
		{
			items[i] = stack.Pop();
		}
		items[count] = count;
		int length = (int)items[count];
		object[] copies = new object[length * 2];
		for (int i = 0; i < length; i++)
		{
			copies[i] = items[i];
			copies[length + i] = items[i];
		}
		for (int i = 0; i < copies.Length; i++)
		{
			stack.Push(copies[i]);
		}
	}
}
