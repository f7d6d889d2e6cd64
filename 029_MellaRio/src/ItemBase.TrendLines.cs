// Written from its caller: the chart writer EntryIndexer.WriteGradientFill (WriteRecordTable) gives each trendline
// of a source series to the output series' trendline list (CellItem.EntriesRef(), IItemCollection) and sets it through
// ItemBase. The members stand under the names of PageView (ChartSeriesGroup's trendline, which implements them as they are);
// DrawingItem (ChartSeries2's trendline) holds the same values under its own names, in the same order, as its renderer
// SeriesRenderer reads them the way ChartRenderer4 reads PageView's: the auto-name flag (Modified / IsDirty), the name
// (Label / Text), the line (Border), the polynomial order (Row), the moving-average period (Column / Level), the forward and
// backward forecast (Width / OffsetX: maximum + forward; Angle / Zoom: minimum - backward), the label (ContentStream /
// ExposeRenderer), the intercept (Height / OffsetY, which marks it set), the equation and R-squared flags
// (IsVisible / IsEnabled, Locked / Hidden) and the order (Order / Position).
internal partial interface ItemBase
{
	void SetIsDirty(bool value);

	void SetText(string value);

	BorderWriter GetBorder();

	void SetRow(int value);

	void SetLevel(int value);

	void SetOffsetX(double value);

	void SetZoom(double value);

	IWorkbookStream ExposeRenderer();

	void SetOffsetY(double value);

	void SetIsEnabled(bool value);

	void SetHidden(bool value);

	void SetPosition(int value);
}

internal partial class DrawingItem
{
	void ItemBase.SetIsDirty(bool value)
	{
		Modified = value;
	}

	void ItemBase.SetText(string value)
	{
		Label = value;
	}

	BorderWriter ItemBase.GetBorder()
	{
		return Border;
	}

	void ItemBase.SetRow(int value)
	{
		Row = value;
	}

	void ItemBase.SetLevel(int value)
	{
		Column = value;
	}

	void ItemBase.SetOffsetX(double value)
	{
		Width = value;
	}

	void ItemBase.SetZoom(double value)
	{
		Angle = value;
	}

	IWorkbookStream ItemBase.ExposeRenderer()
	{
		return ContentStream;
	}

	void ItemBase.SetOffsetY(double value)
	{
		Height = value;
	}

	void ItemBase.SetIsEnabled(bool value)
	{
		IsVisible = value;
	}

	void ItemBase.SetHidden(bool value)
	{
		Locked = value;
	}

	void ItemBase.SetPosition(int value)
	{
		Order = value;
	}
}

internal partial class DrawingItemCollection
{
	int IItemCollection.Add(TrendType type)
	{
		return AddItem(type);
	}
}
