using System;
using RenvoNex.Implementation.Smtp;

/// <summary>
/// Works like SmtpCommandSender, but frames the text as SmtpProtocol.bpd, then the data, then
/// SmtpProtocol.boy, before reading and checking the server's reply.
/// </summary>
internal class SmtpDataSender
{
	internal SmtpDataSender()
	{
	}

	private static void CheckResponse(SmtpStatusCode statusCode, string response)
	{
		if (statusCode == SmtpStatusCode.Ok)
		{
			return;
		}
		if ((int)statusCode >= 400)
		{
			throw new EmailSendException(statusCode, response, true);
		}
		throw new EmailSendException("The server committed a protocol violation.", response);
	}

	private static void WriteData(ServiceClient client, string data)
	{
		// While client.fql() is true, nothing is written and InvalidOperationException is thrown,
		// so no partial frame is sent.
		if (client.fql())
		{
			throw new InvalidOperationException("Data stream is not close.");
		}
		client.fqj().sag(SmtpProtocol.bpd);
		client.fqj().sag(data);
		client.fqj().sag(SmtpProtocol.boy);
	}

	internal IAsyncResult BeginSendData(ServiceClient client, string data, AsyncCallback callback, object state)
	{
		WriteData(client, data);
		return SmtpProtocol.boo.pcd(client, callback, state);
	}

	internal void EndSendData(IAsyncResult result)
	{
		string response;
		// The result must come from BeginSendData. The reply status is checked here, so a failing
		// code throws from End.
		SmtpStatusCode statusCode = (SmtpStatusCode)SmtpProtocol.boo.pcd(result, out response);
		CheckResponse(statusCode, response);
	}

	internal void SendData(ServiceClient client, string data)
	{
		WriteData(client, data);
		string response;
		SmtpStatusCode statusCode = SmtpProtocol.boo.pcd(client, out response);
		CheckResponse(statusCode, response);
	}
}
