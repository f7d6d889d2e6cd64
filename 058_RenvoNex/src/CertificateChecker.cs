/*
 * Sends SmtpCommands.StartTlsCommand and a line ending on a mail session, then reads and checks
 * the server reply. It can do this in one blocking call through Send, or split across BeginSend
 * and EndSend.
 */
using System;
internal class CertificateChecker {
	internal CertificateChecker() {
	}
	internal System.IAsyncResult BeginSend(MailSession session, System.AsyncCallback callback, object state) {
		SendCommand(session);
		return SmtpCommands.ResponseReader.ubi(session, callback, state);
	}
	static void CheckResponse(ReplyCode code, string response) {
		if (code == ReplyCode.ServiceReady) {
			return;
		}
		// Only ServiceReady is accepted. Any code of 400 or more throws ProtocolException with the
		// code and a true flag. Any other code, such as 250, counts as a protocol violation.
		if ((int)code >= 400) {
			throw new ProtocolException(code, response, true);
		}
		throw new ProtocolException("The server committed a protocol violation.", response);
	}
	internal void EndSend(System.IAsyncResult result) {
		string response;
		ReplyCode code = (ReplyCode)SmtpCommands.ResponseReader.ubi(result, out response);
		CheckResponse(code, response);
	}
	static void SendCommand(MailSession session) {
		// Writing is refused while gzg reports true, so the command is never written while that
		// condition holds.
		if (session.gzg()) {
			throw new System.InvalidOperationException("Data stream is not close.");
		}
		session.gze().xjt(SmtpCommands.StartTlsCommand);
		session.gze().xjt(SmtpCommands.CrLf);
	}
	internal void Send(MailSession session) {
		SendCommand(session);
		string response;
		ReplyCode code = SmtpCommands.ResponseReader.ubi(session, out response);
		CheckResponse(code, response);
	}
}
