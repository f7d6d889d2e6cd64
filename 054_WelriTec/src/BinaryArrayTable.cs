/*
 * Packs arrays of small fixed-size items into one byte buffer held by a record, and unpacks them
 * again. Each typed constructor goes through the private constructor, which sets count, maximum
 * count and item size, sizes the buffer, and hands the payload length (6 header bytes plus count
 * times item size) to the base record; the constructor then fills the buffer with a BinaryWriter.
 * ReadFields loads the three 16-bit header values and the buffer from a stream, and WriteFields
 * emits them in the same order. The Read methods decode the buffer into typed arrays, while
 * EncodeVariant and ToVariant use the sign bit to flag small variant values.
 */
using System;
using System.IO;

using WelriTec;

internal class BinaryArrayTable : RecordBase
{
	internal BinaryArrayTable( int opCode, 	int val ) : base ( opCode, val ) { }
	/// <summary>
	/// Count and maximum count start equal, and the buffer is zero-filled at exactly count times
	/// item size. A MemoryStream over a fixed array cannot grow, so a typed constructor that writes
	/// more than item size bytes per item throws.
	/// </summary>
	private BinaryArrayTable( int opCode, int count, int elemSize ) : base( opCode, CountOfBytesInSize( count, elemSize ) )
	{
		BinTableCount = count;
		BinTableCountMax = count;
		BinTableItemSize = elemSize;

		BinTable = new byte[BinTableItemSize * BinTableCount];
	}
	private static int CountOfBytesInSize( int count, int elemSize )
	{
		// The 6 is the three UInt16 header fields that WriteFields puts before the buffer; for
		// example, 3 items of 8 bytes give 6 + 24 = 30.
		return 6 + ( count * elemSize );
	}
	/// <summary>
	/// Each entry takes 8 bytes: the value ColorCodec.phb returns for the colour, then the index as
	/// an Int32, in the order ReadOffsetPairs reads them back.
	/// </summary>
	internal BinaryArrayTable( int opCode, GradientColor[] items ) : this( opCode, items.Length, 8 )
	{
		 using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		 {
			 BinaryWriter binaryWriter = new BinaryWriter( memStream );
			 for ( int i = 0; i < items.Length; i++ )
			 {
				 binaryWriter.Write( ColorCodec.phb( items[i].Color ) );
				 binaryWriter.Write( ( Int32 )( items[i].Index ) );
			 }
		 }
	}
	/// <summary>
	/// Each entry takes 12 bytes: three Int32 values in first, second, third order, matching
	/// ReadTripleRecords.
	/// </summary>
	internal BinaryArrayTable( int opCode, IntTriple[] items ) : this( opCode, items.Length, 12 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				binaryWriter.Write( ( Int32 )items[i].FirstValue );
				binaryWriter.Write( ( Int32 )items[i].SecondValue );
				binaryWriter.Write( ( Int32 )items[i].ThirdValue );
			}
		}
	}
	/// <summary>
	/// Each entry takes 8 bytes, two EncodeVariant results, which ReadShortPairRecords decodes with
	/// ToVariant because the item size is 8.
	/// </summary>
	internal BinaryArrayTable( int opCode, AttributePair[] items ) : this( opCode, items.Length, 8 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				binaryWriter.Write( EncodeVariant( items[i].yrq() ) );
				binaryWriter.Write( EncodeVariant( items[i].yrr() ) );
			}
		}
	}
	/// <summary>
	/// 1 + 1 + 2 + 2 + 2 = 8 bytes per entry; the casts drop any bits that do not fit the narrower
	/// types.
	/// </summary>
	internal BinaryArrayTable( int opCode, FormulaEntry[] items ) : this( opCode, items.Length, 8 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				binaryWriter.Write( ( byte )items[i].kbv );
				binaryWriter.Write( ( byte )items[i].kbw );
				binaryWriter.Write( ( Int16 )items[i].kbx );
				binaryWriter.Write( ( Int16 )items[i].kby );
				binaryWriter.Write( ( Int16 )items[i].kbz );
			}
		}
	}
	/// <summary>
	/// Item size 36 matches the nine 4-byte reads in ReadFlaggedRecords, so the write order here
	/// must follow that read order. The six pgj() values are written without EncodeVariant, because
	/// their variant flags travel in bits of the first value instead.
	/// </summary>
	internal BinaryArrayTable( int opCode, FlaggedRecord[] items ) : this( opCode, items.Length, 36 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				binaryWriter.Write( items[i].uby() );
				binaryWriter.Write( items[i].ubq.Value() );
				binaryWriter.Write( items[i].ubr.Value() );
				binaryWriter.Write( items[i].ubs.pgj() );
				binaryWriter.Write( items[i].ubt.pgj() );
				binaryWriter.Write( items[i].ubu.pgj() );
				binaryWriter.Write( items[i].ubv.pgj() );
				binaryWriter.Write( items[i].ubw.pgj() );
				binaryWriter.Write( items[i].ubx.pgj() );
			}
		}
	}
	/// <summary>
	/// Each rectangle takes 16 bytes, four EncodeVariant values, which ReadQuadRecords reverses
	/// with ToVariant.
	/// </summary>
	internal BinaryArrayTable( int opCode, TextBoxRect[] items ) : this( opCode, items.Length, 16 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				TextBoxRect cellBound = items[i];
				binaryWriter.Write( EncodeVariant( cellBound.cuo ) );
				binaryWriter.Write( EncodeVariant( cellBound.cup ) );
				binaryWriter.Write( EncodeVariant( cellBound.cuq ) );
				binaryWriter.Write( EncodeVariant( cellBound.cur ) );
			}
		}
	}
	internal BinaryArrayTable( int opCode, Int32[] items ) : this( opCode, items.Length, 4 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				binaryWriter.Write( items[i] );
			}
		}
	}
	/// <summary>
	/// Each segment is stored as 2 bytes, so any bits of the encoded value above 16 are lost;
	/// ReadCompactValues reverses this with DecodePathSegment.
	/// </summary>
	internal BinaryArrayTable( int opCode, ScoreCalculator[] items ) : this( opCode, items.Length, 2 )
	{
		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryWriter binaryWriter = new BinaryWriter( memStream );
			for ( int i = 0; i < items.Length; i++ )
			{
				int val = ShapePathCodec.EncodePathSegment( items[i] );
				binaryWriter.Write( ( UInt16 )val );
			}
		}			
	}

	/// <summary>
	/// iys() is checked against 6 plus count times item size, so it acts as the payload length;
	/// when it is zero, the fields are left as they are and nothing is read.
	/// </summary>
	internal override void ReadFields( BinaryReader reader )
	{
		if ( iys() == 0 )
			return;

		BinTableCount = reader.ReadUInt16();
		BinTableCountMax = reader.ReadUInt16();
		BinTableItemSize = reader.ReadUInt16();

		// An item size of 0xFFF0 is taken to mean 4-byte items, without checking the count against
		// the length.
		if ( BinTableItemSize == 0xFFF0 )
		{
			BinTableItemSize = 4;
		}
		else if ( BinTableCount * BinTableItemSize != ( iys() - 6 ) || !IsEvenCount( BinTableItemSize ) || BinTableCount == 0 || BinTableItemSize == 0 )
		{
			// When the header does not fit the length, the item size is odd, under 2 or over 36,
			// or the count is zero, the stream is rewound to 0. The whole payload, header bytes
			// included, is then read as 4-byte items. For example, length 30 with count 3 and size
			// 10 fails because 30 is not 24, so the size becomes 4 and the count becomes 30 / 4 =
			// 7, and 28 bytes are read.
			reader.BaseStream.Position = 0;

			// Default is for array of int's
			BinTableItemSize = 4;
			BinTableCount = iys() / BinTableItemSize;
			BinTableCountMax = iys() / BinTableItemSize;
		}

		// ReadBytes returns fewer bytes than asked for if the stream ends early.
		BinTable = reader.ReadBytes( BinTableCount * ( int )BinTableItemSize );
	}
	/// <summary>
	/// Returns true only for even values of 2 or more, and only while the stored item size is at
	/// most 36. That stored size is the same value as the argument when ReadFields calls this.
	/// </summary>
	public bool IsEvenCount( int val )
	{
		if ( val < 2 )
			return false;

		if ( BinTableItemSize > 36 )
		{
			return false;
		}

		return val % 2 == 0;
	}

	/// <summary>
	/// Header values above 65535 are truncated by the casts. The total written equals
	/// CountOfBytesInSize only when the buffer holds exactly count times item size bytes.
	/// </summary>
	internal override void WriteFields( BinaryWriter writer )
	{
		writer.Write( ( UInt16 )BinTableCount );
		writer.Write( ( UInt16 )BinTableCountMax );
		writer.Write( ( UInt16 )BinTableItemSize );
		writer.Write( BinTable );
	}

	/// <summary>
	/// A zero count gives null rather than an empty array, and each entry is read as 8 bytes
	/// whatever the stored item size is.
	/// </summary>
	internal GradientColor[] ReadOffsetPairs()
	{
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			GradientColor[] rulerItems = new GradientColor[this.BinTableCount];
			for ( int i = 0; i < rulerItems.Length; i++ )
			{
				GradientColor ruler = new GradientColor();
				ruler.Color = ColorCodec.phb( binaryReader.ReadInt32() );
				ruler.Index = binaryReader.ReadInt32();

				rulerItems[i] = ruler;
			}

			return rulerItems;
		}
	}

	internal IntTriple[] ReadTripleRecords()
	{
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			IntTriple[] tbModItems = new IntTriple[this.BinTableCount];
			for ( int i = 0; i < tbModItems.Length; i++ )
			{
				IntTriple tbModItem = new IntTriple();
				tbModItem.FirstValue = binaryReader.ReadInt32();
				tbModItem.SecondValue = binaryReader.ReadInt32();
				tbModItem.ThirdValue = binaryReader.ReadInt32();

				tbModItems[i] = tbModItem;
			}

			return tbModItems;
		}
	}

	/// <summary>
	/// This is the only reader that looks at the item size. A size of 4 means two Int16 values per
	/// item, used as plain ints; a size of 8 means two Int32 values decoded with ToVariant. Any
	/// other size throws.
	/// </summary>
	internal AttributePair[] ReadShortPairRecords()
	{
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			AttributePair[] items = new AttributePair[BinTableCount];

			int elemSize = BinTableItemSize;

			if ( elemSize == 4 )
			{
				for ( int i = 0; i < items.Length; i++ )
				{
					int first = binaryReader.ReadInt16();
					int second = binaryReader.ReadInt16();
					items[i] = new AttributePair( first, second );
				}
			}
			else if ( elemSize == 8 )
			{
				for ( int i = 0; i < items.Length; i++ )
				{
					int first = binaryReader.ReadInt32();
					int second = binaryReader.ReadInt32();
					items[i] = new AttributePair( ToVariant( first ), ToVariant( second ) );
				}
			}
			else
				throw new InvalidOperationException( BookmarkStart.b( "", 16 ) );

			return items;
		}
	}

	/// <summary>
	/// The first Int32 is a flag word: bits 0x2000 and 0x20 down to 0x01 become booleans, while
	/// bits 0x80 through 0x1000 tell, for each of the last six coordinates, whether it is a
	/// variant. ubq and ubr are always read as variants and then rewrapped from pgj().
	/// </summary>
	internal FlaggedRecord[] ReadFlaggedRecords()
	{ 
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			FlaggedRecord[] border = new FlaggedRecord[this.BinTableCount];
			for ( int i = 0; i < border.Length; i ++  )
			{
				border[i] = new FlaggedRecord();
				int uus = binaryReader.ReadInt32();

				border[i].ubj = ( uus & 0x2000 ) != 0;
				border[i].ubk = ( uus & 0x020 ) != 0;
				border[i].ubl = ( uus & 0x010 ) != 0;
				border[i].ubm = ( uus & 0x008 ) != 0;
				border[i].ubn = ( uus & 0x004 ) != 0;
				border[i].ubp = ( uus & 0x002 ) != 0;
				border[i].ubo = ( uus & 0x001 ) != 0;
					
				border[i].ubq = new DimensionValue( ReadCoordinate( binaryReader, true ).pgj() );
				border[i].ubr = new DimensionValue( ReadCoordinate( binaryReader, true ).pgj() );
				border[i].ubs = ReadCoordinate( binaryReader, ( uus & 0x800 ) != 0 );
				border[i].ubt = ReadCoordinate( binaryReader, ( uus & 0x1000 ) != 0 );
				border[i].ubu = ReadCoordinate( binaryReader, ( uus & 0x080 ) != 0 );
				border[i].ubv = ReadCoordinate( binaryReader, ( uus & 0x0100 ) != 0 );
				border[i].ubw = ReadCoordinate( binaryReader, ( uus & 0x0200 ) != 0 );
				border[i].ubx = ReadCoordinate( binaryReader, ( uus & 0x0400 ) != 0 );
			}

			return border;
		}
	}
	/// <summary>
	/// Reads one raw Int32 and does no sign-bit decoding; the variant flag comes from the caller.
	/// </summary>
	private static CoordinateValue ReadCoordinate( BinaryReader reader, bool isVariant )
	{
		Int32 intVal = reader.ReadInt32();
		return new CoordinateValue( intVal, isVariant );
	}

	/// <summary>
	/// Unlike the other readers, this one tests item size rather than count. A new BinaryReader is
	/// made on each pass, but it shares the one stream, so reading carries on from where the last
	/// item ended.
	/// </summary>
	internal TextBoxRect[] ReadQuadRecords()
	{
		if ( this.BinTableItemSize == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			TextBoxRect[] items = new TextBoxRect[BinTableCount];
			for ( int i = 0; i < BinTableCount; i++ )
			{
				BinaryReader binaryReader = new BinaryReader( memStream );

				TextBoxRect rect = new TextBoxRect();
				rect.cuo = ToVariant( binaryReader.ReadInt32() );
				rect.cup = ToVariant( binaryReader.ReadInt32() );
				rect.cuq = ToVariant( binaryReader.ReadInt32() );
				rect.cur = ToVariant( binaryReader.ReadInt32() );

				items[i] = rect;
			}

			return items;
		}
	}

	/// <summary>
	/// Sets the sign bit only for a variant whose value is 0 to 127. Variant 5 becomes 0x80000005,
	/// but variant 200 is stored as plain 200 and ToVariant reads it back as a non-variant.
	/// </summary>
	internal static int EncodeVariant( CoordinateValue arg )
	{
		int toRet = arg.pgj();
		if ( arg.pgi() && IsOneByteInt( toRet ) )
			toRet |= int.MinValue;

		return toRet;
	}
	/// <summary>
	/// A value with the sign bit set whose lower 31 bits exceed 127 stays a negative non-variant;
	/// for example, -1 masks to 0x7FFFFFFF and so is returned unchanged.
	/// </summary>
	internal static CoordinateValue ToVariant( Int32 val )
	{
		// If the sign bit is one, clear it and say it was set.
		if ( ( val & int.MinValue ) != 0 )
		{
			int cleared = val & int.MaxValue;
			if ( IsOneByteInt( cleared ) )
				return new CoordinateValue( cleared, true );
		}

		return new CoordinateValue( val, false );
	}
	private static bool IsOneByteInt( Int32 arg )
	{
		return ( 0 <= arg && arg <= 0x7F );
	}

	
	/// <summary>
	/// Each entry takes 8 bytes: a byte cast to GlyphKind, a byte, then three Int16 values,
	/// mirroring the matching constructor.
	/// </summary>
	internal FormulaEntry[] ReadMixedRecords()
	{
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			FormulaEntry[] items = new FormulaEntry[BinTableCount];
			for ( int i = 0; i < items.Length; i++ )
			{
				FormulaEntry entry = new FormulaEntry();
				entry.kbv = (GlyphKind)binaryReader.ReadByte();
				entry.kbw = binaryReader.ReadByte();
				entry.kbx = binaryReader.ReadInt16();
				entry.kby = binaryReader.ReadInt16();
				entry.kbz = binaryReader.ReadInt16();

				items[i] = entry;
			}

			return items;
		}
	}
	/// <summary>
	/// Each item is an unsigned 16-bit value passed to ShapePathCodec.DecodePathSegment.
	/// </summary>
	internal ScoreCalculator[] ReadCompactValues()
	{
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			var items = new ScoreCalculator[BinTableCount];
			for ( int i = 0; i < items.Length; i++ )
			{
				int val = binaryReader.ReadUInt16();
				items[i] = ShapePathCodec.DecodePathSegment( val );
			}
			return items;
		}
	}

	/// <summary>
	/// Reads 4 bytes per item, which is also the layout the ReadFields fallback sets up.
	/// </summary>
	internal int[] ReadIntArray()
	{
		if ( this.BinTableCount == 0 )
			return null;

		using ( MemoryStream memStream = new MemoryStream( BinTable ) )
		{
			BinaryReader binaryReader = new BinaryReader( memStream );

			int[] shorts = new int[BinTableCount];
			for ( int i = 0; i < shorts.Length; i++ )
				shorts[i] = binaryReader.ReadInt32();

			return shorts;
		}
	}
}
