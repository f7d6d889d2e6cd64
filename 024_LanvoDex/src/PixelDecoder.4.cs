/// <summary>
/// Builds glyph-to-SID and SID-to-glyph tables from a CFF charset. Charset offsets 0 to 2 select
/// the predefined charsets. Any other offset is read from the font data in format 0, 1 or 2. The
/// glyph count comes from the CharStrings count.
/// </summary>
internal class PixelDecoder
{
	private EntryEncoder _reader;

	private DocumentContext _context;

	public PixelDecoder(DocumentContext context, EntryEncoder reader)
	{
		_reader = reader;
		_context = context;
	}

	public void DecodePixels(FontTableData table)
	{
		int count = _context.GetFont().GetCharStrings().Count;
		table.FirstTable = new ushort[count];
		if (_context.GetTopDict().GetCharset().Offset <= 2L)
		{
			switch ((int)_context.GetTopDict().GetCharset().Offset)
			{
			case 0:
				for (int i = 0; i < count; i++)
				{
					table.FirstTable[i] = PredefinedCharsets.GetInstance().GetIsoAdobe().GetSid((byte)i);
				}
				break;
			case 1:
				for (int i = 0; i < count; i++)
				{
					table.FirstTable[i] = PredefinedCharsets.GetInstance().GetExpert().GetSid((byte)i);
				}
				break;
			case 2:
				for (int i = 0; i < count; i++)
				{
					table.FirstTable[i] = PredefinedCharsets.GetInstance().GetExpertSubset().GetSid((byte)i);
				}
				break;
			}
		}
		else
		{
			_reader.Seek(_context.GetTopDict().GetCharset().Offset);
			byte format = _reader.ReadByte();
			switch (format)
			{
			case 0:
				// Glyph 0 is .notdef and is not stored, so reading starts at 1 and FirstTable[0]
				// stays 0.
				for (int i = 1; i < count; i++)
				{
					table.FirstTable[i] = _reader.ReadSid();
				}
				break;
			case 1:
			case 2:
			{
				int glyph = 1;
				while (glyph < count)
				{
					ushort first = _reader.ReadUInt16();
					// Each range holds a first SID and a count of further glyphs, stored in one
					// byte in format 1 and two bytes in format 2. First 5 with 2 left maps the
					// next three glyphs to SIDs 5, 6 and 7.
					int left = (format != 1) ? _reader.ReadUInt16() : _reader.ReadByte();
					for (int k = 0; glyph < count && k <= left; k++)
					{
						table.FirstTable[glyph] = first;
						glyph++;
						first++;
					}
				}
				break;
			}
			}
		}
		ushort max = 0;
		for (int n = 0; n < count; n++)
		{
			if (table.FirstTable[n] > max)
			{
				max = table.FirstTable[n];
			}
		}
		int size = max + 1;
		table.SecondTable = new ushort[size];
		for (int o = 0; o < size; o++)
		{
			table.SecondTable[o] = 0;
		}
		for (int p = 0; p < count; p++)
		{
			// SIDs that no glyph uses stay 0, and if two glyphs share a SID, the higher glyph
			// index wins.
			table.SecondTable[table.FirstTable[p]] = (ushort)p;
		}
	}
}
