/*
 * Three stack operators each pop their operands from a shared object stack and push one result: a
 * square root, an arc tangent in degrees, or a negation.
 */
using System;
using System.Collections.Generic;

internal class SqrtOperator : OperatorBase, IStackConsumer
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double value = hva(stack.Pop());
		stack.Push(Math.Sqrt(value));
	}
}
internal class AtanDegreesOperator : OperatorBase, IStackConsumer
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double x = hva(stack.Pop());
		double y = hva(stack.Pop());
		// The first pop is the divisor x and the second is y. The constant is 180/π, so y=1 and
		// x=1 gives 45 degrees.
		stack.Push(Math.Atan(y / x) * 57.29577951308232);
	}
}
internal class NotOperator : OperatorBase, IStackConsumer
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object obj = stack.Pop();
		// An int is complemented bitwise, so 5 becomes -6. Any other value is cast to bool and
		// negated.
		if (obj.GetType() == typeof(int))
		{
			int num = (int)hva(obj);
			stack.Push(~num);
		}
		else
		{
			bool flag = (bool)obj;
			stack.Push(!flag);
		}
	}
}
