/// <summary>
/// Pops a count n, taken from an int or from a double truncated toward zero, and throws if fewer
/// than n+1 items remain. It then copies the item n places below the top onto the top. For example,
/// with a b c on the stack and n = 2, the result is a b c a.
/// </summary>
internal class RollOperator : ActionOperandBase, IStackConsumer
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		object top = stack.Pop();
		int count;
		if (top is int)
		{
			count = (int)top;
		}
		else
		{
			count = (int)(double)top;
		}
		if (stack.Count < count + 1)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
		}
		object[] items = new object[count + 2];
		for (int i = count; i >= 0; i--)
		{
			items[i] = stack.Pop();
		}
		items[count + 1] = items[0];
		for (int i = 0; i < items.Length; i++)
		{
			stack.Push(items[i]);
		}
	}
}
