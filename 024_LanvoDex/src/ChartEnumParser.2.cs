/*
 * Turns chart attribute strings into the chart enum types by looking each string up in a fixed
 * table of names and numbers. The static constructor builds one table per enum through
 * CreateLookup before any parse method runs, pairing a names array with a values array of equal
 * length. Each parse method passes its table, the input and a type label to ParseValue. ParseValue
 * asks the table for a number, runs EnumLookup's static check on it, and either throws an
 * ArgumentException naming the label or returns the number for a cast to the target enum. The
 * table fields are static and readonly, so nothing can reassign them after the static constructor.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartEnumParser
{
	/// <summary>
	/// Each table field below pairs one enum's attribute names with the numbers that get cast to
	/// that enum, and the field name shows which parse method reads it.
	/// </summary>
	private static readonly EnumLookup axisPositions;

	private static readonly EnumLookup barDirections;

	private static readonly EnumLookup groupings;

	private static readonly EnumLookup builtInUnits;

	private static readonly EnumLookup crossBetweens;

	private static readonly EnumLookup crosses;

	private static readonly EnumLookup dataLabelPositions;

	private static readonly EnumLookup displayBlanksAs;

	private static readonly EnumLookup errorBarDirections;

	private static readonly EnumLookup errorBarTypes;

	private static readonly EnumLookup errorValueTypes;

	private static readonly EnumLookup labelAlignments;

	private static readonly EnumLookup layoutModes;

	private static readonly EnumLookup layoutTargets;

	private static readonly EnumLookup legendPositions;

	private static readonly EnumLookup markerStyles;

	private static readonly EnumLookup ofPieTypes;

	private static readonly EnumLookup orientations;

	private static readonly EnumLookup pageSetupOrientations;

	private static readonly EnumLookup pictureFormats;

	private static readonly EnumLookup radarStyles;

	private static readonly EnumLookup scatterStyles;

	private static readonly EnumLookup shapes;

	private static readonly EnumLookup sizeRepresents;

	private static readonly EnumLookup splitTypes;

	private static readonly EnumLookup tickLabelPositions;

	private static readonly EnumLookup tickMarks;

	private static readonly EnumLookup timeUnits;

	private static readonly EnumLookup trendlineTypes;

	/// <summary>
	/// Runs once, before the class is first used. If any CreateLookup call here throws, the runtime
	/// wraps the error in a TypeInitializationException and every later use of ChartEnumParser
	/// fails. A single mismatched pair of arrays therefore breaks all parsers, not just one.
	/// </summary>
	static ChartEnumParser()
	{
		// In every table the string at index i maps to the number at index i, so adding or
		// reordering a name needs the same change in the int array.
		axisPositions = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3
		});
		// Two-entry tables like this one map the first name to 0 and the second to 1.
		barDirections = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		groupings = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3
		});
		// This table counts from 1, not 0. The first of nine names yields 1 and the ninth yields
		// 9, so the numbers follow BuiltInUnit's own values rather than array positions.
		builtInUnits = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			1,
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9
		});
		crossBetweens = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		crosses = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		// Also counts from 1: nine names map to 1 through 9, matching DataLabelPosition's values
		// rather than indexes.
		dataLabelPositions = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			1,
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9
		});
		displayBlanksAs = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		errorBarDirections = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		errorBarTypes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		errorValueTypes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3,
			4
		});
		labelAlignments = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		layoutModes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		layoutTargets = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		// Counts from 1: the five names map to 1 through 5.
		legendPositions = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			1,
			2,
			3,
			4,
			5
		});
		// The largest table here, with twelve names mapped to 0 through 11.
		markerStyles = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9,
			10,
			11
		});
		ofPieTypes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		orientations = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		pageSetupOrientations = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		pictureFormats = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		radarStyles = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2
		});
		scatterStyles = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5
		});
		shapes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5
		});
		sizeRepresents = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1
		});
		splitTypes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3,
			4
		});
		tickLabelPositions = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3
		});
		tickMarks = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3
		});
		// Three names map to 1, 2 and 3. ParseTimeUnit answers null or empty input itself with
		// TimeUnit.None and does not consult this table for it.
		timeUnits = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			1,
			2,
			3
		});
		trendlineTypes = CreateLookup(new string[]
		{
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5),
			PdfNamedAction.b("", 5)
		}, new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5
		});
	}

	/// <summary>
	/// Private and empty, so this class, which has only static members, cannot be instantiated from
	/// outside.
	/// </summary>
	private ChartEnumParser()
	{
	}

	internal static AxisPosition ParseAxisPosition(string value)
	{
		// Every parser has this shape: a table, the raw input, and a label for the error message.
		// The int result is cast straight to the enum, and a C# enum cast does not validate. A
		// number in a table with no matching enum member would therefore come back as an unnamed
		// enum value.
		return (AxisPosition)ParseValue(axisPositions, value, PdfNamedAction.b("", 6));
	}

	internal static BarDirection ParseBarDirection(string value)
	{
		return (BarDirection)ParseValue(barDirections, value, PdfNamedAction.b("", 10));
	}

	internal static Grouping ParseGrouping(string value)
	{
		return (Grouping)ParseValue(groupings, value, PdfNamedAction.b("", 15));
	}

	internal static BuiltInUnit ParseBuiltInUnit(string value)
	{
		return (BuiltInUnit)ParseValue(builtInUnits, value, PdfNamedAction.b("", 14));
	}

	internal static CrossBetween ParseCrossBetween(string value)
	{
		return (CrossBetween)ParseValue(crossBetweens, value, PdfNamedAction.b("", 6));
	}

	internal static Crosses ParseCrosses(string value)
	{
		return (Crosses)ParseValue(crosses, value, PdfNamedAction.b("", 13));
	}

	internal static DataLabelPosition ParseDataLabelPosition(string value)
	{
		return (DataLabelPosition)ParseValue(dataLabelPositions, value, PdfNamedAction.b("", 7));
	}

	internal static DisplayBlanksAs ParseDisplayBlanksAs(string value)
	{
		return (DisplayBlanksAs)ParseValue(displayBlanksAs, value, PdfNamedAction.b("", 7));
	}

	internal static ErrorBarDirection ParseErrorBarDirection(string value)
	{
		return (ErrorBarDirection)ParseValue(errorBarDirections, value, PdfNamedAction.b("", 4));
	}

	internal static ErrorBarType ParseErrorBarType(string value)
	{
		return (ErrorBarType)ParseValue(errorBarTypes, value, PdfNamedAction.b("", 5));
	}

	internal static ErrorValueType ParseErrorValueType(string value)
	{
		return (ErrorValueType)ParseValue(errorValueTypes, value, PdfNamedAction.b("", 11));
	}

	internal static LabelAlignment ParseLabelAlignment(string value)
	{
		return (LabelAlignment)ParseValue(labelAlignments, value, PdfNamedAction.b("", 0));
	}

	internal static LayoutMode ParseLayoutMode(string value)
	{
		return (LayoutMode)ParseValue(layoutModes, value, PdfNamedAction.b("", 16));
	}

	internal static LayoutTarget ParseLayoutTarget(string value)
	{
		return (LayoutTarget)ParseValue(layoutTargets, value, PdfNamedAction.b("", 10));
	}

	internal static LegendPosition ParseLegendPosition(string value)
	{
		return (LegendPosition)ParseValue(legendPositions, value, PdfNamedAction.b("", 7));
	}

	internal static MarkerStyle ParseMarkerStyle(string value)
	{
		return (MarkerStyle)ParseValue(markerStyles, value, PdfNamedAction.b("", 2));
	}

	internal static OfPieType ParseOfPieType(string value)
	{
		return (OfPieType)ParseValue(ofPieTypes, value, PdfNamedAction.b("", 11));
	}

	internal static Orientation ParseOrientation(string value)
	{
		return (Orientation)ParseValue(orientations, value, PdfNamedAction.b("", 6));
	}

	internal static PageSetupOrientation ParsePageSetupOrientation(string value)
	{
		return (PageSetupOrientation)ParseValue(pageSetupOrientations, value, PdfNamedAction.b("", 2));
	}

	internal static PictureFormat ParsePictureFormat(string value)
	{
		return (PictureFormat)ParseValue(pictureFormats, value, PdfNamedAction.b("", 18));
	}

	internal static RadarStyle ParseRadarStyle(string value)
	{
		return (RadarStyle)ParseValue(radarStyles, value, PdfNamedAction.b("", 8));
	}

	internal static ScatterStyle ParseScatterStyle(string value)
	{
		return (ScatterStyle)ParseValue(scatterStyles, value, PdfNamedAction.b("", 1));
	}

	internal static Shape ParseShape(string value)
	{
		return (Shape)ParseValue(shapes, value, PdfNamedAction.b("", 4));
	}

	internal static SizeRepresents ParseSizeRepresents(string value)
	{
		return (SizeRepresents)ParseValue(sizeRepresents, value, PdfNamedAction.b("", 15));
	}

	internal static SplitType ParseSplitType(string value)
	{
		return (SplitType)ParseValue(splitTypes, value, PdfNamedAction.b("", 9));
	}

	internal static TickLabelPosition ParseTickLabelPosition(string value)
	{
		return (TickLabelPosition)ParseValue(tickLabelPositions, value, PdfNamedAction.b("", 18));
	}

	internal static TickMark ParseTickMark(string value)
	{
		return (TickMark)ParseValue(tickMarks, value, PdfNamedAction.b("", 19));
	}

	internal static TimeUnit ParseTimeUnit(string value)
	{
		// Only this parser screens null and empty input up front. The others pass such input to
		// the table lookup unchanged, so their result for it depends on EnumLookup.
		if (string.IsNullOrEmpty(value))
		{
			return TimeUnit.None;
		}
		// Non-empty input takes the shared path, so it gets the same rejection check as every
		// other parser.
		return (TimeUnit)ParseValue(timeUnits, value, PdfNamedAction.b("", 7));
	}

	internal static TrendlineType ParseTrendlineType(string value)
	{
		return (TrendlineType)ParseValue(trendlineTypes, value, PdfNamedAction.b("", 12));
	}

	/// <summary>
	/// Shared by every parse method. typeName is used only in the exception message.
	/// </summary>
	private static int ParseValue(EnumLookup lookup, string value, string typeName)
	{
		// Looks the input up in the given table. The returned number is the candidate result.
		int num = lookup.mcv(value);
		// EnumLookup.mcp acts as the gate here: a false result lets the number through, and a true
		// result leads to the exception below.
		if (!EnumLookup.mcp(num))
		{
			return num;
		}
		// typeName is formatted into a fixed template, so the thrown ArgumentException identifies
		// which enum failed to parse.
		throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), typeName));
	}

	/// <summary>
	/// Builds one table from parallel arrays. It is called only from the static constructor.
	/// </summary>
	private static EnumLookup CreateLookup(string[] names, int[] values)
	{
		// Guards the pairing. For example, four names with three numbers would make the loop read
		// values[3] and fail, while three names with four numbers would silently drop the last
		// number.
		if (names.Length != values.Length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}
		EnumLookup result = new EnumLookup();
		// Adds the pairs in array order, name i with number i. How a repeated name is handled is
		// left to EnumLookup's instance mcp.
		for (int i = 0; i < names.Length; i++)
		{
			result.mcp(names[i], values[i]);
		}
		return result;
	}
}
