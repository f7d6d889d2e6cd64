/*
 * A disposable hatch brush whose look is set from two colors and a HatchStyle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal interface IHatchBrush : IDisposable
{
  FontTarget Brush { get; }

  void SetHatch(Color foreColor, Color backColor, HatchStyle style);
}
