/// <summary>
/// Fills two 256-entry tables on the sink: mwk holds an identifier for each byte code and mwj the
/// glyph index whose vtr entry carries it. Offset values 0 and 1 load a built-in mwk table through
/// kis, then the final loop resolves mwj. Larger values are positions in reader, where a format
/// byte picks a list or range layout and its high bit adds code/identifier pairs.
/// </summary>
internal class CompressedDataDecoder
{
	private SubStreamReader reader;
	private DataSource dataSource;

	public CompressedDataDecoder(DataSource A_0, SubStreamReader A_1)
	{
		reader = A_1;
		dataSource = A_0;
	}

	public void Decode(LogSink A_0)
	{
		int glyphCount = dataSource.aili().xjx().alas();
		// Only 0 and 1 are table selectors; any larger value is treated as a seek position.
		if (dataSource.aill().aiko().xkv <= 1L)
		{
			int predefined = (int)dataSource.aill().aiko().xkv;
			switch (predefined)
			{
			case 0:
				for (int u = 0; u <= 255; u++)
				{
					A_0.mwk[u] = ServiceHub.Instance().ImageCodec().kis((byte)u);
				}
				break;
			case 1:
				for (int v = 0; v <= 255; v++)
				{
					A_0.mwk[v] = ServiceHub.Instance().BrushFactory().kis((byte)v);
				}
				break;
			}
		}
		else
		{
			reader.Seek(dataSource.aill().aiko().xkv);
			byte format = reader.ReadByte();
			byte formatType = (byte)(format & 0x7F);
			switch (formatType)
			{
			case 0:
			{
				byte codeCount = reader.ReadByte();
				// The n-th listed code maps to glyph n, so glyph 0 is never assigned; codes past
				// glyphCount are still read to keep the stream aligned.
				for (int gid = 1; gid <= codeCount; gid++)
				{
					byte code = reader.ReadByte();
					if (gid < glyphCount)
					{
						A_0.mwj[code] = (ushort)gid;
						A_0.mwk[code] = dataSource.aili().xjz().vtr()[gid];
					}
				}
				break;
			}
			case 1:
			{
				byte rangeCount = reader.ReadByte();
				ushort gid = 1;
				for (int i = 0; i < rangeCount; i++)
				{
					byte first = reader.ReadByte();
					byte left = reader.ReadByte();
					// A range covers left+1 codes, e.g. first 65 and left 2 give 65..67; gid
					// advances even for skipped codes.
					for (int n = 0; n < left + 1; n++)
					{
						int code = first + n;
						if (code <= 255 && gid < glyphCount)
						{
							A_0.mwj[code] = gid;
							A_0.mwk[code] = dataSource.aili().xjz().vtr()[(int)gid];
						}
						gid++;
					}
				}
				break;
			}
			}
			if ((format & 0x80) != 0)
			{
				byte supplementCount = reader.ReadByte();
				for (int p = 0; p < supplementCount; p++)
				{
					byte code = reader.ReadByte();
					ushort sid = reader.ReadUInt16();
					A_0.mwk[(int)code] = sid;
					for (ushort t = 0; t < glyphCount; t++)
					{
						if (dataSource.aili().xjz().vtr()[(int)t] == sid)
						{
							A_0.mwj[(int)code] = t;
							break;
						}
					}
				}
			}
			// Returning here skips the resolution loop below, which only the built-in tables need.
			return;
		}
		for (int w = 0; w <= 255; w++)
		{
			if (A_0.mwk[w] == 0)
			{
				continue;
			}
			bool found = false;
			for (ushort y = 1; y < glyphCount; y++)
			{
				if (dataSource.aili().xjz().vtr()[(int)y] == A_0.mwk[w])
				{
					A_0.mwj[w] = y;
					found = true;
					break;
				}
			}
			// Clearing both entries leaves no identifier without a glyph.
			if (!found)
			{
				A_0.mwj[w] = 0;
				A_0.mwk[w] = 0;
			}
		}
	}
}
