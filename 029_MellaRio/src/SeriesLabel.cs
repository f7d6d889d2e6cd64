using System;

internal class SeriesLabel
{
	internal string Label;
	internal ColorSpec Flags = new ColorSpec(false);
	internal ImageLayer Bounds;

	internal static SeriesLabel FromItem(SheetShape shape, BorderEdge edge)
	{
		SeriesLabel label = new SeriesLabel();
		label.Flags.CopyFrom(shape.TextBody()[edge].FillColor);
		if (label.Flags.IsRelative())
		{
			label.Flags.SetMode(ColorMode.Indexed, 64);
		}
		label.Label = CellTokenMapper.KindToString(shape.TextBody()[edge].Pattern());
		label.Bounds = shape.TextBody()[edge].Pattern();
		return label;
	}

	internal static SeriesLabel FromSummary(ShapeBorderEdge format)
	{
		SeriesLabel label = new SeriesLabel();
		label.Flags.CopyFrom(format.FillColor);
		if (label.Flags.IsRelative())
		{
			label.Flags.SetMode(ColorMode.Indexed, 64);
		}
		label.Label = CellTokenMapper.KindToString(format.Pattern());
		label.Bounds = format.Pattern();
		return label;
	}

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
}
