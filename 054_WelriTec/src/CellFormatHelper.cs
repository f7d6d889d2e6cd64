/*
 * Reads a table cell's formatting from a DocFieldReader into a CellFormat. ApplyCellProperties
 * first writes default values for six attributes. It then walks the named entries the reader
 * yields and maps each name through a static lookup table to a case index. Each case sets one
 * attribute or property on the cell. Nested groups go to ReadBorders and ReadPaddings, which
 * repeat the same loop-and-lookup pattern with their own tables over the same reader, so reading
 * carries on where the outer loop stopped. The three tables live in LookupTables, are built on
 * first use and are then reused.
 */
using System.Collections.Generic;

static class CellFormatHelper
{
	internal static void ApplyCellProperties(DocumentContext3 context, WelriTec.Formatting.CellFormat cellFormat)
	{
		string primaryMerge;
		string secondaryMerge;
		int index;
		int stringKey = 16;
		// One reader is taken from the context and passed to both helpers, so all three methods
		// read from the same position.
		DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
		// These defaults are written before the loop, so any attribute that no entry sets keeps
		// the value written here; the loop only overwrites.
		cellFormat.SetAttr(3180, (object) true);
		cellFormat.SetAttr(3190, (object) false);
		cellFormat.SetAttr(
			3040,
			(object) WelriTec.Documents.CellMerge.None
			);
		cellFormat.SetAttr(
			3030,
			(object) WelriTec.Documents.CellMerge.None
			);
		cellFormat.SetAttr(
			3060,
			(object) WelriTec.Documents.VerticalAlignment.Top
			);
		cellFormat.SetAttr(
			3050,
			(object) WelriTec.Documents.TextDirection.TopToBottom
			);
		reader.jgn();
		// The first name read is kept and passed back to jgl on every pass, so the loop runs for
		// as long as jgl returns true for that name.
		string parentName = reader.jgd();
		while (reader.jgl(parentName))
		{
			string name = reader.jgd();
			// A null name, like an unknown one below, is handed to the parameterless jgl and the
			// loop moves to the next entry.
			if (name == null)
			{
				reader.jgl();
				continue;
			}
			// The table is built on the first call only and shared by all later calls; its values
			// run from 0 to 17, matching the switch cases.
			if (LookupTables.ahoe == null)
			{
				LookupTables.ahoe = new Dictionary<string, int>(18)
				{
					{ WelriTec.BookmarkStart.b("", stringKey), 0 },
					{ WelriTec.BookmarkStart.b("", stringKey), 1 },
					{ WelriTec.BookmarkStart.b("", stringKey), 2 },
					{ WelriTec.BookmarkStart.b("", stringKey), 3 },
					{ WelriTec.BookmarkStart.b("", stringKey), 4 },
					{ WelriTec.BookmarkStart.b("", stringKey), 5 },
					{ WelriTec.BookmarkStart.b("", stringKey), 6 },
					{ WelriTec.BookmarkStart.b("", stringKey), 7 },
					{ WelriTec.BookmarkStart.b("", stringKey), 8 },
					{ WelriTec.BookmarkStart.b("", stringKey), 9 },
					{ WelriTec.BookmarkStart.b("", stringKey), 10 },
					{ WelriTec.BookmarkStart.b("", stringKey), 11 },
					{ WelriTec.BookmarkStart.b("", stringKey), 12 },
					{ WelriTec.BookmarkStart.b("", stringKey), 13 },
					{ WelriTec.BookmarkStart.b("", stringKey), 14 },
					{ WelriTec.BookmarkStart.b("", stringKey), 15 },
					{ WelriTec.BookmarkStart.b("", stringKey), 16 },
					{ WelriTec.BookmarkStart.b("", stringKey), 17 }
				};
			}
			if (!LookupTables.ahoe.TryGetValue(name, out index))
			{
				reader.jgl();
				continue;
			}
			switch (index)
			{
				case 0:
					reader.CloseReader();
					break;
				case 1:
					reader.__n5feceb66ffc86f38d952786c(cellFormat);
					break;
				case 2:
					// The int is cast to short, so in C#'s default unchecked context a value such
					// as 40000 wraps to -25536.
					cellFormat.GridSpan = (short)reader.ReadInt();
					break;
				case 3:
				case 4:
					// Two different names lead here and share the same handling. A null value is
					// replaced by a fixed string before parsing, so ParseCellMerge never receives
					// null from this path.
					primaryMerge = reader.ReadValueText();
					if (primaryMerge == null)
					{
						primaryMerge = WelriTec.BookmarkStart.b("", stringKey);
					}
					cellFormat.SetAttr(
						3040,
						(object) EnumStringConverter.ParseCellMerge(primaryMerge)
						);
					break;
				case 5:
				case 6:
					// Same as the case above but for attribute 3030, again with a fixed fallback
					// string when the value text is null.
					secondaryMerge = reader.ReadValueText();
					if (secondaryMerge == null)
					{
						secondaryMerge = WelriTec.BookmarkStart.b("", stringKey);
					}
					cellFormat.SetAttr(
						3030,
						(object) EnumStringConverter.ParseCellMerge(secondaryMerge)
						);
					break;
				case 7:
					ReadBorders(reader, cellFormat);
					break;
				case 8:
					cellFormat.SetAttr(
						3170,
						reader.ReadShadingSettings()
						);
					break;
				case 9:
					// The stored value is the negation of the flag: a true from ReadFlag stores
					// false, replacing the default of true set before the loop.
					cellFormat.SetAttr(
						3180,
						(object) !reader.ReadFlag()
						);
					break;
				case 10:
					cellFormat.SetAttr(
						3220,
						(object) reader.ReadFlag()
						);
					break;
				case 11:
					// The flag is cleared before ReadPaddings runs, whether or not any padding
					// entry follows.
					cellFormat.SamePaddingsAsTable = false;
					ReadPaddings(reader, cellFormat);
					break;
				case 12:
				case 13:
					// This overwrites the TopToBottom default written to the same attribute before
					// the loop.
					cellFormat.SetAttr(
						3050,
						(object) ColorFormatter.jpl(reader.ReadValueText())
						);
					break;
				case 14:
					cellFormat.SetAttr(
						3190,
						(object) reader.ReadFlag()
						);
					break;
				case 15:
					cellFormat.SetAttr(
						3060,
						(object) EnumStringConverter.ParseVerticalAlignment(reader.ReadValueText())
						);
					break;
				case 16:
					break;
				case 17:
					// This case reads nothing from the reader itself and passes the whole context
					// to ApplyCellRevision.
					BookmarkConverter.ApplyCellRevision(cellFormat, context);
					break;
				default:
					reader.jgl();
					break;
			}
		}
	}
	private static void ReadBorders(DocFieldReader reader, WelriTec.Formatting.CellFormat cellFormat)
	{
		int index;
		int stringKey = 4;
		// The loop runs while jgl returns true for a fixed name; each pass uses the same null and
		// unknown-name skipping as the outer method.
		while (reader.jgl(WelriTec.BookmarkStart.b("", stringKey)))
		{
			string name = reader.jgd();
			if (name == null)
			{
				reader.jgl();
				continue;
			}
			if (LookupTables.ahof == null)
			{
				LookupTables.ahof = new Dictionary<string, int>(10)
				{
					{ WelriTec.BookmarkStart.b("", stringKey), 0 },
					{ WelriTec.BookmarkStart.b("", stringKey), 1 },
					{ WelriTec.BookmarkStart.b("", stringKey), 2 },
					{ WelriTec.BookmarkStart.b("", stringKey), 3 },
					{ WelriTec.BookmarkStart.b("", stringKey), 4 },
					{ WelriTec.BookmarkStart.b("", stringKey), 5 },
					{ WelriTec.BookmarkStart.b("", stringKey), 6 },
					{ WelriTec.BookmarkStart.b("", stringKey), 7 },
					{ WelriTec.BookmarkStart.b("", stringKey), 8 },
					{ WelriTec.BookmarkStart.b("", stringKey), 9 }
				};
			}
			if (!LookupTables.ahof.TryGetValue(name, out index))
			{
				reader.jgl();
				continue;
			}
			// Ten names map onto eight border objects: indices 1 and 2 both select Left, and 4 and
			// 5 both select Right.
			switch (index)
			{
				case 0:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.Top
						);
					break;
				case 1:
				case 2:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.Left
						);
					break;
				case 3:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.Bottom
						);
					break;
				case 4:
				case 5:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.Right
						);
					break;
				case 6:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.DiagonalDown
						);
					break;
				case 7:
					reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.DiagonalUp);
					break;
				case 8:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.Horizontal
						);
					break;
				case 9:
					reader.__n5feceb66ffc86f38d952786c(
						cellFormat.Borders.Vertical
						);
					break;
				default:
					reader.jgl();
					break;
			}
		}
	}
	private static void ReadPaddings(DocFieldReader reader, WelriTec.Formatting.CellFormat cellFormat)
	{
		int index;
		int stringKey = 4;
		// Same loop and skipping as ReadBorders, driven by its own six-entry table.
		while (reader.jgl(WelriTec.BookmarkStart.b("", stringKey)))
		{
			string name = reader.jgd();
			if (name == null)
			{
				reader.jgl();
				continue;
			}
			if (LookupTables.ahog == null)
			{
				LookupTables.ahog = new Dictionary<string, int>(6)
				{
					{ WelriTec.BookmarkStart.b("", stringKey), 0 },
					{ WelriTec.BookmarkStart.b("", stringKey), 1 },
					{ WelriTec.BookmarkStart.b("", stringKey), 2 },
					{ WelriTec.BookmarkStart.b("", stringKey), 3 },
					{ WelriTec.BookmarkStart.b("", stringKey), 4 },
					{ WelriTec.BookmarkStart.b("", stringKey), 5 }
				};
			}
			if (!LookupTables.ahog.TryGetValue(name, out index))
			{
				reader.jgl();
				continue;
			}
			// Six names map onto four sides: 1 and 2 both set Left, and 4 and 5 both set Right;
			// each side takes the value from ReadLengthValue.
			switch (index)
			{
				case 0:
					cellFormat.Paddings.Top = reader.ReadLengthValue();
					break;
				case 1:
				case 2:
					cellFormat.Paddings.Left = reader.ReadLengthValue();
					break;
				case 3:
					cellFormat.Paddings.Bottom = reader.ReadLengthValue();
					break;
				case 4:
				case 5:
					cellFormat.Paddings.Right = reader.ReadLengthValue();
					break;
				default:
					reader.jgl();
					break;
			}
		}
	}
}
