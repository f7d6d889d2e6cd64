/*
 * Carries a byte buffer with the encoding it is assumed to be in, plus settable slots for the
 * detected encoding, the decoded text and two errors. The class decodes nothing itself, and Text
 * stays null until some caller assigns it.
 */
using System;
using System.Text;

internal class EncodedText
{
	private byte[] data;

	private Encoding sourceEncoding;

	private Exception parseError;

	private Exception lastError;

	private Encoding detectedEncoding;

	private string text;

	/// <summary>
	/// Without an explicit encoding, Encoding.Default is assumed, and what that encoding is depends
	/// on the runtime and platform.
	/// </summary>
	public EncodedText(byte[] data)
		: this(data, Encoding.Default)
	{
		this.data = data;
	}

	public EncodedText(byte[] data, Encoding encoding)
	{
		this.data = data;
		this.sourceEncoding = encoding;
	}

	/// <summary>
	/// Returns the caller's array itself, so changes made to it show through here.
	/// </summary>
	public byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	public Encoding SourceEncoding
	{
		get
		{
			return this.sourceEncoding;
		}
	}

	public Exception ParseError
	{
		get
		{
			return this.parseError;
		}
		set
		{
			this.parseError = value;
		}
	}

	public Exception LastError
	{
		get
		{
			return this.lastError;
		}
		set
		{
			this.lastError = value;
		}
	}

	public Encoding DetectedEncoding
	{
		get
		{
			return this.detectedEncoding;
		}
		set
		{
			this.detectedEncoding = value;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}
}
