/*
 * Keeps a message's named-property mapping as records keyed by stream id: a GUID stream, an entry
 * stream of 8-byte records, a string stream, and hashed mapping streams. The internal constructor
 * fills these from existing bytes and merges extra parts. MapProperty appends an entry, plus a
 * GUID or string when needed, and a mapping record. ReadNamedProperty decodes an entry back into a
 * MessagePart bound to its GUID and name. GetNextPropertyId derives an id from the entry stream's
 * length, so an id taken just before mapping points at the slot its entry lands in. Storage
 * exposes each record as a stream.
 */
using System;
using System.Collections ;
using System.Collections.Generic;
using System.IO ;
using System.Text;

  /// <summary>
  /// Builds the named property mapping storage of a message.
  /// </summary>
  internal sealed class MsgPropertyWriter : RecordTableBase {

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="MsgPropertyWriter"/> class.
    /// </summary>
    public MsgPropertyWriter() {
    }

    internal MsgPropertyWriter( IDictionary streams, IList<Guid> keyList, byte[] entryStreamBytes, byte[] stringStreamBytes ) {
      // Packs the key GUIDs back to back, 16 bytes each in list order, so list position i maps to
      // GUID index i + 3 when read.
      byte[] keyGUIDsBytes = new byte[keyList.Count * 16];
      for ( int index = 0; index < keyList.Count; index++ ) {
        Guid guid = keyList[index];
        Buffer.BlockCopy( guid.ToByteArray(), 0, keyGUIDsBytes, index * 16, 16 );
      }

      // Fixed streams are added first, so parts in streams with the same id are appended to them.
      GetRecords().Add( GuidStreamId, new PropertyItem( GuidStreamId, keyGUIDsBytes ) );
      GetRecords().Add( EntryStreamId, new PropertyItem( EntryStreamId, entryStreamBytes ) );
      // A missing string stream is replaced by an empty one, so AddString always has data to
      // append to.
      GetRecords().Add( StringStreamId, stringStreamBytes == null ? new PropertyItem( StringStreamId, new byte[0] ) : new PropertyItem( StringStreamId, stringStreamBytes ) );

      // A part whose stream id already exists has its bytes concatenated onto that record; other
      // parts become new records.
      foreach ( MessagePart value in streams.Values ) {
        if ( GetRecords().ContainsKey( value.GetStreamId() ) ) {
          byte[] existingBytes = GetRecords().EntryByKey( value.GetStreamId() ).Bytes();
          GetRecords().EntryByKey( value.GetStreamId() ).SetData( ByteUtil.Concat( existingBytes, value.GetStreamBytes() ) );
        } else GetRecords().Add( value.GetStreamId(), new PropertyItem( value.GetStreamId(), value.GetStreamBytes() ) );
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns the name of the named property mapping storage.
    /// </summary>
    public String StorageName {
      get { return "__nameid_version1.0"; }
    }

    public Object Storage {
      get {
        var storages = new StreamStorage();

        // Each id becomes an eight-digit hex name, e.g. 0x00020102 gives "__substg1.0_00020102".
        foreach ( var streamId in GetRecords().GetKeys() ) {
          var streamName = String.Format( "__substg1.0_{0:X8}", (long) streamId ) ;
          storages.AddStream( streamName, new MemoryStream( GetRecords().EntryByKey( (long) streamId ).Bytes() ) );
        }

        return storages;
      }
    }
    #endregion

    #region Methods
    internal MessagePart ReadNamedProperty( PropertyItem directoryEntry ) {
      try {
        var namedPart = new MessagePart();

        // For more information, see http://msdn.microsoft.com/en-us/library/cc425498.aspx
        long propertyType = directoryEntry.RawId();
        // Only ids whose upper 16 bits fall in 0x8000 through 0xFFFE are named properties; others
        // yield null.
        if ( propertyType >> 16 < 32768 || propertyType >> 16 > 65534 ) return null;

        // The upper word minus 0x8000 is the entry number, e.g. 0x8002 gives byte offset 2 * 8 =
        // 16.
        int entryIndex = (int) ( ( propertyType >> 16 ) - 32768 ) * 8;
        byte[] entryStreamBytes = GetRecords().EntryByKey( EntryStreamId ).Bytes();
        // Only the start offset is checked; a truncated last entry makes BlockCopy throw, which
        // the catch turns into null.
        if ( entryIndex >= entryStreamBytes.Length ) return null;

        var entryBytes = new byte[8];
        Buffer.BlockCopy( entryStreamBytes, entryIndex, entryBytes, 0, entryBytes.Length );
        namedPart.Load( entryBytes );

        Guid guid = Guid.Empty;
        // Index 1 and 2 name the two fixed GUIDs, which are never stored in the GUID stream; 0
        // leaves Guid.Empty.
        if ( namedPart.GuidIndex == 1 ) {
          guid = RecipientGuid;
        } else if ( namedPart.GuidIndex == 2 ) {
          guid = AttachmentGuid;
        } else if ( namedPart.GuidIndex >= 3 ) {
          var destinationArray = new byte[16];
          // Stored GUIDs start at index 3, e.g. index 4 reads bytes 16 to 31 of the GUID stream.
          Array.Copy( GetRecords().EntryByKey( GuidStreamId ).Bytes(), ( namedPart.GuidIndex - 3 ) * 16, destinationArray, 0, destinationArray.Length );
          guid = new Guid( destinationArray );
        }

        string name;
        if ( namedPart.GetKind() == 1 ) {
          byte[] namesStream = GetRecords().EntryByKey( StringStreamId ).Bytes();
          // For string names NameId is a byte offset into the string stream, where a 4-byte length
          // precedes the UTF-16 text.
          uint nameLength = BitConverter.ToUInt32( namesStream, (int) namedPart.NameId );
          byte[] stringBytes = new byte[nameLength];
          Array.Copy( namesStream, (long) ( namedPart.NameId + 4u ), stringBytes, 0L, (long) (int) nameLength );
          name = Encoding.Unicode.GetString( stringBytes );
        } else {
          // Numeric names become at least four hex digits, e.g. 0x1F gives "001F".
          name = namedPart.NameId.ToString( "X4" );
        }

        namedPart.Bind( guid, name, directoryEntry );

        return namedPart;
      } catch ( Exception ) {
        return null;
      }
    }

    public Int64 GetNextPropertyId( AlertKind propId ) {
      // The next free entry number is the entry stream length over 8, e.g. 16 bytes gives 2.
      int streamLength = ( GetRecords().Count == 0 ) ? 0 : GetRecords().EntryByKey( EntryStreamId ).Bytes().Length;
      long nextOffsetIndex = streamLength / 8;

      // The entry number goes into the upper word with 0x8000 set, e.g. 2 gives 0x8002 << 16, and
      // propId fills the lower bits; the mask keeps the result to 32 bits.
      return ( ( 32768L | nextOffsetIndex ) << 16 | (Int32) propId ) & 0xFFFFFFFFL;
    }

    public void MapProperty( PropertyItem directoryEntry, Int64 propId, Guid guid ) {
      MapProperty( directoryEntry, (Object) propId, guid );
    }

    public void MapProperty( PropertyItem directoryEntry, String nameId, Guid guid ) {
      if ( nameId == null ) {
        throw new ArgumentNullException( "nameId" );
      }
      MapProperty( directoryEntry, (Object) nameId, guid );
    }

    private void MapProperty( PropertyItem directoryEntry, Object nameId, Guid guid ) {
      if ( directoryEntry == null ) {
        throw new ArgumentNullException( "property" );
      }
      Int64 propertyType = directoryEntry.RawId() >> 16;
      if ( propertyType < 32768 || propertyType > 65534 ) {
        throw new ArgumentException( "property id can't be used for mapping" );
      }
      // Anything not a string is treated as a numeric id; only the long overload passes one.
      bool isNumeric = nameId as String == null;
      // The property's own entry number is written into the record, not its position in the
      // stream.
      long index = propertyType - 32768;

      var streamRecord = new byte[8];

      int guidIndex;
      if ( guid.CompareTo( RecipientGuid ) == 0 ) {
        guidIndex = 1;
      } else if ( guid.CompareTo( AttachmentGuid ) == 0 ) {
        guidIndex = 2;
      } else {
        guidIndex = FindGuidIndex( guid );
        if ( guidIndex == -1 ) {
          guidIndex = AddGuid( guid );
        }
        // GUID stream positions are shifted by 3 to skip the reserved indexes, matching the
        // subtraction on read.
        guidIndex += 3;
      }

      // Bytes 0 to 3 of the entry hold either the low 32 bits of the numeric id or the string's
      // offset in the string stream.
      if ( isNumeric ) {
        Array.Copy( BitConverter.GetBytes( (long) nameId ), 0, streamRecord, 0, 4 );
      } else {
        long stringOffset = AddString( (String) nameId );
        Array.Copy( BitConverter.GetBytes( stringOffset ), 0, streamRecord, 0, 4 );
      }

      var entryStream = GetRecords().EntryByKey( EntryStreamId );
      int entryLength = entryStream.Bytes() == null ? 0 : entryStream.Bytes().Length;

      int kind = isNumeric ? 0 : 1;
      // Bytes 4 and 5 hold the GUID index shifted left with the string flag in bit 0; bytes 6 and
      // 7 hold the entry number.
      Array.Copy( BitConverter.GetBytes( ( guidIndex << 1 ) | kind ), 0, streamRecord, 4, 2 );
      Array.Copy( BitConverter.GetBytes( index ), 0, streamRecord, 6, 2 );

      // The entry stream is rebuilt one record longer with the new record at the end.
      var newEntryBytes = new byte[entryLength + 8];
      if ( entryStream.Bytes() != null ) {
        Array.Copy( entryStream.Bytes(), 0, newEntryBytes, 0, entryLength );
      }
      Array.Copy( streamRecord, 0, newEntryBytes, entryLength, 8 );
      entryStream.SetData( newEntryBytes );

      var mappingRecord = new byte[8];
      long mappingStreamId;
      if ( isNumeric ) {
        // The mapping stream is picked by hashing into 31 buckets from 0x1000, e.g. id 5 with GUID
        // index 3: 5 ^ 6 = 3, giving 0x10030000 | 0x0102 = 0x10030102.
        mappingStreamId = Convert.ToUInt16( 4096L + ( (long) nameId ^ ( guidIndex << 1 ) ) % 31L ) << 16 | 258;
        mappingRecord = streamRecord;
      } else {
        // String names hash their CRC-32 instead, with the flag bit set, and the mapping record
        // stores that checksum in place of the string offset.
        uint stringChecksum = ByteUtil.Crc32( Encoding.Unicode.GetBytes( (String) nameId ) );
        mappingStreamId = Convert.ToUInt16( 4096L + ( (long) stringChecksum ^ ( ( guidIndex << 1 ) | 1 ) ) % 31L ) << 16 | 258;
        Array.Copy( BitConverter.GetBytes( stringChecksum ), 0, mappingRecord, 0, 4 );
        Array.Copy( streamRecord, 4, mappingRecord, 4, 4 );
      }

      // Names that hash to the same bucket share a stream, each adding 8 bytes.
      if ( GetRecords().ContainsKey( mappingStreamId ) ) {
        byte[] existingBytes = GetRecords().EntryByKey( mappingStreamId ).Bytes();
        GetRecords().EntryByKey( mappingStreamId ).SetData( ByteUtil.Concat( existingBytes, mappingRecord ) );
      } else {
        GetRecords().Add( mappingStreamId, new PropertyItem( mappingStreamId, mappingRecord ) );
      }
    }

    Int32 AddGuid( Guid guidStream ) {
      byte[] guidInBytes = guidStream.ToByteArray();
      var guidItem = GetRecords().EntryByKey( GuidStreamId );

      int size = guidItem.Bytes() != null ? guidItem.Bytes().Length : 0;
      byte[] streamBytes = new byte[size + guidInBytes.Length];

      if ( guidItem.Bytes() != null ) {
        Array.Copy( guidItem.Bytes(), streamBytes, guidItem.Bytes().Length );
      }

      Array.Copy( guidInBytes, 0, streamBytes, size, guidInBytes.Length );
      guidItem.SetData( streamBytes );

      // Each GUID is 16 bytes, so the old length over 16 is the new GUID's zero-based position,
      // e.g. 32 bytes gives 2.
      return size >> 4;
    }

    Int64 AddString( String text ) {
      int offset = 0;
      byte[] stringInBytes = Encoding.Unicode.GetBytes( text );
      // Padding brings the record to a multiple of 4, e.g. a 6-byte string gets 2 bytes after its
      // 4-byte length.
      int paddedLength = 4 - stringInBytes.Length % 4;

      var padding = new byte[paddedLength];
      var stringItem = GetRecords().EntryByKey( StringStreamId );

      if ( stringItem.Bytes() == null ) {
        offset = 0;
      } else {
        offset = stringItem.Bytes().Length;
      }

      var stream = new byte[4 + stringInBytes.Length + paddedLength + offset];
      if ( stringItem.Bytes() != null ) {
        Array.Copy( stringItem.Bytes(), stream, stringItem.Bytes().Length );
      }
      Array.Copy( BitConverter.GetBytes( stringInBytes.Length ), 0, stream, offset, 4 );
      Array.Copy( stringInBytes, 0, stream, offset + 4, stringInBytes.Length );

      if ( padding.Length != 0 ) {
        Array.Copy( padding, 0, stream, offset + 4 + stringInBytes.Length, padding.Length );
      }

      stringItem.SetData( stream );
      // The returned offset points at the length prefix, which is what ReadNamedProperty expects
      // in NameId.
      return offset;
    }
    /// <summary>
    /// Gets index of the specified guid in the GUID stream.
    /// </summary>
    /// <param name="guid"></param>
    /// <returns>Returns the GUID index, or -1 if the guid is not found.</returns>
    Int32 FindGuidIndex( Guid guid ) {
      // For proper mapping of guidIndex to actual index in GUID_Stream
      // see http://msdn.microsoft.com/en-us/library/cc425498.aspx -> 
      // Synopsis section
      var guidStream = GetRecords().EntryByKey( GuidStreamId );
      if ( guidStream.Bytes() == null || guidStream.Bytes().Length == 0 ) {
        return -1;
      }

      const int guidSize = 16;
      byte[] guidBytes = guid.ToByteArray();

      // GUIDs are compared byte by byte in 16-byte steps; the result is zero-based, before the
      // shift by 3.
      for ( int index = 0; index < guidStream.Bytes().Length; index += guidSize ) {
        int i = 0;
        for ( ; i < guidSize; i++ ) {
          if ( guidStream.Bytes()[index + i] != guidBytes[i] ) {
            break;
          }
        }

        if ( i == guidSize ) {
          return index / guidSize;
        }
      }

      return -1;
    }
    #endregion

    #region Fields
    const long GuidStreamId = 0x00020102L;
    const long EntryStreamId = 0x00030102L;
    const long StringStreamId = 0x00040102L;

    static readonly Guid RecipientGuid = new Guid( "00020328-0000-0000-C000-000000000046" );
    static readonly Guid AttachmentGuid = new Guid( "00020329-0000-0000-C000-000000000046" );

    #endregion
  }
