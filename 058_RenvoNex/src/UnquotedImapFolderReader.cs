/// <summary>
/// Writes the same command line as ImapFolderReader but puts the folder name in without double
/// quotes. Parsing is inherited unchanged.
/// </summary>
internal class UnquotedImapFolderReader : ImapFolderReader
{
	protected override string WriteTaggedCommand(MailAuthSession session, string folderName)
	{
		string text = session.ReadBuffer().uev();
		session.gze().xjt(text);
		session.gze().xjt((byte)32);
		session.gze().xjt(ImapCommandBytes.SelectKeyword);
		session.gze().xjt((byte)32);
		session.gze().xjt(folderName);
		session.gze().xjt(ImapCommandBytes.CrLfBytes);
		return text;
	}
}
