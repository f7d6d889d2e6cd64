/// <summary>
/// Pops a shift, then a count, each given as an int or a truncated double, and requires 0 &lt;=
/// count &lt;= the remaining depth; otherwise it throws after those two pops. It then takes the top
/// count items in their stack order, rotates them by shift modulo count and pushes them back. With
/// a, b, c (c on top) and shift 1 the stack becomes c, a, b; with shift -1 it becomes b, c, a.
/// </summary>
internal class StackRestorer : OperationBase, IEqualityOperation
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		int keyIndex = 17;
		object shiftValue = stack.Pop();
		object countValue = stack.Pop();
		int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
		int count = countValue is int ? (int)countValue : (int)(double)countValue;
		if (count < 0 || stack.Count < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
		}
		object[] items = new object[count];
		for (int index = count - 1; index >= 0; index--)
		{
			items[index] = stack.Pop();
		}
		if (count > 0)
		{
			shift %= count;
			if (shift >= 0)
			{
				while (shift > 0)
				{
					object last = items[count - 1];
					for (int index = count - 1; index >= 1; index--)
					{
						items[index] = items[index - 1];
					}
					items[0] = last;
					shift--;
				}
			}
			else
			{
				int steps = System.Math.Abs(shift);
				while (steps > 0)
				{
					object first = items[0];
					for (int index = 0; index < count - 1; index++)
					{
						items[index] = items[index + 1];
					}
					items[count - 1] = first;
					steps--;
				}
			}
		}
		for (int index = 0; index < items.Length; index++)
		{
			stack.Push(items[index]);
		}
	}
}
