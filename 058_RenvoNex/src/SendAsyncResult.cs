// Written from its callers (SmtpTransport.BeginSend / EndSend): the state of an envelope sent in the background on the
// SMTP connection: MAIL FROM, RCPT TO for each recipient (refused ones gathered by the rules of SmtpTransport.SendEnvelope),
// then DATA (MAIL FROM names `from`, as SendEnvelope does). End gives the writer for the message body, which carries the error for the refused recipients.
// (MailPart.SendAsyncResult is another class: the MIME writer's state, nested in MailPart.)
using System;
using System.Collections;
using RenvoNex;

internal class SendAsyncResult : AsyncResultBase
{
	private DataStream stream;

	private string from;

	private MailAddressCollection recipients;

	private string notify;

	private ArrayList failedRecipients = new ArrayList();

	internal SendAsyncResult(DataStream stream, string sender, string from, MailAddressCollection recipients, string notify, AsyncCallback callback, object state)
		: base(stream, state, callback)
	{
		this.stream = stream;
		this.from = from;
		this.recipients = recipients;
		this.notify = notify;
	}

	internal void Start()
	{
		try
		{
			SmtpCommands.MessageBuilder.BeginWriteRequest(stream, SmtpCommands.MailFromCommand, from, new AsyncCallback(OnMailFrom), this);
		}
		catch (Exception e)
		{
			InvokeCallback(e);
		}
	}

	private static void OnMailFrom(IAsyncResult result)
	{
		SendAsyncResult self = (SendAsyncResult)result.AsyncState;
		try
		{
			SmtpCommands.MessageBuilder.EndReadResponse(result);
			self.SendRecipients();
			SmtpCommands.CommandWriter.BeginSend(self.stream, new AsyncCallback(OnData), self);
		}
		catch (Exception e)
		{
			self.InvokeCallback(e);
		}
	}

	private static void OnData(IAsyncResult result)
	{
		SendAsyncResult self = (SendAsyncResult)result.AsyncState;
		try
		{
			SmtpCommands.CommandWriter.EndSend(result);
			LineWrapWriter writer = new LineWrapWriter(self.stream.OpenReadStream());
			writer.SetException(self.GetRecipientError());
			self.InvokeCallback(writer);
		}
		catch (Exception e)
		{
			self.InvokeCallback(e);
		}
	}

	/// <summary>
	/// RCPT TO for each recipient; when every one is refused the send stops with that error.
	/// </summary>
	private void SendRecipients()
	{
		failedRecipients.Clear();
		for (int i = 0; i < recipients.Count; i++)
		{
			string response;
			string address = recipients[i].SmtpAddress + notify;
			if (!SmtpCommands.ErrorMapper.SendRecipient(stream, address, out response))
			{
				failedRecipients.Add(new RecipientStatus(stream.GetLastResponse().StatusCode, recipients[i].SmtpAddress, response));
			}
		}
		RecipientStatus error = GetRecipientError();
		if (error != null && failedRecipients.Count == recipients.Count)
		{
			error.IsFatal = true;
			throw error;
		}
	}

	private RecipientStatus GetRecipientError()
	{
		if (failedRecipients.Count == 0)
		{
			return null;
		}
		if (failedRecipients.Count == 1)
		{
			return (RecipientStatus)failedRecipients[0];
		}
		return new RecipientsException(failedRecipients, failedRecipients.Count == recipients.Count);
	}

	/// <summary>
	/// Waits for the send begun by SmtpTransport.BeginSend and returns the body writer, or rethrows its failure.
	/// </summary>
	internal static LineWrapWriter End(IAsyncResult asyncResult)
	{
		SendAsyncResult result = asyncResult as SendAsyncResult;
		if (result == null)
		{
			throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.", "asyncResult");
		}
		if (result.IsEndCalled())
		{
			throw new InvalidOperationException(string.Format("{0} can only be called once for each asynchronous operation.", "EndSend"));
		}
		result.WaitForCompletion();
		result.SetEndCalled(true);
		if (result.GetResult() is Exception)
		{
			throw (Exception)result.GetResult();
		}
		return (LineWrapWriter)result.GetResult();
	}
}
