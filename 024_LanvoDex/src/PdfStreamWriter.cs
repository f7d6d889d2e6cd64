/*
 * Writes text, numbers and PDF objects as bytes to a caller-supplied writable stream, and every
 * write ends in WriteBytes. WriteString and WriteChars encode as UTF-8, while WriteReal and
 * WriteObject pass this writer to the value's own save method. When the stream cannot both read
 * and seek, Position and Length come from counters kept by WriteBytes. Dispose flushes the stream
 * and drops the reference without closing it.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex;

internal class PdfStreamWriter : IDocumentStream, IDisposable
{
	private Stream _stm;

	private PdfDocumentBase _document;

	private bool _isNull;

	private long _length;

	private long _position;

	private Stream Stream
	{
		get
		{
			return GetBaseStream();
		}
	}

	internal PdfStreamWriter(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b((object)(-1000507855)));
		}
		if (!stream.CanWrite)
		{
			throw new ArgumentException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
		}
		_stm = stream;
		// Streams without seek support may throw on Position or Length, so those values come from
		// the counters instead.
		if (!stream.CanRead || !stream.CanSeek)
		{
			_isNull = true;
		}
	}

	public void Dispose()
	{
		CloseStream();
	}

	internal void CloseStream()
	{
		if (_stm != null)
		{
			_stm.Flush();
			// Clearing the field means a second Dispose does not flush again.
			_stm = null;
		}
	}

	public PdfDocumentBase Document
	{
		get
		{
			return _document;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b((object)(-1000507842)));
			}
			_document = value;
		}
	}

	public long Position
	{
		get
		{
			if (_isNull)
			{
				return _position;
			}
			return _stm.Position;
		}
		set
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b((object)(-1000507881)), PdfNamedAction.b((object)(-1000507898)));
			}
			_stm.Position = value;
		}
	}

	public long Length
	{
		get
		{
			if (_isNull)
			{
				return _length;
			}
			return _stm.Length;
		}
		set
		{
			PdfNumber number = new PdfNumber(value);
			number.SaveToFile(this);
		}
	}

	public void WriteObject(PdfObject obj)
	{
		obj.Save(this);
	}

	public void WriteReal(float value)
	{
		PdfNumber number = new PdfNumber(value);
		number.SaveToFile(this);
	}

	public void WriteString(string text)
	{
		byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
		WriteBytes(data);
	}

	public void WriteChars(char[] data)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
		WriteBytes(bytes);
	}

	public void WriteBytes(byte[] data)
	{
		Stream stream = GetBaseStream();
		int num2 = data.Length;
		// Both counters grow on every write, even for seekable streams; writing 5 bytes then 3
		// gives 8 for each.
		_position += num2;
		_length += num2;
		stream.Write(data, 0, num2);
	}

	internal Stream GetBaseStream()
	{
		return _stm;
	}
}
