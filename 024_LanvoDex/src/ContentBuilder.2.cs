/*
 * Collects a content stream in memory and later writes it to an XrefTableWriter as a stream
 * object. Callers append points, operands, commands, matrices and raw bytes through a
 * ColorFormatter that wraps one MemoryStream. WriteContent picks one of two output paths by
 * whether dhj.Primary().yeg() is non-null. Both paths may swap the buffer for the resource cache's
 * transformed stream, write the dictionary entries, then copy the body between "stream" and
 * "endstream".
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ContentBuilder : ContentElement
{
	#region Constructors

	#region Constructors: Public

	public ContentBuilder( ContextWrapper context )
		: this( context, false ) { }

	/// <summary>
	/// Stream and writer are created here, so content can be appended right after construction; the
	/// flag is read only when the object is written.
	/// </summary>
	public ContentBuilder( ContextWrapper context, bool compressed )
		: base( context )
	{
		this.compressed = compressed;
		contentStream = new MemoryStream();
		writer = new ColorFormatter( contentStream );
	}

	#endregion

	#endregion

	#region Fields

	private MemoryStream contentStream;
	private ColorFormatter writer;
	private bool compressed;
	/// <summary>
	/// Built lazily by GetResourceCache or set by SetResourceCache; when present, it transforms the
	/// buffer and writes its own dictionary entries.
	/// </summary>
	private PdfResourceDictionary resourceCache;

	#endregion

	#region Properties

	#region Properties: Internal

	/// <summary>
	/// Gets the MemoryStream instance associated with the current writer.
	/// </summary>
	internal Stream GetContentStream()
	{
		return contentStream;
	}

	#endregion

	#endregion

	#region Methods

	#region Methods: Internal

	/// <summary>
	/// Writes the specified point to destination stream.
	/// </summary>
	internal void WritePoint( PointF point )
	{
		// X is written first, then whatever qhl emits, then Y, so (10, 20) puts 10 before 20.
		this.writer.qhk( point.X );
		this.writer.qhl();
		this.writer.qhk( point.Y );
	}

	internal void WriteOperand( String input )
	{
		this.writer.qhk( input );
	}

	internal void WriteOperand( String input, object p1 )
	{
		this.writer.qhk( input, p1 );
	}

	internal void WriteOperand( String input, object p1, object p2 )
	{
		this.writer.qhk( input, p1, p2 );
	}

	public void WriteCommand( String input )
	{
		this.writer.qho( input );
	}

	internal void WriteCommand( String format, object p1 )
	{
		this.writer.qhp( format, p1 );
	}

	internal void WriteCommand( String format, object p1, object p2 )
	{
		this.writer.qhp( format, p1, p2 );
	}

	internal void WriteFormatted( String value )
	{
		this.writer.qhm( value );
	}

	internal void WriteFormatted( String format, object arg )
	{
		this.writer.qhm( format, arg );
	}

	internal void WriteFormatted( String format, object arg1, object arg2 )
	{
		this.writer.qhm( format, arg1, arg2 );
	}

	internal void WriteBytes( byte[] buffer, int offset, int count )
	{
		this.writer.qhk( buffer, offset, count );
	}

	internal void WriteByte( byte value )
	{
		this.writer.qhk( value );
	}

	internal void WriteMatrix( float a, float b, float c, float d, float e, float f, string op )
	{
		// Each of the six values is formatted by ColorFormatter.qhm, and the operator follows
		// them, giving "a b c d e f op".
		this.WriteFormatted( String.Format( "{0} {1} {2} {3} {4} {5} {6}", ColorFormatter.qhm( a ), ColorFormatter.qhm( b ), ColorFormatter.qhm( c ),
			ColorFormatter.qhm( d ), ColorFormatter.qhm( e ), ColorFormatter.qhm( f ), op ) );
	}

	internal void WriteMatrix( float[] elements, string op )
	{
		// The array needs at least six entries; a shorter one throws IndexOutOfRangeException.
		this.WriteMatrix( elements[ 0 ], elements[ 1 ], elements[ 2 ], elements[ 3 ], elements[ 4 ], elements[ 5 ], op );
	}

	internal void WriteMatrix( Matrix matrix, string op )
	{
		// Matrix.Elements returns m11, m12, m21, m22, dx, dy, which matches the a to f order
		// above.
		this.WriteMatrix( matrix.Elements, op );
	}

	internal void WriteCommand2( String op )
	{
		this.writer.qhp( op );
	}

	internal void WriteBytes( byte[] data )
	{
		this.writer.qhk( data );
	}

	/// <summary>
	/// Runs after RecordOffset and qhq and before /Length, so subclasses can add their own entries
	/// at that point.
	/// </summary>
	internal virtual void OnBeforeWrite( XrefTableWriter output )
	{
	}

	#endregion

	#region Methods: Public

	public void WriteLengthPrefixed( XrefTableWriter output )
	{
		MemoryStream data = this.contentStream;

		if ( this.GetResourceCache() != null ) {
			data = this.GetResourceCache().__n5feceb66ffc86f38d952786c( this.contentStream );
		}

		output.RecordOffset( this );
		output.qhq();
		this.OnBeforeWrite( output );
		// The length comes from data, which is the transformed stream when a cache exists. For
		// example, a 100-byte buffer transformed to 40 bytes writes 40.
		output.qhm( "/Length {0}\r\n", (float)data.Length );

		if ( this.compressed ) {
			output.qhm( "/Length {0}", (float)this.contentStream.Length );
		}

		if ( this.GetResourceCache() != null ) {
			this.GetResourceCache().__n5feceb66ffc86f38d952786c( output );
		}

		output.qho();
		output.qhk( "stream\r\n" );
		// MemoryStream.WriteTo copies the whole buffer, whatever its current Position is.
		data.WriteTo( output.qhi() );
		output.qhk( "endstream" );
		output.WriteHeader();

		// After this, GetContentStream returns null and the writer's stream is disposed, so no
		// content can be added or read afterwards.
		this.contentStream.Dispose();
		data.Dispose();

		this.contentStream = null;
	}

	public void WriteCompressed( XrefTableWriter output )
	{
		MemoryStream data = this.contentStream;

		if ( this.GetResourceCache() != null ) {
			data = this.GetResourceCache().__n5feceb66ffc86f38d952786c( this.contentStream );
		}

		output.RecordOffset( this );
		output.qhq();
		this.OnBeforeWrite( output );
		output.qhm( "/Length {0}\r\n", (float)data.Length );

		if ( this.compressed ) {
			output.qhm( "/Length {0}", (float)data.Length );
		}

		if ( this.GetResourceCache() != null ) {
			this.GetResourceCache().__n5feceb66ffc86f38d952786c( output );
		}

		output.qho();
		output.qhk( "stream\r\n" );

		// The security handler receives this object and then the body after the dictionary is
		// written; unlike the other path, the buffer is kept.
		StandardSecurityHandler security = this.dhj.Options();
		security.ComputeDocumentHash( this );
		security.EncryptStream( data );

		data.WriteTo( output.qhi() );
		output.qhk( "endstream" );
		output.WriteHeader();
	}

	public override void WriteContent( XrefTableWriter output )
	{
		if ( this.dhj.Primary().yeg() != null ) {
			this.WriteCompressed( output );
			return;
		}

		this.WriteLengthPrefixed( output );
	}

	#endregion

	#region Methods: Protected

	protected virtual bool IsFilterEnabled()
	{
		return false;
	}

	protected PdfResourceDictionary GetResourceCache()
	{
		if ( this.resourceCache == null ) {
			// The cache is created on first use from the filter type and dhj.Primary().ydr().
			// Later calls reuse it until SetResourceCache replaces it.
			this.resourceCache = PdfResourceDictionary.__n5feceb66ffc86f38d952786c( this.GetFilterType(), this.dhj.Primary().ydr() );
		}

		return this.resourceCache;
	}

	protected void SetResourceCache( PdfResourceDictionary cache )
	{
		// Passing null makes the next GetResourceCache call build a new cache.
		this.resourceCache = cache;
	}

	#endregion

	#region Methods: Private

	private PdfFilterType GetFilterType()
	{
		// IsFilterEnabled is false here, so the base class uses ydv; an override that returns true
		// switches to ydw.
		if ( this.IsFilterEnabled() ) {
			return this.dhj.Primary().ydw();
		}

		return this.dhj.Primary().ydv();
	}

	#endregion

	#endregion
}
