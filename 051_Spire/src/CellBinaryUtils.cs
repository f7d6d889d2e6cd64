internal abstract partial class CellBinaryUtils
{
	/// <summary>
	/// Binds to the Windows kernel32 CopyMemory export, which copies length bytes between two raw
	/// addresses; the caller must pass addresses of valid, pinned memory large enough for length
	/// bytes at both ends.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("kernel32")]
	public static extern void CopyMemory(nint destination, nint source, int length);

	public static void WriteUInt16(byte[] buffer, int offset, ushort value)
	{
		// Throws when fewer than two bytes remain after offset. BitConverter uses the machine's
		// byte order, so on little-endian hardware 0x1234 is written as 0x34 then 0x12.
		if (buffer.Length - offset < 2)
		{
			throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 18)));
		}
		byte[] bytes = System.BitConverter.GetBytes(value);
		System.Array.Copy(bytes, 0, buffer, offset, bytes.Length);
	}

	public static void WriteInt32(byte[] buffer, int offset, int value)
	{
		// Same rule as WriteUInt16, but four bytes must remain after offset.
		if (buffer.Length - offset < 4)
		{
			throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 0)));
		}
		byte[] bytes = System.BitConverter.GetBytes(value);
		System.Array.Copy(bytes, 0, buffer, offset, bytes.Length);
	}

	public static string BytesToString(byte[] bytes)
	{
		// Each byte becomes the char with the same code (0 to 255), one char per byte, with no
		// multi-byte decoding.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(bytes.Length);
		for (int i = 0; i < bytes.Length; i++)
		{
			stringBuilder.Append((char)bytes[i]);
		}
		return stringBuilder.ToString();
	}

	public static byte[] StringToBytes(string text)
	{
		byte[] array = new byte[text.Length];
		for (int i = 0; i < text.Length; i++)
		{
			// The cast keeps only the low 8 bits of each char, so only strings whose chars are all
			// at most 255 survive a round trip through BytesToString.
			array[i] = (byte)text[i];
		}
		return array;
	}

	public static string ColumnIndexToName(int column)
	{
		// The column is 1-based. Column 28 gives index 27, high 1 and low 1, so the result is the
		// char at position 0 of the lookup string followed by the char at position 1. Column 1
		// gives a single char from position 0. The result has at most two chars.
		int index = column - 1;
		string text = string.Empty;
		int high = index / 26;
		int low = index % 26;
		if (high > 0)
		{
			text += Spire.DataExport.Common.FormatsExport.b("", 13).Substring(high - 1, 1);
		}
		text += Spire.DataExport.Common.FormatsExport.b("", 13).Substring(low, 1);
		return text;
	}

	public static string IntToString(int value)
	{
		return value.ToString();
	}

	public static string ByteToErrorText(byte code)
	{
		switch (code)
		{
			case 0:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			case 7:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			case 15:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			case 23:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			case 29:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			case 36:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			case 42:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
			default:
				return Spire.DataExport.Common.FormatsExport.b("", 12);
		}
	}

	public static byte ErrorTextToByte(string text)
	{
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 0;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 7;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 15;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 23;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 29;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 36;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return 42;
		}
		throw new System.Exception(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 18)), text));
	}

	/// <summary>
	/// Returns false when the value fits neither RK form, leaving rk unchanged.
	/// </summary>
	public static unsafe bool TryEncodeRkNumber(double value, ref int rk)
	{
		int maxRkInteger = 536870911;
		// Attempt 0 tries the value as is and attempt 1 tries it times 100. The attempt number is
		// added into bit 0 of rk so a reader can tell whether to divide by 100.
		for (int attempt = 0; attempt <= 1; attempt++)
		{
			double scaled = value * (1 + 99 * attempt);
			// Reads the double's two 32-bit halves through pointers, taking the first int as the
			// low word, which assumes little-endian layout.
			int* low = (int*)(&scaled);
			int* high = low + 1;
			// This form keeps only the high 30 bits of the double, so it needs an all-zero low
			// word and zero low two bits in the high word. For example, 5.0 is 0x4014000000000000,
			// so rk becomes 0x40140000.
			if (*low == 0 && (*high & 3) == 0)
			{
				rk = *high + attempt;
				return true;
			}
			// This form holds a whole number in a 30-bit signed range, stored shifted left by two
			// with bit 1 set. For example, 1048577 fails the first test because the last bit of
			// its mantissa lands in bit 0 of the high word, so rk = 1048577 * 4 + 2 = 4194310.
			if ((int)scaled == scaled && scaled <= maxRkInteger && scaled >= -maxRkInteger - 1)
			{
				rk = ((int)System.Math.Round(scaled) << 2) + attempt + 2;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns how many bytes a string structure at offset occupies, without reading its chars. The
	/// count comes from the given length or from a 1- or 2-byte prefix, followed by an options byte
	/// and optional run and extension counts.
	/// </summary>
	public static int ReadCellNumber(bool wideLength, byte[] data, int offset, bool useGivenLength, int givenLength)
	{
		int position = offset;
		uint charCount;
		if (useGivenLength)
		{
			charCount = (uint)givenLength;
		}
		else if (wideLength)
		{
			charCount = ReadUInt16(data, position);
			position += 2;
		}
		else
		{
			charCount = data[position];
			position++;
		}
		byte options = data[position];
		position++;
		// Bit 0 of options selects two bytes per char, applied below as a left shift of the char
		// count.
		byte isUnicode = (byte)(options & 1);
		uint runCount = 0u;
		if ((options & 8) == 8)
		{
			runCount = ReadUInt16(data, position);
			position += 2;
		}
		uint extSize = 0u;
		if ((options & 4) == 4)
		{
			extSize = (uint)ReadInt32(data, position);
			position += 4;
		}
		// For example, a 2-byte prefix of 5 with options 0x09 and a run count of 2 gives a 5-byte
		// header, plus 10 char bytes, plus 8 run bytes, for 23 in all.
		return (int)(position - offset + (long)(ulong)(charCount << isUnicode) + (long)(ulong)(runCount << 2) + (long)(ulong)extSize);
	}

	public static void WriteCellRecord(ushort length, ushort code, ushort flags, int payload, TransferStream stream)
	{
		BiffHeader header;
		// Flags are shifted four bits left and added to the code, so code 3 with flags 1 gives 19.
		header.Code = (ushort)(code + (flags << 4));
		header.Length = length;
		// A negative payload is reinterpreted bit for bit as an unsigned value.
		header.Payload = (uint)payload;
		byte[] value = BiffHeader.ToBytes(header);
		stream.WriteChunk(value, value.Length);
	}

	public static void WriteCellRecord(ushort length, ushort code, ushort flags, int payload, byte[] buffer, ref int offset)
	{
		BiffHeader header;
		header.Code = (ushort)(code + (flags << 4));
		header.Length = length;
		header.Payload = (uint)payload;
		if (buffer.Length < BiffHeader.SizeOf())
		{
			throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 15)));
		}
		byte[] array = BiffHeader.ToBytes(header);
		System.Array.Copy(array, 0, buffer, offset, array.Length);
		// Advancing offset lets repeated calls pack headers back to back in one buffer.
		offset += BiffHeader.SizeOf();
	}

	/// <summary>
	/// The stream must sit just after the given header. The method reads the body, builds a record
	/// type chosen by the code, and then looks at the following header.
	/// </summary>
	internal static BiffRecord ReadRecord(DataSourceSession session, TransferStream stream, RecordHeader header)
	{
		BiffRecord record;
		byte[] array = new byte[(int)header.Length];
		try
		{
			// A short read counts as a truncated record and throws instead of building a record
			// from partial data.
			if (stream.ReadChunk(array, (int)header.Length) != header.Length)
			{
				throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 2)));
			}
		}
		catch
		{
			array = null;
			throw;
		}
		ushort code = header.Code;
		switch (code)
		{
			case 6:
				record = new FormulaValueCell(session, header.Code, header.Length, array);
				break;
			case 10:
				record = new DataSource(session, header.Code, header.Length, array);
				break;
			case 24:
				record = new BiffStringCell(session, header.Code, header.Length, array);
				break;
			case 60:
				record = new NameRecord(session, header.Code, header.Length, array);
				break;
			case 133:
				record = new LongUnicodeStringRecord(session, header.Code, header.Length, array);
				break;
			case 189:
				record = new MultipleRkRecord(session, header.Code, header.Length, array);
				break;
			case 190:
				record = new MultipleBlankRecord(session, header.Code, header.Length, array);
				break;
			case 224:
				record = new ExtendedFormatRecord(session, header.Code, header.Length, array);
				break;
			case 252:
				record = new TimedRecord(session, header.Code, header.Length, array);
				break;
			case 253:
				record = new LabelSstRecord(session, header.Code, header.Length, array);
				break;
			case 513:
				record = new FooterRecord(session, header.Code, header.Length, array);
				break;
			case 515:
				record = new NumericBiffCell(session, header.Code, header.Length, array);
				break;
			case 517:
				record = new BooleanCell(session, header.Code, header.Length, array);
				break;
			case 519:
				record = new LabelRecord(session, header.Code, header.Length, array);
				break;
			case 638:
				record = new DateCell(session, header.Code, header.Length, array);
				break;
			case 1054:
				record = new TextRecord(session, header.Code, header.Length, array);
				break;
			case 1212:
				record = new ColumnInfoRecord(session, header.Code, header.Length, array);
				break;
			case 2057:
				record = new BofRecord(session, header.Code, header.Length, array);
				break;
			// Unrecognised codes still get a generic record, so any code can be read.
			default:
				record = new BiffRecord(session, header.Code, header.Length, array);
				break;
		}
		RecordHeader next = default(RecordHeader);
		byte[] array2 = new byte[RecordHeader.SizeOf()];
		// At end of stream there is no following header to inspect, so the record is returned
		// without seeking back.
		if (stream.ReadChunk(array2, array2.Length) != array2.Length)
		{
			return record;
		}
		RecordHeader.FromBytes(array2, ref next);
		// A following name record is read recursively and attached to this one. That inner call
		// does its own look-ahead and rewind, so no seek is needed here.
		if (next.Code == 60)
		{
			record.AddContinue(ReadRecord(session, stream, next) as NameRecord);
			return record;
		}
		// A following label record is only accepted after a formula value cell or a column info
		// record; any other case throws.
		if (next.Code == 519 && !(record is FormulaValueCell) && !(record is ColumnInfoRecord))
		{
			throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 2)));
		}
		// Rewinds over the peeked header so the caller's next read starts at that header again.
		stream.Seek(-(long)RecordHeader.SizeOf(), System.IO.SeekOrigin.Current);
		return record;
	}

	public static string CellColorToName(Spire.DataExport.XLS.CellColor color)
	{
		// Indexes the colour table by the enum's numeric value, so a value outside the table's
		// bounds throws.
		return CellColorNames.Values[(int)color].ToString();
	}

	public static Spire.DataExport.XLS.CellColor ParseCellColor(string text)
	{
		for (int i = CellColorNames.Values.GetLowerBound(0); i <= CellColorNames.Values.GetUpperBound(0); i++)
		{
			try
			{
				// The text is parsed as an unsigned number on every pass. The first table entry
				// equal to it gives the index that is cast back to the enum. A parse failure is
				// rethrown with extra text appended to its message.
				if (System.Convert.ToUInt32(text) == CellColorNames.Values[i])
				{
					return (Spire.DataExport.XLS.CellColor)i;
				}
			}
			catch (System.Exception innerException)
			{
				throw new System.Exception(innerException.Message + Spire.DataExport.Common.FormatsExport.b("", 0));
			}
		}
		// Text that parses but matches no entry falls back to Black.
		return Spire.DataExport.XLS.CellColor.Black;
	}

	internal static System.Drawing.Image LoadImageFromUrl(string url)
	{
		System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
		System.Drawing.Image result;
		try
		{
			result = System.Drawing.Image.FromStream(webRequest.GetResponse().GetResponseStream());
		}
		catch (System.Exception)
		{
			// Any failure in the request, the response or image decoding yields null instead of an
			// exception.
			result = null;
		}
		return result;
	}

	internal static System.IO.FileStream GetFileStreamFromUrl(string url)
	{
		System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
		System.IO.FileStream result;
		try
		{
			result = (System.IO.FileStream)webRequest.GetResponse().GetResponseStream();
		}
		catch (System.Exception)
		{
			// Any exception from the request, the response or the cast yields null.
			result = null;
		}
		return result;
	}

	internal static bool IsWebContext()
	{
		// Reports a web context only for a non-interactive process that also has a current HTTP
		// context.
		if (!System.Environment.UserInteractive)
		{
			return System.Web.HttpContext.Current != null;
		}
		return false;
	}

	internal static bool IsImageAvailable(string path)
	{
		if (!IsWebContext())
		{
			// Outside a web context the path is treated as a local file path. Inside one, it is
			// treated as a URL and counts as available only if an image decodes from the response.
			return System.IO.File.Exists(path);
		}
		System.Net.WebRequest webRequest = System.Net.WebRequest.Create(path);
		bool result;
		try
		{
			System.Drawing.Image.FromStream(webRequest.GetResponse().GetResponseStream());
			result = true;
		}
		catch (System.Exception)
		{
			result = false;
		}
		return result;
	}

	public static Spire.DataExport.XLS.CellPictureType GetPictureTypeFromExtension(string fileName)
	{
		// GetExtension keeps the leading dot. The extension is trimmed and upper-cased so the
		// comparisons below ignore case, and an empty extension returns Undefined.
		string text = System.IO.Path.GetExtension(fileName).Trim().ToUpper();
		if (text.Length <= 0 || text[0] != '.')
		{
			return Spire.DataExport.XLS.CellPictureType.Undefined;
		}
		// The dot is dropped before comparing. Two separate extensions map to JPEG and two to PNG,
		// and anything unmatched returns Undefined.
		text = text.Remove(0, 1);
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.WMF;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.EMF;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.JPEG;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.JPEG;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.PNG;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.PNG;
		}
		if (text == Spire.DataExport.Common.FormatsExport.b("", 18))
		{
			return Spire.DataExport.XLS.CellPictureType.DIB;
		}
		return Spire.DataExport.XLS.CellPictureType.Undefined;
	}

	/// <summary>
	/// The class is abstract and every other member is static, so this constructor is reachable
	/// only from derived types.
	/// </summary>
	protected CellBinaryUtils()
	{
	}
}
