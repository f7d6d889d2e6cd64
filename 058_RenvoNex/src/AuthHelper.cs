/// <summary>
/// Builds POP3 AUTH exchanges on a SaslClientSession through session.gze().xjt calls. Authenticate
/// sends AuthVerb, a space (byte 32), the mechanism and CRLF. AuthenticateSession sends raw data
/// then CRLF. Both pass the session and the label "AUTH" to Pop3Constants.Component15.tdk, and
/// ReturnResponse hands back its CommandResponse unchanged.
/// </summary>
internal class AuthHelper
{
	private static CommandResponse ReturnResponse(CommandResponse response, string command)
	{
		return response;
	}

	private static string WriteAuthData(SaslClientSession session, string data)
	{
		string result = "AUTH";
		session.gze().xjt(data);
		session.gze().xjt(Pop3Constants.CrlfBytes);
		return result;
	}

	internal static CommandResponse Authenticate(SaslClientSession session, string mechanism)
	{
		string command = "AUTH";
		session.gze().xjt(Pop3Constants.AuthVerb);
		session.gze().xjt((byte)32);
		session.gze().xjt(mechanism);
		session.gze().xjt(Pop3Constants.CrlfBytes);
		return AuthHelper.ReturnResponse(Pop3Constants.Component15.tdk(session, command), command);
	}

	internal CommandResponse AuthenticateSession(SaslClientSession session, string data)
	{
		string text = AuthHelper.WriteAuthData(session, data);
		return AuthHelper.ReturnResponse(Pop3Constants.Component15.tdk(session, text), text);
	}
}
