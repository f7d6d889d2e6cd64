using MellaRio.Core.Converter.Spreadsheet.PivotTable;
internal partial class PivotField2
{
	internal RecordList2 sheet;
	internal BitField flagSet;
	internal UnitInfo optionSet;
	internal EntryList5 items;
	internal RecordFlags2 holder;
	internal int limit;
	internal SheetRecord sxCache;
	internal NameIdentity attributes;
	internal SheetSpan extension;
	internal PivotField2 parent;
	internal CellRangeScanner book;
	internal MellaRio.AxisTypes kind;
	internal bool IsModified;
	internal bool IsExpanded;
	internal bool IsTemplate;
	internal bool IsLocked;
	internal bool IsCustom;
	internal string label;
	internal int index;
	internal bool IsSelected;
	private bool frozen;
	[System.Runtime.CompilerServices.SpecialName]
	public EntryList5 GetItems()
	{
		return items;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PivotRange GetSxRange()
	{
		if (sxCache != null)
		{
			return sxCache.antm;
		}
		return null;
	}


	public CellValueReader FindEntry(ValueKind6 style)
	{
		CellValueReader result;
		for (int i = 0; i < book.GetDocument().Count; i++)
		{
			result = book.GetDocument()[i];
			if (index == result.RankIndex && result.FormatStyle == style)
			{
				return result;
			}
		}
		return null;
	}
	public System.Collections.ArrayList ListEntries()
	{
		CellValueReader entry;
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		for (int i = 0; i < book.GetDocument().Count; i++)
		{
			entry = book.GetDocument()[i];
			if (index == entry.RankIndex)
			{
				result.Add(entry);
			}
		}
		return result;
	}
	internal PivotField2(CellRangeScanner scanner, RecordList2 records)
	{
		int i;
		CellRecord4 record;
		string encoded = "";
		int key = 11;
		label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
		book = scanner;
		sheet = scanner.Cells();
		items = new EntryList5(this);
		kind = MellaRio.AxisTypes.dgj;
		for (i = 0; i < records.Count() && i < 2; i++)
		{
			record = new CellRecord4(items);
			items.Append(record);
			record.SetItemIndex(i);
			record.Record = records.anyq(i);
		}
		parent = this;
	}
	internal PivotField2(RecordList2 records)
	{
		string encoded = "";
		int key = 8;
		label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
		sheet = records;
		attributes = new NameIdentity();
		flagSet = new BitField(this);
		optionSet = new UnitInfo(this);
		items = new EntryList5(this);
		parent = this;
	}
	internal PivotField2(RecordList2 records, PivotField2 owner)
	{
		string encoded = "";
		int key = 6;
		label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
		sheet = records;
		parent = owner;
		attributes = new NameIdentity(this);
		kind = MellaRio.AxisTypes.Data;
	}
	internal PivotField2()
	{
		string encoded = "";
		int key = 9;
		label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
		items = new EntryList5(this);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsMergeable()
	{
		NumberFormatId format = sheet.owner.GetKind();
		switch (format)
		{
			case NumberFormatId.dfh:
			case NumberFormatId.dfj:
			case NumberFormatId.dfm:
			case NumberFormatId.dfo:
			case NumberFormatId.dfq:
				if (flagSet != null)
				{
					return flagSet.BitCount > 1;
				}
				return true;
			default:
				return true;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsRemovable()
	{
		CellRangeScanner scanner = sheet.owner;
		if (!scanner.IsChanged())
		{
			return false;
		}
		if (sheet.anyq(0) == this)
		{
			return scanner.IsStateValid();
		}
		if (sheet.anyq(sheet.Count() - 1) != this)
		{
			return false;
		}
		switch (scanner.GetKind())
		{
			case NumberFormatId.dfk:
			case NumberFormatId.dfl:
			case NumberFormatId.dfm:
			case NumberFormatId.dfn:
			case NumberFormatId.dga:
				return true;
			default:
				return false;
		}
	}
	internal void CopyItemsFrom(PivotField2 other)
	{
		if (other.items.Count() == 0)
		{
			ResetItems();
			return;
		}
		System.Collections.Hashtable remaining = new System.Collections.Hashtable(items.Count());
		for (int i = 0; i < items.Count(); i++)
		{
			CellRecord4 record = items.oqu(i);
			remaining.Add(record.ItemIndex(), record);
		}
		for (int i = 0; i < other.items.Count(); i++)
		{
			CellRecord4 record = other.items.oqu(i);
			if (remaining.Contains(record.ItemIndex()))
			{
				remaining.Remove(record.ItemIndex());
			}
			else
			{
				items.Append(record);
			}
		}
		if (remaining.Count <= 0)
		{
			return;
		}
		foreach (System.Collections.DictionaryEntry entry in remaining)
		{
			items.Items.Remove(entry.Value);
		}
	}
	internal void CopyStateFrom(PivotField2 other)
	{
		if (flagSet != null)
		{
			flagSet.CopyFrom(other.flagSet);
		}
		if (items != null && other.items != null)
		{
			items.Items = new System.Collections.ArrayList(other.items.Count());
			for (int i = 0; i < other.items.Count(); i++)
			{
				items.Append(other.items.oqu(i));
			}
		}
		if (optionSet != null)
		{
			optionSet.CopyFrom(other.optionSet);
		}
		if (extension != null)
		{
			extension.CopyFlags(other.extension);
		}
		SetIsFrozen(other.GetIsFrozen());
		IsExpanded = other.IsExpanded;
		if (attributes != null)
		{
			attributes.CopyFrom(other.attributes);
		}
		IsSelected = other.IsSelected;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetIndex()
	{
		return index;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetIndex(int value)
	{
		index = value;
	}
	public void ExpandItems()
	{
		if (sxCache != null && items.Count() == 0 && sxCache.antf != null)
		{
			int count = sxCache.antf.Count;
			for (int i = 0; i < count; i++)
			{
				CellRecord4 record = new CellRecord4(items);
				items.Append(record);
				record.SetItemIndex(i);
			}
		}
	}
	internal void ExpandSxItems()
	{
		if (items.Count() == 0 && sxCache != null && sxCache.antm.groupItems != null)
		{
			int count = sxCache.antm.groupItems.Count;
			for (int i = 0; i < count; i++)
			{
				CellRecord4 record = new CellRecord4(items);
				items.Append(record);
				record.SetItemIndex(i);
			}
		}
	}
	internal void ResetItems()
	{
		items = new EntryList5(this);
	}
	internal void RefreshItemIndices()
	{
		if (items.Count() > 0)
		{
			for (int i = 0; i < items.Count(); i++)
			{
				CellRecord4 record = items.oqu(i);
				record.Tag = record.GetValue();
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSxEnabled()
	{
		return parent.sxCache.IsAvailable();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSelectedInParent()
	{
		return parent.IsSelected;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSelected(bool value)
	{
		parent.IsSelected = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool HasSxDefinition()
	{
		if (parent == null || parent.sxCache == null)
		{
			return false;
		}
		return parent.sxCache.IsReadOnly();
	}
	public string GetSxName()
	{
		if (parent != null && parent.sxCache != null)
		{
			return EnumTextConverter2.StripFormulaPrefix(parent.sxCache.antg);
		}
		return null;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPlaceholder()
	{
		if (index == -2)
		{
			return true;
		}
		return index == 65534;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetParentIndex()
	{
		return parent.GetIndex();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetParentIndex(int value)
	{
		parent.SetIndex(value);
	}
	internal void SetIndexInParent(int value)
	{
		parent.SetIndex(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetRecordIndex()
	{
		RecordList2 collection = sheet.owner.SelectCollection(kind);
		return collection.IndexOf(this);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string GetDisplayName()
	{
		if (IsPlaceholder())
		{
			return book.CacheFields.Label;
		}
		if (parent.sxCache != null)
		{
			return parent.sxCache.antd;
		}
		return null;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsRootRecord()
	{
		if (sheet == null)
		{
			return false;
		}
		return sheet.Kind() == MellaRio.AxisTypes.Data;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string GetText()
	{
		if (IsPlaceholder())
		{
			return book.CacheFields.Label;
		}
		if (IsRootRecord())
		{
			return attributes.FullName();
		}
		return flagSet.Label;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		if (IsPlaceholder())
		{
			book.CacheFields.Label = value;
		}
		else if (IsRootRecord())
		{
			attributes.BaseName2(value);
		}
		else
		{
			flagSet.Label = value;
		}
	}
	public void SetFlag(Flag flag, bool value)
	{
		EnsureNotPlaceholder();
		if (IsSelectedInParent() && kind == MellaRio.AxisTypes.Data)
		{
			string encoded = "";
			int key = 4;
			throw new CriteriaException(StatusCode.dee, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key));
		}
		sheet.owner.IsLocked = false;
		switch (flag)
		{
			case Flag.dfd:
				if (value)
				{
					flagSet.Flags = (ushort)flag;
				}
				else if (HasFlag(Flag.dfd))
				{
					flagSet.Flags = 1;
				}
				return;
			case Flag.dfg:
				if (IsVisible() == value)
				{
					return;
				}
				if (value)
				{
					flagSet.Flags = (ushort)flag;
				}
				else
				{
					flagSet.Flags = 0;
				}
				return;
		}
		if (HasFlag(flag) == value)
		{
			return;
		}
		if (IsVisible())
		{
			flagSet.Flags &= 254;
		}
		ushort mask = (ushort)flag;
		flagSet.Flags = (ushort)(flagSet.Flags & ~mask);
		flagSet.Flags = (ushort)(flagSet.Flags | (value ? mask : 0));
	}
	public bool HasFlag(Flag flag)
	{
		if (IsPlaceholder())
		{
			return false;
		}
		if (IsSelectedInParent() && kind == MellaRio.AxisTypes.Data)
		{
			return false;
		}
		switch (flag)
		{
			case Flag.dfd:
				return flagSet.Flags == 0;
			case Flag.dfg:
				return flagSet.Flags == 1;
			default:
				return (flagSet.Flags & (ushort)flag) != 0;
		}
	}
	internal bool HasBit(int mask)
	{
		return (flagSet.Flags & (ushort)mask) != 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLocked2()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		if (IsSelectedInParent() && kind == MellaRio.AxisTypes.Data)
		{
			return true;
		}
		return flagSet.Flags == 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		if (IsLocked2())
		{
			return false;
		}
		return flagSet.Flags == 1;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetAvailable(bool value)
	{
		EnsureNotPlaceholder();
		if (IsRootRecord())
		{
			string encoded = "";
			int key = 18;
			throw new CriteriaException(StatusCode.dee, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key));
		}
		if (value)
		{
			flagSet.Flags = 1;
		}
		else if (flagSet.Flags == 1)
		{
			flagSet.Flags = 0;
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption4Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return parent.optionSet.HasFlag(4);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption4(bool value)
	{
		if (!IsPlaceholder())
		{
			parent.optionSet.SetFlag(value, 4);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption16Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return parent.optionSet.HasFlag(16);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption16(bool value)
	{
		if (!IsPlaceholder())
		{
			parent.optionSet.SetFlag(value, 16);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption2Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return parent.optionSet.HasFlag(2);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption2(bool value)
	{
		if (!IsPlaceholder())
		{
			parent.optionSet.SetFlag(value, 2);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption8Set()
	{
		if (IsPlaceholder())
		{
			return false;
		}
		return parent.optionSet.HasFlag(8);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption8(bool value)
	{
		if (!IsPlaceholder())
		{
			parent.optionSet.SetFlag(value, 8);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption32Unset()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return !parent.optionSet.HasFlag(32);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption32(bool value)
	{
		parent.optionSet.SetFlag(!value, 32);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsModified()
	{
		return IsModified;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsModified(bool value)
	{
		IsModified = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsLocked()
	{
		return IsLocked;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsLocked(bool value)
	{
		IsLocked = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsCustom()
	{
		return IsCustom;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsCustom(bool value)
	{
		IsCustom = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption16384Set()
	{
		return parent.optionSet.HasFlag(16384);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption16384(bool value)
	{
		parent.optionSet.SetFlag(value, 16384);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption1Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return parent.optionSet.HasFlag(1);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption1(bool value)
	{
		if (!IsPlaceholder())
		{
			parent.optionSet.SetFlag(value, 1);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsKindPending()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		switch (kind)
		{
			case MellaRio.AxisTypes.dgj:
			case MellaRio.AxisTypes.dgk:
			case MellaRio.AxisTypes.man:
				return optionSet.HasFlag(512);
			case MellaRio.AxisTypes.dgl:
				return false;
			default:
				return false;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetKindPending(bool value)
	{
		if (!IsPlaceholder())
		{
			switch (kind)
			{
				case MellaRio.AxisTypes.dgj:
				case MellaRio.AxisTypes.dgk:
				case MellaRio.AxisTypes.man:
					optionSet.SetFlag(value, 512);
					break;
			}
			sheet.owner.IsLocked = false;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption1024Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		if (IsKindPending())
		{
			return optionSet.HasFlag(1024);
		}
		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption1024(bool value)
	{
		EnsureNotPlaceholder();
		if (IsKindPending())
		{
			optionSet.SetFlag(value, 1024);
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetLevel()
	{
		if (!IsPlaceholder())
		{
			switch (kind)
			{
				case MellaRio.AxisTypes.dgj:
				case MellaRio.AxisTypes.dgk:
				case MellaRio.AxisTypes.man:
					return optionSet.Order();
			}
		}
		return -1;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetLevelValue(int value)
	{
		EnsureNotPlaceholder();
		switch (kind)
		{
			case MellaRio.AxisTypes.dgj:
			case MellaRio.AxisTypes.dgk:
			case MellaRio.AxisTypes.man:
				if (IsKindPending())
				{
					optionSet.RawOrder = (short)value;
					sheet.owner.IsLocked = false;
				}
				break;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption2048Set()
	{
		if (IsPlaceholder() || IsSelectedInParent())
		{
			return false;
		}
		return optionSet.HasFlag(2048);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption2048(bool value)
	{
		EnsureNotPlaceholder();
		if (!IsSelectedInParent())
		{
			optionSet.SetFlag(value, 2048);
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption4096Set()
	{
		if (!IsOption2048Set())
		{
			return true;
		}
		return optionSet.HasFlag(4096);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption4096(bool value)
	{
		EnsureNotPlaceholder();
		if (IsOption2048Set())
		{
			optionSet.SetFlag(value, 4096);
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetSize()
	{
		if (IsPlaceholder() || IsSelectedInParent())
		{
			return 10;
		}
		if (limit > 0)
		{
			return limit;
		}
		return optionSet.Tier;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSize(int value)
	{
		EnsureNotPlaceholder();
		if (IsOption2048Set())
		{
			optionSet.Tier = (byte)value;
			sheet.owner.IsLocked = false;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetRank()
	{
		if (IsPlaceholder() || IsSelectedInParent())
		{
			return -1;
		}
		return optionSet.Priority();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetRank(int value)
	{
		EnsureNotPlaceholder();
		if (IsSelectedInParent())
		{
			return;
		}
		if (IsOption2048Set())
		{
			optionSet.RawPriority = (short)value;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CellKind2 GetStyle()
	{
		if (IsPlaceholder() || !IsSelectedInParent())
		{
			return default(CellKind2);
		}
		return attributes.Scope;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetStyle(CellKind2 value)
	{
		EnsureNotPlaceholder();
		if (IsSelectedInParent())
		{
			attributes.Scope = value;
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Alignment8 GetAlignment()
	{
		if (IsPlaceholder() || !IsSelectedInParent())
		{
			return Alignment8.General;
		}
		return attributes.Reference;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetAlignment(Alignment8 value)
	{
		EnsureNotPlaceholder();
		if (!IsSelectedInParent())
		{
			return;
		}
		sheet.owner.IsLocked = false;
		attributes.Reference = value;
		switch (value)
		{
			case Alignment8.General:
				attributes.Ordinal = 0;
				attributes.Rank = 0;
				return;
			case Alignment8.Right:
			case Alignment8.Justify:
			case Alignment8.CenterAcross:
			case Alignment8.Distributed:
				attributes.Kind = 10;
				return;
			case Alignment8.Fill:
			case Alignment8.Stretch:
				attributes.Kind = 10;
				attributes.Rank = 32763;
				return;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetStartIndex()
	{
		if (IsPlaceholder() || !IsSelectedInParent())
		{
			return 0;
		}
		return attributes.Ordinal;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetStartIndex(int value)
	{
		EnsureNotPlaceholder();
		if (!IsSelectedInParent())
		{
			return;
		}
		switch (attributes.Reference)
		{
			case Alignment8.Left:
			case Alignment8.Center:
			case Alignment8.Right:
			case Alignment8.Fill:
				sheet.owner.Cells().anyq(value);
				attributes.Ordinal = value;
				break;
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Width2 GetWidth()
	{
		if (IsPlaceholder() || !IsSelectedInParent())
		{
			return Width2.Unset;
		}
		if (attributes.Rank == 32764)
		{
			return Width2.Auto;
		}
		return Width2.Unset;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetWidth(Width2 value)
	{
		EnsureNotPlaceholder();
		if (IsSelectedInParent())
		{
			attributes.Rank = (short)value;
			sheet.owner.IsLocked = false;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetEndIndex()
	{
		if (IsPlaceholder() || !IsSelectedInParent())
		{
			return 0;
		}
		return attributes.Rank;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetEndIndex(int value)
	{
		EnsureNotPlaceholder();
		if (!IsSelectedInParent())
		{
			return;
		}
		switch (attributes.Reference)
		{
			case Alignment8.Left:
			case Alignment8.Center:
			case Alignment8.Right:
				sheet.owner.Cells().anyq(attributes.Ordinal).items.oqu(value);
				attributes.Rank = (short)value;
				break;
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public short GetOffset()
	{
		if (parent.extension != null)
		{
			return parent.extension.Flags;
		}
		return 32765;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(short value)
	{
		if (parent.extension != null)
		{
			parent.extension.Flags = value;
			sheet.owner.IsLocked = false;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetSpan()
	{
		if (IsPlaceholder())
		{
			return 0;
		}
		if (IsRootRecord())
		{
			return attributes.Kind;
		}
		return optionSet.Weight;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSpan(int value)
	{
		EnsureNotPlaceholder();
		if (!IsRootRecord())
		{
			optionSet.Title(null);
			optionSet.Weight = (short)value;
		}
		else
		{
			attributes.Alias(null);
			attributes.Kind = (short)value;
		}
		sheet.owner.IsLocked = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption64Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return (optionSet.Kind & 64) != 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption64(bool value)
	{
		if (!IsPlaceholder())
		{
			if (value)
			{
				optionSet.Kind |= 64;
			}
			else
			{
				optionSet.Kind &= 191;
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption128Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return (optionSet.Kind & 128) != 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption128(bool value)
	{
		if (!IsPlaceholder())
		{
			if (value)
			{
				optionSet.Kind |= 128;
			}
			else
			{
				optionSet.Kind &= 127;
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOption32Set()
	{
		if (IsPlaceholder())
		{
			return true;
		}
		return (optionSet.Kind & 32) != 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOption32Flag(bool value)
	{
		if (!IsPlaceholder())
		{
			if (value)
			{
				optionSet.Kind |= 32;
			}
			else
			{
				optionSet.Kind &= 223;
			}
		}
	}
	internal void SetCode(int value)
	{
		if (IsRootRecord())
		{
			attributes.Kind = (short)value;
		}
		else
		{
			optionSet.Weight = (short)value;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabelText()
	{
		string text = "";
		if (!IsPlaceholder())
		{
			if (IsRootRecord())
			{
				text = attributes.Alias();
			}
			else
			{
				text = optionSet.Title();
			}
		}
		if (text == null)
		{
			text = "";
		}
		return text;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabelText(string value)
	{
		EnsureNotPlaceholder();
		if (IsRootRecord())
		{
			attributes.Kind = 0;
			attributes.Alias(value);
		}
		else
		{
			optionSet.Weight = 0;
			optionSet.Title(value);
		}
		sheet.owner.IsLocked = false;
	}
	public bool HasItemAt(int position)
	{
		if (IsSelectedInParent())
		{
			return false;
		}
		if (items.Count() == 0)
		{
			return false;
		}
		return items.oqu(position).IsPrimary();
	}
	public void SetItemFlag(int position, bool value)
	{
		string encoded = "";
		int key = 17;
		string str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
		if (IsRootRecord())
		{
			throw new CriteriaException(StatusCode.dee, str);
		}
		items.oqu(position).SetPrimary(value);
	}
	public bool IsItemSet(int position)
	{
		if (IsSelectedInParent())
		{
			return false;
		}
		if (items.Count() == 0)
		{
			return false;
		}
		return items.oqu(position).IsVisible();
	}
	public void SetItemSetting(int position, bool value)
	{
		if (IsRootRecord())
		{
			string encoded = "";
			int key = 7;
			string str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
			throw new CriteriaException(StatusCode.dee, str);
		}
		items.oqu(position).SetVisible(value);
	}
	public void SetAllItems(bool value)
	{
		if (IsRootRecord())
		{
			string encoded = "";
			int key = 4;
			string str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
			throw new CriteriaException(StatusCode.dee, str);
		}
		for (int i = 0; i < items.Count(); i++)
		{
			items.oqu(i).SetVisible(value);
		}
	}
	public void SetNamedItem(string name, bool value)
	{
		if (IsRootRecord())
		{
			string encoded = "";
			int key = 0;
			string str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
			throw new CriteriaException(StatusCode.dee, str);
		}
		CellRecord4 record = items.oqu(name);
		if (record != null)
		{
			record.SetPrimary(value);
		}
	}
#if MELLARIO_PIVOTITEMTEXT_UNUSED
	// called by nothing built; CellRecord4.GetStringValue it reads is unsettled (the field list's Strings)
	[System.Runtime.CompilerServices.SpecialName]
	public string[] GetItemNames()
	{
		int num = items.Count();
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = items.oqu(i).GetStringValue();
			if (array[i] == null)
			{
				string encoded = "";
				int key = 3;
				array[i] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
			}
		}
		return array;
	}
#endif
	[System.Runtime.CompilerServices.SpecialName]
	public string[] GetSxItemNames()
	{
		if (sxCache == null)
		{
			return null;
		}
		if (sxCache.antf == null)
		{
			return null;
		}
		if (sxCache.antf.Count == 0)
		{
			if (sxCache.IsDirty())
			{
				return null;
			}
			if (sxCache.GetOwner().ItemStoreData != null)
			{
				sxCache.GetOwner().ItemStoreData.ReadRecord(sxCache);
			}
			if (sxCache.IsDirty())
			{
				return null;
			}
		}
		int count = sxCache.antf.Count;
		string[] array = new string[count];
		for (int i = 0; i < count; i++)
		{
			SharedState state = (SharedState)sxCache.antf[i];
			object payload = state.Payload;
			if (payload != null)
			{
				array[i] = payload.ToString();
			}
			else
			{
				string encoded = "";
				int key = 6;
				array[i] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
			}
		}
		return array;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetItemCount()
	{
		return items.Count();
	}
	public void AddSxItem(string name, string formula)
	{
		if (kind == MellaRio.AxisTypes.man || kind == MellaRio.AxisTypes.Data)
		{
			return;
		}
		PivotField2 owner = parent;
		if (parent == null)
		{
			owner = this;
		}
		PivotCache2 cache = owner.sheet.owner.Data;
		if (owner.sxCache.antf == null)
		{
			owner.sxCache.antf = new System.Collections.ArrayList();
		}
		FormulaCell4 cell = new FormulaCell4(cache, this, name, formula, kind, owner.sxCache.antf.Count);
		SharedState state = new SharedState();
		state.IsActive = true;
		state.Payload = name;
		owner.sxCache.antf.Add(state);
		cache.UpdateFieldTypes(GetIndex());
		if (cache.Items == null)
		{
			cache.Items = new EntryList2();
		}
		cache.Items.Add(cell);
		cell.SetFormula(GetParentIndex(), formula);
		if (parent != null && items != null)
		{
			CellRecord4 record = new CellRecord4(items);
			record.SetItemIndex(items.Count());
			items.Append(record);
			record.SetCalculated(true);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasChecked()
	{
		if (items != null)
		{
			for (int i = 0; i < items.Count(); i++)
			{
				if (items.oqu(i).IsCalculated())
				{
					return true;
				}
			}
		}
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetSelectionCount()
	{
		return flagSet.BitCount;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsFrozen()
	{
		return frozen;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsFrozen(bool value)
	{
		frozen = value;
	}
	private void EnsureNotPlaceholder()
	{
		if (IsPlaceholder())
		{
			string encoded = "";
			int key = 18;
			string str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(encoded, key);
			throw new CriteriaException(StatusCode.dee, str);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetSxIndex()
	{
		if (IsPlaceholder())
		{
			return -1;
		}
		if (IsSelectedInParent())
		{
			if (parent.sxCache != null)
			{
				return parent.sxCache.CountOtherParents();
			}
			return -1;
		}
		if (sxCache != null)
		{
			return sxCache.CountOtherParents();
		}
		return -1;
	}
}
