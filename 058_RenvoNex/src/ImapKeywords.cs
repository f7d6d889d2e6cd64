/// <summary>
/// Holds the IMAP command handlers and command keywords as public static fields, so every session
/// shares one handler instance per command and one byte array per keyword. Handlers are created
/// once, when the class is first used. The capability command, for example, takes FetchHandler from
/// here to collect its response and writes CapabilityKeyword and CrlfBytes straight into a
/// session's send buffer.
/// </summary>
internal sealed class ImapKeywords
{
	/// <summary>
	/// Each handler is a single static instance reused by every caller, so any state one kept would
	/// be shared across sessions.
	/// </summary>
	public static AuthenticateCommand AuthenticateHandler = new AuthenticateCommand();

	public static CommandSender LoginHandler = new CommandSender();

	public static ImapCapabilityCommand CapabilityHandler = new ImapCapabilityCommand();

	public static TaggedCommandWriter MailboxHandler = new TaggedCommandWriter();

	public static ImapCommandExecutor SelectHandler = new ImapCommandExecutor();

	public static ExamineCommand ExamineHandler = new ExamineCommand();

	public static QuotedHeaderWriter QuotedWriter = new QuotedHeaderWriter();

	public static CreateCommand CreateHandler = new CreateCommand();

	public static ImapUnquotedSelectCommand DeleteHandler = new ImapUnquotedSelectCommand();

	public static CloseCommandHandler RenameHandler = new CloseCommandHandler();

	public static SubscribeCommand SubscribeHandler = new SubscribeCommand();

	public static ListCommandHandler ListHandler = new ListCommandHandler();

	public static LsubCommand LsubHandler = new LsubCommand();

	public static StatusCommand StatusHandler = new StatusCommand();

	/// <summary>
	/// ImapCapabilityCommand also calls this instance's byv to collect the response lines for its
	/// request.
	/// </summary>
	public static FetchCommand FetchHandler = new FetchCommand();

	public static SearchCommand SearchHandler = new SearchCommand();

	public static ImapSelectCommand StoreHandler = new ImapSelectCommand();

	public static ImapStatusReader CopyHandler = new ImapStatusReader();

	public static ExpungeCommand ExpungeHandler = new ExpungeCommand();

	public static HeaderValueWriter HeaderWriter = new HeaderValueWriter();

	public static AppendCommand AppendHandler = new AppendCommand();

	public static CloseCommand CloseHandler = new CloseCommand();

	public static SearchResultParser NoopHandler = new SearchResultParser();

	public static ImapCommandSender LogoutHandler = new ImapCommandSender();

	/// <summary>
	/// Keyword arrays are written whole into send buffers, as CapabilityKeyword is. Since arrays
	/// are mutable and shared, changing an element here would alter every later command that uses
	/// it.
	/// </summary>
	internal static byte[] LoginKeyword = new byte[5]
	{
		76, 79, 71, 73, 78
	};

	internal static byte[] LogoutKeyword = new byte[6]
	{
		76, 79, 71, 79, 85,
		84
	};

	internal static byte[] CloseKeyword = new byte[5]
	{
		67, 76, 79, 83, 69
	};

	internal static byte[] CreateKeyword = new byte[6]
	{
		67, 82, 69, 65, 84,
		69
	};

	internal static byte[] ExpungeKeyword = new byte[7]
	{
		69, 88, 80, 85, 78,
		71, 69
	};

	internal static byte[] StatusKeyword = new byte[6]
	{
		83, 84, 65, 84, 85,
		83
	};

	internal static byte[] FetchKeyword = new byte[5]
	{
		70, 69, 84, 67, 72
	};

	internal static byte[] ListKeyword = new byte[4]
	{
		76,
		73,
		83,
		84
	};

	internal static byte[] LsubKeyword = new byte[4]
	{
		76,
		83,
		85,
		66
	};

	internal static byte[] CopyKeyword = new byte[4]
	{
		67,
		79,
		80,
		89
	};

	internal static byte[] CheckKeyword = new byte[5]
	{
		67, 72, 69, 67, 75
	};

	internal static byte[] UidKeyword = new byte[3]
	{
		85,
		73,
		68
	};

	internal static byte[] StoreKeyword = new byte[5]
	{
		83, 84, 79, 82, 69
	};

	/// <summary>
	/// This is a separate array from UidKeyword and StoreKeyword, so editing either of those does
	/// not change it.
	/// </summary>
	internal static byte[] UidStoreKeyword = new byte[9]
	{
		85, 73, 68, 32, 83,
		84, 79, 82, 69
	};

	internal static byte[] RenameKeyword = new byte[6]
	{
		82, 69, 78, 65, 77,
		69
	};

	internal static byte[] DeleteKeyword = new byte[6]
	{
		68, 69, 76, 69, 84,
		69
	};

	internal static byte[] UnsubscribeKeyword = new byte[11]
	{
		85, 78, 83, 85, 66,
		83, 67, 82, 73, 66,
		69
	};

	internal static byte[] SubscribeKeyword = new byte[9]
	{
		83, 85, 66, 83, 67,
		82, 73, 66, 69
	};

	internal static byte[] CapabilityKeyword = new byte[10]
	{
		67, 65, 80, 65, 66,
		73, 76, 73, 84, 89
	};

	internal static byte[] AuthenticateKeyword = new byte[12]
	{
		65, 85, 84, 72, 69,
		78, 84, 73, 67, 65,
		84, 69
	};

	/// <summary>
	/// Written after the keyword to end the command line, as in the capability command.
	/// </summary>
	internal static byte[] CrlfBytes = new byte[2]
	{
		13,
		10
	};

	internal static byte[] SelectKeyword = new byte[6]
	{
		83, 69, 76, 69, 67,
		84
	};

	internal static byte[] ExamineKeyword = new byte[7]
	{
		69, 88, 65, 77, 73,
		78, 69
	};

	internal static byte[] AppendKeyword = new byte[6]
	{
		65, 80, 80, 69, 78,
		68
	};

	internal static byte[] StartTlsKeyword = new byte[8]
	{
		83, 84, 65, 82, 84,
		84, 76, 83
	};

	internal static byte[] SearchKeyword = new byte[6]
	{
		83, 69, 65, 82, 67,
		72
	};

	/// <summary>
	/// Instances carry no state; every member is static.
	/// </summary>
	public ImapKeywords()
	{
	}
}
