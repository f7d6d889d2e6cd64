// Written from its callers (Pop3ClientAdapter.GetMessage/GetMessageStream through ProtocolRegistry.Formatter): the
// POP3 RETR command. The reply's lines (without the status line and the closing ".", a doubled leading "." made single)
// are the message source, one byte per character as the reply reader made them.
using System;
using System.IO;

internal class FormatterService
{
	internal FormatterService()
	{
	}

	internal MailMessage2 Retrieve(SaslSessionClient session, string number)
	{
		using (Stream source = RetrieveStream(session, number))
		{
			return MailMessage2.DetectAndLoad(source);
		}
	}

	internal Stream RetrieveStream(SaslSessionClient session, string number)
	{
		string command = "RETR";
		session.GetWriteBuffer().Write(ProtocolRegistry.RetrCommand);
		session.GetWriteBuffer().WriteByte(32);
		session.GetWriteBuffer().WriteString(number);
		session.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
		ImapStatusResponse[] response = ProtocolRegistry.Mapper.ExecuteMultiLine(session, command);
		if (response == null || response.Length == 0)
		{
			throw new Pop3Exception("The server returned an invalid response to the RETR command.");
		}
		if (!response[0].IsOk())
		{
			throw new Pop3Exception(LayoutMode2.Error, response[0].Response(), true);
		}
		MemoryStream output = new MemoryStream();
		for (int i = 1; i < response.Length - 1; i++)
		{
			string line = response[i].Response();
			int start = line.StartsWith("..", StringComparison.Ordinal) ? 1 : 0;
			for (int c = start; c < line.Length; c++)
			{
				output.WriteByte((byte)line[c]);
			}
			output.WriteByte(13);
			output.WriteByte(10);
		}
		output.Seek(0L, SeekOrigin.Begin);
		return output;
	}
}
