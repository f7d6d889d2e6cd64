#undef DEBUG
#region Using Directives

using WelriTec;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

#endregion

[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal abstract class BinaryCodec
{
	private const int ByteBits = 8;

	private const int ShortBits = 16;

	private const int IntBits = 32;

	internal static readonly int[] ColorTable;

#if BINARYCODEC_RECORD_UNUSED // the record half (constructors, GetValue/GetSource, Load*/Write*) is reached by nothing built: its one subclass OleLinkHeader is on the built record base BinaryIoHelper (the same statements: ComputeSize/CreateBlock, LoadFromBytesAt, CopyToBuffer, WriteTo), over OleFieldBase and DataProvider, declared nowhere; the static helpers stay
	internal BinaryCodec()
	{
	}

	internal BinaryCodec(byte[] data)
	{
		this.Load(data);
	}

	internal BinaryCodec(byte[] data, int offset)
	{
		this.LoadFrom(data, offset);
	}

	internal BinaryCodec(byte[] data, int offset, int length)
	{
		this.LoadRange(data, offset, length);
	}

	internal BinaryCodec(Stream stream, int length)
	{
		this.LoadFromStream(stream, length);
	}

	internal virtual int GetValue()
	{
		OleFieldBase source = this.GetSource();
		if (source != null)
		{
			return source.ᜀ();
		}
		return 0;
	}

	protected virtual OleFieldBase GetSource()
	{
		throw new Exception(WelriTec.BookmarkStart.b("抛䜭幯栱汳䥵䙦䕤䑡䙭䅯Ⱳ桏湰䥯䕧䭢慀ⱤⵈⱏƠ〱会昱爳𠔔", 9));
	}
#endif

	internal static int FindColorIndex(Color color)
	{
		int result = 0;
		for (int index = 0; index < ColorTable.Length; index++)
		{
			if (Color.FromArgb(ColorTable[index]) == color)
			{
				result = index;
				break;
			}
		}
		return result;
	}

	internal static bool TestByteBit(byte value, int bit)
	{
		if (bit >= 0 && bit < 8)
		{
			return BinaryCodec.TestIntBit(value, bit);
		}
		throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 12), bit, WelriTec.BookmarkStart.b("", 12));
	}

	internal static bool TestShortBit(short value, int bit)
	{
		if (bit < 0 || bit >= 16)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("徬丮娯渰嬲崵夷几帹开幻我嬽掿栁娃႞", 18), bit, WelriTec.BookmarkStart.b("徬丮娯渰嬲崵夷几帹开幻我嬽掿栁娃႞", 18));
		}
		if (bit == 15)
		{
			return value < 0;
		}
		return BinaryCodec.TestIntBit(value, bit);
	}

	internal static bool TestIntBit(int value, int bit)
	{
		if (bit < 0 || bit >= 32)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("敬义改渰伲唵敷犹呹昻儼娽妿开见䄢", 13), bit, WelriTec.BookmarkStart.b("敬义改渰伲唵敷犹呹昻儼娽妿开见䄢", 13));
		}
		if (bit == 31)
		{
			return value < 0;
		}
		return (value & 1 << bit) != 0;
	}

	internal static int ExtractIntBits(int value, int mask, int shift)
	{
		return (value & mask) >> shift;
	}

	internal static uint ExtractUIntBits(uint value, int mask, int shift)
	{
		return (uint)((value & mask) >> shift);
	}

	internal static int SetIntBit(int value, int bit, bool set)
	{
		if (bit < 0 || bit >= 32)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("标途掅枰汉䍳坕呗敆掘抚嬲䍝娮䅑㕓ⵕёёё䴦帨洪", 7), bit, WelriTec.BookmarkStart.b("标途掅枰汉䍳坕呗敆掘抚嬲䍝娮䅑㕓ⵕёёё䴦帨洪", 7));
		}
		if (bit != 31)
		{
			if (set)
			{
				value |= 1 << bit;
			}
			else
			{
				value &= ~(1 << bit);
			}
			return value;
		}
		value = Math.Abs(value);
		if (!set)
		{
			value = -value;
		}
		return value;
	}

	internal static int MergeIntBits(int value, int mask, int bits)
	{
		value &= ~mask;
		value += (bits & mask);
		return value;
	}

	internal static int MergeShiftedIntBits(int value, int mask, int shift, int bits)
	{
		value &= ~mask;
		value += (bits << shift & mask);
		return value;
	}

	internal static uint MergeUIntBits(uint value, int mask, int bits)
	{
		value &= (uint)(~mask);
		value += (uint)(bits & mask);
		return value;
	}

	internal static bool TestUIntBit(uint value, int bit)
	{
		if (bit < 0 || bit > 32)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栆邮", 7), WelriTec.BookmarkStart.b("栆邮", 7));
		}
		return (value & 1 << bit) != 0L;
	}

	internal static uint SetUIntBit(uint value, int bit, bool set)
	{
		if (bit < 0 || bit >= 32)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栆嘮巰刲昴夶研䑸䩺傼娾䝀抂", 19), WelriTec.BookmarkStart.b("栆嘮巰刲昴夶研䑸䩺傼娾䝀抂", 19));
		}
		if (set)
		{
			value |= 1u << bit;
		}
		else
		{
			value &= ~(1u << bit);
		}
		return value;
	}

	internal static ushort ReadUInt16(Stream stream)
	{
		byte[] array = new byte[2];
		if (stream.Read(array, 0, 2) == 2)
		{
			return BitConverter.ToUInt16(array, 0);
		}
		throw new EndOfDataException();
	}

	internal static uint ReadUInt32(Stream stream)
	{
		byte[] array = new byte[4];
		if (stream.Read(array, 0, 4) == 4)
		{
			return BitConverter.ToUInt32(array, 0);
		}
		throw new EndOfDataException();
	}

	internal static short ReadInt16(Stream stream)
	{
		byte[] array = new byte[2];
		if (stream.Read(array, 0, 2) == 2)
		{
			return BitConverter.ToInt16(array, 0);
		}
		throw new EndOfDataException();
	}

	internal static int ReadInt32(Stream stream)
	{
		byte[] array = new byte[4];
		if (stream.Read(array, 0, 4) == 4)
		{
			return BitConverter.ToInt32(array, 0);
		}
		throw new EndOfDataException();
	}

	internal static ushort ReadUInt16At(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栁滳䝵", 7));
		}
		if (offset <= data.Length - 2 && offset >= 0)
		{
			return BitConverter.ToUInt16(data, offset);
		}
		throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栁滳䝵", 7), WelriTec.BookmarkStart.b("栁滳䝵", 7));
	}

	internal static ushort ReadUInt16Advance(byte[] data, ref int offset)
	{
		ushort result = ReadUInt16At(data, offset);
		offset += 2;
		return result;
	}

	internal static string ReadPrefixedString(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栏䵑噓䑕呗᭙Ю棝䝟橡Ꝥ渧", 14));
		}
		int length = BinaryCodec.ReadUInt16(stream) * 2;
		if (length + stream.Position > stream.Length)
		{
			return string.Empty;
		}
		byte[] array = new byte[length];
		int read = stream.Read(array, 0, length);
		if (read != length)
		{
			throw new Exception(WelriTec.BookmarkStart.b("栏䵑噓䑕呗᭙Ю棝䝟橡Ꝥ渧", 14));
		}
		return Encoding.Unicode.GetString(array);
	}

	internal static void WritePrefixedString(Stream stream, string value)
	{
		if (stream != null)
		{
			BinaryCodec.WriteUInt16(stream, (ushort)(Encoding.Unicode.GetByteCount(value) / 2));
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
			return;
		}
		throw new ArgumentNullException(WelriTec.BookmarkStart.b("栏䵑噓䑕呗᭙Ю棝䝟橡Ꝥ渧", 2));
	}

	internal static string ReadStringAt(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栁滳䝵佷呹ႻԽھКᜀЂ号丗抙愛峛origin", 1));
		}
		if (offset >= 0)
		{
			if (offset <= data.Length - 2)
			{
				ushort num = BinaryCodec.ReadUInt16At(data, offset);
				offset += 2;
				return Encoding.Unicode.GetString(data, offset, num);
			}
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栁滳䝵佷呹ႻԽھКᜀЂ号丗抙愛峛origin", 1), WelriTec.BookmarkStart.b("栁滳䝵佷呹ႻԽھКᜀЂ号丗抙愛峛origin", 1));
		}
		throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栁滳䝵佷呹ႻԽھКᜀЂ号丗抙愛峛origin", 1), WelriTec.BookmarkStart.b("栁滳䝵佷呹ႻԽھКᜀЂ号丗抙愛峛origin", 1));
	}

	internal static string ReadStringOfLength(byte[] data, int offset, ushort length)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栉䑋现儍呏䕑未嵓口娕꥗恙坛㡝䵟嵡ꩣ坥栧", 15));
		}
		if (offset >= 0)
		{
			if (offset <= data.Length - 2)
			{
				return Encoding.Unicode.GetString(data, offset, length);
			}
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栉䑋现儍呏䕑未嵓口娕꥗恙坛㡝䵟嵡ꩣ坥栧", 15), WelriTec.BookmarkStart.b("栉䑋现儍呏䕑未嵓口娕꥗恙坛㡝䵟嵡ꩣ坥栧", 15));
		}
		throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栉䑋现儍呏䕑未嵓口娕꥗恙坛㡝䵟嵡ꩣ坥栧", 15), WelriTec.BookmarkStart.b("栉䑋现儍呏䕑未嵓口娕꥗恙坛㡝䵟嵡ꩣ坥栧", 15));
	}

	internal static string ReadPrefixedStringAt(byte[] data, int offset, out int end)
	{
		byte b = data[offset];
		offset += 2;
		string result = string.Empty;
		end = offset + b * 2;
		if (b != 0)
		{
			result = Encoding.Unicode.GetString(data, offset, (b * 2));
		}
		int num = end;
		while (num < data.Length - 1)
		{
			if (data[num] == 0 && data[num + 1] == 0)
			{
				end += 2;
				return result;
			}
			num++;
		}
		throw new Exception(WelriTec.BookmarkStart.b("栂向峄坆丈嶊岌忎彐ᜀԂݱᜄ", 12));
	}

	internal static byte[] EncodePrefixedString(string value)
	{
		byte[] array = new byte[value.Length * 2 + 4];
		array[0] = (byte)value.Length;
		Encoding.Unicode.GetBytes(value.ToCharArray(), 0, value.Length, array, 2);
		return array;
	}

	internal static void WriteUInt16At(byte[] data, ushort value, ref int offset)
	{
		offset = BinaryCodec.AppendBytes(data, BitConverter.GetBytes(value), offset);
	}

	internal static void WriteUInt32At(byte[] data, uint value, ref int offset)
	{
		offset = BinaryCodec.AppendBytes(data, BitConverter.GetBytes(value), offset);
	}

	internal static void WriteUInt32(Stream stream, uint value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
	}

	internal static void WriteInt32(Stream stream, int value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
	}

	internal static void WriteInt16(Stream stream, short value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
	}

	internal static void WriteUInt16(Stream stream, ushort value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
	}

	internal static void WriteStringAt(byte[] data, string value, ref int offset)
	{
		Encoding unicode = Encoding.Unicode;
		offset = BinaryCodec.AppendBytes(data, unicode.GetBytes(value), offset);
	}

	internal static int AppendBytes(byte[] data, byte[] bytes, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栈期䕝丟䅡Ꙣווؙښ堝崟污氣橥", 8));
		}
		if (offset >= 0)
		{
			if (offset <= data.Length - 2)
			{
				bytes.CopyTo(data, offset);
				return offset + bytes.Length;
			}
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栈期䕝丟䅡Ꙣווؙښ堝崟污氣橥", 8), WelriTec.BookmarkStart.b("栈期䕝丟䅡Ꙣווؙښ堝崟污氣橥", 8));
		}
		throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栈期䕝丟䅡Ꙣווؙښ堝崟污氣橥", 8), WelriTec.BookmarkStart.b("栈期䕝丟䅡Ꙣווؙښ堝崟污氣橥", 8));
	}

	internal byte[] ReadBytes(Stream stream, int length)
	{
		byte[] array = new byte[length];
		int num = stream.Read(array, 0, length);
		if (num != length)
		{
			throw new EndOfDataException();
		}
		return array;
	}

#if BINARYCODEC_RECORD_UNUSED
	internal virtual void Load(byte[] data)
	{
		this.LoadFrom(data, 0);
	}

	internal virtual void LoadFrom(byte[] data, int offset)
	{
		this.LoadRange(data, offset, data.Length - offset);
	}

	internal virtual void LoadRange(byte[] data, int offset, int length)
	{
		OleFieldBase source = this.GetSource();
		if (source == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栆㩈嬊汌明お崐壒塔Ꙗ", 10));
		}
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栆㩈嬊汌明お崐壒塔Ꙗ", 10));
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栆㩈嬊汌明お崐壒塔Ꙗ", 10));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栆㩈嬊汌明お崐壒塔Ꙗ", 10));
		}
		if (offset + length > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栆㩈嬊汌明お崐壒塔Ꙗ", 10));
		}
		DataProvider.ᜀ().ᜀ(data, offset, length, source);
	}

	internal virtual void LoadFromStream(Stream stream, int length)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栈变娑姼晶廘去坪呾娴ሶ娸䝺横", 5));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栈变娑姼晶廘去坪呾娴ሶ娸䝺横", 5));
		}
		byte[] array = new byte[length];
		int num = stream.Read(array, 0, length);
		if (num != length)
		{
			throw new Exception(WelriTec.BookmarkStart.b("栈变娑姼晶廘去坪呾娴ሶ娸䝺横", 5));
		}
		this.LoadRange(array, 0, length);
	}

	internal virtual int WriteBuffer(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栄崂呆合岊略枌唎昐崒昔嵖河䱘多妜᠞渠枢先", 19));
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栄崂呆合岊略枌唎昐崒昔嵖河䱘多妜᠞渠枢先", 19));
		}
		if (offset > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栄崂呆合岊略枌唎昐崒昔嵖河䱘多妜᠞渠枢先", 19));
		}
		int num = data.Length - offset;
		OleFieldBase source = this.GetSource();
		if (source == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栄崂呆合岊略枌唎昐崒昔嵖河䱘多妜᠞渠枢先", 19));
		}
		DataProvider.ᜀ().ᜀ(source, data, offset, num);
		return num;
	}

	internal virtual int WriteToStream(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("栢富妧咩末坭崩娱汳䑵ꑷ꩹椻椽៿", 2));
		}
		int num = this.GetValue();
		if (num >= 0)
		{
			byte[] array = new byte[num];
			this.WriteBuffer(array, 0);
			stream.Write(array, 0, num);
			return num;
		}
		throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("栢富妧咩末坭崩娱汳䑵ꑷ꩹椻椽៿", 2));
	}

	internal virtual void Reset()
	{
	}
#endif

	static BinaryCodec()
	{
		ColorTable = new int[]
		{
			Color.Empty.ToArgb(),
			Color.Black.ToArgb(),
			Color.Blue.ToArgb(),
			Color.Cyan.ToArgb(),
			Color.Green.ToArgb(),
			Color.Magenta.ToArgb(),
			Color.Red.ToArgb(),
			Color.Yellow.ToArgb(),
			Color.White.ToArgb(),
			Color.DarkBlue.ToArgb(),
			Color.DarkCyan.ToArgb(),
			Color.DarkGreen.ToArgb(),
			Color.DarkMagenta.ToArgb(),
			Color.DarkRed.ToArgb(),
			Color.Yellow.ToArgb(),
			Color.DarkGray.ToArgb(),
			Color.LightGray.ToArgb()
		};
	}
}
