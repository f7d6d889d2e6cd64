sealed partial class ImapCommandBytes
{
  /// <summary>
  /// Each shared instance is created once, when the class is first used, and every caller gets the
  /// same object, so any state inside one is shared.
  /// </summary>
  public static ProtocolHelperOne SharedServiceOne = new ProtocolHelperOne();
  public static CommandFactory SharedServiceTwo = new CommandFactory();
  public static ProtocolHelperThree SharedServiceThree = new ProtocolHelperThree();
  public static ProtocolHelperFour SharedServiceFour = new ProtocolHelperFour();
  public static SmtpCommandRunner SharedServiceFive = new SmtpCommandRunner();
  public static SignatureWriter SharedServiceSix = new SignatureWriter();
  public static LoginCommand SharedLoginCommand = new LoginCommand();
  public static UnquotedImapFolderReader SharedServiceEight = new UnquotedImapFolderReader();
  public static ProtocolHelperNine SharedServiceNine = new ProtocolHelperNine();
  public static ImapFetchParser SharedServiceTen = new ImapFetchParser();
  public static ImapListCommand SharedServiceEleven = new ImapListCommand();
  public static ImapFolderQuery SharedServiceTwelve = new ImapFolderQuery();
  public static ProtocolHelperThirteen SharedServiceThirteen = new ProtocolHelperThirteen();
  public static AsyncHelper SharedAsyncHelper = new AsyncHelper();
  public static TaggedCommandWriter SharedServiceFifteen = new TaggedCommandWriter();
  public static ImapFolderReader SharedServiceSixteen = new ImapFolderReader();
  public static ImapStatusClient SharedServiceSeventeen = new ImapStatusClient();
  public static ProtocolHelperEighteen SharedServiceEighteen = new ProtocolHelperEighteen();
  public static CommandExecutor SharedServiceNineteen = new CommandExecutor();
  public static ProtocolHelperTwenty SharedServiceTwenty = new ProtocolHelperTwenty();
  public static AuthCommandSender SharedServiceTwentyOne = new AuthCommandSender();
  /// <summary>
  /// Keywords are stored as ASCII bytes so they can go to the stream without text encoding; the
  /// arrays are public to the assembly and mutable, so callers must only read them.
  /// </summary>
  internal static byte[] LoginKeyword = { 76, 79, 71, 73, 78 }; // "LOGIN"
  internal static byte[] LogoutKeyword = { 76, 79, 71, 79, 85, 84 }; // "LOGOUT"
  internal static byte[] CloseKeyword = { 67, 76, 79, 83, 69 }; // "CLOSE"
  internal static byte[] CreateKeyword = { 67, 82, 69, 65, 84, 69 }; // "CREATE"
  internal static byte[] ExpungeKeyword = { 69, 88, 80, 85, 78, 71, 69 }; // "EXPUNGE"
  internal static byte[] StatusKeyword = { 83, 84, 65, 84, 85, 83 }; // "STATUS"
  internal static byte[] FetchKeyword = { 70, 69, 84, 67, 72 }; // "FETCH"
  internal static byte[] ListKeyword = { 76, 73, 83, 84 }; // "LIST"
  internal static byte[] LsubKeyword = { 76, 83, 85, 66 }; // "LSUB"
  internal static byte[] CopyKeyword = { 67, 79, 80, 89 }; // "COPY"
  internal static byte[] CheckKeyword = { 67, 72, 69, 67, 75 }; // "CHECK"
  /// <summary>
  /// Holds the bare prefix alone, so it can be written ahead of a separately written command
  /// keyword.
  /// </summary>
  internal static byte[] UidKeyword = { 85, 73, 68 }; // "UID"
  internal static byte[] StoreKeyword = { 83, 84, 79, 82, 69 }; // "STORE"
  /// <summary>
  /// Carries the separating space byte 32 inside the array, so the two words go out as one write.
  /// </summary>
  internal static byte[] UidStoreKeyword = { 85, 73, 68, 32, 83, 84, 79, 82, 69 }; // "UID STORE"
  internal static byte[] RenameKeyword = { 82, 69, 78, 65, 77, 69 }; // "RENAME"
  internal static byte[] DeleteKeyword = { 68, 69, 76, 69, 84, 69 }; // "DELETE"
  internal static byte[] UnsubscribeKeyword = { 85, 78, 83, 85, 66, 83, 67, 82, 73, 66, 69 }; // "UNSUBSCRIBE"
  internal static byte[] SubscribeKeyword = { 83, 85, 66, 83, 67, 82, 73, 66, 69 }; // "SUBSCRIBE"
  internal static byte[] CapabilityKeyword = { 67, 65, 80, 65, 66, 73, 76, 73, 84, 89 }; // "CAPABILITY"
  internal static byte[] AuthenticateKeyword = { 65, 85, 84, 72, 69, 78, 84, 73, 67, 65, 84, 69 }; // "AUTHENTICATE"
  /// <summary>
  /// Bytes 13 and 10 form the CR LF pair that ends an IMAP command line.
  /// </summary>
  internal static byte[] CrLfBytes = { 13, 10 };
  internal static byte[] SelectKeyword = { 83, 69, 76, 69, 67, 84 }; // "SELECT"
  internal static byte[] ExamineKeyword = { 69, 88, 65, 77, 73, 78, 69 }; // "EXAMINE"
  internal static byte[] AppendKeyword = { 65, 80, 80, 69, 78, 68 }; // "APPEND"
  internal static byte[] StartTlsKeyword = { 83, 84, 65, 82, 84, 84, 76, 83 }; // "STARTTLS"
  internal static byte[] SearchKeyword = { 83, 69, 65, 82, 67, 72 }; // "SEARCH"

  /// <summary>
  /// Under C# rules all the field initializers above run before this body, so cok, cox and coy are
  /// assigned only after every shared instance exists.
  /// </summary>
  static ImapCommandBytes()
  {
    cok = new QuotedParameterWriter();
    cox = new PlainParameterWriter();
    coy = new ProtocolHelperTwentyFour();
  }
}
