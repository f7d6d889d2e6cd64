/*
 * Turns attribute text, read from a token reader or from a delimited string, into typed values and
 * stores each on a ShapeObject2 through its eph method under a numeric key. WriteFlags and
 * WriteShapeFields walk name/value pairs from the reader. WriteShapeValues handles one compound
 * value split into named segments. WriteWrapEntries gathers AdjustHandle objects built by
 * ReadWrapEntry, whose coordinate and position strings are parsed by the small helpers at the end.
 * The name-to-case dictionaries are built on first use, cached in LookupTables and reused by every
 * later call.
 */
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;

internal partial class ClipboardCodec
{
	/// <summary>
	/// Splits the value on ';' into groups and each group on ',' into four numbers, producing one
	/// StoreGroup per group in input order.
	/// </summary>
	private static void WriteSettingsEntries(ShapeObject2 shape, string value)
	{
		string[] array = value.Split(';');
		StoreGroup[] array2 = new StoreGroup[array.Length];
		for (int i = 0; i < array2.Length; i++)
		{
			string[] array3 = array[i].Split(',');
			// A group with any other part count gets a default StoreGroup instead of being
			// dropped, so "1,2,3,4;5" still yields two entries and the second is the default one.
			if (array3.Length == 4)
			{
				array2[i] = new StoreGroup
				{
					HeadBucket = PathDataParser.ParseValue(array3[0]),
					BodyBucket = PathDataParser.ParseValue(array3[1]),
					TailBucket = PathDataParser.ParseValue(array3[2]),
					FooterBucket = PathDataParser.ParseValue(array3[3])
				};
			}
			else
			{
				array2[i] = new StoreGroup();
			}
		}
		// The whole array is stored once under key 343, after every group has been handled.
		shape.eph(343, array2);
	}

	/// <summary>
	/// Reads pairs until the reader's loop test fails and sends each recognised name to the writer
	/// for its case; unrecognised names are skipped along with their values.
	/// </summary>
	private static void WriteFlags(ShapeObject2 shape, TokenReader reader)
	{
		string text = null;
		int value = 0;
		// The dictionary is created only when the cached table is still null, so the seven keys
		// are built once per process.
		if (LookupTables.wco == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			int num = 16;
			dictionary.Add(ClipboardData.b("", num), 0);
			dictionary.Add(ClipboardData.b("", num), 1);
			dictionary.Add(ClipboardData.b("", num), 2);
			dictionary.Add(ClipboardData.b("", num), 3);
			dictionary.Add(ClipboardData.b("", num), 4);
			dictionary.Add(ClipboardData.b("", num), 5);
			dictionary.Add(ClipboardData.b("", num), 6);
			LookupTables.wco = dictionary;
		}
		// Keys 241 and 245 are preset to true before the loop, so they stay true unless a pair for
		// case 0 or case 2 writes them again.
		shape.eph(241, true);
		shape.eph(245, true);
		while (reader.__naea92132c4cbeb263e6ac2bf())
		{
			// On each pass the value text is read before the name, and the switch then uses both.
			text = reader.__n5f9c4ab08cac7457e9111a30();
			string name = reader.__n670671cd97404156226e5079();
			if (name != null && LookupTables.wco.TryGetValue(name, out value))
			{
				switch (value)
				{
				case 0:
					WriteBooleanFlag(shape, 241, text);
					break;
				// Case 1 carries a compound value, which is split and decoded by WriteShapeValues
				// rather than stored directly.
				case 1:
					WriteShapeValues(shape, text);
					break;
				case 2:
					WriteBooleanFlag(shape, 245, text);
					break;
				case 3:
					WriteBooleanFlag(shape, 246, text);
					break;
				case 4:
					WriteBooleanFlag(shape, 247, text);
					break;
				case 5:
					WriteBooleanFlag(shape, 249, text);
					break;
				// Case 6 stores the raw text under key 192 with no conversion.
				case 6:
					shape.eph(192, text);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Splits the value into name/second-part pairs and dispatches each name through a 14-entry
	/// table to a typed writer; segments with a null name or an unknown name are ignored.
	/// </summary>
	private static void WriteShapeValues(ShapeObject2 shape, string value)
	{
		NamePair[] array = SplitSegments(value);
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i].FirstPart;
			if (text == null)
			{
				continue;
			}
			NamePair pair = array[i];
			string text2 = pair.SecondPart;
			int index = 0;
			int num = 18;
			// The table is checked inside the loop, but the null guard means only the first
			// segment of the first call builds it.
			if (LookupTables.wcp == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
				dictionary.Add(ClipboardData.b("", num), 0);
				dictionary.Add(ClipboardData.b("", num), 1);
				dictionary.Add(ClipboardData.b("", num), 2);
				dictionary.Add(ClipboardData.b("", num), 3);
				dictionary.Add(ClipboardData.b("", num), 4);
				dictionary.Add(ClipboardData.b("", num), 5);
				dictionary.Add(ClipboardData.b("", num), 6);
				dictionary.Add(ClipboardData.b("", num), 7);
				dictionary.Add(ClipboardData.b("", num), 8);
				dictionary.Add(ClipboardData.b("", num), 9);
				dictionary.Add(ClipboardData.b("", num), 10);
				dictionary.Add(ClipboardData.b("", num), 11);
				dictionary.Add(ClipboardData.b("", num), 12);
				dictionary.Add(ClipboardData.b("", num), 13);
				LookupTables.wcp = dictionary;
			}
			if (LookupTables.wcp.TryGetValue(text, out index))
			{
				switch (index)
				{
				case 0:
				{
					// Trim removes any run of double or single quotes from both ends, so 'abc' and
					// "abc" both store abc under key 197.
					string text3 = text2;
					char[] array2 = new char[2]
					{
						'"',
						'\''
					};
					shape.eph(197, text3.Trim(array2));
					break;
				}
				case 1:
					// 36.0 is passed as ParseOrDefault's second argument, and the result goes
					// through SizeCalculator.frg before it is stored under key 195.
					shape.eph(195, SizeCalculator.frg(ParseOrDefault(text2, 36.0)));
					break;
				case 2:
					WriteBooleanChoice(shape, 251, ClipboardData.b("", num), ClipboardData.b("", num), text2);
					break;
				case 3:
					WriteBooleanChoice(shape, 250, ClipboardData.b("", num), ClipboardData.b("", num), text2);
					break;
				case 4:
					WriteBooleanChoice(shape, 254, ClipboardData.b("", num), ClipboardData.b("", num), text2);
					break;
				case 5:
					// Only two exact texts write anything, setting key 252 or key 255 to true. A
					// null or any other text leaves both keys untouched rather than setting them
					// to false.
					if (text2 != null)
					{
						if (text2 == ClipboardData.b("", num))
						{
							shape.eph(252, true);
						}
						else if (text2 == ClipboardData.b("", num))
						{
							shape.eph(255, true);
						}
					}
					break;
				case 6:
					WriteBooleanChoice(shape, 253, ClipboardData.b("", num), ClipboardData.b("", num), text2);
					break;
				case 7:
					shape.eph(194, EnumConverter.gwt(text2));
					break;
				case 8:
					WriteBooleanChoice(shape, 244, ClipboardData.b("", num), ClipboardData.b("", num), text2);
					break;
				case 9:
					WriteFloat(shape, 196, text2);
					break;
				case 10:
					WriteBooleanFlag(shape, 243, text2);
					break;
				case 11:
					WriteBooleanFlag(shape, 240, text2);
					break;
				case 12:
					WriteBooleanFlag(shape, 248, text2);
					break;
				case 13:
					WriteBooleanFlag(shape, 242, text2);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Collects every matching entry from the reader into a list and stores the result under key
	/// 341 as a typed AdjustHandle array. If nothing matches, an empty array is still stored.
	/// </summary>
	private static void WriteWrapEntries(ShapeObject2 shape, TokenReader reader)
	{
		int num = 2;
		ArrayList arrayList = new ArrayList();
		string text;
		while (reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", num)))
		{
			text = reader.__n670671cd97404156226e5079();
			if (text != null && text == ClipboardData.b("", num))
			{
				// Each matching entry is parsed into a new handle, so the array follows the order
				// in the input.
				arrayList.Add(ReadWrapEntry(reader));
			}
			else
			{
				reader.__n19581e27de7ced00ff1ce50b();
			}
		}
		AdjustHandle[] value = (AdjustHandle[])arrayList.ToArray(typeof(AdjustHandle));
		shape.eph(341, value);
	}

	/// <summary>
	/// Builds one AdjustHandle from the reader's name/value pairs. pkw and pky start at
	/// int.MinValue and pkx and pkz at int.MaxValue, so any bound that no pair sets keeps that
	/// extreme value.
	/// </summary>
	private static AdjustHandle ReadWrapEntry(TokenReader reader)
	{
		int num = 17;
		AdjustHandle handle = new AdjustHandle();
		handle.pkw = new Coordinate(int.MinValue);
		handle.pkx = new Coordinate(int.MaxValue);
		handle.pky = new Coordinate(int.MinValue);
		handle.pkz = new Coordinate(int.MaxValue);
		string text = null;
		int value = 0;
		if (LookupTables.wcq == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(ClipboardData.b("", num), 0);
			dictionary.Add(ClipboardData.b("", num), 1);
			dictionary.Add(ClipboardData.b("", num), 2);
			dictionary.Add(ClipboardData.b("", num), 3);
			dictionary.Add(ClipboardData.b("", num), 4);
			dictionary.Add(ClipboardData.b("", num), 5);
			dictionary.Add(ClipboardData.b("", num), 6);
			LookupTables.wcq = dictionary;
		}
		while (reader.__naea92132c4cbeb263e6ac2bf())
		{
			text = reader.__n5f9c4ab08cac7457e9111a30();
			string text2 = reader.__n670671cd97404156226e5079();
			if (text2 == null || !LookupTables.wcq.TryGetValue(text2, out value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
			{
				HandlePair pair = ParseHandlePair(text);
				handle.pks = pair.hbn();
				handle.pkt = pair.hbo();
				break;
			}
			case 1:
				// Case 1 only raises the flag and never reads the value text.
				handle.pkp = true;
				break;
			case 2:
			{
				handle.pko = true;
				PathPoint point = ParseCoordinatePair(text);
				handle.pku = point.fpm();
				handle.pkv = point.fpn();
				break;
			}
			case 3:
			{
				// Cases 2 and 3 both write pku/pkv and differ only in the flag they set. When both
				// appear, the later pair's coordinates win.
				handle.pkn = true;
				PathPoint point2 = ParseCoordinatePair(text);
				handle.pku = point2.fpm();
				handle.pkv = point2.fpn();
				break;
			}
			case 4:
			{
				handle.pkl = true;
				PathPoint point3 = ParseCoordinatePair(text);
				handle.pkw = point3.fpm();
				handle.pkx = point3.fpn();
				break;
			}
			case 5:
			{
				// Cases 5 and 6 both set pkm. Case 5 fills the same pkw/pkx pair as case 4, while
				// case 6 fills pky/pkz.
				handle.pkm = true;
				PathPoint point4 = ParseCoordinatePair(text);
				handle.pkw = point4.fpm();
				handle.pkx = point4.fpn();
				break;
			}
			case 6:
			{
				handle.pkm = true;
				PathPoint point5 = ParseCoordinatePair(text);
				handle.pky = point5.fpm();
				handle.pkz = point5.fpn();
				break;
			}
			}
		}
		return handle;
	}

	private static HandlePair ParseHandlePair(string value)
	{
		// Only the first two comma-separated parts are used; any further parts are ignored.
		string[] array = value.Split(',');
		return new HandlePair(ParseHandlePosition(array[0]), ParseHandlePosition(array[1]));
	}

	private static PathPoint ParseCoordinatePair(string value)
	{
		string[] array = value.Split(',');
		return new PathPoint(ParseCoordinate(array[0]), ParseCoordinate(array[1]));
	}

	/// <summary>
	/// Three fixed texts map to codes 0, 1 and 2, marked true. Prefixed forms are offset past them:
	/// after trimming '@', a parsed 4 becomes 7, and after trimming '#', a parsed 4 becomes 260.
	/// Plain numbers are kept as they are and marked false.
	/// </summary>
	private static Coordinate ParseCoordinate(string value)
	{
		int num = 18;
		if (value != null)
		{
			if (value == ClipboardData.b("", num))
			{
				return new Coordinate(0, true);
			}
			if (value == ClipboardData.b("", num))
			{
				return new Coordinate(1, true);
			}
			if (value == ClipboardData.b("", num))
			{
				return new Coordinate(2, true);
			}
		}
		if (value.StartsWith(ClipboardData.b("", num)))
		{
			return new Coordinate(NumberParser.__ne7f6c011776e8db7cd330b54(value.TrimStart('@')) + 3, true);
		}
		if (value.StartsWith(ClipboardData.b("", num)))
		{
			return new Coordinate(NumberParser.__ne7f6c011776e8db7cd330b54(value.TrimStart('#')) + 256, true);
		}
		return new Coordinate(NumberParser.__ne7f6c011776e8db7cd330b54(value), false);
	}

	/// <summary>
	/// Follows the same matching order as ParseCoordinate, but returns a position type and keeps
	/// the parsed number unchanged, with no offset for the '@' or '#' forms.
	/// </summary>
	private static HandlePosition ParseHandlePosition(string value)
	{
		int num = 2;
		if (value != null)
		{
			if (value == ClipboardData.b("", num))
			{
				return new HandlePosition(WelriTec.Fields.Shape.HandlePositionType.LeftTop, 0);
			}
			if (value == ClipboardData.b("", num))
			{
				return new HandlePosition(WelriTec.Fields.Shape.HandlePositionType.RightBottom, 0);
			}
			if (value == ClipboardData.b("", num))
			{
				return new HandlePosition(WelriTec.Fields.Shape.HandlePositionType.Center, 0);
			}
		}
		if (value.StartsWith(ClipboardData.b("", num)))
		{
			return new HandlePosition(WelriTec.Fields.Shape.HandlePositionType.Formula, NumberParser.__ne7f6c011776e8db7cd330b54(value.TrimStart('@')));
		}
		if (value.StartsWith(ClipboardData.b("", num)))
		{
			return new HandlePosition(WelriTec.Fields.Shape.HandlePositionType.Adjustment, NumberParser.__ne7f6c011776e8db7cd330b54(value.TrimStart('#')));
		}
		return new HandlePosition(WelriTec.Fields.Shape.HandlePositionType.Constant, NumberParser.__ne7f6c011776e8db7cd330b54(value));
	}

	/// <summary>
	/// Matches each name by direct string comparison in a fixed order instead of a cached table.
	/// The first listed name is recognised but its value is discarded, the next four write boolean
	/// flags under keys 120, 124, 125 and 828, and any other name is skipped.
	/// </summary>
	private static void WriteShapeFields(ShapeObject2 shape, TokenReader reader)
	{
		int num = 18;
		string text = null;
		while (reader.__naea92132c4cbeb263e6ac2bf())
		{
			text = reader.__n5f9c4ab08cac7457e9111a30();
			string name = reader.__n670671cd97404156226e5079();
			if (name == null)
			{
				continue;
			}
			if (name == ClipboardData.b("", num))
			{
				continue;
			}
			if (name == ClipboardData.b("", num))
			{
				WriteBooleanFlag(shape, 120, text);
				continue;
			}
			if (name == ClipboardData.b("", num))
			{
				WriteBooleanFlag(shape, 124, text);
				continue;
			}
			if (name == ClipboardData.b("", num))
			{
				WriteBooleanFlag(shape, 125, text);
				continue;
			}
			if (name == ClipboardData.b("", num))
			{
				WriteBooleanFlag(shape, 828, text);
			}
		}
	}
}
