/*
 * Renders one block of spreadsheet cells into shape groups: background fills, border lines,
 * gridlines, aligned and rotated text, images and extra per-cell content, all gathered into
 * OutputGroup. The methods read shared fields rather than parameters, so the row and column range,
 * Scale, TextMeasurer and, for each cell, CurrentCell with X, Y, Width and Height must be set
 * before BuildCells, LayoutCells, DrawPageContent or DrawText runs. BuildCells records each cell's
 * border lines in TopBorders and BottomBorders, keyed by (row << 10) + column. LayoutCells merges
 * equally formatted cells into rectangles and fills them into BorderGroup, LayoutRows joins
 * neighbouring border pieces into runs and strokes them through DrawEdge, and Render adds
 * gridlines where no styled border lies. DrawnKeys holds edge keys of the form (row << 11) +
 * (column << 1), plus one for vertical edges, and is shared by these methods so that an edge
 * already stroked is normally skipped.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TableRenderer
{
  /// <summary>
  /// Supplies the Fonts table that GetBrush uses as a brush cache keyed by ARGB value.
  /// </summary>
  private PageImageExporter exporter;
  public ShapeGroup OutputGroup;
  /// <summary>
  /// CellRange4 entries keyed by (row &lt;&lt; 10) + column, so the cell at row 3, column 5 sits
  /// under 3072 + 5 = 3077; LayoutCells reads it to find the cells that need a fill.
  /// </summary>
  public Hashtable CellsByKey;
  public ImageRenderer PageInfo;
  /// <summary>
  /// Inclusive bounds of the block: every row and column loop here runs from the start value up to
  /// and including the end value.
  /// </summary>
  public int StartRow;
  public int StartColumn;
  public int EndRow;
  public int EndColumn;
  /// <summary>
  /// Geometry of the current cell or merged rectangle. LayoutCells, LayoutRows and DrawText read or
  /// overwrite these, and the fill and text methods read them, so their values depend on the last
  /// call that set them.
  /// </summary>
  public float Height;
  public float Width;
  public float X;
  public float Y;
  /// <summary>
  /// Passed to RichTextLayout. A GapY of zero makes DrawPageContent return before any text is laid
  /// out.
  /// </summary>
  public int GapX;
  public int GapY;
  public float HorizontalSpacing;
  public float VerticalSpacing;
  /// <summary>
  /// Background colour for the solid fill, set by LayoutCells from ColorConverter2.GetBackColor.
  /// DrawBorderRect draws nothing for white or empty values.
  /// </summary>
  public Color BorderColor;
  /// <summary>
  /// In preview, LayoutCells and DrawRowContent draw no fills, DrawEdge strokes every line in black
  /// and DrawPageContent recolours every text run black.
  /// </summary>
  public bool IsPreview;
  /// <summary>
  /// Six slots rebuilt by CollectEdgeSegments or CollectDiagonalSegments. Each non-null slot is an
  /// ArrayList of line width, colour and style, and DrawSegments uses the slot index as the
  /// DrawEdge side.
  /// </summary>
  public ArrayList Segments;
  /// <summary>
  /// Horizontal line descriptions, keyed by the cell whose top edge the line runs along. BuildCells
  /// stores a cell's bottom line under the key of the cell below, and LayoutRows appends a run
  /// length as slot 3.
  /// </summary>
  public Hashtable TopBorders;
  /// <summary>
  /// Vertical line descriptions, keyed by the cell whose left edge the line runs along; this holds
  /// for BuildCells, ShouldDrawEdge and LayoutRows. A cell's right line is stored under the key of
  /// the next column.
  /// </summary>
  public Hashtable BottomBorders;
  /// <summary>
  /// Vertical and horizontal placement values read by LayoutText. A CurrentSide of 5 is replaced by
  /// the cell's own Format() value.
  /// </summary>
  public ItemKind AnchorSide;
  public ItemKind CurrentSide;
  /// <summary>
  /// Text rotation in degrees; LayoutText and ApplyTransform convert it with PI / 180.
  /// </summary>
  public float RotationAngle;
  public ShapeGroup ContentGroup;
  public ChartCanvas LayoutOptions;
  /// <summary>
  /// Per edge key: BuildCells records 1 when a cell with a background colour shows that edge
  /// without a border, and switches the entry to 0 when a later cell borders it. DrawCellGrid reads
  /// these entries.
  /// </summary>
  private Hashtable edgeStates;
  public string Caption;
  /// <summary>
  /// Text block rectangle computed by LayoutText; ApplyTransform anchors the text on it and
  /// DrawPageContent passes its width to ComputeOverflow.
  /// </summary>
  public RectangleF Bounds;
  /// <summary>
  /// Added to X and Y when images are placed.
  /// </summary>
  public float OffsetX;
  public float OffsetY;
  /// <summary>
  /// Edge keys already stroked or deliberately suppressed in the current pass. For row 3, column 5
  /// the top edge is 6144 + 10 = 6154 and the left edge 6155; Render clears the set after each
  /// pass.
  /// </summary>
  public Hashtable DrawnKeys;
  private RichTextLayout textLayout;
  /// <summary>
  /// Source of row heights, column widths, cell lookups and the document for every layout step.
  /// </summary>
  public Allocator TextMeasurer;
  public string DisplayName;
  public Color FillColor;
  public float Padding;
  public bool IsVisible;
  public bool IsDirty;
  public bool NeedsRedraw;
  public string Label;
  public ShapeGroup TransformGroup;
  public ShapeGroup ImageGroup;
  public CellRange4 CurrentCell;
  public ArrayList Cells;
  /// <summary>
  /// Scale[0] multiplies horizontal sizes, line widths and font sizes, and Scale[1] multiplies
  /// vertical sizes. Column widths from GetColumnWidthInches are also multiplied by 72.
  /// </summary>
  public double[] Scale;
  public ShapeGroup FrameGroup;
  public ShapeGroup BorderGroup;
  public ShapeGroup HighlightGroup;
  /// <summary>
  /// Shrink factor for text, set by LayoutText and applied by ApplyTransform; 1 means no shrink.
  /// </summary>
  public float Zoom;
  /// <summary>
  /// When printing, groups get a null ClipRegion instead of one built from their area.
  /// </summary>
  public bool IsPrinting;
  /// <summary>
  /// Holds images from CreateImage until RenderPages draws them. EnsureOverlay creates it on first
  /// use and RenderPages replaces it afterwards.
  /// </summary>
  private ByteTableReader imageTable;
  /// <summary>
  /// Attribute keys looked up on CurrentCell by ClearRecords and RenderRecords; the static
  /// constructor fills them.
  /// </summary>
  private static string[] contentKeys;

  /// <summary>
  /// Creates the lookup tables, so the border and edge methods can run before ResetCaches or
  /// ResetDrawState. The group fields stay null until their own setup methods assign them.
  /// </summary>
  public TableRenderer(PageImageExporter exporter)
  {
    CellsByKey = new Hashtable();
    TopBorders = new Hashtable();
    BottomBorders = new Hashtable();
    DrawnKeys = new Hashtable();
    edgeStates = new Hashtable();
    this.exporter = exporter;
  }

  /// <summary>
  /// Clears the caption and sets Zoom back to 1, so the next ApplyTransform does not reuse a shrink
  /// factor from earlier text.
  /// </summary>
  private void ResetCaption()
  {
    this.Caption = null;
    this.Zoom = 1f;
  }

  /// <summary>
  /// Lays out and draws the current cell's text, then clears Caption and Zoom ready for the next
  /// cell.
  /// </summary>
  public void Refresh()
  {
    this.DrawPageContent();
    this.ResetCaption();
  }

  /// <summary>
  /// Strokes gridlines around every visible cell of the block into ContentGroup. Edges on the
  /// block's outer boundary get outerLine, and interior edges get innerLine. An edge is left out
  /// when a styled border entry covers it, and an interior edge is also left out when its key is
  /// already in DrawnKeys.
  /// </summary>
  internal void DrawCellGrid(float x, float y)
  {
    this.Y = y;
    this.X = x;
    ArrayList outerLine = new ArrayList();
    ArrayList innerLine = new ArrayList();
    outerLine.Add(1f * (float)Scale[0]);
    innerLine.Add(0.6f * (float)Scale[0]);
    outerLine.Add(Color.Black);
    innerLine.Add(Color.Black);
    outerLine.Add((ImageLayer)12);
    innerLine.Add((ImageLayer)5);
    float left = x;
    float top = y;
    // Edges whose edgeStates value has the same text as the string from RecordTableEnumerator.b
    // are added to DrawnKeys, so they get no inner gridline in this pass.
    foreach (DictionaryEntry entry in edgeStates)
    {
      if (entry.Value.ToString() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) && !DrawnKeys.Contains((int)entry.Key))
        DrawnKeys[(int)entry.Key] = 1;
    }
    for (int row = StartRow; row <= EndRow; row++)
    {
      // A zero height marks a hidden row. It is skipped without advancing top, which is harmless
      // because its height adds nothing.
      float rowHeight = (float)Scale[1] * (float)TextMeasurer.GetRowHeight(row);
      if (rowHeight == 0f)
        continue;
      left = x;
      for (int column = StartColumn; column <= EndColumn; column++)
      {
        // A zero-width column is skipped without advancing left, which loses nothing since its
        // width is zero.
        float columnWidth = (float)Scale[0] * (float)TextMeasurer.GetColumnWidthInches(column) * 72f;
        if (columnWidth == 0f)
          continue;

        // Left edge of this cell: for row 3, column 5 the edge key is 6155 and the cell key 3077.
        int edgeKey = (row << 11) + (column << 1) + 1;
        int cellKey = (row << 10) + column;
        // A styled entry is one whose style slot is nonzero. The border pass draws that edge
        // itself, so no gridline is drawn over it.
        bool styled = BottomBorders.ContainsKey(cellKey) && (ImageLayer)(BottomBorders[cellKey] as ArrayList)[2] != 0;
        if (!styled)
        {
          // Outer edges skip the DrawnKeys test here. DrawEdge still checks the key, so an edge
          // already stroked is not drawn again, except for vertical sides when Document().jwa() is
          // true.
          if (column == StartColumn)
            DrawEdge(ContentGroup, 0, outerLine, row, column, left, top, columnWidth, rowHeight);
          else if (!DrawnKeys.Contains(edgeKey))
            DrawEdge(ContentGroup, 0, innerLine, row, column, left, top, columnWidth, rowHeight);
        }

        edgeKey = (row << 11) + (column << 1);
        cellKey = (row << 10) + column;
        styled = TopBorders.ContainsKey(cellKey) && (ImageLayer)(TopBorders[cellKey] as ArrayList)[2] != 0;
        if (!styled)
        {
          if (row == StartRow)
            DrawEdge(ContentGroup, 1, outerLine, row, column, left, top, columnWidth, rowHeight);
          else if (!DrawnKeys.Contains(edgeKey))
            DrawEdge(ContentGroup, 1, innerLine, row, column, left, top, columnWidth, rowHeight);
        }

        // The right edge uses column + 1, which makes its key equal to the next cell's left-edge
        // key. For row 3, column 5 that is 6144 + 12 + 1 = 6157, so both cells share one stroke.
        edgeKey = (row << 11) + (column + 1 << 1) + 1;
        cellKey = (row << 10) + column + 1;
        styled = TopBorders.ContainsKey(cellKey) && (ImageLayer)(TopBorders[cellKey] as ArrayList)[2] != 0;
        if (!styled)
        {
          if (column == EndColumn)
            DrawEdge(ContentGroup, 2, outerLine, row, column, left, top, columnWidth, rowHeight);
          else if (!DrawnKeys.Contains(edgeKey))
            DrawEdge(ContentGroup, 2, innerLine, row, column, left, top, columnWidth, rowHeight);
        }

        // The bottom edge uses row + 1, so it shares the key of the top edge of the cell below: (4
        // << 11) + 10 = 8202 for row 3, column 5.
        edgeKey = (row + 1 << 11) + (column << 1);
        cellKey = (row + 1 << 10) + column;
        styled = TopBorders.ContainsKey(cellKey) && (ImageLayer)(TopBorders[cellKey] as ArrayList)[2] != 0;
        if (!styled)
        {
          if (row == EndRow)
            DrawEdge(ContentGroup, 3, outerLine, row, column, left, top, columnWidth, rowHeight);
          else if (!DrawnKeys.Contains(edgeKey))
            DrawEdge(ContentGroup, 3, innerLine, row, column, left, top, columnWidth, rowHeight);
        }

        left += columnWidth;
      }
      top += rowHeight;
    }
  }

  /// <summary>
  /// Fill used when the parent format reports IsSuperscript(). OutlineBuilder turns the back and
  /// fore colours plus FillStyle and FillIndex into paths, which are grouped under a clip for the
  /// area and appended to BorderGroup.
  /// </summary>
  internal void DrawContentBox(RectangleF area)
  {
    Color backColor = Color.FromArgb(255, CurrentCell.Parent().BackColor());
    Color foreColor = Color.FromArgb(255, CurrentCell.Parent().FontColor());
    // When amhr.fqf() is true the second colour becomes white, and DrawHatchFill does the same.
    if (CurrentCell.Parent().amhr.fqf())
      foreColor = Color.White;
    ArrayList outlines = OutlineBuilder.BuildOutline(backColor, foreColor, area, CurrentCell.Parent().FillStyle(), CurrentCell.Parent().FillIndex());
    ShapeGroup group = new ShapeGroup();
    // On screen the group is clipped to a region built from the area; when printing the region
    // clip is null.
    if (!IsPrinting)
      group.SetClip(new ClipRegion(area));
    else
      group.SetClip((ClipRegion)null);
    group.SetClip(ClipPath.CreateClip(area));
    foreach (ClipPath outline in outlines)
      group.Add(outline);
    this.BorderGroup.Add(group);
  }

  /// <summary>
  /// Returns one ColorBrush per ARGB value, building it the first time a colour is seen and caching
  /// it in exporter.Fonts.
  /// </summary>
  private BrushBase GetBrush(Color color)
  {
    // The table belongs to the exporter, so the lock makes the lookup and the insert a single step
    // for every thread that uses the same exporter.
    lock (exporter.Fonts)
    {
      BrushBase brush;
      // The Hashtable indexer gives null for a missing key, so null here means no brush for this
      // colour has been cached yet.
      if ((brush = (BrushBase)exporter.Fonts[color.ToArgb()]) == null)
      {
        brush = new ColorBrush(ColorConverter.FromColor(color));
        exporter.Fonts[color.ToArgb()] = brush;
      }
      return brush;
    }
  }

  /// <summary>
  /// Solid background fill for the current rectangle in the colour held by BorderColor.
  /// </summary>
  internal void DrawBorderRect(RectangleF area)
  {
    // Alpha is forced to 255 so that only the RGB channels are compared; a pure white background
    // draws no fill.
    Color color = Color.FromArgb(255, this.BorderColor);
    if (color.R == 255 && color.G == 255 && color.B == 255)
      return;
    if (BorderColor.IsEmpty)
      return;
    // The filled rectangle comes from X, Y, Width and Height, widened by 0.15 on the right and
    // bottom, while the inset area passed in serves only as the clip.
    ClipPath frame = ClipPath.CreateRectangle(new RectangleF(this.X, this.Y, this.Width + 0.15f, this.Height + 0.15f), true);
    color = Color.FromArgb(255, this.BorderColor);
    frame.SetBrush(this.GetBrush(color));
    ShapeGroup group = new ShapeGroup();
    group.Add(frame);
    if (!IsPrinting)
      group.SetClip(new ClipRegion(area));
    else
      group.SetClip((ClipRegion)null);
    this.BorderGroup.Add(group);
  }

  /// <summary>
  /// Pattern fill for the current rectangle. The parent format's pattern kind is mapped to a
  /// HatchStyle and painted with the background colour and the font colour, or white when
  /// amhr.fqf() is true.
  /// </summary>
  internal void DrawHatchFill(RectangleF area)
  {
    ClipPath fill = ClipPath.CreateRectangle(area, true);
    HatchStyle hatch = ColorConverter2.ToHatchStyle(this.CurrentCell.Parent().PatternKind());
    Color color1 = Color.FromArgb(255, this.CurrentCell.Parent().BackColor());
    Color color2 = Color.FromArgb(255, this.CurrentCell.Parent().FontColor());
    if (CurrentCell.Parent().amhr.fqf())
      color2 = Color.White;
    HatchBrush2 brush = new HatchBrush2(hatch, ColorConverter.FromColor(color1), ColorConverter.FromColor(color2));
    fill.SetBrush(brush);
    ShapeGroup s = new ShapeGroup();
    s.Add(fill);
    if (!IsPrinting)
      s.SetClip(new ClipRegion(area));
    else
      s.SetClip((ClipRegion)null);
    this.BorderGroup.Add(s);
  }

  /// <summary>
  /// Chooses the fill for the current rectangle: the outline box when the format reports
  /// IsSuperscript(), a solid fill for pattern kinds 0 and 1, and a hatch otherwise. Preview draws
  /// no fill at all.
  /// </summary>
  internal void DrawRowContent()
  {
    if (this.IsPreview)
      return;
    // The area is inset by 0.3 on each side; X = 10 and Width = 50 give a clip running from 10.3
    // with width 49.4.
    RectangleF area = new RectangleF(this.X + 0.3f, this.Y + 0.3f, this.Width - 0.6f, this.Height - 0.6f);
    if (this.CurrentCell.Parent().IsSuperscript())
    {
      this.DrawContentBox(area);
      return;
    }
    if (this.CurrentCell.Parent().PatternKind() == 0 || this.CurrentCell.Parent().PatternKind() == (FillPattern3)1)
    {
      this.DrawBorderRect(area);
      return;
    }
    this.DrawHatchFill(area);
  }

  /// <summary>
  /// FrameGroup must exist before DrawText or DrawPageContent add text to it.
  /// </summary>
  internal void CreateFrameGroup()
  {
    this.FrameGroup = new ShapeGroup();
  }

  /// <summary>
  /// Starts a fresh fill and border state. BuildCells fills the two border tables and LayoutCells
  /// reads CellsByKey, so this needs to run before them for a new block.
  /// </summary>
  internal void ResetCaches()
  {
    this.BorderGroup = new ShapeGroup();
    this.CellsByKey = new Hashtable();
    this.TopBorders = new Hashtable();
    this.BottomBorders = new Hashtable();
  }

  /// <summary>
  /// Starts a fresh stroke state: a new ContentGroup for lines, and empty DrawnKeys and edgeStates
  /// so that no edge stays suppressed from an earlier block.
  /// </summary>
  internal void ResetDrawState()
  {
    this.ContentGroup = new ShapeGroup();
    this.DrawnKeys = new Hashtable();
    this.edgeStates = new Hashtable();
  }

  /// <summary>
  /// Adds gridlines only when the sheet's PrintGridlines flag is set, then appends all strokes in
  /// ContentGroup to the output. DrawnKeys is cleared for the next pass, while edgeStates keeps its
  /// entries until ResetDrawState runs.
  /// </summary>
  internal void Render(float x, float y)
  {
    if (this.TextMeasurer.Comments().PrintGridlines)
      this.DrawCellGrid(x, y);
    this.OutputGroup.Add(this.ContentGroup);
    this.DrawnKeys.Clear();
  }

  /// <summary>
  /// Fills cell backgrounds in two phases. First it groups cells into rectangles: a cell with a
  /// span of its own keeps that span, and a single cell grows to the right and then downward over
  /// neighbours with the same formatting. Then it turns each rectangle into a position and size and
  /// draws it with DrawRowContent.
  /// </summary>
  internal void LayoutCells(float x, float y, ImageRenderer renderer)
  {
    if (IsPreview)
      return;
    float left = x;
    float top = y;
    // covered marks cells already taken by some rectangle, so they never start one of their own;
    // merged maps each rectangle's starting key to its CellRange4.
    Hashtable covered = new Hashtable();
    Hashtable merged = new Hashtable();
    for (int row = StartRow; row <= EndRow; row++)
    {
      for (int column = StartColumn; column <= EndColumn; column++)
      {
        int key = (row << 10) + column;
        if (!CellsByKey.Contains(key))
          continue;
        CellRange4 cell = CellsByKey[key] as CellRange4;
        CellRange4 range = new CellRange4(row, column);
        range.Span(cell.Span());
        range.Step(cell.Step());
        // A cell that already spans several rows or columns is recorded as it stands and is never
        // merged with its neighbours.
        if (cell.Step() > 1 || cell.Span() > 1)
        {
          merged[key] = range;
          covered[key] = 1;
          continue;
        }
        if (covered.Contains(key))
          continue;
        // Both counts start from the cell's own span, which is 1 for a single cell.
        int rowSpan = cell.Span();
        int columnSpan = cell.Step();
        for (int nextRow = row; nextRow <= EndRow; nextRow++)
        {
          // On later rows the count starts again from zero, so it can be compared with the width
          // found on the first row.
          if (nextRow > row)
            columnSpan = 0;
          for (int nextColumn = column; nextColumn <= EndColumn; nextColumn++)
          {
            int nextKey = (nextRow << 10) + nextColumn;
            if (key == nextKey)
              continue;
            // Cells inside the starting cell's own span are not counted again.
            if (nextRow < row + cell.Span() && nextColumn < column + cell.Step())
              continue;
            // Later rows look only one column past the first row's width. A longer matching run
            // then gives a different count and ends the rectangle, just as a shorter one does.
            if (nextRow > row && nextColumn > column + range.Step())
              continue;
            // A neighbour stops the run when it is already covered, has no entry, spans cells
            // itself, or differs in any of the compared formatting values.
            bool differs = covered.Contains(nextKey) || !CellsByKey.Contains(nextKey);
            if (!differs)
            {
              CellRange4 other = CellsByKey[nextKey] as CellRange4;
              if (other.Step() > 1 || other.Span() > 1)
                differs = true;
              else if (cell.Parent().IsSuperscript())
                differs = other.Parent().BackColor() != cell.Parent().BackColor()
                  || other.Parent().FontColor() != cell.Parent().FontColor()
                  || other.Parent().FillStyle() != cell.Parent().FillStyle()
                  || other.Parent().FillIndex() != cell.Parent().FillIndex()
                  || other.Parent().IsSuperscript() != cell.Parent().IsSuperscript()
                  || other.Parent().amhr.fqf() != cell.Parent().amhr.fqf();
              else
                differs = other.Parent().BackColor() != cell.Parent().BackColor()
                  || other.Parent().FontColor() != cell.Parent().FontColor()
                  || other.Parent().PatternKind() != cell.Parent().PatternKind();
            }
            if (differs)
              break;
            columnSpan++;
          }
          // Example: four equal cells at rows 0–1 and columns 0–1. Row 0 gives a width of 2 and
          // marks (0,0) and (0,1); row 1 also counts 2, so rowSpan becomes 2, and the result is
          // one 2 × 2 rectangle.
          if (nextRow == row)
            range.Step(columnSpan);
          else if (columnSpan != range.Step())
            break;
          else
            rowSpan++;
          // The cells counted on this row are marked covered, so the outer loop skips them.
          for (int marked = column; marked < column + columnSpan; marked++)
            covered[(nextRow << 10) + marked] = 1;
        }
        range.Span(rowSpan);
        merged[key] = range;
      }
    }

    // Second phase: walk the block again with a running position. Each rectangle starts at the
    // position of its first cell; a rectangle whose first row is hidden is not drawn.
    for (int row = StartRow; row <= EndRow; row++)
    {
      float rowHeight = (float)Scale[1] * (float)TextMeasurer.GetRowHeight(row);
      if (rowHeight == 0f)
        continue;
      left = x;
      for (int column = StartColumn; column <= EndColumn; column++)
      {
        float columnWidth = (float)Scale[0] * (float)TextMeasurer.GetColumnWidthInches(column) * 72f;
        int key = (row << 10) + column;
        if (merged.Contains(key))
        {
          CellRange4 range = merged[key] as CellRange4;
          float width = 0f;
          float height = 0f;
          // Height sums every spanned row, while width is summed once, on the first row only. Both
          // sums stop at the block's end row or end column.
          int spanRow = range.Row2();
          for (int counted = 0; counted < range.Span(); )
          {
            float rowUnits = (float)TextMeasurer.GetRowHeight(spanRow);
            height += (float)Scale[1] * rowUnits;
            counted++;
            if (spanRow == range.Row2())
            {
              int spanColumn = range.Column();
              for (int visible = 0; visible < range.Step(); )
              {
                float columnInches = (float)TextMeasurer.GetColumnWidthInches(spanColumn);
                width += (float)Scale[0] * columnInches * 72f;
                // Hidden columns add zero width and do not count toward the span, so a span of 2
                // across one hidden column sums three widths.
                if (columnInches > 0f)
                  visible++;
                spanColumn++;
                if (spanColumn > EndColumn)
                  break;
              }
            }
            spanRow++;
            if (spanRow > EndRow)
              break;
          }
          // When renderer.Book.jwa() is true, X is mirrored inside the layout bounds. With Left
          // 10, Right 510, left 40 and width 100, X = 510 − 30 − 100 + 1 = 381.
          if (!renderer.Book.jwa())
            X = left;
          else
            X = renderer.Layout.Bounds.Right - (left - renderer.Layout.Bounds.Left) - width + 1f;
          Y = top;
          Height = height;
          Width = width;
          // DrawRowContent and the fill methods read CurrentCell, BorderColor and the geometry
          // fields, so all of them are set first.
          CurrentCell = CellsByKey[key] as CellRange4;
          BorderColor = ColorConverter2.GetBackColor((CellsByKey[key] as CellRange4).Parent());
          DrawRowContent();
        }
        left += columnWidth;
      }
      top += rowHeight;
    }
  }

  /// <summary>
  /// The order in which the Flush methods are called sets the order of their groups inside
  /// OutputGroup.
  /// </summary>
  internal void FlushOutput()
  {
    this.OutputGroup.Add(this.BorderGroup);
  }

  /// <summary>
  /// HighlightGroup exists only after RenderRecords has produced shapes, so it is added only when
  /// it is not null.
  /// </summary>
  internal void FlushHighlight()
  {
    if (this.HighlightGroup != null)
      this.OutputGroup.Add(this.HighlightGroup);
  }

  internal void FlushFrame()
  {
    this.OutputGroup.Add(this.FrameGroup);
  }

  /// <summary>
  /// Works out the final border of every grid cell under CurrentCell and records it. Each cell's
  /// own border is used, overridden by the parent format for single or collapsed cells. Interior
  /// edges of a merged cell are cleared and put into DrawnKeys, edge states are tracked for filled
  /// cells, and the resulting lines are stored in TopBorders and BottomBorders.
  /// </summary>
  internal void BuildCells()
  {
    // Diagonal lines are drawn at once, into ContentGroup, when the header or footer reports a
    // nonzero style.
    if ((CurrentCell.Header != null && (int)CurrentCell.Header.Style() != 0) || (CurrentCell.Footer != null && (int)CurrentCell.Footer.Style() != 0))
    {
      CollectDiagonalSegments(CurrentCell.Parent().Annotation2());
      DrawSegments(Segments, CurrentCell.Row2(), CurrentCell.Column(), X, Y, Width, Height);
    }
    int firstColumn;
    // A negative direction means the cell extends to the left of its anchor column. Column 5 with
    // a span of 3 then starts at column 3, clamped to 0.
    if (CurrentCell.direction >= 0)
    {
      firstColumn = CurrentCell.Column();
    }
    else
    {
      firstColumn = CurrentCell.Column() - (CurrentCell.Step() - 1);
      if (firstColumn < 0)
        firstColumn = 0;
    }
    int hiddenColumns = 0;
    int hiddenRows = 0;
    // The row bound grows by one for each hidden row, and the column bound likewise, so a span
    // still covers its full count of visible rows and columns. For a span of 2 at columns 4–5 with
    // column 5 hidden, the loop visits columns 4, 5 and 6.
    for (int row = CurrentCell.Row2(); row < CurrentCell.Row2() + CurrentCell.Span() + hiddenRows; row++)
    {
      // A zero value here counts the row as hidden.
      float rowHeight = (float)(TextMeasurer.GetWidthInInches(row) * Scale[1] * 72d);
      if (rowHeight == 0f)
        hiddenRows++;
      for (int column = firstColumn; column < firstColumn + CurrentCell.Step() + hiddenColumns && column <= 16383; column++)
      {
        float columnWidth = (float)(TextMeasurer.GetColumnWidthInches(column) * Scale[0] * 72d);
        // Hidden columns are counted on the first row only, so the column bound stays the same for
        // every row.
        if (row == CurrentCell.Row2() && columnWidth == 0f)
          hiddenColumns++;
        // Each cell's border starts from its own format, or from a fresh CellBorders when the cell
        // has none.
        CellFormat7 format = TextMeasurer.CellAt(row, column).CreateRange(false);
        CellBorders borders = new CellBorders(new CellFormat7(TextMeasurer.Context()));
        if (format != null)
          borders.CopyFrom(format.Annotation2());
        CellFormat7 parent = CurrentCell.Parent();
        // For a single or collapsed cell, every parent edge whose style is nonzero replaces the
        // grid cell's edge, copying both the style and the colour.
        if (parent != null && parent.Annotation2() != null && ((CurrentCell.Step() == 1 && CurrentCell.Span() == 1) || CurrentCell.IsCollapsed()))
        {
          CellBorders source = parent.Annotation2();
          if (source.ysb((BorderEdge)1).Style() != 0)
          {
            borders.ysb((BorderEdge)1).Style(source.ysb((BorderEdge)1).Style());
            borders.ysb((BorderEdge)1).Color = source.ysb((BorderEdge)1).Color;
          }
          if (source.ysb((BorderEdge)4).Style() != 0)
          {
            borders.ysb((BorderEdge)4).Style(source.ysb((BorderEdge)4).Style());
            borders.ysb((BorderEdge)4).Color = source.ysb((BorderEdge)4).Color;
          }
          if (source.ysb((BorderEdge)2).Style() != 0)
          {
            borders.ysb((BorderEdge)2).Style(source.ysb((BorderEdge)2).Style());
            borders.ysb((BorderEdge)2).Color = source.ysb((BorderEdge)2).Color;
          }
          if (source.ysb((BorderEdge)8).Style() != 0)
          {
            borders.ysb((BorderEdge)8).Style(source.ysb((BorderEdge)8).Style());
            borders.ysb((BorderEdge)8).Color = source.ysb((BorderEdge)8).Color;
          }
        }
        int key;
        // Inside a cell that is more than one column wide, the vertical edges between its columns
        // are added to DrawnKeys so gridlines skip them, and their border style is set to none.
        if (CurrentCell.Step() > 1)
        {
          if (column != firstColumn)
          {
            key = (row << 11) + (column << 1) + 1;
            if (!DrawnKeys.Contains(key))
              DrawnKeys[key] = 1;
            borders.ysb((BorderEdge)1).Style(0);
          }
          // The last column index includes the hidden columns, matching the grown loop bound.
          if (column != firstColumn + CurrentCell.Step() - 1 + hiddenColumns)
          {
            key = (row << 11) + (column + 1 << 1) + 1;
            if (!DrawnKeys.Contains(key))
              DrawnKeys[key] = 1;
            borders.ysb((BorderEdge)2).Style(0);
          }
        }
        // Rows are handled in the same way: horizontal edges between the spanned rows are
        // suppressed.
        if (CurrentCell.Span() > 1)
        {
          if (row != CurrentCell.Row2())
          {
            key = (row << 11) + (column << 1);
            if (!DrawnKeys.Contains(key))
              DrawnKeys[key] = 1;
            borders.ysb((BorderEdge)4).Style(0);
          }
          if (row != CurrentCell.Row2() + CurrentCell.Span() - 1 + hiddenRows)
          {
            key = (row + 1 << 11) + (column << 1);
            if (!DrawnKeys.Contains(key))
              DrawnKeys[key] = 1;
            borders.ysb((BorderEdge)8).Style(0);
          }
        }
        // Only cells with a background colour update edgeStates. An edge first seen without a
        // border is recorded as 1, and a recorded edge that later gets a border becomes 0; an edge
        // first seen with a border gets no entry.
        if (CurrentCell.Parent() != null && CurrentCell.Parent().BackColor() != Color.Empty)
        {
          key = (row << 11) + (column << 1);
          bool exists = edgeStates.Contains(key);
          if (!exists && borders.ysb((BorderEdge)4).Style() == 0)
            edgeStates[key] = 1;
          else if (exists && borders.ysb((BorderEdge)4).Style() != 0)
            edgeStates[key] = 0;

          key = (row << 11) + (column << 1) + 1;
          exists = edgeStates.Contains(key);
          if (!exists && borders.ysb((BorderEdge)1).Style() == 0)
            edgeStates[key] = 1;
          else if (exists && borders.ysb((BorderEdge)1).Style() != 0)
            edgeStates[key] = 0;

          key = (row + 1 << 11) + (column << 1);
          exists = edgeStates.Contains(key);
          if (!exists && borders.ysb((BorderEdge)8).Style() == 0)
            edgeStates[key] = 1;
          else if (exists && borders.ysb((BorderEdge)8).Style() != 0)
            edgeStates[key] = 0;

          key = (row << 11) + (column + 1 << 1) + 1;
          exists = edgeStates.Contains(key);
          if (!exists && borders.ysb((BorderEdge)2).Style() == 0)
            edgeStates[key] = 1;
          else if (exists && borders.ysb((BorderEdge)2).Style() != 0)
            edgeStates[key] = 0;
        }
        // Slot 1 is the top line, slot 0 the left, slot 2 the right and slot 3 the bottom, as
        // CollectEdgeSegments assigns them.
        ArrayList segments = CollectEdgeSegments(borders);
        int cellKey = (row << 10) + column;
        // Top and left lines go through StoreSegment, so a higher style value replaces a line
        // already stored by a neighbour.
        if (segments[1] != null)
          StoreSegment((ArrayList)segments[1], TopBorders, cellKey, borders.ysb((BorderEdge)4).Style());
        if (segments[0] != null)
          StoreSegment((ArrayList)segments[0], BottomBorders, cellKey, borders.ysb((BorderEdge)1).Style());
        // Right and bottom lines are stored under the neighbour's key, and only when that key is
        // still free.
        if (segments[2] != null)
        {
          int rightKey = (row << 10) + column + 1;
          if (!BottomBorders.ContainsKey(rightKey))
            BottomBorders.Add(rightKey, segments[2]);
        }
        if (segments[3] != null)
        {
          int belowKey = (row + 1 << 10) + column;
          if (!TopBorders.ContainsKey(belowKey))
            TopBorders.Add(belowKey, segments[3]);
        }
      }
      // A cell spanning one row stops after its first row, even when that row was hidden.
      if (CurrentCell.Span() == 1)
        return;
    }
  }

  /// <summary>
  /// Keeps one line per key: a new line replaces the stored one only when its style value is
  /// higher. Stored style 2 against new style 5 is replaced; equal styles keep the first line
  /// stored.
  /// </summary>
  internal void StoreSegment(ArrayList segment, Hashtable target, int key, ImageLayer style)
  {
    if (target.ContainsKey(key))
    {
      ArrayList existing = (ArrayList)target[key];
      ImageLayer existingStyle = (ImageLayer)existing[2];
      if ((int)existingStyle >= (int)style)
        return;
      target.Remove(key);
      target.Add(key, segment);
      return;
    }
    target.Add(key, segment);
  }

  /// <summary>
  /// Returns true only when the requested side is the single styled line around the cell. Side 1
  /// checks top, 2 bottom, 3 left and 4 right, all read from the neighbouring entries in TopBorders
  /// and BottomBorders. When either table is null the result is false.
  /// </summary>
  internal bool ShouldDrawEdge(int row, int column, int side)
  {
    bool left = false;
    bool right = false;
    bool top = false;
    bool bottom = false;
    bool result = false;
    if (BottomBorders == null || TopBorders == null)
      return result;
    int key = (row << 10) + column + 1;
    if (BottomBorders.Contains(key) && (ImageLayer)(BottomBorders[key] as ArrayList)[2] != 0)
      right = true;
    key = (row << 10) + column;
    if (BottomBorders.Contains(key) && (ImageLayer)(BottomBorders[key] as ArrayList)[2] != 0)
      left = true;
    key = (row + 1 << 10) + column;
    if (TopBorders.Contains(key) && (ImageLayer)(TopBorders[key] as ArrayList)[2] != 0)
      bottom = true;
    key = (row << 10) + column;
    if (TopBorders.Contains(key) && (ImageLayer)(TopBorders[key] as ArrayList)[2] != 0)
      top = true;
    if (side == 1 && top && !bottom && !left && !right)
      result = true;
    if (side == 2 && !top && bottom && !left && !right)
      result = true;
    if (side == 3 && !top && !bottom && left && !right)
      result = true;
    if (side == 4 && !top && !bottom && !left && right)
      result = true;
    return result;
  }

  /// <summary>
  /// Strokes the stored border lines into ContentGroup as long runs instead of one piece per cell.
  /// Horizontal lines are joined to the right and vertical lines downward, as long as the next
  /// piece has the same width, colour and style. A first pass measures every run, and a second pass
  /// converts it to a position and length and calls DrawEdge.
  /// </summary>
  internal void LayoutRows(float x, float y, ImageRenderer renderer)
  {
    float top;
    float left;
    if (TopBorders != null)
    {
      top = y;
      left = x;
      ArrayList joined = new ArrayList();
      Hashtable runs = new Hashtable();
      // The row loop goes to EndRow + 1 so that the bottom line of the last row is included.
      for (int row = StartRow; row <= EndRow + 1; row++)
      {
        for (int column = StartColumn; column <= EndColumn; column++)
        {
          int key = (row << 10) + column;
          if (!TopBorders.Contains(key))
            continue;
          ArrayList line = TopBorders[key] as ArrayList;
          // A key already swallowed by an earlier run is not used to start a new one.
          if (joined.Contains(key) || line == null)
            continue;
          int length = 1;
          for (int next = column; next <= EndColumn; next++)
          {
            int nextKey = (row << 10) + next;
            // The starting key itself adds nothing. If it is already the last column, the run is
            // closed with length 1.
            if (key == nextKey)
            {
              if (next == EndColumn)
              {
                line.Add(length);
                runs[key] = line;
              }
              continue;
            }
            bool differs = joined.Contains(nextKey) || !TopBorders.Contains(nextKey);
            if (!differs)
            {
              ArrayList other = TopBorders[nextKey] as ArrayList;
              if (other == null)
                differs = true;
              else if ((ImageLayer)line[2] != 0 && ((ImageLayer)line[2] != (ImageLayer)other[2] || (float)line[0] != (float)other[0] || (Color)line[1] != (Color)other[1]))
                differs = true;
            }
            if (differs)
            {
              // The run length is appended to the stored list, so slot 3 holds it for the drawing
              // pass. Example: equal thin lines at columns 1–3 give length 3 under column 1, and
              // columns 2 and 3 are marked as joined.
              line.Add(length);
              runs[key] = line;
              break;
            }
            length++;
            joined.Add(nextKey);
            if (next == EndColumn)
            {
              line.Add(length);
              runs[key] = line;
              break;
            }
          }
        }
      }
      // Drawing pass: the run starts at the running left position and its length is the summed
      // width of its columns.
      for (int row = StartRow; row <= EndRow + 1 && row <= 1048575; row++)
      {
        float rowHeight = (float)Scale[1] * (float)TextMeasurer.GetRowHeight(row);
        left = x;
        for (int column = StartColumn; column <= EndColumn; column++)
        {
          float columnWidth = (float)Scale[0] * (float)TextMeasurer.GetColumnWidthInches(column) * 72f;
          int key = (row << 10) + column;
          if (runs.Contains(key))
          {
            ArrayList line = runs[key] as ArrayList;
            int length = (int)line[3];
            // A one-column run in a hidden column is not drawn.
            if (columnWidth == 0f && length == 1)
              continue;
            float width = 0f;
            for (int c = column; c < column + length; c++)
              width += (float)Scale[0] * (float)TextMeasurer.GetColumnWidthInches(c) * 72f;
            // Mirroring uses the same formula as LayoutCells, applied to the run's full width.
            if (!renderer.Book.jwa())
              X = left;
            else
              X = renderer.Layout.Bounds.Right - (left - renderer.Layout.Bounds.Left) - width + 1f;
            Y = top;
            DrawEdge(ContentGroup, 1, line, row, column, X, Y, width, width);
          }
          left += columnWidth;
        }
        top += rowHeight;
      }
    }
    // Vertical lines: same two passes, scanning columns outward and rows downward.
    if (BottomBorders == null)
      return;
    top = y;
    left = x;
    ArrayList joinedRows = new ArrayList();
    Hashtable columnRuns = new Hashtable();
    // The column loop goes to EndColumn + 1 so that the right line of the last column is included.
    for (int column = StartColumn; column <= EndColumn + 1 && column <= 16383; column++)
    {
      for (int row = StartRow; row <= EndRow; row++)
      {
        int key = (row << 10) + column;
        if (!BottomBorders.Contains(key))
          continue;
        ArrayList line = BottomBorders[key] as ArrayList;
        if (joinedRows.Contains(key) || line == null)
          continue;
        int length = 1;
        for (int next = row; next <= EndRow; next++)
        {
          int nextKey = (next << 10) + column;
          if (key == nextKey)
          {
            if (next == EndRow)
            {
              line.Add(length);
              columnRuns[key] = line;
            }
            continue;
          }
          bool differs = joinedRows.Contains(nextKey) || !BottomBorders.Contains(nextKey);
          if (!differs)
          {
            ArrayList other = BottomBorders[nextKey] as ArrayList;
            if (other == null)
              differs = true;
            else if ((ImageLayer)line[2] != 0 && ((ImageLayer)line[2] != (ImageLayer)other[2] || (float)line[0] != (float)other[0] || (Color)line[1] != (Color)other[1]))
              differs = true;
          }
          if (differs)
          {
            line.Add(length);
            columnRuns[key] = line;
            break;
          }
          length++;
          joinedRows.Add(nextKey);
          if (next == EndRow)
          {
            line.Add(length);
            columnRuns[key] = line;
            break;
          }
        }
      }
    }
    // Zero-width columns are skipped, except for the extra column at EndColumn + 1, which carries
    // the block's right edge.
    for (int column = StartColumn; column <= EndColumn + 1; column++)
    {
      float columnWidth = (float)Scale[0] * (float)TextMeasurer.GetColumnWidthInches(column) * 72f;
      if (columnWidth == 0f && column < EndColumn + 1)
        continue;
      top = y;
      for (int row = StartRow; row <= EndRow; row++)
      {
        float rowHeight = (float)Scale[1] * (float)TextMeasurer.GetRowHeight(row);
        int key = (row << 10) + column;
        if (columnRuns.Contains(key))
        {
          ArrayList line = columnRuns[key] as ArrayList;
          int length = (int)line[3];
          // A one-row run in a hidden row is not drawn.
          if (rowHeight == 0f && length == 1)
            continue;
          float height = 0f;
          for (int r = row; r < row + length; r++)
            height += (float)Scale[1] * (float)TextMeasurer.GetRowHeight(r);
          // A vertical line covers only its stroke width, so line[0] takes the place of the run
          // width in the mirror formula.
          if (!renderer.Book.jwa())
            X = left;
          else
            X = renderer.Layout.Bounds.Right - (left - renderer.Layout.Bounds.Left) - (float)line[0] + 1f;
          Y = top;
          DrawEdge(ContentGroup, 0, line, row, column, X, Y, height, height);
        }
        top += rowHeight;
      }
      left += columnWidth;
    }
  }

  /// <summary>
  /// Builds one line description in a Segments slot: width, opaque colour and style. The base width
  /// of 2 is halved for styles 1–6, made 1.5 times wider for style 12 and reduced to 0.667 of
  /// itself for style 13, then multiplied by Scale[0]. With Scale[0] = 0.5, style 12 gives 1.5.
  /// </summary>
  private void AddSegment(BorderFormat border, int index)
  {
    float width = 2f;
    switch (border.Style())
    {
      case (ImageLayer)1:
      case (ImageLayer)2:
      case (ImageLayer)3:
      case (ImageLayer)4:
      case (ImageLayer)5:
      case (ImageLayer)6:
        width *= 0.5f;
        break;
      case (ImageLayer)12:
        width *= 1.5f;
        break;
      case (ImageLayer)13:
        width *= 0.667f;
        break;
    }
    ArrayList segment = new ArrayList(4);
    segment.Add((float)(width * Scale[0]));
    Color color = Color.FromArgb(255, border.Color);
    segment.Add(color);
    segment.Add(border.Style());
    Segments[index] = segment;
  }

  /// <summary>
  /// Fills slots 0–3 from the left, top, right and bottom borders whose style is nonzero; every
  /// other slot stays null, and DrawEdge ignores null slots.
  /// </summary>
  private ArrayList CollectEdgeSegments(CellBorders borders)
  {
    Segments = new ArrayList(6);
    for (int i = 0; i < 6; i++)
      Segments.Add(null);
    if (borders.ysb((BorderEdge)4).Style() != 0)
      AddSegment(borders.ysb((BorderEdge)4), 1);
    if (borders.ysb((BorderEdge)8).Style() != 0)
      AddSegment(borders.ysb((BorderEdge)8), 3);
    if (borders.ysb((BorderEdge)1).Style() != 0)
      AddSegment(borders.ysb((BorderEdge)1), 0);
    if (borders.ysb((BorderEdge)2).Style() != 0)
      AddSegment(borders.ysb((BorderEdge)2), 2);
    return Segments;
  }

  /// <summary>
  /// Fills only slots 4 and 5, which DrawEdge draws as the two diagonals; slots 0–3 stay null.
  /// </summary>
  private ArrayList CollectDiagonalSegments(CellBorders borders)
  {
    Segments = new ArrayList(6);
    for (int i = 0; i < 6; i++)
      Segments.Add(null);
    if (borders.ysb((BorderEdge)32).Style() != 0)
      AddSegment(borders.ysb((BorderEdge)32), 4);
    if (borders.ysb((BorderEdge)16).Style() != 0)
      AddSegment(borders.ysb((BorderEdge)16), 5);
    return Segments;
  }

  /// <summary>
  /// Strokes one edge of the rectangle at x, y. Side 0 is the left, 1 the top, 2 the right and 3
  /// the bottom; 4 runs from bottom-left to top-right and 5 from top-left to bottom-right. The pen
  /// pattern comes from the style slot. Sides 0–3 first register their edge key in DrawnKeys, so a
  /// shared edge is normally drawn once.
  /// </summary>
  private void DrawEdge(ShapeGroup target, int side, ArrayList line, int row, int column, float x, float y, float width, float height)
  {
    if (line == null)
      return;
    Color color = (Color)line[1];
    float lineWidth = (float)line[0];
    if (IsPreview)
      color = Color.Black;
    DashedPen pen = new DashedPen(color, lineWidth);
    pen.SetWidth(1f);
    // Pattern lengths scale with the line width: a width of 1 gives dash 5, dot 2 and space 2, so
    // the style 3 pattern repeats every 15 units.
    float dash = lineWidth * 5f;
    float dot = lineWidth * 2f;
    float space = lineWidth * 2f;
    bool squareCaps = true;
    // Below 100 percent sheet zoom, the cap changes for styles 5–13 are not applied.
    if (PageInfo != null && PageInfo.Book != null && PageInfo.Book.jwz() != null && PageInfo.Book.jwz().Zoom() < 100)
      squareCaps = false;
    switch ((ImageLayer)line[2])
    {
      case (ImageLayer)1:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dot, space });
        // The offset ties the pattern to the absolute x position, so line pieces drawn separately
        // continue one pattern.
        pen.SetDashOffset(x % (dot + space));
        break;
      case (ImageLayer)2:
        pen.SetDashStyle(DashStyle.Solid);
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dot, space });
        pen.SetDashOffset(x % (dash + space));
        break;
      case (ImageLayer)3:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dash, space, dot, space, dot, space });
        pen.SetDashOffset(x % (dash + space + dot + space + dot + space));
        break;
      case (ImageLayer)4:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dash, space, dot, space });
        break;
      case (ImageLayer)5:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dash, space });
        pen.SetDashOffset(x % (dash + space));
        if (squareCaps)
          pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
        break;
      case (ImageLayer)6:
      case (ImageLayer)11:
      case (ImageLayer)12:
        pen.SetDashStyle(DashStyle.Solid);
        if (squareCaps)
          pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
        break;
      case (ImageLayer)7:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dash, space, dot, space, dot, space });
        pen.SetDashOffset(x % (dash + space + dot + space + dot + space));
        if (squareCaps)
          pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
        break;
      case (ImageLayer)8:
      case (ImageLayer)9:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dash, space, dot, space });
        pen.SetDashOffset(x % (dash + space + dot + space));
        if (squareCaps)
          pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
        break;
      case (ImageLayer)10:
        pen.SetDashStyle(DashStyle.Custom);
        pen.SetDashPattern(new float[] { dash, space });
        pen.SetDashOffset(x % (dash + space));
        if (squareCaps)
          pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
        break;
      case (ImageLayer)13:
        pen.SetDashStyle(DashStyle.Solid);
        if (squareCaps)
          pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
        break;
    }
    int key;
    // Every style except 13 is drawn as a single line.
    if ((ImageLayer)line[2] != (ImageLayer)13)
    {
      ClipPath segment = null;
      switch (side)
      {
        case 0:
          key = (row << 11) + (column << 1) + 1;
          // Vertical sides are drawn again even when their key is present if Document().jwa() is
          // true.
          if (!DrawnKeys.Contains(key) || TextMeasurer.Document().jwa())
          {
            DrawnKeys[key] = 1;
            // The coordinate that stays constant along the line is rounded to 3 decimals.
            segment = ClipPath.CreateLine(new PointF((float)Math.Round((double)x, 3), y), new PointF((float)Math.Round((double)x, 3), y + height));
          }
          break;
        case 1:
          key = (row << 11) + (column << 1);
          if (!DrawnKeys.Contains(key))
          {
            DrawnKeys[key] = 1;
            segment = ClipPath.CreateLine(new PointF(x, (float)Math.Round((double)y, 3)), new PointF(x + width, (float)Math.Round((double)y, 3)));
          }
          break;
        case 2:
          key = (row << 11) + (column + 1 << 1) + 1;
          if (!DrawnKeys.Contains(key) || TextMeasurer.Document().jwa())
          {
            DrawnKeys[key] = 1;
            segment = ClipPath.CreateLine(new PointF((float)Math.Round((double)(x + width), 3), y), new PointF((float)Math.Round((double)(x + width), 3), y + height));
          }
          break;
        case 3:
          key = (row + 1 << 11) + (column << 1);
          if (!DrawnKeys.Contains(key))
          {
            DrawnKeys[key] = 1;
            segment = ClipPath.CreateLine(new PointF(x, (float)Math.Round((double)(y + height), 3)), new PointF(x + width, (float)Math.Round((double)(y + height), 3)));
          }
          break;
        // Diagonals are not tracked in DrawnKeys.
        case 4:
          segment = ClipPath.CreateLine(new PointF(x, y + height), new PointF(x + width, y));
          break;
        case 5:
          segment = ClipPath.CreateLine(new PointF(x, y), new PointF(x + width, y + height));
          break;
      }
      if (segment == null)
        return;
      segment.SetPen(pen);
      target.Add(segment);
      return;
    }

    // Style 13 draws a double line: two strokes with the pen, offset to either side of the edge,
    // and a white middle stroke at 1/1.6 of the width over the gap between them.
    float innerStart;
    float innerEnd;
    float outerStart;
    float outerEnd;
    float middleStart;
    float middleEnd;
    ClipPath firstLine = new ClipPath();
    ClipPath secondLine = new ClipPath();
    ClipPath middleLine = new ClipPath();
    switch (side)
    {
      case 0:
        key = (row << 11) + (column << 1) + 1;
        if (!DrawnKeys.Contains(key))
        {
          DrawnKeys[key] = 1;
          // The start and end of each stroke are shortened by the amounts PositionScorer returns
          // for neighbouring borders, scaled along the edge's direction.
          innerStart = PositionScorer.ScoreLine(TextMeasurer, row, column, row, column - 1, (BorderEdge)4) * (float)Scale[1];
          innerEnd = PositionScorer.ScoreLine(TextMeasurer, row, column, row, column - 1, (BorderEdge)8) * (float)Scale[1];
          outerStart = PositionScorer.ScoreStep(TextMeasurer, row, column, row, column - 1, (BorderEdge)4) * (float)Scale[1];
          outerEnd = PositionScorer.ScoreStep(TextMeasurer, row, column, row, column - 1, (BorderEdge)8) * (float)Scale[1];
          middleStart = PositionScorer.ScoreLinePair(TextMeasurer, row, column, row, column - 1, (BorderEdge)4, row - 1, column, (BorderEdge)1) * (float)Scale[1];
          middleEnd = PositionScorer.ScoreLinePair(TextMeasurer, row, column, row, column - 1, (BorderEdge)8, row + CurrentCell.Span(), column, (BorderEdge)1) * (float)Scale[1];
          firstLine = ClipPath.CreateLine(new PointF(x - lineWidth / 2f, y + outerStart), new PointF(x - lineWidth / 2f, y + height - outerEnd));
          secondLine = ClipPath.CreateLine(new PointF(x + lineWidth / 2f, y + innerStart), new PointF(x + lineWidth / 2f, y + height - innerEnd));
          middleLine = ClipPath.CreateLine(new PointF(x, y + middleStart), new PointF(x, y + height - middleEnd));
        }
        break;
      case 1:
        key = (row << 11) + (column << 1);
        if (!DrawnKeys.Contains(key))
        {
          DrawnKeys[key] = 1;
          innerStart = PositionScorer.ScoreLine(TextMeasurer, row, column, row - 1, column, (BorderEdge)1) * (float)Scale[0];
          innerEnd = PositionScorer.ScoreLine(TextMeasurer, row, column, row - 1, column, (BorderEdge)2) * (float)Scale[0];
          outerStart = PositionScorer.ScoreStep(TextMeasurer, row, column, row - 1, column, (BorderEdge)1) * (float)Scale[0];
          outerEnd = PositionScorer.ScoreStep(TextMeasurer, row, column, row - 1, column, (BorderEdge)2) * (float)Scale[0];
          middleStart = PositionScorer.ScoreLinePair(TextMeasurer, row, column, row - 1, column, (BorderEdge)1, row, column - 1, (BorderEdge)4) * (float)Scale[0];
          middleEnd = PositionScorer.ScoreLinePair(TextMeasurer, row, column, row - 1, column, (BorderEdge)2, row, column + CurrentCell.Step(), (BorderEdge)4) * (float)Scale[0];
          firstLine = ClipPath.CreateLine(new PointF(x + innerStart, y + lineWidth / 2f), new PointF(x + width - innerEnd, y + lineWidth / 2f));
          secondLine = ClipPath.CreateLine(new PointF(x + outerStart, y - lineWidth / 2f), new PointF(x + width - outerEnd, y - lineWidth / 2f));
          middleLine = ClipPath.CreateLine(new PointF(x + middleStart, y), new PointF(x + width - middleEnd, y));
        }
        break;
      case 2:
        key = (row << 11) + (column + 1 << 1) + 1;
        if (!DrawnKeys.Contains(key))
        {
          DrawnKeys[key] = 1;
          // For the right and bottom edges of a merged cell, the scores are taken at its last
          // spanned row and column.
          int edgeColumn = CurrentCell.Step() == 1 ? column : column + CurrentCell.Step() - 1;
          int edgeRow = CurrentCell.Span() == 1 ? row : row + CurrentCell.Span() - 1;
          innerStart = PositionScorer.ScoreLine(TextMeasurer, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, (BorderEdge)4) * (float)Scale[1];
          innerEnd = PositionScorer.ScoreLine(TextMeasurer, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, (BorderEdge)8) * (float)Scale[1];
          outerStart = PositionScorer.ScoreStep(TextMeasurer, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, (BorderEdge)4) * (float)Scale[1];
          outerEnd = PositionScorer.ScoreStep(TextMeasurer, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, (BorderEdge)8) * (float)Scale[1];
          middleStart = PositionScorer.ScoreLinePair(TextMeasurer, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, (BorderEdge)4, edgeRow - 1, edgeColumn, (BorderEdge)2) * (float)Scale[1];
          middleEnd = PositionScorer.ScoreLinePair(TextMeasurer, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, (BorderEdge)8, edgeRow + 1, edgeColumn, (BorderEdge)2) * (float)Scale[1];
          firstLine = ClipPath.CreateLine(new PointF(x - lineWidth + width, y + outerStart), new PointF(x - lineWidth + width, y + height - outerEnd));
          secondLine = ClipPath.CreateLine(new PointF(x + lineWidth + width, y + innerStart), new PointF(x + lineWidth + width, y + height - innerEnd));
          middleLine = ClipPath.CreateLine(new PointF(x + width, y + middleStart), new PointF(x + width, y + height - middleEnd));
        }
        break;
      case 3:
        key = (row + 1 << 11) + (column << 1);
        if (!DrawnKeys.Contains(key))
        {
          DrawnKeys[key] = 1;
          int edgeColumn = CurrentCell.Step() == 1 ? column : column + CurrentCell.Step() - 1;
          int edgeRow = CurrentCell.Span() == 1 ? row : row + CurrentCell.Span() - 1;
          innerStart = PositionScorer.ScoreLine(TextMeasurer, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, (BorderEdge)1) * (float)Scale[0];
          innerEnd = PositionScorer.ScoreLine(TextMeasurer, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, (BorderEdge)2) * (float)Scale[0];
          outerStart = PositionScorer.ScoreStep(TextMeasurer, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, (BorderEdge)1) * (float)Scale[0];
          outerEnd = PositionScorer.ScoreStep(TextMeasurer, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, (BorderEdge)2) * (float)Scale[0];
          middleStart = PositionScorer.ScoreLinePair(TextMeasurer, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, (BorderEdge)1, edgeRow, edgeColumn - 1, (BorderEdge)8) * (float)Scale[0];
          middleEnd = PositionScorer.ScoreLinePair(TextMeasurer, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, (BorderEdge)2, edgeRow, edgeColumn + CurrentCell.Step(), (BorderEdge)8) * (float)Scale[0];
          firstLine = ClipPath.CreateLine(new PointF(x + innerStart, y + height - lineWidth), new PointF(x + width - innerEnd, y + height - lineWidth));
          secondLine = ClipPath.CreateLine(new PointF(x + outerStart, y + height + lineWidth), new PointF(x + width - outerEnd, y + height + lineWidth));
          middleLine = ClipPath.CreateLine(new PointF(x + middleStart, y + height), new PointF(x + width - middleEnd, y + height));
        }
        break;
    }
    firstLine.SetPen(pen);
    secondLine.SetPen(pen);
    target.Add(firstLine);
    target.Add(secondLine);
    DashedPen gapPen = new DashedPen(Color.White, lineWidth / 1.6f);
    gapPen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
    middleLine.SetPen(gapPen);
    target.Add(middleLine);
  }

  /// <summary>
  /// Draws a six-slot list in which each slot's position is its side, so the top line in slot 1 is
  /// drawn as side 1.
  /// </summary>
  private void DrawSegments(ArrayList segments, int row, int column, float x, float y, float width, float height)
  {
    if (segments == null)
      return;
    int side = -1;
    foreach (ArrayList segment in segments)
    {
      side++;
      DrawEdge(ContentGroup, side, segment, row, column, x, y, width, height);
    }
  }

  /// <summary>
  /// Sizes the laid-out text, shrinks it when needed, and places it inside the current rectangle,
  /// storing the result in Bounds and Zoom.
  /// </summary>
  private void LayoutText()
  {
    float height = 0f;
    float width = 0f;
    float left = 0f;
    float top = 0f;
    Zoom = 1f;
    // Without rotation the block is as tall as TotalExtent and as wide as MaxLineExtent; with
    // rotation both are derived from the sine and cosine of the angle.
    if (Math.Abs(RotationAngle) < float.Epsilon)
    {
      height = textLayout.TotalExtent;
      width = textLayout.MaxLineExtent;
    }
    else
    {
      width = Math.Abs(textLayout.TotalExtent / (float)Math.Sin(Math.PI * RotationAngle / 180d) + textLayout.MaxLineExtent * (float)Math.Cos(Math.PI * RotationAngle / 180d));
      height = Math.Abs(textLayout.MaxLineExtent * (float)Math.Sin(Math.PI * RotationAngle / 180d) + textLayout.TotalExtent * (float)Math.Cos(Math.PI * RotationAngle / 180d));
    }
    // When the format reports IsUnderlined() and the text is larger than the cell, it is scaled by
    // ComputeFitScale.
    if (CurrentCell.Parent().IsUnderlined() && (width > Width || height > Height))
    {
      Zoom = ComputeFitScale(Width, Height, width, height);
      width *= Zoom;
      height *= Zoom;
    }
    // Value 0 places the text at the bottom with 1 unit of margin, 9 at the top, and 1 or any
    // other value centres it.
    switch (AnchorSide)
    {
      case 0:
        top = Y + Height - height - 1f;
        break;
      case (ItemKind)1:
        top = Y + (Height - height) * 0.5f;
        break;
      default:
        if (AnchorSide == (ItemKind)9)
          top = Y + 1f;
        else
          top = Y + (Height - height) * 0.5f;
        break;
    }
    if (CurrentSide == (ItemKind)5)
      CurrentSide = CurrentCell.Format();
    // Rotated text wider than the cell with value 1 or 2 is placed from the left edge instead of
    // being centred.
    if (Width < width && (CurrentSide == (ItemKind)1 || CurrentSide == (ItemKind)2) && RotationAngle != 0f)
    {
      left = X + 1f;
    }
    else
    {
      // Values 1 and 2 centre the text, 6 and 7 place it at the left edge and 8 at the right edge,
      // each with 1 unit of margin. Any other value leaves left at 0.
      switch (CurrentSide)
      {
        case (ItemKind)1:
        case (ItemKind)2:
          left = X + (Width - width) * 0.5f;
          break;
        case (ItemKind)6:
        case (ItemKind)7:
          left = X + 1f;
          break;
        case (ItemKind)8:
          left = X + (Width - width - 1f);
          break;
      }
    }
    Bounds = new RectangleF(left, top, width, height);
  }

  /// <summary>
  /// The smaller of the width and height ratios, with 2 units of horizontal margin that never leave
  /// less than 1. An area of 50 × 20 for text of 96 × 10 gives min(48 / 96, 20 / 10) = 0.5.
  /// </summary>
  private float ComputeFitScale(float availableWidth, float availableHeight, float width, float height)
  {
    return Math.Min(Math.Max(availableWidth - 2f, 1f) / width, availableHeight / height);
  }

  /// <summary>
  /// Rebuilds the text transform: scale by Zoom, rotate by the negated angle about the origin, then
  /// translate onto Bounds. Negative angles anchor at the top left, positive ones at the bottom
  /// right, and no rotation at the bottom left. Bounds and Zoom must come from LayoutText first.
  /// </summary>
  public void ApplyTransform()
  {
    float angle = 0f;
    // The old transform is cleared first, so repeated calls do not stack rotations.
    TransformGroup.SetTransform(null);
    if (RotationAngle < -float.Epsilon)
    {
      angle = -RotationAngle;
      TransformGroup.SetTransform(new TransformMatrix(1f * Zoom, 0f, 0f, 1f * Zoom, 0f, 0f));
      TransformGroup.GetTransform().RotateAt(angle, new PointF(0f, 0f));
      double radians = RotationAngle * Math.PI / 180d;
      TransformGroup.GetTransform().Translate(Bounds.Left - (float)(Bounds.Height * Math.Cos(radians)), Bounds.Top, MatrixOrder.Append);
      return;
    }
    if (RotationAngle > float.Epsilon)
    {
      angle = -RotationAngle;
      TransformGroup.SetTransform(new TransformMatrix(1f * Zoom, 0f, 0f, 1f * Zoom, 0f, 0f));
      TransformGroup.GetTransform().RotateAt(angle, new PointF(0f, 0f));
      double radians = RotationAngle * Math.PI / 180d;
      TransformGroup.GetTransform().Translate(Bounds.Right - (float)(Bounds.Height * Math.Cos(radians)), Bounds.Bottom, MatrixOrder.Append);
      return;
    }
    TransformGroup.SetTransform(new TransformMatrix(1f * Zoom, 0f, 0f, 1f * Zoom, 0f, 0f));
    TransformGroup.GetTransform().Translate(Bounds.Left, Bounds.Bottom, MatrixOrder.Append);
  }

  internal void SetDisplayName(string name)
  {
    DisplayName = name;
  }

  /// <summary>
  /// Measures how far centred text that is too wide may spill into empty neighbouring cells. To the
  /// left it may use the whole excess, to the right half the excess plus 1, and each side stops at
  /// the first cell with text. For text 130 wide in a 70-wide cell, with empty 40-wide cells on
  /// each side, the left spill is 40 + 20 = 60 and the right spill 31.
  /// </summary>
  private void ComputeOverflow(float textWidth, float cellWidth, ref float leftOverflow, ref float rightOverflow)
  {
    float remaining = textWidth - cellWidth;
    leftOverflow = 0f;
    rightOverflow = 0f;
    if (remaining <= 0f)
      return;
    int startColumn = CurrentCell.Shape().Column();
    int row = CurrentCell.Shape().Row();
    int column = startColumn - 1;
    float columnWidth;
    // The walk to the left stops at column 0, or at a cell whose formatted value is not empty.
    while (column >= 0 && TextMeasurer.GetCellFlagged(row, column, false).FormatValue().Length == 0)
    {
      columnWidth = (float)(TextMeasurer.GetColumnWidthInches(column) * 72d * Scale[0]);
      if (remaining < columnWidth)
      {
        leftOverflow = leftOverflow + remaining;
        break;
      }
      leftOverflow = leftOverflow + columnWidth;
      remaining -= columnWidth;
      column--;
    }
    column = startColumn + 1;
    remaining = (textWidth - cellWidth) / 2f + 1f;
    // The walk to the right stops at ResolveWidth(0), or at a cell with text.
    while (column <= TextMeasurer.ResolveWidth(0) && TextMeasurer.GetCellFlagged(row, column, false).FormatValue().Length == 0)
    {
      columnWidth = (float)(TextMeasurer.GetColumnWidthInches(column) * 72d * Scale[0]);
      if (remaining < columnWidth)
      {
        rightOverflow = rightOverflow + remaining;
        return;
      }
      rightOverflow = rightOverflow + columnWidth;
      remaining -= columnWidth;
      column++;
    }
  }

  /// <summary>
  /// Draws one plain text run as a single element with its baseline at Y + Height − Descent2. The
  /// run is placed in a fresh TransformGroup, clipped to the current rectangle and added to
  /// FrameGroup.
  /// </summary>
  public void DrawText(Segment2 text)
  {
    // The font size is scaled and rounded, but never below 1: size 11 at scale 1.2 gives 13.
    float size = Math.Max(1f, (float)Math.Round((double)(text.Token.IntegerSize() * (float)Scale[0]), 0));
    Color color = Color.FromArgb(255, text.Token.Color());
    FontStyle style = FontStyle.Regular;
    if (text.Token.IsBold())
      style |= FontStyle.Bold;
    if (text.Token.IsItalic())
      style |= FontStyle.Italic;
    if (text.Token.IsStrikeout())
      style |= FontStyle.Strikeout;
    if (text.Token.UnderlineKind() != 0)
      style |= FontStyle.Underline;
    FontCache font = FontCache.GetCached(text.Token.FontName(), size, style);
    TextElement2 element = new TextElement2(font.ToDescriptor(), color, new PointF(X, Y + Height - font.Descent2), text.Text, text.Token.IsSuperscript(), text.Token.IsSubscript());
    TransformGroup = new ShapeGroup();
    TransformGroup.Add(element);
    ShapeGroup group = new ShapeGroup();
    group.Add(TransformGroup);
    group.SetClip(ClipPath.CreateClip(new RectangleF(X, Y, Width, Height)));
    // On screen a region clip for the rectangle is set as well; when printing the region is null.
    if (!IsPrinting)
      group.SetClip(new ClipRegion(X, Y, Width, Height));
    else
      group.SetClip((ClipRegion)null);
    FrameGroup.Add(group);
  }

  /// <summary>
  /// Lays out and draws the current cell's rich text. Runs may be regrouped for lists or split by
  /// pattern, then RichTextLayout draws them into TransformGroup. LayoutText fixes Bounds and Zoom,
  /// and ApplyTransform places the text. The result goes into FrameGroup under a clip widened by
  /// any overflow into empty neighbours.
  /// </summary>
  public void DrawPageContent()
  {
    bool isList = ListMeasure.anep(Cells);
    if (isList)
    {
      RecordGrouper grouper = new RecordGrouper();
      grouper.wti(Cells);
    }
    // Text with Format() 8 and Colors() 1 or 4 is not split, even when the vertical alignment is
    // 3.
    bool skipAlignment = !isList && CurrentCell.Format() == (ItemKind)8 && (CurrentCell.Colors() == (ValueKind8)1 || CurrentCell.Colors() == (ValueKind8)4);
    if (!skipAlignment && CurrentCell.Parent() != null && CurrentCell.Parent().VerticalAlignment() == (ItemKind)3)
      RichTextLayout.SplitByPattern(Cells);
    // Preview changes the colour on the run tokens themselves.
    if (IsPreview)
    {
      foreach (Segment2 run in Cells)
        run.Token.SetColor(Color.Black);
    }
    // With a GapY of zero nothing is laid out or drawn.
    if (GapY == 0)
      return;
    textLayout = new RichTextLayout(Cells, CurrentCell, GapX, GapY, Scale, isList);
    textLayout.Measurer = LayoutOptions;
    TransformGroup = new ShapeGroup();
    textLayout.Draw(TransformGroup);
    // LayoutText must run before ApplyTransform, because it sets the Bounds and Zoom that the
    // transform reads.
    LayoutText();
    if (NeedsRedraw)
    {
      ChartLayoutItem label = new ChartLayoutItem(Bounds, Label);
      FrameGroup.Add(label);
      NeedsRedraw = false;
    }
    ApplyTransform();
    ShapeGroup group = new ShapeGroup();
    group.Add(TransformGroup);
    float leftOverflow = 0f;
    float rightOverflow = 0f;
    // Overflow is computed only for centred text in a cell that is not collapsed.
    if (CurrentSide == (ItemKind)1 && !CurrentCell.IsCollapsed())
      ComputeOverflow(Bounds.Width, Width, ref leftOverflow, ref rightOverflow);
    RectangleF area = new RectangleF(X - leftOverflow - 0.3f, Y - 0.3f, Width + leftOverflow + rightOverflow + 0.6f, Height + 0.6f);
    group.SetClip(ClipPath.CreateClip(area));
    // Rotated text gets only the path clip, since the region clip is set only when RotationAngle
    // is 0.
    if (IsPrinting)
      group.SetClip((ClipRegion)null);
    else if (RotationAngle == 0f)
      group.SetClip(new ClipRegion(area));
    FrameGroup.Add(group);
  }

  /// <summary>
  /// Measures text with the same font size, style flags and cache as DrawText, placed at the
  /// origin, so measured and drawn sizes agree.
  /// </summary>
  public SizeF MeasureText(string text, FontInfo2 font)
  {
    Segment2 run = new Segment2();
    run.Text = text;
    run.Token = font;
    float size = Math.Max(1, (int)Math.Round((double)(run.Token.IntegerSize() * (float)Scale[0]), 0));
    FontStyle style = FontStyle.Regular;
    if (run.Token.IsBold())
      style |= FontStyle.Bold;
    if (run.Token.IsItalic())
      style |= FontStyle.Italic;
    if (run.Token.IsStrikeout())
      style |= FontStyle.Strikeout;
    if (run.Token.UnderlineKind() != 0)
      style |= FontStyle.Underline;
    FontCache cached = FontCache.GetCached(run.Token.FontName(), size, style);
    TextElement2 element = new TextElement2(cached.ToDescriptor(), Color.Black, new PointF(0f, 0f), run.Text, run.Token.IsSuperscript(), run.Token.IsSubscript());
    return element.MeasureSize();
  }

  /// <summary>
  /// Same measurement for a run whose token is already set.
  /// </summary>
  public SizeF MeasureTextRun(Segment2 run)
  {
    float size = Math.Max(1, (int)Math.Round((double)(run.Token.IntegerSize() * (float)Scale[0]), 0));
    FontStyle style = FontStyle.Regular;
    if (run.Token.IsBold())
      style |= FontStyle.Bold;
    if (run.Token.IsItalic())
      style |= FontStyle.Italic;
    if (run.Token.IsStrikeout())
      style |= FontStyle.Strikeout;
    if (run.Token.UnderlineKind() != 0)
      style |= FontStyle.Underline;
    FontCache cached = FontCache.GetCached(run.Token.FontName(), size, style);
    TextElement2 element = new TextElement2(cached.ToDescriptor(), Color.Black, new PointF(0f, 0f), run.Text, run.Token.IsSuperscript(), run.Token.IsSubscript());
    return element.MeasureSize();
  }

  public void ClearDirty()
  {
  }

  public void ClearHighlight()
  {
  }

  /// <summary>
  /// Each call starts a new ImageGroup, while the image table is created only once and keeps its
  /// entries until RenderPages runs.
  /// </summary>
  internal void EnsureOverlay()
  {
    ImageGroup = new ShapeGroup();
    if (imageTable == null)
      imageTable = new ByteTableReader();
  }

  /// <summary>
  /// Requires EnsureOverlay first, since ImageGroup is null until then.
  /// </summary>
  public void AddElement(ChartPageData element)
  {
    ImageGroup.Add(element);
  }

  /// <summary>
  /// Builds an image at the current rectangle shifted by OffsetX and OffsetY. With no current cell
  /// the image goes straight into ImageGroup.
  /// </summary>
  public void AddImage(Stream stream)
  {
    ImageContent image = ImageContent.FromStream(new PointF(X + OffsetX, Y + OffsetY), new SizeF(Width, Height), stream);
    RectangleF area = new RectangleF(X + OffsetX, Y + OffsetY, Width, Height);
    if (CurrentCell == null)
    {
      ImageGroup.Add(image);
      return;
    }
    if (!IsPrinting)
      ImageGroup.SetClip(new ClipRegion(area));
    else
      ImageGroup.SetClip((ClipRegion)null);
  }

  /// <summary>
  /// Registers the image under (jxq() + 1) × 100000 + FindIndex(); jxq() = 2 with index 7 gives
  /// 300007. RenderPages draws the image later; it is not added to a group here.
  /// </summary>
  public ImageContent CreateImage(Stream stream, DrawingObject drawing)
  {
    ImageContent image = ImageContent.FromStream(new PointF(X + OffsetX, Y + OffsetY), new SizeF(Width, Height), stream);
    imageTable.abeh((drawing.GetSheetLayout().jxq() + 1) * 100000 + drawing.FindIndex(), image);
    return image;
  }

  /// <summary>
  /// Wraps each stored image in its own group clipped to the image bounds, adds ImageGroup to the
  /// output and starts a new empty table. abek() serves as the count and abek(i) as the lookup.
  /// </summary>
  public void RenderPages()
  {
    for (int i = 0; i < imageTable.abek(); i++)
    {
      ShapeGroup group = new ShapeGroup();
      ImageContent image = (ImageContent)imageTable.abek(i);
      group.Add(image);
      group.SetClip(image.GetBounds());
      ImageGroup.Add(group);
    }
    OutputGroup.Add(ImageGroup);
    imageTable = new ByteTableReader();
  }

  /// <summary>
  /// For each content key whose content reports no content, clears the current cell's children.
  /// </summary>
  internal void ClearRecords()
  {
    if (CurrentCell.attributes == null || CurrentCell.attributes.Count <= 0)
      return;
    foreach (string key in contentKeys)
    {
      CellContent content = (CellContent)CurrentCell.attributes[key];
      if (content == null || content.HasContent())
        continue;
      if (CurrentCell.Children() != null)
        CurrentCell.Children().Clear();
    }
  }

  /// <summary>
  /// Asks each attribute content of the current cell for shapes within the current rectangle and
  /// collects them in HighlightGroup. Children are cleared for content that reports no content.
  /// </summary>
  internal void RenderRecords()
  {
    if (CurrentCell.attributes == null || CurrentCell.attributes.Count <= 0)
      return;
    RectangleF area = new RectangleF(X, Y, Width, Height);
    foreach (string key in contentKeys)
    {
      CellContent content = (CellContent)CurrentCell.attributes[key];
      if (content == null)
        continue;
      // SheetObjectRenderer content is skipped when the document reports the legacy format.
      if (content is SheetObjectRenderer && TextMeasurer.Document().jvg().IsLegacyFormat())
        continue;
      ShapeGroup group = content.CreateShapes(area, Scale, CurrentCell.Style());
      if (group == null)
        continue;
      // HighlightGroup is created only on the first shapes, which is why FlushHighlight tests it
      // for null.
      if (HighlightGroup == null)
        HighlightGroup = new ShapeGroup();
      HighlightGroup.Add(group);
      if (content.HasContent())
        continue;
      if (CurrentCell.Children() != null)
        CurrentCell.Children().Clear();
    }
  }

  /// <summary>
  /// Fills contentKeys once, before first use, with three keys from RecordTableEnumerator.b.
  /// </summary>
  static TableRenderer()
  {
    contentKeys = new string[]
    {
      MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
      MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8),
      MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)
    };
  }
}
