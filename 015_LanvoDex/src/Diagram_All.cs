/*
 * Supplies small drawing-side types: a PDF shading resource, a chart shape anchor, a line-end
 * style and a plain metrics record. ShadingResource builds its pattern and bounding rectangle once
 * in the constructor. Render then writes its own dictionary object, followed by the pattern. The
 * other classes only store values set through their constructors or setters, and LineEndStyle adds
 * a copy operation.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Css.Model;

#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS8073
#pragma warning disable CA1063
#pragma warning disable CA1416
#pragma warning disable CA1822
#pragma warning disable CA1861
#pragma warning disable CA2243
#pragma warning disable BC42375

 internal class ShadingResource : PdfResource
 {
  private PdfDocument document;

  private ShadingDefinition definition;

  internal ShadingPattern pattern;

  private RectangleF bounds;

  internal override PdfResourceType ResourceType()
  {
   return PdfResourceType.Shading;
  }

  public ShadingResource(PdfDocument document, ShadingDefinition definition)
  :base(document)
  {
   this.definition = definition;
   pattern = new ShadingPattern(document, definition.ShadingData(), definition.PatternTransform());
   this.document = document;
   // Bounds run from MinPoint to MaxPoint. For example, min (10, 20) and max (110, 70) give x 10,
   // y 20, width 100 and height 50.
   bounds = new RectangleF(definition.MinPoint().X, definition.MinPoint().Y, definition.MaxPoint().X - definition.MinPoint().X, definition.MaxPoint().Y - definition.MinPoint().Y);
  }

  internal void RenderShading(ContentWriter writer)
  {
   // The dictionary holds the integer 2, the bounds and the pattern's name. It is closed before
   // the pattern is written, so the two objects are emitted one after the other rather than
   // nested.
   writer.BeginObject(this);
   writer.BeginDictionary();
   writer.Write(PdfNamedAction.DecryptString("", 4), 2);
   writer.Write(PdfNamedAction.DecryptString("", 4), bounds);
   writer.WriteName(PdfNamedAction.DecryptString("", 4), PdfNamedAction.DecryptString("", 4));
   writer.WriteName(PdfNamedAction.DecryptString("", 4), pattern.Name());
   writer.EndDictionary();
   writer.EndObject();
   pattern.Render(writer);
  }

  public override void Render(ContentWriter writer)
  {
   RenderShading(writer);
  }

  /// <summary>
  /// Always returns 2, whatever the definition holds.
  /// </summary>
  protected int Dimensions()
  {
   return 2;
  }
 }

 internal class ChartUserShapeAnchor
 {
  /// <summary>
  /// Fixed at construction; the points and geometry can be replaced later through the setters.
  /// </summary>
  private readonly DmlChartUserShapeAnchorType anchorType;

  private PointF startPoint;

  private PointF endPoint;

  private ShapeGeometry geometry;

  internal DmlChartUserShapeAnchorType AnchorType()
  {
   return anchorType;
  }

  internal PointF StartPoint()
  {
   return startPoint;
  }

  internal void SetStartPoint(PointF value)
  {
   startPoint = value;
  }

  internal PointF EndPoint()
  {
   return endPoint;
  }

  internal void SetEndPoint(PointF value)
  {
   endPoint = value;
  }

  internal ShapeGeometry Geometry()
  {
   return geometry;
  }

  internal void SetGeometry(ShapeGeometry value)
  {
   geometry = value;
  }

  internal ChartUserShapeAnchor(DmlChartUserShapeAnchorType anchorType)
  {
   this.anchorType = anchorType;
  }
 }

 internal class LineEndStyle
 {
  private PsLineEndSize headSize;

  private PsLineEndType endType;

  private PsLineEndSize tailSize;

  public PsLineEndSize HeadSize()
  {
   return headSize;
  }

  public void SetHeadSize(PsLineEndSize value)
  {
   headSize = value;
  }

  public PsLineEndSize TailSize()
  {
   return tailSize;
  }

  public void SetTailSize(PsLineEndSize value)
  {
   tailSize = value;
  }

  public PsLineEndType EndType()
  {
   return endType;
  }

  public void SetEndType(PsLineEndType value)
  {
   endType = value;
  }

  /// <summary>
  /// Copies the end type and both sizes into a new instance, so setters called on the clone leave
  /// this one unchanged.
  /// </summary>
  public LineEndStyle Clone()
  {
   LineEndStyle clone = new LineEndStyle();
   clone.SetEndType(EndType());
   clone.SetHeadSize(HeadSize());
   clone.SetTailSize(TailSize());
   return clone;
  }
 }

 /// <summary>
 /// Plain field record with no logic; all four fields start at zero or false.
 /// </summary>
 internal class LayoutMetrics
 {
  internal int Index;

  internal int Length;

  internal bool Flag;

  internal float Scale;
 }
