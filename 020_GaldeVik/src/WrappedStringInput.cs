/// <summary>
/// Forwards the text to Mod10Checksum unchanged and adds no members.
/// </summary>
internal class WrappedStringInput : Mod10Checksum
{
	public WrappedStringInput(string text) : base(text)
	{
	}
}
