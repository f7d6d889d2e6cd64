/*
 * Turns attribute text into numbered shape properties, writing each value through the shape's
 * keyed setter. List helpers split comma- or semicolon-separated text, wrap each piece in a
 * PositionValue, and store it only when that value passes the unit check the helper asks for; a
 * failed check leaves the key unchanged. The two reader-driven methods walk an AttributeReader one
 * entry at a time, taking the value before the name, and skip entries with no name. Trailing list
 * items beyond the keys a method handles are ignored.
 */
using System;
using System.Collections.Generic;

internal partial class ShapeImporter2
{
	/// <summary>
	/// Splits on ';' and each entry on ' ': the first token becomes the stop index, the second the
	/// color. One entry whose first token fails IsPoint makes the whole result null, not just that
	/// entry.
	/// </summary>
	private static GradientColor[] ParseAttributePairs(string text)
	{
		string[] parts = text.Split(new char[]
		{
			';'
		});
		GradientColor[] colors = new GradientColor[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			string[] pair = parts[i].Split(new char[]
			{
				' '
			});
			PositionValue position = new PositionValue(pair[0]);
			if (!position.IsPoint())
			{
				return null;
			}
			GradientColor color = new GradientColor();
			color.Index = position.ToFixedValue();
			color.Color = ColorConverter2.ryo(pair[1]);
			colors[i] = color;
		}
		return colors;
	}

	private static void ApplyBorderStyle(WelriTec.Fields.Shape.ShapeBase shape, AttributeReader reader)
	{
		// Each pass reads one attribute, value first and then name.
		while (reader.jhb())
		{
			string value = reader.jgs();
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 3))
			{
				WelriTec.Documents.TextWrappingStyle textWrappingStyle = ShapeEnumConverter.ParseTextWrappingStyle(value);
				// A wrapping style is written unless key 4097 is already set and the new style is
				// Inline, so an existing style is not replaced by Inline; key 954 is dropped
				// whenever 4097 is written.
				if (!shape.ShapePr.HasKey(4097) || textWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
				{
					shape.ShapePr.Remove(954);
					shape.__n5feceb66ffc86f38d952786c(4097, textWrappingStyle);
				}
			}
			else if (name == WelriTec.BookmarkStart.b("", 3))
			{
				shape.__n5feceb66ffc86f38d952786c(4098, ShapeEnumConverter.ParseTextWrappingType(value));
			}
		}
	}

	private static void ApplyBorderWidth(WelriTec.Fields.Shape.ShapeBase shape, int key, AttributeReader reader)
	{
		// The Border stored under key is changed in place, so nothing is written back to the
		// shape.
		WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)shape.ShapePr.GetAttr(key);
		while (reader.jhb())
		{
			string value = reader.jgs();
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 18))
			{
				border.SetAttr(2, ShapeEnumConverter.ParseBorderStyle(value));
			}
			else if (name == WelriTec.BookmarkStart.b("", 18))
			{
				// The parsed width is divided by 8, e.g. 12 gives a LineWidth of 1.5.
				border.LineWidth = ValueConverter.adev(value) / 8f;
			}
			else if (name == WelriTec.BookmarkStart.b("", 18))
			{
				border.Shadow = (value == WelriTec.BookmarkStart.b("", 18));
			}
		}
	}

	private static void SetBooleanAttribute(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
	{
		// Null, or a value matching neither set of strings below, leaves the key as it was.
		if (value == null)
		{
			return;
		}
		if (value == WelriTec.BookmarkStart.b("", 13) || value == WelriTec.BookmarkStart.b("", 13) || value == WelriTec.BookmarkStart.b("", 13))
		{
			shape.__n5feceb66ffc86f38d952786c(key, true);
		}
		else if (value == WelriTec.BookmarkStart.b("", 13) || value == WelriTec.BookmarkStart.b("", 13) || value == WelriTec.BookmarkStart.b("", 13))
		{
			shape.__n5feceb66ffc86f38d952786c(key, false);
		}
	}

	private static void SetFlagFromChoices(WelriTec.Fields.Shape.ShapeBase shape, int key, string trueValue, string falseValue, string value)
	{
		// Any value other than the two given choices leaves the key unset.
		if (value == trueValue)
		{
			shape.__n5feceb66ffc86f38d952786c(key, true);
		}
		else if (value == falseValue)
		{
			shape.__n5feceb66ffc86f38d952786c(key, false);
		}
	}

	private static Border2 CreateWrapper(string color)
	{
		Border2 borderData = new Border2();
		borderData.acvd(ColorConverter2.ryo(color));
		return borderData;
	}

	private static void SetTokenAttribute(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
	{
		SetWrappedValue(shape, key, new PositionValue(value));
	}

	private static void SetWrappedValue(WelriTec.Fields.Shape.ShapeBase shape, int key, PositionValue measure)
	{
		// Only values that IsCentimeter accepts are stored, converted with ToEmu.
		if (measure.IsCentimeter())
		{
			shape.__n5feceb66ffc86f38d952786c(key, measure.ToEmu());
		}
	}

	private static void SetTextValue(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
	{
		SetTokenValue(shape, key, new PositionValue(value));
	}

	private static void SetTokenValue(WelriTec.Fields.Shape.ShapeBase shape, int key, PositionValue measure)
	{
		// Only values that IsPoint accepts are stored, converted with ToFixedValue.
		if (measure.IsPoint())
		{
			shape.__n5feceb66ffc86f38d952786c(key, measure.ToFixedValue());
		}
	}

	private static void SetStringValue(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
	{
		PositionValue measure = new PositionValue(value);
		if (measure.IsPica())
		{
			shape.__n5feceb66ffc86f38d952786c(key, measure.ToTwipsValue());
		}
	}

	private static void ApplyShapeAttribute(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
	{
		// Empty text is skipped; key 915 is parsed with adev and every other key with adfc.
		if (!SupportUtils.HasText(value))
		{
			return;
		}
		if (key != 915)
		{
			shape.__n5feceb66ffc86f38d952786c(key, ValueConverter.adfc(value));
		}
		else
		{
			shape.__n5feceb66ffc86f38d952786c(key, ValueConverter.adev(value));
		}
	}

	private static int[] ParseIntList(string text)
	{
		string[] parts = text.Split(new char[]
		{
			','
		});
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			// Math.Round uses its default mode here, so 2.5 rounds to 2 and 3.5 to 4.
			values[i] = (int)Math.Round(ValueConverter.adeu(part));
		}
		return values;
	}

	private static void ApplyIndexedAttributes(WelriTec.Fields.Shape.ShapeBase shape, string text)
	{
		if (!SupportUtils.HasText(text))
		{
			return;
		}
		string[] parts = text.Split(new char[]
		{
			','
		});
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			// Empty items still take up a key, so "a,,b" sets 327 and 329 but not 328.
			if (part != "")
			{
				shape.__n5feceb66ffc86f38d952786c(327 + i, ValueConverter.adfc(part));
			}
		}
	}

	private static void ApplyPositionAttributes(WelriTec.Fields.Shape.ShapeBase shape, string text)
	{
		if (!SupportUtils.HasText(text))
		{
			return;
		}
		PathParser parser = new PathParser(text);
		// The parser's segment list goes to key 326 and its point pairs to 325.
		shape.__n5feceb66ffc86f38d952786c(326, parser.Segments());
		shape.__n5feceb66ffc86f38d952786c(325, parser.SegmentPairs());
	}

	private static void ApplyPointList(WelriTec.Fields.Shape.ShapeBase shape, string text)
	{
		if (!SupportUtils.HasText(text))
		{
			return;
		}
		PositionValue[] measures = SplitShapeValues(text);
		// Values are paired in order into points; an odd last value is dropped by the integer
		// division.
		AttributePair[] points = new AttributePair[measures.Length / 2];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new AttributePair(measures[2 * i].ToMeasure(), measures[2 * i + 1].ToMeasure());
		}
		shape.__n5feceb66ffc86f38d952786c(325, points);
		// Each point after the first gets two segments, plus one for MoveTo and one for End, so 3
		// points give MoveTo, EscapeAutoLine, LineTo, EscapeAutoLine, LineTo, EscapeAutoLine, End.
		// With no points the array has length 1, and End overwrites the MoveTo.
		ScoreCalculator[] segments = new ScoreCalculator[points.Length * 2 + 1];
		segments[0] = new ScoreCalculator(CharacterCode2.MoveTo, 0);
		for (int i = 1; i < segments.Length - 1; i++)
		{
			if (!SupportUtils.IsOdd((long)i))
			{
				segments[i] = new ScoreCalculator(CharacterCode2.LineTo, 1);
			}
			else
			{
				segments[i] = new ScoreCalculator((CharacterCode2)WelriTec.Fields.Shape.PathType.EscapeAutoLine, 0);
			}
		}
		segments[segments.Length - 1] = new ScoreCalculator(CharacterCode2.End, 0);
		shape.__n5feceb66ffc86f38d952786c(326, segments);
	}

	private static void ApplyValueList(WelriTec.Fields.Shape.ShapeBase shape, string text)
	{
		string[] parts = text.Split(new char[]
		{
			','
		});
		int index = 0;
		int lastIndex = parts.Length - 1;
		// The first four items go to keys 521 to 524 through the IsPoint check; the method returns
		// as soon as the items run out, so "a,b" sets only 521 and 522.
		for (int key = 521; key <= 524; key++)
		{
			SetTextValue(shape, key, parts[index]);
			index++;
			if (index > lastIndex)
			{
				return;
			}
		}
		for (int key = 525; key <= 526; key++)
		{
			string part = parts[index];
			// Items five and six go to 525 and 526 through ValueFormatter.rxw, with empty items
			// skipped but still counted.
			if (part != "")
			{
				shape.__n5feceb66ffc86f38d952786c(key, ValueFormatter.rxw(part));
			}
			index++;
			if (index > lastIndex)
			{
				return;
			}
		}
	}

	private static void ApplyDelimitedValues(WelriTec.Fields.Shape.ShapeBase shape, string text)
	{
		string[] parts = text.Split(new char[]
		{
			','
		});
		int index = 0;
		int lastIndex = parts.Length - 1;
		// Up to four items fill keys 129 to 132 through the IsCentimeter check, in order.
		for (int key = 129; key <= 132; key++)
		{
			SetTokenAttribute(shape, key, parts[index]);
			index++;
			if (index > lastIndex)
			{
				return;
			}
		}
	}

	private static void ApplyTripleAttributes(WelriTec.Fields.Shape.ShapeBase shape, string text)
	{
		PositionValue[] measures = SplitShapeValues(text);
		// The first two values use the IsPoint check and the third the IsCentimeter check.
		SetTokenValue(shape, 710, measures[0]);
		if (measures.Length > 1)
		{
			SetTokenValue(shape, 711, measures[1]);
		}
		if (measures.Length > 2)
		{
			SetWrappedValue(shape, 712, measures[2]);
		}
	}

	private static void ApplyTripleAtIndices(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, int thirdKey, string text)
	{
		string[] parts = text.Split(new char[]
		{
			','
		});
		// Each item goes through ApplyShapeAttribute, so empty items leave their key untouched.
		ApplyShapeAttribute(shape, firstKey, parts[0]);
		if (parts.Length > 1)
		{
			ApplyShapeAttribute(shape, secondKey, parts[1]);
		}
		if (parts.Length > 2)
		{
			ApplyShapeAttribute(shape, thirdKey, parts[2]);
		}
	}

	private static void ApplyTripleByIndices(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, int thirdKey, string text)
	{
		PositionValue[] measures = SplitShapeValues(text);
		SetWrappedValue(shape, firstKey, measures[0]);
		if (measures.Length > 1)
		{
			SetWrappedValue(shape, secondKey, measures[1]);
		}
		if (measures.Length > 2)
		{
			SetWrappedValue(shape, thirdKey, measures[2]);
		}
	}

	private static void ApplyPairedAttributes(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, string text)
	{
		PositionValue[] measures = SplitShapeValues(text);
		SetWrappedValue(shape, firstKey, measures[0]);
		if (measures.Length > 1)
		{
			SetWrappedValue(shape, secondKey, measures[1]);
		}
	}

	private static void ApplyPairedValues(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, string text)
	{
		PositionValue[] measures = SplitShapeValues(text);
		SetTokenValue(shape, firstKey, measures[0]);
		if (measures.Length > 1)
		{
			SetTokenValue(shape, secondKey, measures[1]);
		}
	}

	private static double ParseDoubleOrDefault(string text, double defaultValue)
	{
		PositionValue measure = new PositionValue(text);
		// Returns the value in points when IsCentimeter accepts it, otherwise the caller's
		// default.
		if (measure.IsCentimeter())
		{
			return measure.GetPoints();
		}
		return defaultValue;
	}

	private static int ParseIntOrDefault(string text)
	{
		PositionValue measure = new PositionValue(text);
		// Values IsInch rejects give 0 rather than an error.
		if (measure.IsInch())
		{
			return measure.ToFixedPoint16();
		}
		return 0;
	}

	private static PositionValue[] SplitShapeValues(string text)
	{
		string[] parts = text.Split(new char[]
		{
			','
		});
		// Empty items still produce a PositionValue, so positions in the list line up with the
		// keys the callers assign.
		PositionValue[] measures = new PositionValue[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			measures[i] = new PositionValue(parts[i]);
		}
		return measures;
	}

	private static NameValue[] ParseItemList(string text)
	{
		string[] parts = text.Split(new char[]
		{
			';'
		});
		NameValue[] options = new NameValue[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			// Each entry is parsed on its own, and the filled array goes through RemoveNulls
			// before it is returned.
			options[i] = NameValue.Parse(parts[i]);
		}
		return RemoveNulls(options);
	}
}
