/// <summary>
/// Turns attribute strings into chart enum values using one string-to-integer table per enum type.
/// The static constructor builds every table once from paired name and number arrays through
/// CreateLookup. Each ParseX method passes its table, the input text and a type label to the shared
/// Parse helper, then casts the returned integer to its own enum. Parse either returns the
/// looked-up number or throws ArgumentException when the static EnumLookup.mbk check on that number
/// returns true. Only ParseTimeUnit handles null or empty input itself, returning TimeUnit.None.
/// The tables are never reassigned after type initialization and are shared by all callers.
/// </summary>
internal class EnumParsers
{
	/// <summary>
	/// There is one table per ParseX method, and each is assigned exactly once, in the static
	/// constructor. Adding an enum means adding three things: a field here, a CreateLookup call
	/// below and a ParseX wrapper.
	/// </summary>
	private static readonly EnumLookup axisPositions;
	private static readonly EnumLookup barDirections;
	private static readonly EnumLookup groupings;
	private static readonly EnumLookup builtInUnits;
	private static readonly EnumLookup crossBetweens;
	private static readonly EnumLookup crossesValues;
	private static readonly EnumLookup dataLabelPositions;
	private static readonly EnumLookup displayBlanksAsValues;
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
	private static readonly EnumLookup sizeRepresentsValues;
	private static readonly EnumLookup splitTypes;
	private static readonly EnumLookup tickLabelPositions;
	private static readonly EnumLookup tickMarks;
	private static readonly EnumLookup timeUnits;
	private static readonly EnumLookup trendlineTypes;
	/// <summary>
	/// This runs once, before the first use of any member. If a CreateLookup call throws because
	/// its arrays differ in length, the runtime wraps the error in TypeInitializationException and
	/// every later call into this class fails. The two arrays in each call must therefore stay the
	/// same length.
	/// </summary>
	static EnumParsers()
	{
		axisPositions = CreateLookup(new string[4]
		{
			"autoTitleDeleted",
			"plotVisOnly",
			"showDLblsOverMax",
			"showLegendKey"
		}, new int[4]
		{
			0,
			1,
			2,
			3
		});
		// Names and numbers pair by position, so "col" maps to 0 and "bar" to 1. Reordering one
		// array without the other silently changes what every parsed value means.
		barDirections = CreateLookup(new string[2]
		{
			"col",
			"bar"
		}, new int[2]
		{
			0,
			1
		});
		groupings = CreateLookup(new string[4]
		{
			"val",
			"cat",
			"ser",
			"none"
		}, new int[4]
		{
			0,
			1,
			2,
			3
		});
		// These numbers start at 1, not 0: "cust" maps to 1 and "billions" to 9, so no name in
		// this table yields 0.
		builtInUnits = CreateLookup(new string[9]
		{
			"cust",
			"hundreds",
			"thousands",
			"tenThousands",
			"hundredThousands",
			"millions",
			"tenMillions",
			"hundredMillions",
			"billions"
		}, new int[9]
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
		// "autoZero" appears both here and in the next table, mapping to 0 in each. That causes no
		// clash, because each table is a separate EnumLookup.
		crossBetweens = CreateLookup(new string[2]
		{
			"autoZero",
			"midCat"
		}, new int[2]
		{
			0,
			1
		});
		crossesValues = CreateLookup(new string[3]
		{
			"autoZero",
			"max",
			"min"
		}, new int[3]
		{
			0,
			1,
			2
		});
		// This table is also 1-based in listing order: "b" gives 1, "ctr" gives 3 and "t" gives 9.
		dataLabelPositions = CreateLookup(new string[9]
		{
			"b",
			"bestFit",
			"ctr",
			"inBase",
			"inEnd",
			"l",
			"outEnd",
			"r",
			"t"
		}, new int[9]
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
		displayBlanksAsValues = CreateLookup(new string[3]
		{
			"gap",
			"span",
			"zero"
		}, new int[3]
		{
			0,
			1,
			2
		});
		errorBarDirections = CreateLookup(new string[2]
		{
			"plus",
			"minus"
		}, new int[2]
		{
			0,
			1
		});
		errorBarTypes = CreateLookup(new string[3]
		{
			"both",
			"minus",
			"plus"
		}, new int[3]
		{
			0,
			1,
			2
		});
		errorValueTypes = CreateLookup(new string[5]
		{
			"cust",
			"fixedVal",
			"percentage",
			"stdDev",
			"stdErr"
		}, new int[5]
		{
			0,
			1,
			2,
			3,
			4
		});
		labelAlignments = CreateLookup(new string[3]
		{
			"ctr",
			"l",
			"r"
		}, new int[3]
		{
			0,
			1,
			2
		});
		layoutModes = CreateLookup(new string[2]
		{
			"edge",
			"factor"
		}, new int[2]
		{
			0,
			1
		});
		layoutTargets = CreateLookup(new string[2]
		{
			"edge",
			"inner"
		}, new int[2]
		{
			0,
			1
		});
		// This table is 1-based as well: "b" is 1, "r" is 3 and "tr" is 5.
		legendPositions = CreateLookup(new string[5]
		{
			"b",
			"l",
			"r",
			"t",
			"tr"
		}, new int[5]
		{
			1,
			2,
			3,
			4,
			5
		});
		// There are twelve pairs numbered 0 through 11. "auto" is listed last and so maps to 11,
		// while "none" maps to 4.
		markerStyles = CreateLookup(new string[12]
		{
			"circle",
			"dash",
			"diamond",
			"dot",
			"none",
			"picture",
			"plus",
			"square",
			"star",
			"triangle",
			"x",
			"auto"
		}, new int[12]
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
		ofPieTypes = CreateLookup(new string[2]
		{
			"bar",
			"pie"
		}, new int[2]
		{
			0,
			1
		});
		// "maxMin" gives 0 and "minMax" gives 1; the numbers follow array order, not any ordering
		// of the text.
		orientations = CreateLookup(new string[2]
		{
			"maxMin",
			"minMax"
		}, new int[2]
		{
			0,
			1
		});
		pageSetupOrientations = CreateLookup(new string[3]
		{
			"autoTitleDeleted",
			"dispBlanksAs",
			"showVisDlblsOverMax"
		}, new int[3]
		{
			0,
			1,
			2
		});
		pictureFormats = CreateLookup(new string[3]
		{
			"noFill",
			"solidFill",
			"stackFill"
		}, new int[3]
		{
			0,
			1,
			2
		});
		radarStyles = CreateLookup(new string[3]
		{
			"setPixelSize",
			"twipsPortraitPageSetup",
			"twipsSlidesPageSetup"
		}, new int[3]
		{
			0,
			1,
			2
		});
		scatterStyles = CreateLookup(new string[6]
		{
			"digits",
			"directory",
			"imagePng",
			"imageJpeg",
			"imageGif",
			"imageTiff"
		}, new int[6]
		{
			0,
			1,
			2,
			3,
			4,
			5
		});
		shapes = CreateLookup(new string[6]
		{
			"marker",
			"filled",
			"standard",
			"rotate",
			"custom",
			"inverted"
		}, new int[6]
		{
			0,
			1,
			2,
			3,
			4,
			5
		});
		sizeRepresentsValues = CreateLookup(new string[2]
		{
			"all",
			"area"
		}, new int[2]
		{
			0,
			1
		});
		splitTypes = CreateLookup(new string[5]
		{
			"auto",
			"byPos",
			"byVal",
			"cust",
			"percent"
		}, new int[5]
		{
			0,
			1,
			2,
			3,
			4
		});
		tickLabelPositions = CreateLookup(new string[4]
		{
			"spPow",
			"spPowerPnt",
			"spLinear",
			"spVerticalLinear"
		}, new int[4]
		{
			0,
			1,
			2,
			3
		});
		tickMarks = CreateLookup(new string[4]
		{
			"cross",
			"in",
			"none",
			"out"
		}, new int[4]
		{
			0,
			1,
			2,
			3
		});
		// This table is 1-based: "days" is 1, "months" 2 and "years" 3. Empty input never reaches
		// this table, because ParseTimeUnit returns before the lookup.
		timeUnits = CreateLookup(new string[3]
		{
			"days",
			"months",
			"years"
		}, new int[3]
		{
			1,
			2,
			3
		});
		trendlineTypes = CreateLookup(new string[6]
		{
			"exp",
			"linear",
			"log",
			"movingAvg",
			"poly",
			"power"
		}, new int[6]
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
	/// The constructor is private so the class cannot be instantiated; all access goes through the
	/// static members.
	/// </summary>
	private EnumParsers()
	{
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition ParseAxisPosition(string value)
	{
		// The int from Parse is cast straight to the enum. C# enum casts do not check that the
		// number is a declared member, so each table's numbers have to match the values the target
		// enum declares.
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition)Parse(axisPositions, value, "PlotVisibleOnly");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection ParseBarDirection(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection)Parse(barDirections, value, "BarDirection");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping ParseGrouping(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)Parse(groupings, value, "Grouping");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit ParseBuiltInUnit(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit)Parse(builtInUnits, value, "BuiltInUnit");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween ParseCrossBetween(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween)Parse(crossBetweens, value, "CrossBetween");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses ParseCrosses(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses)Parse(crossesValues, value, "Crosses");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition ParseDataLabelPosition(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition)Parse(dataLabelPositions, value, "DataLabelPosition");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs ParseDisplayBlanksAs(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs)Parse(displayBlanksAsValues, value, "DisplayBlanksAs");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection ParseErrorBarDirection(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection)Parse(errorBarDirections, value, "ErrorBarDirection");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType ParseErrorBarType(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType)Parse(errorBarTypes, value, "ErrorBarType");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType ParseErrorValueType(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType)Parse(errorValueTypes, value, "ErrorValueType");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment ParseLabelAlignment(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment)Parse(labelAlignments, value, "LabelAlignment");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode ParseLayoutMode(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode)Parse(layoutModes, value, "LayoutMode");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget ParseLayoutTarget(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget)Parse(layoutTargets, value, "LayoutTarget");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition ParseLegendPosition(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition)Parse(legendPositions, value, "LegendPosition");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle ParseMarkerStyle(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle)Parse(markerStyles, value, "MarkerStyle");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType ParseOfPieType(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType)Parse(ofPieTypes, value, "OfPieType");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation ParseOrientation(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation)Parse(orientations, value, "Orientation");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation ParsePageSetupOrientation(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation)Parse(pageSetupOrientations, value, "PageSetupOrientation");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat ParsePictureFormat(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat)Parse(pictureFormats, value, "PictureFormat");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle ParseRadarStyle(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle)Parse(radarStyles, value, "RadarStyle");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle ParseScatterStyle(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle)Parse(scatterStyles, value, "ScatterStyle");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape ParseShape(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape)Parse(shapes, value, "Shape");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents ParseSizeRepresents(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents)Parse(sizeRepresentsValues, value, "SizeRepresents");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType ParseSplitType(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType)Parse(splitTypes, value, "SplitType");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition ParseTickLabelPosition(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition)Parse(tickLabelPositions, value, "TickLabelPosition");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark ParseTickMark(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark)Parse(tickMarks, value, "TickMark");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit ParseTimeUnit(string value)
	{
		// Null and empty both return TimeUnit.None without consulting the table or throwing. Every
		// other ParseX method passes such input on to Parse unchanged.
		if (string.IsNullOrEmpty(value))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.None;
		}
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit)Parse(timeUnits, value, "TimeUnit");
	}
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType ParseTrendlineType(string value)
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType)Parse(trendlineTypes, value, "TrendlineType");
	}
	/// <summary>
	/// This helper is shared by every ParseX method. typeName is used only to build the exception
	/// message; it plays no part in the lookup.
	/// </summary>
	private static int Parse(EnumLookup lookup, string value, string typeName)
	{
		// The text is looked up in the table passed in by the caller. The resulting number is
		// returned as is unless the check below rejects it.
		int num = lookup.mbq(value);
		// The static mbk overload decides rejection: when it returns true, the method throws
		// instead of returning num.
		if (!EnumLookup.mbk(num))
		{
			return num;
		}
		// On rejection nothing is returned, and the exception propagates through the ParseX
		// wrapper, which does not catch it.
		throw new System.ArgumentException(string.Format("The value '{0}' is not a valid enumeration value", typeName));
	}
	/// <summary>
	/// Builds one table from parallel arrays, pairing names[i] with values[i]; for example, index 0
	/// of ["gap","span"] and [0,1] pairs "gap" with 0.
	/// </summary>
	private static EnumLookup CreateLookup(string[] names, int[] values)
	{
		// The lengths are checked before any pair is added. Without this check, a shorter values
		// array would fail midway through the loop with IndexOutOfRangeException, and a shorter
		// names array would silently drop the extra numbers.
		if (names.Length != values.Length)
		{
			throw new System.ArgumentException("Names and values must have the same number of entries");
		}
		EnumLookup result = new EnumLookup();
		for (int i = 0; i < names.Length; i++)
		{
			// Each pair is added through the instance mbk overload, which is a different member
			// from the static mbk check that Parse calls.
			result.mbk(names[i], values[i]);
		}
		return result;
	}
}
