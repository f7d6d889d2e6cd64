using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRangeScanner
{
	public string PendingName
	{
		set
		{
			Tag = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return AllowEdit;
		}
		set
		{
			AllowEdit = value;
		}
	}

	public bool Locked
	{
		get
		{
			return AllowSort;
		}
		set
		{
			AllowSort = value;
		}
	}

	private string Caption
	{
		get
		{
			return Charts.Comments;
		}
		set
		{
			Charts.Comments = value;
		}
	}

	private string Title
	{
		get
		{
			return Charts.Keywords;
		}
		set
		{
			Charts.Keywords = value;
		}
	}

	private string Subtitle
	{
		get
		{
			return Charts.Subject;
		}
		set
		{
			Charts.Subject = value;
		}
	}

	public EntryCollection8 GetReader
	{
		get
		{
			if (Options == null)
			{
				Options = new EntryCollection8(this, Book.rob);
			}
			return Options;
		}
	}

	public XLSXVisibility Flag
	{
		get
		{
			if ((Charts.Options & 1) == 1)
			{
				return XLSXVisibility.Hidden;
			}
			return XLSXVisibility.Visible;
		}
		set
		{
			switch (value)
			{
			case XLSXVisibility.Visible:
				Charts.Options &= 65534;
				break;
			case XLSXVisibility.Hidden:
				Charts.Options |= 1;
				break;
			}
		}
	}

	public int Level3
	{
		get
		{
			return (Charts.Options & 30) >> 1;
		}
		set
		{
			ushort mask = 30;
			Charts.Options &= (ushort)~mask;
			Charts.Options |= (ushort)(value << 1);
		}
	}

	public string Status
	{
		get
		{
			return Charts.Company;
		}
		set
		{
			Charts.Company = value;
		}
	}

	public bool Expanded
	{
		get
		{
			return Data.HasFlag(1);
		}
		set
		{
			Data.SetFlag(value, 1);
		}
	}

	public bool HasContent
	{
		get
		{
			if (Data != null)
			{
				return Data.OptionFlag;
			}
			return false;
		}
	}

	public bool ApplyExpanded
	{
		set
		{
			if (Data != null)
			{
				Data.OptionFlag = value;
			}
		}
	}

	public bool IsSelected4
	{
		get
		{
			return IsSelected;
		}
	}

	public bool IsSelected2
	{
		set
		{
			IsSelected = value;
		}
	}

	public string[] Segments
	{
		get
		{
			return BuildSegments();
		}
		set
		{
			LoadSegments(value);
		}
	}

	private void ParseSegment(ReferenceToken2 token, string text)
	{
		int key = 4;
		if (token == null)
		{
			return;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", key)) == -1 || text.IndexOf(RecordTableEnumerator.b("", key)) != -1)
		{
			string sheetName = "";
			int first = text.IndexOf(RecordTableEnumerator.b("", key));
			int second = text.IndexOf(RecordTableEnumerator.b("", key));
			if (first != -1)
			{
				if (second == -1)
				{
					sheetName = text.Substring(0, first);
				}
				else
				{
					sheetName = text.Substring(1, first - 1);
				}
			}
			Worksheet2 sheet = Book.rob.Document().adbc().FindByName(sheetName);
			if (sheet == null)
			{
				return;
			}
			CellRange6 range = sheet.Context().ResolveAddress(text);
			token.Area = range;
			token.SecondArea = range;
			token.Name = range.SheetData();
			return;
		}
		if (token.Area != null)
		{
			token.Area = Book.rob.Document().adbc().rft().ouo(text.Substring(1)).GetRange();
		}
		token.Literal = text.Substring(1);
		token.SecondArea = token.Area;
		token.Name = token.Area.SheetData();
	}

	public void LoadSegments(string[] segments)
	{
		int key = 3;
		bool shared = false;
		for (int index = 0; index < segments.Length; index++)
		{
			string segment = segments[index];
			if (segment == null)
			{
				continue;
			}
			WorkbookContext context = Book.rob.Document().adbc();
			for (int sheetIndex = 0; sheetIndex < context.Count; sheetIndex++)
			{
				Worksheet2 sheet = context.rgm(sheetIndex);
				for (int i = 0; i < sheet.Colors2().Count; i++)
				{
					CellRangeScanner other = sheet.Colors2().roc(i);
					if (other != this && other.Data == Data)
					{
						shared = true;
						break;
					}
				}
			}
			if (shared)
			{
				Data.Workbook.IdCounter++;
				PivotCache2 copy = new PivotCache2(Data.Workbook, Data.Workbook.IdCounter, Book.rob);
				copy.CopyFrom(Data);
				Data = copy;
				Data.Workbook.AppendEntry(copy);
			}
			if (Data.Areas == null)
			{
				if (segment.IndexOf(RecordTableEnumerator.b("", key)) != -1 && segment.IndexOf(RecordTableEnumerator.b("", key)) == -1)
				{
					Data.Alias = segment.Substring(1);
				}
			}
			else if (index < Data.Areas.Length)
			{
				ParseSegment(Data.Areas[index], segment);
			}
		}
	}

	public string[] BuildSegments()
	{
		if (Data == null)
		{
			return null;
		}
		if (Data.SourceKind != SourceKind.Worksheet && Data.SourceKind != SourceKind.Consolidation)
		{
			return null;
		}
		if (Data.Areas == null)
		{
			return null;
		}
		return Data.GetReferences();
	}

	public void FillItemList()
	{
		int key = 3;
		if (Data == null)
		{
			throw new CriteriaException(StatusCode.InvalidSource, RecordTableEnumerator.b("", key));
		}
		if (Data.Areas == null)
		{
			return;
		}
		for (int index = 0; index < Data.Areas.Length; index++)
		{
			CellRange6 second = Data.Areas[index].SecondArea;
			Data.LoadFromRange(Data.Areas[index].FormatRange());
			ArrayList fields = new ArrayList();
			if (Data.ajng != null)
			{
				Data.CollectFields(fields);
			}
			if (second != null)
			{
				RangeBounds bounds = Data.Areas[index].Area.Bounds;
				if (!bounds.Equals(second.Bounds))
				{
					ReconcileRecords(Data.Areas[index].Area.Bounds);
					continue;
				}
			}
			if (Cells().anyp() != Data.FieldCount + fields.Count)
			{
				ReconcileRecords(Data.Areas[index].Area.Bounds);
			}
		}
		RefreshCells();
		int count = Items.Count;
		ArrayList removed = new ArrayList();
		for (int itemIndex = 0; itemIndex < count; itemIndex++)
		{
			SheetCursor cursor = Items[itemIndex];
			if (cursor.flags.items.Count <= 0)
			{
				continue;
			}
			for (int formatIndex = 0; formatIndex < cursor.flags.items.Count; formatIndex++)
			{
				CellFormat6 format = (CellFormat6)cursor.flags.items[formatIndex];
				if (format == null)
				{
					continue;
				}
				ushort span = format.Span();
				if (span == 65534 || cursor.flags.items.Count <= 0 || format.Items.Count <= 0)
				{
					continue;
				}
				if (Cells().anyq(span).sxCache == null || Cells().anyq(span).sxCache.antf.Count <= 1)
				{
					continue;
				}
				removed.Add(Items[itemIndex]);
				break;
			}
		}
		foreach (SheetCursor cursor in removed)
		{
			Items.RemoveItem(cursor);
		}
	}

	public void RunUpdate()
	{
		SheetRecordWriter writer = new SheetRecordWriter(this);
		writer.RebuildAll();
	}

	internal void UpdateTarget(SheetContext context, string name)
	{
		SheetRecordWriter writer = new SheetRecordWriter(this);
		writer.UpdatePivotCache(context, name);
	}

	public void Commit()
	{
		SheetRecordWriter writer = new SheetRecordWriter(this);
		writer.RefreshCaches();
	}

	public void Apply(CellFormat7 format)
	{
		SheetRecordWriter writer = new SheetRecordWriter(this);
		writer.EmitAnnotation(format);
	}

	// called by nothing built; SheetRecordWriter.LayoutCell (one cell's format as a pivot area) is held nowhere
#if MELLARIO_APPLYRANGE_UNUSED
	public void ApplyRange(int row, int column, CellFormat7 format)
	{
		SheetRecordWriter writer = new SheetRecordWriter(this);
		writer.LayoutCell(row, column, format);
	}
#endif

	internal bool CanMoveRows(int index, int count)
	{
		int key = 12;
		if (count < 0 && index <= BaseIndex && index - count - 1 >= FirstRow)
		{
			return true;
		}
		if (index <= BaseIndex)
		{
			BaseIndex += count;
			AnchorLeft += count;
			AnchorRight += count;
			FirstRow += count;
			return false;
		}
		if (index <= FirstRow)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		return false;
	}

	internal bool CanMoveColumns(int index, int count)
	{
		int key = 17;
		if (count < 0 && index <= BaseColumn && index - count - 1 >= ColumnSpan)
		{
			return true;
		}
		if (index <= BaseColumn)
		{
			BaseColumn += count;
			AnchorBottom += count;
			ColumnSpan += count;
			return false;
		}
		if (index <= FirstRow)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		return false;
	}
}
