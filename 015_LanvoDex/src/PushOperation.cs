/*
 * Pushes the operand supplied at construction onto a stack. The explicit interface Execute
 * forwards to the class's own Execute override.
 */
using System.Collections.Generic;

internal class PushOperation : StackOperation, IStackOperation
{
	private readonly PdfOperand operand;

	public PushOperation(PdfOperand operand)
	{
		this.operand = operand;
	}

	public override void Execute(Stack<object> stack)
	{
		stack.Push(operand);
	}

	void IStackOperation.Execute(Stack<object> stack)
	{
		((StackOperation)this).Execute(stack);
	}
}
