/*
 * Converts stroke settings between Pen2 and System.Drawing.Pen in both directions. It copies
 * width, caps, join, miter limit, dash offset, dash cap, alignment and dash style. The dash
 * pattern and compound array are copied only under the same conditions in each direction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class PenConverter
{
  /// <summary>
  /// No instances are made; both conversions are static.
  /// </summary>
  private PenConverter ()
  {
  }

  internal static Pen ToPen (Pen2 source)
  {
    Pen result = null;
    Brush brush = BrushFactory.CreateBrush (source.yzn ());
    try
    {
      Pen pen = new Pen (brush);
      pen.Width = source.yzh ();
      pen.StartCap = source.yzj ();
      pen.EndCap = source.yzk ();
      pen.LineJoin = source.yzl ();
      pen.MiterLimit = source.yzo ();
      pen.DashOffset = source.yzp ();
      pen.DashCap = source.yzi ();
      pen.Alignment = source.yzg ();
      pen.DashStyle = source.yzr ();
      // The dash pattern is copied only for a custom dash style, and only after the style has been
      // set.
      if (source.yzr () == DashStyle.Custom)
      {
        pen.DashPattern = source.yzs ();
      }
      // The compound array is skipped when it is empty or when the alignment is Inset.
      if (source.yzq ().Length > 0 && pen.Alignment != PenAlignment.Inset)
      {
        pen.CompoundArray = source.yzq ();
      }
      result = pen;
    }
    finally
    {
      // The brush is disposed whether or not building the pen throws.
      if (brush != null)
      {
        ((IDisposable) brush).Dispose ();
      }
    }
    return result;
  }

  internal static Pen2 FromPen (Pen source)
  {
    Pen2 result = new Pen2 (source.Color);
    result.yzi (source.Width);
    result.yzf (source.StartCap);
    result.yzi (source.EndCap);
    result.yzf (source.LineJoin);
    result.yzf (source.MiterLimit);
    result.yzq (source.DashOffset);
    result.yzf (source.DashCap);
    result.yzf (source.Alignment);
    result.yzf (source.DashStyle);
    if (result.yzr () == DashStyle.Custom)
    {
      result.yzi (source.DashPattern);
    }
    if (source.CompoundArray.Length > 0 && result.yzg () != PenAlignment.Inset)
    {
      result.yzf (source.CompoundArray);
    }
    return result;
  }
}
