using MellaRio.Core.Spreadsheet.Collections;

internal class Cell2
{
	internal int kind;

#if MELLARIO_UNSETTLED_INSERTOPTIONS // type held by no folder; the field is set and read by no file
	internal InsertOptions sheet;
#endif

	internal int extra;

	internal int width;

	internal int position;

	internal CellRangeState cursor;

	internal string TextValue;

	internal string labelValue;

	internal int index;

	internal string title;

	internal Cell2(SheetContext context)
	{
		int textId = 18;
		position = -1;
		index = -1;
		cursor = new CellRangeState(context.Worksheet, this);
		cursor.SetAddress(RecordTableEnumerator.b("", textId));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellRangeState Cursor()
	{
		return cursor;
	}

#if MELLARIO_UNSETTLED_INSERTOPTIONS // called by no file
	[System.Runtime.CompilerServices.SpecialName]
	public InsertOptions GetSheet()
	{
		return sheet;
	}
#endif

	[System.Runtime.CompilerServices.SpecialName]
	public int Kind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		CellRangeState style = Cursor();
		if (style == null)
		{
			return TextValue;
		}
		StyleEntryCollection formats = style.Cells;
		StyleEntry2 state = formats.GetEntry(0);
		ChartType2 changeKind = state.Kind();
		if (changeKind == ChartType2.Custom)
		{
			CriteriaCollection items = (CriteriaCollection)state.Value();
			Binding item = items.GetCriteria(0);
			return item.Value.ToString();
		}
		if (changeKind != ChartType2.Top10)
		{
			return TextValue;
		}
		ItemState span = (ItemState)state.Value();
		return CellTokenMapper.ToInvariantString(span.Priority);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		CellRangeState style = Cursor();
		if (style != null)
		{
			StyleEntryCollection formats = style.Cells;
			StyleEntry2 state = formats.GetEntry(0);
			ChartType2 changeKind = state.Kind();
			if (changeKind == ChartType2.Custom)
			{
				CriteriaCollection items = (CriteriaCollection)state.Value();
				Binding item = items.GetCriteria(0);
				item.Value = value;
			}
			else if (changeKind == ChartType2.Top10)
			{
				ItemState span = (ItemState)state.Value();
				span.Priority = CellTokenMapper.ParseInt32(value);
			}
		}
		TextValue = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		CellRangeState style = Cursor();
		if (style == null)
		{
			return labelValue;
		}
		StyleEntryCollection formats = style.Cells;
		StyleEntry2 state = formats.GetEntry(0);
		ChartType2 changeKind = state.Kind();
		if (changeKind != ChartType2.Custom)
		{
			return labelValue;
		}
		CriteriaCollection items = (CriteriaCollection)state.Value();
		if (items.Count <= 1)
		{
			return labelValue;
		}
		Binding item = items.GetCriteria(1);
		return item.Value.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		CellRangeState style = Cursor();
		if (style != null)
		{
			StyleEntryCollection formats = style.Cells;
			StyleEntry2 state = formats.GetEntry(0);
			ChartType2 changeKind = state.Kind();
			if (changeKind == ChartType2.Custom)
			{
				CriteriaCollection items = (CriteriaCollection)state.Value();
				if (items.Count > 1)
				{
					Binding item = items.GetCriteria(1);
					item.Value = value;
				}
			}
			else if (changeKind == ChartType2.Top10)
			{
				ItemState span = (ItemState)state.Value();
				span.Priority = CellTokenMapper.ParseInt32(value);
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
