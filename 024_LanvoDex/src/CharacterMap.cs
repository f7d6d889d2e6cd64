/*
 * Reads and writes a character-to-glyph mapping laid out like a TrueType/OpenType cmap format 12
 * subtable. Read expands each (start, end, first glyph) group into one builder entry per code.
 * Write emits every entry of ige back as its own single-code group. The language value read from
 * the header is carried as Flags.
 */
using System;


internal class CharacterMap : TableBase
{
	private int flags;


	public CharacterMap( int platformId, int encodingId, TableBuilder map, int flags ) : base(platformId,encodingId,map)
	{
		this.flags = flags;
	}


	public int Flags
	{
		get
		{
			return flags;
		}
	}
	
//*******************************		READ		************************************

	public static CharacterMap Read( ByteReader reader, TableHeader header )
	{
		int pp = 14;

		// Seeks to header.aocg and discards the first three values read; only language and
		// groupCount are kept.
		reader.ymq.Position = header.aocg;
		reader.ymv();
		reader.ymv();
		reader.ymr();
		int				language = reader.ymr();
		int				groupCount = reader.ymr();
		
		TableBuilder			result = new TableBuilder();
		// Starting at -1 lets the first group begin at code 0; after that, each start must exceed
		// the previous end.
		int				previousEnd = -1;

		for ( int group = 0; group < groupCount; ++group )
		{
			int entryStart = reader.ymr();
			int entryEnd = reader.ymr();
			int glyphIndex = reader.ymr();

			// groups are sorted by start code, do not overlap and stay within the Unicode code space
			if ( entryStart > entryEnd || entryStart < 0 || glyphIndex < 0 || entryStart <= previousEnd || entryEnd > 0x10FFFF )
				throw new InvalidOperationException( LanvoDex.Actions.PdfNamedAction.b("\x23\x2d\x38\x29\x53\x34\x2c\x34\x2c\x30\x38\x2f\x23\x33\x6f\x36\x38\x27\x24\x31\x38\x26\x27\x24\x31\x69\x26\x2c\x28\x38\x61\x24\x59\x28\x23\x3f\x26\x34", pp) );

			previousEnd = entryEnd;

			// Glyph indices rise with the code: group 0x41–0x43 starting at glyph 5 maps 0x41→5,
			// 0x42→6 and 0x43→7.
			for ( int aGlyphCode = entryStart; aGlyphCode <= entryEnd; ++aGlyphCode )
			{
				result.ahoe( aGlyphCode, glyphIndex++ );
			}
		}

		// This is added after every group, so 0xFFFF maps to glyph 0 without going through the
		// overlap check.
		result.ahoe( 65535, 0 );

		return new CharacterMap( header.aocd, header.aoce, result, language );
	}




//*******************************		WRITE		************************************

	public override void Write( ByteWriter writer )
	{
		writer.ymo( 12 );
		writer.ymo( 0 );

		// Length is a 16-byte header plus 12 bytes per group; three entries give 16 + 36 = 52.
		writer.ymm( 16 + 12 * ige.ahob() );
		writer.ymm( flags );

		writer.ymm( ige.ahob() );
		
		for ( int i = 0; i < ige.ahob(); ++i )
		{
			// Each entry becomes a group whose start and end are both ahoh(i), with ahoe(i) as its
			// glyph.
			int		glyphId = ige.ahoh(i);
			int		glyphCode = (int)ige.ahoe(i);
			writer.ymm( glyphId );
			writer.ymm( glyphId );
			writer.ymm( glyphCode );
		}
	}
}
