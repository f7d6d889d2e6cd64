/*
 * Pops a count, then duplicates that many topmost items in their original order, so a b c with
 * count 2 becomes a b c b c.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Annotations;

internal class CopyOperation : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		object value = stack.Pop();
		// A count that is neither int nor double fails this cast.
		int count = value is int ? (int)value : (int)(double)value;
		if (stack.Count < count)
		{
			throw new ArgumentException(Pdf3DRendermode.b("臸전蝃랽唌계", 10));
		}

		object[] array = new object[count + 1];
		for (int i = count - 1; i >= 0; i--)
		{
			array[i] = stack.Pop();
		}
		array[count] = count;

		object[] result = new object[count * 2];
		for (int i = 0; i < count; i++)
		{
			result[i] = array[i];
			result[count + i] = array[i];
		}

		foreach (object item in result)
		{
			stack.Push(item);
		}
	}
}
