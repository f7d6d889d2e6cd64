/*
 * Pops two values, converts each with gzi, and pushes whether the deeper one is less than the top
 * one.
 */
using System.Collections.Generic;

/// <summary>
/// Description of lt.
/// </summary>
internal class LessThanInstruction : OperatorBase, IStackOperation
{
	public override void  __n5feceb66ffc86f38d952786c ( Stack <object> A_0 )
	{
		double operand = gzi(A_0.Pop ());
		// Popped second, so this is the left side: with 3 pushed then 5, the instruction pushes 3
		// < 5, true.
		double result = gzi(A_0.Pop ());
		A_0.Push (result < operand);
	}
}
