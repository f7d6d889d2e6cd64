using System.Collections.Generic;

internal class NegateOperator : ArgumentConverterBase, IStackVisitor
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(-ConvertNumeric(stack.Pop()));
	}
}
