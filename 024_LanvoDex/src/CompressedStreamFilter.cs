/*
 * Converts ASCII85 text into binary. EncodeTo reads each input byte as a character, skips NUL and
 * whitespace, turns each 'z' into four zero bytes, and folds every other character into a base-85
 * digit. Every fifth digit completes a 32-bit group, which DecodeBinaryChunk splits into
 * asciiPrefix before it is written. EncodeBytes, EncodeString and EncodeStream each pass their
 * input through EncodeTo into a MemoryStream. The running value and the byte buffer are instance
 * fields, so all calls on one instance share them.
 */
using LanvoDex;
using LanvoDex.Exceptions;
using System;
using System.IO;
using System.Text;

internal class CompressedStreamFilter : ICompressible
	{
		private const int PrefixOffset = 33;

		private uint asciiPowers;

		/// <summary>
		/// Place weights of a five-digit group, from 85^4 down to 1; pows[count] weights the digit
		/// at position count.
		/// </summary>
		private uint[] pows = new uint[]
		{
			52200625u,
			614125u,
			7225u,
			85u,
			1u
		};

		private byte[] binaryPrefix = new byte[5];

		private byte[] asciiPrefix = new byte[4];

		public CompressedStreamFilter()
		{
		}

		public CompressionType Compression
		{
			get
			{
				return CompressionType.ASCII85;
			}
		}

		public void EncodeTo(byte[] bytes, Stream stream)
		{
			int count = 0;
			bool isData = false;
			foreach (byte value in bytes)
			{
				char c = Convert.ToChar(value);
				if (c > '\r')
				{
					if (c == ' ')
					{
						isData = false;
					}
					else if (c == 'z')
					{
						// A 'z' is accepted only between groups; inside a partly read group it
						// throws PdfException.
						if (count != 0)
						{
							throw new PdfException("");
						}
						asciiPrefix[0] = 0;
						asciiPrefix[1] = 0;
						asciiPrefix[2] = 0;
						asciiPrefix[3] = 0;
						stream.Write(asciiPrefix, 0, asciiPrefix.Length);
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
				if (isData)
				{
					// A digit is its character code minus 33, so '!' adds 0 and 'u' (117) adds 84
					// times the weight.
					asciiPowers += (uint)(c - PrefixOffset) * pows[count];
					count++;
					if (count == binaryPrefix.Length)
					{
						DecodeBinaryChunk();
						stream.Write(asciiPrefix, 0, asciiPrefix.Length);
						asciiPowers = 0u;
						count = 0;
					}
				}
			}
			// A partial group of n digits gives n-1 bytes: with two digits left, count drops to 1,
			// pows[1] (614125) is added, and one byte is written.
			if (count != 0)
			{
				count--;
				asciiPowers += pows[count];
				DecodeBinaryChunk(count);
				for (int j = 0; j < count; j++)
				{
					stream.WriteByte(asciiPrefix[j]);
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

		public byte[] DecodeBytes(byte[] data)
		{
			return null;
		}

		public byte[] DecodeString(string data)
		{
			return null;
		}

		public Stream DecodeStream(Stream input)
		{
			return null;
		}

		public byte[] EncodeString(string bytes)
		{
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] data = Encoding.UTF8.GetBytes(bytes);
				this.EncodeTo(data, memoryStream);
				result = new byte[memoryStream.Length];
				memoryStream.Position = 0L;
				memoryStream.Read(result, 0, (int)memoryStream.Length);
			}
			return result;
		}

		public byte[] EncodeBytes(byte[] data)
		{
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				this.EncodeTo(data, memoryStream);
				result = new byte[memoryStream.Length];
				memoryStream.Position = 0L;
				memoryStream.Read(result, 0, (int)memoryStream.Length);
			}
			return result;
		}

		/// <summary>
		/// The whole input is read from position 0 by its Length, and the returned stream is left
		/// at its end, so a reader must reset Position first.
		/// </summary>
		public Stream EncodeStream(Stream input)
		{
			MemoryStream memoryStream = new MemoryStream();
			byte[] buffer = new byte[input.Length];
			input.Position = 0L;
			input.Read(buffer, 0, (int)input.Length);
			this.EncodeTo(buffer, memoryStream);
			return memoryStream;
		}

		private void DecodeBinaryChunk()
		{
			this.DecodeBinaryChunk(this.asciiPrefix.Length);
		}

		private void DecodeBinaryChunk(int length)
		{
			for (int i = 0; i < length; i++)
			{
				// Byte i takes the next 8 bits from the top, so 0x01020304 gives bytes 01 02 03
				// 04.
				this.asciiPrefix[i] = (byte)(this.asciiPowers >> 24 - i * 8);
			}
		}
	}
