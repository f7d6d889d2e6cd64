/*
 * Serializes a font-based document part through FontFactory, passing one CachedTable to both
 * WriteTo and BuildProperties; ResolveIndex fills that table, so indexes resolved earlier are what
 * those calls see.
 */
using System.Collections;
using System.IO;

internal sealed class DocumentPartWriter : StreamWriterBase
{
	private readonly CachedTable indexTable = new CachedTable();

	public DocumentPartWriter(FontFace face)
		: base(face)
	{
		this.mxa();
	}

	public override bool IsComplete()
	{
		return false;
	}

	public override void WriteTo(Stream stream)
	{
		new FontFactory().uvl(this.mwy(), this.mwz(), this.indexTable, stream);
	}

	public override Hashtable BuildProperties()
	{
		return new FontFactory().uvl(this.mwy(), this.indexTable, this.mwy().uxs());
	}

	protected override int ResolveIndex(int index)
	{
		if (this.indexTable.lvl(index))
		{
			return (int)this.indexTable.lvh(index);
		}
		// An index not yet cached gets the value lvf returns and is stored with it, so later calls
		// for that index return the same number.
		int num = this.indexTable.lvf();
		this.indexTable.lvj(index, (object)num);
		return num;
	}
}
