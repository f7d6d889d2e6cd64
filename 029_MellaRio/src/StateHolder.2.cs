internal partial class StateHolder
{
	internal object Payload;

	/// <summary>
	/// Starts false, as every bool field does.
	/// </summary>
	internal bool IsDirty;
}
