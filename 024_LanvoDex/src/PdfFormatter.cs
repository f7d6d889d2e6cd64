/// <summary>
/// Static helpers that turn numbers, colors, points and pen settings into strings or scaled values.
/// Numeric work goes through NumberFormatter2 and UnitConverter. Fixed text, such as prefixes,
/// format patterns and the keywords for joins, caps and wrap modes, is fetched by index from
/// PdfNamedAction.GetString.
/// </summary>
internal class PdfFormatter
{
	/// <summary>
	/// Private so no instance can be made; every member is static.
	/// </summary>
	private PdfFormatter()
	{
	}

	internal static double Format(double value)
	{
		// The value is scaled by 96 before conversion, so an input of 1.0 reaches PointsToInches
		// as 96.0.
		return UnitConverter.PointsToInches(value * 96.0);
	}

	internal static string Format(System.Drawing.Color value)
	{
		string prefix = LanvoDex.Actions.PdfNamedAction.GetString("", 5);
		// ToArgb packs alpha in the high byte, then red, green and blue, so the hex text after the
		// index-5 prefix carries all four channels.
		return prefix + NumberFormatter2.ToHex(value.ToArgb());
	}

	internal static string Format(System.Drawing.PointF value)
	{
		string format = LanvoDex.Actions.PdfNamedAction.GetString("", 2);
		// X fills argument 0 and Y fills argument 1 of the index-2 pattern, each formatted like
		// the float overload.
		return string.Format(format, NumberFormatter2.FormatNumber(value.X), NumberFormatter2.FormatNumber(value.Y));
	}

	internal static string Format(float value)
	{
		return NumberFormatter2.FormatNumber(value);
	}

	internal static string Format(System.Drawing.Drawing2D.LineJoin value)
	{
		// Miter and MiterClipped share a branch, and unlisted values fall to default; each branch
		// reads index 7.
		switch (value)
		{
		case System.Drawing.Drawing2D.LineJoin.Miter:
		case System.Drawing.Drawing2D.LineJoin.MiterClipped:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 7);
		case System.Drawing.Drawing2D.LineJoin.Round:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 7);
		case System.Drawing.Drawing2D.LineJoin.Bevel:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 7);
		default:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 7);
		}
	}

	internal static string Format(System.Drawing.Drawing2D.LineCap value)
	{
		// The anchor caps join Flat, Square or Round, and unlisted values reach default; each
		// branch reads index 19.
		switch (value)
		{
		case System.Drawing.Drawing2D.LineCap.Flat:
		case System.Drawing.Drawing2D.LineCap.NoAnchor:
		case System.Drawing.Drawing2D.LineCap.DiamondAnchor:
		case System.Drawing.Drawing2D.LineCap.ArrowAnchor:
		case System.Drawing.Drawing2D.LineCap.AnchorMask:
		case System.Drawing.Drawing2D.LineCap.Custom:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 19);
		case System.Drawing.Drawing2D.LineCap.Square:
		case System.Drawing.Drawing2D.LineCap.SquareAnchor:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 19);
		case System.Drawing.Drawing2D.LineCap.Round:
		case System.Drawing.Drawing2D.LineCap.RoundAnchor:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 19);
		case System.Drawing.Drawing2D.LineCap.Triangle:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 19);
		default:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 19);
		}
	}

	internal static string Format(System.Drawing.Drawing2D.DashCap value)
	{
		switch (value)
		{
		case System.Drawing.Drawing2D.DashCap.Flat:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 0);
		case System.Drawing.Drawing2D.DashCap.Round:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 0);
		case System.Drawing.Drawing2D.DashCap.Triangle:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 0);
		default:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 0);
		}
	}

	internal static string Format(System.Drawing.Drawing2D.WrapMode value)
	{
		// All five WrapMode members are listed, and default catches any other value; each branch
		// reads index 14.
		switch (value)
		{
		case System.Drawing.Drawing2D.WrapMode.Tile:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 14);
		case System.Drawing.Drawing2D.WrapMode.TileFlipX:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 14);
		case System.Drawing.Drawing2D.WrapMode.TileFlipY:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 14);
		case System.Drawing.Drawing2D.WrapMode.TileFlipXY:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 14);
		case System.Drawing.Drawing2D.WrapMode.Clamp:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 14);
		default:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 14);
		}
	}
}
