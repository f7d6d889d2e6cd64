using System.Collections.Generic;

/// <summary>
/// Represents a reference to a named action.
/// </summary>
internal partial class NamedActionReference : StackSerializable, IStackSerializable
{
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the NamedActionReference.
	/// </summary>
	public NamedActionReference(NamedAction action)
	{
		_action = action;
	}
	#endregion

	#region Overrides
	public override void Serialize(Stack<object> stack)
	{
		stack.Push(_action);
	}
	#endregion
}
