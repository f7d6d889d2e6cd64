/*
 * Buffers content bytes in memory through a ContentWriter2, then emits them as a PDF-style stream
 * object. When the object is written, it opens the object on the output and writes the dictionary:
 * subclass entries, a /Length for the bytes actually copied, and any filter entries. The bytes
 * then go between "stream" and "endstream". Encoder is built lazily from FilterType, so overriding
 * UseCompression changes the filter used. WriteContent picks a plain path that disposes the buffer
 * afterwards, or an encoded path that first hands the object and bytes to a ResourceFilterTask.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class ContentStreamWriter : ActionBase2
{
	/// <summary>
	/// Holds the raw content. WriteStream disposes it and sets it to null, so on that path the
	/// object can be emitted only once, after all Write calls.
	/// </summary>
	private MemoryStream stream;

	private ContentWriter2 writer;

	/// <summary>
	/// When true, a second /Length entry follows the first one in the dictionary.
	/// </summary>
	private bool includeSourceLength;

	/// <summary>
	/// Cached filter, built on first read of Encoder unless SetEncoder has supplied one.
	/// </summary>
	private StreamFilter encoder;

	public ContentStreamWriter(Document4 document)
		: this(document, false)
	{
	}

	public ContentStreamWriter(Document4 document, bool includeSourceLength)
		: base(document)
	{
		this.includeSourceLength = includeSourceLength;
		stream = new MemoryStream();
		writer = new ContentWriter2(stream);
	}

	internal Stream BaseStream
	{
		get
		{
			return stream;
		}
	}

	/// <summary>
	/// Writes X and Y through the writer, with the writer's acso call between them.
	/// </summary>
	internal void WritePoint(PointF point)
	{
		writer.acsn(point.X);
		writer.acso();
		writer.acsn(point.Y);
	}

	internal void WriteRaw(string text)
	{
		writer.acsp(text);
	}

	internal void WriteRawWithArg(string format, object arg)
	{
		writer.acsn(format, arg);
	}

	internal void WriteRawWithArgs(string format, object arg0, object arg1)
	{
		writer.acsn(format, arg0, arg1);
	}

	public void WriteName(string name)
	{
		writer.acsn(name);
	}

	internal void WriteNamed(string name, object value)
	{
		writer.acsm(name, value);
	}

	internal void WriteNamedPair(string name, object value0, object value1)
	{
		writer.acsm(name, value0, value1);
	}

	internal void WriteOperator(string text)
	{
		writer.acsl(text);
	}

	internal void WriteOperands(string format, object arg)
	{
		writer.acsp(format, arg);
	}

	internal void WriteOperandPair(string format, object arg0, object arg1)
	{
		writer.acsp(format, arg0, arg1);
	}

	internal void WriteBytes(byte[] buffer, int offset, int count)
	{
		writer.acsm(buffer, offset, count);
	}

	internal void WriteByte(byte value)
	{
		writer.acsm(value);
	}

	/// <summary>
	/// Each value is formatted on its own by the static ContentWriter2.acsm, then all six are
	/// joined by spaces with op last, so the operator follows its six operands on one line.
	/// </summary>
	internal void WriteMatrixOperator(float m11, float m12, float m21, float m22, float dx, float dy, string op)
	{
		string text11 = ContentWriter2.acsm(m11);
		string text12 = ContentWriter2.acsm(m12);
		string text21 = ContentWriter2.acsm(m21);
		string text22 = ContentWriter2.acsm(m22);
		string textDx = ContentWriter2.acsm(dx);
		string textDy = ContentWriter2.acsm(dy);
		WriteOperator(string.Format("\t {0} {1} {2} {3} {4} {5} {6}", text11, text12, text21, text22, textDx, textDy, op));
	}

	/// <summary>
	/// Only the first six entries are read, and fewer than six throws.
	/// </summary>
	internal void WriteMatrix(float[] elements, string op)
	{
		WriteMatrixOperator(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5], op);
	}

	/// <summary>
	/// Matrix.Elements is ordered m11, m12, m21, m22, dx, dy, which matches the parameter order of
	/// WriteMatrixOperator.
	/// </summary>
	internal void WriteTransform(Matrix matrix, string op)
	{
		WriteMatrix(matrix.Elements, op);
	}

	internal void WriteText(string text)
	{
		writer.acsm(text);
	}

	internal void WriteData(byte[] data)
	{
		writer.acsm(data);
	}

	internal virtual void PrepareResource(ContentWriter output)
	{
	}

	public void WriteStream(ContentWriter output)
	{
		// When an encoder exists, its filtered copy replaces the raw buffer, so /Length and the
		// copied bytes both refer to the filtered data.
		MemoryStream memoryStream = stream;
		if (Encoder != null)
		{
			memoryStream = Encoder.__n5feceb66ffc86f38d952786c(stream);
		}
		output.akbd(this);
		output.acsr();
		// Subclass entries go into the dictionary before /Length.
		PrepareResource(output);
		output.acsm("\t /Length", memoryStream.Length);
		if (includeSourceLength)
		{
			output.acsm("\t /Length", stream.Length);
		}
		if (Encoder != null)
		{
			Encoder.__n5feceb66ffc86f38d952786c(output);
		}
		output.acss();
		output.acsp("\t stream");
		// WriteTo copies the whole buffer whatever its Position.
		memoryStream.WriteTo(output.acsk());
		output.acsp("\t endstream");
		output.akbe();
		// With no encoder, both variables point to the same MemoryStream, and disposing it twice
		// is harmless.
		stream.Dispose();
		memoryStream.Dispose();
		stream = null;
		memoryStream = null;
	}

	public void WriteStreamEncoded(ContentWriter output)
	{
		MemoryStream memoryStream = stream;
		if (Encoder != null)
		{
			memoryStream = Encoder.__n5feceb66ffc86f38d952786c(stream);
		}
		output.akbd(this);
		output.acsr();
		PrepareResource(output);
		output.acsm("\t /Length", memoryStream.Length);
		if (includeSourceLength)
		{
			output.acsm("\t /Length", memoryStream.Length);
		}
		if (Encoder != null)
		{
			Encoder.__n5feceb66ffc86f38d952786c(output);
		}
		output.acss();
		output.acsp("\t stream");
		// The task receives this object and then the filtered bytes before they are copied. This
		// path leaves both buffers open.
		ResourceFilterTask task = ntb.ashu();
		task.__n4523540f1504cd17100c4835(this);
		task.__n4523540f1504cd17100c4835(memoryStream);
		memoryStream.WriteTo(output.acsk());
		output.acsp("\t endstream");
		output.akbe();
	}

	public override void WriteContent(ContentWriter output)
	{
		if (ntb.ashn().anxq() != null)
		{
			WriteStreamEncoded(output);
		}
		else
		{
			WriteStream(output);
		}
	}

	protected virtual bool UseCompression
	{
		get
		{
			return false;
		}
	}

	protected StreamFilter Encoder
	{
		get
		{
			if (encoder == null)
			{
				// If the factory returns null, no filter is written and the factory runs again on
				// the next read.
				encoder = StreamFilter.__n5feceb66ffc86f38d952786c(FilterType, ntb.ashn().anxc());
			}
			return encoder;
		}
	}

	protected void SetEncoder(StreamFilter value)
	{
		encoder = value;
	}

	private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType FilterType
	{
		get
		{
			// The overridable UseCompression flag picks which of two ntb.ashn() settings supplies
			// the filter type.
			if (UseCompression)
			{
				return ntb.ashn().anxi();
			}
			return ntb.ashn().anxh();
		}
	}
}
