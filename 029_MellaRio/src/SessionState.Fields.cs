internal partial class SessionState
{
	private ColorKind color;

	/// <summary>
	/// Because this field is untyped, readers must cast it back to its real type.
	/// </summary>
	private object owner;
}
