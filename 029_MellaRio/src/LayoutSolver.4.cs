/*
 * Assigns default colors and numeric settings to every series returned by renderer.Sheets() and to
 * each non-null point in those series, choosing values from renderer.Scale(). Each series takes
 * its fill and line color from a palette slot picked by the series' own index. Series with aehw()
 * true get a scale-stepped aehd value plus aehf border settings, and the others get an aehd color
 * and value only for certain scale ranges. Points then repeat the same steps, using either their
 * own palette slot or the series colors.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LayoutSolver
{
    /// <summary>
    /// The color scheme is fetched again at each use through ColorScheme().pzn(), and Scale() is
    /// re-read for every comparison, so neither is cached between series.
    /// </summary>
    internal static void ApplyDefaultSeriesStyles(PageRenderer2 renderer)
    {
        SegmentCollection seriesList = renderer.Sheets();
        int seriesCount = seriesList.Count;
        Color[] seriesColors = renderer.ColorScheme().pzn().akgk(renderer.Scale(), seriesList.mzy());
        // Both base and accent colors are resolved by akgm from the same lookup string and are
        // reused by every series and point in the scale 9–16 and scale 33 branches.
        Color baseColor = renderer.ColorScheme().pzn().akgm(RecordTableEnumerator.b("", 6));
        Color accentColor = renderer.ColorScheme().pzn().akgm(RecordTableEnumerator.b("", 6));
        for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
        {
            DataSeries2 series = seriesList.mzn(seriesIndex);
            // The index stored on the series decides its palette slot and its GraphicsHelper.avie
            // style, so the order of series in the collection does not decide their colors.
            int colorIndex = series.__n5feceb66ffc86f38d952786c();
            series.__n8527a891e224136950ff32ca();
            Color fillColor = seriesColors[colorIndex];
            Color lineColor = seriesColors[colorIndex];
            Color borderColor = lineColor;
            series.aehe().__n5feceb66ffc86f38d952786c(fillColor);

            // For aehw series the aehd value steps with Scale: up to 8 gives 3, 9–24 gives 5,
            // 25–32 gives 7, and 33–48 gives 5. Zero or negative scales fall into the first step,
            // and above 48 no value is set.
            if (series.aehw())
            {
                series.aehd().aeiu(lineColor);
                if (renderer.Scale() <= 8)
                {
                    SetNumericValue(series.aehd(), 3);
                }
                else if (renderer.Scale() <= 24)
                {
                    SetNumericValue(series.aehd(), 5);
                }
                else if (renderer.Scale() <= 32)
                {
                    SetNumericValue(series.aehd(), 7);
                }
                else if (renderer.Scale() <= 48)
                {
                    SetNumericValue(series.aehd(), 5);
                }
            }
            else
            {
                if (renderer.Scale() >= 9 && renderer.Scale() <= 16)
                {
                    series.aehd().aeiu(Color.FromArgb(255, BlendColor(baseColor)));
                    SetNumericValue(series.aehd(), 1);
                }
                else if (renderer.Scale() == 33)
                {
                    Color lightColor = renderer.ColorScheme().pzn().akgk(accentColor, 0.925);
                    // Color.FromArgb(255, c) keeps c's RGB channels and forces full opacity,
                    // whatever alpha the scheme returned.
                    lightColor = Color.FromArgb(255, lightColor);
                    series.aehd().aeiu(lightColor);
                    SetNumericValue(series.aehd(), 1);
                }
                else if (renderer.Scale() == 34)
                {
                    Color darkColor = renderer.ColorScheme().pzn().akgl(lineColor, 0.5);
                    darkColor = Color.FromArgb(255, darkColor);
                    series.aehd().aeiu(darkColor);
                    SetNumericValue(series.aehd(), 1);
                }
                if (renderer.Scale() >= 35 && renderer.Scale() <= 40)
                {
                    // Scale 35 gives offset 1 and scale 40 gives 6. The number is appended to the
                    // looked-up string before akgm resolves it, so each scale in the range gets
                    // its own base color.
                    int offset = renderer.Scale() - 34;
                    Color shadeColor = renderer.ColorScheme().pzn().akgm(string.Concat(RecordTableEnumerator.b("", 6), offset));
                    shadeColor = renderer.ColorScheme().pzn().akgl(shadeColor, 0.5);
                    shadeColor = Color.FromArgb(255, shadeColor);
                    series.aehd().aeiu(shadeColor);
                    SetNumericValue(series.aehd(), 1);
                }
            }

            if (series.aehw())
            {
                series.aehf().acge().aeiu(borderColor);
                if (renderer.Scale() <= 8)
                {
                    // The aehf steps differ from the aehd ones: up to 8 gives 7, 9–24 gives 9,
                    // 25–32 gives 13, and 33–48 gives 9.
                    series.aehf().__n6b86b273ff34fce19d6b804e(7);
                }
                else if (renderer.Scale() <= 24)
                {
                    series.aehf().__n6b86b273ff34fce19d6b804e(9);
                }
                else if (renderer.Scale() <= 32)
                {
                    series.aehf().__n6b86b273ff34fce19d6b804e(13);
                }
                else if (renderer.Scale() <= 48)
                {
                    series.aehf().__n6b86b273ff34fce19d6b804e(9);
                }
                series.aehf().__n6b86b273ff34fce19d6b804e(GraphicsHelper.avie(series, colorIndex));
                // The style value read back after the avie call decides the acgd color. Styles 5,
                // 6 and 8 get Color.Empty and every other style gets the border color.
                int lineStyle = (int)series.aehf().__n4e07408562bedb8b60ce05c1();
                if (lineStyle == 5 || lineStyle == 6 || lineStyle == 8)
                {
                    series.aehf().acgd().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    series.aehf().acgd().__n5feceb66ffc86f38d952786c(borderColor);
                }
            }

            PointCollection points = series.aehh();
            int pointColorCount = points.Count;
            // This palette is sized by the point count, so indexing it by pointIndex stays in
            // range as long as points.Count does not change during the loop.
            Color[] pointColors = renderer.ColorScheme().pzn().akgk(renderer.Scale(), pointColorCount);
            // Eight TokenKind5 values mark series kinds whose points get colors of their own.
            bool variesByPoint =
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind44 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind45 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind48 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind49 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind47 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind46 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind35 ||
                series.__n8527a891e224136950ff32ca() == TokenKind5.Kind36;

            int pointCount = points.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint point = points.fxb(pointIndex);
                // Null entries are skipped and keep whatever settings they had, but they still use
                // up a palette slot, because pointIndex still advances.
                if (point == null)
                {
                    continue;
                }

                Color pointFill;
                Color pointLine;
                Color pointBorder;
                int styleIndex;
                // A point gets its own palette color only when the series flag is true and the
                // kind varies by point or the chart has a single series. For example, one series
                // with four points uses pointColors[0..3]. With three series of a kind not in the
                // list, every point copies the series fill, line and border.
                if (series.__nb17ef6d19c7a5b1ee83b907c() && (variesByPoint || seriesCount == 1))
                {
                    pointFill = pointColors[pointIndex];
                    pointLine = pointColors[pointIndex];
                    pointBorder = pointLine;
                    styleIndex = pointIndex;
                }
                else
                {
                    pointFill = fillColor;
                    pointLine = lineColor;
                    pointBorder = borderColor;
                    styleIndex = colorIndex;
                }

                point.aouw().__n5feceb66ffc86f38d952786c(pointFill);

                if (series.aehw())
                {
                    point.aoux().aeiu(pointLine);
                    if (renderer.Scale() <= 8)
                    {
                        SetNumericValue(point.aoux(), 3);
                    }
                    else if (renderer.Scale() <= 24)
                    {
                        SetNumericValue(point.aoux(), 5);
                    }
                    else if (renderer.Scale() <= 32)
                    {
                        SetNumericValue(point.aoux(), 7);
                    }
                    else if (renderer.Scale() <= 48)
                    {
                        SetNumericValue(point.aoux(), 5);
                    }
                }
                else
                {
                    if (renderer.Scale() >= 9 && renderer.Scale() <= 16)
                    {
                        point.aoux().aeiu(Color.FromArgb(255, BlendColor(baseColor)));
                        SetNumericValue(point.aoux(), 1);
                    }
                    else if (renderer.Scale() == 33)
                    {
                        Color lightColor = renderer.ColorScheme().pzn().akgk(accentColor, 0.925);
                        lightColor = Color.FromArgb(255, lightColor);
                        point.aoux().aeiu(lightColor);
                        SetNumericValue(point.aoux(), 1);
                    }
                    else if (renderer.Scale() == 34)
                    {
                        Color darkColor = renderer.ColorScheme().pzn().akgl(lineColor, 0.5);
                        darkColor = Color.FromArgb(255, darkColor);
                        point.aoux().aeiu(darkColor);
                        SetNumericValue(point.aoux(), 1);
                    }
                    if (renderer.Scale() >= 35 && renderer.Scale() <= 40)
                    {
                        int offset = renderer.Scale() - 34;
                        Color shadeColor = renderer.ColorScheme().pzn().akgm(string.Concat(RecordTableEnumerator.b("", 6), offset));
                        shadeColor = renderer.ColorScheme().pzn().akgl(shadeColor, 0.5);
                        shadeColor = Color.FromArgb(255, shadeColor);
                        point.aoux().aeiu(shadeColor);
                        SetNumericValue(point.aoux(), 1);
                    }
                }

                if (!series.aehw())
                {
                    continue;
                }

                point.__n4b227777d4dd1fc61c6f884f().acge().aeiu(pointBorder);
                if (renderer.Scale() <= 8)
                {
                    point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(7);
                }
                else if (renderer.Scale() <= 24)
                {
                    point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(9);
                }
                else if (renderer.Scale() <= 32)
                {
                    point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(13);
                }
                else if (renderer.Scale() <= 48)
                {
                    point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(9);
                }
                point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(GraphicsHelper.avie(series, styleIndex));
                int pointLineStyle = (int)point.__n4b227777d4dd1fc61c6f884f().__n4e07408562bedb8b60ce05c1();
                if (pointLineStyle == 5 || pointLineStyle == 6 || pointLineStyle == 8)
                {
                    point.__n4b227777d4dd1fc61c6f884f().acgd().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    point.__n4b227777d4dd1fc61c6f884f().acgd().__n5feceb66ffc86f38d952786c(pointBorder);
                }
            }
        }
    }
}
