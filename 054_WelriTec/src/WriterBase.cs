/*
 * Shared base that takes the context's current writer, the document and the context, for the
 * writers that emit records through that stream.
 */
using System;
using WelriTec;

internal class WriterBase : IDisposable
{
	protected DocumentFormatWriter Context;

	protected BinaryStream Writer;

	protected Document Document;

	protected WriterBase()
	{
	}

	protected WriterBase(ref DocumentFormatWriter context, ref Document document)
		: this()
	{
		// Taken once at construction, so later writer changes on the context are not seen.
		Writer = context.GetCurrentWriter();
		Document = document;
		Context = context;
	}

	protected WriterBase(ref DocumentFormatWriter context, ref Document document, byte recordType)
		: this(ref context, ref document)
	{
	}

	internal void WriteByte(byte value)
	{
		Writer.method_70(value);
	}

	void IDisposable.Dispose()
	{
	}
}
