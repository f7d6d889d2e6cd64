/// <summary>
/// Carries one ComparableElement, exposed as State, with an event.
/// </summary>
internal class StateEventArgs : global::System.EventArgs
{
	public ComparableElement State;

	public StateEventArgs(ComparableElement state)
	{
		this.State = state;
	}
}
