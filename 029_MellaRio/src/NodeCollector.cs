/*
 * Walks a worksheet and the parts it owns, such as layer states, borders, cells, validation
 * regions, shapes, fonts and styles, and gathers their colors into one caller-supplied ArrayList.
 * Every Collect overload funnels into AddColorIfAbsent, so the list holds each RGB value once, in
 * the order it was first found. Parts that are null, unset, automatic or not custom add nothing.
 */
using System.Collections;
using System.Drawing;

internal class NodeCollector
{
	/// <summary>
	/// Children are gathered before the shape's own colors. A mirrored shape contributes both
	/// colors whatever its placement. Otherwise None adds nothing, Solid adds only the background,
	/// and any other placement adds both.
	/// </summary>
	internal static void CollectNodes(SheetShape shape, ArrayList colors)
	{
		Collect(shape.ChildShapes(), colors);
		if (shape.IsMirrored())
		{
			AddColorIfAbsent(colors, shape.BackgroundColor());
			AddColorIfAbsent(colors, shape.ForegroundColor());
			return;
		}
		switch (shape.Placement())
		{
		case AlignmentCode.None:
			return;
		case AlignmentCode.Solid:
			AddColorIfAbsent(colors, shape.BackgroundColor());
			return;
		default:
			AddColorIfAbsent(colors, shape.BackgroundColor());
			AddColorIfAbsent(colors, shape.ForegroundColor());
			return;
		}
	}

	/// <summary>
	/// Each color is gathered only when its change flag is set. A mirrored shape adds both colors
	/// regardless of flags, and a color already added above is not duplicated.
	/// </summary>
	internal static void Collect(SheetShape shape, ArrayList colors)
	{
		if (shape.HasChange(NodeFlag.Children))
		{
			Collect(shape.ChildShapes(), colors);
		}
		if (shape.HasChange(NodeFlag.Background))
		{
			AddColorIfAbsent(colors, shape.BackgroundColor());
		}
		if (shape.HasChange(NodeFlag.Foreground))
		{
			AddColorIfAbsent(colors, shape.ForegroundColor());
		}
		if (shape.IsMirrored())
		{
			AddColorIfAbsent(colors, shape.BackgroundColor());
			AddColorIfAbsent(colors, shape.ForegroundColor());
		}
	}

	internal static void Collect(FontFormat font, ArrayList colors)
	{
		Color color = font.Color();
		if (color.IsEmpty)
		{
			return;
		}
		AddColorIfAbsent(colors, font.Color());
	}

	/// <summary>
	/// Tab state and diagonal border may be null and are checked first. The other borders count
	/// only when merged. Background and comment shape are reached only when the layout passes
	/// IsNumericCode; otherwise the method returns after the cells.
	/// </summary>
	internal static void Collect(Worksheet2 sheet, ArrayList colors)
	{
		Collect((LayerState)sheet.Filter(), colors);
		Collect((LayerState)sheet.PrintState(), colors);
		Collect((LayerState)sheet.ViewState(), colors);
		sheet.Pivots();
		if (sheet.TabState() != null)
		{
			Collect((LayerState)sheet.TabState(), colors);
		}
		if (sheet.TopBorder().IsMerged())
		{
			Collect(sheet.TopBorder(), colors);
		}
		if (sheet.BottomBorder().IsMerged())
		{
			Collect(sheet.BottomBorder(), colors);
		}
		if (sheet.DiagonalBorder() != null && sheet.DiagonalBorder().IsMerged())
		{
			Collect(sheet.DiagonalBorder(), colors);
		}
		if (sheet.VerticalBorder().IsMerged())
		{
			Collect(sheet.VerticalBorder(), colors);
		}
		if (sheet.RightBorder().IsMerged())
		{
			Collect(sheet.RightBorder(), colors);
		}
		if (sheet.LeftBorder().IsMerged())
		{
			Collect(sheet.LeftBorder(), colors);
		}
		for (int index = 0; index < sheet.Cells().Count; index++)
		{
			SheetCell cell = sheet.Cells()[index];
			Collect(cell, colors);
		}
		if (!SegmentCollection2.IsNumericCode(sheet.Layout()))
		{
			return;
		}
		if (sheet.Background() != null)
		{
			Collect(sheet.Background(), colors);
		}
		if (sheet.CommentShape() != null)
		{
			Collect((Annotation)sheet.CommentShape(), colors);
		}
	}

	internal static void Collect(Annotation annotation, ArrayList colors)
	{
		Collect((Animator)annotation, colors);
		if (annotation.Linked != null)
		{
			Collect(annotation.Linked, colors);
		}
	}

	internal static void Collect(Cursor2 cursor, ArrayList colors)
	{
		if (cursor.FindLayer() != null)
		{
			Collect(cursor.FindLayer(), colors);
		}
		if (cursor.GetShapeList() != null)
		{
			Collect(cursor.GetShapeList(), colors);
		}
	}

	/// <summary>
	/// Comments, chart element and font are each optional. When the cell has a validation object,
	/// every item in it is treated as a Region2.
	/// </summary>
	internal static void Collect(SheetCell cell, ArrayList colors)
	{
		if (cell.CommentsOrNull() != null)
		{
			Collect((LayerState)cell.CommentsOrNull(), colors);
		}
		if (cell.ChartElementOrNull() != null)
		{
			Collect(cell.ChartElementOrNull(), colors);
		}
		if (cell.FontOrNull() != null)
		{
			Collect(cell.FontOrNull(), colors);
		}
		if (cell.ExistingValidation() == null)
		{
			return;
		}
		ArrayList regions = cell.ExistingValidation().Items;
		for (int index = 0; index < regions.Count; index++)
		{
			Region2 region = (Region2)regions[index];
			Collect(region, colors);
		}
	}

	internal static void Collect(Region2 region, ArrayList colors)
	{
		if (region.LayerSource() != null)
		{
			Collect((LayerState)region.LayerSource(), colors);
		}
		if (region.FontSource() != null)
		{
			Collect(region.FontSource(), colors);
		}
		if (region.Shape() != null)
		{
			Collect(region.Shape(), colors);
		}
	}

	internal static void Collect(CellProperties properties, ArrayList colors)
	{
		Collect((LayerState)properties.Shape(), colors);
	}

	/// <summary>
	/// Content is gathered only when ResolveContent returns non-null, but the collected object is
	/// the one BuildContent returns.
	/// </summary>
	internal static void Collect(LayerState layer, ArrayList colors)
	{
		if (layer.ResolveContent() != null)
		{
			Collect(layer.BuildContent(), colors);
		}
		if (layer.PeekAnimator() != null)
		{
			Collect(layer.PeekAnimator(), colors);
		}
		if (layer.PeekBindingTracker() != null)
		{
			Collect(layer.PeekBindingTracker(), colors);
		}
	}

	/// <summary>
	/// Styles with no color or an automatic color are ignored.
	/// </summary>
	internal static void Collect(StyleSource2 style, ArrayList colors)
	{
		if (!style.HasColor())
		{
			return;
		}
		if (style.IsAutomatic())
		{
			return;
		}
		AddColorIfAbsent(colors, style.Color());
	}

	/// <summary>
	/// Only animators in the Custom lock state contribute a color.
	/// </summary>
	internal static void Collect(Animator animator, ArrayList colors)
	{
		if (animator.State() != LockState.Custom)
		{
			return;
		}
		AddColorIfAbsent(colors, animator.Color());
	}

	/// <summary>
	/// Masking ToArgb with 0xFFFFFF drops the alpha byte, so two colors match on red, green and
	/// blue alone. For example, opaque red (0xFFFF0000) and half-transparent red (0x80FF0000) both
	/// mask to 0xFF0000, and the second is not added. The first color stored keeps its alpha.
	/// </summary>
	internal static void AddColorIfAbsent(ArrayList colors, Color color)
	{
		for (int index = 0; index < colors.Count; index++)
		{
			Color existing = (Color)colors[index];
			if ((existing.ToArgb() & 16777215) == (color.ToArgb() & 16777215))
			{
				return;
			}
		}
		colors.Add(color);
	}
}
