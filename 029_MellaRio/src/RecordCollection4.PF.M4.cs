using System.Collections;

internal class CellFormatRecords : CollectionBase
{
	private WorkbookContext workbook;

	internal CellFormatRecords(WorkbookContext workbook)
	{
		this.workbook = workbook;
	}

	public CellFormat7 this[int index]
	{
		get
		{
			return (CellFormat7)base.InnerList[index];
		}
		set
		{
			base.InnerList[index] = value;
		}
	}

	internal int Append(CellFormat7 item)
	{
		base.InnerList.Add(item);
		return Count - 1;
	}

	// The names the XF readers give the entry at an index, the find-or-insert under a parent and the append.
	internal CellFormat7 yqz(int index)
	{
		return this[index];
	}

	internal int yqz(CellFormat7 value, int index)
	{
		return FindOrInsertAt(value, index);
	}

	internal int yra(CellFormat7 item)
	{
		return Append(item);
	}

	// The workbook-part reader's add of a named cell style (yrd: the read style takes the place of the one of its name)
	// and the stylesheet reader's entry access (GetRecord/SetRecordAt: the built-in XFs 0 and 15 are set in place).
	internal int yrd(CellFormat7 value)
	{
		return FindOrAppendValue(value);
	}

	// The same under the names the callers that reach this list as Workbook2.fgg() give them (atsg, atsh, atsk stand
	// as yqz, yra, yrd do in their name sequence): the entry at an index and the add of a named style.
	internal CellFormat7 atsg(int index)
	{
		return this[index];
	}

	internal int atsk(CellFormat7 value)
	{
		return FindOrAppendValue(value);
	}

	internal CellFormat7 GetRecord(int index)
	{
		return this[index];
	}

	// The names the record parsers, cells and the sheet serializer give the append, the entry at an index, the
	// find-or-add of a cell's format (index returned) and the default fonts made when the file has none.
	internal int Add(CellFormat7 item)
	{
		return Append(item);
	}

	internal CellFormat7 GetItem(int index)
	{
		return this[index];
	}

	internal CellFormat7 ItemAt(int index)
	{
		return this[index];
	}

	internal int Register(CellFormat7 value)
	{
		return UpsertRecord(value);
	}

	internal void AddDefaults()
	{
		InitializeHeaders();
	}

	// The names the style elements, charts and sheet writers give the entry at an index, the find-or-add of a format
	// (index returned) and the index of an entry.
	internal CellFormat7 GetFormat(int index)
	{
		return this[index];
	}

	internal int AddFormat(CellFormat7 value)
	{
		return UpsertRecord(value);
	}

	internal int IndexOf(CellFormat7 value)
	{
		return InnerList.IndexOf(value);
	}

	internal void SetRecordAt(int index, CellFormat7 value)
	{
		this[index] = value;
	}

	internal CellFormat7 FindByName(string name)
	{
		for (int i = 0; i < Count; i++)
		{
			CellFormat7 format = (CellFormat7)base.InnerList[i];
			if (format.Text() == name)
			{
				return format;
			}
		}
		return null;
	}

	internal int FindOrInsertAt(CellFormat7 value, int index)
	{
		bool wasMerged = value.IsMerged();
		value.SetMerged(true);
		for (int i = index + 1; i < Count; i++)
		{
			CellFormat7 format = (CellFormat7)base.InnerList[i];
			if (value == format)
			{
				return i;
			}
			if (index != format.SheetIndex())
			{
				continue;
			}
			if (value.MatchesStyle(format))
			{
				return i;
			}
		}
		CellFormat7 inserted = new CellFormat7(workbook);
		inserted.CopyFrom(value);
		inserted.SheetIndex(index);
		base.InnerList.Add(inserted);
		value.SetMerged(wasMerged);
		return Count - 1;
	}

	internal int LastIndexOfRecord(CellFormat7 value)
	{
		for (int i = base.InnerList.Count - 1; i >= 16; i--)
		{
			if (value.MatchesStyle((CellFormat7)base.InnerList[i]))
			{
				return i;
			}
		}
		return -1;
	}

	public int UpsertRecord(CellFormat7 value)
	{
		if (value.SheetIndex() > 0 && value.SheetIndex() != 4095)
		{
			if (value.Workbook() == workbook)
			{
				for (int i = value.SheetIndex() + 1; i < InnerList.Count; i++)
				{
					CellFormat7 format = (CellFormat7)InnerList[i];
					if (value == format)
					{
						return i;
					}
					if (value.SheetIndex() == format.SheetIndex() && value.MatchesStyle(format))
					{
						return i;
					}
				}
				CellFormat7 copy = new CellFormat7(workbook);
				copy.CopyFrom(value);
				InnerList.Add(copy);
				return InnerList.Count - 1;
			}

			CellFormat7 parent = value.Workbook().GetCellFormats()[value.SheetIndex()];
			bool parentFound = false;
			int parentIndex = 0;
			for (; parentIndex < InnerList.Count; parentIndex++)
			{
				CellFormat7 format = (CellFormat7)InnerList[parentIndex];
				if (format != null && format.Text() == parent.Text())
				{
					parentFound = true;
					break;
				}
			}
			if (!parentFound)
			{
				CellFormat7 parentCopy = new CellFormat7(workbook);
				parentCopy.CopyFrom(parent);
				parentCopy.SetText(parent.Text());
				parentCopy.SetMerged(false);
				InnerList.Add(parentCopy);
				CellFormat7 child = new CellFormat7(workbook);
				child.CopyFrom(value);
				child.SetMerged(true);
				child.SheetIndex(InnerList.Count - 1);
				InnerList.Add(child);
				return InnerList.Count - 1;
			}
			for (int i = parentIndex + 1; i < InnerList.Count; i++)
			{
				CellFormat7 format = (CellFormat7)InnerList[i];
				if (value == format)
				{
					return i;
				}
				if (parentIndex == format.SheetIndex() && value.MatchesStyle(format))
				{
					return i;
				}
			}
			CellFormat7 inserted = new CellFormat7(workbook);
			inserted.CopyFrom(value);
			inserted.SheetIndex(parentIndex);
			InnerList.Add(inserted);
			return InnerList.Count - 1;
		}

		if (value.Text() != null && value.Text() != "")
		{
			bool found = false;
			int styleIndex = 0;
			for (; styleIndex < InnerList.Count; styleIndex++)
			{
				CellFormat7 format = (CellFormat7)InnerList[styleIndex];
				if (format == null)
				{
					continue;
				}
				if (format == value || format.Text() == value.Text())
				{
					if (format != value)
					{
						InnerList[styleIndex] = value;
					}
					found = true;
					break;
				}
			}
			if (!found)
			{
				value.SetMerged(false);
				InnerList.Add(value);
				CellFormat7 child = new CellFormat7(workbook);
				child.CopyFrom(value);
				child.SetMerged(true);
				child.Flags(0);
				child.SheetIndex(InnerList.Count - 1);
				InnerList.Add(child);
				return InnerList.Count - 1;
			}
			int parentIndex = styleIndex;
			value.SetMerged(true);
			byte flags = value.Flags();
			for (int i = styleIndex + 1; i < InnerList.Count; i++)
			{
				CellFormat7 format = (CellFormat7)InnerList[i];
				if (format != null && format.SheetIndex() == parentIndex && format.MatchesMask(value, flags))
				{
					value.SetMerged(false);
					return i;
				}
			}
			CellFormat7 inserted = new CellFormat7(workbook);
			inserted.CopyFrom(value);
			inserted.SetMerged(true);
			inserted.Flags(0);
			inserted.SheetIndex(parentIndex);
			InnerList.Add(inserted);
			value.SetMerged(false);
			value.Flags(flags);
			return InnerList.Count - 1;
		}

		if (value.MatchesStyle((CellFormat7)InnerList[15]))
		{
			return 15;
		}
		for (int i = InnerList.Count - 1; i >= 16; i--)
		{
			CellFormat7 format = (CellFormat7)InnerList[i];
			if (format.SheetIndex() == 0 && value.MatchesStyle(format))
			{
				return i;
			}
		}
		CellFormat7 added = new CellFormat7(workbook);
		added.CopyFrom(value);
		InnerList.Add(added);
		return InnerList.Count - 1;
	}

	internal int AppendDetached(CellFormat7 item)
	{
		item.SetMerged(false);
		base.InnerList.Add(item);
		return Count - 1;
	}

	internal int FindOrAppendReference(CellFormat7 value)
	{
		value.SetMerged(false);
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellFormat7 format = (CellFormat7)InnerList[i];
			if (format == null)
			{
				continue;
			}
			if (format == value)
			{
				return i;
			}
			if (format.Text() == value.Text())
			{
				InnerList[i] = value;
				return i;
			}
		}
		InnerList.Add(value);
		return Count - 1;
	}

	internal int FindOrAppendKey(CellFormat7 value)
	{
		value.SetMerged(false);
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellFormat7 format = (CellFormat7)InnerList[i];
			if (format == null)
			{
				continue;
			}
			if (format == value || format.Text() == value.Text())
			{
				return i;
			}
		}
		InnerList.Add(value);
		return Count - 1;
	}

	internal int FindOrAppendValue(CellFormat7 value)
	{
		value.SetMerged(false);
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellFormat7 format = (CellFormat7)InnerList[i];
			if (format == null)
			{
				continue;
			}
			if (format == value)
			{
				return i;
			}
			if (format.Text() == value.Text())
			{
				InnerList[i] = value;
				return i;
			}
		}
		InnerList.Add(value);
		return Count - 1;
	}

	internal void CopyFrom(CellFormatRecords src)
	{
		for (int i = 0; i < src.Count; i++)
		{
			CellFormat7 copy = new CellFormat7(workbook);
			CellFormat7 source = (CellFormat7)src.InnerList[i];
			copy.CopyFrom(source);
			copy.SetText(source.Text());
			InnerList.Add(copy);
		}
	}

	internal void InitializeHeaders()
	{
		for (int i = 0; i < 5; i++)
		{
			FontInfo2 font = new FontInfo2(workbook, null, false);
			font.Index(i);
			workbook.GetFonts().Add(font);
		}
	}

	// called by nothing built; the sheet list has no named-style list to register the named formats in (GetNamedStyles())
#if MELLARIO_DEFAULTFORMATS_UNUSED
	internal void BuildRecords()
	{
		for (int i = 0; i < 5; i++)
		{
			FontInfo2 font = new FontInfo2(workbook, null, false);
			font.Index(i);
			workbook.GetFonts().Add(font);
		}

		CellFormat7 format = new CellFormat7(workbook);
		format.SetMerged(false);
		format.SetText("");
		format.Rules().Index(0);
		format.OutlineLevel(0);
		format.Flags(252);
		InnerList.Add(format);

		for (int i = 0; i < 2; i++)
		{
			format = new CellFormat7(workbook);
			format.SetMerged(false);
			format.Rules().Index(1);
			format.OutlineLevel(0);
			format.Flags(8);
			InnerList.Add(format);
		}

		for (int i = 0; i < 2; i++)
		{
			format = new CellFormat7(workbook);
			format.SetMerged(false);
			format.Rules().Index(2);
			format.OutlineLevel(0);
			format.Flags(8);
			InnerList.Add(format);
		}

		for (int i = 0; i < 16; i++)
		{
			format = new CellFormat7(workbook);
			format.Rules().Index(0);
			format.SetMerged(i == 10);
			switch (i)
			{
			case 10:
				format.Flags(0);
				break;
			case 11:
				format.OutlineLevel(9);
				format.SetText("");
				format.Flags(4);
				break;
			case 12:
				format.OutlineLevel(44);
				format.SetText("");
				format.Flags(4);
				break;
			case 13:
				format.OutlineLevel(42);
				format.SetText("");
				format.Flags(4);
				break;
			case 14:
				format.OutlineLevel(43);
				format.SetText("");
				format.Flags(4);
				break;
			case 15:
				format.OutlineLevel(41);
				format.SetText("");
				format.Flags(4);
				break;
			default:
				format.Flags(8);
				break;
			}
			InnerList.Add(format);
		}

		for (int i = 0; i < InnerList.Count; i++)
		{
			format = (CellFormat7)InnerList[i];
			if (format.GetText() != null && format.GetText() != "")
			{
				workbook.GetNamedStyles().Register(format);
			}
		}
	}
#endif
}
