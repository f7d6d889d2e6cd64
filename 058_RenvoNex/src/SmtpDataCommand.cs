using System;
using RenvoNex.Implementation.Smtp;

internal class SmtpDataCommand {
    #region Methods

    internal SmtpDataCommand() {
    }

    /// <summary>
    /// Precondition: the data stream must already be closed, or PrepareResponse throws before any
    /// read starts.
    /// </summary>
    internal System.IAsyncResult BeginSendData(ServiceClient client, System.AsyncCallback callback
            , object state) {

        PrepareResponse(client);

        return SmtpProtocol.Reader.BeginRead(client, callback, state);
    }

    private static void CheckStatus(SmtpStatusCode statusCode, string response) {
        // Only Ok is accepted; replies of 400 and above become send errors carrying the server
        // response, and anything else, including other success codes, is treated as a protocol
        // violation.
        if (statusCode == SmtpStatusCode.Ok) return;

        // Error replies from the server.
        if ((int)statusCode >= 400) {
            throw new EmailSendException(statusCode, response, true);
        }

        // Any other reply is a protocol violation.
        throw new EmailSendException(
                "The server committed a protocol violation.", response);
    }

    /// <summary>
    /// Finishes reading the server's reply and checks its status code.
    /// </summary>
    /// <param name="result">IAsyncResult of asynchronous command</param>
    internal void EndSendData(System.IAsyncResult result) {
        string responseMessage;
        SmtpStatusCode statusCode = (SmtpStatusCode)SmtpProtocol.Reader
                .EndRead(result, out responseMessage);
        CheckStatus(statusCode, responseMessage);
    }

    private static void PrepareResponse(ServiceClient client) {
        // If don't close the data connection, the server will
        // not return response, then cause us to hang.
        if (client.IsDataStreamOpen()) {
            throw new System.InvalidOperationException("Data stream is not close.");
        }

        // The reply handler is started before reading so the server's answer to the message data
        // is captured.
        client.GetResponseReader().Start(SmtpProtocol.ReplyHandler);
    }

    /// <summary>
    /// Reads the server's reply and checks its status code.
    /// </summary>
    /// <param name="client">The client holding the connection.</param>
    internal void SendData(ServiceClient client) {
        PrepareResponse(client);

        string responseMessage;
        SmtpStatusCode statusCode = SmtpProtocol.Reader.Read(client, out responseMessage);
        CheckStatus(statusCode, responseMessage);
    }
    #endregion
}
