// The field half of the record header 015 HeaderBlock.cs (its accessors, read and write use these; the half was held nowhere).
internal partial class HeaderBlock
{
	private ushort id;
	private ushort version;
	private ushort depth;
	private ushort kind;
	private ushort level;
	private ushort count;
	private FlagField flags;
}
