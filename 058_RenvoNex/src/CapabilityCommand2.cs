/// <summary>
/// Sends a tagged request over a mail connection and turns the replies into a string array.
/// GetCapabilities writes the command into the connection's write buffer and passes its tag to the
/// timed fetch on ReservedWordTables.SharedInstance14. ParseCapabilities treats the last reply as
/// the status: when it is Ok, each earlier reply's keyword becomes one array entry, and otherwise
/// it throws.
/// </summary>
internal class CapabilityCommand2
{
	internal string[] GetCapabilities(MailConnection connection, int timeout)
	{
		string text = WriteCommand(connection);
		return ParseCapabilities(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, text, timeout));
	}

	private static string[] ParseCapabilities(ImapResponse[] responses)
	{
		if (responses == null)
		{
			throw new ImapException("Invalid response for CAPABILITY command");
		}
		ImapResponse last = null;
		string[] array = null;
		if (responses.Length >= 1)
		{
			last = responses[responses.Length - 1];
		}
		else
		{
			throw new ImapException("Invalid response for CAPABILITY command");
		}
		if (last.Kind() == ServiceOperation.Ok)
		{
			array = new string[responses.Length - 1];
			for (int i = 0; i < responses.Length - 1; i++)
			{
				array[i] = responses[i].Keyword();
			}
		}
		else
		{
			throw new ImapException(last.Kind(), last.Keyword());
		}
		return array;
	}

	private static string WriteCommand(MailConnection connection)
	{
		string text = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().xiz(text);
		connection.GetWriteBuffer().xiz(32);
		connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes19);
		connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes21);
		return text;
	}
}
