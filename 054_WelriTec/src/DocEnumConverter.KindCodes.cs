using System.Collections;
using System.Collections.Generic;
using System;
using WelriTec;
internal partial class DocEnumConverter
{
	private const string UserSuffix = " (user)";
	private static readonly Hashtable LookupTable01;
	private static readonly Hashtable IndexToNameMap;
	private static readonly Hashtable LookupTable03;
	private static readonly Hashtable LookupTable04;
	private static readonly Hashtable LookupTable05;
	private static readonly Hashtable LookupTable06;
	private static readonly Hashtable LookupTable07;
	private static readonly Hashtable LookupTable08;
	private static readonly Hashtable FootnotePositionByName;
	private static readonly Hashtable FootnotePositionNames;
	private static readonly Hashtable CodeByName;
	private static readonly Hashtable CodeNames;
	private static readonly Hashtable FontPitchByName;
	private static readonly Hashtable FontPitchNames;
	private static readonly Hashtable LookupTable15;
	private static readonly Hashtable LookupTable16;
	private static readonly Hashtable LookupTable17;
	private static readonly Hashtable LookupTable18;
	private static readonly Hashtable LookupTable19;
	private static readonly Hashtable LookupTable20;
	private static readonly Hashtable LookupTable21;
	private static readonly Hashtable LookupTable22;
	private static readonly Hashtable LookupTable23;
	private static readonly Hashtable LookupTable24;
	private static readonly Hashtable StringToKind;
	private static readonly Hashtable KindToString;
	internal static string ResolveText(string value)
	{
		string text = value;
		if (text == null)
		{
			return WelriTec.BookmarkStart.b("", 4);
		}
		if (text == WelriTec.BookmarkStart.b("Ʀ", 4))
		{
			return WelriTec.BookmarkStart.b("Ʀ", 4);
		}
		if (text == WelriTec.BookmarkStart.b("", 4))
		{
			return WelriTec.BookmarkStart.b("", 4);
		}
		if (text == WelriTec.BookmarkStart.b("", 4))
		{
			return WelriTec.BookmarkStart.b("", 4);
		}
		if (text == WelriTec.BookmarkStart.b("", 4))
		{
			return WelriTec.BookmarkStart.b("", 4);
		}
		return WelriTec.BookmarkStart.b("", 4);
	}

	internal static string FindCodeIndex(string value)
	{
		string text = value.ToUpper();
		if (text != null)
		{
			if (LookupTables.ahyg == null)
			{
				LookupTables.ahyg = new System.Collections.Generic.Dictionary<string, int>(36)
				{
					{
						WelriTec.BookmarkStart.b("Ʀ", 1),
						0
					},
					{
						WelriTec.BookmarkStart.b("Ʀƨ", 1),
						1
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						2
					},
					{
						WelriTec.BookmarkStart.b("ưƨ", 1),
						3
					},
					{
						WelriTec.BookmarkStart.b("ưƦ", 1),
						4
					},
					{
						WelriTec.BookmarkStart.b("ư", 1),
						5
					},
					{
						WelriTec.BookmarkStart.b("Ư", 1),
						6
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						7
					},
					{
						WelriTec.BookmarkStart.b("ưƦ", 1),
						8
					},
					{
						WelriTec.BookmarkStart.b("Ưư", 1),
						9
					},
					{
						WelriTec.BookmarkStart.b("Ưƨ", 1),
						10
					},
					{
						WelriTec.BookmarkStart.b("Ưư", 1),
						11
					},
					{
						WelriTec.BookmarkStart.b("Ưư", 1),
						12
					},
					{
						WelriTec.BookmarkStart.b("Ưư", 1),
						13
					},
					{
						WelriTec.BookmarkStart.b("Ưư", 1),
						14
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						15
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						16
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						17
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						18
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						19
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						20
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						21
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						22
					},
					{
						WelriTec.BookmarkStart.b("ư", 1),
						23
					},
					{
						WelriTec.BookmarkStart.b("ưƨ", 1),
						24
					},
					{
						WelriTec.BookmarkStart.b("ƨư", 1),
						25
					},
					{
						WelriTec.BookmarkStart.b("ưƨ", 1),
						26
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						27
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						28
					},
					{
						WelriTec.BookmarkStart.b("Ʀư", 1),
						29
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						30
					},
					{
						WelriTec.BookmarkStart.b("Ư", 1),
						31
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						32
					},
					{
						WelriTec.BookmarkStart.b("ưư", 1),
						33
					},
					{
						WelriTec.BookmarkStart.b("λΩ", 1),
						34
					},
					{
						WelriTec.BookmarkStart.b("ιΩ", 1),
						35
					}
				};
			}
			int num;
			if (LookupTables.ahyg.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					return WelriTec.BookmarkStart.b("Ʀ", 1);
				case 1:
					return WelriTec.BookmarkStart.b("ưƦ", 1);
				case 2:
					return WelriTec.BookmarkStart.b("ưƨ", 1);
				case 3:
					return WelriTec.BookmarkStart.b("Ƨ", 1);
				case 4:
					return WelriTec.BookmarkStart.b("Ƨƨ", 1);
				case 5:
					return WelriTec.BookmarkStart.b("Ưƨ", 1);
				case 6:
					return WelriTec.BookmarkStart.b("Ưư", 1);
				case 7:
					return WelriTec.BookmarkStart.b("Ưƨ", 1);
				case 8:
					return WelriTec.BookmarkStart.b("Ƨư", 1);
				case 9:
					return WelriTec.BookmarkStart.b("ưư", 1);
				case 10:
					return WelriTec.BookmarkStart.b("ưư", 1);
				case 11:
					return WelriTec.BookmarkStart.b("Ưƨ", 1);
				case 12:
					return WelriTec.BookmarkStart.b("Ʀư", 1);
				case 13:
					return WelriTec.BookmarkStart.b("Ʀƨ", 1);
				case 14:
					return WelriTec.BookmarkStart.b("ưƨ", 1);
				case 15:
					return WelriTec.BookmarkStart.b("Ưƨ", 1);
				case 16:
					return WelriTec.BookmarkStart.b("ưưư", 1);
				case 17:
					return WelriTec.BookmarkStart.b("ưưƦ", 1);
				case 18:
					return WelriTec.BookmarkStart.b("ưưƨ", 1);
				case 19:
					return WelriTec.BookmarkStart.b("ưư", 1);
				case 20:
					return WelriTec.BookmarkStart.b("ƨư", 1);
				case 21:
					return WelriTec.BookmarkStart.b("ƨημ", 1);
				case 22:
					return WelriTec.BookmarkStart.b("ƨ", 1);
				case 23:
					return WelriTec.BookmarkStart.b("ƨƨ", 1);
				case 24:
					return WelriTec.BookmarkStart.b("ƨưƦ", 1);
				case 25:
					return WelriTec.BookmarkStart.b("ƨƨ", 1);
				case 26:
					return WelriTec.BookmarkStart.b("ưư", 1);
				case 27:
					return WelriTec.BookmarkStart.b("ưưư", 1);
				case 28:
					return WelriTec.BookmarkStart.b("ưưƨ", 1);
				case 29:
					return WelriTec.BookmarkStart.b("ưưưƦ", 1);
				case 30:
					return WelriTec.BookmarkStart.b("ưưưưư", 1);
				case 31:
					return WelriTec.BookmarkStart.b("ưưưưƦ", 1);
				case 32:
					return WelriTec.BookmarkStart.b("ư", 1);
				case 33:
					return WelriTec.BookmarkStart.b("ưƨ", 1);
				case 34:
					return WelriTec.BookmarkStart.b("ưưưƨ", 1);
				case 35:
					return WelriTec.BookmarkStart.b("ưưưưư", 1);
				}
			}
		}
		return WelriTec.BookmarkStart.b("ƨưư", 1);
	}

#if WELRITEC_UNCALLED_ENUM_NAMES // ParseKind/FormatKind: called by no file; no reachable enum ColorValue (None/Rgb/Theme/System)
	internal static ColorValue ParseKind(string value)
	{
		return (ColorValue)CollectionUtil.uhi(StringToKind, value, WelriTec.ShapeVerticalAlignment.None);
	}

	internal static string FormatKind(ColorValue value)
	{
		return (string)CollectionUtil.uhi(KindToString, value, WelriTec.BookmarkStart.b("ƨưưưƨ", 5));
	}
#endif

	internal static SegmentType ToLetterCode(char letter)
	{
		switch (letter)
		{
		case 'A':
			return SegmentType.ArcTo;
		case 'B':
			return SegmentType.Arc;
		case 'C':
			return SegmentType.CurveTo;
		case 'F':
			return SegmentType.NoFill;
		case 'L':
			return SegmentType.LineTo;
		case 'M':
			return SegmentType.MoveTo;
		case 'N':
			return SegmentType.End;
		case 'Q':
			return SegmentType.QuadraticBezier;
		case 'S':
			return SegmentType.NoLine;
		case 'T':
			return SegmentType.AngleEllipseTo;
		case 'U':
			return SegmentType.AngleEllipse;
		case 'V':
			return SegmentType.ClockwiseArc;
		case 'W':
			return SegmentType.ClockwiseArcTo;
		case 'X':
			return SegmentType.EllipticalQuadrantX;
		case 'Y':
			return SegmentType.EllipticalQuadrantY;
		case 'Z':
			return SegmentType.Close;
		}
		return SegmentType.Unknown;
	}

	internal static SegmentType ToUpperLetterCode(char letter)
	{
		char upper = char.ToUpper(letter);
		if (upper > 'H')
		{
			switch (upper)
			{
			case 'L':
				return SegmentType.LineTo;
			case 'M':
				return SegmentType.MoveTo;
			case 'N':
			case 'O':
			case 'P':
				return SegmentType.Unknown;
			case 'Q':
				return SegmentType.QuadraticBezier;
			case 'R':
				return SegmentType.Unknown;
			case 'S':
				return SegmentType.CurveTo;
			case 'T':
				return SegmentType.QuadraticBezier;
			case 'U':
				return SegmentType.Unknown;
			case 'V':
				return SegmentType.LineTo;
			}
			if (upper == 'Z')
			{
				return SegmentType.Close;
			}
			return SegmentType.Unknown;
		}
		switch (upper)
		{
		case 'A':
			return SegmentType.ArcTo;
		case 'B':
			return SegmentType.Unknown;
		case 'C':
			return SegmentType.CurveTo;
		}
		if (upper == 'H')
		{
			return SegmentType.LineTo;
		}
		return SegmentType.Unknown;
	}
}
