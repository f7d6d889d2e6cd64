// 015's members of the big-endian reader (015 BigEndianReader2.cs, the same class as 062 BigEndianReader2; that copy
// stays out). Only those 015 TrueTypeFont3/spr3242/ResourceEntry/ResourceGroup/ResourceItem call: the ctor over a
// BinaryReader, Reader (TrueTypeFont3.SetStreamReader swaps it), Stream, Close, Seek, Skip, ReadByte, ReadBytes,
// ReadFixed, ReadString, ReadInto; bodies as in 015's copy.
internal partial class BigEndianReader2
{
	private readonly System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(1252);

	public BigEndianReader2(System.IO.BinaryReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		this.reader = reader;
	}

	public System.IO.BinaryReader Reader
	{
		get
		{
			return reader;
		}
		set
		{
			reader = value;
		}
	}

	public System.IO.Stream Stream
	{
		get
		{
			return reader.BaseStream;
		}
	}

	public void Close()
	{
		if (reader != null)
		{
			if (reader.BaseStream != null)
			{
				reader.BaseStream.Close();
			}
			reader.Close();
		}
		reader = null;
	}

	public void Seek(long position)
	{
		if (reader.BaseStream.CanSeek)
		{
			reader.BaseStream.Position = position;
		}
	}

	public void Skip(long count)
	{
		Seek(reader.BaseStream.Position + count);
	}

	public byte ReadByte()
	{
		return reader.ReadByte();
	}

	public byte[] ReadBytes(int count)
	{
		return reader.ReadBytes(count);
	}

	public float ReadFixed()
	{
		short num = ReadInt16();
		short num2 = ReadInt16();
		float num3 = num2 / 16384f;
		return num + num3;
	}

	public string ReadString(int length)
	{
		return ReadString(length, false);
	}

	public string ReadString(int length, bool unicode)
	{
		byte[] bytes = ReadBytes(length);
		if (unicode)
		{
			return System.Text.Encoding.BigEndianUnicode.GetString(bytes, 0, bytes.Length);
		}
		return encoding.GetString(bytes, 0, bytes.Length);
	}

	public int ReadInto(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		int result = 0;
		while (result < count)
		{
			int num = reader.Read(buffer, offset + result, count - result);
			if (num == 0)
			{
				break;
			}
			result += num;
		}
		return result;
	}
}
