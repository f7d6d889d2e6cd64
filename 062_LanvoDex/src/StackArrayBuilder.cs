/*
 * Pops a count n, taken as an int or as a double truncated toward zero. It then pushes a copy of
 * the item n places below the new top, leaving the items above it in place. For [a, b] with n = 1
 * the stack becomes [a, b, a], and n = 0 duplicates the top.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using mshtml;
using LanvoDex.Actions;

internal class StackArrayBuilder : OperationBase, sprᾑ
{
	public override void Serialize(Stack<object> stack)
	{
		object countValue = stack.Pop();
		int count;
		if (countValue is int)
		{
			count = (int)countValue;
		}
		else
		{
			count = (int)(double)countValue;
		}
		// Throws when fewer than n + 1 items remain below the count.
		if (stack.Count < count + 1)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 2));
		}
		object[] items = new object[count + 2];
		for (int index = count; index >= 0; index--)
		{
			items[index] = stack.Pop();
		}
		items[count + 1] = count;
		int storedCount = (int)items[items.Length - 1];
		object[] result = new object[storedCount + 2];
		for (int index = 0; index <= storedCount; index++)
		{
			result[index] = items[index];
		}
		result[storedCount + 1] = items[0];
		for (int index = 0; index < result.Length; index++)
		{
			object item = result[index];
			stack.Push(item);
		}
	}

	void sprᾑ.Serialize(Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}
}
