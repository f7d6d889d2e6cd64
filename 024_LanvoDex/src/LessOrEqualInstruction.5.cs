using System.Collections.Generic;

internal class LessOrEqualInstruction : InstructionBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		double right = ToDouble(stack.Pop());
		double left = ToDouble(stack.Pop());
		stack.Push(left <= right);
	}

	public LessOrEqualInstruction()
	{
	}
}
