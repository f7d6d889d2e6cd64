using System.Collections.Generic;

internal class ToNumberInstruction : InstructionBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(ToDouble(stack.Pop()));
	}

	public ToNumberInstruction()
	{
	}
}
