// Written from its callers (ImapResponseReader, ImapSession2): one command whose replies the IMAP reply reader
// reads: its tag (pet sets it, pes gives it), reading its first reply, and finishing it (the reader skips what is left
// of its replies) when the next command starts.
internal class ImapCommand
{
	private readonly ImapResponseReader reader;
	private string tag;

	internal ImapCommand(ImapResponseReader reader)
	{
		this.reader = reader;
	}

	internal string pes()
	{
		return tag;
	}

	internal void pet(string value)
	{
		tag = value;
	}

	internal void pew()
	{
		reader.FinishCommand(this);
	}

	internal ImapResponseLine ReadResponse()
	{
		return reader.ReadSingleResponse(this);
	}
}
