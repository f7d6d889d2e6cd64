using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using WelriTec;

internal class ZipArchive : IDisposable
{
	#region Private Variables
	private const uint EndOfCentralDirectorySignature = 0x06054b50;
	private const int CentralDirectoryEntrySignature = 0x02014b50;
	private const int MaxEndRecordSearch = 65557;

	private static byte[] buffer = new byte[4];
	private PathTransformer pathTransformer;
	private bool useCustomCompressor;
	public StreamFactory CompressionFactory;
	private List<ZipArchiveEntry> entries = new List<ZipArchiveEntry>();
	private Dictionary<string, ZipArchiveEntry> entriesByName = new Dictionary<string, ZipArchiveEntry>();
	private bool writeDescriptors = true;
	private Spire.Compression.CompressionLevel compressionLevel = Spire.Compression.CompressionLevel.Best;
	#endregion

	public delegate Stream StreamFactory( Stream stream );

	#region Constructors
	public ZipArchive()
	{
		CompressionFactory = new StreamFactory( CreateCompressionStream );
	}
	#endregion

	#region Deconstructors
	~ZipArchive()
	{
		if( entries != null )
			Dispose();
	}
	#endregion

	#region Property
	/// <summary>
	/// Gets the entry at the supplied index.
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException"><i>index</i> is outside the list of entries.</exception>
	public ZipArchiveEntry this[int index]
	{
		get
		{
			if( index < 0 || index >= entries.Count )
				throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 5 ) );

			return entries[index];
		}
	}

	/// <summary>
	/// Gets the entry with the supplied name, or null if there is none.
	/// </summary>
	public ZipArchiveEntry this[string name]
	{
		get
		{
			ZipArchiveEntry entry;
			entriesByName.TryGetValue( name, out entry );
			return entry;
		}
	}

	public int Count
	{
		get
		{
			if( entries == null )
				return 0;

			return entries.Count;
		}
	}

	public PathTransformer PathTransformer
	{
		get { return pathTransformer; }
		set { pathTransformer = value; }
	}

	public Spire.Compression.CompressionLevel CompressionLevel
	{
		get { return compressionLevel; }
		set { compressionLevel = value; }
	}

	public bool WriteDescriptors
	{
		get { return writeDescriptors; }
		set { writeDescriptors = value; }
	}

	public bool UseCustomCompressor
	{
		get { return useCustomCompressor; }
		set { useCustomCompressor = value; }
	}
	#endregion

	#region Archive File Layout Adhesion
	/// <summary>
	/// Searches backwards from the end of the stream for the supplied signature.
	/// </summary>
	/// <returns>The position of the signature, or -1 if it is not found.</returns>
	[CLSCompliant( false )]
	public static long FindEndRecordOffset( Stream stream, uint signature, int maxSearchLength )
	{
		if( stream == null )
			throw new ArgumentNullException( BookmarkStart.b( "", 11 ) );

		if( !stream.CanSeek || !stream.CanRead )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 11 ) );

		long length = stream.Length;
		if( length < 4 )
			return -1;

		byte[] bytes = new byte[4];
		long minPosition = Math.Max( 0L, length - maxSearchLength );
		long position = length - 1 - 4;
		stream.Position = position;
		stream.Read( bytes, 0, 4 );
		uint value = BitConverter.ToUInt32( bytes, 0 );
		bool found = value == signature;

		while( !found && position > minPosition )
		{
			value <<= 8;
			position--;
			stream.Position = position;
			value += ( uint ) stream.ReadByte();

			if( value == signature )
				found = true;
		}

		return found ? position : -1;
	}

	public static int ReadInt32( Stream stream )
	{
		if( stream.Read( buffer, 0, 4 ) != 4 )
			throw new ZipException( BookmarkStart.b( "", 13 ) );

		return BitConverter.ToInt32( buffer, 0 );
	}

	public static short ReadInt16( Stream stream )
	{
		if( stream.Read( buffer, 0, 2 ) != 2 )
			throw new ZipException( BookmarkStart.b( "", 8 ) );

		return BitConverter.ToInt16( buffer, 0 );
	}
	#endregion

	#region Members
	/// <summary>
	/// Add a directory entry to the archive.
	/// </summary>
	/// <param name="path">The path of the directory.</param>
	/// <exception cref="ArgumentOutOfRangeException"><i>path</i> is null or empty.</exception>
	public ZipArchiveEntry AddDirectory( string path )
	{
		DirectoryInfo dirInfo;
		FileAttributes attributes;

		if( path == null || path.Length == 0 )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 6 ) );

		dirInfo = new DirectoryInfo( path );
		attributes = dirInfo.Attributes;

		if( pathTransformer != null )
			path = pathTransformer.Transform( path );

		return CreateEntry( path, null, false, attributes );
	}

	/// <summary>
	/// Add a new file to the archive.
	/// </summary>
	/// <param name="path">
	/// The name of the file to add.
	/// </param>
	/// <returns>The entry associated with this file</returns>
	/// <exception cref="FileNotFoundException"><i>path</i> is not found.</exception>
	public ZipArchiveEntry AddFile( string path )
	{
		Stream stream;
		FileInfo fi;
		FileAttributes attributes;

		stream = new FileStream( path, FileMode.Open, FileAccess.Read );

		// grab file attributes
		fi = new FileInfo( path );
		attributes = fi.Attributes;

		if( pathTransformer != null )
			path = pathTransformer.Transform( path );

		return CreateEntry( path, stream, true, attributes );
	}

	/// <summary>
	/// Add a stream containing file data as an archive entry.
	/// </summary>
	/// <param name="name">The name of the entry to create.</param>
	/// <param name="source">The stream to read data from.</param>
	/// <param name="takeOwnership">If <c>true</c> the source stream is closed when no longer required.</param>
	/// <param name="attributes">The file attributes.</param>
	/// <returns>The created entry.</returns>
	public ZipArchiveEntry CreateEntry( string name, Stream source, bool takeOwnership, FileAttributes attributes )
	{
		ZipArchiveEntry res;

		name = name.Replace( '\\', '/' );

		if( name.IndexOf( ':' ) != name.LastIndexOf( ':' ) )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 4 ), BookmarkStart.b( "", 4 ) );

		if( entriesByName.ContainsKey( name ) )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 4 ) + name + BookmarkStart.b( "", 4 ) );

		res = new ZipArchiveEntry( this, name, source, takeOwnership, attributes );
		res.CompressionLevel = compressionLevel;

		return AddEntry( res );
	}

	/// <summary>
	/// Add a zip entry to the class.
	/// </summary>
	/// <param name="entry">The entry to add.</param>
	/// <returns>
	/// The zip entry added.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	/// <i>entry</i> is a null reference.
	/// </exception>
	public ZipArchiveEntry AddEntry( ZipArchiveEntry entry )
	{
		if( entry == null )
			throw new ArgumentNullException( BookmarkStart.b( "", 6 ) );

		entries.Add( entry );
		entriesByName.Add( entry.Name, entry );

		return entry;
	}

	/// <summary>
	/// Remove the entry with the supplied name, if there is one.
	/// </summary>
	public void RemoveEntry( string name )
	{
		int index = IndexOfName( name );

		if( index >= 0 )
			RemoveEntryAt( index );
	}

	/// <summary>
	/// Remove an entry from the list of entries
	/// </summary>
	/// <param name="index">The index, into the entries of the entry to remove.</param>
	/// <exception cref="ArgumentOutOfRangeException">
	/// <i>index</i> is outside the bounds of the list of entries.
	/// </exception>
	public void RemoveEntryAt( int index )
	{
		ZipArchiveEntry entry;

		if( index < 0 || index >= entries.Count )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 8 ) );

		entry = this[index];
		entries.RemoveAt( index );
		entriesByName.Remove( entry.Name );
	}

	/// <summary>
	/// Remove every entry whose name matches the supplied expression.
	/// </summary>
	public void RemoveMatching( Regex regex )
	{
		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			ZipArchiveEntry entry = entries[i];
			string name = entry.Name;

			if( regex.IsMatch( name ) )
			{
				entries.RemoveAt( i );
				entriesByName.Remove( name );
				i--;
				count--;
			}
		}
	}

	/// <summary>
	/// Replace the content of an existing entry.
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException">There is no entry with the supplied name.</exception>
	public void SetEntryContent( string name, Stream source, bool takeOwnership )
	{
		ZipArchiveEntry entry = this[name];

		if( entry == null )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 1 ), BookmarkStart.b( "", 1 ) );

		entry.SetContent( source, takeOwnership );
	}

	/// <summary>
	/// Replace the content of an entry, creating the entry if it does not exist.
	/// </summary>
	public void UpsertEntry( string name, Stream source, bool takeOwnership, FileAttributes attributes )
	{
		ZipArchiveEntry entry = this[name];

		if( entry != null )
		{
			entry.SetContent( source, takeOwnership );
			return;
		}

		CreateEntry( name, source, takeOwnership, attributes );
	}

	/// <summary>
	/// Replace the content of an existing entry with the supplied bytes.
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException">There is no entry with the supplied name.</exception>
	public void SetEntryBytes( string name, byte[] bytes )
	{
		ZipArchiveEntry entry = this[name];

		if( entry == null )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 8 ), BookmarkStart.b( "", 8 ) );

		MemoryStream memoryStream = new MemoryStream( bytes );
		entry.SetContent( memoryStream, true );
	}

	/// <summary>
	/// Write the archive to a file.
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException"><i>path</i> is null or empty.</exception>
	public void SaveToFile( string path )
	{
		if( path == null || path.Length == 0 )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 18 ) );

		SaveToFile( path, false );
	}

	/// <summary>
	/// Write the archive to a file, optionally creating its directory first.
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException"><i>path</i> is null or empty.</exception>
	public void SaveToFile( string path, bool createDirectory )
	{
		if( path == null || path.Length == 0 )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 1 ) );

		if( createDirectory )
		{
			string fullPath = Path.GetFullPath( path );
			string directory = Path.GetDirectoryName( fullPath );

			if( !Directory.Exists( directory ) )
				Directory.CreateDirectory( directory );
		}

		using( FileStream stream = new FileStream( path, FileMode.Create, FileAccess.Write ) )
		{
			Save( stream, false );
		}
	}

	/// <summary>
	/// Write all the entries to the supplied stream
	/// </summary>
	/// <param name="stream">Stream to write to</param>
	/// <param name="closeStream">if true, stream will be closed</param>
	/// <exception cref="ArgumentNullException"><i>stream</i> is
	/// a null reference.</exception>
	public void Save( Stream stream, bool closeStream )
	{
		Stream target;

		if( stream == null )
			throw new ArgumentNullException();

		// streams that cannot seek are written through a memory buffer
		target = null;
		if( !stream.CanSeek )
		{
			target = stream;
			stream = new MemoryStream();
		}

		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			entries[i].WriteLocalEntry( stream );
		}

		WriteCentralDirectory( stream );

		if( target != null )
		{
			stream.Position = 0;
			( ( MemoryStream ) stream ).WriteTo( target );
			stream.Close();
			stream = target;
		}

		if( closeStream )
			stream.Close();
	}

	/// <summary>
	/// Read an archive from a file.
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException"><i>path</i> is null or empty.</exception>
	public void LoadFile( string path )
	{
		if( path == null || path.Length == 0 )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 17 ) );

		using( FileStream stream = new FileStream( path, FileMode.Open, FileAccess.Read ) )
		{
			Load( stream, false );
		}
	}

	/// <summary>
	/// Read an archive from a stream.
	/// </summary>
	/// <exception cref="ArgumentNullException"><i>stream</i> is a null reference.</exception>
	/// <exception cref="ZipException">The end of central directory record is not found.</exception>
	public void Load( Stream stream, bool closeStream )
	{
		long endRecordOffset;
		int centralDirectorySize;
		long centralDirectoryStart;

		if( stream == null )
			throw new ArgumentNullException( BookmarkStart.b( "", 16 ) );

		endRecordOffset = FindEndRecordOffset( stream, EndOfCentralDirectorySignature, MaxEndRecordSearch );
		if( endRecordOffset < 0 )
			throw new ZipException( BookmarkStart.b( "", 16 ) );

		// size of the central directory
		stream.Position = endRecordOffset + 12;
		centralDirectorySize = ReadInt32( stream );
		centralDirectoryStart = endRecordOffset - centralDirectorySize;
		stream.Position = centralDirectoryStart;

		ReadCentralDirectory( stream );
		ReadLocalEntries( stream );
	}

	/// <summary>
	/// Close every entry and empty the archive.
	/// </summary>
	public void Clear()
	{
		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			entries[i].Close();
		}

		entries.Clear();
		entriesByName.Clear();
		entriesByName = null;
	}

	/// <summary>
	/// Get the index of the entry with the supplied name.
	/// </summary>
	/// <returns>The index of the entry, or -1 if it is not found.</returns>
	public int IndexOfName( string name )
	{
		ZipArchiveEntry entry;
		int res = -1;

		if( entriesByName.TryGetValue( name, out entry ) )
		{
			for( int i = 0, count = entries.Count; i < count; i++ )
			{
				if( ( object ) entries[i] == ( object ) entry )
				{
					res = i;
					break;
				}
			}
		}

		return res;
	}

	/// <summary>
	/// Get the index of the first entry whose name matches the supplied expression.
	/// </summary>
	/// <returns>The index of the entry, or -1 if none matches.</returns>
	public int IndexOfMatch( Regex regex )
	{
		int res = -1;

		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			ZipArchiveEntry entry = entries[i];
			string name = entry.Name;

			if( regex.IsMatch( name ) )
			{
				res = i;
				break;
			}
		}

		return res;
	}

	public ZipArchive Clone()
	{
		ZipArchive res = ( ZipArchive ) MemberwiseClone();
		res.entries = new List<ZipArchiveEntry>();
		res.entriesByName = new Dictionary<string, ZipArchiveEntry>();

		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			ZipArchiveEntry entry = entries[i];
			entry = entry.Clone();
			res.AddEntry( entry );
		}

		return res;
	}

	public void Dispose()
	{
		if( entries == null )
			return;

		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			entries[i].Dispose();
		}

		GC.SuppressFinalize( this );
	}
	#endregion

	#region Private Methods
	private Stream CreateCompressionStream( Stream stream )
	{
		if( useCustomCompressor )
			return new CompressionWriter( Spire.Compression.CompressionLevel.Best, stream );

		return new DeflateStream( stream, CompressionMode.Compress, true );
	}

	private void WriteCentralDirectory( Stream stream )
	{
		long start = stream.Position;

		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			entries[i].WriteCentralDirectoryEntry( stream );
		}

		WriteEndOfCentralDirectory( stream, start );
	}

	private void WriteEndOfCentralDirectory( Stream stream, long centralDirectoryStart )
	{
		int size;
		byte[] bUShort;

		if( stream == null )
			throw new ArgumentNullException( BookmarkStart.b( "", 11 ) );

		size = ( int ) ( stream.Position - centralDirectoryStart );

		// signature
		stream.Write( BitConverter.GetBytes( EndOfCentralDirectorySignature ), 0, 4 );

		// disk numbers
		stream.WriteByte( 0 );
		stream.WriteByte( 0 );
		stream.WriteByte( 0 );
		stream.WriteByte( 0 );

		bUShort = BitConverter.GetBytes( ( short ) entries.Count );

		// central entries on this disk and total counts
		stream.Write( bUShort, 0, 2 );
		stream.Write( bUShort, 0, 2 );

		// cdr size and offset
		stream.Write( BitConverter.GetBytes( size ), 0, 4 );
		stream.Write( BitConverter.GetBytes( ( int ) centralDirectoryStart ), 0, 4 );

		// zip file comment (length zero)
		stream.WriteByte( 0 );
		stream.WriteByte( 0 );
	}

	private void ReadCentralDirectory( Stream stream )
	{
		if( stream == null )
			throw new ArgumentNullException( BookmarkStart.b( "", 9 ) );

		while( ReadInt32( stream ) == CentralDirectoryEntrySignature )
		{
			ZipArchiveEntry entry = new ZipArchiveEntry( this );
			entry.ReadCentralDirectoryEntry( stream );
			entries.Add( entry );
		}
	}

	private void ReadLocalEntries( Stream stream )
	{
		if( stream == null )
			throw new ArgumentNullException();

		if( !stream.CanSeek || !stream.CanRead )
			throw new ArgumentOutOfRangeException( BookmarkStart.b( "", 3 ), BookmarkStart.b( "", 3 ) );

		for( int i = 0, count = entries.Count; i < count; i++ )
		{
			ZipArchiveEntry entry = entries[i];
			entry.ReadLocalEntry( stream, writeDescriptors );
			entriesByName.Add( entry.Name, entry );
		}
	}
	#endregion
}
