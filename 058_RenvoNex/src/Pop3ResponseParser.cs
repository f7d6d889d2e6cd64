/*
 * Writes POP3 LIST commands into the client's send buffer and turns the server's replies into
 * entries of message number and size. Each public method first writes the command bytes, then
 * passes the client and the name "LIST" to Pop3Protocol.gut. It parses oiw's single response for
 * one message, or oiy's response array for the whole listing.
 */
using System;
using RenvoNex.Implementation.Pop3;
using RenvoNex.Pop3;

internal class Pop3ResponseParser
{
	internal Pop3ResponseParser()
	{
	}

	private static Pop3MessageInfoCollection ParseMessageInfoList(Pop3Response[] responses)
	{
		// A listing needs at least a status line and a final line; anything shorter is treated as
		// malformed.
		if (responses == null || responses.Length < 2)
		{
			throw new Pop3Exception("The server returned an invalid response for the LIST command.");
		}
		Pop3MessageInfoCollection pop3MessageInfoCollection = new Pop3MessageInfoCollection();
		// A non-OK status gives an empty collection rather than an exception.
		if (responses[0].rny() != Pop3StatusCode.Ok)
		{
			return pop3MessageInfoCollection;
		}
		// Only a status line and a terminator means an empty listing, and an empty collection is
		// returned.
		if (responses.Length <= 2)
		{
			return pop3MessageInfoCollection;
		}
		// Only the lines between the status and the last line are parsed. Lines without two
		// tokens, or with values long.Parse rejects, are skipped, while "3 1200" adds message 3 of
		// size 1200.
		for (int i = 1; i < responses.Length - 1; i++)
		{
			ListTokenizer tokenizer = responses[i].rnx();
			string[] array = new string[2];
			if (2 != tokenizer.ReadTokens(2, array))
			{
				continue;
			}
			try
			{
				long number = long.Parse(array[0]);
				long size = long.Parse(array[1]);
				pop3MessageInfoCollection.Add(new Pop3MessageEntry((int)number, null, size));
			}
			catch
			{
			}
		}
		return pop3MessageInfoCollection;
	}

	private static Pop3MessageEntry ParseMessageInfo(Pop3Response response)
	{
		if (response.rny() != Pop3StatusCode.Ok)
		{
			throw new Pop3Exception(Pop3StatusCode.Error, response.ToString(), true);
		}
		ListTokenizer tokenizer = response.rnx();
		// MoveNext is called once before the two tokens are read, unlike in the listing parser.
		tokenizer.MoveNext();
		string[] array = new string[2];
		if (2 != tokenizer.ReadTokens(2, array))
		{
			throw new Pop3Exception(Pop3StatusCode.Error, response.ToString(), true);
		}
		try
		{
			long number = long.Parse(array[0]);
			long size = long.Parse(array[1]);
			return new Pop3MessageEntry((int)number, null, size);
		}
		catch (Exception)
		{
			throw new Pop3Exception("The server returned an invalid response for the LIST command.");
		}
	}

	private static string BuildListCommand(Pop3Client client, string messageNumber)
	{
		string result = "LIST";
		client.SendBuffer.sag(Pop3Protocol.gvd);
		client.SendBuffer.sag((byte)' ');
		client.SendBuffer.sag(messageNumber);
		client.SendBuffer.sag(Pop3Protocol.gvi);
		return result;
	}

	private static string BuildListCommand(Pop3Client client)
	{
		string result = "LIST";
		client.SendBuffer.sag(Pop3Protocol.gvd);
		client.SendBuffer.sag(Pop3Protocol.gvi);
		return result;
	}

	internal Pop3MessageEntry GetMessageInfo(Pop3Client client, string messageNumber)
	{
		string command = BuildListCommand(client, messageNumber);
		return ParseMessageInfo(Pop3Protocol.gut.oiw(client, command));
	}

	internal Pop3MessageInfoCollection GetMessageInfoList(Pop3Client client)
	{
		string command = BuildListCommand(client);
		return ParseMessageInfoList(Pop3Protocol.gut.oiy(client, command));
	}
}
