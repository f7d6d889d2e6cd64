// Written from its callers (Pop3ClientAdapter through ProtocolRegistry.Tokenizer): the POP3 LIST command, giving
// each message's number and size, as Pop3UidlReader does for UIDL.
using System;
using RenvoNex.Pop3;

internal class Pop3ListClient
{
	internal Pop3ListClient()
	{
	}

	/// <summary>
	/// "LIST": one entry per listed message; a negative status gives an empty list.
	/// </summary>
	internal Pop3MessageInfoCollection List(SaslSessionClient session)
	{
		string command = WriteList(session, null);
		ImapStatusResponse[] response = ProtocolRegistry.Mapper.ExecuteMultiLine(session, command);
		if (response == null || response.Length == 0)
		{
			throw new Pop3Exception("The server returned an invalid response for the LIST command.");
		}
		Pop3MessageInfoCollection list = new Pop3MessageInfoCollection();
		if (response[0].StatusCode() != LayoutMode2.Ok)
		{
			return list;
		}
		// The first line is the status and the last the closing ".".
		for (int i = 1; i < response.Length - 1; i++)
		{
			Pop3Message message = Parse(response[i].Tokenize());
			if (message != null)
			{
				list.Add(message);
			}
		}
		return list;
	}

	/// <summary>
	/// "LIST n": the single-line reply "+OK n size".
	/// </summary>
	internal Pop3Message List(SaslSessionClient session, string number)
	{
		string command = WriteList(session, number);
		ImapStatusResponse response = ProtocolRegistry.Mapper.ExecuteSingleLine(session, command);
		if (response.StatusCode() != LayoutMode2.Ok)
		{
			throw new Pop3Exception(LayoutMode2.Error, response.ToString(), true);
		}
		ImapTokenizer tokens = response.Tokenize();
		tokens.MoveNext();
		Pop3Message message = Parse(tokens);
		if (message == null)
		{
			throw new Pop3Exception(LayoutMode2.Error, response.ToString(), true);
		}
		return message;
	}

	private static Pop3Message Parse(ImapTokenizer tokenizer)
	{
		string[] tokens = new string[2];
		long number;
		long size;
		if (2 != tokenizer.ReadTokens(2, tokens) || !long.TryParse(tokens[0], out number) || !long.TryParse(tokens[1], out size))
		{
			return null;
		}
		return new Pop3Message((int)number, null, size);
	}

	private static string WriteList(SaslSessionClient session, string number)
	{
		string command = "LIST";
		session.GetWriteBuffer().Write(ProtocolRegistry.ListCommand);
		if (number != null)
		{
			session.GetWriteBuffer().WriteByte(32);
			session.GetWriteBuffer().WriteString(number);
		}
		session.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
		return command;
	}
}
