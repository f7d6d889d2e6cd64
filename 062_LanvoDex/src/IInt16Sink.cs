/// <summary>
/// Accepts 16-bit signed values one at a time through Write.
/// </summary>
internal interface IInt16Sink
{
	void Write(short value);
}
