using MellaRio.Core.Spreadsheet.Collections;

internal class Cell2
{
	internal int kind;

	internal InsertOptions sheet;

	internal int extra;

	internal int width;

	internal int position;

	internal CellRangeStyle cursor;

	internal string TextValue;

	internal string labelValue;

	internal int index;

	internal string title;

	internal Cell2(SheetContext context)
	{
		int textId = 18;
		position = -1;
		index = -1;
		cursor = new CellRangeStyle(context, this);
		cursor.Address = RecordTableEnumerator.b("", textId);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellRangeStyle Cursor()
	{
		return cursor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public InsertOptions GetSheet()
	{
		return sheet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Kind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		CellRangeStyle style = Cursor();
		if (style == null)
		{
			return TextValue;
		}
		EntryCollection2 formats = style.FormatList();
		SheetCellState state = formats[0];
		CellChangeKind changeKind = state.Kind;
		if (changeKind == CellChangeKind.Items)
		{
			FilterCollection2 items = (FilterCollection2)state.Content();
			ArrayItem item = items[0];
			return item.img().ToString();
		}
		if (changeKind != CellChangeKind.Span)
		{
			return TextValue;
		}
		CellSpanInfo span = (CellSpanInfo)state.Content();
		return CellTokenMapper.ToInvariantString(span.frw());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		CellRangeStyle style = Cursor();
		if (style != null)
		{
			EntryCollection2 formats = style.FormatList();
			SheetCellState state = formats[0];
			CellChangeKind changeKind = state.Kind;
			if (changeKind == CellChangeKind.Items)
			{
				FilterCollection2 items = (FilterCollection2)state.Content();
				ArrayItem item = items[0];
				item.imf(value);
			}
			else if (changeKind == CellChangeKind.Span)
			{
				CellSpanInfo span = (CellSpanInfo)state.Content();
				span.frw(CellTokenMapper.ParseInt32(value));
			}
		}
		TextValue = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		CellRangeStyle style = Cursor();
		if (style == null)
		{
			return labelValue;
		}
		EntryCollection2 formats = style.FormatList();
		SheetCellState state = formats[0];
		CellChangeKind changeKind = state.Kind;
		if (changeKind != CellChangeKind.Items)
		{
			return labelValue;
		}
		FilterCollection2 items = (FilterCollection2)state.Content();
		if (items.Count <= 1)
		{
			return labelValue;
		}
		ArrayItem item = items[1];
		return item.img().ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		CellRangeStyle style = Cursor();
		if (style != null)
		{
			EntryCollection2 formats = style.FormatList();
			SheetCellState state = formats[0];
			CellChangeKind changeKind = state.Kind;
			if (changeKind == CellChangeKind.Items)
			{
				FilterCollection2 items = (FilterCollection2)state.Content();
				if (items.Count > 1)
				{
					ArrayItem item = items[1];
					item.imf(value);
				}
			}
			else if (changeKind == CellChangeKind.Span)
			{
				CellSpanInfo span = (CellSpanInfo)state.Content();
				span.frw(CellTokenMapper.ParseInt32(value));
			}
		}
		labelValue = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWidth(int value)
	{
		width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Index()
	{
		return index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(int value)
	{
		index = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Title()
	{
		return title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		title = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Position()
	{
		return position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPosition(int value)
	{
		position = value;
	}
}
