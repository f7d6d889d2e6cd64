// The 'cmap' table: character code to glyph index through one encoding subtable (formats 0, 4, 6 and 12),
// chosen by platform and encoding id; OTFont maps characters with it.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_cmap : OTTable
	{
		internal Table_cmap(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}

		/// <summary>Offset of the subtable for the platform/encoding, or -1.</summary>
		internal int FindSubtable(ushort platformID, ushort encodingID)
		{
			int count = GetUShort(2);
			for (int i = 0; i < count; i++)
			{
				int record = 4 + i * 8;
				if (GetUShort(record) == platformID && GetUShort(record + 2) == encodingID)
				{
					uint offset = GetUInt(record + 4);
					return offset < Length ? (int)offset : -1;
				}
			}
			return -1;
		}

		/// <summary>Offset of the first subtable of the platform (any encoding), or -1.</summary>
		internal int FindSubtable(ushort platformID)
		{
			int count = GetUShort(2);
			for (int i = 0; i < count; i++)
			{
				int record = 4 + i * 8;
				if (GetUShort(record) == platformID)
				{
					uint offset = GetUInt(record + 4);
					if (offset < Length)
						return (int)offset;
				}
			}
			return -1;
		}

		internal uint MapCode(int subtable, uint code)
		{
			if (subtable < 0)
				return 0;
			switch (GetUShort(subtable))
			{
				case 0:
					return code < 256 ? GetByte(subtable + 6 + (int)code) : 0u;
				case 4:
					return MapFormat4(subtable, code);
				case 6:
					{
						uint first = GetUShort(subtable + 6);
						uint count = GetUShort(subtable + 8);
						if (code < first || code >= first + count)
							return 0;
						return GetUShort(subtable + 10 + (int)(code - first) * 2);
					}
				case 12:
					{
						uint groups = GetUInt(subtable + 12);
						for (uint g = 0; g < groups; g++)
						{
							int group = subtable + 16 + (int)g * 12;
							uint start = GetUInt(group);
							uint end = GetUInt(group + 4);
							if (code >= start && code <= end)
								return GetUInt(group + 8) + (code - start);
						}
						return 0;
					}
			}
			return 0;
		}

		private uint MapFormat4(int subtable, uint code)
		{
			if (code > 0xFFFF)
				return 0;
			int segCount = GetUShort(subtable + 6) / 2;
			int endCodes = subtable + 14;
			int startCodes = endCodes + segCount * 2 + 2;
			int idDeltas = startCodes + segCount * 2;
			int idRangeOffsets = idDeltas + segCount * 2;
			for (int i = 0; i < segCount; i++)
			{
				if (code > GetUShort(endCodes + i * 2))
					continue;
				uint start = GetUShort(startCodes + i * 2);
				if (code < start)
					return 0;
				int delta = GetShort(idDeltas + i * 2);
				int rangeOffset = GetUShort(idRangeOffsets + i * 2);
				if (rangeOffset == 0)
					return (uint)((code + delta) & 0xFFFF);
				int glyphAddress = idRangeOffsets + i * 2 + rangeOffset + (int)(code - start) * 2;
				uint glyph = GetUShort(glyphAddress);
				return glyph == 0 ? 0u : (uint)((glyph + delta) & 0xFFFF);
			}
			return 0;
		}
	}
}
