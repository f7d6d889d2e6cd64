using System;
using System.IO;

internal partial class ShapeSerializer
{
	/// <summary>
	/// Fill properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyStringProperties(DrawingShape shape, string value)
	{
		if (!StringHelper.ᜋ(value))
		{
			return;
		}
		string[] parts = value.Split(',');
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			if (part != "")
			{
				shape.SetProperty(327 + i, NumberParser.ᜆ(part));
			}
		}
	}

	/// <summary>
	/// Fill properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="value">Value to convert</param>
	private static void ApplyShapeBounds(DrawingShape shape, string value)
	{
		if (!StringHelper.ᜋ(value))
		{
			return;
		}
		CharConverter converter = new CharConverter(value);
		shape.SetProperty(326, converter.ᜃ());
		shape.SetProperty(325, converter.ᜂ());
	}

	/// <summary>
	/// Fill path properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="value">Comma-separated coordinates</param>
	private static void ApplyPathGeometry(DrawingShape shape, string value)
	{
		if (!StringHelper.ᜋ(value))
		{
			return;
		}
		ChildShape[] values = SplitValues(value);
		CoordinatePair[] points = new CoordinatePair[values.Length / 2];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new CoordinatePair(values[2 * i].ᜄ(), values[2 * i + 1].ᜄ());
		}
		shape.SetProperty(325, points);
		PathSegment[] segments = new PathSegment[points.Length * 2 + 1];
		segments[0] = new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0);
		for (int k = 1; k < segments.Length - 1; k++)
		{
			if (!StringHelper.ᜀ((long)k))
			{
				segments[k] = new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1);
			}
			else
			{
				segments[k] = new PathSegment(WelriTec.Fields.Shape.PathType.EscapeAutoLine, 0);
			}
		}
		segments[segments.Length - 1] = new PathSegment(WelriTec.Fields.Shape.PathType.End, 0);
		shape.SetProperty(326, segments);
	}

	/// <summary>
	/// Fill properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyNumberedProperties(DrawingShape shape, string value)
	{
		string[] parts = value.Split(',');
		int index = 0;
		int last = parts.Length - 1;
		for (int key = 521; key <= 524; key++)
		{
			WriteOptionalText(shape, key, parts[index]);
			index++;
			if (index > last)
			{
				return;
			}
		}
		for (int key = 525; key <= 526; key++)
		{
			string part = parts[index];
			if (part != "")
			{
				shape.SetProperty(key, ColorParser.ᜁ(part));
			}
			index++;
			if (index > last)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Fill properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyLegacyProperties(DrawingShape shape, string value)
	{
		string[] parts = value.Split(',');
		int index = 0;
		int last = parts.Length - 1;
		for (int key = 129; key <= 132; key++)
		{
			WriteReferenceAttribute(shape, key, parts[index]);
			index++;
			if (index > last)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Fill properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyTripletProperties(DrawingShape shape, string value)
	{
		ChildShape[] values = SplitValues(value);
		WriteOptionalTextValue(shape, 710, values[0]);
		if (values.Length > 1)
		{
			WriteOptionalTextValue(shape, 711, values[1]);
		}
		if (values.Length > 2)
		{
			WriteOptionalValue(shape, 712, values[2]);
		}
	}

	/// <summary>
	/// Set values to properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="firstKey">First property index</param>
	/// <param name="secondKey">Second property index</param>
	/// <param name="thirdKey">Third property index</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyRangeProperties2(DrawingShape shape, int firstKey, int secondKey, int thirdKey, string value)
	{
		string[] parts = value.Split(',');
		WriteNumericAttribute(shape, firstKey, parts[0]);
		if (parts.Length > 1)
		{
			WriteNumericAttribute(shape, secondKey, parts[1]);
		}
		if (parts.Length > 2)
		{
			WriteNumericAttribute(shape, thirdKey, parts[2]);
		}
	}

	/// <summary>
	/// Set values to properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="firstKey">First property index</param>
	/// <param name="secondKey">Second property index</param>
	/// <param name="thirdKey">Third property index</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyRangeProperties(DrawingShape shape, int firstKey, int secondKey, int thirdKey, string value)
	{
		ChildShape[] values = SplitValues(value);
		WriteOptionalValue(shape, firstKey, values[0]);
		if (values.Length > 1)
		{
			WriteOptionalValue(shape, secondKey, values[1]);
		}
		if (values.Length > 2)
		{
			WriteOptionalValue(shape, thirdKey, values[2]);
		}
	}

	/// <summary>
	/// Set pair of values to properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="xKey">X value property index</param>
	/// <param name="yKey">Y value property index</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyPairProperties2(DrawingShape shape, int xKey, int yKey, string value)
	{
		ChildShape[] values = SplitValues(value);
		WriteOptionalValue(shape, xKey, values[0]);
		if (values.Length > 1)
		{
			WriteOptionalValue(shape, yKey, values[1]);
		}
	}

	/// <summary>
	/// Set pair of values to properties</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="xKey">X value property index</param>
	/// <param name="yKey">Y value property index</param>
	/// <param name="value">Comma-separated values</param>
	private static void ApplyPairProperties(DrawingShape shape, int xKey, int yKey, string value)
	{
		ChildShape[] values = SplitValues(value);
		WriteOptionalTextValue(shape, xKey, values[0]);
		if (values.Length > 1)
		{
			WriteOptionalTextValue(shape, yKey, values[1]);
		}
	}

	/// <summary>
	/// Converts a string to a double</summary>
	/// <param name="text">String to convert</param>
	/// <param name="defaultValue">Value returned if conversion fails</param>
	/// <returns>Double if convert succeded, default if not</returns>
	private static double ParseDoubleOrDefault(string text, double defaultValue)
	{
		ChildShape value = new ChildShape(text);
		if (!value.ᜆ())
		{
			return defaultValue;
		}
		return value.ᜈ();
	}

	/// <summary>
	/// Converts a string to a int</summary>
	/// <param name="text">String to convert</param>
	/// <returns>int if convert succeded, 0 if not</returns>
	private static int ParseIntOrZero(string text)
	{
		ChildShape value = new ChildShape(text);
		if (!value.ᜂ())
		{
			return 0;
		}
		return value.ᜋ();
	}

	/// <summary>
	/// Splits a string to values</summary>
	/// <param name="text">String to split</param>
	/// <returns>Array of values</returns>
	private static ChildShape[] SplitValues(string text)
	{
		string[] parts = text.Split(',');
		ChildShape[] values = new ChildShape[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = new ChildShape(parts[i]);
		}
		return values;
	}

	/// <summary>
	/// Splits a string to entries</summary>
	/// <param name="text">String to split</param>
	/// <returns>Array of entries without nulls</returns>
	private static ElementInfo[] SplitEntries(string text)
	{
		string[] parts = text.Split(';');
		ElementInfo[] entries = new ElementInfo[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			entries[i] = ElementInfo.ᜀ(parts[i]);
		}
		return CompactNonNull(entries);
	}

	/// <summary>
	/// Removes null entries from array</summary>
	/// <param name="entries">Array of entries</param>
	/// <returns>Array of entries</returns>
	private static ElementInfo[] CompactNonNull(ElementInfo[] entries)
	{
		int count = 0;
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i] != null)
			{
				entries[count++] = entries[i];
			}
		}
		ElementInfo[] result = new ElementInfo[count];
		for (int k = 0; k < result.Length; k++)
		{
			result[k] = entries[k];
		}
		return result;
	}

	/// <summary>
	/// Fill scaled value</summary>
	/// <param name="shape">Shape to fill</param>
	/// <param name="text">Value to convert</param>
	private static void ApplyScaledValue(DrawingShape shape, string text)
	{
		ChildShape value = new ChildShape(text);
		double scale;
		if (value.ᜉ())
		{
			scale = value.ᜊ() / 100d;
		}
		else if (value.ᜇ())
		{
			scale = sprỌ.ᜀ(value.ᜅ());
		}
		else
		{
			return;
		}
		if (scale < 0d)
		{
			scale = 0d;
		}
		int scaled = AngleConverter.ᜂ(scale * shape.ExtentWidth());
		shape.SetProperty(327, scaled);
	}

	static ShapeSerializer()
	{
		SeparatorChars = new char[2]
		{
			',',
			';'
		};
	}
}

internal class DeflateChecksumStream : Stream
{
	private Stream baseStream;

	private uint checksum;

	private long bytesWritten;

	private MemoryStream buffer = new MemoryStream();

	public override bool CanRead => baseStream.CanRead;

	public override bool CanSeek => baseStream.CanSeek;

	public override bool CanWrite => baseStream.CanWrite;

	public override long Length => baseStream.Length;

	public override long Position
	{
		get
		{
			return baseStream.Position;
		}
		set
		{
			int num = 1;
			throw new Exception(WelriTec.BookmarkStart.b("", num));
		}
	}

	private DeflateChecksumStream()
	{
		baseStream = CreateCompressionStream(buffer);
	}

	/// <param name="factory">Creates the stream to compress in</param>
	public DeflateChecksumStream(StreamFactory factory)
	{
		baseStream = factory.Invoke(buffer);
	}

	/// <summary>
	/// Create the compression stream</summary>
	/// <param name="target">Stream to compress</param>
	/// <returns>Stream to compress in</returns>
	private Stream CreateCompressionStream(Stream target)
	{
		return new CompressionStream(Spire.Compression.CompressionLevel.Best, target);
	}

	public override void Flush()
	{
		baseStream.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int num = 12;
		throw new Exception(WelriTec.BookmarkStart.b("", num));
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		int num = 13;
		throw new Exception(WelriTec.BookmarkStart.b("", num));
	}

	public override void SetLength(long value)
	{
		int num = 14;
		throw new Exception(WelriTec.BookmarkStart.b("", num));
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		baseStream.Write(buffer, offset, count);
		checksum = sprỰ.ᜀ(buffer, offset, count, checksum);
		bytesWritten += count;
	}

	/// <returns>Built-in stream</returns>
	public Stream TakeBuffer()
	{
		baseStream.Close();
		return buffer;
	}

	/// <returns>Calculated checksum</returns>
	public uint GetChecksum()
	{
		return checksum;
	}

	/// <returns>Uncompressed data size</returns>
	public long GetBytesWritten()
	{
		return bytesWritten;
	}
}
