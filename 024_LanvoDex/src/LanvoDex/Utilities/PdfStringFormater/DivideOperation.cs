/*
 * Pops two values, converts each with ekc, and pushes their quotient as a double.
 */
using System.Collections.Generic;
namespace LanvoDex.Utilities.PdfStringFormater
{
	internal class DivideOperation : OperationBase, IStackOperation
	{
		public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
		{
			// The top value is the divisor, so pushing 6 then 3 leaves 2.
			double divisor = ekc(stack.Pop());
			double dividend = ekc(stack.Pop());
			stack.Push(dividend / divisor);
		}
	}
}
