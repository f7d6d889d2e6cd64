/*
 * Replaces the top stack value with it rounded to a whole double, ties going to the even
 * neighbour: 2.5 becomes 2, and 3.5 becomes 4.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using mshtml;

internal class RoundOperator : OperationBase, sprᾑ
{
	public override void Serialize(Stack<object> stack)
	{
		object a = ConvertToDouble(stack.Pop());
		object item = Math.Round(Convert.ToDouble(a));
		stack.Push(item);
	}

	void sprᾑ.Serialize(Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}
}
