using System;
using RenvoNex.Implementation.Smtp;

/// <summary>
/// Writes one command line to a ServiceClient's writer as the command bytes, the argument and
/// SmtpProtocol.boy. It then reads the reply through SmtpProtocol.boo, either at once or split into
/// Begin and End calls, and turns any status other than Ok into an exception.
/// </summary>
internal class SmtpCommandSender
{
	internal SmtpCommandSender()
	{
	}

	private static void CheckResponse(SmtpStatusCode statusCode, string response)
	{
		if (statusCode == SmtpStatusCode.Ok)
		{
			return;
		}
		// Example: 451 or 550 lands here with the true flag, while a non-Ok code below 400 falls
		// through to the protocol-violation exception.
		if ((int)statusCode >= 400)
		{
			throw new EmailSendException(statusCode, response, true);
		}
		throw new EmailSendException("The server committed a protocol violation.", response);
	}

	private static void WriteCommand(ServiceClient client, byte[] command, string argument)
	{
		if (client.fql())
		{
			throw new InvalidOperationException("Data stream is not close.");
		}
		client.fqj().sag(command);
		client.fqj().sag(argument);
		client.fqj().sag(SmtpProtocol.boy);
	}

	internal IAsyncResult BeginSendCommand(ServiceClient client, byte[] command, string argument, AsyncCallback callback, object state)
	{
		// The write happens synchronously here, so its exceptions come from Begin rather than End.
		WriteCommand(client, command, argument);
		return SmtpProtocol.boo.pcd(client, callback, state);
	}

	internal void EndSendCommand(IAsyncResult result)
	{
		string response;
		SmtpStatusCode statusCode = (SmtpStatusCode)SmtpProtocol.boo.pcd(result, out response);
		CheckResponse(statusCode, response);
	}

	internal void SendCommand(ServiceClient client, byte[] command, string argument)
	{
		WriteCommand(client, command, argument);
		string response;
		SmtpStatusCode statusCode = SmtpProtocol.boo.pcd(client, out response);
		CheckResponse(statusCode, response);
	}
}
