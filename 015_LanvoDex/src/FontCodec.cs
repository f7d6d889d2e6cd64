/*
 * Reads a font's table directory from a stream and fills a ResourceTable from three of its tables,
 * returning null as soon as any size or offset check fails. ParseFontFile walks the directory
 * entries and seeks to each matching table. It copies header fields into the result and collects
 * four name strings as big-endian unit arrays, which EncodeUnits then turns into bytes. The
 * directory is read from the stream's current position, but table offsets are sought from the
 * start of the stream, so the font must begin at position 0.
 */
using System;
using System.IO;
using System.Security.Policy;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Automation;
using System.IO;
using System.Data;

internal class FontCodec
{
	/// <summary>
	/// Writes byteLength / 2 units through a BinaryWriter, so a 10-byte length writes units 0 to 4
	/// and yields 10 bytes. The units array must hold at least that many entries. A null array with
	/// length 0 gives an empty array, which is what a name missing from the font produces.
	/// </summary>
	private static byte[] EncodeUnits(BigEndianUInt16[] units, ushort byteLength)
	{
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			uint count = (uint)(byteLength / 2);
			for (int index = 0; index < count; index++)
			{
				binaryWriter.Write(BigEndianUInt16.ToUInt16(units[index]));
			}
			array = memoryStream.ToArray();
		}
		return array;
	}

	/// <summary>
	/// Joins the units into a string and looks up the marker. When the marker is found past the
	/// first position, only the units after it are written and byteLength is ignored: for 8 units
	/// with the marker at index 3, units 4 to 7 give 8 bytes. A missing marker, or one at index 0,
	/// falls back to EncodeUnits.
	/// </summary>
	private static byte[] EncodeUnitsAfterMarker(BigEndianUInt16[] units, ushort byteLength)
	{
		string text = "";
		for (int index = 0; index < units.Length; index++)
		{
			char value = (char)BigEndianUInt16.ToUInt16(units[index]);
			text += value;
		}
		int markerIndex = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 6));
		if (markerIndex <= 0)
		{
			return EncodeUnits(units, byteLength);
		}
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int index = markerIndex + 1; index < text.Length; index++)
			{
				binaryWriter.Write(BigEndianUInt16.ToUInt16(units[index]));
			}
			result = memoryStream.ToArray();
		}
		return result;
	}

	internal static ResourceTable ParseFontFile(Stream stream, uint fontLength)
	{
		uint length = fontLength;
		ResourceTable result = new ResourceTable();
		result.DataLength = length;
		result.Kind = 131073u;
		result.Reserved1 = 0u;
		// Twelve bytes are needed for the directory header itself, so shorter input yields null.
		if (length < 12u)
		{
			return null;
		}
		TableDirectory directory = new TableDirectory();
		directory.ReadFrom(stream);
		// Each directory entry takes 16 bytes after the 12-byte header, so 10 entries need at
		// least 172 bytes.
		if ((long)length < 12 + BigEndianUInt16.ToUInt16(directory.EntryCount) * 16)
		{
			return null;
		}
		bool headerFound = false;
		bool extendedFound = false;
		bool namesFound = false;
		BigEndianUInt16[] familyName = null;
		ushort familyNameSize = 0;
		BigEndianUInt16[] styleName = null;
		ushort styleNameSize = 0;
		BigEndianUInt16[] fullName = null;
		ushort fullNameSize = 0;
		BigEndianUInt16[] versionName = null;
		ushort versionNameSize = 0;
		for (int entry = 0; entry < BigEndianUInt16.ToUInt16(directory.EntryCount); entry++)
		{
			uint offset = BigEndianUInt32.ToUInt32(directory.Entries[entry].plj);
			uint tableLength = BigEndianUInt32.ToUInt32(directory.Entries[entry].plk);
			// Each table's offset and length must lie within fontLength, or parsing stops with
			// null.
			if (length < offset || length < tableLength || length < offset + tableLength)
			{
				return null;
			}
			// The entry's four tag bytes are read as ASCII and compared with strings returned by
			// PdfNamedAction.b.
			string tag = Encoding.ASCII.GetString(BigEndianUInt32.ToBytes(directory.Entries[entry].plh));
			if (tag == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				if (length < offset + 96u)
				{
					return null;
				}
				headerFound = true;
				FontHeaderTable header = new FontHeaderTable();
				stream.Seek(offset, SeekOrigin.Begin);
				header.ReadFrom(stream);
				// Copies the first 10 header bytes, keeps only the low bit of HeaderWord17 as
				// Mode, then copies four HeaderOffsets values and two TrailingOffsets values.
				for (int index = 0; index < 10; index++)
				{
					result.Tag[index] = header.HeaderBytes[index];
				}
				result.Mode = (byte)(BigEndianUInt16.ToUInt16(header.HeaderWord17) & 1);
				result.Seed = BigEndianUInt16.ToUInt16(header.HeaderWord3);
				result.Count1 = BigEndianUInt16.ToUInt16(header.HeaderWord5);
				for (int index = 0; index < 4; index++)
				{
					result.Values[index] = BigEndianUInt32.ToUInt32(header.HeaderOffsets[index]);
				}
				for (int index = 0; index < 2; index++)
				{
					result.Indices[index] = BigEndianUInt32.ToUInt32(header.TrailingOffsets[index]);
				}
			}
			else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				if (length < offset + 54u)
				{
					return null;
				}
				extendedFound = true;
				ExtendedHeader extended = new ExtendedHeader();
				stream.Seek(offset, SeekOrigin.Begin);
				extended.ReadFrom(stream);
				result.Total = BigEndianUInt32.ToUInt32(extended.Offset);
			}
			else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				if (length < offset + 6u)
				{
					return null;
				}
				namesFound = true;
				ChunkTable names = new ChunkTable();
				stream.Seek(offset, SeekOrigin.Begin);
				names.ReadFrom(stream);
				for (int record = 0; record < BigEndianUInt16.ToUInt16(names.RecordCount); record++)
				{
					/// <summary>
					/// Records start 6 bytes into the table and take 12 bytes each, so record 0
					/// needs offset + 18 to lie within the font.
					/// </summary>
					if ((long)length < (long)(offset + 6u) + (record + 1) * 12)
					{
						return null;
					}
					/// <summary>
					/// Only records whose pnt, pnu and pnv fields are 3, 1 and 1033 are kept, and
					/// the rest are skipped.
					/// </summary>
					if (BigEndianUInt16.ToUInt16(names.Records[record].pnt) != 3 || BigEndianUInt16.ToUInt16(names.Records[record].pnu) != 1 || BigEndianUInt16.ToUInt16(names.Records[record].pnv) != 1033)
					{
						continue;
					}
					/// <summary>
					/// The string lies at the table offset plus names.Flags plus the record's pny
					/// field, and pnx gives its size.
					/// </summary>
					if (length < offset + BigEndianUInt16.ToUInt16(names.Flags) + BigEndianUInt16.ToUInt16(names.Records[record].pny) + BigEndianUInt16.ToUInt16(names.Records[record].pnx))
					{
						return null;
					}
					ushort size = BigEndianUInt16.ToUInt16(names.Records[record].pnx);
					stream.Seek(offset + BigEndianUInt16.ToUInt16(names.Flags) + BigEndianUInt16.ToUInt16(names.Records[record].pny), SeekOrigin.Begin);
					BinaryReader binaryReader = new BinaryReader(stream);
					/// <summary>
					/// The array holds size units, and EncodeUnits later writes only the first size
					/// / 2 of them.
					/// </summary>
					BigEndianUInt16[] units = new BigEndianUInt16[size];
					for (int index = 0; index < size; index++)
					{
						// Keeps ReadUInt16 from running past the end: near the end of the stream
						// the position is pulled back, so the last two bytes are read again.
						if (stream.Position >= stream.Length - 2L)
						{
							stream.Position = stream.Length - 2L;
						}
						units[index] = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
					}
					/// <summary>
					/// The pnw field picks which of the four names this record fills. A later
					/// matching record with the same value replaces an earlier one, and other
					/// values are read but dropped.
					/// </summary>
					switch (BigEndianUInt16.ToUInt16(names.Records[record].pnw))
					{
					case 1:
						familyNameSize = size;
						familyName = units;
						break;
					case 2:
						styleNameSize = size;
						styleName = units;
						break;
					case 4:
						fullNameSize = size;
						fullName = units;
						break;
					case 5:
						versionNameSize = size;
						versionName = units;
						break;
					}
				}
			}
			// The scan ends early once all three flags are set.
			if (headerFound && extendedFound && namesFound)
			{
				break;
			}
		}
		result.Flag = 1;
		result.Count2 = 20556;
		result.Ids[0] = 0u;
		result.Ids[1] = 0u;
		result.Ids[2] = 0u;
		result.Ids[3] = 0u;
		result.Width = 0;
		result.NameLength = familyNameSize;
		result.Name = EncodeUnits(familyName, familyNameSize);
		result.Size1 = styleNameSize;
		result.Data1 = EncodeUnits(styleName, styleNameSize);
		result.Size2 = versionNameSize;
		result.Data2 = EncodeUnits(versionName, versionNameSize);
		result.Size3 = fullNameSize;
		result.Data3 = EncodeUnits(fullName, fullNameSize);
		// Adds 100, the four name sizes and fontLength; sizes 10, 14, 20 and 30 with a 5000-byte
		// font give 5174.
		result.HeaderId = 100u + familyNameSize + styleNameSize + versionNameSize + fullNameSize + fontLength;
		return result;
	}

	public FontCodec()
	{
	}
}
