using System;
using System.IO;

internal class PdfStreamWriter : IPdfWriter, IDisposable
{
#region Private Fields

	private System.IO.Stream stream;

	private LanvoDex.PdfDocumentBase document;

	private bool _mSeekFake = false;

	private long _mFakePosition = 0;
	private long _mFakeLength = 0;

#endregion

#region Private Properties

	private System.IO.Stream Stream
	{
		get { return GetBaseStream(); }
	}
#endregion

#region Construction and Destruction

	/// <summary>
	/// Create a new writer that wraps the provided stream.
	/// The provided stream must support writing. If it does not support
	/// reading or seeking, position and length are counted by the writer itself.
	/// </summary>
	/// <param name="stream"></param>
	internal PdfStreamWriter(System.IO.Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\x00", 2));
		if (!stream.CanWrite)
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\x00", 2), LanvoDex.Actions.PdfNamedAction.b("\x01", 2));

		this.stream = stream;
		if (!stream.CanRead || !stream.CanSeek)
		{
			// use a emulation layer for seeking
			this._mSeekFake = true;
		}
	}

#endregion

#region IDisposable

/// <summary>
/// Dispose this writer.
/// </summary>
public void Dispose()
{
	ReleaseStream();
}
internal void ReleaseStream()
{
    if (this.stream != null)
    {
        stream.Flush();
        this.stream = null;
    }
}
#endregion

#region Public Properties
/// <summary>
/// Get or set the document to which this writer is connected.
/// </summary>
	public LanvoDex.PdfDocumentBase Document
	{
		get
		{
			return this.document;
		}
		set
		{
			if (value == null)		
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\x02", 7));
			document = value;
		}
	}

    /// <summary>
    /// Gets the current position within this stream.
    /// </summary>
    public long Position
    {
    	get
    	{
    		if (_mSeekFake)
    		{
    			return this._mFakePosition;		
    		}
    		else
    		{
    			return this.stream.Position;
    		}
    	}
    }

    /// <summary>
    /// Sets the current position within this stream.
    /// </summary>
    public void SetPosition(long value)
    {
    	if (value < 0)
    		throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("\x03", 4), LanvoDex.Actions.PdfNamedAction.b("\x04", 4));
    	this.stream.Position = value;
    }

    /// <summary>
    /// Gets the length of this stream in bytes. 
    /// </summary>
    public long Length
    {
    	get
    	{
    		if (_mSeekFake)
    		{
    			return this._mFakeLength;
    		}
			return this.stream.Length;
    	}
    }
#endregion

#region Methods
	/// <summary>
	/// Writes the specified object.
	/// </summary>
	public void Accept(IVisibility value)
	{
		value.__n4e07408562bedb8b60ce05c1((IPdfWriter)this);
	}

	/// <summary>
	/// Writes the specified integer value.
	/// </summary>
	public void WriteInt64(long value)
	{
		PdfNumber W = new PdfNumber(value);
		W.admf(this);
	}

	/// <summary>
	/// Writes the specified real number.
	/// </summary>
	public void WriteFloat(float value)
	{
		PdfNumber W = new PdfNumber(value);
        W.admf(this);
	}

	/// <summary>
	/// UTF8-encodes the string and writes it to the output. 
	/// </summary>
	public void WriteString(String value)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
		WriteBytes(bytes);
	}

	/// <summary>
	/// UTF8-encodes the string and writes it to the output.
	/// </summary>
	public void WriteChars(Char[] chars)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(chars);
		WriteBytes(bytes);
	}

	/// <summary>
	/// Writes the raw bytes to the output stream.
	/// </summary>
	public void WriteBytes(byte[] bytes)
	{
        System.IO.Stream F8D = GetBaseStream();
        int length = bytes.Length;
        _mFakeLength += length;
        _mFakePosition += length;
        F8D.Write(bytes, 0, length);
	}

	/// <summary>
	/// Returns the underlying .NET stream. 
	/// </summary>
	internal System.IO.Stream GetBaseStream()
	{
		return this.stream;
	}
#endregion
}
