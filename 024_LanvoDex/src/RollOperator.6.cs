/// <summary>
/// Pops a count, then that many entries, and pushes them back twice in their original order: bottom
/// to top, [a, b, c, 2] becomes [a, b, c, b, c].
/// </summary>
internal class RollOperator : OperationBase, IOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		int actionCodeInt = 10;
		object top = A_0.Pop();
		// A double count is truncated toward zero; any other type throws InvalidCastException.
		int count = top is int ? (int)top : (int)(double)top;
		if (A_0.Count < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}

		object[] array = new object[count + 1];
		// Filling the array from its end keeps the entries in their original bottom-to-top order.
		for (int index = count - 1; index >= 0; index--)
		{
			array[index] = A_0.Pop();
		}

		array[count] = count;
		int length = (int)array[count];
		object[] @params = new object[length * 2];
		for (int index = 0; index < length; index++)
		{
			@params[index] = array[index];
			@params[length + index] = array[index];
		}

		foreach (object item in @params)
		{
			A_0.Push(item);
		}
	}
}
