using System.Collections.Generic;

#pragma warning disable

/// <summary>
/// This operator returns true 
/// if at least one of the operands is true, 
/// otherwise it returns false.
/// The operands can be either integers or booleans
/// </summary>
internal class OrOperator : StackOperationBase, IUndoStack
{

	#region IUndoStack Members

	public override void Execute(Stack<object> opcodeStack)
    {
		object obj1 = opcodeStack.Pop();
		object obj2 = opcodeStack.Pop();

		if (obj2.GetType() == typeof(int))
		{
			int n1 = (int)ToDouble(obj2);
			int n2 = (int)ToDouble(obj1);
			opcodeStack.Push(n1 | n2);
		}
		else
		{
			bool b1 = (bool)obj2;
			bool b2 = (bool)obj1;

			opcodeStack.Push(b1 || b2);
		}
	}

	#endregion
}
