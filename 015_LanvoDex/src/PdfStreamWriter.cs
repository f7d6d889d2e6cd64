/*
 * Writes PDF output to a writable stream supplied by the caller. Numbers and objects serialise
 * themselves back through this writer, and text is encoded as UTF-8 before it reaches WriteBytes.
 * WriteBytes carries all output and keeps running counters of the bytes written. When the target
 * cannot both read and seek, GetPosition and GetLength report those counters instead of querying
 * the stream.
 */
using System;
using System.IO;
using LanvoDex.General;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Barcode;
using LanvoDex.Bookmarks;
using LanvoDex.Conversion;
using LanvoDex.Conversion.OFD;
using LanvoDex.Conversion.OFD.Exceptions;
using LanvoDex.Conversion.OFD.Fields;
using LanvoDex.Conversion.OFD.Fields.Annotations;
using LanvoDex.Conversion.OFD.Fields.Content;
using LanvoDex.Conversion.OFD.Fields.Outline;
using LanvoDex.Conversion.OFD.Templates;
using LanvoDex.Conversion.PDF.Descriptor;
using LanvoDex.Conversion.PDF.General.PageLayout;
using LanvoDex.Conversion.PDF.General.PageMode;
using LanvoDex.Exporting.Text;
using LanvoDex.Exporting.XML;
using LanvoDex.Fdf;
using LanvoDex.Fields;
using LanvoDex.Forms;
using LanvoDex.General.Render.Graphics;
using LanvoDex.Generic;

internal class PdfStreamWriter : IStreamSource, IDisposable
{
	private Stream stream;

	private PdfDocumentBase document;

	private bool countWrites;

	private long writtenPosition;

	private long writtenLength;

	private Stream InnerStream
	{
		get
		{
			return GetBaseStream();
		}
	}

	internal PdfStreamWriter(Stream target)
	{
		int key = 13;
		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		if (!target.CanWrite)
		{
			throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
		}
		stream = target;
		// Either missing capability switches to counting mode. The two checks are independent, so
		// a stream that seeks but cannot read also counts.
		if (!target.CanRead)
		{
			countWrites = true;
		}
		if (!target.CanSeek)
		{
			countWrites = true;
		}
	}

	public void Dispose()
	{
		CloseStream();
	}

	internal void CloseStream()
	{
		// The target is flushed but not disposed, so the caller keeps ownership of it. Clearing
		// the field makes a second call do nothing.
		if (stream != null)
		{
			stream.Flush();
			stream = null;
		}
	}

	public PdfDocumentBase GetDocument()
	{
		return document;
	}

	public void SetDocument(PdfDocumentBase value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		document = value;
	}

	public long GetPosition()
	{
		if (countWrites)
		{
			return writtenPosition;
		}
		return stream.Position;
	}

	public void SetPosition(long value)
	{
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
		}
		// The value goes straight to the stream and the counters are left unchanged. So in
		// counting mode GetPosition still reports the total bytes written.
		stream.Position = value;
	}

	public long GetLength()
	{
		if (!countWrites)
		{
			return stream.Length;
		}
		return writtenLength;
	}

	public void WriteObject(IEnabledState value)
	{
		// The value serialises itself by calling back into this writer's write methods.
		value.WriteTo(this);
	}

	public void Position(long value)
	{
		PdfNumber number = new PdfNumber(value);
		number.WriteTo(this);
	}

	public void WriteNumber(float value)
	{
		PdfNumber number = new PdfNumber(value);
		number.WriteTo(this);
	}

	public void WriteText(string text)
	{
		// Non-ASCII text takes several bytes. For example, "é" writes two bytes and advances both
		// counters by two.
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
		WriteBytes(bytes);
	}

	public void WriteChars(char[] chars)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(chars);
		WriteBytes(bytes);
	}

	public void WriteBytes(byte[] data)
	{
		Stream target = GetBaseStream();
		int length = data.Length;
		// Both counters only ever grow, so in counting mode position and length stay equal.
		writtenLength += length;
		writtenPosition += length;
		target.Write(data, 0, length);
	}

	internal Stream GetBaseStream()
	{
		return stream;
	}
}
