/*
 * Pops a count n (int, or double truncated) and pushes a copy of the item n places below the top,
 * where 0 is the top. The items in between keep their order.
 */
using System;
using System.Collections.Generic;

internal class StackArrayDecoder : Operation, IStackOperation
{

	public override void Execute(Stack<object> stack)
	{
		int i;
		object value = stack.Pop();
		if (value is int)
		{
			i = (int)value;
		}
		else
		{
			i = (int)((double)value);
		}
		// At least n + 1 items must remain after the count is popped, or the stack is left short
		// and an exception is thrown.
		if (stack.Count < i + 1)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("钼錮鍮鑲鉶鉸録錺", 8));
		}
		object[] items = new object[i + 2];
		for (int j = i; j >= 0; j--)
		{
			items[j] = stack.Pop();
		}
		items[i + 1] = i;
		int depth = (int)items[items.Length - 1];
		object[] result = new object[depth + 2];
		for (int k = 0; k <= depth; k++)
		{
			result[k] = items[k];
		}
		// For a stack [a, b, c] with count 2, the popped items fill items as a, b, c, and the
		// pushes rebuild a, b, c, a.
		result[depth + 1] = items[0];
		object[] values = result;
		int index = 0;
		while (index < values.Length)
		{
			object item = values[index];
			stack.Push(item);
			index++;
		}
	}

	void IStackOperation.Execute(Stack<object> stack)
	{
		((Operation)this).Execute(stack);
	}
}
