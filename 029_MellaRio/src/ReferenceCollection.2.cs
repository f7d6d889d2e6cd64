/*
 * Keeps an ordered list of external link entries and ties them to reference indexes kept in the
 * workbook's ffa() table. Lookups are linear scans by path, by kind plus case-insensitive target,
 * or by split path and sheet. ResolveIndexes and ParseReference append entries when no match
 * exists, so the list grows as references are resolved. BuildReferenceIndex copies one link from
 * another workbook and records old-to-new index pairs in a map the caller passes in.
 */
using System;
using System.Collections;
using System.Reflection;

internal partial class ReferenceCollection : CollectionBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public ExternalLink GetItem(int index)
	{
		return (ExternalLink)InnerList[index];
	}

	/// <summary>
	/// Finds the first Internal link, or appends one if there is none. It then gets a reference
	/// index for that link with 65534 in both remaining fields and returns that index, the link
	/// position and the two 65534 values.
	/// </summary>
	public int[] ResolveIndexes(Workbook2 workbook)
	{
		int num = -1;
		for (int num2 = 0; num2 < base.Count; num2++)
		{
			ExternalLink link = GetItem(num2);
			if (link.Kind == RecordKind.Internal)
			{
				num = num2;
				break;
			}
		}
		if (num == -1)
		{
			ExternalLink newLink = new ExternalLink(RecordKind.Internal);
			InnerList.Add(newLink);
			num = InnerList.Count - 1;
		}
		int referenceIndex = workbook.ffa().wuu((ushort)num, (ushort)65534, (ushort)65534);
		return new int[4]
		{
			referenceIndex,
			num,
			65534,
			65534
		};
	}

	public int Add(ExternalLink link)
	{
		InnerList.Add(link);
		return base.Count - 1;
	}

	/// <summary>
	/// This is an exact, case-sensitive match on Path, and it returns -1 when nothing matches.
	/// </summary>
	internal int IndexOfName(string path)
	{
		for (int i = 0; i < base.Count; i++)
		{
			ExternalLink link = GetItem(i);
			if (link.Path == path)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Two links match when their kinds are equal and their targets are both null or equal ignoring
	/// case, so "Book1.xls" matches "BOOK1.XLS".
	/// </summary>
	internal int IndexOf(ExternalLink link)
	{
		for (int num = 0; num < base.Count; num++)
		{
			ExternalLink current = GetItem(num);
			if (current.Kind != link.Kind)
			{
				continue;
			}
			if (current.Target != null)
			{
				if (link.Target != null && current.Target.ToLower() == link.Target.ToLower())
				{
					return num;
				}
			}
			else if (link.Target == null)
			{
				return num;
			}
		}
		return -1;
	}

	/// <summary>
	/// Appends a new entry mirroring source link linkIndex. For each source ffa() entry whose
	/// ColumnIndex equals linkIndex, it registers a target reference to the new entry with the same
	/// RowIndex and SheetIndex.
	/// </summary>
	internal int BuildReferenceIndex(Workbook2 targetBook, Workbook2 sourceBook, int linkIndex, Hashtable indexMap)
	{
		ExternalLink sourceLink = sourceBook.fem().GetItem(linkIndex);
		string[] sheetNames = null;
		int num = -1;
		// A non-self link copies the target, the kind, a separate copy of the sheet names array
		// and the source's external names.
		if (!sourceLink.IsSelf)
		{
			ExternalLink copy = new ExternalLink();
			copy.Target = sourceLink.Target;
			copy.Kind = sourceLink.Kind;
			num = InnerList.Count;
			InnerList.Add(copy);
			if (sourceLink.SheetNames != null)
			{
				sheetNames = new string[sourceLink.SheetNames.Length];
				Array.Copy(sourceLink.SheetNames, sheetNames, sheetNames.Length);
				copy.SheetNames = sheetNames;
			}
			copy.ExternalNames(sourceLink.ExternalNames());
		}
		else
		{
			ExternalLink selfLink = new ExternalLink();
			num = InnerList.Count;
			InnerList.Add(selfLink);
			string text = sourceBook.fev().ahhi();
			// When the source book has no stored path, one is built from fixed strings, and the
			// suffix is chosen by the ahhv() flag.
			if (text == null || text == "")
			{
				string prefix = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3);
				string suffix;
				if (sourceBook.fev().ahhv())
				{
					suffix = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3);
				}
				else
				{
					suffix = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3);
				}
				text = prefix + suffix;
			}
			sheetNames = new string[sourceBook.Count];
			for (int num3 = 0; num3 < sourceBook.Count; num3++)
			{
				sheetNames[num3] = sourceBook.few(num3).arec();
			}
			selfLink.SetPathAndSheets(text, sheetNames, CalcMode.Disabled);
		}
		for (int num2 = 0; num2 < sourceBook.ffa().Count; num2++)
		{
			CellAddress range = sourceBook.ffa().wuu(num2);
			if (range.ColumnIndex != linkIndex)
			{
				continue;
			}
			int value = targetBook.ffa().wuu((ushort)num, range.RowIndex, range.SheetIndex);
			// A source index already in the map, for example from an earlier call, keeps its
			// existing value.
			if (indexMap[num2] == null)
			{
				indexMap.Add(num2, value);
			}
		}
		return num;
	}

	/// <summary>
	/// Splits the text at '!', so a text without '!' throws when array[1] is read. The left part is
	/// a bracketed link number or a path|sheet pair. Returns the reference index and the one-based
	/// position of the name in the link's ExternalNames.
	/// </summary>
	internal static int[] ParseReference(Workbook2 workbook, string reference)
	{
		string[] array = reference.Split('!');
		reference = array[0];
		string text = array[1];
		if (text[0] == '\'')
		{
			// Drops the first and last characters, so 'My Name' becomes My Name.
			text = text.Substring(1, text.Length - 2);
		}
		int num = -1;
		ReferenceCollection links = workbook.fem();
		int num2 = -1;
		ExternalLink link = null;
		// The bracket form is used only when the inner text passes NameValidator.adjx, so [2]
		// selects link 2 directly.
		if (reference != null && reference.Length > 2 && reference[0] == '[' && reference[reference.Length - 1] == ']' && NameValidator.adjx(reference.Substring(1, reference.Length - 2)))
		{
			reference = reference.Substring(1, reference.Length - 2);
			num = int.Parse(reference);
			link = links.GetItem(num);
			num2 = workbook.ffa().wuu(num, 65534, 65534);
		}
		else
		{
			// Otherwise only External or Dde links are searched, comparing SplitTarget's path and
			// sheet with the text before and after '|'.
			string[] array2 = reference.Split('|');
			for (int i = 0; i < links.Count; i++)
			{
				ExternalLink candidate = links.GetItem(i);
				if (candidate.Kind != RecordKind.External && candidate.Kind != RecordKind.Dde)
				{
					continue;
				}
				string path;
				string sheet;
				candidate.SplitTarget(out path, out sheet);
				if (path == array2[0] && sheet == array2[1])
				{
					num = i;
					break;
				}
			}
			if (num == -1)
			{
				link = new ExternalLink(RecordKind.External);
				link.JoinTargetParts(array2[0], array2[1]);
				links.Add(link);
				num = links.Count - 1;
				// A newly added link gets its reference index through wut rather than wuu.
				num2 = workbook.ffa().wut((ushort)num, (ushort)65534, (ushort)65534);
			}
			else
			{
				link = links.GetItem(num);
				num2 = workbook.ffa().wuu(num, 65534, 65534);
			}
		}
		ArrayList arrayList = link.ExternalNames();
		int num3 = -1;
		for (int j = 0; j < arrayList.Count; j++)
		{
			FormulaRecord record = (FormulaRecord)arrayList[j];
			if (record.SourceText == text)
			{
				num3 = j;
				break;
			}
		}
		// A missing name is added. If the list ends with an entry whose SourceText is a fixed
		// marker string, the new name is inserted before it so that the marker stays last.
		if (num3 == -1)
		{
			if (arrayList.Count != 0)
			{
				FormulaRecord newRecord = new FormulaRecord(link);
				newRecord.SourceText = text;
				if (((FormulaRecord)arrayList[arrayList.Count - 1]).SourceText == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
				{
					num3 = arrayList.Count - 1;
					arrayList.Insert(num3, newRecord);
				}
				else
				{
					arrayList.Add(newRecord);
					num3 = arrayList.Count - 1;
				}
			}
			else
			{
				// An empty list gets the name at position zero followed by the marker entry, so
				// later names land before the marker.
				num3 = 0;
				FormulaRecord firstRecord = new FormulaRecord(link);
				firstRecord.SourceText = text;
				arrayList.Add(firstRecord);
				firstRecord = new FormulaRecord(link);
				firstRecord.SourceText = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1);
				arrayList.Add(firstRecord);
			}
		}
		// The name position is returned one-based, so the first name yields 1.
		return new int[2]
		{
			num2,
			num3 + 1
		};
	}

	public ReferenceCollection()
	{
	}
}
