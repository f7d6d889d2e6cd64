/*
 * Rolls the top count stack items by shift positions, as the PostScript roll operator does: both
 * operands are popped, the items are copied into an array bottom-first, rotated, and pushed back
 * in order.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class StackInterpreter : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		object shiftValue = stack.Pop();
		object countValue = stack.Pop();
		// Operands may be int or double; doubles are truncated toward zero, and any other type
		// fails the cast.
		int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
		int count = countValue is int ? (int)countValue : (int)(double)countValue;
		if (count < 0 || stack.Count < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 17));
		}
		// Modulo drops full turns and keeps the dividend's sign, so count 3, shift -4 becomes -1;
		// count 0 forces shift 0 to avoid dividing by zero.
		shift = count > 0 ? shift % count : 0;
		object[] items = new object[count];
		for (int i = count - 1; i >= 0; i--)
		{
			items[i] = stack.Pop();
		}
		if (shift >= 0)
		{
			// Each pass moves the top item to the bottom: a b c (c on top) with shift 1 becomes c
			// a b.
			while (shift > 0)
			{
				object last = items[count - 1];
				for (int i = count - 1; i >= 1; i--)
				{
					items[i] = items[i - 1];
				}
				items[0] = last;
				shift--;
			}
		}
		else
		{
			int steps = Math.Abs(shift);
			while (steps > 0)
			{
				object first = items[0];
				for (int i = 0; i < count - 1; i++)
				{
					items[i] = items[i + 1];
				}
				items[count - 1] = first;
				steps--;
			}
		}
		for (int i = 0; i < items.Length; i++)
		{
			stack.Push(items[i]);
		}
	}

	public StackInterpreter()
	{
	}
}
