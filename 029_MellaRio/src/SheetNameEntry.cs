/*
 * Builds a named entry from a SheetEntry and gives it a name that does not clash with its
 * siblings. The constructor picks a kind from two checks on the source. It then scans the full
 * names in source.akdr.akdh that start with the kind's name, the text from CellsColor.b and the
 * source name. Finally it appends one more than the highest digit suffix found. FullName adds the
 * kind prefix back only while the name is generated, and setting Name turns that off.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class SheetNameEntry
{
	internal ChartPointKind kind;
	internal CellValueType owner;
	internal int rowIndex;
	internal int columnIndex;
	internal short level;
	internal string baseName;
	internal string name;
	internal SheetEntry source;
	internal bool isGenerated;

	internal SheetNameEntry()
	{
	}

	internal SheetNameEntry(SheetEntry entrySource)
	{
		source = entrySource;
		isGenerated = true;
		if (source.akfa() || source.akey())
		{
			kind = ChartPointKind.Standard;
		}
		else
		{
			kind = ChartPointKind.Custom;
		}

		name = source.akfh();
		string prefix = (CellColorMapper.ColorRoleToName(kind) + CellsColor.b("", 3) + name).ToLower();
		int prefixLength = prefix.Length;
		int highest = 0;
		foreach (SheetEntry entry in source.akdr.akdh)
		{
			string entryName = entry.akdy.FullName.ToLower();
			if (entryName.Length < prefixLength || !entryName.StartsWith(prefix))
			{
				continue;
			}
			// An exact match counts as 1, so a lone exact match gives suffix 2, while an exact
			// match plus a "3" suffix gives 4. With no matches, the name stays unchanged.
			if (entryName.Length == prefixLength)
			{
				highest = 1;
				continue;
			}
			bool digitsOnly = true;
			char[] chars = entryName.ToCharArray();
			for (int i = prefixLength; i < chars.Length; i++)
			{
				if (chars[i] < '0' || chars[i] > '9')
				{
					digitsOnly = false;
					break;
				}
			}
			if (!digitsOnly)
			{
				continue;
			}
			// A digit run too long for an int makes int.Parse throw.
			int number = int.Parse(entryName.Substring(prefixLength));
			if (number > highest)
			{
				highest = number;
			}
		}
		if (highest != 0)
		{
			name = name + (highest + 1);
		}
	}

	internal void CopyFrom(SheetNameEntry other)
	{
		kind = other.kind;
		owner = other.owner;
		rowIndex = other.rowIndex;
		columnIndex = other.columnIndex;
		level = other.level;
		// The source field is not copied, so the target keeps its own source.
		baseName = other.BaseName;
		name = other.name;
		isGenerated = other.isGenerated;
	}

	internal string BaseName
	{
		get
		{
			return baseName;
		}
		set
		{
			baseName = value;
		}
	}

	internal string FullName
	{
		get
		{
			if (isGenerated)
			{
				return CellColorMapper.ColorRoleToName(kind) + CellsColor.b("", 2) + name;
			}
			return name;
		}
	}

	internal string Name
	{
		set
		{
			name = value;
			isGenerated = false;
		}
	}
}
