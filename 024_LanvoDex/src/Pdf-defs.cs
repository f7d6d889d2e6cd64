using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

#if LANVODEX_024_IMAGE_BOUNDS_COPY // DpiRect: a third copy of the image bounds-and-resolution result 062 ImageBounds (spr.cs; X/Y/Right/Bottom/Width/Height, DpiX/DpiY/UsesDefaultDpi, scaled sizes, Empty/Create/FromCorners in the same order), named only by 024 files that are not built
internal class DpiRect
{
	private readonly int height;
	private readonly double dpiX;
	private readonly bool usesDefaultDpi;
	private readonly int x;
	private readonly int y;
	private readonly double dpiY;
	private readonly int width;

	private DpiRect( int x, int y, int width, int height, double dpiX, double dpiY )
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.dpiX = dpiX;
		this.dpiY = dpiY;
		// A zero resolution on either axis replaces both with 96, so widths still convert;
		// UsesDefaultDpi reports the substitution.
		if( dpiX == 0 || dpiY == 0 )
		{
			usesDefaultDpi = true;
			this.dpiX = 96d;
			this.dpiY = 96d;
		}
	}

	public int X()
	{
		return x;
	}

	public int Y()
	{
		return y;
	}

	public int Right()
	{
		return X() + Width();
	}

	public int Bottom()
	{
		return Y() + Height();
	}

	public int Width()
	{
		return width;
	}

	public int Height()
	{
		return height;
	}

	public double DpiX()
	{
		return dpiX;
	}

	public double DpiY()
	{
		return dpiY;
	}

	public bool UsesDefaultDpi()
	{
		return usesDefaultDpi;
	}

	public double WidthInches()
	{
		return UnitConverter.ScaleToPoints( width, dpiX );
	}

	public double HeightInches()
	{
		return UnitConverter.ScaleToPoints( height, dpiY );
	}

	public int RoundedWidthInches()
	{
		return UnitConverter.PointsToEmuRounded( WidthInches() );
	}

	public int RoundedHeightInches()
	{
		return UnitConverter.PointsToEmuRounded( HeightInches() );
	}

	public int ScaledWidth()
	{
		return UnitConverter.ToTwipsRounded( Width(), DpiX() );
	}

	public int ScaledHeight()
	{
		return UnitConverter.ToTwipsRounded( Height(), DpiY() );
	}

	public Size AsSize()
	{
		return new Size( width, height );
	}

	public SizeF AsSizeF()
	{
		return new SizeF( width, height );
	}

	public static DpiRect Empty()
	{
		return new DpiRect( 0, 0, 0, 0, 0, 0 );
	}

	public static DpiRect Create( int width, int height, double dpiX, double dpiY )
	{
		return new DpiRect( 0, 0, width, height, dpiX, dpiY );
	}

	public static DpiRect FromCorners( int left, int top, int right, int bottom, double dpiX, double dpiY )
	{
		// Width and height are right minus left and bottom minus top; reversed corners give
		// negative sizes, which are kept as is.
		int width = right - left;
		int height = bottom - top;

		return new DpiRect( left, top, width, height, dpiX, dpiY );
	}

	public static DpiRect FromCorners( int left, int top, int right, int bottom, int resolutionX, int resolutionY )
	{
		int width = right - left;
		int height = bottom - top;
		// Here dpi is derived from the pixel extent divided by the converted resolution; zero
		// resolution leaves dpi 0, which the constructor turns into 96.
		double dpiX = resolutionX != 0 ? width / UnitConverter.EmuToInches( resolutionX ) : 0;
		double dpiY = resolutionY != 0 ? height / UnitConverter.EmuToInches( resolutionY ) : 0;

		return new DpiRect( left, top, width, height, dpiX, dpiY );
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // ChunkCodec: the TrueType push-instruction reader/writer, named only by 024 PackedStreamWriter.cs, which is not built; its reader steps back through BigEndianReader.get_BaseStream(), a stream the built BigEndianReader does not hand out
internal class ChunkCodec
{
	private const short NpushB = 64;
	private const short NpushW = 65;
	private const short PushBFirst = 176;
	private const short PushBLast = 183;
	private const short PushWFirst = 184;
	private const short PushWLast = 191;

	internal static int[] ReadItems( BigEndianReader reader )
	{
		IntList2 items = new IntList2();
		while( true )
		{
			short code = reader.ReadByte();
			bool words;
			int count;
			if( code == NpushB )
			{
				words = false;
				count = reader.ReadByte();
			}
			else if( code == NpushW )
			{
				words = true;
				count = reader.ReadByte();
			}
			else if( PushBFirst <= code && code <= PushBLast )
			{
				words = false;
				// One-byte forms carry their count in the opcode: 176 pushes one byte, 183 pushes
				// eight.
				count = code - PushBFirst + 1;
			}
			else if( PushWFirst <= code && code <= PushWLast )
			{
				words = true;
				count = code - PushWFirst + 1;
			}
			else
			{
				// Step back one byte so the non-push opcode stays unread for the next reader; the
				// loop only ends on such a byte, so a run with no trailing instruction reads past
				// the stream end.
				reader.get_BaseStream().Position -= 1;
				return items.ToArray();
			}

			for( int i = 0; i < count; i++ )
			{
				// Byte values are unsigned 0 to 255; word values are read as signed 16-bit, so
				// 0xFFFF becomes -1.
				short value = words ? reader.ReadInt16() : reader.ReadByte();
				items.Add( value );
			}
		}
	}

	public static void WriteShortArray( BigEndianWriter writer, short[] values )
	{
		int index = 0;
		while( index < values.Length )
		{
			// A count byte holds at most 255, so longer arrays are split, e.g. 600 values become
			// runs of 255, 255 and 90.
			int count = Math.Min( 255, values.Length - index );
			// Always uses the word form, even when every value would fit in a byte; an empty array
			// writes nothing.
			WriteNpushW( writer, count );
			for( int i = 0; i < count; i++ )
				writer.WriteUInt16( values[ index++ ] );
		}
	}

	private static void WriteNpushW( BigEndianWriter writer, int count )
	{
		writer.WriteByte( ( byte )NpushW );
		writer.WriteByte( ( byte )count );
	}
}
#endif

#if LANVODEX_024_GLYF_RECORD_COPY // Record2: 024's copy of the glyf record base 062 GlyphRecord (spr.cs; Read picks the composite or simple glyph by the sign of the contour count: 062 CompositeGlyphRecord / GlyphTable); named only by its simple glyph 024 CompoundGlyph.cs (out, A.props)
internal abstract class Record2
{
	public short Tag;
	public short Level;
	public short Index;
	public short Flags;
	public short Count;

	public bool HasNoTag()
	{
		return Tag == 0;
	}

	public virtual void Write( BigEndianWriter writer )
	{
		// Field order here is Tag, Index, Count, Level, Flags, not the declaration order.
		writer.WriteInt16( Tag );
		writer.WriteInt16( Index );
		writer.WriteInt16( Count );
		writer.WriteInt16( Level );
		writer.WriteInt16( Flags );
	}

	public static Record2 Read( BigEndianReader reader )
	{
		short num = reader.ReadInt16();
		// Peek only: rewind so the chosen reader sees the whole header, including this first
		// field.
		reader.get_BaseStream().Position -= 2;
		// A negative first field selects the flagged record layout; zero or positive selects the
		// glyph layout.
		if( num < 0 )
			return FlaggedRecord.alli( reader );
		return CompoundGlyph.ReadGlyph( reader );
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // Section2: a numbered table section (position, level, ActionVisitor resources) written through BigEndianWriter(Stream), which the built in-memory BigEndianWriter(int) is not; named by no compiled file (015 FenteRa.8 IElementVisitor2's Section2 is a document section, under #if)
internal abstract class Section2
{
	private readonly ActionVisitor resources;
	private readonly int level;
	private readonly int position;
	public abstract void __nef2d127de37b942baad06145( BigEndianWriter writer );

	protected Section2( int position, int level, ActionVisitor resources )
	{
		this.position = position;
		this.level = level;
		this.resources = resources;
	}

	public int Level()
	{
		return level;
	}

	public int Position()
	{
		return position;
	}

	public ActionVisitor Resources()
	{
		return resources;
	}

	public byte[] Encode()
	{
		using( MemoryStream memoryStream = new MemoryStream() )
		{
			BigEndianWriter writer = new BigEndianWriter( memoryStream );
			__nef2d127de37b942baad06145( writer );
			return memoryStream.ToArray();
		}
	}
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class ListMatcher : Matcher
{
	private readonly IList<string> names;
	private readonly IList<KeyValuePair<string, string>> pairs;
	private readonly bool namesMatchDefault;
	private readonly bool pairsMatchDefault;

	public ListMatcher( IEnumerable<string> names, string defaultName )
	{
		this.names = new List<string>( names );
		pairs = null;
		// A list containing the default name matches every node, so the lookup per node is
		// skipped.
		namesMatchDefault = this.names.Contains( defaultName );
	}

	public ListMatcher( IEnumerable<KeyValuePair<string, string>> pairs, string defaultName )
	{
		names = null;
		this.pairs = new List<KeyValuePair<string, string>>( pairs );
		// Pairs match the default only when both key and value equal the default name.
		pairsMatchDefault = this.pairs.Contains( new KeyValuePair<string, string>( defaultName, defaultName ) );
	}

	public ListMatcher( string name, string defaultName )
		: this( new List<string>(), defaultName )
	{
		names.Add( name );
		// Recomputed because the chained constructor saw an empty list and set false.
		namesMatchDefault = name == defaultName;
	}

	public ListMatcher( string key, string value, string defaultName )
		: this( new List<KeyValuePair<string, string>>(), defaultName )
	{
		pairs.Add( new KeyValuePair<string, string>( key, value ) );
		pairsMatchDefault = value == defaultName && key == defaultName;
	}

	public virtual short __n5feceb66ffc86f38d952786c( Node3 node )
	{
		if( names != null )
		{
			// Returns 1 for a match and 3 for no match; the default shortcut wins before the node
			// is inspected.
			if( namesMatchDefault )
				return 1;
			return names.Contains( node.Text() ) ? ( short )1 : ( short )3;
		}

		// Node key and value are read even when the default shortcut returns straight after.
		KeyValuePair<string, string> pair = new KeyValuePair<string, string>( node.__na665a45920422f9d417e4867(), node.jna() );
		if( pairsMatchDefault )
			return 1;
		return pairs.Contains( pair ) ? ( short )1 : ( short )3;
	}
}
#endif

#if LANVODEX_HTML_DOM_GROUP // EntityReferenceNode: out with the HTML DOM group (named by nothing the public front reaches)
internal class EntityReferenceNode : Node3
{
	private string entityName;

	internal EntityReferenceNode( string name, Document2 document )
		: base( document )
	{
		// The name is stored as returned by the document's name table rather than as passed in.
		entityName = jmy().ajlt().Add( name );
	}

	public override string Text()
	{
		return entityName;
	}

	public override string Name()
	{
		return entityName;
	}

	public override LanvoDex.General.Paper.Dom.NodeType __nb1556dea32e9d0cdbfed038f()
	{
		return LanvoDex.General.Paper.Dom.NodeType.EntityReference;
	}

	public override Node3 __nb1556dea32e9d0cdbfed038f( bool deep )
	{
		// The deep flag is ignored; a copy is a fresh reference with the same name from the
		// document.
		return jmy().ajme( entityName );
	}
}
#endif
