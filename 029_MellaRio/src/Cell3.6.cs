/*
 * Builds a new format node for this cell from a source shape and registers it with the workbook,
 * storing the returned index in Position. MergeInto copies only the attributes the source flags as
 * changed, group by group. It may also write the top, bottom, left and right border edges onto the
 * nodes of neighbouring cells. Commit takes a shorter path: it builds a node, lets a helper fill
 * it from the source under the given flags, and registers that node.
 */
#pragma warning disable 1591


internal partial class Cell3
{
	/// <summary>
	/// When A_1 is false, all of the work goes to UpdateCells. Only the true path builds a node
	/// here, and on that path a null A_0 returns without touching Position.
	/// </summary>
	public virtual void MergeInto(SheetShape A_0, bool A_1)
	{
		Workbook2 workbook;
		SheetShape merged;
		bool propagate;
		Cell3 above;
		SheetShape aboveShape;
		ShapeBorderEdge topFormat;
		Cell3 below;
		SheetShape belowShape;
		ShapeBorderEdge bottomFormat;
		Cell3 left;
		SheetShape leftShape;
		ShapeBorderEdge leftFormat;
		Cell3 right;
		SheetShape rightShape;
		ShapeBorderEdge rightFormat;
		// This test runs before the null check, so a null A_0 with A_1 false is still passed to
		// UpdateCells.
		if (!A_1)
		{
			UpdateCells(A_0);
			return;
		}
		if (A_0 == null)
		{
			return;
		}
		workbook = Workbook.Workbook;
		// The source gets the workbook's drawing if it has none, before any of its attributes are
		// read.
		if (A_0.Drawing() == null)
		{
			A_0.Drawing(workbook);
		}
		// The merged node starts as a copy attached at this cell's current index, so every
		// attribute that is not flagged keeps the value it already had.
		merged = new SheetShape(workbook);
		merged.Attach(workbook, ComputeIndex());
		if (A_0.IsSelectable())
		{
			if (A_0.HasChange(NodeFlag.HorizontalAlignment))
				merged.Category(A_0.Category());
			if (A_0.HasChange(NodeFlag.VerticalAlignment))
				merged.Kind(A_0.Kind());
			if (A_0.HasChange(NodeFlag.Indent))
				merged.Transparency(A_0.Transparency());
			if (A_0.HasChange(NodeFlag.WrapText))
				merged.HasShadow(A_0.HasShadow());
			if (A_0.HasChange(NodeFlag.ShrinkToFit))
				merged.IsLinked(A_0.IsLinked());
			if (A_0.HasChange(NodeFlag.Rotation))
				merged.Rotation(A_0.Rotation());
			if (A_0.HasChange(NodeFlag.ReadingOrder))
				merged.Mode(A_0.Mode());
		}
		if (A_0.IsLocked())
		{
			if (A_0.HasChange(NodeFlag.FontHeight))
				merged.ChildShapes().FontSizePoints(A_0.ChildShapes().FontSizePoints());
			if (A_0.HasChange(NodeFlag.FontColor))
			{
				merged.SetChangeFlag(NodeFlag.FontColor);
				merged.ChildShapes().ColorData.CopyFrom(A_0.ChildShapes().ColorData);
			}
			if (A_0.HasChange(NodeFlag.FontName))
				merged.ChildShapes().FontName(A_0.ChildShapes().FontName());
			if (A_0.HasChange(NodeFlag.FontBold))
				merged.ChildShapes().FontWeight(A_0.ChildShapes().FontWeight());
			if (A_0.HasChange(NodeFlag.FontItalic))
				merged.ChildShapes().IsItalic(A_0.ChildShapes().IsItalic());
			if (A_0.HasChange(NodeFlag.FontFamily))
			{
				merged.ChildShapes().vgh(A_0.ChildShapes().vgv());
				merged.ChildShapes().vgs(A_0.ChildShapes().vgo());
			}
			if (A_0.HasChange(NodeFlag.FontUnderline))
				merged.ChildShapes().FontFamily(A_0.ChildShapes().FontFamily());
			if (A_0.HasChange(NodeFlag.FontScript))
				merged.ChildShapes().ScriptOffset = A_0.ChildShapes().ScriptOffset;
			if (A_0.HasChange(NodeFlag.FontCharset))
				merged.ChildShapes().Charset = A_0.ChildShapes().Charset;
			if (A_0.HasChange(NodeFlag.FontStrikeout))
				merged.ChildShapes().Outlined(A_0.ChildShapes().HasNoOutline());
		}
		if (A_0.IsDisplayed())
		{
			// The propagate setting is read once and governs all four neighbour updates below.
			propagate = workbook.rdq().acyd().xhr();
			// An edge is copied only when it is flagged as changed and DiffersFrom, tested against
			// merged's current edge, returns false.
			if (A_0.HasChange(NodeFlag.TopBorder) && !A_0.TextBody()[BorderEdge.Top].DiffersFrom(merged.TextBody()[BorderEdge.Top]))
			{
				merged.TextBody()[BorderEdge.Top].Pattern(A_0.TextBody()[BorderEdge.Top].Pattern());
				merged.TextBody()[BorderEdge.Top].aybo.CopyFrom(A_0.TextBody()[BorderEdge.Top].aybo);
				// The Row > 0 guard means the first row never looks for a cell above it.
				if (Row > 0 && propagate)
				{
					above = Workbook.GetCellAt(Row - 1, (int)Column);
					if (above != null && above.IsValid)
					{
						aboveShape = above.NewNode();
						topFormat = A_0.TextBody()[BorderEdge.Top];
						// The neighbour's opposite edge always takes the pattern, but it takes the
						// colour data only when the pattern is nonzero.
						aboveShape.TextBody()[BorderEdge.Bottom].Pattern(topFormat.Pattern());
						if (topFormat.Pattern() != 0)
							aboveShape.TextBody()[BorderEdge.Bottom].aybo.CopyFrom(topFormat.aybo);
						// Each neighbour re-registers its own node here, before this cell's node
						// is registered at the end.
						above.ResolveIndex(aboveShape);
					}
				}
			}
			if (A_0.HasChange(NodeFlag.BottomBorder) && !A_0.TextBody()[BorderEdge.Bottom].DiffersFrom(merged.TextBody()[BorderEdge.Bottom]))
			{
				merged.TextBody()[BorderEdge.Bottom].Pattern(A_0.TextBody()[BorderEdge.Bottom].Pattern());
				merged.TextBody()[BorderEdge.Bottom].aybo.CopyFrom(A_0.TextBody()[BorderEdge.Bottom].aybo);
				// The guard keeps Row + 1 at or below 1048575. For example, Row 1048574 updates
				// row 1048575, while Row 1048575 skips the neighbour.
				if (Row < 1048575 && propagate)
				{
					below = Workbook.GetCellAt(Row + 1, (int)Column);
					if (below != null && below.IsValid)
					{
						belowShape = below.NewNode();
						bottomFormat = A_0.TextBody()[BorderEdge.Bottom];
						belowShape.TextBody()[BorderEdge.Top].Pattern(bottomFormat.Pattern());
						if (bottomFormat.Pattern() != 0)
							belowShape.TextBody()[BorderEdge.Top].aybo.CopyFrom(bottomFormat.aybo);
						below.ResolveIndex(belowShape);
					}
				}
			}
			if (A_0.HasChange(NodeFlag.LeftBorder) && !A_0.TextBody()[BorderEdge.Left].DiffersFrom(merged.TextBody()[BorderEdge.Left]))
			{
				merged.TextBody()[BorderEdge.Left].Pattern(A_0.TextBody()[BorderEdge.Left].Pattern());
				merged.TextBody()[BorderEdge.Left].aybo.CopyFrom(A_0.TextBody()[BorderEdge.Left].aybo);
				if (Column > 0 && propagate)
				{
					left = Workbook.GetCellAt(Row, Column - 1);
					if (left != null && left.IsValid)
					{
						leftShape = left.NewNode();
						leftFormat = A_0.TextBody()[BorderEdge.Left];
						leftShape.TextBody()[BorderEdge.Right].Pattern(leftFormat.Pattern());
						if (leftFormat.Pattern() != 0)
							leftShape.TextBody()[BorderEdge.Right].aybo.CopyFrom(leftFormat.aybo);
						left.ResolveIndex(leftShape);
					}
				}
			}
			if (A_0.HasChange(NodeFlag.RightBorder) && !A_0.TextBody()[BorderEdge.Right].DiffersFrom(merged.TextBody()[BorderEdge.Right]))
			{
				merged.TextBody()[BorderEdge.Right].Pattern(A_0.TextBody()[BorderEdge.Right].Pattern());
				merged.TextBody()[BorderEdge.Right].aybo.CopyFrom(A_0.TextBody()[BorderEdge.Right].aybo);
				// In the same way, Column 16382 updates column 16383, and Column 16383 skips the
				// neighbour.
				if (Column < 16383 && propagate)
				{
					right = Workbook.GetCellAt(Row, Column + 1);
					if (right != null && right.IsValid)
					{
						rightShape = right.NewNode();
						rightFormat = A_0.TextBody()[BorderEdge.Right];
						rightShape.TextBody()[BorderEdge.Left].Pattern(rightFormat.Pattern());
						if (rightFormat.Pattern() != 0)
							rightShape.TextBody()[BorderEdge.Left].aybo.CopyFrom(rightFormat.aybo);
						right.ResolveIndex(rightShape);
					}
				}
			}
			// Diagonal edges skip the DiffersFrom test and are never pushed to neighbours.
			if (A_0.HasChange(NodeFlag.DiagonalUpBorder))
			{
				merged.TextBody()[BorderEdge.DiagonalUp].Pattern(A_0.TextBody()[BorderEdge.DiagonalUp].Pattern());
				merged.TextBody()[BorderEdge.DiagonalUp].aybo.CopyFrom(A_0.TextBody()[BorderEdge.DiagonalUp].aybo);
			}
			if (A_0.HasChange(NodeFlag.DiagonalDownBorder))
			{
				merged.TextBody()[BorderEdge.DiagonalDown].Pattern(A_0.TextBody()[BorderEdge.DiagonalDown].Pattern());
				merged.TextBody()[BorderEdge.DiagonalDown].aybo.CopyFrom(A_0.TextBody()[BorderEdge.DiagonalDown].aybo);
			}
		}
		if (A_0.IsPrintable() && A_0.HasChange(NodeFlag.NumberFormat))
		{
			// The value is set first so that HasNumericFormat reflects the newly copied format
			// when it decides the generated flag.
			merged.SetValue(A_0.Level(), A_0.RawText());
			merged.SetIsGenerated(merged.HasNumericFormat());
		}
		if (A_0.IsGrouped())
		{
			// The grouped flag is set even when neither fill attribute is flagged as changed.
			merged.IsGrouped(true);
			if (A_0.HasChange(NodeFlag.FillPattern))
				merged.Placement(A_0.Placement());
			if (A_0.HasChange(NodeFlag.BackgroundFill))
			{
				merged.BackgroundFill.CopyFrom(A_0.BackgroundFill);
				merged.SetChangeFlag(NodeFlag.BackgroundFill);
			}
			if (A_0.HasChange(NodeFlag.ForegroundFill))
			{
				merged.ForegroundFill.CopyFrom(A_0.ForegroundFill);
				merged.SetChangeFlag(NodeFlag.ForegroundFill);
			}
		}
		if (A_0.IsSelected())
		{
			if (A_0.HasChange(NodeFlag.Hidden))
				merged.IsEditable(A_0.IsEditable());
			if (A_0.HasChange(NodeFlag.Locked))
				merged.IsEnabled(A_0.IsEnabled());
		}
		// The node returned by yok is registered with the workbook, and its index becomes this
		// cell's Position.
		Position = Workbook.Workbook.rff().yok(merged);
	}
	/// <summary>
	/// Unlike MergeInto, a null source here resets Position to -1 instead of leaving it unchanged.
	/// </summary>
	public virtual void Commit(SheetShape A_0, FeatureFlags A_1)
	{
		SheetShape node;
		if (A_0 == null)
		{
			Position = -1;
			return;
		}
		if (A_0.Drawing() == null)
			A_0.Drawing(Workbook.Workbook);
		node = BuildNode();
		// The helper combines A_0 into the freshly built node under the flags in A_1, and the
		// result is registered on the next line.
		TextHelper.ayjn(A_0, node, A_1);
		Position = Workbook.Workbook.rff().yok(node);
	}
}
