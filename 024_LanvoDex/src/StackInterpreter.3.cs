/*
 * Rotates the top count stack entries by shift places, where shift is popped first and count lies
 * beneath it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackInterpreter : StackInstruction, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		int shift = ToInt(stack.Pop());
		int count = ToInt(stack.Pop());
		// A negative count, or too few entries, throws; a count of zero leaves the stack without
		// its two operands.
		if (count < 0 || stack.Count < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
		if (count == 0)
		{
			return;
		}
		// The remainder keeps its sign: shift 7 with count 3 gives 1, and -4 gives -1.
		shift %= count;
		object[] items = new object[count];
		// items[count-1] holds the former top, so a b c with shift 1 is pushed back as c a b.
		for (int index = count - 1; index >= 0; index--)
		{
			items[index] = stack.Pop();
		}
		if (shift >= 0)
		{
			for (; shift > 0; shift--)
			{
				object last = items[count - 1];
				for (int position = count - 1; position >= 1; position--)
				{
					items[position] = items[position - 1];
				}
				items[0] = last;
			}
		}
		else
		{
			for (int steps = Math.Abs(shift); steps > 0; steps--)
			{
				object first = items[0];
				for (int position = 0; position < count - 1; position++)
				{
					items[position] = items[position + 1];
				}
				items[count - 1] = first;
			}
		}
		foreach (object item in items)
		{
			stack.Push(item);
		}
	}

	private static int ToInt(object value)
	{
		if (value is int)
		{
			return (int)value;
		}
		return (int)(double)value;
	}
}
