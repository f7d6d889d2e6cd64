// Written from its callers (Pop3Client, ClientSettings, SaslClientSession, ResponseReader, Pop3UidlReader, CapabilityCommand):
// the error a POP3 session raises for a negative or unreadable server reply.
using System;

[Serializable]
internal class Pop3Exception : Exception
{
	public Pop3Exception() : base("Protocol error such as unrecognized command or command syntax error.")
	{
	}

	public Pop3Exception(string message) : base(message)
	{
	}

	public Pop3Exception(string message, Exception innerException) : base(message, innerException)
	{
	}

	internal Pop3Exception(LayoutMode2 status, string responseLine, bool withResponse)
		: base(withResponse ? string.Format("Command failure. Server response : {0}", responseLine) : "Command failure.")
	{
	}

	internal Pop3Exception(TripleState state, string responseLine, bool withResponse)
		: base(withResponse ? string.Format("Command failure. Server response : {0}", responseLine) : "Command failure.")
	{
	}
}
