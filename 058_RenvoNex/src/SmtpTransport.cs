/*
 * Drives an SMTP client session over a DataStream. Connect, or BeginConnect followed by
 * EndConnect, must run first, since they create the DataStream that every later send uses.
 * PrepareAndSend gathers recipients from a message and calls SendEnvelope. SendEnvelope issues
 * MAIL FROM and one RCPT per recipient, then starts the data phase and returns a writer for the
 * message body. BeginSend and EndSend do the envelope work asynchronously through SendAsyncResult.
 */
using RenvoNex;
using System.Collections;
using System;

internal class SmtpTransport : SecureTransport
{
    internal const int DefaultPort = 25;

    /// <summary>
    /// Filled by the static constructor and used by the one-argument constructor.
    /// </summary>
    private static AuthMethod[] defaultAuthMethods;

    private DataStream dataStream;

    private MailTransport mailTransport = null;

    /// <summary>
    /// Reused across sends; SendEnvelope clears it at the start of each envelope.
    /// </summary>
    private ArrayList failedRecipients = new ArrayList();

    internal SmtpTransport()
    {
    }

    internal SmtpTransport(MailTransport transport)
        : this(transport, defaultAuthMethods)
    {
    }

    internal SmtpTransport(MailTransport transport, AuthMethod[] authMethods)
        : base(authMethods)
    {
        mailTransport = transport;
    }

    internal override void Connect(string host, int port)
    {
        dataStream = new DataStream(this, mailTransport, Transport, Sources);
        dataStream.SetTimeout(timeoutMilliseconds);
        // When renegotiation is allowed, the stream is marked secure and given the client
        // certificates before connecting.
        if (GetAllowRenegotiation())
        {
            dataStream.SetIsSecure(true);
            dataStream.SetClientCertificates(GetClientCertificates());
        }
        dataStream.Connect(host, port);
    }

    internal override IAsyncResult BeginConnect(string host, int port, ConnectState state, AsyncCallback callback, object asyncState)
    {
        IAsyncResult result = null;
        try
        {
            dataStream = new DataStream(this, mailTransport, Transport, Sources);
            dataStream.SetTimeout(timeoutMilliseconds);
            if (GetAllowRenegotiation())
            {
                dataStream.SetIsSecure(true);
                dataStream.SetClientCertificates(GetClientCertificates());
            }
            result = dataStream.BeginConnect(host, port, state, callback, asyncState);
        }
        catch (Exception innerException)
        {
            // Any failure while creating or starting the connection is reported as this
            // ProtocolError, with the original exception kept as the inner one.
            throw new ProtocolError("The SMTP host was not found.", innerException);
        }
        return result;
    }

    internal override void EndConnect(IAsyncResult result)
    {
        dataStream.EndOperation(result);
    }

    internal override ServerConnection GetStream()
    {
        return dataStream;
    }

    internal IAsyncResult BeginSend(MailAddress sender, MailAddress from, MailAddressCollection recipients, string dsnNotify, AsyncCallback callback, object state)
    {
        string notify;
        // The DSN notify text is passed on only when the server supports DSN.
        if (dataStream.SupportsDsn())
        {
            notify = dsnNotify;
        }
        else
        {
            notify = null;
        }
        SendAsyncResult result = new SendAsyncResult(dataStream, sender.SmtpAddress, from.SmtpAddress, recipients, notify, callback, state);
        result.Start();
        return result;
    }

    internal LineWrapWriter EndSend(IAsyncResult result)
    {
        return SendAsyncResult.End(result);
    }

    internal virtual LineWrapWriter PrepareAndSend(MailMessage2 message)
    {
        MailAddressCollection recipients = new MailAddressCollection();
        if (message.From() == null)
        {
            throw new InvalidOperationException("Not found from address.");
        }
        // Recipients are collected in the order Bcc, To, Reply-To.
        if (message.BccAddresses() != null)
        {
            foreach (MailAddress address in message.BccAddresses())
            {
                recipients.Add(address);
            }
        }
        if (message.ToAddresses() != null)
        {
            foreach (MailAddress address in message.ToAddresses())
            {
                recipients.Add(address);
            }
        }
        if (message.ReplyToAddresses() != null)
        {
            foreach (MailAddress address in message.ReplyToAddresses())
            {
                recipients.Add(address);
            }
        }
        if (recipients.Count == 0)
        {
            throw new InvalidOperationException("Not found recipient.");
        }
        // A message with no To() but a From() uses From() here, and with no Sender() that same
        // address becomes the envelope sender given to MAIL FROM.
        MailAddress sender = message.To() ?? message.From();
        MailAddress envelopeFrom = message.Sender() ?? sender;
        return SendEnvelope(sender, recipients, message.GetDsnNotifyString(), envelopeFrom);
    }

    internal virtual LineWrapWriter SendEnvelope(MailAddress sender, MailAddressCollection recipients, string dsnNotify, MailAddress from)
    {
        SmtpCommands.MessageBuilder.SendRequest(dataStream, SmtpCommands.MailFromCommand, from.SmtpAddress);
        failedRecipients.Clear();
        RecipientStatus error = null;
        for (int i = 0; i < recipients.Count; i++)
        {
            string response;
            string address;
            if (dataStream.SupportsDsn())
            {
                // With DSN support, the notify suffix is appended directly to the recipient's
                // address text for the RCPT command.
                address = recipients[i].SmtpAddress + dsnNotify;
            }
            else
            {
                address = recipients[i].SmtpAddress;
            }
            if (!SmtpCommands.ErrorMapper.SendRecipient(dataStream, address, out response))
            {
                // A rejected recipient does not stop the loop. Its status code and response text
                // are recorded, and the remaining recipients are still tried.
                failedRecipients.Add(new RecipientStatus(dataStream.GetLastResponse().StatusCode, recipients[i].SmtpAddress, response));
            }
        }
        if (failedRecipients.Count > 0)
        {
            if (failedRecipients.Count == 1)
            {
                error = (RecipientStatus)failedRecipients[0];
            }
            else
            {
                // RecipientsException is stored in a RecipientStatus variable, so it derives from
                // RecipientStatus; the flag tells whether every recipient failed.
                error = new RecipientsException(failedRecipients, failedRecipients.Count == recipients.Count);
            }
            if (failedRecipients.Count == recipients.Count)
            {
                // The send aborts before the data phase only when every recipient was rejected.
                // For example, 3 recipients with 1 rejection carry on and keep that one
                // RecipientStatus as the error.
                error.IsFatal = true;
                throw error;
            }
        }
        SmtpCommands.CommandWriter.Send(dataStream);
        LineWrapWriter result = new LineWrapWriter(dataStream.OpenReadStream());
        // A partial failure travels with the returned writer instead of being thrown; error stays
        // null when all recipients were accepted.
        result.SetException(error);
        return result;
    }

    internal virtual bool IsPipelined
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Runs before first use of the type, so defaultAuthMethods is ready when the one-argument
    /// constructor reads it.
    /// </summary>
    static SmtpTransport()
    {
        defaultAuthMethods = new AuthMethod[2]
        {
            new DefaultAuthMethod(),
            new OAuth2Mechanism()
        };
    }
}
