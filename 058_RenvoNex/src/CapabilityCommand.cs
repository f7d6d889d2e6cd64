internal class CapabilityCommand
{
	internal CapabilityCommand()
	{
	}

	/// <summary>
	/// Returns the capability lines. It returns null when the server rejects the command or lists
	/// nothing.
	/// </summary>
	internal string[] GetCapabilities(SaslSessionClient session)
	{
		string command = WriteCommand(session);
		return ParseResponse(ProtocolRegistry.Mapper.tcs(session, command));
	}

	private static string WriteCommand(SaslSessionClient session)
	{
		string result = "CAPA";
		session.GetWriteBuffer().xiz(ProtocolRegistry.CapaCommand);
		session.GetWriteBuffer().xiz(ProtocolRegistry.CrLfBytes);
		return result;
	}

	/// <summary>
	/// In a multi-line reply, element 0 is the status line and the last element ends the list, so
	/// only the elements between them are returned. Three responses give one capability.
	/// </summary>
	private static string[] ParseResponse(ImapStatusResponse[] responses)
	{
		if (responses != null && responses.Length >= 2)
		{
			if (responses[0].StatusCode() != (LayoutMode2)1 || responses.Length <= 2)
			{
				return null;
			}
			string[] result = new string[responses.Length - 2];
			for (int i = 1; i < responses.Length - 1; i++)
			{
				result[i - 1] = responses[i].Response();
			}
			return result;
		}
		// A single response is accepted only when its status code is 0, and then null is returned.
		// Any other shape throws.
		if (responses == null || responses.Length != 1 || responses[0].StatusCode() != 0)
		{
			throw new Pop3Exception("The server returned an invalid response for the CAPA command.");
		}
		return null;
	}
}
