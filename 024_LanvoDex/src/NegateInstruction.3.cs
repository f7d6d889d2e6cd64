using System.Collections.Generic;

/// <summary>
/// Description of neg.
/// </summary>
internal class NegateInstruction : OperatorBase, IStackOperation
{
	public override void  __n5feceb66ffc86f38d952786c ( Stack <object> A_0 )
	{
		// Replaces the top entry with its negation, so stack depth stays unchanged.
		A_0.Push(- gzi(A_0.Pop()));
	}
}
