/*
 * Writes PDF output to a writable stream, encoding text as UTF-8 and letting numbers and IToggle
 * values write themselves through their Save(this). All writes end in Write(byte[]), which also
 * advances the position and length counters. When the stream cannot read or cannot seek, Position
 * and Length come from those counters rather than from the stream.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex;

class PdfStreamWriter : PdfWriter, IDisposable
{
	Stream stream;
	PdfDocumentBase document;
	bool isPositionTracked;
	long position;
	long length;
	Stream InnerStream
	{
		get
		{
			Stream result = GetStream();
			return result;
		}
	}




	internal PdfStreamWriter(Stream stream)
	{
		if (stream == null)
		{ throw new ArgumentNullException("stream"); }
		else if (!stream.CanWrite)
		{
			throw new ArgumentException("Must have permission to write.", "stream");
		}
		this.stream = stream;
		if (!stream.CanRead)
		{
			isPositionTracked = true;
		}
		if (!stream.CanSeek)
		{ isPositionTracked = true; }
	}


	public void Dispose()
	{
		Close();
	}

	/// <summary>
	/// Flushes and drops the reference without disposing the stream, so the caller still owns it.
	/// </summary>
	internal void Close()
	{
		if (stream != null)
		{
			stream.Flush();
			stream = null;
		}

	}


	public PdfDocumentBase Document
	{
		get
		{ return document; }
		set
		{
			if (value == null)
			{ throw new ArgumentNullException("value"); }
			document = value;
		}
	}


	public long Position
	{
		get
		{
			if (isPositionTracked)
			{ return position; }
			return stream.Position;
		}
		set
		{
			// Zero is accepted, only negative offsets throw.
			if (value < 0)
			{ throw new ArgumentOutOfRangeException("Offset", "Must be positive."); }
			stream.Position = value;
		}
	}

	public long Length
	{
		get
		{
			if (isPositionTracked)
			{ return length; }
			else
			{ return stream.Length; }
		}
	}

	public void Write(IToggle primitive)
	{
		primitive.Save(this);
	}

	public void Write(long number)
	{
		PdfNumber pdfNumber = new PdfNumber(number);
		pdfNumber.Save(this);
	}

	public void Write(float number)
	{
		PdfNumber pdfNumber = new PdfNumber(number);
		pdfNumber.Save(this);
	}

	public void Write(string text)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		Write(data);
	}

	public void Write(char[] text)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		Write(data);
	}

	public void Write(byte[] data)
	{
		Stream target = GetStream();
		int count = data.Length;
		// The counters grow on every write, even when the stream itself reports Position and
		// Length.
		length += count;
		position += count;
		target.Write(data, 0, count);
	}

	internal Stream GetStream()
	{
		Stream result = stream;
		return result;
	}
}
