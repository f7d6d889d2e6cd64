/*
 * Pops one value and pushes its bitwise complement if it is an int, or its logical negation
 * otherwise; 5 becomes -6.
 */
using System.Collections.Generic;

internal class NotOperator : OperatorBase, IStackOperation
{
	public override void Execute(Stack<object> A_0)
	{
		object obj = A_0.Pop();
		if (obj.GetType() == typeof(int))
		{
			int obj2 = (int)this.hvg(obj);
			A_0.Push(~obj2);
			return;
		}
		// Any value that is neither an int nor a bool fails this cast with InvalidCastException.
		bool flag = (bool)obj;
		A_0.Push(!flag);
	}
}
