/*
 * Modulus operator: pops the divisor, then the dividend, and pushes the remainder; pushing 7 then
 * 3 leaves 1.
 */
using System.Collections;
using System.Collections.Generic;

#region Operator Calculation Implementation

/// <summary>
/// Modulus operator
/// </summary>
internal class ModulusOperator : sprᯡ, bh
{
	public override void ᜀ(Stack<object> stack)
	{
		double b = ᜀ(stack.Pop());
		double a = ᜀ(stack.Pop());

		stack.Push(a % b);
	}
}

#endregion
