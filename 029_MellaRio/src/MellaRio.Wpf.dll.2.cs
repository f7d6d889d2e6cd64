/*
 * Applies colors and style values to every series in a sheet preview and then to each point of
 * that series, using the preview's page index as a style index. Colors come from the sheet's
 * palette, once per sheet for the series and once per series for its points. Each series and point
 * goes through the same two-way choice: palette-colored items get a fill, a style value, a marker
 * size and a marker shape by style band, and other items get a fill only for certain style
 * indices.
 */
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial struct LayoutEngine
{
	internal static void ApplyColorScheme(SheetPreview preview)
	{
		// rowCount bounds the series loop, while the series-color array is sized by GetSeriesCount
		// and indexed by each series' own GetIndex value.
		RowCollection rows = preview.GetRowCollection();
		int rowCount = rows.Count;
		int styleIndex = preview.PageIndex();
		var palette = preview.GetSheetSettings().GetPalette();
		Color[] seriesColors = palette.GetColors(styleIndex, rows.GetSeriesCount());
		Color accentColor = palette.GetThemeColor(CellsColor.b("", 18));
		Color baseColor = palette.GetThemeColor(CellsColor.b("", 18));

		for (int seriesIndex = 0; seriesIndex < rowCount; seriesIndex++)
		{
			DataPoint series = rows.GetItem(seriesIndex);
			int colorIndex = series.GetIndex();
			Color seriesColor = seriesColors[colorIndex];
			series.GetCanvas().SetColor(seriesColor);

			var seriesStyle = series.GetStyleSet();
			if (series.UsesPaletteColors())
			{
				seriesStyle.SetFillColor(seriesColor);
				// Style bands are ≤8 → 3, 9–24 → 5, 25–32 → 7, 33–48 → 5; for example, style 20
				// gives 5, and above 48 no value is set.
				if (styleIndex <= 8)
				{
					SetNumericValue(seriesStyle, 3);
				}
				else if (styleIndex <= 24)
				{
					SetNumericValue(seriesStyle, 5);
				}
				else if (styleIndex <= 32)
				{
					SetNumericValue(seriesStyle, 7);
				}
				else if (styleIndex <= 48)
				{
					SetNumericValue(seriesStyle, 5);
				}

				var marker = series.GetMarker();
				marker.GetFill().SetFillColor(seriesColor);
				// Marker sizes follow the same bands as the style value (7, 9, 13, 9), so style 30
				// gives 13.
				if (styleIndex <= 8)
				{
					marker.SetSize(7);
				}
				else if (styleIndex <= 24)
				{
					marker.SetSize(9);
				}
				else if (styleIndex <= 32)
				{
					marker.SetSize(13);
				}
				else if (styleIndex <= 48)
				{
					marker.SetSize(9);
				}
				// The shape is resolved from the series' own color index, so series that share an
				// index share a shape.
				marker.SetShape(ChartLayout.ResolveShapeKind(series, colorIndex));
				int shape = (int)marker.GetShape();
				// Shapes 5, 6 and 8 get an empty line color; every other shape is outlined in the
				// fill color.
				if (shape == 5 || shape == 6 || shape == 8)
				{
					marker.GetLine().SetColor(Color.Empty);
				}
				else
				{
					marker.GetLine().SetColor(seriesColor);
				}
			}
			else
			{
				// Items that don't use palette colors keep their existing fill unless the style
				// index is 9–16, 33, 34 or 35–40.
				if (styleIndex >= 9 && styleIndex <= 16)
				{
					seriesStyle.SetFillColor(Color.FromArgb(255, BlendColor(accentColor)));
					SetNumericValue(seriesStyle, 1);
				}
				else if (styleIndex == 33)
				{
					seriesStyle.SetFillColor(Color.FromArgb(255, palette.Shade(baseColor, 0.925)));
					SetNumericValue(seriesStyle, 1);
				}
				else if (styleIndex == 34)
				{
					seriesStyle.SetFillColor(Color.FromArgb(255, palette.Tint(seriesColor, 0.5)));
					SetNumericValue(seriesStyle, 1);
				}
				else if (styleIndex >= 35 && styleIndex <= 40)
				{
					// The theme-color argument is offset by styleIndex − 34, so style 35 adds 1
					// and style 40 adds 6.
					Color themeColor = palette.GetThemeColor(CellsColor.b("", 18) + (styleIndex - 34));
					seriesStyle.SetFillColor(Color.FromArgb(255, palette.Tint(themeColor, 0.5)));
					SetNumericValue(seriesStyle, 1);
				}
			}

			PointList points = series.GetPoints();
			// Point colors are taken per series, sized to its point count, so pointIndex is always
			// in range.
			Color[] pointColors = palette.GetColors(styleIndex, points.Count);
			TokenKind kind = series.GetKind();
			bool variesByKind = kind == (TokenKind)44 || kind == (TokenKind)45 || kind == (TokenKind)48 || kind == (TokenKind)49
				|| kind == (TokenKind)47 || kind == (TokenKind)46 || kind == (TokenKind)35 || kind == (TokenKind)36;

			int pointCount = points.Count;
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DrawingElement point = points.GetAt(pointIndex);
				// Null entries in the point list are skipped and get no color.
				if (point == null)
				{
					continue;
				}

				// A point gets its own palette color only when the series varies colors and either
				// its kind is in the listed set or the sheet has a single series. For example, one
				// series with four points yields pointColors[0..3] and shapes resolved from
				// indices 0 to 3.
				bool ownColor = series.VaryColors() && (variesByKind || rowCount == 1);
				Color pointColor = ownColor ? pointColors[pointIndex] : seriesColor;
				int shapeIndex = ownColor ? pointIndex : colorIndex;
				point.GetCanvas().SetColor(pointColor);

				var pointStyle = point.GetStyleSet();
				if (series.UsesPaletteColors())
				{
					pointStyle.SetFillColor(pointColor);
					if (styleIndex <= 8)
					{
						SetNumericValue(pointStyle, 3);
					}
					else if (styleIndex <= 24)
					{
						SetNumericValue(pointStyle, 5);
					}
					else if (styleIndex <= 32)
					{
						SetNumericValue(pointStyle, 7);
					}
					else if (styleIndex <= 48)
					{
						SetNumericValue(pointStyle, 5);
					}

					var pointMarker = point.GetMarker();
					pointMarker.GetFill().SetFillColor(pointColor);
					if (styleIndex <= 8)
					{
						pointMarker.SetSize(7);
					}
					else if (styleIndex <= 24)
					{
						pointMarker.SetSize(9);
					}
					else if (styleIndex <= 32)
					{
						pointMarker.SetSize(13);
					}
					else if (styleIndex <= 48)
					{
						pointMarker.SetSize(9);
					}
					pointMarker.SetShape(ChartLayout.ResolveShapeKind(series, shapeIndex));
					int pointShape = (int)pointMarker.GetShape();
					if (pointShape == 5 || pointShape == 6 || pointShape == 8)
					{
						pointMarker.GetLine().SetColor(Color.Empty);
					}
					else
					{
						pointMarker.GetLine().SetColor(pointColor);
					}
				}
				else
				{
					if (styleIndex >= 9 && styleIndex <= 16)
					{
						pointStyle.SetFillColor(Color.FromArgb(255, BlendColor(accentColor)));
						SetNumericValue(pointStyle, 1);
					}
					else if (styleIndex == 33)
					{
						pointStyle.SetFillColor(Color.FromArgb(255, palette.Shade(baseColor, 0.925)));
						SetNumericValue(pointStyle, 1);
					}
					else if (styleIndex == 34)
					{
						// This branch tints the series color, not the point color, so all points
						// in a style-34 series get the same fill.
						pointStyle.SetFillColor(Color.FromArgb(255, palette.Tint(seriesColor, 0.5)));
						SetNumericValue(pointStyle, 1);
					}
					else if (styleIndex >= 35 && styleIndex <= 40)
					{
						Color themeColor = palette.GetThemeColor(CellsColor.b("", 18) + (styleIndex - 34));
						pointStyle.SetFillColor(Color.FromArgb(255, palette.Tint(themeColor, 0.5)));
						SetNumericValue(pointStyle, 1);
					}
				}
			}
		}
	}
}
