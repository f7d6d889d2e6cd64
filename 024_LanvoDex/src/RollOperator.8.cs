/*
 * Pops a shift and a count, each an int or a double truncated to int. It then removes count
 * operands, rotates them by shift places and pushes them back in order.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class RollOperator : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		int num = 4;
		object shiftValue = stack.Pop();
		object countValue = stack.Pop();
		int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
		int count = countValue is int ? (int)countValue : (int)(double)countValue;
		if (stack.Count < count)
		{
			throw new ArgumentException(PdfNamedAction.b("Stack size is less than function size", num));
		}

		object[] operands = new object[count];
		for (int index = count - 1; index >= 0; index--)
		{
			operands[index] = stack.Pop();
		}

		// A positive shift moves each operand one slot toward the top per pass, wrapping the top
		// one to the bottom: a b c with c on top and shift 1 becomes c a b. A negative shift
		// rotates the other way.
		if (shift >= 0)
		{
			while (shift > 0)
			{
				object last = operands[count - 1];
				for (int index = count - 1; index >= 1; index--)
				{
					operands[index] = operands[index - 1];
				}
				operands[0] = last;
				shift--;
			}
		}
		else
		{
			int steps = Math.Abs(shift);
			while (steps > 0)
			{
				object first = operands[0];
				for (int index = 0; index < count - 1; index++)
				{
					operands[index] = operands[index + 1];
				}
				operands[count - 1] = first;
				steps--;
			}
		}

		foreach (object operand in operands)
		{
			stack.Push(operand);
		}
	}
}
