/*
 * Buffers a PDF stream body in memory, then emits it as an object: a dictionary with length
 * entries and optional filter entries, followed by the bytes between marker strings. The Write…
 * methods append to the MemoryStream through a PdfStreamWriter. Write(PdfWriter) picks one of two
 * emission paths, depending on whether olm.atbb().aoqz() returns non-null. Both paths run the
 * buffer through ActiveEncoder when there is one. Both let subclasses add dictionary entries
 * through WriteHeader. All content must be written before Write, because the uncompressed path
 * disposes the buffer and nulls it afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ContentStream : ContentElement2
{
	private MemoryStream _data;
	private PdfStreamWriter _writer;
	/// <summary>
	/// When true, a second length entry is written after the first.
	/// </summary>
	private bool _forceBYTERange;
	/// <summary>
	/// Created on first read of ActiveEncoder, or assigned through its setter.
	/// </summary>
	private ReaderFactoryBase _encoder;

	/// <summary>
	/// Chains to the main constructor with no forced second length entry.
	/// </summary>
	public ContentStream(PageContext paramState)
		: this(paramState, false)
	{
	}
	public ContentStream(PageContext paramState, bool forceBYTERange)
		: base(paramState)
	{
		_forceBYTERange = forceBYTERange;

		_data = new MemoryStream();
		_writer = new PdfStreamWriter(_data);
	}

	internal Stream Buffer
	{
		get
		{
			return _data;
		}
	}
	/// <summary>
	/// Writes X, a newline, then Y, each formatted by WriteFloat.
	/// </summary>
	internal void WritePoint(PointF point)
	{
		_writer.WriteFloat(point.X);
		_writer.WriteNewLine();
		_writer.WriteFloat(point.Y);
	}
	internal void WriteText(string data)
	{
		_writer.WriteAscii(data);
	}
	internal void WriteEntry(string data, object a)
	{
		_writer.WriteFormat(data, a);
	}
	internal void WriteEntryPair(string data, object a, object b)
	{
		_writer.WriteFormat(data, a, b);
	}
	public void WriteOperator(string statement)
	{
		_writer.WriteLineEnd(statement);
	}
	internal void WriteOperands(string stat, object a)
	{
		_writer.WriteFormattedLine(stat, a);
	}
	internal void WriteOperandPair(string stat, object a, object b)
	{
		_writer.WriteFormattedLine(stat, a, b);
	}
	internal void WriteName(string data)
	{
		_writer.WriteLine(data);
	}
	internal void WriteNamedValue(string data, object a)
	{
		_writer.WriteLine(data, a);
	}
	internal void WriteNamedPair(string data, object a, object b)
	{
		_writer.WriteLine(data, a, b);
	}
	internal void WriteByteRange(byte[] data, int offset, int len)
	{
		_writer.WriteBytes(data, offset, len);
	}
	internal void WriteByte(byte value)
	{
		_writer.WriteByte(value);
	}
	/// <summary>
	/// Formats each of the six components with PdfStreamWriter.FormatFloat, places them and the
	/// operator into one line through a format string, and writes that line through WriteName.
	/// </summary>
	internal void WriteMatrixOperator(float v1, float v2, float v3, float v4, float v5, float v6, string operation)
	{
		string line = String.Format(PdfNamedAction.b("", 8), PdfStreamWriter.FormatFloat(v1), PdfStreamWriter.FormatFloat(v2), PdfStreamWriter.FormatFloat(v3), PdfStreamWriter.FormatFloat(v4), PdfStreamWriter.FormatFloat(v5), PdfStreamWriter.FormatFloat(v6), operation);
		WriteName(line);
	}
	/// <summary>
	/// Reads only indexes 0 to 5, so an array shorter than six throws IndexOutOfRangeException.
	/// </summary>
	internal void WriteMatrixValues(float[] values, string operation)
	{
		WriteMatrixOperator(values[0], values[1], values[2], values[3], values[4], values[5], operation);
	}
	internal void WriteMatrix(System.Drawing.Drawing2D.Matrix matrix, string operation)
	{
		// Matrix.Elements returns m11, m12, m21, m22, dx, dy in that order, which matches the
		// operand order expected here.
		WriteMatrixValues(matrix.Elements, operation);
	}

	internal void WriteRaw(string text)
	{
		_writer.WriteEscapedString(text);
	}

	internal void WriteBytes(byte[] data)
	{
		_writer.WriteEscapedBytes(data);
	}

	/// <summary>
	/// Hook called after the object is opened and before the length entry. The base version writes
	/// nothing.
	/// </summary>
	internal virtual void WriteHeader(PdfWriter writer)
	{
		// overridden in the subclasses
	}

	public void WriteUncompressed(PdfWriter writer)
	{
		// ms starts as the raw buffer and is replaced by the encoder output when an encoder
		// exists. This way the length entry describes the bytes actually copied.
		MemoryStream ms = _data;
		if (ActiveEncoder != null)
			ms = ActiveEncoder.__n5feceb66ffc86f38d952786c(_data);

		// akup opens the object and akuq closes it; the header, entries and body are all written
		// between the two calls.
		writer.akup(this);
		writer.WriteSpace();
		WriteHeader(writer);
		writer.WriteFloatEntry(PdfNamedAction.b("", 6), (float)ms.Length);
		// The forced entry reports the pre-encoding size. For example, if encoding turns 1000
		// buffered bytes into 300, the first entry says 300 and this one says 1000.
		if (_forceBYTERange)
			writer.WriteFloatEntry(PdfNamedAction.b("", 6), (float)_data.Length);
		if (ActiveEncoder != null)
			ActiveEncoder.__n5feceb66ffc86f38d952786c(writer);

		writer.WriteDelimiter();
		writer.WriteAscii(PdfNamedAction.b("", 6));
		ms.WriteTo(writer.GetStream());
		writer.WriteAscii(PdfNamedAction.b("", 6));
		writer.akuq();

		// With no encoder, ms and _data are the same MemoryStream; disposing it twice is harmless
		// for MemoryStream.
		_data.Dispose();
		ms.Dispose();
		_data = null;
	}

	public void WriteCompressed(PdfWriter writer)
	{
		// Same layout as WriteUncompressed with its own key strings. Before copying, it hands this
		// object and the encoded stream to the PdfEncryptor from olm.atbi(), and it keeps _data
		// alive afterwards.
		MemoryStream ms = _data;
		if (ActiveEncoder != null)
			ms = ActiveEncoder.__n5feceb66ffc86f38d952786c(_data);

		writer.akup(this);
		writer.WriteSpace();
		WriteHeader(writer);
		writer.WriteFloatEntry(PdfNamedAction.b("", 17), (float)ms.Length);
		if (_forceBYTERange)
			writer.WriteFloatEntry(PdfNamedAction.b("", 17), (float)ms.Length);
		if (ActiveEncoder != null)
			ActiveEncoder.__n5feceb66ffc86f38d952786c(writer);

		writer.WriteDelimiter();
		writer.WriteAscii(PdfNamedAction.b("", 17));
		PdfEncryptor encryptor = olm.atbi();
		encryptor.__nb17ef6d19c7a5b1ee83b907c(this);
		encryptor.__nb17ef6d19c7a5b1ee83b907c(ms);
		ms.WriteTo(writer.GetStream());
		writer.WriteAscii(PdfNamedAction.b("", 17));
		writer.akuq();
	}

	/// <summary>
	/// The choice of path depends only on whether olm.atbb().aoqz() is non-null.
	/// </summary>
	public override void Write(PdfWriter writer)
	{
		if (olm.atbb().aoqz() != null)
			WriteCompressed(writer);
		else
			WriteUncompressed(writer);
	}

	/// <summary>
	/// Subclasses return true to take the filter type from aoqp() instead of aoqo().
	/// </summary>
	protected virtual bool UsesFilter
	{
		get
		{
			return false;
		}
	}

	protected ReaderFactoryBase ActiveEncoder
	{
		get
		{
			// A null result from the factory is not cached, so each later read asks the factory
			// again.
			if (_encoder == null)
				_encoder = ReaderFactoryBase.__n5feceb66ffc86f38d952786c(FilterType, olm.atbb().aoqk());
			return _encoder;
		}
		set
		{
			_encoder = value;
		}
	}

	private PdfFilterType FilterType
	{
		get
		{
			if (UsesFilter)
				return olm.atbb().aoqp();
			return olm.atbb().aoqo();
		}
	}
}
