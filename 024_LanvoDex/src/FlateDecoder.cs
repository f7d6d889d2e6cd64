using System;
using System.IO;
using LanvoDex;
using LanvoDex.Exceptions;

/// <summary>
/// Implements the ASCII85 filter.
/// </summary>
internal class FlateDecoder : PdfFilter
{
	private byte[] ajtn = new byte[5];
	private byte[] ajto = new byte[4];
	private uint ajtp;
	private uint[] ajtq;
	private const int ajtm = (int)'!';

	/// <summary>
	/// Initializes a new instance of the FlateDecoder class.
	/// </summary>
	public FlateDecoder()
	{
		this.ajtq = new uint[] { 85u * 85 * 85 * 85, 85 * 85 * 85, 85 * 85, 85, 1 };
	}

	/// <summary>
	/// Gets the filter compression type.
	/// </summary>
	/// <value>The compression type.</value>
	public CompressionType Compression
	{
		get
		{
			return CompressionType.ASCII85;
		}
	}

	/// <summary>
	/// Decodes ASCII85 data from a byte array into a stream.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <param name="outputStream">The output stream.</param>
	public void Encode(byte[] data, Stream outputStream)
	{
		char ch;
		int number = 0; // number of valid chars in the current group
		bool isDigit;
		byte[] input = data;

		int i = 0;
		while (i < input.Length)
		{
			byte b = input[i];
			ch = Convert.ToChar(b);

			switch (ch)
			{
				// white space
				case '\0':
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
					isDigit = false;
					break;
				case 'z':
					if (number != 0)
						throw new PdfException("Invalid ASCII85 'z' character inside a group.");
					this.ajto[0] = 0;
					this.ajto[1] = 0;
					this.ajto[2] = 0;
					this.ajto[3] = 0;
					outputStream.Write(this.ajto, 0, this.ajto.Length);
					isDigit = false;
					break;
				default:
					isDigit = true;
					break;
			}

			if (isDigit)
			{
				this.ajtp += (ch - (uint)ajtm) * this.ajtq[number];
				number++;
				if (number == this.ajtn.Length)
				{
					// calculate next 4 bytes
					FillOutputBytes();
					outputStream.Write(this.ajto, 0, this.ajto.Length);
					this.ajtp = 0;
					number = 0;
				}
			}

			++i;
		}

		if (number != 0)
		{
			number--;
			this.ajtp += this.ajtq[number];
			FillOutputBytes(number);
			for (int j = 0; j < number; j++)
				outputStream.WriteByte(this.ajto[j]);
			this.ajtp = 0;
		}
	}

	/// <summary>
	/// Gets the name of the filter.
	/// </summary>
	public string Name
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Decodes the specified data.
	/// </summary>
	/// <param name="data">The data.</param>
	public byte[] DecodeBytes(byte[] data)
	{
		return null;
	}

	/// <summary>
	/// Decodes the specified string.
	/// </summary>
	/// <param name="s">The s.</param>
	public byte[] DecodeString(string s)
	{
		return null;
	}

	/// <summary>
	/// Decodes the specified stream.
	/// </summary>
	/// <param name="input">The input.</param>
	public Stream DecodeStream(Stream input)
	{
		return null;
	}

	/// <summary>
	/// Decodes the ASCII85 data held in the specified string.
	/// </summary>
	/// <param name="s">The s.</param>
	public byte[] EncodeString(string s)
	{
		byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
		MemoryStream ms = new MemoryStream();
		try
		{
			this.Encode(data, ms);
			byte[] result = new byte[ms.Length];
			ms.Position = 0;
			ms.Read(result, 0, (int)ms.Length);
			return result;
		}
		finally
		{
			if (ms != null)
				((IDisposable)ms).Dispose();
		}
	}

	/// <summary>
	/// Decodes the specified ASCII85 data.
	/// </summary>
	/// <param name="input">The input.</param>
	/// <returns></returns>
	public byte[] EncodeToBytes(byte[] input)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			Encode(input, ms);
			byte[] result = new byte[ms.Length];
			ms.Position = 0;
			ms.Read(result, 0, (int)ms.Length);
			return result;
		}
	}

	/// <summary>
	/// Decodes the specified ASCII85 stream.
	/// </summary>
	/// <param name="input">The input.</param>
	/// <returns></returns>
	public System.IO.Stream EncodeToStream(System.IO.Stream input)
	{
		MemoryStream output = new MemoryStream();
		byte[] buf = new byte[input.Length];
		input.Position = 0;
		input.Read(buf, 0, (int)input.Length);
		Encode(buf, output);
		return output;
	}

	/// <summary>
	/// Computes all output bytes of the current ascii85 group.
	/// </summary>
	private void FillOutputBytes()
	{
		FillOutputBytes(this.ajto.Length);
	}

	/// <summary>
	/// Computes the output bytes of the current ascii85 group.
	/// </summary>
	/// <param name="num">The number of bytes to compute.</param>
	private void FillOutputBytes(int num)
	{
		for (int i = 0; i < num; i++)
			this.ajto[i] = (byte)(ajtp >> (24 - 8 * i));
	}
}
