/// <summary>
/// Groups a count and an index with five HandleRecord fields, a root Range, inner and outer
/// Bounds22, a flags table and an Owner.
/// </summary>
internal struct GlyphDescriptor
{
	public int Count;

	public HandleRecord Items;

	public Range Root;

	public HandleRecord Left;

	public Bounds22 InnerBounds;

	public Bounds22 OuterBounds;

	public HandleRecord Top;

	public Table2 Flags;

	public HandleRecord Right;

	public HandleRecord Bottom;

	public int Index;

	public Owner Owner;
}
