/*
 * Decodes ASCII85 text into bytes behind the ICompressor interface. Every Decode overload feeds
 * bytes to EncodeInto, which writes the decoded output to a stream, while the other methods return
 * null. The tuple and buffer fields belong to the instance, so one instance should not decode on
 * two threads at once.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class PdfRc4Encryptor : ICompressor
{
	private const int Ascii85Offset = 33;
	private uint tuple;
	private uint[] powers;
	private byte[] encodedGroup = new byte[5];
	private byte[] decodedBytes = new byte[4];

	public PdfRc4Encryptor()
	{
		// These are the powers of 85 from 85^4 down to 1, weighting the five digits of a group.
		powers = new uint[] { 52200625u, 614125u, 7225u, 85u, 1u };
	}

	public CompressionType Compression
	{
		get
		{
			return CompressionType.ASCII85;
		}
	}

	public void EncodeInto(byte[] data, Stream output)
	{
		int count = 0;
		for (int i = 0; i < data.Length; i++)
		{
			char c = Convert.ToChar(data[i]);
			bool isData;
			if (c > '\r')
			{
				if (c == ' ')
				{
					isData = false;
				}
				else if (c == 'z')
				{
					// 'z' stands for four zero bytes and is accepted only between groups.
					if (count != 0)
					{
						throw new PdfException(PdfNamedAction.b("뺧ﷱﰳ麵뼷ﶹ뺻", 6));
					}
					decodedBytes[0] = 0;
					decodedBytes[1] = 0;
					decodedBytes[2] = 0;
					decodedBytes[3] = 0;
					output.Write(decodedBytes, 0, decodedBytes.Length);
					isData = false;
				}
				else
				{
					isData = true;
				}
			}
			else if (c == '\0')
			{
				isData = false;
			}
			else
			{
				switch (c)
				{
				case '\t':
				case '\n':
				case '\f':
				case '\r':
					isData = false;
					break;
				default:
					isData = true;
					break;
				}
			}
			if (!isData)
			{
				continue;
			}
			// Each data character adds (c - 33) times its place weight; after five characters, the
			// 32-bit value is written as four bytes.
			tuple += (c - 33u) * powers[count];
			count++;
			if (count == encodedGroup.Length)
			{
				UnpackTuple();
				output.Write(decodedBytes, 0, decodedBytes.Length);
				tuple = 0u;
				count = 0;
			}
		}
		// A final group of n characters yields n - 1 bytes. Adding 85^(5-n) stands in for the
		// missing digits, so cutting the value down to its leading bytes keeps them right; two
		// characters give one byte.
		if (count != 0)
		{
			count--;
			tuple += powers[count];
			UnpackTuple(count);
			for (int j = 0; j < count; j++)
			{
				output.WriteByte(decodedBytes[j]);
			}
		}
	}

	public string Name
	{
		get
		{
			return null;
		}
	}

	public byte[] Encode(byte[] data)
	{
		return null;
	}

	public byte[] Encode(string data)
	{
		return null;
	}

	public Stream Encode(Stream data)
	{
		return null;
	}

	public byte[] Decode(string data)
	{
		byte[] result;
		byte[] bytes = Encoding.UTF8.GetBytes(data);
		using (MemoryStream memoryStream = new MemoryStream())
		{
			EncodeInto(bytes, memoryStream);
			result = new byte[memoryStream.Length];
			memoryStream.Position = 0L;
			memoryStream.Read(result, 0, (int)memoryStream.Length - 1);
		}
		return result;
	}

	public byte[] Decode(byte[] data)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			EncodeInto(data, memoryStream);
			result = new byte[memoryStream.Length];
			memoryStream.Position = 0L;
			memoryStream.Read(result, 0, (int)memoryStream.Length - 1);
		}
		return result;
	}

	public Stream Decode(Stream data)
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = new byte[data.Length];
		data.Position = 0L;
		data.Read(array, 0, (int)data.Length - 1);
		EncodeInto(array, memoryStream);
		return memoryStream;
	}

	private void UnpackTuple()
	{
		UnpackTuple(decodedBytes.Length);
	}

	private void UnpackTuple(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Bytes come out big-endian: byte i is the value shifted right by 24 - 8*i.
			decodedBytes[i] = (byte)(tuple >> 24 - i * 8);
		}
	}
}
