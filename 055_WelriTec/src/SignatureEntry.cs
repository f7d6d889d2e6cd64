/*
 * Holds a checksum paired with a signature string, built either from given values or by reading
 * them from a stream through a CipherUtil. Write emits them in the same order the stream
 * constructor reads them: the int first, then the string.
 */
using System;
using System.IO;
using WelriTec.Collections;

[CLSCompliant(false)]
internal class SignatureEntry
{
	private int checksum;

	private string signature;

	internal int Checksum
	{
		get
		{
			return checksum;
		}
	}

	internal string Signature
	{
		get
		{
			return signature;
		}
	}

	/// <summary>
	/// Initialized before the constructor bodies run, so the stream constructor can already use it.
	/// </summary>
	private CipherUtil cipher = new CipherUtil();

	internal SignatureEntry(int checksum, string signature)
	{
		this.checksum = checksum;
		this.signature = signature;
	}

	internal SignatureEntry(Stream stream)
	{
		// Buffer handed to ReadInt32, sized for one 32-bit integer.
		byte[] array = new byte[4];
		checksum = cipher.ReadInt32(stream, array);
		signature = cipher.ReadString(stream);
	}

	internal void Write(Stream stream)
	{
		int num = 7;
		// Only the stream is checked; a null signature is passed on to the cipher as it is.
		if (stream == null)
		{
			throw new ArgumentNullException(ColumnCollection.DecodeString("ᬀᬂᬄ", num));
		}
		cipher.Write(stream, checksum);
		cipher.Write(stream, signature);
	}
}
