internal partial class ServerResponseReader
{
	/// <summary>
	/// Holds where ParseLine stopped, so a line split across reads can resume.
	/// </summary>
	private enum ResponseState
	{
		Start,
		Tag,
		Code,
		Text,
		Quoted,
		Literal,
		Atom,
		Space,
		Newline,
		Finished,
		Failed,
		Connected
	}
}
