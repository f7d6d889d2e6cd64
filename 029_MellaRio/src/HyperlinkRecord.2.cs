/*
 * Builds the binary payload of a hyperlink record for a cell range, choosing one of four layouts
 * from the shape of the address string. Initialize sorts the address into one of four kinds: a
 * path with a fixed prefix (WriteUncPath), a drive-letter path (WriteAbsolutePath), a relative
 * file path (WriteRelativePath), or a URL or in-document location, which Initialize writes itself.
 * Each writer first sets Size() from the string lengths, then allocates data at that size and
 * fills it at fixed offsets. Every layout shares the same first 32 bytes: range coordinates, a
 * fixed 20-byte block and flag bytes at 28 and 29.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

class HyperlinkRecord : PacketBase
{
	/// <summary>
	/// Set only by WriteAbsolutePath, from the hyperlink's own position rather than the range
	/// argument.
	/// </summary>
	private RangeBounds cellRange;
	/// <summary>
	/// Scratch array for fixed byte blocks copied into data; some paths clear it after copying,
	/// others leave it set.
	/// </summary>
	private byte[] linkBuffer;
	/// <summary>
	/// Fixed 16-byte block that Initialize writes only for URL-style addresses, which is why their
	/// size is 16 larger.
	/// </summary>
	private byte[] urlMoniker;

	/// <summary>
	/// The tag is set before Initialize so the record type is fixed whichever layout is written.
	/// </summary>
	internal HyperlinkRecord(RangeBounds range, string description, string address, Hyperlink cellData)
	{
		Tag(440);
		Initialize(range, description, address, cellData);
	}

	/// <summary>
	/// Reads address, display text and position from cellData, ignoring the constructor's range and
	/// defaulted description.
	/// </summary>
	private void WriteAbsolutePath(Hyperlink cellData)
	{
		string location = null;
		// Splits on the first '#': for "C:\a.xls#Sheet1!A1" the path is "C:\a.xls" and the
		// location "Sheet1!A1".
		int hashIndex = cellData.Address().IndexOf('#');
		string path = cellData.Address();
		string description = cellData.DisplayText();
		bool hasDescription = description != null && description != "";
		if (hashIndex != -1)
		{
			location = path.Substring(hashIndex + 1);
			path = path.Substring(0, hashIndex);
		}
		// The single-byte path keeps only the nonzero bytes of the UTF-16 encoding, so an ASCII
		// path like "C:\a" (8 bytes, 4 nonzero) becomes 4 bytes.
		byte[] unicodePath = Encoding.Unicode.GetBytes(path);
		int count = 0;
		for (int index = 0; index < unicodePath.Length; index++)
		{
			if (unicodePath[index] != 0)
			{
				count++;
			}
		}
		// If the nonzero-byte count differs from the character count, some character did not fit
		// in one byte and the full UTF-16 path is appended as well.
		bool hasExtendedPath = !(count == unicodePath.Length / 2);
		byte[] shortPath = new byte[count];
		count = 0;
		for (int index = 0; index < unicodePath.Length; index++)
		{
			byte value = unicodePath[index];
			if (value != 0)
			{
				shortPath[count] = value;
				count++;
			}
		}
		Tag(440);
		// The size is summed part by part in the same order the parts are written below; any new
		// field needs both a size term and a write.
		Size(32);
		if (hasDescription)
		{
			Size((short)(Size() + (short)(6 + description.Length * 2)));
		}
		Size((short)(Size() + 18));
		Size((short)(Size() + (short)(shortPath.Length + 1 + 4)));
		Size((short)(Size() + 28));
		if (hasExtendedPath)
		{
			Size((short)(Size() + (short)(6 + path.Length * 2 + 2)));
		}
		if (location != null)
		{
			Size((short)(Size() + (short)(4 + location.Length * 2 + 2)));
		}
		data = new byte[Size()];
		cellRange = cellData.Position();
		Array.Copy(BitConverter.GetBytes((ushort)cellRange.FirstX), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cellRange.LastX), 0, data, 2, 2);
		// Only the low byte of each row-like coordinate is stored; bytes 5 and 7 stay zero.
		data[4] = (byte)cellRange.FirstY;
		data[6] = (byte)cellRange.LastY;
		linkBuffer = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11, 2, 0, 0, 0 };
		Array.Copy(linkBuffer, 0, data, 8, 20);
		linkBuffer = null;
		// Flag byte: base 3, bit 8 added when a location follows '#', bits 20 added when a display
		// text is present.
		data[28] = 3;
		if (location != null)
		{
			data[28] |= 8;
		}
		int offset = 32;
		if (hasDescription)
		{
			data[28] |= 20;
			Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, data, offset, 4);
			offset += 4;
			Array.Copy(Encoding.Unicode.GetBytes(description), 0, data, offset, description.Length * 2);
			// Skips 2 extra bytes, leaving a zero terminator after the UTF-16 text.
			offset += description.Length * 2 + 2;
		}
		linkBuffer = new byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70 };
		Array.Copy(linkBuffer, 0, data, offset, 16);
		linkBuffer = null;
		// Advances 18 although 16 bytes were copied, leaving 2 zero bytes that the size term of 18
		// accounts for.
		offset += 18;
		Array.Copy(BitConverter.GetBytes(shortPath.Length + 1), 0, data, offset, 4);
		offset += 4;
		Array.Copy(shortPath, 0, data, offset, shortPath.Length);
		// The extra byte is the zero terminator counted in the length written just before.
		offset += shortPath.Length + 1;
		linkBuffer = new byte[24];
		linkBuffer[0] = 255;
		linkBuffer[1] = 255;
		linkBuffer[2] = 173;
		linkBuffer[3] = 222;
		// Of the 24 bytes reserved (28 in the size, with the 4-byte slot below), only the first
		// four are nonzero.
		Array.Copy(linkBuffer, 0, data, offset, 24);
		offset += 24;
		if (hasExtendedPath)
		{
			// The first length field counts the 6 bytes of its second length and the marker word
			// plus the path bytes; the second counts only the path bytes.
			int extendedSize = unicodePath.Length + 6;
			Array.Copy(BitConverter.GetBytes(extendedSize), 0, data, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, data, offset, 4);
			offset += 4;
			data[offset] = 3;
			offset += 2;
			Array.Copy(unicodePath, 0, data, offset, unicodePath.Length);
			offset += unicodePath.Length;
		}
		else
		{
			// With no extended path a zero 4-byte length is left in place.
			offset += 4;
		}
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, data, offset, 4);
			offset += 4;
			Array.Copy(Encoding.Unicode.GetBytes(location), 0, data, offset, location.Length * 2);
		}
	}

	/// <summary>
	/// Layout is 32 header bytes, a length-prefixed UTF-16 description, then a length-prefixed
	/// UTF-16 path, each with a zero terminator; a 3-character description and 10-character path
	/// give 44 + 26 = 70 bytes.
	/// </summary>
	private void WriteUncPath(RangeBounds range, string description, string path)
	{
		string location = null;
		// Unlike WriteAbsolutePath this splits on the last '#'.
		int hashIndex = path.LastIndexOf('#');
		if (hashIndex != -1)
		{
			location = path.Substring(hashIndex + 1);
			path = path.Substring(0, hashIndex);
		}
		Size((short)(44 + 2 * (description.Length + path.Length)));
		if (location != null)
		{
			Size((short)(Size() + (short)(4 + location.Length * 2 + 2)));
		}
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstX), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastX), 0, data, 2, 2);
		data[4] = (byte)range.FirstY;
		data[6] = (byte)range.LastY;
		linkBuffer = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11, 2, 0, 0, 0 };
		Array.Copy(linkBuffer, 0, data, 8, 20);
		// Flag bytes differ from the other layouts; bit 8 is again added for a location.
		data[28] = 23;
		data[29] = 1;
		if (location != null)
		{
			data[28] |= 8;
		}
		// Length fields count characters including the terminator, not bytes.
		Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, data, 32, 4);
		Array.Copy(Encoding.Unicode.GetBytes(description), 0, data, 36, 2 * description.Length);
		int offset = 38 + 2 * description.Length;
		Array.Copy(BitConverter.GetBytes(path.Length + 1), 0, data, offset, 4);
		offset += 4;
		Array.Copy(Encoding.Unicode.GetBytes(path), 0, data, offset, 2 * path.Length);
		offset += 2 + 2 * path.Length;
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, data, offset, 4);
			offset += 4;
			Array.Copy(Encoding.Unicode.GetBytes(location), 0, data, offset, location.Length * 2);
		}
	}

	/// <summary>
	/// Writes a relative file link with a count of leading up-level markers, a single-byte path
	/// and, when needed, a UTF-16 copy of the path.
	/// </summary>
	private void WriteRelativePath(RangeBounds range, string description, string address)
	{
		int stringIndex = 6;
		int upLevelCount = 0;
		int lastUpIndex = address.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringIndex));
		string path;
		if (lastUpIndex != -1)
		{
			// Each marker is taken as 3 characters, so a last marker at index 6 means 3 levels,
			// and the path starts at index 9.
			upLevelCount = lastUpIndex / 3 + 1;
			path = address.Substring(lastUpIndex + 3);
		}
		else
		{
			path = address;
		}
		// Everything after the first '#' becomes the location; any further '#' parts are dropped.
		string[] parts = path.Split(new char[] { '#' });
		path = parts[0];
		string location = null;
		if (parts.Length > 1)
		{
			location = parts[1];
		}
		byte[] asciiPath = Encoding.ASCII.GetBytes(path);
		byte[] unicodePath = Encoding.Unicode.GetBytes(path);
		bool isAscii = true;
		// The path counts as plain ASCII only if every UTF-16 code unit has a zero high byte equal
		// to its ASCII byte.
		for (int index = 0; index < unicodePath.Length; index += 2)
		{
			if (unicodePath[index + 1] != 0 || unicodePath[index] != asciiPath[index / 2])
			{
				isAscii = false;
				break;
			}
		}
		// 89 is the fixed part: 38 for header, description length and terminator, 16 marker bytes,
		// 2 up-level, 4 length, 1 terminator, 24 trailer and a 4-byte length slot.
		Size((short)(89 + 2 * description.Length + asciiPath.Length));
		if (!isAscii)
		{
			Size((short)(Size() + (short)(6 + unicodePath.Length)));
		}
		if (location != null)
		{
			Size((short)(Size() + (short)(4 + location.Length * 2 + 2)));
		}
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstX), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastX), 0, data, 2, 2);
		data[4] = (byte)range.FirstY;
		data[6] = (byte)range.LastY;
		linkBuffer = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11, 2, 0, 0, 0 };
		Array.Copy(linkBuffer, 0, data, 8, 20);
		data[28] = 21;
		if (location != null)
		{
			data[28] |= 8;
		}
		Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, data, 32, 4);
		Array.Copy(Encoding.Unicode.GetBytes(description), 0, data, 36, 2 * description.Length);
		int offset = 38 + 2 * description.Length;
		// These writes plus skipped zero bytes fill a 16-byte block in place, ending one byte
		// after the 70.
		data[offset] = 3;
		offset++;
		data[offset] = 3;
		offset += 7;
		data[offset] = 192;
		offset += 7;
		data[offset] = 70;
		offset++;
		Array.Copy(BitConverter.GetBytes((short)upLevelCount), 0, data, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes(asciiPath.Length + 1), 0, data, offset, 4);
		offset += 4;
		Array.Copy(asciiPath, 0, data, offset, asciiPath.Length);
		offset += asciiPath.Length + 1;
		data[offset] = 255;
		offset++;
		data[offset] = 255;
		offset++;
		data[offset] = 173;
		offset++;
		data[offset] = 222;
		offset++;
		// The remaining 20 of the 24 trailer bytes stay zero.
		offset += 20;
		if (!isAscii)
		{
			Array.Copy(BitConverter.GetBytes(6 + unicodePath.Length), 0, data, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(unicodePath.Length), 0, data, offset, 4);
			offset += 4;
			data[offset++] = 3;
			data[offset++] = 0;
			Array.Copy(unicodePath, 0, data, offset, unicodePath.Length);
			offset += unicodePath.Length;
		}
		else
		{
			offset += 4;
		}
		if (location != null)
		{
			Array.Copy(BitConverter.GetBytes(location.Length + 1), 0, data, offset, 4);
			Array.Copy(Encoding.Unicode.GetBytes(location), 0, data, offset + 4, location.Length * 2);
		}
	}

	/// <summary>
	/// An empty or null description falls back to the address, so every layout writes some display
	/// text.
	/// </summary>
	private void Initialize(RangeBounds range, string description, string address, Hyperlink cellData)
	{
		if (description == null || description == "")
		{
			description = address;
		}
		if (address.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			WriteUncPath(range, description, address);
			return;
		}
		// A second character of ':' is taken as a drive letter.
		if (address.Length > 1 && address[1] == ':')
		{
			WriteAbsolutePath(cellData);
			return;
		}
		bool isFilePath = false;
		if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) != -1)
		{
			isFilePath = true;
			string lowerAddress = address.ToLower();
			if (lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				|| lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				|| lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
				|| lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
			{
				isFilePath = false;
			}
			else if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) != -1 && address.LastIndexOf('#') == -1)
			{
				// When the address has no '!', Split yields one element and parts[1] throws
				// IndexOutOfRangeException.
				string[] parts = address.Split(new char[] { '!' });
				// A part after '!' that parses as a cell address marks a link into a workbook, not
				// a file path.
				if (parts[1] != null && parts[1] != "" && SpreadsheetUtilities.IsValidCellAddress(parts[1]))
				{
					isFilePath = false;
				}
			}
		}
		if (isFilePath)
		{
			WriteRelativePath(range, description, address);
			return;
		}
		bool isLocation = false;
		string lowerText = address.ToLower();
		// Addresses matching the pattern or the prefix are written as URLs; anything else is
		// treated as a location inside the document.
		Match match = Regex.Match(lowerText, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), RegexOptions.IgnoreCase);
		if (!match.Success && !lowerText.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			isLocation = true;
		}
		if (isLocation)
		{
			Size((short)(44 + 2 * (description.Length + address.Length)));
		}
		else
		{
			// The 16 extra bytes hold urlMoniker.
			Size((short)(60 + 2 * (description.Length + address.Length)));
		}
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstX), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastX), 0, data, 2, 2);
		data[4] = (byte)range.FirstY;
		data[6] = (byte)range.LastY;
		linkBuffer = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11, 2, 0, 0, 0 };
		Array.Copy(linkBuffer, 0, data, 8, 20);
		if (isLocation)
		{
			data[28] = 28;
		}
		else
		{
			data[28] = 23;
		}
		Array.Copy(BitConverter.GetBytes(description.Length + 1), 0, data, 32, 4);
		Array.Copy(Encoding.Unicode.GetBytes(description), 0, data, 36, 2 * description.Length);
		int offset = 38 + 2 * description.Length;
		urlMoniker = new byte[] { 224, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };
		if (!isLocation)
		{
			Array.Copy(urlMoniker, 0, data, offset, 16);
			offset += 16;
			// URL length is in bytes including a 2-byte terminator, whereas the location branch
			// counts characters plus one.
			Array.Copy(BitConverter.GetBytes(2 * address.Length + 2), 0, data, offset, 4);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(address.Length + 1), 0, data, offset, 4);
		}
		offset += 4;
		Array.Copy(Encoding.Unicode.GetBytes(address), 0, data, offset, 2 * address.Length);
		offset += 2 * address.Length + 2;
	}

	/// <summary>
	/// Only sets the tag; no payload is built, so data and Size() keep whatever the base class
	/// gives them.
	/// </summary>
	internal HyperlinkRecord()
	{
		Tag(440);
	}
}
