/*
 * Stack opcodes pop their operands from a shared object stack and push one result back, and
 * LoopOperation repeats a call a counted number of times.
 */
using System.Collections.Generic;

internal class ToNumberOperation : OpcodeBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> argStack)
	{
		argStack.Push(hch(argStack.Pop()));
	}
}

internal class NotEqualOperation : OpcodeBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> argStack)
	{
		// Both values are popped, so the result replaces the two operands.
		argStack.Push(!argStack.Pop().Equals(argStack.Pop()));
	}
}

internal class LessOrEqualOperation : OpcodeBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> argStack)
	{
		// The right operand is on top: with 5 on top and 3 beneath, this pushes 3 <= 5, true.
		double second = hch(argStack.Pop());
		double first = hch(argStack.Pop());
		argStack.Push(first <= second);
	}
}

internal class LoopOperation : ImageHandle
{
	public LoopOperation(DocumentContext argCode) : base(argCode)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		// ncv() is called again before each iteration, so the count is read anew every time.
		for (int i = 0; i < ImageInfo.ncv(); i++)
		{
			BlockFactory.apar();
		}
	}
}
