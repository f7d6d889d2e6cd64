/*
 * Pops the top stack value, converts it to double with ekc, and pushes its ceiling back.
 */
using System;
using System.Collections.Generic;
namespace LanvoDex.Utilities.PdfStringFormater
{
	internal class CeilingOperation : OperationBase, IStackOperation
	{
		public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
		{
			stack.Push(Math.Ceiling(ekc(stack.Pop())));
		}
	}
}
