/*
 * Wraps an ASN.1 element and, during construction, uses paths to pull out two encodings. The first
 * is stored without its leading byte and the second is stored whole.
 */
using System;
using LanvoDex.Actions;

internal class EncryptionKeyData : Asn1Element
{
	private string keyPath;
	private string rawKeyPath;
	private byte[] trimmedKey;
	private byte[] rawKey;

	public byte[] TrimmedKey
	{
		get { return this.trimmedKey; }
	}

	public byte[] RawKey
	{
		get { return this.rawKey; }
	}

	public EncryptionKeyData(byte[] A_0) : base(A_0)
	{
		this.keyPath = PdfNamedAction.b("", 11);
		this.rawKeyPath = PdfNamedAction.b("", 11);
		// The first path's encoding is fetched twice, once for its length and once to copy
		// everything after the first byte. An empty encoding would give a length of -1, and the
		// array allocation would throw.
		int length = this.SelectPath(this.keyPath).GetEncoded().Length - 1;
		this.trimmedKey = new byte[length];
		Array.Copy(this.SelectPath(this.keyPath).GetEncoded(), 1, this.trimmedKey, 0, length);
		this.rawKey = this.SelectPath(this.rawKeyPath).GetEncoded();
	}
}
