/*
 * Builds on an Asn1Element over raw bytes, filling two byte arrays at construction from lookups by
 * two keys.
 */
using System;

using LanvoDex.Actions;

internal class EncodedStream : Asn1Element
{
	private string bodyKey;

	private string trailerKey;

	private byte[] body;

	private byte[] trailer;

	public byte[] Body
	{
		get
		{
			return body;
		}
	}

	public byte[] Trailer
	{
		get
		{
			return trailer;
		}
	}

	public EncodedStream(byte[] A_0)
		: base(A_0)
	{
		bodyKey = PdfNamedAction.b("", 18);
		trailerKey = PdfNamedAction.b("", 18);
		int length = ᜂ(bodyKey).ᜎ().Length - 1;
		body = new byte[length];
		// Copying from index 1 drops the first byte of the result, so Body is one byte shorter.
		Array.Copy(ᜂ(bodyKey).ᜎ(), 1, body, 0, length);
		trailer = ᜂ(trailerKey).ᜎ();
	}
}
