/*
 * Disposable builder that fills from fore and back colors with a GDI+ HatchStyle and exposes an
 * IChartImage.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial interface GradientBuilder : IDisposable
{
    IChartImage Image { get; }
    void Fill(Color foreColor, Color backColor, HatchStyle style);
}
