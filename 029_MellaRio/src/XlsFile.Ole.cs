/*
 * Wraps the entries of an OLE compound file as streams and storages that can be read, written and
 * rebuilt. On construction, EntryStorage walks the directory's sibling tree and turns each child
 * entry into a nested EntryStorage or an EntryStream. Both kinds are kept, keyed by name, in one
 * sorted list. EntryStream holds no data until Open fetches the entry's stream from the compound
 * file, and Flush or Close writes the whole stream back. Commit rewrites child and sibling ids
 * from the sorted list, chaining each storage's children through right sibling ids.
 */
#region usings

using System;
using System.Collections.Generic;
using System.IO;

#endregion

#region EntryStream

internal partial class EntryStream : StorageStream, IPlotSource
{
	#region // Fields

	/// <summary>
	/// The compound file that supplies the data on Open and receives it back on Flush; Dispose
	/// clears it.
	/// </summary>
	private CompoundFile2 _CompoundFile;

	/// <summary>
	/// Directory entry for this stream; its StreamSize answers Length before the stream is opened.
	/// </summary>
	private DirectoryEntry _StatStg;

	/// <summary>
	/// Working copy of the entry's data, null until Open and again after Close or Dispose; Read,
	/// Write, Seek and Position go straight to it.
	/// </summary>
	private Stream _Stream;

	#endregion

	#region // Properties

	public DirectoryEntry Entry
	{
		get { return _StatStg; }
	}

	#endregion

	#region // Constructors

	/// <summary>
	/// Only stream entries are accepted, so storage or root entries throw
	/// ArgumentOutOfRangeException; no data is loaded here.
	/// </summary>
	public EntryStream( CompoundFile2 aDestinationCompoundFile, DirectoryEntry aEntry )
		: base( aEntry.Name )
	{
		if ( aDestinationCompoundFile == null )
			throw new ArgumentNullException();
		if ( aEntry == null )
			throw new ArgumentNullException();
		if ( aEntry.ObjectType != DirectoryEntry.EntryType.Stream )
			throw new ArgumentOutOfRangeException();
		this._CompoundFile = aDestinationCompoundFile;
		this._StatStg = aEntry;
	}

	#endregion

	#region // Methods

	protected Stream GetBaseStream()
	{
		return this._Stream;
	}

	protected void SetBaseStream( Stream aStream )
	{
		this._Stream = aStream;
	}

	public CompoundFile2 GetStorage()
	{
		return this._CompoundFile;
	}

	/// <summary>
	/// Fetches the data only on first use, so calling Open again on an open stream keeps its
	/// current contents and position.
	/// </summary>
	public virtual void Open()
	{
		if ( this._Stream == null )
			this._Stream = this._CompoundFile.OpenStream( this._StatStg );
	}

	public override Int32 Read( Byte[] aBuffer, Int32 aOffset, Int32 aCount )
	{
		return this._Stream.Read( aBuffer, aOffset, aCount );
	}

	public override void Write( Byte[] aBuffer, Int32 aOffset, Int32 aCount )
	{
		this._Stream.Write( aBuffer, aOffset, aCount );
	}

	public override Int64 Seek( Int64 aOffset, SeekOrigin aOrigin )
	{
		return this._Stream.Seek( aOffset, aOrigin );
	}

	public override void SetLength( Int64 aValue )
	{
		this._Stream.SetLength( aValue );
	}

	/// <summary>
	/// Writes the data back before releasing it, and nulling the field lets a later Open fetch the
	/// entry again.
	/// </summary>
	public override void Close()
	{
		this.Flush();
		this._Stream.Dispose();
		this._Stream = null;
	}

	#endregion

	#region // Properties

	/// <summary>
	/// Before Open, reports the size recorded in the directory entry rather than touching the
	/// stream.
	/// </summary>
	public override Int64 Length
	{
		get
		{
			if ( this._Stream == null )
				return this._StatStg.StreamSize;
			return this._Stream.Length;
		}
	}

	public override Int64 Position
	{
		get
		{
			return this._Stream.Position;
		}
		set
		{
			this._Stream.Position = value;
		}
	}

	#endregion

	#region // Private Methods

	/// <summary>
	/// Writes the whole current stream back to the entry when open, and does nothing when closed.
	/// </summary>
	public override void Flush()
	{
		if ( this._Stream != null )
			this._CompoundFile.WriteStream( this._StatStg, this._Stream );
	}

	#endregion

	#region // Override properties

	public override Boolean CanRead
	{
		get { return true; }
	}

	public override Boolean CanSeek
	{
		get { return true; }
	}

	public override Boolean CanWrite
	{
		get { return true; }
	}

	#endregion

	#region // Dispose

	/// <summary>
	/// Unlike Close, this does not call Flush, and a stream that was never opened returns at once
	/// and keeps its links.
	/// </summary>
	protected override void Dispose( Boolean aDisposing )
	{
		if ( this._Stream == null )
			return;
		base.Dispose( aDisposing );
		this._Stream.Dispose();
		this._Stream = null;
		// there we've completely broken up links to the OLE compound file.
		this._CompoundFile = null;
		this._StatStg = null;
		GC.SuppressFinalize( this );
	}

	#endregion
}

#endregion

#region EntryStorage

internal partial class EntryStorage : IStringList, IPlotSource
{
	#region // Fields

	private CompoundFile2 _CompoundFile;

	private DirectoryEntry _StatStg;

	/// <summary>
	/// Every child, stream or storage, keyed by name in the order set by StringLengthComparer;
	/// Commit links the directory entries in this order, and Add throws on a name the comparer
	/// treats as already present.
	/// </summary>
	private SortedList<String, IPlotSource> _Children = new SortedList<String, IPlotSource>( new StringLengthComparer() );

	/// <summary>
	/// These name lists keep the order in which children were found or created, and the properties
	/// hand out copies of them.
	/// </summary>
	private List<String> _StorageNames = new List<String>();

	private List<String> _StreamNames = new List<String>();

	#endregion

	#region // Properties

	public String[] StreamNames
	{
		get { return this._StreamNames.ToArray(); }
	}

	public String[] StorageNames
	{
		get { return this._StorageNames.ToArray(); }
	}

	public String Name
	{
		get { return this._StatStg.Name; }
	}

	public DirectoryEntry Entry
	{
		get { return this._StatStg; }
	}

	#endregion

	#region // Constructors

	/// <summary>
	/// Creates a fresh storage entry with no children; nothing is read from the directory.
	/// </summary>
	public EntryStorage( CompoundFile2 aCompoundFile, String aName, Int32 aIndex )
	{
		if ( aCompoundFile == null )
			throw new ArgumentNullException();
		this._CompoundFile = aCompoundFile;
		this._StatStg = new DirectoryEntry( aName, DirectoryEntry.EntryType.Storage, aIndex );
	}

	public EntryStorage( CompoundFile2 aCompoundFile, DirectoryEntry aEntry )
		: this( aCompoundFile, aEntry, null )
	{
	}

	/// <summary>
	/// aVisited is sized to the directory and shared across the whole recursive walk, so an entry
	/// reached twice anywhere below the first storage throws instead of looping.
	/// </summary>
	private EntryStorage( CompoundFile2 aCompoundFile, DirectoryEntry aEntry, Boolean[] aVisited )
	{
		if ( aCompoundFile == null )
			throw new ArgumentNullException();
		if ( aEntry == null )
			throw new ArgumentNullException();
		if ( aEntry.ObjectType != DirectoryEntry.EntryType.Storage
			&& aEntry.ObjectType != DirectoryEntry.EntryType.Root )
			throw new ArgumentOutOfRangeException();
		this._StatStg = aEntry;
		this._CompoundFile = aCompoundFile;
		if ( aVisited == null )
			aVisited = new Boolean[ aCompoundFile.Directory.Entries.Count ];
		this._Analyze( aEntry.ChildId, aVisited );
	}

	#endregion

	#region // Methods

	/// <summary>
	/// Visits the sibling tree in order without recursion: it pushes each left sibling down the
	/// chain, pops the leftmost, records it, then continues from its right sibling. For example,
	/// child 3 with left 1 and right 5, where 1 and 5 have no siblings, yields 1, 3, 5.
	/// </summary>
	private void _Analyze( Int32 aChildId, Boolean[] aVisited )
	{
		List<DirectoryEntry> aList = this._CompoundFile.Directory.Entries;
		Stack<DirectoryEntry> aPending = new Stack<DirectoryEntry>();
		Int32 aId = aChildId;
		// A negative id means this sibling doesn't present.
		while ( aId >= 0 || aPending.Count > 0 )
		{
			while ( aId >= 0 )
			{
				// An id beyond the directory, or one already visited, means the tree cannot be
				// walked.
				if ( aId >= aList.Count || aId >= aVisited.Length || aVisited[ aId ] )
					throw new ArgumentOutOfRangeException();
				aVisited[ aId ] = true;
				DirectoryEntry aNext = aList[ aId ];
				aPending.Push( aNext );
				aId = aNext.LeftSiblingId;
			}
			DirectoryEntry aEntry = aPending.Pop();
			String aChildName = aEntry.Name;
			// Entry types other than Storage and Stream are ignored.
			switch ( aEntry.ObjectType )
			{
				case DirectoryEntry.EntryType.Storage:
					// Builds the child storage recursively, passing the same visited array.
					this._Children.Add( aChildName, new EntryStorage( this._CompoundFile, aEntry, aVisited ) );
					this._StorageNames.Add( aChildName );
					break;
				case DirectoryEntry.EntryType.Stream:
					// A second stream with the same name is skipped, so the first one found is
					// kept.
					if ( !this._StreamNames.Contains( aChildName ) )
					{
						EntryStream aStream = new EntryStream( this._CompoundFile, aEntry );
						this._Children.Add( aChildName, aStream );
						this._StreamNames.Add( aChildName );
					}
					break;
			}
			aId = aEntry.RightSiblingId;
		}
	}

	public StorageStream CreateStream( String aName )
	{
		if ( this.HasStream( aName ) || this.HasStorage( aName ) )
			throw new ArgumentOutOfRangeException();
		DirectoryEntry aEntry = this._CompoundFile.CreateEntry( aName, DirectoryEntry.EntryType.Stream );
		// A dirty compound file gets a BufferedFileStream instead of a plain EntryStream.
		EntryStream aStream = this._CompoundFile.IsDirty
			? new BufferedFileStream( this._CompoundFile, aEntry )
			: new EntryStream( this._CompoundFile, aEntry );
		this._StreamNames.Add( aName );
		this._Children.Add( aName, aStream );
		// Opened before returning so the caller can write at once.
		aStream.Open();
		return new StreamProxy( aStream );
	}

	public StorageStream OpenStream( String aName )
	{
		// The SortedList indexer throws KeyNotFoundException for an unknown name.
		EntryStream aStream = this._Children[ aName ] as EntryStream;
		if ( aStream != null )
			aStream.Open();
		return new StreamProxy( aStream );
	}

	/// <summary>
	/// Removes the directory entry as well as the in-memory child; a name that belongs to a storage
	/// changes nothing.
	/// </summary>
	public void DeleteStream( String aName )
	{
		EntryStream aStream = this._Children[ aName ] as EntryStream;
		if ( aStream != null )
		{
			this._CompoundFile.RemoveEntry( aStream.Entry );
			aStream.Dispose();
			this._Children.Remove( aName );
			this._StreamNames.Remove( aName );
		}
	}

	/// <summary>
	/// Checks every child name, so it is also true for a storage of that name; HasStorage does the
	/// same.
	/// </summary>
	public Boolean HasStream( String aName )
	{
		return this._Children.ContainsKey( aName );
	}

	public IStringList CreateStorage( String aName )
	{
		// Either kind of existing child with this name makes creation throw
		// ArgumentOutOfRangeException.
		if ( this.HasStream( aName ) || this.HasStorage( aName ) )
			throw new ArgumentOutOfRangeException();
		DirectoryEntry aEntry = this._CompoundFile.CreateEntry( aName, DirectoryEntry.EntryType.Storage );
		// Both timestamps get the same local time value.
		DateTime aNow = DateTime.Now;
		aEntry.ModificationTime = aNow;
		aEntry.CreationTime = aNow;
		EntryStorage aStorage = new EntryStorage( this._CompoundFile, aEntry );
		this._StorageNames.Add( aName );
		this._Children.Add( aName, aStorage );
		aStorage.Refresh();
		return new StorageWrapper( aStorage );
	}

	public IStringList OpenStorage( String aName )
	{
		EntryStorage aStorage = this._Children[ aName ] as EntryStorage;
		if ( aStorage != null )
			aStorage.Refresh();
		return new StorageWrapper( aStorage );
	}

	private void Refresh()
	{
	}

	/// <summary>
	/// Drops only a child storage from memory; a stream name changes nothing.
	/// </summary>
	public void Remove( String aName )
	{
		EntryStorage aStorage = this._Children[ aName ] as EntryStorage;
		if ( aStorage != null )
		{
			aStorage.Dispose();
			this._Children.Remove( aName );
			this._StorageNames.Remove( aName );
		}
	}

	public void Dispose()
	{
		// Once the links are cleared, repeated calls return here.
		if ( this._CompoundFile == null )
			return;
		this._CompoundFile = null;
		this._Children = null;
		this._StatStg = null;
		GC.SuppressFinalize( this );
	}

	public Boolean HasStorage( String aName )
	{
		return this._Children.ContainsKey( aName );
	}

	/// <summary>
	/// Children commit first and are then relinked as a chain: the first becomes ChildId and each
	/// one points right to the next. With children at indexes 4, 7 and 9 in list order, ChildId is
	/// 4, entry 4 points right to 7, and entry 7 points right to 9.
	/// </summary>
	public void Commit()
	{
		this._StatStg.LeftSiblingId = -1;
		foreach ( IPlotSource aItem in this._Children.Values )
			aItem.Commit();
		IPlotSource aPrevious = null;
		foreach ( IPlotSource aItem in this._Children.Values )
		{
			if ( aPrevious == null )
				this._StatStg.ChildId = aItem.Entry.Index;
			else
			{
				aPrevious.Entry.RightSiblingId = aItem.Entry.Index;
				aPrevious.Entry.LeftSiblingId = -1;
			}
			aPrevious = aItem;
		}
	}

	/// <summary>
	/// Copies aSource into a new child storage of the same name, streams first and then each
	/// sub-storage, recursing through the new storage's CopyTo. It throws if this storage already
	/// has a child by that name.
	/// </summary>
	public void CopyTo( IStringList aSource )
	{
		IStringList aTarget = this.CreateStorage( aSource.Name );
		String[] aStreamNames = aSource.StreamNames;
		for ( Int32 i = 0; i < aStreamNames.Length; i++ )
		{
			using ( StorageStream aStream = aSource.OpenStream( aStreamNames[ i ] ) )
				aTarget.CopyStream( aStream );
		}
		String[] aStorageNames = aSource.StorageNames;
		for ( Int32 i = 0; i < aStorageNames.Length; i++ )
		{
			using ( IStringList aStorage = aSource.OpenStorage( aStorageNames[ i ] ) )
				aTarget.CopyTo( aStorage );
		}
	}

	/// <summary>
	/// Copies into a new stream named after aSource, in 32 KB chunks from the start, then restores
	/// aSource's position.
	/// </summary>
	public void CopyStream( StorageStream aSource )
	{
		if ( aSource == null )
			throw new ArgumentNullException();
		StorageStream aTarget = this.CreateStream( aSource.Name );
		Byte[] aBuffer = new Byte[ 32768 ];
		Int64 aPosition = aSource.Position;
		aSource.Position = 0L;
		Int32 aRead;
		while ( ( aRead = aSource.Read( aBuffer, 0, 32768 ) ) > 0 )
			aTarget.Write( aBuffer, 0, aRead );
		aSource.Position = aPosition;
	}

	#endregion
}

#endregion
