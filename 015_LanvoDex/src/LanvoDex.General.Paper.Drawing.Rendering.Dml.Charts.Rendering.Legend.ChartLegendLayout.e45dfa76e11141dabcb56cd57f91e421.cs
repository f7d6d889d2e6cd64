/*
 * Lays out a chart legend and places it in the chart area. The constructor finds the legend model,
 * its area, the symbol size and whether the chart has exactly one series, then calls Build. Build
 * sizes the symbol box, passes this layout to each chart so it can add entries, stacks the entries
 * vertically inside the group abka, and puts a background first in that group. Entries are
 * LegendEntry rows or columns kept in the entries list; each added symbol-and-text group joins the
 * last entry or starts a new one. ArrangeLegend is called afterwards: it positions abka in the
 * area according to Position and hands it to the context.
 */
using System.Collections;
using System.Drawing;

internal partial class ChartLegendLayout
{
   private readonly RenderContext context;
   private readonly float symbolSize;
   private readonly LegendModel legend;
   /// <summary>
   /// LegendEntry items in layout order; each collects one or more symbol-and-text groups and
   /// reports its size through nac().
   /// </summary>
   private readonly ArrayList entries;
   private readonly bool isSingleSeries;
   private readonly RectangleF area;
   private float totalHeight;
   /// <summary>
   /// Counts calls to AddEntries and picks the matching legend label, including labels whose
   /// entries are skipped.
   /// </summary>
   private int labelIndex;
   private PointF centerAnchor;
   private PointF rightAnchor;
   private PointF leftAnchor;
   /// <summary>
   /// Symbol box set by ComputeSymbolBounds; CreateLabel places text just to the right of it.
   /// </summary>
   private RectangleF entryBounds;
   private float maxWidth;
   internal ChartLegendLayout( ChartModel legendList, RenderContext context, RectangleF rect2 )
   {
      entries = new ArrayList();
      area = RectangleF.Empty;
      centerAnchor = PointF.Empty;
      rightAnchor = PointF.Empty;
      leftAnchor = PointF.Empty;
      entryBounds = RectangleF.Empty;
      legend = legendList.igz().uvg();
      this.context = context;
      abka = new Node2();
      // Format reads legend, so this must run after legend is assigned.
      area = AxisMath.wcz(rect2, Format, this.context);
      // True only when there is exactly one chart and that chart has exactly one series.
      isSingleSeries = legendList.igz().uvh().abnd().Count == 1 && ((ChartBase)legendList.igz().uvh().abnd()[0]).GetSeriesList().Count == 1;
      symbolSize = AxisMath.wda(legend != null ? legend.wdv() : new FontSpec(), this.context, false);
      // abka must already exist here, because LayoutEntries and DrawBackground add to it.
      Build(legendList);
   }
   internal RectangleF EntryBounds
   {
      get
      {
         return entryBounds;
      }
   }
   internal PointF LeftAnchor
   {
      get
      {
         return leftAnchor;
      }
   }
   internal PointF RightAnchor
   {
      get
      {
         return rightAnchor;
      }
   }
   internal PointF CenterAnchor
   {
      get
      {
         return centerAnchor;
      }
   }
   internal float MaxWidth
   {
      get
      {
         return maxWidth;
      }
   }
   internal float TotalHeight
   {
      get
      {
         return totalHeight;
      }
   }
   internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition Position
   {
      get
      {
         if (legend != null)
            return legend.wds();
         return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.None;
      }
   }
   internal bool IsOverlay
   {
      get
      {
         return legend != null && legend.wdt();
      }
   }
   internal bool IsSingleSeries
   {
      get
      {
         return isSingleSeries;
      }
   }
   private SeriesFormat Format
   {
      get
      {
         if (legend == null)
            return null;
         return legend.wdr();
      }
   }
   /// <summary>
   /// When true, every added group starts its own entry, one per line. It is false whenever Format
   /// is set and for Top and Bottom positions. Every other position returns true.
   /// </summary>
   private bool IsStacked
   {
      get
      {
         if (Format != null)
            return false;
         switch (legend.wds())
         {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Bottom:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Top:
               return false;
            default:
               return true;
         }
      }
   }
   /// <summary>
   /// Adds an empty entry when the list is empty, so the first AddEntry always has a row to join.
   /// </summary>
   private LegendEntry LastEntry
   {
      get
      {
         if (entries.Count == 0)
            entries.Add(new LegendEntry());
         return (LegendEntry)entries[entries.Count - 1];
      }
   }
   /// <summary>
   /// Resets the transform, then translates it. With Format set, it moves to the area origin.
   /// Otherwise it aligns by Position. For Bottom with area (0,0,200,100), MaxWidth 80 and
   /// TotalHeight 20, the offset is (60,80). None keeps the identity transform.
   /// </summary>
   internal void ArrangeLegend()
   {
      abka.SetTarget(new TransformMatrix());
      if (Format != null)
      {
         abka.GetTarget().xul(area.X, area.Y);
      }
      else
      {
         switch (Position)
         {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.None:
               break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Bottom:
               abka.GetTarget().xul(area.X + (area.Width - MaxWidth) / 2f, area.Y + area.Height - TotalHeight);
               break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Left:
               abka.GetTarget().xul(area.X, area.Y + (area.Height - TotalHeight) / 2f);
               break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Right:
               abka.GetTarget().xul(area.X + area.Width - MaxWidth, area.Y + (area.Height - TotalHeight) / 2f);
               break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Top:
               abka.GetTarget().xul(area.X + (area.Width - MaxWidth) / 2f, area.Y);
               break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.TopRight:
               abka.GetTarget().xul(area.X + area.Width - MaxWidth, area.Y);
               break;
         }
      }
      context.uuc().ets((PathSegment)abka);
   }
   /// <summary>
   /// labelIndex advances even when the entry is skipped, so the next call still reads the next
   /// label. An entry is omitted only when a label exists and its aalh() is true.
   /// </summary>
   internal void AddEntries( PathSegment g, string image )
   {
      ChartLabel label = legend.wds(labelIndex);
      labelIndex++;
      if (label != null && label.aalh())
         return;
      AddEntry(label, image, g);
   }
   /// <summary>
   /// Does nothing when there is no legend model, leaving all sizes zero. The order of steps
   /// matters. CreateLabel needs entryBounds from ComputeSymbolBounds, LayoutEntries needs the
   /// entries added by RegisterSeries, and DrawBackground needs the final MaxWidth and TotalHeight.
   /// </summary>
   private void Build( ChartModel layoutList )
   {
      if (legend == null)
         return;
      ComputeSymbolBounds(layoutList);
      RegisterSeries(layoutList);
      LayoutEntries();
      DrawBackground();
   }
   private void RegisterSeries( ChartModel layouts )
   {
      foreach (ChartBase chart in layouts.igz().uvh().abnd())
      {
         chart.__n5feceb66ffc86f38d952786c(this, context);
      }
   }
   /// <summary>
   /// MaxWidth becomes the widest entry and TotalHeight the sum of entry heights. With Format set,
   /// any spare area height is shared equally, half above and half below each entry. Both sizes
   /// then take the area's size. For example, area height 100, summed height 70 and 3 entries give
   /// a spacing of 10, so the first entry starts at offset 5.
   /// </summary>
   private void LayoutEntries()
   {
      foreach (LegendEntry entry in entries)
      {
         maxWidth = System.Math.Max(maxWidth, entry.nac().Width);
         totalHeight = totalHeight + entry.nac().Height;
      }
      float spacing = 0f;
      if (Format != null)
      {
         if (area.Height > totalHeight)
            spacing = (area.Height - totalHeight) / entries.Count;
         maxWidth = area.Width;
         totalHeight = area.Height;
      }
      float offset = 0f;
      foreach (LegendEntry entry in entries)
      {
         offset += spacing / 2f;
         // Each entry's group gets a fresh translation down to its running offset before it joins
         // abka.
         entry.nab().SetTarget(new TransformMatrix());
         entry.nab().GetTarget().xul(0f, offset);
         abka.ets((PathSegment)entry.nab());
         offset = offset + entry.nac().Height;
         offset += spacing / 2f;
      }
   }
   private void DrawBackground()
   {
      // The background covers the whole legend in local coordinates, since abka's own transform
      // positions it later.
      RectangleF bounds = new RectangleF(0f, 0f, MaxWidth, TotalHeight);
      BitmapData2 background = BitmapData2.eud(bounds);
      AxisMath.wcz(background, legend.wdu(), (DrawingPart)context.uud().ije(), 0);
      // Inserted at position 0 so it sits ahead of every entry group in abka.
      abka.etq(0, (PathSegment)background);
   }
   /// <summary>
   /// The group holds the series symbol and then its label text. Its measured size decides which
   /// entry it joins.
   /// </summary>
   private void AddEntry( ChartLabel label, string text, PathSegment symbol )
   {
      Node2 group = new Node2();
      TextRun textRun = CreateLabel(label, text);
      group.ets(symbol);
      group.ets((PathSegment)textRun);
      SizeF size = MeasureEntry(textRun);
      LegendEntry entry = GetEntryFor(size);
      entry.nab(group, size);
   }
   private LegendEntry GetEntryFor( SizeF size )
   {
      // This is the row width if the new group is appended, less one symbolSize. For example, row
      // width 120, group width 60 and symbolSize 10 give 170. In an area 150 wide, that starts a
      // new entry.
      float width = LastEntry.nac().Width + size.Width - symbolSize;
      if (IsStacked || (!LastEntry.nac().IsEmpty && width > area.Size.Width))
         entries.Add(new LegendEntry());
      return LastEntry;
   }
   private TextRun CreateLabel( ChartLabel title, string sbtitle )
   {
      // The label's own font wins, and the legend's font is used when there is no label.
      FontSpec font = title != null ? title.aalj() : legend.wdv();
      float textHeight = AxisMath.wda(font, context, false);
      // The x position is the symbol box's right edge plus a quarter symbol. The y value centres
      // the text height on the symbol height, so symbolSize 12 and text height 10 give y = 1.
      PointF location = new PointF(entryBounds.X + entryBounds.Width + symbolSize / 4f, (symbolSize - textHeight) / 2f);
      return AxisMath.wcz(sbtitle, location, font, context, false);
   }
   private SizeF MeasureEntry( TextRun text )
   {
      // The entry is as tall as the larger of the symbol and the text, with half a symbol added as
      // padding. Its width runs from the text's left edge to its right edge, plus one symbol.
      float height = System.Math.Max(symbolSize, text.evj().Height);
      return new SizeF(text.euy().X + text.evj().Width + symbolSize, height + symbolSize / 2f);
   }
   private void ComputeSymbolBounds( ChartModel layoutList )
   {
      // The default symbol box is a square 0.6·symbolSize wide, offset 0.4·symbolSize from the top
      // and left.
      float width = symbolSize * 0.6f;
      float height = width;
      float top = symbolSize * 0.4f;
      float left = top;
      foreach (ChartBase chart in layoutList.igz().uvh().abnd())
      {
         // Line, 3D line and scatter charts widen the box to 2·symbolSize. A radar chart does so
         // only when its tax() is not default. If any chart widens the box, it stays wide for all
         // entries.
         switch (chart.__n5feceb66ffc86f38d952786c())
         {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart:
               width = symbolSize * 2f;
               break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart:
               if (((DmlRadarChart)chart).tax() != default)
                  width = symbolSize * 2f;
               break;
         }
      }
      entryBounds = new RectangleF(left, top, width, height);
      // The anchors lie on the box's vertical middle. With symbolSize 10 and a line chart, the box
      // is (4,4,20,6), giving left (4,7), right (24,7) and centre (14,7).
      float middle = top + height / 2f;
      leftAnchor = new PointF(left, middle);
      rightAnchor = new PointF(left + width, middle);
      centerAnchor = new PointF(left + width / 2f, middle);
   }
}
