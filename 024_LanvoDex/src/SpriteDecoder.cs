/*
 * Reads and writes a format 4 character-to-glyph table. Decode seeks to the subtable, reads the
 * header, the four segment arrays and the trailing glyph ids, then resolves every code in each
 * segment to a glyph. The resulting map goes to the constructor, which filters it. WriteContent
 * emits the stored map as one single-code segment per entry, adding a closing 65535 segment when
 * that code is absent.
 */
using System;

internal class SpriteDecoder : Segment2
{
	private readonly int language;

	public SpriteDecoder(int tableIndex, int tableOffset, HostContext startGlyphId2Index, int language)
		: base(tableIndex, tableOffset, FilterCodes(startGlyphId2Index))
	{
		this.language = language;
	}

	public int RowPadding
	{
		get
		{
			return language;
		}
	}

	/// <summary>
	/// Copies entries in index order and stops at the first code CharCodec.ᜀ accepts, so all later
	/// entries are dropped even if they would pass.
	/// </summary>
	private static HostContext FilterCodes(HostContext source)
	{
		HostContext map = new HostContext();
		for (int i = 0; i < source.ᜆ(); i++)
		{
			int code = source.ᜅ(i);
			if (CharCodec.ᜀ(code))
			{
				break;
			}
			map.ᜂ(code, source.ᜁ(i));
		}
		return map;
	}

	public static SpriteDecoder Decode(FontDataReader2 reader, TextPosition position)
	{
		HostContext map = new HostContext();
		reader.ᜃ().Position = position.Offset();
		reader.ᜉ();
		int num = reader.ᜉ();
		int num2 = reader.ᜉ();
		int num3 = reader.ᜉ();
		reader.ᜉ();
		reader.ᜉ();
		reader.ᜉ();
		// num3 is twice the segment count, so num4 is the segment count.
		int num4 = num3 / 2;
		int[] endCodes = ReadUnsigned(reader, num4);
		// Skips the padding word between the end-code and start-code arrays.
		reader.ᜉ();
		int[] startCodes = ReadUnsigned(reader, num4);
		int[] deltas = ReadSigned(reader, num4);
		int[] rangeOffsets = ReadUnsigned(reader, num4);
		// glyphIds run from here to the subtable end given by num; the count is then capped to
		// what the stream still holds and floored at zero.
		int end = (int)position.Offset() + num;
		int remaining = end - (int)reader.ᜃ().Position;
		int glyphCount = remaining / 2;
		if (end + 4 <= reader.ᜃ().Length)
		{
			glyphCount += 2;
		}
		long available = (reader.ᜃ().Length - reader.ᜃ().Position) / 2;
		if (glyphCount > available)
		{
			glyphCount = (int)Math.Max(0L, available);
		}
		if (glyphCount < 0)
		{
			glyphCount = 0;
		}
		int[] glyphIds = ReadUnsigned(reader, glyphCount);
		for (int i = 0; i < num4; i++)
		{
			for (int code = startCodes[i]; code <= endCodes[i]; code++)
			{
				int glyph;
				if (code == 65535)
				{
					glyph = 0;
				}
				else
				{
					int rangeOffset = rangeOffsets[i];
					if (rangeOffset == 0)
					{
						glyph = (code + deltas[i]) & 0xFFFF;
						if (glyph == 65535)
						{
							glyph = 0;
						}
					}
					else if (rangeOffset == 65535)
					{
						glyph = 0;
					}
					else
					{
						// Converts the byte offset from rangeOffsets[i] into an index into
						// glyphIds. With num4 = 3, i = 1, rangeOffset = 4 and a code two past the
						// start: 2 + 2 - 3 + 1 = 2.
						int index = rangeOffset / 2 + (code - startCodes[i]) - num4 + i;
						if (index < 0 || index >= glyphIds.Length)
						{
							glyph = 0;
						}
						else
						{
							glyph = glyphIds[index];
							// Glyph 0 read from the array stays 0; other ids get the segment delta
							// modulo 65536.
							if (glyph != 0)
							{
								glyph = (glyph + deltas[i]) & 0xFFFF;
							}
						}
					}
				}
				map.ᜁ(code, glyph);
			}
		}
		return new SpriteDecoder(position.Line(), position.Column(), map, num2);
	}

	private static int[] ReadUnsigned(FontDataReader2 reader, int num)
	{
		int[] array = new int[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = reader.ᜉ();
		}
		return array;
	}

	private static int[] ReadSigned(FontDataReader2 reader, int num)
	{
		int[] array = new int[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = reader.ᜆ();
		}
		return array;
	}

	public override void WriteContent(FontDataWriter writer)
	{
		writer.ᜃ(4);
		// flag is true when the map lacks code 65535, which then gets its own final segment.
		bool flag = !Payload2().ᜄ(65535);
		int num = Payload2().ᜆ() + (flag ? 1 : 0);
		int num2 = num * 2;
		// For 5 codes without 65535: num = 6, num2 = 12, num3 = 2 << 2 = 8, num4 = 2, num5 = 4.
		int num3 = 2 << (int)Math.Floor(Math.Log(num) / Math.Log(2.0));
		int num4 = (int)(Math.Log((double)num3 / 2.0) / Math.Log(2.0));
		int num5 = 2 * num - num3;
		int[] array = new int[num];
		int[] array2 = new int[num];
		int[] array3 = new int[num];
		int[] array4 = new int[num];
		int[] array5 = new int[0];
		int num6 = 0;
		while (num6 < Payload2().ᜆ())
		{
			int num7 = Payload2().ᜅ(num6);
			int num8 = (int)Payload2().ᜁ(num6);
			array[num6] = num7;
			array2[num6] = num7;
			// Each delta maps the single code onto its glyph; the sentinel's -65535 maps 65535 to
			// 0.
			array3[num6] = num8 - num7;
			num6++;
		}
		if (flag)
		{
			array[num - 1] = 65535;
			array2[num - 1] = 65535;
			array3[num - 1] = -65535;
		}
		// 16 bytes of header and padding, plus four arrays of num2 bytes each; array5 is empty.
		int num9 = 16 + num2 * 4 + array5.Length * 2;
		writer.ᜃ(num9);
		writer.ᜃ(language);
		writer.ᜃ(num2);
		writer.ᜃ(num3);
		writer.ᜃ(num4);
		writer.ᜃ(num5);
		WriteValues(array, writer);
		// Padding word between the end codes and the start codes.
		writer.ᜃ(0);
		WriteValues(array2, writer);
		WriteValues(array3, writer);
		WriteValues(array4, writer);
		WriteValues(array5, writer);
	}

	private static void WriteValues(int[] items, FontDataWriter writer)
	{
		int[] array = items;
		foreach (int value in array)
		{
			writer.ᜃ(value);
		}
	}
}
