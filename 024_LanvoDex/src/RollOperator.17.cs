/*
 * Rotates the top count stack items by shift places, taking shift (the top value) and then count
 * from the stack. Positive shifts move items toward the top, wrapping the topmost to the bottom of
 * the group; negative shifts go the other way.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : OperatorBase, IOperator
{
		public override void execute(Stack<object> context)
		{
			object shiftValue = context.Pop();
			object countValue = context.Pop();
			// Each operand may be a boxed int or double; a double is truncated toward zero, so 2.7
			// gives 2.
			int shift = (shiftValue is int) ? (int)shiftValue : (int)(double)shiftValue;
			int count = (countValue is int) ? (int)countValue : (int)(double)countValue;
			if (count < 0)
			{
				throw new ArgumentException("Invalid operand count");
			}
			if (context.Count < count)
			{
				throw new ArgumentException("Not enough operands");
			}
			if (count == 0)
			{
				return;
			}
			// The C# remainder keeps the sign of shift, so shift -5 with count 3 becomes -2.
			shift %= count;
			object[] items = new object[count];
			for (int i = count - 1; i >= 0; i--)
			{
				items[i] = context.Pop();
			}
			// With a, b, c pushed and shift 1, items [a,b,c] become [c,a,b], leaving b on top.
			if (shift >= 0)
			{
				for (; shift > 0; shift--)
				{
					object last = items[count - 1];
					for (int i = count - 1; i >= 1; i--)
					{
						items[i] = items[i - 1];
					}
					items[0] = last;
				}
			}
			else
			{
				for (int steps = Math.Abs(shift); steps > 0; steps--)
				{
					object first = items[0];
					for (int i = 0; i < count - 1; i++)
					{
						items[i] = items[i + 1];
					}
					items[count - 1] = first;
				}
			}
			foreach (object item in items)
			{
				context.Push(item);
			}
		}
}
