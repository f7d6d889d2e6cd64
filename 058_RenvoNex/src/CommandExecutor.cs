/*
 * Sends one fixed command over a mail connection and checks the replies. WriteCommand takes the
 * next tag from the connection's response buffer and writes the tag, a space and two reserved byte
 * tables. ExecuteCommand then reads the responses for that tag within the timeout and passes them
 * to CheckResponses, which throws ImapException unless the tagged reply is Ok.
 */
using System;

class CommandExecutor
{
	public CommandExecutor()
	{
	}

	internal ImapResponse ExecuteCommand(MailConnection connection, int timeout)
	{
		string tag = WriteCommand(connection);
		return CheckResponses(ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout), tag);
	}

	/// <summary>
	/// Checks the responses of the server against the tag of the command.
	/// </summary>
	private static ImapResponse CheckResponses(ImapResponse[] responses, string tag)
	{
		if (responses == null)
		{
			throw new ImapException("Invalid response for command");
		}
		if (responses.Length < 1)
		{
			throw new ImapException("Invalid response for command");
		}
		// With an empty tag, only the first response decides the outcome.
		if (string.IsNullOrEmpty(tag))
		{
			if (responses[0].Kind() == ServiceOperation.Ok)
			{
				return responses[0];
			}
			throw new ImapException(responses[0].Kind(), responses[0].Keyword());
		}
		bool notFound = true;
		foreach (ImapResponse response in responses)
		{
			// Prefixes are matched ignoring case, and every matching reply must be Ok.
			if (!tag.Equals(response.Prefix(), StringComparison.InvariantCultureIgnoreCase))
			{
				continue;
			}
			notFound = false;
			if (response.Kind() != ServiceOperation.Ok)
			{
				throw new ImapException(response.Kind(), response.Keyword());
			}
		}
		if (notFound)
		{
			throw new ImapException("Invalid response for command");
		}
		// Returns the first response, even when the tagged reply came later.
		return responses[0];
	}

	private static string WriteCommand(MailConnection connection)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().WriteByte(tag);
		connection.GetWriteBuffer().WriteByte(32);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes03);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes21);
		return tag;
	}
}
