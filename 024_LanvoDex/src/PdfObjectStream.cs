using System;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

class PdfCompressedObjectStream : PdfStream
{
	private System.Collections.Generic.SortedList<long, long> offsets;
	private MemoryStream data;
	private StreamWriter headerWriter;
	private PdfWriter objectWriter;
	private PdfDocumentBase document;
	internal int ObjectCount
	{
		get
		{
			return this.offsets.Count;
		}
	}
	internal PdfCompressedObjectStream( PdfDocumentBase doc )
	{
		int v = 4;
		if ( doc == null )
			throw new ArgumentNullException( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ) );
		this.document = doc;
		this.data = new MemoryStream( 1000 );
		this.objectWriter = new PdfWriter( this.data );
		this.objectWriter.Document = this.document;
		this.offsets = new System.Collections.Generic.SortedList<long, long>( 16 );
	}
	public void AddObject( PdfObject obj, OptionalContentMembership name )
	{
		int v = 12;
		long position = this.objectWriter.Position;
		this.offsets.Add( position, name.FirstValue );
		PdfSecurity security = this.document.Security;
		bool enabled = security.Enabled;
		security.Enabled = false;
		obj.Accept( this.objectWriter );
		security.Enabled = enabled;
		this.objectWriter.WriteString( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ) );
	}
	public int GetObjectNumber( long offset )
	{
		return this.offsets.IndexOfValue( offset );
	}
	public override void WriteContent( BrilaLioWriter writer )
	{
		int v = 16;
		using ( MemoryStream stream = new MemoryStream( (int)this.data.Length + 100 ) )
		{
			this.headerWriter = new StreamWriter( stream );
			this.WriteHeader();
			this.headerWriter.Flush();
			this.SetItem( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ), new PdfNumber( this.headerWriter.BaseStream.Position ) );
			this.WriteData();
			this.headerWriter.Flush();
			this.SetBytes( stream.ToArray() );
		}
		this.SetItem( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ), new PdfNumber( this.offsets.Count ) );
		this.SetItem( PdfNamedAction.b( "䊞ᲀ", v ), new PdfName2( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ) ) );
		base.WriteContent( writer );
	}
	private void WriteData()
	{
		byte[] bytes = this.data.ToArray();
		this.headerWriter.BaseStream.Write( bytes, 0, bytes.Length );
	}
	private void WriteHeader()
	{
		int v = 5;
		foreach ( long offset in this.offsets.Keys )
		{
			this.headerWriter.Write( this.offsets[offset] );
			this.headerWriter.Write( PdfNamedAction.b( "䊞", v ) );
			this.headerWriter.Write( offset );
			this.headerWriter.Write( PdfNamedAction.b( "䊞", v ) );
		}
	}
	private class Entry
	{
		internal PdfObject2 obj;
		internal int offset;
		internal Entry( PdfObject2 obj )
		{
			this.obj = obj;
			this.offset = 0;
		}
	}
}
