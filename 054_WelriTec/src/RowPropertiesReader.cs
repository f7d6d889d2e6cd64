/*
 * Fills a RowFormat from the child elements of the reader's current element, looping until
 * reader.ᜃ reports the parent named at entry has ended. Each child name is looked up in a
 * twelve-entry table that maps names to case numbers; null or unknown names go to reader.ᜂ() and
 * the loop continues. The table lives in the static mr.kfe and is built on the first named child,
 * then reused by every later call.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class RowPropertiesReader
{

	private RowPropertiesReader()
	{
	}

	internal static void Read(RowFormat rowFormat, sprᜍ context)
	{
		spr᪓ reader = context.ᜂ();
		// The parent name is captured once so nested reads inside the cases do not change where
		// the loop stops.
		string parentName = reader.ᜭ();
		while (reader.ᜃ(parentName))
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				reader.ᜂ();
				continue;
			}
			if (mr.kfe == null)
			{
				Dictionary<string, int> Dictionaries = new Dictionary<string, int>(12)
				{
					{ "trpr", 0 },
					{ "rsid", 1 },
					{ "wBefore", 2 },
					{ "wAfter", 3 },
					{ "gridBefore", 4 },
					{ "gridAfter", 5 },
					{ "cantSplit", 6 },
					{ "tblCellSpacing", 7 },
					{ "tblHeader", 8 },
					{ "cnfStyle", 9 },
					{ "jc", 10 },
					{ "ins", 11 }
				};
				mr.kfe = Dictionaries;
			}
			int iD;
			if (!mr.kfe.TryGetValue(name, out iD))
			{
				reader.ᜂ();
				continue;
			}
			switch (iD)
			{
				case 0:
				{
					reader.ᜇ();
					break;
				}
				case 1:
				{
					reader.ᜂ();
					break;
				}
				case 2:
				{
					SetWidth(rowFormat.GridBeforeWidth, reader.fxe());
					break;
				}
				case 3:
				{
					SetWidth(rowFormat.GridAfterWidth, reader.fxe());
					break;
				}
				case 4:
				{
					rowFormat.GridBefore = reader.fxb();
					break;
				}
				case 5:
				{
					rowFormat.GridAfter = reader.fxb();
					break;
				}
				case 6:
				{
					// The flag is inverted: a true value means the row may not split, so
					// IsBreakAcrossPages becomes false.
					rowFormat.IsBreakAcrossPages = !reader.ᜉ();
					break;
				}
				case 7:
				{
					ReadHeight(rowFormat, reader);
					break;
				}
				case 8:
				{
					rowFormat.IsHeader = reader.ᜉ();
					break;
				}
				case 9:
				{
					rowFormat.CellSpacingEx = reader.ᜅ();
					break;
				}
				case 10:
				{
					rowFormat.HorizontalAlignment = sprᝓ.ᜃ(reader.fxa());
					break;
				}
				case 11:
				{
					// This element is handed to sprᫀ.ᜀ with the whole context, not just the
					// reader.
					sprᫀ.ᜀ(context, rowFormat);
					break;
				}
				default:
				{
					reader.ᜂ();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Percentage stays Percentage, Twip becomes Point and any other width type falls back to Auto;
	/// the value is then stored as a float.
	/// </summary>
	private static void SetWidth(sprᜉ width, PreferredWidth preferredWidth)
	{
		sprᜉ obj = width;
		FtsWidth ftsWidth = FtsWidth.Auto;
		switch (preferredWidth.Type)
		{
			case WidthType.Percentage:
			{
				ftsWidth = FtsWidth.Percentage;
				break;
			}
			case WidthType.Twip:
			{
				ftsWidth = FtsWidth.Point;
				break;
			}
		}
		obj.ᜀ(ftsWidth);
		obj.ᜀ((float)preferredWidth.Value);
	}

	/// <summary>
	/// Reads names while reader.ᜧ() is true, noting whether a height rule and a height were seen.
	/// </summary>
	private static void ReadHeight(RowFormat rowFormat, spr᪓ reader)
	{
		bool hasHeightRule = false;
		bool hasHeight = false;
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == ColumnCollection.b("", 10))
			{
				rowFormat.OwnerRow.HeightType = sprᝓ.ᜂ(reader.ᜪ());
				hasHeightRule = true;
			}
			else if (name == ColumnCollection.b("", 10))
			{
				rowFormat.OwnerRow.Height = reader.fxk();
				hasHeight = true;
			}
		}
		// A height given with no rule defaults the row height type to AtLeast.
		if (hasHeight && !hasHeightRule)
		{
			rowFormat.HeightType = TableRowHeightType.AtLeast;
		}
	}
}
