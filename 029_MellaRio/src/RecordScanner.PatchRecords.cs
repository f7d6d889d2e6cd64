/*
 * Walks a byte buffer of tagged entries and rewrites in place the 14-bit values held by some of
 * them, shifting those at or past start by offset. Each entry's first byte selects how many bytes
 * to skip and whether anything is patched, and an unknown tag ends the scan early. When
 * TrySpanRange or AdvanceWithinLimit returns true, the entry's tag byte or flags are rewritten
 * instead of its value. Entries of tag 24 with subtype 25 look up a region through sheet.Records()
 * and shift their indices relative to that region's first column.
 */
using System;

	internal partial class RecordScanner
	{
		internal static void PatchRecords(Worksheet2 sheet, bool adjust, int start, int offset, int baseIndex, int encodeBase, int position, int end, byte[] data)
		{
			int value = 0;
			int lastValue = 0;
			int sheetRef = 0;
			int regionId = 0;
			int workbookIndex = 0;
			int sheetIndex = 0;
			SheetRegion region = null;
			int first = 0;
			int last = 0;
			bool relative = false;
			bool firstRelative = false;
			bool lastRelative = false;
			byte token = 0;
			byte subType = 0;
			byte attrType = 0;
			// A position of -1 means the buffer starts with a four-byte length prefix, and the
			// caller's end is ignored; for example, a prefix of 20 scans bytes 4 through 23.
			if (position == -1)
			{
				position = 4;
				end = position + BitConverter.ToInt32(data, 0);
			}
			lastValue = 0;
			// Each branch must advance position by exactly the entry's width, because the next tag
			// is read from wherever position lands.
			while (position < end)
			{
				token = data[position];
				switch (token)
				{
				case 1:
				case 2:
					// Only values at or above start move, so with start 10 and offset 5 a value of
					// 9 stays put and 12 becomes 17.
					if (adjust)
					{
						value = ReferenceCodec.ReadUInt14(data, position + 5);
						if (value >= start)
						{
							value += offset;
							// Shifted values are clamped to 16383 rather than marked invalid.
							if (value > 16383)
							{
								value = 16383;
							}
							ReferenceCodec.WriteShortOffset(data, position + 5, value, 0, false, false);
						}
					}
					position += 7;
					break;
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
					position++;
					break;
				case 23:
				{
					// This entry has a 16-bit count at +1 followed by two bytes per unit, so a
					// count of 5 advances position by 13 bytes.
					int length = BitConverter.ToUInt16(data, position + 1);
					position += length * 2 + 3;
					break;
				}
				case 24:
					subType = data[position + 1];
					// The layout is a 16-bit key at +2, a flag byte at +5, a 32-bit region id at
					// +6, then first and last 16-bit indices at +10 and +12, for 14 bytes in all.
					if (subType == 25)
					{
						int sheetKey = BitConverter.ToUInt16(data, position + 2);
						regionId = BitConverter.ToInt32(data, position + 6);
						workbookIndex = sheet.Records().rgr().kmb(sheetKey);
						sheetIndex = sheet.Records().rgr().kma(sheetKey);
						// Patching happens only when the key resolves to the index rgu() and to a
						// sheet inside Records(); otherwise the entry is skipped unchanged.
						if (workbookIndex == sheet.Records().rgu() && sheetIndex >= 0 && sheetIndex < sheet.Records().Count)
						{
							region = sheet.Records().rgm(sheetIndex).jwh().FindById(regionId);
							// Entries that already have either bit of mask 48 set in the flag byte
							// are left alone, so an entry marked once is never marked again.
							if (region != null && (data[position + 5] & 48) == 0)
							{
								first = BitConverter.ToUInt16(data, position + 10);
								last = BitConverter.ToUInt16(data, position + 12);
								if (first < region.Cells().Count)
								{
									// A last index beyond the region's cells collapses the span to
									// the single first index.
									if (last >= region.Cells().Count)
									{
										last = first;
									}
									// Indices are checked in absolute terms by adding the region's
									// first column, then converted back before writing; for
									// example, a first index of 2 with a first column of 10 is
									// checked as 12.
									first += region.FirstColumn();
									last += region.FirstColumn();
									if (TrySpanRange(start, offset, ref first, ref last, 16383))
									{
										// When TrySpanRange returns true, the entry is marked with
										// mask 48 and its four region id bytes are overwritten
										// with 0xFF.
										data[position + 5] |= 48;
										data[position + 6] = byte.MaxValue;
										data[position + 7] = byte.MaxValue;
										data[position + 8] = byte.MaxValue;
										data[position + 9] = byte.MaxValue;
									}
									else
									{
										first -= region.FirstColumn();
										last -= region.FirstColumn();
										// Only the first two bytes of each int are copied, which
										// on a little-endian machine is the 16-bit value.
										Array.Copy(BitConverter.GetBytes(first), 0, data, position + 10, 2);
										Array.Copy(BitConverter.GetBytes(last), 0, data, position + 12, 2);
									}
								}
							}
						}
						position += 14;
					}
					else if (subType == 29)
					{
						position += 6;
					}
					else
					{
						position++;
					}
					break;
				case 25:
					attrType = data[position + 1];
					// Subtype 4 carries a 16-bit skip count at +4, so the entry spans skip + 4
					// bytes.
					if (attrType == 4)
					{
						ushort skip = BitConverter.ToUInt16(data, position + 4);
						position += skip + 4;
					}
					else
					{
						position += 4;
					}
					break;
				case 28:
				case 29:
					position += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
					position += 3;
					break;
				case 31:
					position += 9;
					break;
				case 32:
				case 64:
				case 96:
					position += 15;
					break;
				case 34:
				case 66:
				case 98:
					position += 4;
					break;
				case 35:
				case 67:
				case 99:
					position += 5;
					break;
				case 36:
				case 68:
				case 100:
					if (adjust)
					{
						value = ReferenceCodec.ReadUInt14(data, position + 5);
						// When AdvanceWithinLimit returns true, the value is not written; instead
						// the tag byte is raised by 6, giving a tag whose case below has the same
						// width.
						if (AdvanceWithinLimit(start, offset, ref value, 16383))
						{
							data[position] = (byte)(data[position] + 6);
						}
						else
						{
							ReferenceCodec.WriteShortOffset(data, position + 5, value, 0, false, false);
						}
					}
					position += 7;
					break;
				case 37:
				case 69:
				case 101:
					if (adjust)
					{
						value = ReferenceCodec.ReadUInt14(data, position + 9);
						lastValue = ReferenceCodec.ReadUInt14(data, position + 11);
						// A pair spanning exactly 0 to 16383 is left as it is.
						if (value != 0 || lastValue != 16383)
						{
							if (TrySpanRange(start, offset, ref value, ref lastValue, 16383))
							{
								data[position] = (byte)(data[position] + 6);
							}
							else
							{
								ReferenceCodec.WriteShortOffset(data, position + 9, value, start, false, false);
								ReferenceCodec.WriteShortOffset(data, position + 11, lastValue, start, false, false);
							}
						}
					}
					position += 13;
					break;
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 72:
				case 104:
					position += 7;
					break;
				case 41:
				case 73:
				case 105:
					position += 3;
					break;
				case 42:
				case 74:
				case 106:
					position += 7;
					break;
				case 43:
				case 75:
				case 107:
					position += 13;
					break;
				case 44:
				case 76:
				case 108:
					if (adjust)
					{
						// Bit 6 of the byte at +6 is read before decoding against baseIndex, and
						// its inverse is passed back when the value is re-encoded against
						// encodeBase.
						relative = IsBit6Set(data[position + 6]);
						value = ReferenceCodec.amey(data, position + 5, baseIndex, data[position + 6]);
						if (AdvanceWithinLimit(start, offset, ref value, 16383))
						{
							data[position] = (byte)(data[position] - 2);
						}
						else
						{
							ReferenceCodec.WriteShortOffset(data, position + 5, value, encodeBase, !relative, true);
						}
					}
					position += 7;
					break;
				case 45:
				case 77:
				case 109:
					if (adjust)
					{
						firstRelative = IsBit6Set(data[position + 10]);
						lastRelative = IsBit6Set(data[position + 12]);
						value = ReferenceCodec.amey(data, position + 9, baseIndex, data[position + 10]);
						lastValue = ReferenceCodec.amey(data, position + 11, baseIndex, data[position + 12]);
						if (TrySpanRange(start, offset, ref value, ref lastValue, 16383))
						{
							data[position] = (byte)(data[position] - 2);
						}
						else
						{
							ReferenceCodec.WriteShortOffset(data, position + 9, value, encodeBase, !firstRelative, true);
							ReferenceCodec.WriteShortOffset(data, position + 11, lastValue, encodeBase, !lastRelative, true);
						}
					}
					position += 13;
					break;
				case 57:
				case 89:
				case 121:
					position += 7;
					break;
				case 58:
				case 90:
				case 122:
					sheetRef = BitConverter.ToUInt16(data, position + 1);
					// These entries are patched only when their 16-bit sheet reference at +1
					// resolves through kma to sheet.RowCount().
					if (sheet.Records().rgr().kma(sheetRef) == sheet.RowCount())
					{
						value = ReferenceCodec.ReadUInt14(data, position + 7);
						if (AdvanceWithinLimit(start, offset, ref value, 16383))
						{
							data[position] = (byte)(data[position] + 2);
						}
						else
						{
							ReferenceCodec.WriteShortOffset(data, position + 7, value, 0, false, false);
						}
					}
					position += 9;
					break;
				case 59:
				case 91:
				case 123:
					sheetRef = BitConverter.ToUInt16(data, position + 1);
					if (sheet.Records().rgr().kma(sheetRef) == sheet.RowCount())
					{
						value = ReferenceCodec.ReadUInt14(data, position + 11);
						lastValue = ReferenceCodec.ReadUInt14(data, position + 13);
						if (value != 0 || lastValue != 16383)
						{
							if (TrySpanRange(start, offset, ref value, ref lastValue, 16383))
							{
								data[position] = (byte)(data[position] + 2);
							}
							else
							{
								ReferenceCodec.WriteShortOffset(data, position + 11, value, 0, false, false);
								ReferenceCodec.WriteShortOffset(data, position + 13, lastValue, 0, false, false);
							}
						}
					}
					position += 15;
					break;
				case 60:
				case 92:
				case 124:
					position += 9;
					break;
				case 61:
				case 93:
				case 125:
					position += 15;
					break;
				// An unrecognised tag stops the scan and leaves the rest of the buffer unpatched.
				default:
					return;
				}
			}
		}
	}
