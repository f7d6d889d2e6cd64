/*
 * Wraps a base element built from raw bytes and, at construction, pulls two byte arrays out of it
 * by two fixed tags, exposing both read-only. The primary array drops its first byte.
 */
using System;
using System.Text.RegularExpressions;

internal class EmbeddedFile : Asn1Element
{
	private string primaryTag;

	private string secondaryTag;

	private byte[] primaryBytes;

	private byte[] secondaryBytes;

	public byte[] PrimaryBytes
	{
		get
		{
			return primaryBytes;
		}
	}

	public byte[] SecondaryBytes
	{
		get
		{
			return secondaryBytes;
		}
	}

	public EmbeddedFile(byte[] A_0)
		: base(A_0)
	{
		int length;
		primaryTag = Regex.Unescape("\\x2f");
		secondaryTag = Regex.Unescape("\\x5d");
		// The primary value is copied without its first byte, so a 5-byte result gives 4 bytes. An
		// empty result gives length -1, which throws.
		length = jtx(primaryTag).jtw().Length - 1;
		primaryBytes = new byte[length];
		Array.Copy(jtx(primaryTag).jtw(), 1, primaryBytes, 0, length);
		secondaryBytes = jtx(secondaryTag).jtw();
	}
}
