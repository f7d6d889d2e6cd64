/*
 * Implements roll: it pops a shift, then a count, and rotates the top count operands. Example:
 * stack a b c with count 3 and shift 1 becomes c a b, with b on top.
 */
using System;
using System.Collections.Generic; 

/// <summary>
/// Represents roll operator.
/// </summary>
internal class PostScriptCalculator : FunctionBase, IFunctionOperator
{
	/// <summary>
	/// Execute the current operator.
	/// </summary>
	/// <param name="stack">Operand stack.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
		object shiftValue = stack.Pop();
		object countValue = stack.Pop();
		// An operand that is not an int is treated as a double and truncated; any other type
		// throws InvalidCastException.
		int shift = shiftValue is int ? (int)shiftValue : (int)((double)shiftValue);
		int count = countValue is int ? (int)countValue : (int)((double)countValue);

		// The check runs before the items are popped, so only the two operands are consumed.
		if (count < 0 || stack.Count < count)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}

		// C# remainder keeps the sign of the dividend: shift -4 with count 3 becomes -1.
		shift = count > 0 ? shift % count : 0;

		object[] items = new object[count];
		// The array is filled from the end, so items[0] holds the deepest operand.
		for (int index = count - 1; index >= 0; --index)
		{
			items[index] = stack.Pop();
		}

		if (shift >= 0)
		{
			for (; shift > 0; shift--)
			{
				object last = items[count - 1];
				for (int index = count - 1; index >= 1; index--)
				{
					items[index] = items[index - 1];
				}
				items[0] = last;
			}
		}
		else
		{
			for (int steps = Math.Abs(shift); steps > 0; steps--)
			{
				object first = items[0];
				for (int index = 0; index < count - 1; index++)
				{
					items[index] = items[index + 1];
				}
				items[count - 1] = first;
			}
		}

		for (int index = 0; index < items.Length; index++)
		{
			stack.Push(items[index]);
		}
    }
}
