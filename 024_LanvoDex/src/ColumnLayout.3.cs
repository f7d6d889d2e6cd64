/*
 * Splits a rectangle into equal-width columns separated by a fixed spacing and places containers
 * into them one column at a time. When the current column rejects a container, placement moves on
 * to the next column. currentIndex only ever grows, so later calls continue where earlier ones
 * stopped. AnchorColumns moves every column vertically, using the tallest column's content height.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ColumnLayout : ColumnBase {
  private RectangleF bounds;
  private readonly Column[] columns;
  private int currentIndex;

  public ColumnLayout(int columnCount, double spacing, RectangleF area) {
    bounds = default(RectangleF);
    bounds = area;
    // A count of zero becomes one, so the width division below never divides by zero.
    if (columnCount == 0) {
      columnCount = 1;
    }

    double columnWidth;

    // Example: width 300, three columns, spacing 10 gives (300 - 20) / 3 ≈ 93.33, and column i
    // starts at X + 103.33 * i.
    columnWidth = ((double) bounds.Width - spacing * (columnCount - 1)) / columnCount;
    columns = new Column[columnCount];

    for (var i = 0; i < columnCount; i++) {
      var column = new Column();
      column.aojb(bounds.Height);
      column.__nef2d127de37b942baad06145(columnWidth);
      column.__ne7f6c011776e8db7cd330b54((bounds.X + (columnWidth + spacing) * i));
      column.__n7902699be42c8a8e46fbbb45(bounds.Y);
      columns[i] = column;
    }
  }

  public void Draw(LayoutBase2 container, PaintTarget target, double leftOffset, double rightOffset, TextAlignment alignment) {
    DrawAligned(container, target, leftOffset, rightOffset, alignment, false);
  }

  public void DrawAligned(LayoutBase2 container, PaintTarget target, double leftOffset, double rightOffset, TextAlignment alignment, bool flag) {
    // Once every column has been used, the container is marked with false and nothing is placed.
    if (CurrentColumn() == null) {
      container.__ne7f6c011776e8db7cd330b54(false);
      return;
    }

    // If the current column's check fails, the index moves on and the call recurses, so at most
    // one attempt is made per remaining column.
    if (!CurrentColumn().aojc(container, target)) {
      currentIndex++;
      DrawAligned(container, target, leftOffset, rightOffset, alignment, flag);
      return;
    }

    CurrentColumn().aojc(container, target, flag);
    container.__ne7f6c011776e8db7cd330b54(true);
    ApplyAlignment(container, CurrentColumn(), alignment, leftOffset, rightOffset);
  }

  private void ApplyAlignment(LayoutBase2 container, Column column, TextAlignment alignment, double leftOffset, double rightOffset) {
    // The range runs from the value set from X in the constructor plus leftOffset, to that value
    // plus the width minus rightOffset.
    container.__nef2d127de37b942baad06145(alignment, column.__ne7f6c011776e8db7cd330b54() + leftOffset, column.__ne7f6c011776e8db7cd330b54() + column.__nef2d127de37b942baad06145() - rightOffset);
  }

  public void ApplyToCurrentColumn(double value) {
    if (CurrentColumn() != null) {
      CurrentColumn().__n2c624232cdd221771294dfbb(value);
    }
  }

  public void ApplySecondaryToCurrentColumn(double value) {
    if (CurrentColumn() != null) {
      CurrentColumn().__n19581e27de7ced00ff1ce50b(value);
    }
  }

  public void AnchorColumns(TextAnchoringType anchoring) {
    double contentHeight;
    double iBlockOffsetY;

    contentHeight = MaxColumnHeight();
    iBlockOffsetY = 0d;
    switch (anchoring) {
    case TextAnchoringType.Top:
      iBlockOffsetY = 0d;
      break;
    case TextAnchoringType.Center:
      // Example: a height of 200 with content 120 gives an offset of 40 here and 80 for Bottom;
      // content taller than the bounds gives a negative offset.
      iBlockOffsetY = (bounds.Height - contentHeight) / 2d;
      break;
    case TextAnchoringType.Bottom:
      iBlockOffsetY = (bounds.Height - contentHeight);
      break;
    }

    foreach (var column in columns) {
      column.aojc(bounds.Y + iBlockOffsetY);
    }
  }

  private double MaxColumnHeight() {
    // Starting at zero means the result is never negative.
    double num = 0d;
    foreach (var column in columns) {
      if (num < column.aojd()) {
        num = column.aojd();
      }
    }

    return num;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double FirstColumnWidth() {
    // All columns get the same width in the constructor, so the first column stands for all of
    // them.
    var value = columns[0].__nef2d127de37b942baad06145();
    return value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public Column[] Columns() {
    return columns;
  }

  [System.Runtime.CompilerServices.SpecialName]
  private Column CurrentColumn() {
    return currentIndex < columns.Length
      ? columns[currentIndex]
      : null;
  }
}
