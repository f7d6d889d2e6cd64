using System;
using System.Collections.Generic;

/// <summary>
/// Provides an encapsulation for a named action.
/// </summary>
internal partial class NamedAction : StackSerializable, IStackSerializable
{
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the NamedAction.
	/// </summary>
	public NamedAction(string actionName) : base()
	{
		if (actionName == null) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("顿钖姘氆学让匕Ṑ", 7));
		if (actionName == String.Empty) throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("顿钖姘氆学让匕Ṑ", 7));

		_name = NameSerializer.GetName(actionName);
	}
	#endregion

	#region Overrides
	public override void Serialize(Stack<object> stack)
	{
		NameSerializer.Serialize(_name, stack);
	}
	#endregion
}
