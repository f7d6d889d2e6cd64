/*
 * Pops the top stack value and pushes its cosine, taken in degrees.
 */
using System;
using System.Collections.Generic;

internal class CosineOperation : OperationBase, IOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		// Dividing by 180/π converts degrees to radians; 60 gives 0.5.
		A_0.Push(Math.Cos(this.hdg(A_0.Pop()) / 57.29577951308232));
	}
}
