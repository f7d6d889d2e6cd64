using System.Collections;
using System.Runtime.CompilerServices;

internal class ExternalLinkUpdater
{
	private EntryCollection6 entries;

	private Hyperlink3 link;

	internal ExternalLinkUpdater(EntryCollection6 entries)
	{
		this.entries = entries;
	}

	internal void SetData(Hyperlink3 value)
	{
		link = value;
	}

	[SpecialName]
	internal Hyperlink3 GetData()
	{
		return link;
	}

	// called by nothing built (GetFormula, SetFormula, UpdateLinks, IsResolved); they use EntryCollection6.Owner as a method and the sheet list's Links/References/Records, none joined
#if MELLARIO_EXTERNALLINKS_UNUSED
	[SpecialName]
	public string GetFormula()
	{
		return link.FormatAddress(entries.Owner().Book());
	}

	[SpecialName]
	public void SetFormula(string value)
	{
		link.SetAddressAndSubAddresses(value, link.SubAddresses(), ValidationType.None);
	}

	public void UpdateLinks(string reference, string formula)
	{
		// Only the last '!' splits sheet from cell, so a '!' inside a quoted sheet name stays part
		// of the name.
		int separator = reference.LastIndexOf('!');
		string sheetName = null;
		int sheetIndex = -1;
		if (separator != -1)
		{
			sheetName = reference.Substring(0, separator);
			if (sheetName[0] == '\'')
			{
				// Strips the first and last character, assuming a quoted name is also closed by a
				// quote.
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
			}
			sheetIndex = link.IndexOfSubAddress(sheetName);
			reference = reference.Substring(separator + 1);
		}
		// The sheet name and reference are parsed first, but nothing is cached when the formula is
		// empty or null.
		if (formula == null || formula.Length == 0)
		{
			return;
		}
		if (formula[0] == '=')
		{
			formula = formula.Substring(1);
		}
		CellRecord3 record = new CellRecord3(link);
		record.SetText(reference);
		// Cached records store the sheet index plus one, so a reference without a sheet (index -1)
		// is stored as 0.
		record.SetCellIndex(sheetIndex + 1);
		record.SetFormula(entries.Owner(), formula);
		if (link.Entries() == null)
		{
			link.Entries(new ArrayList());
		}
		for (int i = 0; i < link.Entries().Count; i++)
		{
			CellRecord3 existing = (CellRecord3)link.Entries()[i];
			// Matching on the stored sheet index and a case-insensitive cell text means updating
			// "A1" replaces "a1" instead of adding a duplicate.
			if (existing.ShortIndex() == sheetIndex + 1 && string.Compare(existing.Text(), reference, ignoreCase: true) == 0)
			{
				link.Entries()[i] = record;
				return;
			}
		}
		link.Entries().Add(record);
	}

	[SpecialName]
	public bool IsResolved()
	{
		Hashtable indices = new Hashtable();
		WorkbookContext context = entries.Owner();
		NameCollection links = context.Links();
		int linkIndex = -1;
		for (int i = 0; i < links.Count; i++)
		{
			// Compared by reference, not by value, so an equal but separate link object is not
			// found.
			if ((object)links.GetEntry(i) == link)
			{
				linkIndex = i;
				break;
			}
		}
		if (linkIndex == -1)
		{
			return false;
		}
		PointList references = context.References();
		for (int i = 0; i < references.Count; i++)
		{
			CellAddress address = references.GetAddress(i);
			// A reference's column index holds the index of the link it points into; only those
			// reference slots are collected.
			if (address.ColumnIndex == linkIndex)
			{
				indices[i] = i;
			}
		}
		// One visited table is shared across every ReadMap call, so each call sees what earlier
		// calls have already recorded.
		Hashtable visited = new Hashtable();
		for (int i = 0; i < context.Records().Count; i++)
		{
			CellRecord record = context.Records().GetRecord(i);
			if (record.Data() != null && SerializerDispatch.ReadMap(record.Data(), -1, -1, context, indices, visited))
			{
				return true;
			}
		}
		for (int i = 0; i < context.Count; i++)
		{
			Allocator allocator = context.GetSheet(i).GetAllocator();
			for (int j = 0; j < allocator.Cells().Count; j++)
			{
				Track track = allocator.Cells().GetTrack(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (!cell.IsRecord())
					{
						continue;
					}
					// Cells without a handle keep their formula bytes inline in RawData.
					if (cell.Handle() == null)
					{
						if (SerializerDispatch.ReadMap(cell.RawData(), -1, -1, context, indices, visited))
						{
							return true;
						}
					}
					else if (SerializerDispatch.ReadMap(cell.Handle().Bytes(), -1, -1, context, indices, visited))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
#endif
}
