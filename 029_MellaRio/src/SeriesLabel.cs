using System;

// SeriesLabel is the border-edge holder TextStyle2 (ShapeTemplate.cs) under a second name (same three fields, ColorSpec = ColorValue2);
// these are its shape-border creators.
internal partial class TextStyle2
{
#if false // repeats of TextStyle2.FontName/Formatting/FontInfo
	internal string Label;
	internal ColorSpec Flags = new ColorSpec(false);
	internal ImageLayer Bounds;
#endif

#if MELLARIO_SHEETSHAPE_UNUSED // reads the cell format SheetShape (out, reached by nothing built); its one caller ShapeBorderSet.FromContext is under #if
	internal static TextStyle2 FromItem(SheetShape shape, BorderEdge edge)
	{
		TextStyle2 label = new TextStyle2();
		label.Formatting.CopyFrom(shape.TextBody()[edge].FillColor);
		if (label.Formatting.IsRelative())
		{
			label.Formatting.SetColor(FormulaErrorKind.Indexed, 64);
		}
		label.FontName = CellTokenMapper.KindToString(shape.TextBody()[edge].Pattern());
		label.FontInfo = shape.TextBody()[edge].Pattern();
		return label;
	}
#endif

	internal static TextStyle2 FromSummary(ShapeBorderEdge format)
	{
		TextStyle2 label = new TextStyle2();
		label.Formatting.CopyFrom(format.FillColor);
		if (label.Formatting.IsSystem())
		{
			label.Formatting.SetColor(FormulaErrorKind.Indexed, 64);
		}
		label.FontName = CellTokenMapper.KindToString(format.Pattern());
		label.FontInfo = format.Pattern();
		return label;
	}

#if false // repeat of TextStyle2.MatchesStyle
	internal static bool AreEquivalent(SeriesLabel first, SeriesLabel second)
	{
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return false;
		}
		if (first.Flags.IsDifferentFrom(second.Flags))
		{
			return false;
		}
		return first.Label.Equals(second.Label);
	}
#endif
}
