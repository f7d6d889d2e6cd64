/*
 * Sends a tagged CLOSE request on the connection and waits up to the timeout for its replies; the
 * final reply is returned if it is Ok, and an ImapException is thrown otherwise or when no reply
 * comes back.
 */
using RenvoNex;
using RenvoNex.IMap;

internal class ImapCloseCommand
{
	internal ImapResponse ExecuteCommand(MailConnection connection, int timeout)
	{
		// The tag written here is what FetchResponsesWithTimeout matches to know that the
		// command's replies are complete.
		string tag = WriteCommand(connection);
		return CheckResponse(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, tag, timeout));
	}

	private static string WriteCommand(MailConnection connection)
	{
		string text = connection.GetResponseBuffer().NextTag();
		connection.gyk().xiz(text);
		connection.gyk().xiz(32);
		connection.gyk().xiz(ReservedWordTables.ReservedWordBytes05);
		connection.gyk().xiz(ReservedWordTables.ReservedWordBytes21);
		return text;
	}

	private static ImapResponse CheckResponse(ImapResponse[] responses)
	{
		if (responses == null)
		{
			throw new ImapException("Invalid response for CLOSE command");
		}
		if (responses.Length < 1)
		{
			throw new ImapException("Invalid response for CLOSE command");
		}
		// Only the last reply decides the outcome; any kind other than Ok throws with that kind
		// and keyword.
		ImapResponse response = responses[responses.Length - 1];
		if (response.Kind() != ServiceOperation.Ok)
		{
			throw new ImapException(response.Kind(), response.Keyword());
		}
		return response;
	}
}
