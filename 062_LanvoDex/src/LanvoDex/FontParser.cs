/*
 * Builds a TrueType-style character-mapping (cmap) table in a memory stream, with a header listing
 * two subtables, then a format 6 subtable and a format 4 subtable. GetBytes drives the sequence:
 * BuildGlyphMap fills glyphIds and the length and offset fields, then WriteHeader, WriteFormat6
 * and WriteFormat4 append to the shared stream in that order. Codes 0–65534 map to the glyph of
 * the same number and 65535 maps to glyph 1. Every value is written high byte first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LanvoDex
{
	internal class FontParser
	{
		private int[] glyphIds; // each character's glyph index
		private int[] reservedIds;
		private int[] platformIds; // each subtable's platform
		private int[] encodingIds; // each subtable's encoding
		private int[] subtableOffsets;
		private int firstCode;
		private int entryCount;
		private int tableLength;

		private MemoryStream stream = new MemoryStream();

		internal FontParser()
		{
		}

		/// <summary>
		/// Create the character mapping content
		/// </summary>
		/// <returns></returns>
		internal MemoryStream GetBytes()
		{
			// Platform 1 encoding 0 and platform 3 encoding 1 describe the format 6 and format 4
			// subtables, in the order they are written.
			platformIds = new int[] { 1, 3 };
			encodingIds = new int[] { 0, 1 };
			// Offset 20 is the header size: 4 bytes plus two 8-byte records. BuildGlyphMap
			// recomputes the second offset as 20 + 131082 = 131102, so it must run before
			// WriteHeader.
			subtableOffsets = new int[] { 20, 131102 };
			BuildGlyphMap();
			WriteHeader();
			WriteFormat6();
			WriteFormat4();
			// The stream's position is left at the end of the data, and a second call appends
			// another copy.
			return stream;
		}

		// create header
		internal void WriteHeader()
		{
			WriteShort(0);
			WriteShort(2);
			for (int i = 0; i < 2; i++)
			{
				WriteShort((short)platformIds[i]);
				WriteShort((short)encodingIds[i]);
				WriteInt(subtableOffsets[i]);
			}
		}

		// create the trimmed table mapping
		internal void WriteFormat6()
		{
			WriteShort(6);
			WriteShort((short)tableLength);
			WriteShort(0);
			WriteShort((short)firstCode);
			WriteShort((short)entryCount);
			for (int i = 0; i < glyphIds.Length; i++)
			{
				WriteShort((short)glyphIds[i]);
			}
		}

		// map every character to a glyph
		internal void BuildGlyphMap()
		{
			Dictionary<double, double> map = new Dictionary<double, double>();
			for (int code = 0; code < 65535; code++)
			{
				map.Add(code, code);
			}
			// Code 65535 maps to glyph 1 rather than to itself, giving 65536 entries.
			map.Add(65535.0, 1.0);
			firstCode = 0;
			entryCount = map.Count;
			glyphIds = new int[firstCode + entryCount];
			for (int code = 0; code < glyphIds.Length; code++)
			{
				glyphIds[code] = (int)map[code];
			}
			// Ten header bytes plus two bytes per entry: (65536 - 0) * 2 + 10 = 131082.
			tableLength = (entryCount - firstCode) * 2 + 10;
			subtableOffsets[1] = subtableOffsets[0] + tableLength;
		}

		// create the segment mapping
		internal void WriteFormat4()
		{
			int searchRange = 1;
			List<int> deltas = new List<int>();
			for (int code = 0; code < glyphIds.Length; code++)
			{
				if (glyphIds[code] == 0)
				{
					continue;
				}
				int delta = code - glyphIds[code];
				if (!deltas.Contains(delta))
				{
					deltas.Add(delta);
				}
			}
			// Here the deltas are 0 (codes 1–65534) and 65534 (code 65535), so segCount is 2.
			int segCount = deltas.Count;
			int segCountX2 = segCount * 2;
			// For 2 segments, searchRange goes 1, 2, 4, is halved to 2 and doubled to 4, so
			// entrySelector is log2(2) = 1 and rangeShift is 4 - 4 = 0.
			while (searchRange <= segCount)
			{
				searchRange *= 2;
			}
			searchRange /= 2;
			searchRange = 2 * searchRange;
			int entrySelector = (int)Math.Log((double)(searchRange / 2), 2.0);
			int rangeShift = 2 * segCount - searchRange;
			int[] endCodes = new int[segCount];
			int[] startCodes = new int[segCount];
			int[] idDeltas = new int[segCount];
			int[] idRangeOffsets = new int[segCount];
			int segment = -1;
			Dictionary<int, int> codeDeltas = new Dictionary<int, int>();
			for (int code = 0; code < glyphIds.Length; code++)
			{
				int delta = code - glyphIds[code];
				if (deltas.Contains(delta))
				{
					codeDeltas.Add(code, delta);
				}
			}
			int current = -1;
			// Each change of delta opens a segment, and each code moves that segment's end. If a
			// delta recurs later, segment passes segCount and the swallowed exception drops those
			// codes.
			foreach (KeyValuePair<int, int> pair in codeDeltas)
			{
				try
				{
					if (current != pair.Value)
					{
						segment++;
						startCodes[segment] = pair.Key;
						current = pair.Value;
					}
					endCodes[segment] = pair.Key;
				}
				catch
				{
				}
			}
			for (int i = 0; i < segCount; i++)
			{
				idRangeOffsets[i] = 0;
			}
			for (int i = 0; i < deltas.Count; i++)
			{
				// This negates the delta modulo 65536: 65534 gives 2, so 65535 + 2 wraps to glyph
				// 1, and 0 gives 65536, which the short cast writes as 0.
				idDeltas[i] = 65536 - deltas[i];
			}
			startCodes[segCount - 1] = 65535;
			endCodes[segCount - 1] = 65535;
			// The 16 header and pad bytes plus four 2-byte arrays per segment give 16 + 8 * 2 =
			// 32.
			int length = 16 + 8 * segCount;
			WriteShort(4);
			WriteShort((short)length);
			WriteShort(0);
			WriteShort((short)segCountX2);
			WriteShort((short)searchRange);
			WriteShort((short)entrySelector);
			WriteShort((short)rangeShift);
			for (int i = 0; i < segCount; i++)
			{
				WriteShort((short)endCodes[i]);
			}
			// This is the reserved pad word between the end and start arrays.
			WriteShort(0);
			for (int i = 0; i < segCount; i++)
			{
				WriteShort((short)startCodes[i]);
			}
			for (int i = 0; i < segCount; i++)
			{
				WriteShort((short)idDeltas[i]);
			}
			for (int i = 0; i < segCount; i++)
			{
				WriteShort((short)idRangeOffsets[i]);
			}
		}

		private void WriteShort(short value)
		{
			byte[] bytes = new byte[2];
			bytes[1] = (byte)value;
			bytes[0] = (byte)(value >> 8);
			stream.Write(bytes, 0, 2);
		}

		private void WriteInt(int value)
		{
			byte[] bytes = new byte[sizeof(int)];
			bytes[3] = (byte)value;
			bytes[2] = (byte)(value >> 8);
			bytes[1] = (byte)(value >> 16);
			bytes[0] = (byte)(value >> 24);
			stream.Write(bytes, 0, 4);
		}

		private void WriteTag(string value)
		{
			// Only each char's low byte is kept, and only the first four bytes are written.
			byte[] bytes = new byte[value.Length];
			int n = 0;
			foreach (char c in value)
			{
				bytes[n] = (byte)c;
				n++;
			}
			stream.Write(bytes, 0, 4);
		}

		public void WriteBytes(byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
