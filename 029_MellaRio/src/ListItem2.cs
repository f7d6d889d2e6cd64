/// <summary>
/// Holds a code, visible and enabled flags and an arbitrary payload, all set by the constructor.
/// </summary>
internal class ListItem2
{
	internal ushort code;

	internal object payload = null;

	internal bool isVisible = false;

	internal bool isEnabled;

	internal ListItem2(ushort code, bool isVisible, bool isEnabled, object payload)
	{
		this.isVisible = isVisible;
		this.payload = payload;
		this.code = code;
		this.isEnabled = isEnabled;
	}
}
