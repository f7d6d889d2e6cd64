/*
 * Pops the divisor, then the dividend, and pushes the floating remainder, which takes the
 * dividend's sign.
 */
using System.Collections.Generic;

internal class ModuloOperator : OperatorBase, IStackOperation
{
	public override void Execute(Stack<object> obj)
	{
		double divisor = asFloat(obj.Pop());
		double dividend = asFloat(obj.Pop());
		obj.Push(dividend % divisor);
	}
}
