/*
 * Pops one operand, passes it through the inherited ᜀ, and pushes its Math.Log10.
 */
using System;
using System.Collections.Generic;

internal class Log10Operation : sprᶆ, sprḒ
{
	public override void Evaluate(Stack<object> A_0)
	{
		A_0.Push(Math.Log10(ᜀ(A_0.Pop())));
	}

	void sprḒ.Evaluate(Stack<object> A_0)
	{
		((sprᶆ)this).Evaluate(A_0);
	}
}
