/*
 * Pops a procedure and then the boolean beneath it, and runs the procedure on the same stack only
 * when that boolean is true; false just consumes both.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using mshtml;

internal class IfOperator : OperationBase, sprᾑ
{
	public override void Serialize(Stack<object> stack)
	{
		object procedure = stack.Pop();
		object conditionValue = stack.Pop();
		bool condition = (bool)conditionValue;
		if (condition)
		{
			((sprἝ)procedure).Serialize(stack);
		}
	}

	void sprᾑ.Serialize(Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}
}
