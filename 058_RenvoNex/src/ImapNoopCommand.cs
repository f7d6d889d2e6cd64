/// <summary>
/// Writes two Pop3Protocol fields into a Pop3Client send buffer and returns "NOOP" as the command
/// text.
/// </summary>
internal class ImapNoopCommand : CommandBase
{
	internal ImapNoopCommand()
	{
	}

	internal override string BuildCommand(Pop3Client client, string argument)
	{
		string result = "NOOP";
		client.SendBuffer.sag(Pop3Protocol.guz);
		client.SendBuffer.sag(Pop3Protocol.gvi);
		return result;
	}
}
