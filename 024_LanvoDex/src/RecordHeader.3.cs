/// <summary>
/// Holds a name, a kind, an owner, a target, an integer index and a long length.
/// </summary>
internal struct RecordHeader
{
	public SpanName Name;

	public SpanKind Kind;

	public SpanTarget Owner;

	public SpanOwner Target;

	public int Index;

	public long Length;
}
