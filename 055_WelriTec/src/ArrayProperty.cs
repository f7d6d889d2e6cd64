/*
 * Stores an array of fixed-size elements as raw bytes behind a six-byte header of three 16-bit
 * values: the element count twice, then the element size. Each typed constructor fixes the element
 * size, sizes the record through GetTotalSize and packs its input in order into data. Read loads
 * the header and bytes from a stream, Write emits them again, and each Read* method unpacks data
 * into one typed array. DecodeFlaggedInt and EncodeFlaggedInt convert between CoordinateValue and
 * an int whose high bit marks flagged small values.
 */
using System;
using System.IO;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ArrayProperty : SerializableRecord
{
	/// <summary>
	/// Top bit of a 32-bit int; the unchecked cast makes it int.MinValue, used as the flag bit for
	/// small values.
	/// </summary>
	private const int HasExtendedArrayValue	= unchecked((int)0x80000000);
	/// <summary>
	/// cnt and cnt2 both hold the element count and are written as the first two header fields; n16
	/// is the element size in bytes.
	/// </summary>
	private int cnt, cnt2, n16;
	/// <summary>
	/// Packed element bytes, cnt times n16 long once a typed constructor or Read has set them.
	/// </summary>
	private byte[] data;

	/// <summary>
	/// Passes only to the base, leaving data unset until Read fills it.
	/// </summary>
	internal ArrayProperty(int propId, int value) : base(propId, value) {}

	/// <summary>
	/// Shared by the typed constructors: records count and size and allocates the zeroed buffer
	/// they then write into.
	/// </summary>
	private ArrayProperty(int propId, int nCount, int rElSize) : base(propId, GetTotalSize(nCount, rElSize))
	{
		cnt = nCount;
		cnt2 = nCount;
		n16 = rElSize;

		data = new byte[n16*cnt];
	}

	private static int GetTotalSize(int nCount, int rElSize)
	{
		// Six header bytes plus the elements; for example 3 elements of 8 bytes give 30.
		return 6 + nCount*rElSize;
	}

	internal ArrayProperty(int propId, TaggedValue[] kp) : this(propId, kp.Length, 8)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < kp.Length; i++)
			{
				// Eight bytes per element: the first member after ColorConverter.ᜀ, then the
				// second member.
				wri.Write(ColorConverter.ᜀ(kp[i].ᜀ));
				wri.Write(kp[i].ᜁ);
			}
		}
	}

	internal ArrayProperty(int propId, IntTriplet[] kp) : this(propId, kp.Length, 12)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < kp.Length; i++)
			{
				wri.Write(kp[i].First);
				wri.Write(kp[i].Second);
				wri.Write(kp[i].Third);
			}
		}
	}

	internal ArrayProperty(int propId, AdjustmentItem[] pt) : this(propId, pt.Length, 8)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < pt.Length; i++)
			{
				// Each coordinate goes through DecodeFlaggedInt so flagged small values carry the
				// high bit, matching the 8-byte branch of ReadPointPairs.
				wri.Write(DecodeFlaggedInt(pt[i].GetFirst()));
				wri.Write(DecodeFlaggedInt(pt[i].GetSecond()));
			}
		}
	}

	internal ArrayProperty(int propId, ShapeOperationRecord[] op) : this(propId, op.Length, 8)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < op.Length; i++)
			{
				// One byte, one byte and three shorts make the 8-byte element that
				// ReadShapeOperations reads back in the same order.
				wri.Write((byte)op[i].his);
				wri.Write((byte)op[i].hit);
				wri.Write((short)op[i].hiu);
				wri.Write((short)op[i].ᜃ);
				wri.Write((short)op[i].ᜄ);
			}
		}
	}

	internal ArrayProperty(int propId, sprᷙ[] lay) : this(propId, lay.Length, 36)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < lay.Length; i++)
			{
				// Nine values per element fill the 36 bytes; ReadShapeFlags reads them back as
				// nine 32-bit values.
				wri.Write(lay[i].ᜀ());
				wri.Write(lay[i].ᜇ.ᜁ());
				wri.Write(lay[i].ᜈ.ᜁ());
				wri.Write( lay[i].ᜉ.ᜂ() );
				wri.Write( lay[i].ᜊ.ᜂ() );
				wri.Write( lay[i].ᜋ.ᜂ() );
				wri.Write( lay[i].ᜌ.ᜂ() );
				wri.Write( lay[i].ᜍ.ᜂ() );
				wri.Write( lay[i].ᜎ.ᜂ() );
			}
		}
	}

	internal ArrayProperty(int propId, ValueQuad[] ats) : this(propId, ats.Length, 16)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < ats.Length; i++)
			{
			    ValueQuad av = ats[i];
                // Four flagged 32-bit values per element, read back by ReadValueQuads in the same
                // order.
                wri.Write(DecodeFlaggedInt(av.ᜀ));
                wri.Write(DecodeFlaggedInt(av.ᜁ));
                wri.Write(DecodeFlaggedInt(av.ᜂ));
                wri.Write(DecodeFlaggedInt(av.ᜃ));
            }
		}
    }

	internal ArrayProperty(int propId, int[] val) : this(propId, val.Length, 4)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < val.Length; i++)
			{
				wri.Write(val[i]);
			}
		}
	}

	internal ArrayProperty(int propId, PathSegment2[] udv) : this(propId, udv.Length, 2)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryWriter wri = new BinaryWriter(stream);

			for (int i = 0; i < udv.Length; i++)
			{
				// Each segment becomes one 16-bit code, so elements are two bytes.
				int val = ShortCodeConverter.ᜀ(udv[i]);
				wri.Write( (ushort) val );
			}
		}
	}

	internal override void Read(BinaryReader reader)
	{
		// A record with no reported size has no header or elements to read.
		if (GetDepth() == 0)
			return;

		cnt = reader.ReadUInt16();
		cnt2 = reader.ReadUInt16();
		n16 = reader.ReadUInt16();

		// An element size of 0xFFF0 is read as 4 and the header count is kept as given.
		if (n16 == 0xFFF0)
		{
			n16 = 4;
		}
		else if (cnt * n16 != GetDepth() - 6 || !IsValidEvenSize(n16) || cnt == 0 || n16 == 0)
		{
			// When the header does not fit the reported size, the count is zero, or the size is
			// odd or outside 2 to 36, the stream is rewound to position 0 and all GetDepth() bytes
			// are taken as 4-byte elements; a size of 20 gives 5 elements, while a size of 30 with
			// count 3 and element size 8 passes because 3 times 8 equals 30 minus 6.
			reader.BaseStream.Position = 0;
			n16 = 4;
			cnt = GetDepth() / n16;
			cnt2 = GetDepth() / n16;
		}

		// Returns fewer bytes than cnt times n16 if the stream ends first.
		data = reader.ReadBytes(cnt * n16);
	}

	public bool IsValidEvenSize(int rEleSize)
	{
		// With Read passing n16, only even sizes from 2 to 36 pass.
		if (rEleSize < 2 || n16 > 36)
			return false;

		return (rEleSize % 2) == 0;
	}

	internal override void Write(BinaryWriter writer)
	{
		// Header fields go out as 16-bit values, matching the three reads in Read.
		writer.Write((short)cnt);
		writer.Write((short)cnt2);
		writer.Write((short)n16);
		writer.Write(data);
	}

	internal TaggedValue[] ReadIndexedPairs()
	{
		// A zero count gives null rather than an empty array.
		if (cnt == 0)
			return null;

		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryReader rdr = new BinaryReader(stream);

			TaggedValue[] ppb = new TaggedValue[cnt];

			for (int i = 0; i < cnt; i++)
			{
				TaggedValue pb = new TaggedValue();
				// The first Int32 goes through ColorConverter.ᜀ, as in the TaggedValue
				// constructor.
				pb.ᜀ = ColorConverter.ᜀ(rdr.ReadInt32());
				pb.ᜁ = rdr.ReadInt32();
				ppb[i] = pb;
			}

			return ppb;
		}
	}

	internal IntTriplet[] ReadIntTriples()
	{
		if (cnt == 0)
			return null;

		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryReader rdr = new BinaryReader(stream);

			IntTriplet[] ppb = new IntTriplet[cnt];

			for (int i = 0; i < cnt; i++)
			{
				IntTriplet pb = new IntTriplet();
				pb.First = rdr.ReadInt32();
				pb.Second = rdr.ReadInt32();
				pb.Third = rdr.ReadInt32();
				ppb[i] = pb;
			}

			return ppb;
		}
	}

   internal AdjustmentItem[] ReadPointPairs()
   {
   	    if( cnt == 0 )
   	        return null;

   	    using (MemoryStream stream = new MemoryStream(data))
   	    {
   	        BinaryReader rdr = new BinaryReader(stream);

   	        AdjustmentItem[] pts = new AdjustmentItem[cnt];

            // The element size picks the layout: 4 means two plain Int16 values, 8 means two
            // flagged Int32 values, and any other size throws.
            int ks = n16;

            if(ks == 4)
            {
            	for (int i = 0; i < cnt; i++)
            	{
            	    short nd = rdr.ReadInt16();
            	    short ndd =rdr.ReadInt16();

            	    pts[i] = new AdjustmentItem(nd , ndd );
                }
            }
            else
            {
            	if( ks != 8 )
            		throw new InvalidOperationException( WelriTec.Collections.ColumnCollection.b(string.Empty, 19) );

            	for (int i = 0; i < cnt; i++)
            	{
            	    int nd = rdr.ReadInt32();
            	    int ndd = rdr.ReadInt32();

            	    // EncodeFlaggedInt turns a high-bit value whose remainder is 0 to 127 back
            	    // into a flagged coordinate.
            	    pts[i] = new AdjustmentItem( EncodeFlaggedInt( nd ), EncodeFlaggedInt( ndd ) );
            	}
            }

            return pts;
   	    }
   	}

    internal sprᷙ[] ReadShapeFlags()
    {
    	if( cnt == 0 )
    	    return null;

    	using (MemoryStream stream = new MemoryStream(data))
    	{
    	    BinaryReader rdr = new BinaryReader(stream);

    	    sprᷙ[] nts = new sprᷙ[cnt];

    	    for (int i = 0; i < cnt; i++)
    	    {
    	        sprᷙ nt = new sprᷙ();
    	        // The first 32 bits are a bit set: seven bits become booleans and six more mark
    	        // which of the last six coordinates are flagged.
    	        int flags = rdr.ReadInt32();
    	        nt.koy = ( flags & 0x2000 ) != 0;
    	        nt.ᜁ = ( flags & 0x20 ) != 0;
    	        nt.ᜂ = ( flags & 0x10 ) != 0;
    	        nt.ᜃ = ( flags & 0x8 ) != 0;
    	        nt.ᜄ = ( flags & 0x4) != 0;
    	        nt.ᜆ = ( flags & 0x2 ) != 0;
    	        nt.ᜅ = ( flags & 0x1 ) != 0;
    	        // The first two coordinates are read as flagged, but only their level is kept,
    	        // wrapped in a Boundary.
    	        nt.ᜇ = new Boundary( ReadCoordinate( rdr, true).GetLevel() );
    	        nt.ᜈ = new Boundary( ReadCoordinate( rdr, true).GetLevel() );
    	        nt.ᜉ = ReadCoordinate( rdr, ( flags & 0x800) != 0 );
    	        nt.ᜊ = ReadCoordinate( rdr, ( flags & 0x1000 ) != 0 );
    	        nt.ᜋ = ReadCoordinate( rdr, ( flags & 0x80 ) != 0 );
    	        nt.ᜌ = ReadCoordinate( rdr, ( flags & 0x100 ) != 0 );
    	        nt.ᜍ = ReadCoordinate( rdr, ( flags & 0x200 ) != 0 );
    	        nt.ᜎ = ReadCoordinate( rdr, ( flags & 0x400 ) != 0 );
    	        nts[i] = nt;
    	    }

    	    return nts;
    	}
    }

    private static CoordinateValue ReadCoordinate( BinaryReader rdr, bool isFixed )
	{
		int val = rdr.ReadInt32();
		return new CoordinateValue( val, isFixed );
	}

    internal ValueQuad[] ReadValueQuads()
	{
		// Only a zero element size gives null; a zero count yields an empty array.
		if( n16 == 0 )
			return null;

		using (MemoryStream stream = new MemoryStream(data))
		{
			ValueQuad[] shs = new ValueQuad[cnt];

			for (int i = 0; i < cnt; i++)
			{
				// Each new reader shares the one stream, so every element continues where the
				// previous one ended.
				BinaryReader rdr2 = new BinaryReader(stream);
				ValueQuad sh = new ValueQuad();
				sh.ᜀ = EncodeFlaggedInt( rdr2.ReadInt32() );
				sh.ᜁ = EncodeFlaggedInt( rdr2.ReadInt32() );
				sh.ᜂ = EncodeFlaggedInt( rdr2.ReadInt32() );
                sh.ᜃ = EncodeFlaggedInt( rdr2.ReadInt32() );
				shs[i] = sh;
			}
			return shs;
		}
	}

	/// <summary>
	/// Adds the high bit only for enabled coordinates whose level is 0 to 127; an enabled level 5
	/// gives 0x80000005, while an enabled 200 stays 200.
	/// </summary>
	internal static int DecodeFlaggedInt( CoordinateValue mi )
	{
		int val = mi.GetLevel();

		if( mi.IsEnabled() && IsSmallIndex( val ) )
			val |= HasExtendedArrayValue;

		return val;
	}

	internal static CoordinateValue EncodeFlaggedInt( int val )
	{
		// With the high bit set and a remainder of 0 to 127 the result is a flagged coordinate of
		// that remainder, so 0x80000005 gives 5 flagged; otherwise the whole value is kept
		// unflagged.
		if( ( val & HasExtendedArrayValue ) != 0 )
		{
			int flags = val & 0x7FFFFFFF;

			if( IsSmallIndex( flags ) )
				return new CoordinateValue( flags, true );
			else
				return new CoordinateValue( val, false );
		}
        else
		{
			return new CoordinateValue( val, false );
		}
	}

	private static bool IsSmallIndex( int val )
	{
		if( val >= 0 )
		{
			if( val <= 127 )
				return true;
			else
				return false;
		}

		return false;
	}

	internal ShapeOperationRecord[] ReadShapeOperations()
	{
		if (cnt == 0)
			return null;

		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryReader rdr = new BinaryReader(stream);

			ShapeOperationRecord[] pts = new ShapeOperationRecord[cnt];

			for (int i = 0; i < cnt; i++)
			{
				ShapeOperationRecord pt = new ShapeOperationRecord();
				// Same order as the ShapeOperationRecord constructor: an Operation byte, one byte,
				// then three Int16 values.
				pt.his = (Operation) rdr.ReadByte();
				pt.hit = rdr.ReadByte();
				pt.hiu = rdr.ReadInt16();
				pt.ᜃ = rdr.ReadInt16();
				pt.ᜄ = rdr.ReadInt16();
				pts[i] = pt;
			}

			return pts;
		}
	}

	internal PathSegment2[] ReadShortCodes()
	{
		if( cnt == 0 )
			return null;

		using (MemoryStream stream = new MemoryStream(data))
		{
			BinaryReader rdr = new BinaryReader(stream);

			PathSegment2[] gt = new PathSegment2[cnt];

			for (int i = 0; i < cnt; i++)
			{
				// Each 16-bit code maps back to a segment through ShortCodeConverter.ᜀ.
				int val = rdr.ReadUInt16();
                gt[i] = ShortCodeConverter.ᜀ( val );
			}

			return gt;
		}
	}
}
