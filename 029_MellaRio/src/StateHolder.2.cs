internal class StateHolder
{
	internal object Payload;

	internal bool IsDirty;
}
