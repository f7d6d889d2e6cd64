using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using Spire.Compression.Zip;
using WelriTec.Fields.Shape;

internal class DocumentValueCodec
{
	/// <summary>
	/// Converts a length in EMUs to a string measured in inches where possible.
	/// </summary>
	internal static string FormatIntAsColor(int value)
	{
		return FormatPointsAsInches(UnitConverter.EmuToPoints(value));
	}

	/// <summary>
	/// Converts an angle value to a string measured in degrees.
	/// </summary>
	internal static string FormatEnumValue(int value)
	{
		return FormatDoubleWithSuffix(UnitConverter.AngleUnitsToDegrees(value));
	}

	/// <summary>
	/// Converts a style value to <see cref="T:System.String"/>.
	/// </summary>
	internal static string ToDisplayString(StyleValue value)
	{
		return value.ToCssString(false).Replace("px", "");
	}

	/// <summary>
	/// Generates a new name for the shape and assigns it.
	/// </summary>
	/// <param name="shape">A valid <see cref="T:WelriTec.Fields.Shape.ShapeBase"/> value.</param>
	/// <returns></returns>
	internal static string GenerateShapeName(ShapeBase shape)
	{
		string id = string.Format("{0}_{1}", (shape.IsInline ? "p" : "w"), NumberFormatter.FormatIntegerSix(NextNameIndex()));
		shape.Name=id;
		return id;

	}

	/// <summary>
	/// Gets the shape's name, generating one if it has none.
	/// </summary>
	/// <param name="shape">A valid <see cref="T:WelriTec.Fields.Shape.ShapeBase"/> value.</param>
	/// <returns></returns>
	internal static string GetShapeName(ShapeBase shape)
	{
		 if (CommonHelper.IsNotNullOrEmpty(shape.Name))
			{
				return shape.Name;
			}
		 return GenerateShapeName(shape);
	}

	/// <summary>
	/// Gets a unique ID for all shapes;
	/// </summary>
	private static int NextNameIndex()
	{
		return nameIndex = nameIndex + 1;
	}

	/// <summary>
	/// Gets the current value used to generate shape IDs.
	/// </summary>
	internal static int GetCurrentNameIndex()
	{
		return nameIndex;
	}

	/// <summary>
	/// Sets the current value used to generate shape IDs.
	/// </summary>
	internal static void SetCurrentNameIndex(int value)
	{
		nameIndex = value;
	}

	/// <summary>
	/// Convert hashtable to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="hashtable">A valid hashtable value.</param>
	/// <returns></returns>
	internal static string FormatHashtableAsList(Hashtable hashtable)
	{
		StringBuilder list = new StringBuilder();
		for (int i = 129; i <= 132; i++)
		{
			if (hashtable[i] != null)
			{
				list.Append(FormatPointsAsInches(UnitConverter.EmuToPoints((int)hashtable[i])));
			}
			list.Append(',');
		}
		return list.ToString().TrimEnd(',');
	}

	internal static string FormatIntObject(object color)
	{
		if (color == null)
		{
			return null;
		}
		int myColor = (int)color;
		return FormatFixedPointValue(myColor);
	}

	/// <summary>
	/// Converts a 16.16 fixed-point value to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="color">A valid int value.</param>
	/// <returns></returns>
	internal static string FormatFixedPointValue(int color)
	{
		if (color == 0)
		{
			return ("Window");
		}
		if (color % 0x4000 == 0)
		{
			return NumberFormatter.FormatDoubleThreeDecimals( (color / (double)0x10000) );
		}

		return color.ToString() + ("Window");
	}

	internal static string FormatBoolIfChanged(object on, bool defaultValue)
	{
		bool value = (bool)on;
		if (value != defaultValue)
		{
			return FormatBool(value);
		}
		return null;
	}

	/// <summary>
	/// Convert <see cref="T:System.Boolean"/> to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="on"></param>
	/// <returns></returns>
	internal static string FormatNullableBool(object on)
	{
		if (on == null)
			return null;
		return FormatBool((bool)on);
	}

	internal static string FormatBool(bool on)
	{
		if (on)
			return ("True");
		return ("False");
	}

	/// <summary>
	/// Convert length to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="length"></param>
	/// <returns></returns>
	internal static string FormatNumberWithSuffix(int length)
	{
		double value = UnitConverter.FixedToDouble(length);
		if (value == Math.Round(value))
		{
			return NumberFormatter.FormatIntegerDefault((int)value);
		}

		return NumberFormatter.FormatIntegerDefault(length) + ("Window");

	}

	internal static string FormatDataArray(TableEntry[] shade)
	{
		var sb = new StringBuilder();
		for (int i = 0; i < shade.Length; i++)
		{
			if (i==0)
				sb.Append(string.Format(("Window"), 0, ColorParser.FormatColor(shade[i].Color)));
			else if (i == shade.Length - 1)
				sb.Append(string.Format(("Window"), 1, ColorParser.FormatColor(shade[i].Color)));
			else
				sb.Append(string.Format(("Window"), FormatFixedPointValue(shade[i].Position), ColorParser.FormatColor(shade[i].Color)));
		}
		if (sb.Length <= 0)
		{
			return "";
		}
		return sb.ToString(0, sb.Length - 1);
	}

	internal static string FormatPoint(Point point)
	{
		return string.Format(("Window"), NumberFormatter.FormatIntegerDefault(point.X), NumberFormatter.FormatIntegerDefault(point.Y));
	}

	internal static string FormatPointCoordinates(double x, double y, bool isPoint)
	{
		return string.Format(("Window"), FormatDouble(x, isPoint), FormatDouble(y, isPoint));
	}

	internal static string FormatNullableDouble(object size, bool isPoint)
	{
		if (size == null)
			return null;
		double length = (double)size;
		return FormatDouble(length, isPoint);
	}

	internal static string FormatDouble(double length, bool isPoint)
	{
		if (isPoint)
			return FormatPointsAsInches(length);
		else
			return NumberFormatter.FormatIntegerDefault(MathUtility.RoundToInt(length));
	}

	internal static string FormatPointsAsInches(double pt)
	{
		if (pt == 0d)
		{
			return ("Window");
		}
		if (pt % 72 == 0)
		{
			return NumberFormatter.FormatDoubleThreeDecimals(pt / 72) + ("Window");
		}

		return NumberFormatter.FormatDoubleThreeDecimals(pt) + ("Window");

	}

	/// <summary>
	/// Gets string of the length measured in points(1/72 of an inch).
	/// </summary>        
	internal static string FormatDoubleWithSuffix(double length)
	{
		if (length == 0)
			return ("Window");
		return NumberFormatter.FormatDoubleRoundTrip(length) + ("Window");
	}

	/// <summary>
	/// Convert space to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="space"></param>
	/// <returns></returns>
	internal static string FormatIntWithSuffix(int space)
	{
		if (space == 0)
			return ("Window");
		else
			return NumberFormatter.FormatIntegerDefault(space) + ("Window");
	}

	internal static string FormatColor(Border2 color)
	{
		String s = string.Empty;
		if (color != null)
		{
			if (color.HasColor())
			{
				Color cc = color.GetColor();
				return ColorParser.FormatColor(cc);
			}
		}
		return s;
	}

	internal static string FormatScaledFixed(int color)
	{
		double l = (double)color / 0x1000000;
		return NumberFormatter.FormatDoubleNoDecimals(l);
	}

	internal static int ParseFixedPoint(string color)
	{
		return MathUtility.RoundToInt(NumberFormatter.ParseDoubleOrZero(color) * 0x1000000);
	}

	internal static int ComputeNameCrc(string str)
	{
		Encoding enc = Encoding.Unicode;
		byte[] byteKeyName = enc.GetBytes(str.Trim('#'));
		CrcMaker crc = new CrcMaker();
		return crc.MakeCRC(byteKeyName);

	}

	internal static byte[] SerializeRecord(byte[] data)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		string name = ("Window");
		for (int j = 0; j < name.Length; j++)
		{
			bw.Write((byte)name[j]);
		}

		bw.Write((UInt32)data.Length);
		PageBounds bounds = BlipDataHelper.GetBounds(data);
		bw.Write(bounds.X);
		bw.Write(bounds.Y);
		bw.Write(bounds.Right);
		bw.Write(bounds.Bottom);
		bw.Write(bounds.RoundedWidthInPoints);
		bw.Write(bounds.RoundedHeightInPoints);
		bw.Write((UInt32)0);
		bw.Write((ushort)0xfe00);
		for (int j = 0; j < 467; j++)
		{
			bw.Write((byte)0);
		}
		bw.Write(data);


		return CompressWithGzipHeader(ms.ToArray());
	}

	internal static byte[] StripGzipHeader(byte[] data)
	{

		data = DecompressIfGzipped(data);
		int length = data.Length - 512; //skip first 512 bytes
		byte[] result = new byte[length];
		Array.Copy(data, 512, result, 0, length);

		return result;
	}

	internal static byte[] CompressWithGzipHeader(byte[] data)
	{
		data = ZipCompressionHelper.CompressBytes(data, CompressionMethod.Deflated);
		var dataWithHeader = new byte[data.Length + GzipHeader.Length];
		data.CopyTo(dataWithHeader, GzipHeader.Length);
		for (int i = 0; i < GzipHeader.Length; i++)
			dataWithHeader[i] = GzipHeader[i];

		return dataWithHeader;
	}

	internal static byte[] DecompressIfGzipped(byte[] data)
	{
		if (IsGzipped(data))
		{
			MemoryStream ms3 = new MemoryStream(data, 10, data.Length - 10);
			byte[] serializedArray = ZipCompressionHelper.DecompressStreamLength(ms3, 0, CompressionMethod.Deflated);
			return serializedArray;
		}
		else
			return data;
	}

	/// <summary>
	/// Convert points to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="points"></param>
	/// <param name="pointSplitter"></param>
	/// <param name="coordinateSplitter"></param>
	/// <returns></returns>
	internal static string FormatPointFArray(PointF[] points, char pointSplitter, char coordinateSplitter)
	{
		StringBuilder str = new StringBuilder();
		for (int i = 0; i < points.Length; i++)
		{
			PointF p = points[i];

			str.Append(p.X);
			str.Append(pointSplitter);
			str.Append(p.Y);
			str.Append(coordinateSplitter);
		}
		str.Remove(str.Length - 1, 1);
		return str.ToString();
	}

	/// <summary>
	/// Convert coordinates to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="points"></param>
	/// <param name="pointSplitter"></param>
	/// <param name="coordinateSplitter"></param>
	/// <returns></returns>
	internal static string FormatCoordinateArray(CoordinatePair[] points, char pointSplitter, char coordinateSplitter)
	{
		StringBuilder str = new StringBuilder();
		for (int i = 0; i < points.Length; i++)
		{
			CoordinatePair p = points[i];

			str.Append(FormatPrefixedInt(p.GetFirst()));
			str.Append(pointSplitter);
			str.Append(FormatPrefixedInt(p.GetSecond()));
			str.Append(coordinateSplitter);
		}
		str.Remove(str.Length - 1, 1);
		return str.ToString();
	}

	/// <summary>
	/// Convert adjust value to <see cref="T:System.String"/>.
	/// </summary>
	/// <param name="adj"></param>
	/// <returns></returns>
	internal static string FormatPrefixedInt(Coordinate adj)
	{
		if (adj.IsEnabled())
		{
			return ("Window") + NumberFormatter.FormatIntegerDefault(adj.GetLevel());
		}
		return NumberFormatter.FormatIntegerDefault(adj.GetLevel());
	}

	private static bool IsGzipped(byte[] a)
	{
		for (int i = 0; i < 4; i++)
		{
			if (a[i] != GzipHeader[i])
				return false;
		}

		return true;
	}

	private static readonly byte[] GzipHeader = new byte[] { 31, 139, 8, 0, 0, 0, 0, 0, 2, 11 };
	[ThreadStatic]
	private static int nameIndex = 1024;
	private const Double MaxFixedValue = 16777216;
}
