/*
 * Keeps three rectangles for a layout item: the area it was built from, the area after inner
 * spacing is taken off, and a working area that callers shrink from the left or top as content is
 * placed. The constructors compute the starting area by subtracting left, top, right and bottom
 * amounts read from the spacing object's two endpoints. For vertical table cells the axes are
 * swapped. ClampLeft, SetLeft and SetTop move one edge inward while the opposite edge stays fixed.
 * ResetBounds returns the working area to the post-spacing area, and FitsSize checks a size
 * against what remains.
 */
using System;
using System.Web;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.CompoundFile.Doc;
using Spire.Net.Util;
internal class BoundsLayout
{
  public RectangleF LayoutBounds
  {
    get { return Bounds; }
  }
  public RectangleF OriginalBounds
  {
    get { return originalBounds; }
  }
  public RectangleF CurrentBounds
  {
    get { return currentBounds; }
  }
  public RectangleF Bounds
  {
    get { return bounds; }
    set { bounds = value; }
  }
  public double OriginalWidth
  {
    get { return OriginalBounds.Width; }
  }
  public double OriginalHeight
  {
    get { return OriginalBounds.Height; }
  }
  public double CurrentWidth
  {
    get { return CurrentBounds.Width; }
  }
  public double CurrentHeight
  {
    get { return CurrentBounds.Height; }
  }
  public bool Enabled
  {
    get { return enabled; }
    set { enabled = value; }
  }
  public LineSpacingInfo LeadingSpacing
  {
    get { return spacing.Secondary(); }
  }
  public LineSpacingInfo TrailingSpacing
  {
    get { return spacing.Primary(); }
  }
  internal void ApplyBounds(RectangleF value)
  {
    Bounds = value;
  }
  private RectangleF originalBounds;
  private bool enabled = true;
  private RectangleF currentBounds;
  private RectangleF bounds;
  private IDualEndpoint spacing;
  public BoundsLayout()
      : this(default(RectangleF), null, null)
  {
  }
  public BoundsLayout(RectangleF area)
      : this(area, null, null)
  {
  }
  public BoundsLayout(RectangleF area, bool keepHeight)
      : this(area, null, null, keepHeight)
  {
  }
  public BoundsLayout(RectangleF area, IDualEndpoint spacing)
  {
    originalBounds = area;
    this.spacing = spacing;
    InitBounds();
  }
  public BoundsLayout(RectangleF area, RectangleF original, IDualEndpoint spacing)
  {
    originalBounds = original;
    this.spacing = spacing;
    currentBounds = original;
    Bounds = area;
  }
  public BoundsLayout(RectangleF area, IDualEndpoint spacing, LayoutItem item)
  {
    originalBounds = area;
    this.spacing = spacing;
    InitBounds(item);
  }
  public BoundsLayout(RectangleF area, IDualEndpoint spacing, LayoutItem item, bool keepHeight)
  {
    originalBounds = area;
    this.spacing = spacing;
    InitBounds(item, keepHeight);
  }
  /// <summary>
  /// Moves the left edge to the given x while the right edge stays put. When Enabled, an x outside
  /// the area is clamped to it; otherwise it throws ArgumentException. For example, with X=10 and
  /// Width=90 (right edge 100), left 40 gives X=40 and Width=60.
  /// </summary>
  public void ClampLeft(double left)
  {
    if (left < LayoutBounds.Left || left > LayoutBounds.Right)
    {
      if (!Enabled)
      {
        throw new ArgumentException(ClipboardData.DecodeString("", 7));
      }
      if (left < LayoutBounds.Left)
      {
        left = LayoutBounds.Left;
      }
      else if (left > LayoutBounds.Right)
      {
        left = LayoutBounds.Right;
      }
    }
    RectangleF a = LayoutBounds;
    a.Width = (float)(a.Right - left);
    a.X = (float)left;
    Bounds = a;
  }
  /// <summary>
  /// Unlike ClampLeft, this does no range check. If left passes the right edge, the width is
  /// floored at zero, but X is still set to left.
  /// </summary>
  internal void SetLeft(double left)
  {
    RectangleF a = LayoutBounds;
    float A_;
    if (a.Right - left < 0)
    {
      A_ = 0f;
    }
    else
    {
      A_ = (float)(a.Right - left);
    }
    a.Width = A_;
    a.X = (float)left;
    Bounds = a;
  }
  /// <summary>
  /// Restores the post-spacing area set by the constructors, not the original area.
  /// </summary>
  internal void ResetBounds()
  {
    bounds = currentBounds;
  }
  public void SetTop(double top)
  {
    if (top > LayoutBounds.Bottom || top < LayoutBounds.Top)
    {
      if (!Enabled)
      {
        throw new ArgumentException(ClipboardData.DecodeString("", 11));
      }
      if (top < LayoutBounds.Top)
      {
        // A top above the area is placed 0.1 below the current top rather than exactly on it.
        top = LayoutBounds.Top + 0.1f;
      }
      else if (top > LayoutBounds.Bottom)
      {
        top = LayoutBounds.Bottom;
      }
    }
    RectangleF a = LayoutBounds;
    a.Height = (float)(a.Bottom - top);
    a.Y = (float)top;
    Bounds = a;
  }
  public void AlignTop()
  {
    // Moving the top to the bottom edge leaves a zero-height area.
    SetTop(LayoutBounds.Bottom);
  }
  public bool FitsSize(SizeF size)
  {
    // The size must fit in both directions. The height comparison passes an extra false argument
    // that the width comparison does not.
    if (SizeComparer.Compare(size.Width, Bounds.Width) <= 0)
    {
      return SizeComparer.Compare(size.Height, Bounds.Height, false) <= 0;
    }
    return false;
  }
  private void InitBounds(LayoutItem item, bool keepHeight)
  {
    RectangleF rectangleF = originalBounds;
    InitBounds(item);
    if (keepHeight)
    {
      return;
    }
    // When keepHeight is false, X and width keep their spacing adjustments, but Y and height come
    // back from the unadjusted area.
    currentBounds = new RectangleF(currentBounds.X, rectangleF.Y, LayoutBounds.Width, rectangleF.Height);
    Bounds = currentBounds;
  }
  private void InitBounds(LayoutItem item)
  {
    double left = 0.0;
    double top = 0.0;
    double right = 0.0;
    double bottom = 0.0;
    if (spacing != null)
    {
      // Left, top and right add up both endpoints, but bottom uses only the trailing one. The
      // leading bottom is subtracted further down, and only for paragraphs in cells without a
      // fixed height.
      left = LeadingSpacing.GetLeft() + TrailingSpacing.GetLeft();
      top = LeadingSpacing.GetTop() + TrailingSpacing.GetTop();
      right = LeadingSpacing.GetRight() + TrailingSpacing.GetRight();
      bottom = TrailingSpacing.GetBottom();
    }
    double X;
    double Y;
    double Width;
    double Height;
    if (item is TableCell && item.GetLayoutInfo().IsVertical())
    {
      // In a vertical cell, top spacing shifts X and left spacing shifts Y. For example, area
      // (0,0,100,50) with left 5, top 2, right 5 and bottom 3 gives X=2, Y=5, Width=95 and
      // Height=40.
      X = originalBounds.X + top;
      Y = originalBounds.Y + left;
      Width = originalBounds.Width - top - bottom;
      Height = originalBounds.Height - left - right;
    }
    else
    {
      X = originalBounds.X + left;
      Y = originalBounds.Y + top;
      Width = originalBounds.Width - left - right;
      Height = originalBounds.Height - top - bottom;
    }
    if (item is TableCell && (item as TableCell).OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
    {
      // Positive cell spacing widens the cell by twice its value.
      Width += (item as TableCell).OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
    }
    if (item is Paragraph && (item as Paragraph).IsInCell && !(((item as Paragraph).OwnerTextBody as TableCell).LayoutData as CellLayoutInfo).IsFixedHeight())
    {
      Height -= LeadingSpacing.GetBottom();
    }
    // Large spacing can push width or height below zero, so both are floored at zero.
    if (Width < 0)
    {
      Width = 0;
    }
    if (Height < 0)
    {
      Height = 0;
    }
    currentBounds = new RectangleF((float)X, (float)Y, (float)Width, (float)Height);
    Bounds = currentBounds;
  }
  private void InitBounds()
  {
    currentBounds = originalBounds;
    Bounds = currentBounds;
  }
}
