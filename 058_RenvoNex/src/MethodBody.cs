/// <summary>
/// The plain-text token (BufferState.Output, read by PacketPump.ProcessBody): the text runs of a TextNodeReader and what
/// they are (Context: text, encoding change, end of file), reported to the reader as the SyncState of the same number.
/// From its callers; no copy holds it.
/// </summary>
internal class MethodBody : TextNodeReader
{
	internal SyncState GetState()
	{
		return (SyncState)Context;
	}
}
