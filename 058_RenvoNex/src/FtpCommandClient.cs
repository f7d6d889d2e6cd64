/*
 * Writes the STARTTLS command followed by CRLF through the data stream's writer, then reads and
 * checks the reply. SendCommand does this synchronously, while BeginCommand and EndCommand split
 * the write-and-read from the check. Only ServiceReady passes; any other reply raises a
 * ProtocolError.
 */
using System;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
internal class FtpCommandClient {
    internal IAsyncResult BeginCommand(DataStream stream, AsyncCallback callback, object state) {
        WriteStartTls(stream);
        return SmtpCommands.ReplyParser.uao(stream, callback, state);
    }
    private static void CheckResponse(ReplyCode code, string description) {
        switch (code) {
            case ReplyCode.ServiceReady:
                return;
            default:
                // A code below 400 that is not ServiceReady is reported as a protocol violation;
                // codes of 400 and above are reported with their code.
                if ((int)code < 400)
                    throw new ProtocolError("The server committed a protocol violation.", description);
                throw new ProtocolError(code, description, true);
        }
    }
    internal void EndCommand(IAsyncResult result) {
        string statusDescription;
        ReplyCode status = (ReplyCode)SmtpCommands.ReplyParser.uao(result, out statusDescription);
        CheckResponse(status, statusDescription);
    }
    private static void WriteStartTls(DataStream stream) {
        // The command is refused while gym() reports true, before anything is written.
        if (stream.gym() == true) {
            throw new InvalidOperationException("Data stream is not close.");
        }
        stream.gyk().xiz(SmtpCommands.StartTlsCommand);
        stream.gyk().xiz(SmtpCommands.CrLf);
    }
    internal void SendCommand(DataStream stream) {
        WriteStartTls(stream);
        string statusDescription;
        ReplyCode status = SmtpCommands.ReplyParser.uao(stream, out statusDescription);
        CheckResponse(status, statusDescription);
    }
}
