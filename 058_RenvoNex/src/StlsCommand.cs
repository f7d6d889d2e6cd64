/// <summary>
/// Sends the POP3 STLS command. BuildCommand writes its bytes to the client's send buffer, and
/// Create passes the text "STLS" to a protocol handler that returns the Pop3Response.
/// </summary>
internal class StlsCommand {
	internal StlsCommand() {
	}

	private static string BuildCommand(Pop3Client A_0) {
		string result = "STLS";
		A_0.SendBuffer.sag(Pop3Protocol.gvj);
		A_0.SendBuffer.sag(Pop3Protocol.gvi);
		return result;
	}

	internal Pop3Response Create(Pop3Client A_0) {
		string command = StlsCommand.BuildCommand(A_0);
		return Pop3Protocol.gut.oiw(A_0, command);
	}
}
