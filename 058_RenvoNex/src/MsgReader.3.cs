/*
 * Reads an Outlook .msg compound file, opened from a path or a stream, and builds an
 * OutlookMessage from the entries in its root storage. ReadMessage wraps each root entry as a
 * storage node or as a stream entry with its byte length. It then hands each entry to a reader
 * chosen by name through StreamReaderFactory. Multi-valued string entries are first offered to
 * TryToConvert, which appends their value to a property with the same tag already held in the
 * message's transport headers. GetAttachments looks only at root storages named like attachments.
 * Disposal only sets a flag.
 */
using System;
using System.IO;

using RenvoNex.Implementation.Parsing.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;

/// <summary>
/// This class encapsulates access to the properties contained in an Outlook .msg file
/// </summary>
internal sealed class MsgReader : IDisposable
{
	private StreamStorage properties_ ;
	private StructuredStorageFile handler_ ;
	private bool IsDisposed_ ;

	private MsgReader()
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="path">The .msg file to analyze</param>
	public MsgReader( string path )
	{
		// A null or zero-length path is rejected before any file is opened.
		if(path == null || path.Length == 0)
			throw new ArgumentException("path should not be null orempty.");
		handler_ = new StructuredStorageFile(path);
		properties_ = handler_.Root();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="stream">Stream of .msg file</param>        
	public MsgReader(Stream stream)
	{                       
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		// Both constructors keep the root storage, which ReadMessage and GetAttachments enumerate.
		handler_ = new StructuredStorageFile(stream);
		properties_ = handler_.Root();
	}

	public OutlookMessage ReadMessage()
	{
		OutlookMessage message = new OutlookMessage() ;
		AttachmentSet entries = new AttachmentSet() ;

		// First pass: wrap every root entry so the second pass can pick a reader by its name;
		// streams also record their length.
		foreach( object key in properties_.Keys )
		{
			object val = properties_[key] ;
			bool isStorage = val is StreamStorage ;

			AttachmentInfo st = new AttachmentInfo() ;
			st.type = isStorage ? STGTY.STGTY_STORAGE : STGTY.STGTY_STREAM ;
			st.name = key.ToString() ;

			if( isStorage )
			{
				entries.Add( new QualifiedNameNode( st ) ) ;
			}
			else
			{
				st.cb = ( val as MemoryStream ).Length ;
				entries.Add( new StreamEntry( st ) ) ;
			}
		}

		// now go through the list, and find something which has PT_MV_STRING8 or
		// PT_MV_UNICODE in the low part, then try to convert it to its base type
		for( int i = 0 ; i < entries.Count ; i++ )
		{
			DirectoryEntry2 entry = entries.GetItem( i ) ;
			IPropertyValue reader = StreamReaderFactory.GetInstance().CreateEntryForName( entry.Name() ) ;

			// The low 16 bits of the tag hold the property type; for tag 0x1234101F the switch
			// sees 0x101F.
			switch( ( OutlookPropertyType ) ( reader.GetTag() & 0xffff ) )
			{
				case OutlookPropertyType.PT_MV_STRING8 :
				case OutlookPropertyType.PT_MV_UNICODE :
					// When the entry cannot be merged into an existing property, it is read in the
					// usual way.
					if( !TryToConvert( message, entry, properties_, reader.GetTag() ) )
						reader.Read( message, entry, properties_ ) ;
					break ;

				default :
					reader.Read( message, entry, properties_ ) ;
					break ;
			}
		}
		return message ;
	}

	private bool TryToConvert( OutlookMessage message, DirectoryEntry2 entry, StreamStorage storage, long tag )
	{
		// A matching name is this prefix plus eight more characters, 29 in all; for tag 0x1234101F
		// it starts "__substg1.0_1234101F-". Any other name goes to the usual reader.
		string name = "__substg1.0_" + tag.ToString( "X8" ) + "-" ;

		if( entry.Name().Length != 29 || !entry.Name().StartsWith( name ) )
			return false ;

		MapiProperty orig = message.GetTransportHeaders().Find( tag ) ;

		// With no property for this tag yet, the entry still counts as handled, so the caller does
		// not read it either.
		if( orig == null )
			return true ;

		byte [] b = new byte[ entry.Size() ] ;
		storage.GetStream( entry.Name() ).Read( b, 0, ( int ) entry.Size() ) ;

		MapiProperty prop = new MapiProperty( entry.Name(), tag, MapiProperty.DefaultKind, b ) ;

		// add the property to the already built one
		orig.Values().Add( prop.ReadString( message.CodePage ) ) ;

		// store the length of the additional data
		byte [] newbytes = new byte[ 8 ] ;
		// The first four bytes hold four times the new value count and the rest stay zero; with
		// three values the data starts with 12.
		Array.Copy( BitConverter.GetBytes( orig.Values().Count * 4 ), 0, newbytes, 0, 4 ) ;
		orig.SetData( newbytes ) ;

		return true ;
	}

	public OutlookAttachmentCollection GetAttachments()
	{
		// A fresh message collects the attachments, so they are kept apart from any message that
		// ReadMessage built.
		OutlookMessage message = new OutlookMessage();
		AttachmentSet list = new AttachmentSet();

		foreach( object key in properties_.Keys )
		{
			object obj = properties_[key];
			bool isStorage = obj is StreamStorage ;

			AttachmentInfo st = new AttachmentInfo();
			st.type = isStorage ? STGTY.STGTY_STORAGE : STGTY.STGTY_STREAM;
			st.name = key.ToString();

			// Only sub-storages whose names begin with "__attach_" are passed on.
			if( ! isStorage )
				continue;

			if( st.name == null )
				continue;

			if( ! st.name.StartsWith( "__attach_" ) )
				continue;

			// it's a directory
			list.Add( new QualifiedNameNode( st ) );
		}

		foreach( DirectoryEntry2 entry in list )
		{
			IPropertyValue reader = StreamReaderFactory.GetInstance().CreateEntryForName( entry.Name() );
			reader.Read( message, entry, properties_ );
		}

		return message.GetAttachments();
	}

	#region IDisposable Members

	public void Dispose()
	{
		Dispose( true ) ;
		GC.SuppressFinalize( this ) ;
	}

	/// <summary>
	/// Sets the flag on the first call; later calls find it already set and do nothing.
	/// </summary>
	private void Dispose( bool disposing )
	{
		if( IsDisposed_ == false )
		{
			IsDisposed_ = true ;
		}
	}

	~MsgReader()
	{
		Dispose(false);
	}

	#endregion
}
