/// <summary>
/// Holds the shared helper instances and the command bytes written to the SMTP connection. All of
/// them are created once, in the static constructor.
/// </summary>
internal class SmtpCommands
{
	internal static SmtpResponseClient Transport;

	internal static ResponseReaderHandler ResponseReader;

	internal static StreamClient ReplyParser;

	internal static ResponseSenderHandler ResponseSender;

	internal static SmtpCommandClient CommandClient;

	internal static LogWriterHandler LogWriter;

	internal static AuthHelperHandler AuthHelper;

	internal static ConnectionStream ConnectionIO;

	internal static CertificateChecker CertificateValidator;

	internal static SmtpCommandChannel SslNegotiator;

	internal static byte[] AuthCommand;

	internal static byte[] CrLf;

	internal static byte[] DataCommand;

	internal static byte[] DataTerminator;

	internal static byte[] EhloCommand;

	internal static byte[] ExpnCommand;

	internal static byte[] HeloCommand;

	internal static byte[] HelpCommand;

	internal static byte[] MailFromCommand;

	internal static byte[] NoopCommand;

	internal static byte[] QuitCommand;

	internal static byte[] RcptToCommand;

	internal static byte[] RsetCommand;

	internal static byte[] SendFromCommand;

	internal static byte[] SamlFromCommand;

	internal static byte[] SomlFromCommand;

	internal static byte[] TurnCommand;

	internal static byte[] VrfyCommand;

	internal static byte[] StartTlsCommand;

	/// <summary>
	/// Command arrays that end in 13, 10 (the same bytes as CrLf) are complete lines. The other
	/// arrays are prefixes, so the caller must append an argument and CrLf.
	/// </summary>
	static SmtpCommands()
	{
		SmtpCommands.Transport = new SmtpResponseClient();
		SmtpCommands.ResponseReader = new ResponseReaderHandler();
		SmtpCommands.ReplyParser = new StreamClient();
		SmtpCommands.ResponseSender = new ResponseSenderHandler();
		SmtpCommands.CommandClient = new SmtpCommandClient();
		SmtpCommands.LogWriter = new LogWriterHandler();
		SmtpCommands.AuthHelper = new AuthHelperHandler();
		SmtpCommands.ConnectionIO = new ConnectionStream();
		SmtpCommands.CertificateValidator = new CertificateChecker();
		SmtpCommands.SslNegotiator = new SmtpCommandChannel();
		SmtpCommands.AuthCommand = new byte[5] { 65, 85, 84, 72, 32 };
		SmtpCommands.CrLf = new byte[2] { 13, 10 };
		SmtpCommands.DataCommand = new byte[6] { 68, 65, 84, 65, 13, 10 };
		// This terminator starts with CrLf, so the end-of-data marker is written on a line of its
		// own.
		SmtpCommands.DataTerminator = new byte[5] { 13, 10, 46, 13, 10 };
		// The last byte is a separator: WriteEhlo writes the domain directly after it.
		SmtpCommands.EhloCommand = new byte[5] { 69, 72, 76, 79, 32 };
		SmtpCommands.ExpnCommand = new byte[5] { 69, 88, 80, 78, 32 };
		SmtpCommands.HeloCommand = new byte[5] { 72, 69, 76, 79, 32 };
		SmtpCommands.HelpCommand = new byte[4] { 72, 69, 76, 80 };
		// The FROM-style and TO-style prefixes have no trailing separator, so the caller supplies
		// the address text right after them.
		SmtpCommands.MailFromCommand = new byte[10] { 77, 65, 73, 76, 32, 70, 82, 79, 77, 58 };
		SmtpCommands.NoopCommand = new byte[6] { 78, 79, 79, 80, 13, 10 };
		SmtpCommands.QuitCommand = new byte[6] { 81, 85, 73, 84, 13, 10 };
		SmtpCommands.RcptToCommand = new byte[8] { 82, 67, 80, 84, 32, 84, 79, 58 };
		SmtpCommands.RsetCommand = new byte[6] { 82, 83, 69, 84, 13, 10 };
		SmtpCommands.SendFromCommand = new byte[10] { 83, 69, 78, 68, 32, 70, 82, 79, 77, 58 };
		SmtpCommands.SamlFromCommand = new byte[10] { 83, 65, 77, 76, 32, 70, 82, 79, 77, 58 };
		SmtpCommands.SomlFromCommand = new byte[10] { 83, 79, 77, 76, 32, 70, 82, 79, 77, 58 };
		SmtpCommands.TurnCommand = new byte[6] { 84, 85, 82, 78, 13, 10 };
		SmtpCommands.VrfyCommand = new byte[5] { 86, 82, 70, 89, 32 };
		// Unlike the other complete commands, this array has no CrLf, so the sender must add the
		// line ending itself.
		SmtpCommands.StartTlsCommand = new byte[8] { 83, 84, 65, 82, 84, 84, 76, 83 };
	}
}
