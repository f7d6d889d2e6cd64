// Members of ReservedWordTables written from their callers (CommandRunner, HeaderLineWriter, ImapClient2): the line end
// of an IMAP command (CRLF, as ReservedWordBytes21) and the three mailbox commands its static constructor creates.
internal sealed partial class ReservedWordTables
{
	internal static byte[] LineEnding
	{
		get { return ReservedWordBytes21; }
	}

	// The instances the static constructor creates, in the order of the other copy's table (ImapCommandBytes: cok CREATE
	// quoted, cox SUBSCRIBE plain, coy the command used twice, as coe here); ImapClient2 calls them cnq, cod and coe.
	internal static AuxiliaryHandler1 AuxInstance01;
	internal static HeaderLineWriter AuxInstance02;
	internal static AuxiliaryHandler3 AuxInstance03;

	internal static AuxiliaryHandler3 coe
	{
		get { return AuxInstance03; }
	}

	internal static AuxiliaryHandler1 cnq
	{
		get { return AuxInstance01; }
	}

	internal static HeaderLineWriter cod
	{
		get { return AuxInstance02; }
	}
}
