/*
 * Replaces the stack's top value with its sine, taking degrees.
 */
using System;
using System.Collections.Generic;

internal class SineOperator : sprᯢ, bg
{
public override void ᜀ(Stack<Object> stack)
		{
			// Dividing by 180/π turns degrees into the radians Math.Sin expects.
			stack.Push(Math.Sin(ᜀ(stack.Pop()) / 57.29577951308232));
		}
}
