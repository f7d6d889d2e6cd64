// Fields of the POP3 client Pop3Client.cs that it uses and no chosen copy declares.
internal sealed partial class Pop3Client
{
	// The POP3 session, made by Initialize.
	private PopClientSession connection;
}
