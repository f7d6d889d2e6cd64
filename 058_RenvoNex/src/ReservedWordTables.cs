internal sealed partial class ReservedWordTables
{
    /// <summary>
    /// Each field holds one instance created when the class is initialized, and every reader of the
    /// field gets that same object, so any state it keeps is shared by all uses. The fields are not
    /// readonly, so assigning one replaces the instance for every later reader.
    /// </summary>
    public static AppendCommand SharedInstance01 = new AppendCommand();
    public static Pop3CommandBuilder SharedInstance02 = new Pop3CommandBuilder();
    public static CapabilityCommand2 SharedInstance03 = new CapabilityCommand2();
    public static HeloCommand SharedInstance04 = new HeloCommand();
    public static CommandExecutor SharedInstance05 = new CommandExecutor();
    public static ParameterSignatureWriter SharedInstance06 = new ParameterSignatureWriter();
    public static MailFromCommand SharedInstance07 = new MailFromCommand();
    public static ExamineFolderCommand SharedInstance08 = new ExamineFolderCommand();
    public static ImapCloseCommand SharedInstance09 = new ImapCloseCommand();
    public static ImapFetchParser SharedInstance10 = new ImapFetchParser();
    public static ImapListCommand SharedInstance11 = new ImapListCommand();
    public static ImapCommands SharedInstance12 = new ImapCommands();
    public static TypeNameWriter SharedInstance13 = new TypeNameWriter();
    public static ImapAsyncCommands SharedInstance14 = new ImapAsyncCommands();
    public static AuxiliaryHandler2 SharedInstance15 = new AuxiliaryHandler2();
    public static FolderSelectCommand SharedInstance16 = new FolderSelectCommand();
    public static FolderStatusReader SharedInstance17 = new FolderStatusReader();
    public static Pop3ResponseReader SharedInstance18 = new Pop3ResponseReader();
    public static AuxiliaryHandler4 SharedInstance19 = new AuxiliaryHandler4();
    public static NumberListParser SharedInstance20 = new NumberListParser();
    public static RequestWriter SharedInstance21 = new RequestWriter();
    /// <summary>
    /// Each array is created once and handed out by reference, so writing into an element changes
    /// the bytes that every other user of that field reads.
    /// </summary>
    internal static byte[] ReservedWordBytes01 = new byte[] { 76, 79, 71, 73, 78 };
    internal static byte[] ReservedWordBytes02 = new byte[] { 76, 79, 71, 79, 85, 84 };
    internal static byte[] ReservedWordBytes03 = new byte[] { 67, 76, 79, 83, 69 };
    internal static byte[] ReservedWordBytes04 = new byte[] { 67, 82, 69, 65, 84, 69 };
    internal static byte[] ReservedWordBytes05 = new byte[] { 69, 88, 80, 85, 78, 71, 69 };
    internal static byte[] ReservedWordBytes06 = new byte[] { 83, 84, 65, 84, 85, 83 };
    internal static byte[] ReservedWordBytes07 = new byte[] { 70, 69, 84, 67, 72 };
    internal static byte[] ReservedWordBytes08 = new byte[] { 76, 73, 83, 84 };
    internal static byte[] ReservedWordBytes09 = new byte[] { 76, 83, 85, 66 };
    internal static byte[] ReservedWordBytes10 = new byte[] { 67, 79, 80, 89 };
    internal static byte[] ReservedWordBytes11 = new byte[] { 67, 72, 69, 67, 75 };
    internal static byte[] ReservedWordBytes12 = new byte[] { 85, 73, 68 };
    internal static byte[] ReservedWordBytes13 = new byte[] { 83, 84, 79, 82, 69 };
    /// <summary>
    /// Made of the three bytes of ReservedWordBytes12, then 32, then the five bytes of
    /// ReservedWordBytes13, so the two shorter tables match its parts.
    /// </summary>
    internal static byte[] ReservedWordBytes14 = new byte[] { 85, 73, 68, 32, 83, 84, 79, 82, 69 };
    internal static byte[] ReservedWordBytes15 = new byte[] { 82, 69, 78, 65, 77, 69 };
    internal static byte[] ReservedWordBytes16 = new byte[] { 68, 69, 76, 69, 84, 69 };
    /// <summary>
    /// Made of two bytes followed by all nine bytes of ReservedWordBytes18.
    /// </summary>
    internal static byte[] ReservedWordBytes17 = new byte[] { 85, 78, 83, 85, 66, 83, 67, 82, 73, 66, 69 };
    internal static byte[] ReservedWordBytes18 = new byte[] { 83, 85, 66, 83, 67, 82, 73, 66, 69 };
    internal static byte[] ReservedWordBytes19 = new byte[] { 67, 65, 80, 65, 66, 73, 76, 73, 84, 89 };
    internal static byte[] ReservedWordBytes20 = new byte[] { 65, 85, 84, 72, 69, 78, 84, 73, 67, 65, 84, 69 };
    internal static byte[] ReservedWordBytes21 = new byte[] { 13, 10 };
    internal static byte[] ReservedWordBytes22 = new byte[] { 83, 69, 76, 69, 67, 84 };
    internal static byte[] ReservedWordBytes23 = new byte[] { 69, 88, 65, 77, 73, 78, 69 };
    internal static byte[] ReservedWordBytes24 = new byte[] { 65, 80, 80, 69, 78, 68 };
    internal static byte[] ReservedWordBytes25 = new byte[] { 83, 84, 65, 82, 84, 84, 76, 83 };
    internal static byte[] ReservedWordBytes26 = new byte[] { 83, 69, 65, 82, 67, 72 };

    /// <summary>
    /// Runs once, after all the field initializers above have run in textual order and before the
    /// first use of any static member, and fills AuxInstance01 to AuxInstance03.
    /// </summary>
    static ReservedWordTables()
    {
        AuxInstance01 = new AuxiliaryHandler1();
        AuxInstance02 = new HeaderLineWriter();
        AuxInstance03 = new AuxiliaryHandler3();
    }
}
