using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Table of entries stored in a binary stream.
/// </summary>
internal partial class RecordTable4
{
	#region Private constants
	/// <summary>
	/// Signature length.
	/// </summary>
	private const int SignatureLength = 0x08;
	#endregion

	#region Private variables
	/// <summary>
	/// Signature field.
	/// </summary>
	private int signature = 0x08;
	/// <summary>
	/// All entries of the table.
	/// </summary>
	private List<NamedEntryList> entries = new List<NamedEntryList>( );
	#endregion

	#region Public properties
	/// <summary>
	/// Gets list of entries.
	/// </summary>
	public List<NamedEntryList> Array
	{
		get
		{
			return entries;
		}
	}
	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="RecordTable4"/> class.
	/// </summary>
	public RecordTable4()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RecordTable4"/> class.
	/// </summary>
	/// <param name="stream">Working stream.</param>
	public RecordTable4( Stream stream)
	{
		int i = 0;
		NamedEntryList entry;

		if ( stream != null )
		{
			byte[] buffer = new byte[4];
			signature = BinaryIo.atql( stream, buffer );
			int count = BinaryIo.atql( stream, buffer );
			if ( count > 0 && entries.Capacity < count &&
				stream.CanSeek && count <= stream.Length - stream.Position )
				entries.Capacity = count;

			if ( signature != SignatureLength )
			{
				// Some weird length, but not 8.
				stream.Position += signature - SignatureLength;
			}

			for ( ; i < count; ++i )
			{
				entry = new NamedEntryList( stream );
				entries.Add( entry );
			}
		}
		else
			throw new ArgumentNullException( MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("髛髣髥髝观", 5) );
	}

	#endregion

	#region Serialization
	/// <summary>
	/// Writes the table to the stream.
	/// </summary>
	/// <param name="stream">Working stream.</param>
	public void CreateData( Stream stream )
	{
		if ( stream != null )
		{
			BinaryIo.atql( stream, this.signature );

			int entryCount = entries.Count;
			BinaryIo.atql( stream, entryCount );

			for ( int i = 0; i < entryCount; ++i )
			{
				NamedEntryList props = entries[i];
				props.WriteTo( stream );
			}
		}
		else
			throw new ArgumentNullException( MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("髛髣髥髝观", 19) );
	}

	#endregion
}
