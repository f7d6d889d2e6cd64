using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Drawing;
using Spire.Compression.Zip;
using WelriTec.Fields.Shape;

/// <summary>
/// Formats shape property values to strings.
/// </summary>
partial class PropertyFormatter
{
	#region const
	const double MULTIPLIER = 16777216;
	static readonly byte[] compressionsignature = new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x02, 0x0b};
	#endregion

	#region static variables
	[ThreadStatic]
	static int id = 1024;		// stores the last issued shape id.
	#endregion

	#region type conversion
	/// <summary>
	/// Converts the specified style reference to a string.
	/// </summary>
	/// <param name="value">Value for convert.</param>
	/// <returns>String that represents the specified value.</returns>
	internal static String FormatStyleReference(int value)
	{
		return FormatIntValue(UnitConverter.ConvertValue(value));
	}

	/// <summary>
	/// Converts the specified border reference to a string.
	/// </summary>
	/// <param name="value">Value for convert.</param>
	/// <returns>String that represents the specified value.</returns>
	internal static String FormatBorderReference(int value)
	{
		return FormatDecimal(UnitConverter.EmuToPoints(value)); // keys 712, 715-717 are EMU lengths (read back by ToEmus): in points, by FormatDecimal as the twin DocumentValueCodec's second formatter (FormatDoubleWithSuffix); GetBorderList (a style list from an int) is named nowhere else
	}

	/// <summary>
	/// Converts the specified property list to a string.
	/// </summary>
	/// <param name="value">Value for convert.</param>
	/// <returns>String that represents the specified value.</returns>
	internal static String FormatStyleProperty(PropertyList value)
	{
		return value.Serialize(false).Replace(Constants.PropertySeparator, Constants.StyleSeparator);
	}

	/// <summary>
	/// Builds a new name for the shape and assigns it.
	/// </summary>
	/// <param name="shape">Shape.</param>
	/// <returns>Name of the shape.</returns>
	internal static string NameShape(ShapeBase shape)
	{
		string sid = String.Format(Constants.DefaultShapeNameFormat, (shape.IsInline) ? Constants.Inline : Constants.Shape, ValueConverter2.FormatIntegerWidthEight(PropertyFormatter.BuildShapeName()));
		shape.Name = sid;
		return sid;
	}

	/// <summary>
	/// Returns the name of the shape, building one if it has none.
	/// </summary>
	/// <param name="shape">Shape.</param>
	/// <returns>Name of the shape.</returns>
	internal static String GetShapeName(ShapeBase shape)
	{
		if (shape.Name == null || shape.Name == String.Empty)
		{
			return NameShape(shape);
		}
		else
		{
			return shape.Name;
		}
	}

	/// <summary>
	/// Returns the next shape id.
	/// </summary>
	/// <returns>Next shape id.</returns>
	static int BuildShapeName()
	{
		return ++id;
	}

	internal static int ReadShapeCounter()
	{
		return id;
	}

	internal static void WriteShapeCounter(int value)
	{
		id = value;
	}

	/// <summary>
	/// Converts from a hashtable with ids to a comma separated string.
	/// </summary>
	/// <param name="colors">Hashtable.</param>
	/// <returns>String.</returns>
	internal static String FormatHashtableIds(Hashtable colors)
	{
		StringBuilder retVal = new StringBuilder();
		for (int i = 129; i <= 132; ++i)
		{
			if (colors[i] != null)
			{
				retVal.Append(PropertyFormatter.FormatIntValue(UnitConverter.ConvertValue((int)colors[i])));
			}
			retVal.Append(',');
		}
		return retVal.ToString().TrimEnd(new char[] {','});
	}

	/// <summary>
	/// Converts the value if the value is not null.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatNullableInt(object value)
	{
		if (value != null)
		{
			return PropertyFormatter.FormatFixed16Value((int)value);
		}
		return null;
	}

	internal static String FormatFixed16Value(int value)
	{
		if (value == 0)
		{
			return Constants.Zero; // one name (Auto) stood for two literals (twin ValueFormatter: "None"/"%"): zero as FormatIntValue,
		}
		if ((value % 16384) == 0)
		{
			return ValueConverter2.FormatDoubleWidthFour(value / 65536d);
		}
		return value.ToString() + Constants.FixedSuffix; // the raw 16.16 value with the suffix MeasurementParser.IsUnitTwo reads back raw
	}

	/// <summary>
	/// Converts the specified flag if it differs from the default.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <param name="defaultValue">Default value.</param>
	/// <returns>String representation, null if unchanged.</returns>
	internal static String FormatChangedBool(object value, bool defaultValue)
	{
		bool flag = (bool)value;
		if (flag != defaultValue)
		{
			return PropertyFormatter.FormatBoolValue(flag);
		}
		return null;
	}

	/// <summary>
	/// Converts the specified flag if its not null.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatNullableBool(object value)
	{
		if (value != null)
		{
			return PropertyFormatter.FormatBoolValue((bool)value);
		}
		return null;
	}

	internal static String FormatBoolValue(bool value)
	{
		if (!value)
		{
			return Constants.False;
		}
		return Constants.True;
	}

	internal static String FormatIntOrDecimal(int value)
	{
		double converted = UnitConverter.TwentiethPointsToPoints(value);
		if (converted == Math.Round(converted))
		{
			return ValueConverter2.FormatIntegerDefault((int)converted);
		}
		return ValueConverter2.FormatIntegerDefault(value) + Constants.FixedSuffix;
	}

	/// <summary>
	/// Converts the gradient stops to a comma separated string.
	/// </summary>
	/// <param name="stops">Stops.</param>
	/// <returns>String representation.</returns>
	internal static String FormatGradientStops(BorderStyle4[] stops)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < stops.Length; i++)
		{
			if (i == 0)
			{
				builder.Append(String.Format(Constants.GradientStopFormat, 0, ColorParser.FormatColor(stops[i].BorderColor)));
			}
			else if (i == stops.Length - 1)
			{
				builder.Append(String.Format(Constants.GradientStopFormat, 1, ColorParser.FormatColor(stops[i].BorderColor)));
			}
			else
			{
				builder.Append(String.Format(Constants.GradientStopFormat, PropertyFormatter.FormatFixed16Value(stops[i].BorderWidth), ColorParser.FormatColor(stops[i].BorderColor)));
			}
		}
		if (builder.Length <= 0)
		{
			return "";
		}
		return builder.ToString(0, builder.Length - 1);
	}

	#region String/numeric type conversion
	/// <summary>
	/// Converts the specified Point to a string.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatPoint(Point value)
	{
		return String.Format(Constants.PointFormat, ValueConverter2.FormatIntegerDefault(value.X), ValueConverter2.FormatIntegerDefault(value.Y));
	}

	internal static String FormatDoublePair(double s, double t, bool doubleF)
	{
		return String.Format(Constants.CoordinatesFormat, PropertyFormatter.FormatDoubleValue(s, doubleF), PropertyFormatter.FormatDoubleValue(t, doubleF));
	}

	/// <summary>
	/// Converts the specified obj if its not null.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatNullableDouble(object value, bool singleF)
	{
		if (value != null)
		{
			double s = (double)value;
			return PropertyFormatter.FormatDoubleValue(s, singleF);
		}
		return null;
	}

	/// <summary>
	/// Converts the specified value as points if the flag is set, as a rounded integer otherwise.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <param name="singleF">Points flag.</param>
	/// <returns>String representation.</returns>
	internal static String FormatDoubleValue(double value, bool singleF)
	{
		if (singleF)
		{
			return PropertyFormatter.FormatPoints(value);
		}
		return ValueConverter2.FormatIntegerDefault(MathHelper.RoundToInt(value));
	}

	/// <summary>
	/// Converts the given value to points.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	internal static String FormatPoints(double value)
	{
		const String points = "pt";
		const int defaultPointsRate = 72;

		if (value == 0)
		{
			return Constants.Zero + points;
		}
		if (value % defaultPointsRate != 0)
		{
			return ValueConverter2.FormatDoubleWidthFour(value) + points;
		}
		return ValueConverter2.FormatDoubleWidthFour(value / defaultPointsRate) + points;
	}

	/// <summary>
	/// Converts the specified value to a string (twips).
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatDecimal(double value)
	{
		if (value == 0)
		{
			return Constants.Zero + Constants.Twips;
		}
		else
		{
			return ValueConverter2.FormatDoubleWidthTen(value) + Constants.Twips;
		}
	}

	/// <summary>
	/// Converts the given integer to a string.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatIntValue(int value)
	{
		if (value == 0)
		{
			return Constants.Zero;
		}
		else
		{
			return ValueConverter2.FormatIntegerDefault(value) + Constants.Twips;
		}
	}

	/// <summary>
	/// Converts the specified fill color to a string.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static String FormatFillColor(BorderSettings2 value)
	{
		if (value == null)
		{
			return "";
		}
		if (!value.HasLineStyle())
		{
			return "";
		}
		return ColorParser.FormatColor(value.ResolveLineColor());
	}

	/// <summary>
	/// Converts a '8.24 fixed point value to a string.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static string FormatFixedPoint(int f)
	{
		double mvpValue = f / MULTIPLIER;
		return ValueConverter2.FormatDoubleWidthEighteen(mvpValue);
	}

	/// <summary>
	/// Converts a string to its fixed point representation.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>Converted valued.</returns>
	internal static int ParseFixedPoint(String value)
	{
		return MathHelper.RoundToInt(ValueConverter2.ParseDoubleOrZero(value) * MULTIPLIER);
	}

	/// <summary>
	/// Computes the CRC of the specified name.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>CRC of the given value.</returns>
	internal static int ComputeNameCrc(String value)
	{
		var utf16Encoding = Encoding.Unicode;
		byte[] bytes = utf16Encoding.GetBytes(value.Trim('#'));

		CrcMaker crc = new CrcMaker();
		return crc.MakeCRC(bytes);
	}

	internal static byte[] BuildZipEntry(byte[] data)
	{
		const String metaFileDataStart = "EMF\x0\0\0";

		MemoryStream doc = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(doc);

		for (int i = 0; i < metaFileDataStart.Length; i++)
		{
			writer.Write((byte)metaFileDataStart[i]);
		}

		// current meta file size
		writer.Write((uint)data.Length);

		PageGeometry2 metafile = ImageHelper.ReadPlaceableMetafileFromBytes(data);
		writer.Write(metafile.X);
		writer.Write(metafile.Y);
		writer.Write(metafile.Right);
		writer.Write(metafile.Bottom);
		writer.Write(metafile.RoundedWidthInPoints);
		writer.Write(metafile.RoundedHeightInPoints);
		writer.Write((uint)0);
		writer.Write((ushort)0xfe00);

		// padding
		for (int i = 0; i < 467; i++)
		{
			writer.Write((byte)0);
		}

		// meta file
		writer.Write(data);

		return PropertyFormatter.CompressWithHeader(doc.ToArray());
	}

	internal static byte[] StripGzipHeader(byte[] pidsExtra)
	{
		byte[] metafile = PropertyFormatter.DecompressGzip(pidsExtra);
		byte[] shorterMetafile = new byte[metafile.Length - 512];
		System.Array.Copy(metafile, 512, shorterMetafile, 0, shorterMetafile.Length);
		return shorterMetafile;
	}

	/// <summary>
	/// Compresses with a magic sequence...
	/// </summary>
	/// <param name="data">Byte array to compress.</param>
	/// <returns>Compressed data.</returns>
	internal static byte[] CompressWithHeader(byte[] data)
	{
		data = ZipCompressionHelper.CompressBytes(data, CompressionMethod.Deflated);
		byte[] retVal = new byte[data.Length + PropertyFormatter.compressionsignature.Length];
		data.CopyTo(retVal, PropertyFormatter.compressionsignature.Length);
		for (int i = 0; i < PropertyFormatter.compressionsignature.Length; ++i)
		{
			retVal[i] = PropertyFormatter.compressionsignature[i];
		}
		return retVal;
	}		

	/// <summary>
	/// Decompresses data from the Word document.
	/// </summary>
	/// <param name="data">Data from the document.</param>
	/// <returns>Uncompressed data block.</returns>
	internal static byte[] DecompressGzip(byte[] data)
	{
		if (PropertyFormatter.IsCompressed(data))
		{
			MemoryStream store = new MemoryStream(data, 10, data.Length - 10);
			return ZipCompressionHelper.DecompressStreamLength(store, 0, CompressionMethod.Deflated);
		}
		return data;
	}

	/// <summary>
	/// Returns a string of point pairs.
	/// </summary>
	/// <param name="points">Points</param>
	/// <param name="seperator"></param>
	/// <param name="delimiter"></param>
	/// <returns>String.</returns>
	internal static String FormatPointFArray(PointF[] points, char seperator, char delimiter)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < points.Length; i++)
		{
			PointF p = points[i];
			builder.Append(p.X);
			builder.Append(seperator);
			builder.Append(p.Y);
			builder.Append(delimiter);
		}
		builder.Remove(builder.Length - 1, 1);
		return builder.ToString();
	}

	/// <summary>
	/// Returns a string of coordinate pairs.
	/// </summary>
	/// <param name="points">Coordinates</param>
	/// <param name="seperator"></param>
	/// <param name="delimiter"></param>
	/// <returns>String.</returns>
	internal static String FormatCoordinatePairs(CoordinatePair[] points, char seperator, char delimiter)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < points.Length; i++)
		{
			CoordinatePair p = points[i];
			builder.Append(PropertyFormatter.FormatMeasure(p.GetFirst()));
			builder.Append(seperator);
			builder.Append(PropertyFormatter.FormatMeasure(p.GetSecond()));
			builder.Append(delimiter);
		}
		builder.Remove(builder.Length - 1, 1);
		return builder.ToString();
	}

	/// <summary>
	/// Converts the measure into a string.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>String representation.</returns>
	internal static string FormatMeasure(EdgeStyle value)
	{
		if (value.IsEnabled())
		{
			return Constants.MeasurePrefix + ValueConverter2.FormatIntegerDefault(value.GetLevel());
		}
		return ValueConverter2.FormatIntegerDefault(value.GetLevel());
	}

	#endregion

	#endregion

	#region private methods

	/// <summary>
	/// Checks whether the given data is compressed.
	/// </summary>
	/// <param name="data">Data to check.</param>
	/// <returns>Compressed.</returns>
	private static bool IsCompressed(byte[] data)
	{
		const int count = 4;

		for (int i = 0; i < count; i++)
		{
			if (data[i] != compressionsignature[i])
			{
				return false;
			}
		}
		return true;
	}

	#endregion
}
