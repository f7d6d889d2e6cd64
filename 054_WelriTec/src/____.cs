/*
 * Builds connector shapes between two points, either a straight line carrying a DashPattern or
 * ornamental strokes (one or two zigzags, or a stepped wave) made from flat x,y coordinate arrays
 * wrapped in a PointPath inside a CoordinatePath. Each ornamental builder measures the run along
 * one axis with GetLength, adds its child paths, then sets a bounding rectangle through AddBounds
 * centered across the start point. ClipboardPayload holds either a standard format id or text and
 * reads and writes it as an int prefix whose sign selects the variant.
 */
using System.Drawing;
using System.IO;
using WelriTec.Documents;

internal class ConnectorFactory
{
    /// <summary>
    /// Width and color go into a DashPattern and creation is delegated, so both straight-line entry
    /// points build the same shape.
    /// </summary>
    internal static ConnectorShape CreateConnector(PointF start, PointF end, float width, ColorTranslator2 color)
    {
        return CreateConnectorWithOptions(start, end, new DashPattern(color, width));
    }

    internal static ConnectorShape CreateConnectorWithOptions(PointF start, PointF end, DashPattern pattern)
    {
        ConnectorShape shape = ConnectorShape.CreateLine(start, end);
        shape.ApplyPattern(pattern);
        return shape;
    }

    /// <summary>
    /// The zigzag's amplitude and step both equal width, and the bounds are padded 1.5 beyond
    /// width.
    /// </summary>
    internal static ConnectorShape CreateArrowConnector(PointF start, PointF end, float width, ColorTranslator2 color, bool horizontal)
    {
        ConnectorShape shape = new ConnectorShape(new DashPattern(color));
        // Only the end coordinate on the chosen axis is used; the other one is ignored.
        float length = GetLength(start, end, horizontal);
        ((ShapeContainer)shape).AddChild((ShapeNode)CreateZigzagPath(start, length, width, horizontal));
        AddBounds(shape, start, length, width + 1.5f, horizontal);
        return shape;
    }

    /// <summary>
    /// Two half-width zigzags sit a quarter width either side of start, so together they cover the
    /// band of one full-width zigzag; for width 4 the offsets are ±1 and each zigzag steps by 2.
    /// </summary>
    internal static ConnectorShape CreateForkedConnector(PointF start, PointF end, float width, ColorTranslator2 color, bool horizontal)
    {
        ConnectorShape shape = new ConnectorShape(new DashPattern(color));
        float length = GetLength(start, end, horizontal);
        PointF first;
        PointF second;
        if (horizontal)
        {
            first = new PointF(start.X, start.Y - width * 0.25f);
            second = new PointF(start.X, start.Y + width * 0.25f);
        }
        else
        {
            first = new PointF(start.X - width * 0.25f, start.Y);
            second = new PointF(start.X + width * 0.25f, start.Y);
        }
        ((ShapeContainer)shape).AddChild((ShapeNode)CreateZigzagPath(first, length, width * 0.5f, horizontal));
        ((ShapeContainer)shape).AddChild((ShapeNode)CreateZigzagPath(second, length, width * 0.5f, horizontal));
        AddBounds(shape, start, length, width + 1.5f, horizontal);
        return shape;
    }

    /// <summary>
    /// Point count is floor(length/step)+2: the origin, then points advancing one step apiece along
    /// the axis starting half a step in, placed step/2 to one side or the other as
    /// NumberHelper.IsOdd(i) changes; length 10, step 4 gives 4 points at axis offsets 0, 2, 6, 10.
    /// </summary>
    private static CoordinatePath CreateZigzagPath(PointF origin, float length, float step, bool horizontal)
    {
        CoordinatePath path = new CoordinatePath();
        int count = (int)(length / step) + 2;
        // Coordinates are stored as interleaved x,y pairs, hence twice the point count.
        float[] coordinates = new float[count * 2];
        coordinates[0] = origin.X;
        coordinates[1] = origin.Y;
        for (int i = 0; i < count - 1; i++)
        {
            if (!horizontal)
            {
                coordinates[i * 2 + 2] = NumberHelper.IsOdd(i) ? origin.X + step / 2f : origin.X - step / 2f;
                coordinates[i * 2 + 3] = origin.Y + i * step + step / 2f;
            }
            else
            {
                coordinates[i * 2 + 2] = origin.X + i * step + step / 2f;
                coordinates[i * 2 + 3] = NumberHelper.IsOdd(i) ? origin.Y + step / 2f : origin.Y - step / 2f;
            }
        }
        PointPath points = new PointPath(coordinates);
        ((ShapeContainer)path).AddChild((ShapeNode)points);
        return path;
    }

    /// <summary>
    /// The wave starts one size before start along the axis and half a size across, and is
    /// lengthened by size at both ends.
    /// </summary>
    internal static ConnectorShape CreateWaveConnector(PointF start, PointF end, float width, ColorTranslator2 color, bool horizontal)
    {
        ConnectorShape shape = new ConnectorShape(new DashPattern(color));
        float size = width + 3f;
        PointF origin;
        if (horizontal)
        {
            origin = new PointF(start.X - size, start.Y + size / 2f);
        }
        else
        {
            origin = new PointF(start.X + size / 2f, start.Y - size);
        }
        CoordinatePath path = new CoordinatePath();
        ((ShapeContainer)shape).AddChild((ShapeNode)path);
        float length = GetLength(start, end, horizontal);
        float total = length + size * 2f;
        // For width 1 and length 10: size 4, total 18, count 37, so 74 floats.
        int count = (int)(total * 2f) + 1;
        float[] coordinates = new float[count * 2];
        coordinates[0] = origin.X;
        coordinates[1] = origin.Y;
        // One counter is shared by every NextStep call in the loop, so the uneven step cycle runs
        // across the whole wave.
        int counter = 0;
        if (horizontal)
        {
            float lower = origin.X;
            float upper = lower + size;
            for (int i = 0; i < count - 1; i++)
            {
                // Bit 1 of i picks the side and bit 0 marks the point that advances, giving in
                // each group of four: lower, lower advanced, upper, upper advanced; resyncing the
                // other edge by size keeps the two edges size apart.
                if ((i & 2) != 2)
                {
                    if ((i & 1) == 1)
                    {
                        lower += NextStep(ref counter);
                        upper = lower + size;
                    }
                    coordinates[i * 2 + 2] = lower;
                    coordinates[i * 2 + 3] = start.Y + size / 2f;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        upper += NextStep(ref counter);
                        lower = upper - size;
                    }
                    coordinates[i * 2 + 2] = upper;
                    coordinates[i * 2 + 3] = start.Y - size / 2f;
                }
            }
        }
        else
        {
            float lower = origin.Y;
            float upper = lower + size;
            for (int i = 0; i < count - 1; i++)
            {
                if ((i & 2) != 2)
                {
                    if ((i & 1) == 1)
                    {
                        lower += NextStep(ref counter);
                        upper = lower + size;
                    }
                    coordinates[i * 2 + 2] = start.X + size / 2f;
                    coordinates[i * 2 + 3] = lower;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        upper += NextStep(ref counter);
                        lower = upper - size;
                    }
                    coordinates[i * 2 + 2] = start.X - size / 2f;
                    coordinates[i * 2 + 3] = upper;
                }
            }
        }
        PointPath points = new PointPath(coordinates);
        ((ShapeContainer)path).AddChild((ShapeNode)points);
        // Unlike the zigzag builders, the bounds use width without padding.
        AddBounds(shape, start, length, width, horizontal);
        return shape;
    }

    /// <summary>
    /// Advances counter and returns 0.75 except at multiples of 5 or 6; a multiple of 6 also resets
    /// counter, so six calls give 0.75 four times, then 2.25 twice, 7.5 in all.
    /// </summary>
    private static float NextStep(ref int counter)
    {
        counter = counter + 1;
        if (counter % 5 != 0)
        {
            if (counter % 6 != 0)
            {
                return 0.75f;
            }
            counter = 0;
        }
        return 2.25f;
    }

    /// <summary>
    /// The rectangle begins at start, runs length along the axis and is centered across it at the
    /// given thickness.
    /// </summary>
    private static void AddBounds(ConnectorShape shape, PointF start, float length, float thickness, bool horizontal)
    {
        if (horizontal)
        {
            RectangleF bounds = new RectangleF(start.X, start.Y - thickness / 2f, length, thickness);
            shape.SetBounds(ConnectorShape.CreateBounds(bounds));
        }
        else
        {
            RectangleF bounds = new RectangleF(start.X - thickness / 2f, start.Y, thickness, length);
            shape.SetBounds(ConnectorShape.CreateBounds(bounds));
        }
    }

    /// <summary>
    /// Signed difference, so an end before start gives a negative length.
    /// </summary>
    private static float GetLength(PointF start, PointF end, bool horizontal)
    {
        if (horizontal)
        {
            return end.X - start.X;
        }
        return end.Y - start.Y;
    }
}

internal class ClipboardPayload
{
	private readonly string text;

	/// <summary>
	/// None marks a text payload; Serialize tests this before looking at text.
	/// </summary>
	private readonly StandardClipboardFormat format = StandardClipboardFormat.None;

	internal StandardClipboardFormat Format
	{
		get
		{
			return format;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
	}

	internal ClipboardPayload(StandardClipboardFormat format)
	{
		this.format = format;
	}

	internal ClipboardPayload(string text)
	{
		this.text = text;
	}

	/// <summary>
	/// Mirrors Serialize: a negative prefix is followed by the format int, a positive one by that
	/// many string bytes, and zero leaves both text null and format None.
	/// </summary>
	internal ClipboardPayload(BinaryReader reader, bool isUnicode)
	{
		int length = reader.ReadInt32();
		if (length <= 0)
		{
			if (length < 0)
			{
				format = (StandardClipboardFormat)reader.ReadInt32();
			}
		}
		else
		{
			text = (isUnicode ? ReadUnicodeString(reader, length) : ReadAnsiString(reader, length));
		}
	}

	/// <summary>
	/// The length includes a two-byte terminator that is read but left out of the string; "ab"
	/// arrives as prefix 6, and 4 bytes are decoded.
	/// </summary>
	private string ReadUnicodeString(BinaryReader reader, int length)
	{
		if (length == 0)
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(length);
		string str = System.Text.Encoding.Unicode.GetString(bytes, 0, length - 2);
		return str;
	}

	/// <summary>
	/// The length includes one trailing terminator byte, consumed separately so the stream stays
	/// aligned.
	/// </summary>
	private string ReadAnsiString(BinaryReader reader, int length)
	{
		string str = "";
		if (length > 0)
		{
			byte[] bytes = reader.ReadBytes(length - 1);
			reader.ReadByte();
			str = System.Text.Encoding.GetEncoding(1251).GetString(bytes);
		}
		return str;
	}

	/// <summary>
	/// Format wins over text; a payload without text, as judged by Utilities2.HasText, is written
	/// as a bare 0.
	/// </summary>
	internal void Serialize(BinaryWriter writer, bool isUnicode)
	{
		if (format != StandardClipboardFormat.None)
		{
			writer.Write(-1);
			writer.Write((int)format);
		}
		else if (!Utilities2.HasText(text))
		{
			writer.Write(0);
		}
		else if (isUnicode)
		{
			WriteUnicodeString(text, writer);
		}
		else
		{
			WriteAnsiString(writer, text);
		}
	}

	/// <summary>
	/// The buffer has room for one extra char, which is never encoded, so its two bytes stay zero
	/// and form the terminator.
	/// </summary>
	private int WriteUnicodeBytes(string value, BinaryWriter writer)
	{
		byte[] bytes = new byte[GetUnicodeByteCount(value)];
		System.Text.Encoding.Unicode.GetBytes(value, 0, value.Length, bytes, 0);
		writer.Write(bytes);
		return bytes.Length;
	}

	private void WriteUnicodeString(string value, BinaryWriter writer)
	{
		// The prefix equals the bytes written, so "ab" writes 6 followed by 6 bytes.
		writer.Write(GetUnicodeByteCount(value));
		WriteUnicodeBytes(value, writer);
	}

	private int GetUnicodeByteCount(string value)
	{
		return GetCharCountWithTerminator(value) * 2;
	}

	private int GetCharCountWithTerminator(string value)
	{
		return value.Length + 1;
	}

	/// <summary>
	/// Code page 1251 is single-byte, so the prefix of Length+1 matches the encoded bytes plus the
	/// zero terminator.
	/// </summary>
	private void WriteAnsiStringCore(BinaryWriter writer, string value)
	{
		if (value == null)
		{
			value = "";
		}
		writer.Write(value.Length + 1);
		writer.Write(System.Text.Encoding.GetEncoding(1251).GetBytes(value));
		writer.Write((byte)0);
	}

	/// <summary>
	/// A null or empty string writes 0, which reads back as a payload with no text.
	/// </summary>
	private void WriteAnsiString(BinaryWriter writer, string value)
	{
		if (value != null)
		{
			if (value.Length > 0)
			{
				WriteAnsiStringCore(writer, value);
				return;
			}
		}
		writer.Write(0);
	}
}
