/*
 * Rolls the top count stack entries by shift places, as the PostScript roll operator does. shift
 * is taken from the top of the stack and count from just beneath it.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Exceptions;
using LanvoDex.Exporting;

internal class StackRollOperator : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<Object> stack)
	{
		int shift;
		int count;
		int index;
		object[] items;

		//pop shift and count
		object popshift = stack.Pop();
		object popcount = stack.Pop();

		// Operands may arrive boxed as int or double. Any other boxed type fails the cast.
		if (popshift is System.Int32)
		{
			shift = (int)popshift;
		}
		else
		{
			shift = (int)(double)popshift;
		}

		if (popcount is System.Int32)
		{
			count = (int)popcount;
		}
		else
		{
			count = (int)(double)popcount;
		}

		// Throws when fewer than count entries remain below the two operands.
		if (stack.Count < count)
		{
			throw new System.ArgumentException(ExceptionMessages.ForCountNotNagtive);
		}

		//take the items to roll, bottom first
		items = new object[count];
		// After this loop, items[count - 1] holds the entry that was on top.
		for (index = count - 1; index >= 0; index--)
		{
			items[index] = stack.Pop();
		}

		if (shift < 0)
		{
			//roll towards the bottom
			for (int remaining = System.Math.Abs(shift); remaining > 0; remaining--)
			{
				object first = items[0];
				for (index = 0; index < count - 1; index++)
				{
					items[index] = items[index + 1];
				}
				items[count - 1] = first;
			}
		}
		else
		{
			//roll towards the top
			while (shift > 0)
			{
				// Each pass moves the top item to the bottom, so shift 1 on a b c gives c a b,
				// with b left on top.
				object last = items[count - 1];
				for (index = count - 1; index >= 1; index--)
				{
					items[index] = items[index - 1];
				}
				items[0] = last;
				shift--;
			}
		}

		// Pushing from index 0 restores the order, so the last array item ends up on top.
		for (index = 0; index < items.Length; index++)
		{
			stack.Push(items[index]);
		}
	}

}
