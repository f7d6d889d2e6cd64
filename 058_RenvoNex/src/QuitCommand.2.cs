/// <summary>
/// Writes two protocol byte sequences for QUIT into the client's send buffer and returns the text
/// "QUIT".
/// </summary>
internal class QuitCommand : CommandBase {
	internal QuitCommand() {
	}

	internal override string __n5feceb66ffc86f38d952786c(Pop3Client A_0, string A_1) {
		string result = "QUIT";
		A_0.SendBuffer.sag(Pop3Protocol.guu);
		A_0.SendBuffer.sag(Pop3Protocol.gvi);
		return result;
	}
}
