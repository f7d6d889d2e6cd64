/*
 * Parses comma-separated clipboard text into numbered shape properties, each stored with a call to
 * shape.eph. The small writers wrap a single token in a NameValuePair and store it only when that
 * pair's own check passes. Unparsable tokens are skipped and no exception is raised for them. The
 * composite writers split the text with SplitValues or string.Split and send each position to a
 * fixed or caller-given key through those writers. A writer stops as soon as the tokens run out.
 * WritePath builds a point array and a matching segment array from coordinate pairs, while
 * SplitSegments and RemoveNulls turn semicolon-separated text into a compacted NamePair array.
 */
using System;

internal partial class ClipboardCodec
{
	private static void WriteInt(ShapeObject2 shape, int key, string text)
	{
		WriteIntValue(shape, key, new NameValuePair(text));
	}

	/// <summary>
	/// Stores value.fmq() under key only when value.fml() reports true; otherwise the shape is left
	/// unchanged.
	/// </summary>
	private static void WriteIntValue(ShapeObject2 shape, int key, NameValuePair value)
	{
		if (value.fml())
		{
			shape.eph(key, value.fmq());
		}
	}

	private static void WriteFloat(ShapeObject2 shape, int key, string text)
	{
		WriteFloatValue(shape, key, new NameValuePair(text));
	}

	/// <summary>
	/// Same pattern as WriteIntValue, but the check is fmm() and the stored value is fmv().
	/// </summary>
	private static void WriteFloatValue(ShapeObject2 shape, int key, NameValuePair value)
	{
		if (value.fmm())
		{
			shape.eph(key, value.fmv());
		}
	}

	private static void WritePercent(ShapeObject2 shape, int key, string text)
	{
		NameValuePair value = new NameValuePair(text);
		if (value.fmn())
		{
			shape.eph(key, value.fmu());
		}
	}

	private static void WriteString(ShapeObject2 shape, int key, string text)
	{
		if (TextHelper.__n4fc82b26aecb47d2868c4efb(text))
		{
			shape.eph(key, NumberParser.__ne7f6c011776e8db7cd330b54(text));
		}
	}

	/// <summary>
	/// Each comma token is rounded with Math.Round's default to-even rule, so "2.5" becomes 2 and
	/// "3.5" becomes 4.
	/// </summary>
	private static int[] ParseIntArray(string text)
	{
		string[] parts = text.Split(new char[] { ',' });
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			string s = parts[i];
			result[i] = (int)Math.Round(NumberParser.__ne629fa6598d732768f7c726b(s));
		}
		return result;
	}

	private static void WriteIndexedStrings(ShapeObject2 shape, string text)
	{
		if (!TextHelper.__n4fc82b26aecb47d2868c4efb(text))
		{
			return;
		}
		// Token i goes to key 327 + i, and empty tokens still use up their index: "a,,b" writes
		// keys 327 and 329 only.
		string[] parts = text.Split(new char[] { ',' });
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			if (part != "")
			{
				shape.eph(327 + i, NumberParser.__ne7f6c011776e8db7cd330b54(part));
			}
		}
	}

	private static void WriteExtents(ShapeObject2 shape, string text)
	{
		if (!TextHelper.__n4fc82b26aecb47d2868c4efb(text))
		{
			return;
		}
		// Keys 325 and 326 are the same keys WritePath fills, so whichever writer runs last
		// decides the stored path.
		PathDataParser parser = new PathDataParser(text);
		shape.eph(326, parser.Segments);
		shape.eph(325, parser.Curves);
	}

	private static void WritePath(ShapeObject2 shape, string text)
	{
		if (!TextHelper.__n4fc82b26aecb47d2868c4efb(text))
		{
			return;
		}
		NameValuePair[] values = SplitValues(text);
		// Values are read as x,y pairs, and an odd trailing value is dropped: five values give two
		// points.
		PathPoint[] points = new PathPoint[values.Length / 2];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new PathPoint(values[2 * i].fms(), values[2 * i + 1].fms());
		}
		shape.eph(325, points);
		// The segment count is points * 2 + 1. Three points give seven entries: MoveTo, five
		// middle entries chosen by the TextHelper test on i, then End.
		PathSegment[] segments = new PathSegment[points.Length * 2 + 1];
		segments[0] = new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0);
		for (int i = 1; i < segments.Length - 1; i++)
		{
			if (TextHelper.__n5feceb66ffc86f38d952786c(i))
			{
				segments[i] = new PathSegment(WelriTec.Fields.Shape.PathType.EscapeAutoLine, 0);
			}
			else
			{
				segments[i] = new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1);
			}
		}
		segments[segments.Length - 1] = new PathSegment(WelriTec.Fields.Shape.PathType.End, 0);
		shape.eph(326, segments);
	}

	/// <summary>
	/// Fills keys 521 to 524 with floats, then keys 525 and 526 with ParseScaled values. It returns
	/// as soon as the tokens are used up, so "1,2" sets only 521 and 522.
	/// </summary>
	private static void WriteCoordinates(ShapeObject2 shape, string text)
	{
		string[] parts = text.Split(new char[] { ',' });
		int index = 0;
		int last = parts.Length - 1;
		for (int key = 521; key <= 524; key++)
		{
			WriteFloat(shape, key, parts[index]);
			index++;
			if (index > last)
			{
				return;
			}
		}
		for (int key = 525; key <= 526; key++)
		{
			string part = parts[index];
			// Only this second loop skips empty tokens; in the first loop, WriteFloat drops them
			// when they fail the fmm check.
			if (part != "")
			{
				shape.eph(key, ValueFormatter.ParseScaled(part));
			}
			index++;
			if (index > last)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Writes up to four integers to keys 129 to 132, one per comma token in order.
	/// </summary>
	private static void WriteCoordinateList(ShapeObject2 shape, string text)
	{
		string[] parts = text.Split(new char[] { ',' });
		int index = 0;
		int last = parts.Length - 1;
		for (int key = 129; key <= 132; key++)
		{
			WriteInt(shape, key, parts[index]);
			index++;
			if (index > last)
			{
				return;
			}
		}
	}

	/// <summary>
	/// The first two tokens are floats for keys 710 and 711, and the third is an integer for key
	/// 712. string.Split always yields at least one element, so values[0] always exists.
	/// </summary>
	private static void WriteTriple(ShapeObject2 shape, string text)
	{
		NameValuePair[] values = SplitValues(text);
		WriteFloatValue(shape, 710, values[0]);
		if (values.Length > 1)
		{
			WriteFloatValue(shape, 711, values[1]);
		}
		if (values.Length > 2)
		{
			WriteIntValue(shape, 712, values[2]);
		}
	}

	private static void WriteTripleAt(ShapeObject2 shape, int firstKey, int secondKey, int thirdKey, string text)
	{
		string[] parts = text.Split(new char[] { ',' });
		WriteString(shape, firstKey, parts[0]);
		if (parts.Length > 1)
		{
			WriteString(shape, secondKey, parts[1]);
		}
		if (parts.Length > 2)
		{
			WriteString(shape, thirdKey, parts[2]);
		}
	}

	private static void WriteTripleIndexed(ShapeObject2 shape, int firstKey, int secondKey, int thirdKey, string text)
	{
		NameValuePair[] values = SplitValues(text);
		WriteIntValue(shape, firstKey, values[0]);
		if (values.Length > 1)
		{
			WriteIntValue(shape, secondKey, values[1]);
		}
		if (values.Length > 2)
		{
			WriteIntValue(shape, thirdKey, values[2]);
		}
	}

	private static void WritePairAt(ShapeObject2 shape, int firstKey, int secondKey, string text)
	{
		NameValuePair[] values = SplitValues(text);
		WriteIntValue(shape, firstKey, values[0]);
		if (values.Length > 1)
		{
			WriteIntValue(shape, secondKey, values[1]);
		}
	}

	private static void WritePairIndexed(ShapeObject2 shape, int firstKey, int secondKey, string text)
	{
		NameValuePair[] values = SplitValues(text);
		WriteFloatValue(shape, firstKey, values[0]);
		if (values.Length > 1)
		{
			WriteFloatValue(shape, secondKey, values[1]);
		}
	}

	/// <summary>
	/// Returns defaultValue when the fml check fails, so text that does not parse is treated like a
	/// missing value.
	/// </summary>
	private static double ParseOrDefault(string text, double defaultValue)
	{
		NameValuePair value = new NameValuePair(text);
		if (!value.fml())
		{
			return defaultValue;
		}
		return value.fmr();
	}

	private static int ParseInt(string text)
	{
		NameValuePair value = new NameValuePair(text);
		if (!value.fmk())
		{
			return 0;
		}
		return value.fmt();
	}

	private static NameValuePair[] SplitValues(string text)
	{
		string[] parts = text.Split(new char[] { ',' });
		NameValuePair[] result = new NameValuePair[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			result[i] = new NameValuePair(parts[i]);
		}
		return result;
	}

	/// <summary>
	/// Empty or unparsable segments that NamePair.Parse turns into null are removed while the order
	/// of the rest is kept.
	/// </summary>
	private static NamePair[] SplitSegments(string text)
	{
		string[] parts = text.Split(new char[] { ';' });
		NamePair[] result = new NamePair[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			result[i] = NamePair.Parse(parts[i]);
		}
		return RemoveNulls(result);
	}

	/// <summary>
	/// Compacts items in place before copying, so the input array is overwritten. With [A, null, B]
	/// it becomes [A, B, B] and [A, B] is returned.
	/// </summary>
	private static NamePair[] RemoveNulls(NamePair[] items)
	{
		int count = 0;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] != null)
			{
				items[count++] = items[i];
			}
		}
		NamePair[] result = new NamePair[count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = items[i];
		}
		return result;
	}

	private static void WriteScaledNumber(ShapeObject2 shape, string text)
	{
		NameValuePair value = new NameValuePair(text);
		double number;
		// A percent token is divided by 100, so "50%" style input becomes 0.5. Any other number
		// goes through SizeCalculator.frc.
		if (value.fmn())
		{
			number = value.fmu() / 100d;
		}
		else if (value.fmm())
		{
			number = SizeCalculator.frc(value.fmv());
		}
		else
		{
			return;
		}
		// Negative results are clamped to zero before scaling by shape.esf().
		if (number < 0d)
		{
			number = 0d;
		}
		int scaled = AngleHelper.__nd4735e3a265e16eee03f5971(number * shape.esf());
		// Key 327 is also the first key WriteIndexedStrings writes, so the later call overwrites
		// the earlier one.
		shape.eph(327, scaled);
	}

	static ClipboardCodec()
	{
		// PairSeparators holds both the comma and the semicolon.
		PairSeparators = new char[] { ',', ';' };
	}
}
