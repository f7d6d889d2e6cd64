/*
 * Converts strings into chart enum values. Each public Parse method looks its input up in one of
 * the static string-to-integer maps and casts the integer it finds to its enum type. CreateMap
 * builds every map once, when the class is first used, by pairing each key with the integer at the
 * same position in the matching array. The shared Parse helper throws ArgumentException, naming
 * the target type, when a string has no entry, so a caller gets either a mapped value or an
 * exception. ParseTimeUnit is the only parser that turns null or empty input into TimeUnit.None
 * before any lookup.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class EnumValueParsers
{
	/// <summary>
	/// Keys and values pair up by index: the key at position i maps to the integer at position i.
	/// Reordering one array without the other changes which enum member a string yields, and
	/// nothing reports it. Here the four keys map to 0, 1, 2 and 3 in turn.
	/// </summary>
	private static readonly OrderedStringMap axisPositionMap = CreateMap(new string[4]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[4] { 0, 1, 2, 3 });

	private static readonly OrderedStringMap barDirectionMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap groupingMap = CreateMap(new string[4]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[4] { 0, 1, 2, 3 });

	/// <summary>
	/// Values here start at 1, not 0, so none of the nine keys yields the integer 0. The ninth key,
	/// for example, maps to 9.
	/// </summary>
	private static readonly OrderedStringMap builtInUnitMap = CreateMap(new string[9]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[9] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });

	private static readonly OrderedStringMap crossBetweenMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap crossesMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	/// <summary>
	/// Like the built-in unit map, this map runs from 1 to 9, so a string that parses never
	/// produces 0 for this enum.
	/// </summary>
	private static readonly OrderedStringMap dataLabelPositionMap = CreateMap(new string[9]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[9] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });

	private static readonly OrderedStringMap displayBlanksAsMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	private static readonly OrderedStringMap errorBarDirectionMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap errorBarTypeMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	private static readonly OrderedStringMap errorValueTypeMap = CreateMap(new string[5]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[5] { 0, 1, 2, 3, 4 });

	private static readonly OrderedStringMap labelAlignmentMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	private static readonly OrderedStringMap layoutModeMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap layoutTargetMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	/// <summary>
	/// The five keys map to 1 through 5, so a parsed legend position never has the value 0.
	/// </summary>
	private static readonly OrderedStringMap legendPositionMap = CreateMap(new string[5]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[5] { 1, 2, 3, 4, 5 });

	/// <summary>
	/// This is the largest map, with twelve keys mapped to 0 through 11. The two array lengths must
	/// stay equal, or CreateMap throws during class initialization.
	/// </summary>
	private static readonly OrderedStringMap markerStyleMap = CreateMap(new string[12]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[12]
	{
		0, 1, 2, 3, 4, 5, 6, 7, 8, 9,
		10, 11
	});

	private static readonly OrderedStringMap ofPieTypeMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap orientationMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap pageSetupOrientationMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	private static readonly OrderedStringMap pictureFormatMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	private static readonly OrderedStringMap radarStyleMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 0, 1, 2 });

	private static readonly OrderedStringMap scatterStyleMap = CreateMap(new string[6]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[6] { 0, 1, 2, 3, 4, 5 });

	private static readonly OrderedStringMap shapeMap = CreateMap(new string[6]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[6] { 0, 1, 2, 3, 4, 5 });

	private static readonly OrderedStringMap sizeRepresentsMap = CreateMap(new string[2]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[2] { 0, 1 });

	private static readonly OrderedStringMap splitTypeMap = CreateMap(new string[5]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[5] { 0, 1, 2, 3, 4 });

	private static readonly OrderedStringMap tickLabelPositionMap = CreateMap(new string[4]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[4] { 0, 1, 2, 3 });

	private static readonly OrderedStringMap tickMarkMap = CreateMap(new string[4]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[4] { 0, 1, 2, 3 });

	/// <summary>
	/// Values are 1 to 3, so the map cannot produce 0. ParseTimeUnit returns TimeUnit.None directly
	/// for null or empty input instead of looking it up.
	/// </summary>
	private static readonly OrderedStringMap timeUnitMap = CreateMap(new string[3]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[3] { 1, 2, 3 });

	private static readonly OrderedStringMap trendlineTypeMap = CreateMap(new string[6]
	{
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17),
		PdfNamedAction.DecodeString("", 17)
	}, new int[6] { 0, 1, 2, 3, 4, 5 });

	/// <summary>
	/// All members are static, and the private constructor stops other code from creating
	/// instances.
	/// </summary>
	private EnumValueParsers()
	{
	}

	/// <summary>
	/// Each parser passes its own map and a decoded type label to Parse. The label only appears in
	/// the exception message when the lookup fails. A cast from int to an enum in C# does not check
	/// that the number is a defined member, so the integers in each map must match the enum's
	/// numeric values.
	/// </summary>
	internal static AxisPosition ParseAxisPosition(string value)
	{
		return (AxisPosition)Parse(axisPositionMap, value, PdfNamedAction.DecodeString("", 19));
	}

	internal static BarDirection ParseBarDirection(string value)
	{
		return (BarDirection)Parse(barDirectionMap, value, PdfNamedAction.DecodeString("", 1));
	}

	internal static Grouping ParseGrouping(string value)
	{
		return (Grouping)Parse(groupingMap, value, PdfNamedAction.DecodeString("", 5));
	}

	/// <summary>
	/// Uses the map whose values start at 1, so a successful result is never the enum's zero value.
	/// </summary>
	internal static BuiltInUnit ParseBuiltInUnit(string value)
	{
		return (BuiltInUnit)Parse(builtInUnitMap, value, PdfNamedAction.DecodeString("", 18));
	}

	internal static CrossBetween ParseCrossBetween(string value)
	{
		return (CrossBetween)Parse(crossBetweenMap, value, PdfNamedAction.DecodeString("", 15));
	}

	internal static Crosses ParseCrosses(string value)
	{
		return (Crosses)Parse(crossesMap, value, PdfNamedAction.DecodeString("", 2));
	}

	internal static DataLabelPosition ParseDataLabelPosition(string value)
	{
		return (DataLabelPosition)Parse(dataLabelPositionMap, value, PdfNamedAction.DecodeString("", 7));
	}

	internal static DisplayBlanksAs ParseDisplayBlanksAs(string value)
	{
		return (DisplayBlanksAs)Parse(displayBlanksAsMap, value, PdfNamedAction.DecodeString("", 3));
	}

	internal static ErrorBarDirection ParseErrorBarDirection(string value)
	{
		return (ErrorBarDirection)Parse(errorBarDirectionMap, value, PdfNamedAction.DecodeString("", 8));
	}

	internal static ErrorBarType ParseErrorBarType(string value)
	{
		return (ErrorBarType)Parse(errorBarTypeMap, value, PdfNamedAction.DecodeString("", 3));
	}

	internal static ErrorValueType ParseErrorValueType(string value)
	{
		return (ErrorValueType)Parse(errorValueTypeMap, value, PdfNamedAction.DecodeString("", 10));
	}

	internal static LabelAlignment ParseLabelAlignment(string value)
	{
		return (LabelAlignment)Parse(labelAlignmentMap, value, PdfNamedAction.DecodeString("", 14));
	}

	internal static LayoutMode ParseLayoutMode(string value)
	{
		return (LayoutMode)Parse(layoutModeMap, value, PdfNamedAction.DecodeString("", 18));
	}

	internal static LayoutTarget ParseLayoutTarget(string value)
	{
		return (LayoutTarget)Parse(layoutTargetMap, value, PdfNamedAction.DecodeString("", 18));
	}

	internal static LegendPosition ParseLegendPosition(string value)
	{
		return (LegendPosition)Parse(legendPositionMap, value, PdfNamedAction.DecodeString("", 15));
	}

	/// <summary>
	/// Any of the twelve marker keys comes back as its integer from 0 to 11, cast directly to
	/// MarkerStyle.
	/// </summary>
	internal static MarkerStyle ParseMarkerStyle(string value)
	{
		return (MarkerStyle)Parse(markerStyleMap, value, PdfNamedAction.DecodeString("", 7));
	}

	internal static OfPieType ParseOfPieType(string value)
	{
		return (OfPieType)Parse(ofPieTypeMap, value, PdfNamedAction.DecodeString("", 9));
	}

	internal static Orientation ParseOrientation(string value)
	{
		return (Orientation)Parse(orientationMap, value, PdfNamedAction.DecodeString("", 7));
	}

	internal static PageSetupOrientation ParsePageSetupOrientation(string value)
	{
		return (PageSetupOrientation)Parse(pageSetupOrientationMap, value, PdfNamedAction.DecodeString("", 8));
	}

	internal static PictureFormat ParsePictureFormat(string value)
	{
		return (PictureFormat)Parse(pictureFormatMap, value, PdfNamedAction.DecodeString("", 13));
	}

	internal static RadarStyle ParseRadarStyle(string value)
	{
		return (RadarStyle)Parse(radarStyleMap, value, PdfNamedAction.DecodeString("", 5));
	}

	internal static ScatterStyle ParseScatterStyle(string value)
	{
		return (ScatterStyle)Parse(scatterStyleMap, value, PdfNamedAction.DecodeString("", 12));
	}

	internal static Shape ParseShape(string value)
	{
		// The shape map pairs six keys with 0 through 5. An unknown string raises
		// ArgumentException from Parse rather than falling back to a default shape.
		return (Shape)Parse(shapeMap, value, PdfNamedAction.DecodeString("", 17));
	}

	internal static SizeRepresents ParseSizeRepresents(string value)
	{
		return (SizeRepresents)Parse(sizeRepresentsMap, value, PdfNamedAction.DecodeString("", 6));
	}

	internal static SplitType ParseSplitType(string value)
	{
		return (SplitType)Parse(splitTypeMap, value, PdfNamedAction.DecodeString("", 19));
	}

	internal static TickLabelPosition ParseTickLabelPosition(string value)
	{
		return (TickLabelPosition)Parse(tickLabelPositionMap, value, PdfNamedAction.DecodeString("", 13));
	}

	internal static TickMark ParseTickMark(string value)
	{
		return (TickMark)Parse(tickMarkMap, value, PdfNamedAction.DecodeString("", 18));
	}

	/// <summary>
	/// This is the only parser with a fallback for absent input. Every other parser passes null or
	/// empty strings straight to the map lookup.
	/// </summary>
	internal static TimeUnit ParseTimeUnit(string value)
	{
		// This test runs before Parse, so null or empty input never reaches the map and can never
		// raise the missing-key ArgumentException.
		if (string.IsNullOrEmpty(value))
		{
			return TimeUnit.None;
		}
		return (TimeUnit)Parse(timeUnitMap, value, PdfNamedAction.DecodeString("", 1));
	}

	internal static TrendlineType ParseTrendlineType(string value)
	{
		return (TrendlineType)Parse(trendlineTypeMap, value, PdfNamedAction.DecodeString("", 7));
	}

	/// <summary>
	/// Shared lookup for all parsers. It returns the integer stored for value, or throws if the map
	/// has no entry. For example, given the second key of barDirectionMap, Get returns 1, and
	/// ParseBarDirection casts that 1 to BarDirection.
	/// </summary>
	private static int Parse(OrderedStringMap map, string value, string typeName)
	{
		// A failed lookup does not throw here. Get returns a sentinel instead, so the test below
		// is the only place an unknown string is caught.
		int num = map.Get(value);
		// IsMissingValue tells the sentinel apart from real results, so no integer stored in a map
		// may equal it.
		if (OrderedStringMap.IsMissingValue(num))
		{
			// The decoded format string is filled with typeName, so the message names the enum
			// that could not be parsed instead of the rejected string.
			throw new ArgumentException(string.Format(PdfNamedAction.DecodeString("", 13), typeName));
		}
		return num;
	}

	/// <summary>
	/// Builds a map from two parallel arrays. Every static field above calls it while the class is
	/// being initialized.
	/// </summary>
	private static OrderedStringMap CreateMap(string[] keys, int[] values)
	{
		// Mismatched lengths would leave keys without values or values without keys, so the method
		// throws instead. Because this runs inside static field initializers, an exception here
		// surfaces as a TypeInitializationException the first time any member of this class is
		// used.
		if (keys.Length != values.Length)
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("", 7));
		}
		OrderedStringMap map = new OrderedStringMap();
		// Entries are added in array order, so the key at index 0 is put first.
		for (int i = 0; i < keys.Length; i++)
		{
			map.Put(keys[i], values[i]);
		}
		return map;
	}
}
