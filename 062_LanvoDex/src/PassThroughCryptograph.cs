/*
 * Implements PdfCryptograph without transforming anything. Byte-array and stream overloads return
 * the argument they receive, and string overloads only convert to Latin bytes. Every method
 * rejects null with ArgumentNullException.
 */
using System;
using System.IO;
using LanvoDex;

internal class PassThroughCryptograph : PdfCryptograph
{
	#region Properties
	public string Name
	{
		get
		{
			return string.Empty;
		}
	}

	public CompressionType Type
	{
		get
		{
			return CompressionType.None;
		}
	}
	#endregion

	#region Methods
	public byte[] Encrypt(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The same array instance is returned, not a copy, so changes by the caller show through.
		return data;
	}

	public Stream Encrypt(Stream data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		return data;
	}

	public byte[] Encrypt(string utfString)
	{
		if (utfString == null)
		{
			throw new ArgumentNullException("utfString");
		}
		return PdfString.GetLatinBytes(utfString);
	}

	public byte[] Decrypt(string utfString)
	{
		if (utfString == null)
		{
			throw new ArgumentNullException("utfString");
		}
		// Decrypt and Encrypt of a string give identical results.
		return PdfString.GetLatinBytes(utfString);
	}

	public byte[] Decrypt(byte[] byteString)
	{
		if (byteString == null)
		{
			throw new ArgumentNullException("byteString");
		}
		return byteString;
	}

	public Stream Decrypt(Stream data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		return data;
	}
	#endregion
}
