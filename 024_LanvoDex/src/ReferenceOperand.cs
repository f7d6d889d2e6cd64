/*
 * Execute pushes the wrapped NameOperand object itself onto the stack, not the name value that
 * NameOperand pushes.
 */
using System.Collections.Generic;
internal partial class ReferenceOperand : Operand, IOperand
{
	public ReferenceOperand(NameOperand A_0)
	{
		operand = A_0;
	}

	public override void Execute(Stack<object> A_0)
	{
		A_0.Push(operand);
	}
}
