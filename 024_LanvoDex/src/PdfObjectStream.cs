/*
 * Packs several PDF objects into one stream. AddObject serialises each object into an in-memory
 * buffer and records its offset against its object number. WriteContent then builds the stream
 * body as a text header of number/offset pairs followed by that buffer. It sets the header length,
 * the object count and a type name in the stream dictionary before the base class writes it.
 */
using System;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

class PdfObjectStream : PdfStream
{
	private ObjectOffsetTable offsets;
	private MemoryStream data;
	private StreamWriter headerWriter;
	private IPdfWriter objectWriter;
	private PdfDocumentBase document;
	internal int ObjectCount
	{
		get
		{
			return this.offsets.Count;
		}
	}
	internal PdfObjectStream( PdfDocumentBase doc )
	{
		int v = 4;
		if ( doc == null )
			throw new ArgumentNullException( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ) );
		this.document = doc;
		this.data = new MemoryStream( 1000 );
		this.objectWriter = new PdfEncryptingWriter( this.data );
		this.objectWriter.Document = this.document;
		this.offsets = new ObjectOffsetTable( 16 );
	}
	public void AddObject( PdfObject2 obj, PdfName name )
	{
		int v = 12;
		// The offset is taken before saving, so it points at the start of this object inside the
		// buffer.
		long position = this.objectWriter.Position;
		this.offsets.Add( position, name.Number );
		// The object is written with the document's security turned off. The earlier Enabled value
		// is put back afterwards.
		PdfSecurity security = this.document.Security;
		bool enabled = security.Enabled;
		security.Enabled = false;
		obj.Save( this.objectWriter );
		security.Enabled = enabled;
		this.objectWriter.Write( PdfNamedAction.b( "䊞ᲀ」㖂爄댆뺈N攊Ⲍ", v ) );
	}
	public int GetObjectNumber( long offset )
	{
		return this.offsets.Lookup( offset );
	}
	public override void WriteContent( IPdfWriter writer )
	{
		int v = 16;
		using ( MemoryStream stream = new MemoryStream( (int)this.data.Length + 100 ) )
		{
			this.headerWriter = new StreamWriter( stream );
			this.WriteHeader();
			// Flush is needed before reading Position, because StreamWriter buffers text. Without
			// it the recorded header length would be too small.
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
		// Copies the buffered objects straight after the header. The raw bytes bypass the text
		// writer, so the flush before this call keeps them in order.
		byte[] bytes = this.data.ToArray();
		this.headerWriter.BaseStream.Write( bytes, 0, bytes.Length );
	}
	private void WriteHeader()
	{
		int v = 5;
		// Each offset is written as decimal text, after its object number and each followed by a
		// separator. The pair order follows whatever order GetKeys returns.
		foreach ( long offset in this.offsets.GetKeys() )
		{
			this.headerWriter.Write( this.offsets.Get( offset ) );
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
