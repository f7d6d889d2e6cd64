/// <summary>
/// Mirrors another table under its signature: the base makes a fresh entry, SyncState copies the
/// original's size and offset, and WriteTo passes on the original's data.
/// </summary>
internal class NamedResourceCopy : FontTable
{
	private TagEntry sourceEntry = null;
	public NamedResourceCopy(ByteReader reader, FontTable original) :
		base(null, original.entry.Signature)
	{
		store = reader;
		sourceEntry = original.entry;
	}
	public override void SyncState()
	{
		base.SyncState();
		this.entry.Size = sourceEntry.Size;
		this.entry.Offset = sourceEntry.Offset;
	}
	public override void WriteTo(FourCcWriter writer)
	{
		writer.ᜀ(sourceEntry.Data.store.ᜄ(), sourceEntry.Flags, sourceEntry.PaddedSize());
	}
}
