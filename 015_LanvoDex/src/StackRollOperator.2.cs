/// <summary>
/// Pops a shift and then a count, each an int or a boxed double truncated to int. It throws if
/// count is negative or exceeds the remaining items. It then rotates the top count items by shift
/// modulo count, where positive moves toward the top: a b c with count 3, shift 1 becomes c a b. A
/// count of 0 pops nothing further and leaves the stack unchanged.
/// </summary>
internal class StackRollOperator : OperandConverter, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		object shiftValue = stack.Pop();

		object countValue = stack.Pop();

		int shifts = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;

		int count = countValue is int ? (int)countValue : (int)(double)countValue;

		if (count < 0 || stack.Count < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}

		shifts = count > 0 ? shifts % count : 0;

		object[] output = new object[count];

		for (int nn = count - 1; nn >= 0; nn--)
		{
			output[nn] = stack.Pop();
		}

		if (shifts >= 0)
		{
			while (shifts > 0)
			{
				object temp = output[count - 1];

				for (int nn = count - 1; nn >= 1; nn--)
				{
					output[nn] = output[nn - 1];
				}

				output[0] = temp;

				shifts--;
			}
		}
		else
		{
			int steps = System.Math.Abs(shifts);

			while (steps > 0)
			{
				object temp = output[0];

				for (int nn = 0; nn < count - 1; nn++)
				{
					output[nn] = output[nn + 1];
				}

				output[count - 1] = temp;

				steps--;
			}
		}

		for (int s = 0; s < output.Length; s++)
		{
			stack.Push(output[s]);
		}
	}
}
