/*
 * Abstract base for binary shape records that share a header: subclasses supply ReadFields and
 * WriteFields, and this class handles the header around them. Read parses a header from the stream
 * and hands off to ReadFrom, which stores the header and context before the subclass reads its
 * fields. Write puts out a header, then the fields, then seeks back and rewrites the header with
 * the measured body length.
 */
using System;
using System.IO;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Shape;

internal abstract class ShapeRecord2
{
	private RecordHeader header;

	private ShapeContext context;

	private byte[] data;

	/// <summary>
	/// Shared by every instance; when true, ReadFrom also keeps a raw copy of each record body in
	/// data, which ToString prints as hex.
	/// </summary>
	internal static bool UseCompression;

	internal ShapeRecord2()
	{
		this.header = new RecordHeader();
	}

	internal ShapeRecord2(EsRecordType type, int instance) : this()
	{
		this.header.Type = type;
		this.header.Instance = instance;
	}

	public override string ToString()
	{
		return string.Format("{0}[id:{1}] {2}", base.GetType().Name, this.header.ToString(), ArraySearch.ToHexString(this.data));
	}

	internal void Read(BinaryReader reader, ShapeContext context)
	{
		this.ReadFrom(new RecordHeader(reader), reader, context);
	}

	internal void ReadFrom(RecordHeader header, BinaryReader reader, ShapeContext context)
	{
		this.header = header;
		this.context = context;
		// The header has already been consumed here, so start marks the first body byte.
		int start = (int)reader.BaseStream.Position;
		this.ReadFields(reader);
		if (UseCompression)
		{
			// Rewinds to the body start and reads Header.Length bytes, whatever ReadFields
			// consumed, leaving the stream just past the declared body.
			reader.BaseStream.Position = (long)start;
			this.data = reader.ReadBytes(this.header.Length);
		}
	}

	internal int Write(BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		// This first header write only reserves space; its Length is not final yet.
		this.Header.Write(writer);
		int fieldsStart = (int)writer.BaseStream.Position;
		this.WriteFields(writer);
		int end = (int)writer.BaseStream.Position;
		this.Header.Length = end - fieldsStart;
		// Rewriting in place needs a seekable stream and a header that writes the same number of
		// bytes both times, or the fields would be overwritten.
		writer.BaseStream.Seek((long)start, SeekOrigin.Begin);
		this.Header.Write(writer);
		writer.BaseStream.Seek((long)end, SeekOrigin.Begin);
		// Returns header plus body size, e.g. a 6-byte header followed by 20 field bytes gives 26.
		return end - start;
	}

	internal RecordHeader Header
	{
		get
		{
			return this.header;
		}
	}

	protected abstract void ReadFields(BinaryReader reader);

	protected abstract void WriteFields(BinaryWriter writer);

	protected void AddWarning(WarningTypeCore warningType, string message)
	{
	}

	protected ShapeContext Context
	{
		get
		{
			return this.context;
		}
	}
}
