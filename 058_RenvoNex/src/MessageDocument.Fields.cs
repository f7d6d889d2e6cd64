// Fields of MessageDocument (the .msg storage reader MessageModel loads through) that its members use and no copy
// declares: the property-stream layout (header sizes, record size, table offset/size, recipient and attachment counts),
// the root and named-property storages, the text encoding of the message's code page and the disposed flag.
internal sealed partial class MessageDocument
{
	private int BodyOffset;
	private int PropertyHeaderSize;
	private int ItemHeaderSize;
	private int ChildOffset;
	private int RecordSize;
	private int TableOffset;
	private int TableSize;
	private int ItemCount;
	private int RecordCount;
	private CompoundStorage RootStorage;
	private CompoundStorage NamedStorage;
	// Named like the global TextCodec alias (RtfTextConverter); inside this class the field is meant.
	private EncodingOptions TextCodec;
	private bool disposed;
}
