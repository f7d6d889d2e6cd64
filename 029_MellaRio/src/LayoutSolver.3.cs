internal partial struct LayoutSolver
{
	/// <summary>
	/// Splits the renderer's series into primary-axis and secondary-axis groups and normalizes
	/// every series' token kind. It then checks that each axis group holds a single kind. If no
	/// series is on the primary axis, it returns before any kind is reset.
	/// </summary>
	internal static string ExtractSheetText(PageRenderer2 renderer)
	{
		SegmentCollection perSheet = renderer.Sheets();
		SegmentCollection primary = new SegmentCollection(renderer);
		SegmentCollection secondary = new SegmentCollection(renderer);
		foreach (DataSeries2 current in perSheet)
		{
			if (current.GetAxisKind() == AxisKind.Primary)
			{
				primary.Add(current);
			}
			else
			{
				secondary.Add(current);
			}
		}
		if (primary.Count == 0)
		{
			return "";
		}
		// The reset covers every series on both axes and runs before the kind comparisons below.
		// Those comparisons therefore see normalized kinds, for example Line for a Clustered
		// series.
		ResetCellTypes(perSheet);
		// The first primary series sets the kind for its axis. With primary kinds Line, Line, Bar,
		// the Bar series is switched to the secondary axis and added to the secondary group. It is
		// not removed from the primary collection.
		DataSeries2 result = primary.GetItem(0);
		for (int i = 1; i < primary.Count; i++)
		{
			DataSeries2 item = primary.GetItem(i);
			if (item.GetTokenKind() != result.GetTokenKind())
			{
				item.SetAxisKind(AxisKind.Secondary);
				secondary.Add(item);
			}
		}
		DataSeries2 reference = new DataSeries2(renderer, null, TokenKind5.Line);
		// When nothing is on the secondary axis, the right and bottom margins are hidden and their
		// titles cleared. In that case the default Line reference below is never compared, because
		// the loop does not run.
		if (secondary.Count > 0)
		{
			reference = secondary.GetItem(0);
		}
		else
		{
			renderer.RightMargin().SetVisible(false);
			renderer.RightMargin().Title().SetText("");
			renderer.BottomMargin().SetVisible(false);
			renderer.BottomMargin().Title().SetText("");
		}
		// Starts at 1 because index 0 is the reference itself.
		for (int i = 1; i < secondary.Count; i++)
		{
			DataSeries2 item = secondary.GetItem(i);
			if (item.GetTokenKind() != reference.GetTokenKind())
			{
				return "";
			}
		}
		return "";
	}

	/// <summary>
	/// Restores each series to its original kind, then collapses that kind to a base kind of its
	/// family. For example, ConeStacked becomes LineStacked, Bubble becomes Scatter, and
	/// AreaStacked becomes Area.
	/// </summary>
	private static void ResetCellTypes(SegmentCollection items)
	{
		foreach (DataSeries2 item in items)
		{
			// Because this assignment comes first, a kind with no case below keeps its original
			// kind rather than whatever kind was set before.
			item.SetTokenKind(item.OriginalTokenKind());
			TokenKind5 kind = item.OriginalTokenKind();
			switch (kind)
			{
			case TokenKind5.Clustered:
			case TokenKind5.Line:
			case TokenKind5.Cylinder:
			case TokenKind5.Cone:
				item.SetTokenKind(TokenKind5.Line);
				break;
			case TokenKind5.Stacked:
			case TokenKind5.LineStacked:
			case TokenKind5.CylinderStacked:
			case TokenKind5.ConeStacked:
				item.SetTokenKind(TokenKind5.LineStacked);
				break;
			case TokenKind5.StackedPercent:
			case TokenKind5.LineStackedPercent:
			case TokenKind5.CylinderStackedPercent:
			case TokenKind5.ConeStackedPercent:
				item.SetTokenKind(TokenKind5.LineStackedPercent);
				break;
			case TokenKind5.Depth:
				item.SetTokenKind(TokenKind5.Depth);
				break;
			case TokenKind5.Bar:
				item.SetTokenKind(TokenKind5.Bar);
				break;
			case TokenKind5.BarStacked:
				item.SetTokenKind(TokenKind5.BarStacked);
				break;
			case TokenKind5.Area:
			case TokenKind5.AreaStacked:
				item.SetTokenKind(TokenKind5.Area);
				break;
			case TokenKind5.Pie:
				item.SetTokenKind(TokenKind5.Pie);
				break;
			case TokenKind5.PieExploded:
				item.SetTokenKind(TokenKind5.PieExploded);
				break;
			case TokenKind5.Scatter:
			case TokenKind5.ScatterLines:
			case TokenKind5.Bubble:
				item.SetTokenKind(TokenKind5.Scatter);
				break;
			case TokenKind5.Radar:
			case TokenKind5.RadarMarkers:
			case TokenKind5.RadarFilled:
			case TokenKind5.RadarLines:
			case TokenKind5.RadarSmooth:
				item.SetTokenKind(TokenKind5.Radar);
				break;
			case TokenKind5.Stock:
			case TokenKind5.StockVolume:
				item.SetTokenKind(TokenKind5.Stock);
				break;
			case TokenKind5.StockOpen:
				item.SetTokenKind(TokenKind5.StockOpen);
				break;
			case TokenKind5.Surface:
			case TokenKind5.SurfaceWireframe:
			case TokenKind5.SurfaceContour:
			case TokenKind5.SurfaceContourWireframe:
			case TokenKind5.SurfaceTop:
				item.SetTokenKind(TokenKind5.Surface);
				break;
			}
		}
	}

	/// <summary>
	/// Adjusts labels and margins for each series according to its kind, then sets surface flags on
	/// the axis scales. Scatter and Radar series hide the margins on their side and clear those
	/// margins' borders and fills: right and bottom for non-primary series, left and top for
	/// primary ones. Stock series instead make that side's margin horizontal and clear its titles.
	/// </summary>
	private static void SyncSheetState(PageRenderer2 renderer, SegmentCollection primary, SegmentCollection secondary)
	{
		SegmentCollection perSheet = renderer.Sheets();
		foreach (DataSeries2 current in perSheet)
		{
			// Surface and Area series keep their label position, and every other kind gets
			// centered labels.
			if (current.GetTokenKind() != TokenKind5.Surface && current.GetTokenKind() != TokenKind5.Area)
			{
				current.Labels().SetPosition(LabelPosition3.Center);
			}
			TokenKind5 dimensionId = current.GetTokenKind();
			switch (dimensionId)
			{
			case TokenKind5.Scatter:
			case TokenKind5.Radar:
				// Only series with a custom layout are marked pending, but the renderer's dirty
				// flag is cleared for every Scatter or Radar series.
				if (current.HasCustomLayout())
				{
					current.SetLayoutPending(true);
				}
				renderer.IsLayoutDirty(false);
				if (current.GetAxisKind() != AxisKind.Primary)
				{
					renderer.RightMargin().SetVisible(false);
					renderer.RightMargin().Title().SetText("");
					renderer.BottomMargin().SetVisible(false);
					renderer.BottomMargin().Title().SetText("");
					renderer.RightMargin().Border().SetFillMode(FillMode3.None);
					renderer.RightMargin().Fill().SetFillMode(FillMode3.None);
					renderer.BottomMargin().Border().SetFillMode(FillMode3.None);
					renderer.BottomMargin().Fill().SetFillMode(FillMode3.None);
				}
				else
				{
					renderer.LeftMargin().SetVisible(false);
					renderer.LeftMargin().Title().SetText("");
					renderer.TopMargin().SetVisible(false);
					renderer.TopMargin().Title().SetText("");
					renderer.LeftMargin().Border().SetFillMode(FillMode3.None);
					renderer.LeftMargin().Fill().SetFillMode(FillMode3.None);
					renderer.TopMargin().Border().SetFillMode(FillMode3.None);
					renderer.TopMargin().Fill().SetFillMode(FillMode3.None);
				}
				break;
			case TokenKind5.Stock:
			case TokenKind5.StockOpen:
				renderer.IsLayoutDirty(false);
				if (current.GetAxisKind() != AxisKind.Primary)
				{
					renderer.RightMargin().SetOrientation(Orientation2.Horizontal);
					renderer.RightMargin().Title().SetText("");
					renderer.BottomMargin().Title().SetText("");
					renderer.RightMargin().Border().SetFillMode(FillMode3.None);
					renderer.RightMargin().Fill().SetFillMode(FillMode3.None);
				}
				else
				{
					renderer.LeftMargin().SetOrientation(Orientation2.Horizontal);
					renderer.LeftMargin().Title().SetText("");
					renderer.TopMargin().Title().SetText("");
					renderer.LeftMargin().Border().SetFillMode(FillMode3.None);
					renderer.LeftMargin().Fill().SetFillMode(FillMode3.None);
				}
				break;
			}
		}
		// When the left margin is shared, all series are evaluated against it. The right margin
		// then copies its mixed flag and auto-layout setting so the two stay in step. Otherwise
		// each axis group updates its own margin.
		if (renderer.LeftMargin().IsShared)
		{
			UpdateCellFlags(perSheet, renderer.LeftMargin());
			renderer.RightMargin().IsMixed = renderer.LeftMargin().IsMixed;
			renderer.RightMargin().AutoLayout(renderer.LeftMargin().AutoLayout());
			return;
		}
		UpdateCellFlags(primary, renderer.LeftMargin());
		UpdateCellFlags(secondary, renderer.RightMargin());
	}

	/// <summary>
	/// Scans the group once. A group made only of Surface series turns off the scale's auto layout,
	/// while a group mixing Surface with other kinds sets IsMixed. An empty group, or one without
	/// Surface, leaves the scale unchanged, and neither flag is ever set back here.
	/// </summary>
	private static void UpdateCellFlags(SegmentCollection items, AxisScale3 scale)
	{
		bool hasSurface = false;
		bool hasOther = false;
		foreach (DataSeries2 current in items)
		{
			if (current.GetTokenKind() != TokenKind5.Surface)
			{
				hasOther = true;
			}
			else
			{
				hasSurface = true;
			}
		}
		if (hasSurface && !hasOther)
		{
			scale.AutoLayout(false);
		}
		if (hasSurface && hasOther)
		{
			scale.IsMixed = true;
		}
	}

	/// <summary>
	/// Only a Solid-filled surface receives the value, stored as a double in its state. Other fill
	/// modes leave the state untouched.
	/// </summary>
	private static void SetNumericValue(CanvasSurface surface, int value)
	{
		if (surface.GetFillMode() != FillMode3.Solid)
		{
			return;
		}
		LayoutState state = surface.State();
		state.SetValue((double)value);
	}
}
