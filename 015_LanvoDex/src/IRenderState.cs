/// <summary>
/// Applies a render state with an enabled flag, and resets it.
/// </summary>
internal interface IRenderState
{
	void Apply(bool enabled);

	void Reset();
}
