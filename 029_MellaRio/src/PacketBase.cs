using System;


/// <summary>
/// Each packet is a 4-byte header (tag, then size) followed by the payload, written little-endian
/// as BitConverter produces it.
/// </summary>
abstract class PacketBase
{
	internal const short CodeAlpha = 8224;

	internal const short CodeBeta = 2080;

	internal const short CodeGamma = 16384;

	protected byte[] data;

	private short size;

	private short tag;

	protected Session kind = Session.Default;

	// The writing context the packet was made in (a SheetContext or RecordContext); kept as given, nothing reads it.
	protected object context;

	protected PacketBase()
	{
	}

	internal short Size()
	{
		return size;
	}

	internal void Size(short value)
	{
		size = value;
	}

	/// <summary>
	/// Values above 32767 wrap when cast to short.
	/// </summary>
	internal void SetSize(int value)
	{
		size = (short)value;
	}

	internal byte[] Payload()
	{
		return data;
	}

	// The payload under the name the packet classes set and fill it by (Data = new byte[...]; Data[i] = ...).
	internal byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	internal short Tag()
	{
		return tag;
	}

	internal void Tag(short value)
	{
		tag = value;
	}

	internal void SetTag(int value)
	{
		tag = (short)value;
	}

	protected void WriteHeader(BinaryStreamWriter writer)
	{
		writer.Write(tag);
		writer.Write(size);
	}

	/// <summary>
	/// A null or empty payload writes only the 4-byte header. The size field is written as stored,
	/// even if it does not match data.Length.
	/// </summary>
	internal virtual void WriteTo(BinaryStreamWriter writer)
	{
		byte[] array;
		if (data != null && data.Length != 0)
		{
			array = new byte[data.Length + 4];
			Array.Copy(BitConverter.GetBytes(tag), 0, array, 0, 2);
			Array.Copy(BitConverter.GetBytes(size), 0, array, 2, 2);
			Array.Copy(data, 0, array, 4, data.Length);
		}
		else
		{
			array = new byte[4];
			Array.Copy(BitConverter.GetBytes(tag), 0, array, 0, 2);
			Array.Copy(BitConverter.GetBytes(size), 0, array, 2, 2);
		}
		writer.Write(array);
	}

	/// <summary>
	/// Keeps size equal to the payload length. Null gives size 0.
	/// </summary>
	internal void SetPayload(byte[] value)
	{
		data = value;
		if (value != null)
		{
			size = (short)value.Length;
			return;
		}
		size = 0;
	}

	/// <summary>
	/// Copies Size() bytes into a new array. The source data must hold at least that many bytes.
	/// </summary>
	internal void CopyFrom(PacketBase source)
	{
		Size(source.Size());
		data = new byte[Size()];
		Array.Copy(source.data, data, Size());
	}
}
