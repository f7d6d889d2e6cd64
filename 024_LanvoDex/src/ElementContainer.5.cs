/*
 * Holds a bounding rectangle, a ShapeNode of styles and a Hashtable of attributes keyed by
 * AttributeKey with int values, while most ILayoutItem members return fixed neutral values such as
 * empty text, zero margin, padding and rotation, and a scale of 1. Enumeration goes through
 * GetEnumerator2, which walks the attributes table. MoveNext, Reset and GetCurrent throw
 * InvalidOperationException, so the container cannot be stepped as an enumerator itself.
 */
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementContainer : ILayoutItem, IEnumerable, IEnumerator
{
  private RectangleF bounds;
  private ShapeNode styles;
  private Hashtable attributes;

  internal ElementContainer()
  {
    this.attributes = new Hashtable();
    this.styles = new ShapeNode();
    // Bounds start empty, so Location reads (0,0) and Center reads (0,0) until SetLocation moves
    // them.
    this.bounds = RectangleF.Empty;
  }

  internal override PointF Location()
  {
    return this.bounds.Location;
  }

  internal override void SetLocation(PointF value)
  {
    // Only the corner moves; width and height keep their current values because SetBounds does
    // nothing.
    this.bounds.Location = value;
  }

  internal override RectangleF Bounds()
  {
    return this.bounds;
  }

  internal override string Text()
  {
    return "";
  }

  internal override RectangleF ContentBounds()
  {
    return (RectangleF) Rectangle.Empty;
  }

  internal override void SetBounds(RectangleF value)
  {
  }

  internal override float Margin()
  {
    return 0.0f;
  }

  internal override PointF Center()
  {
    RectangleF rect = this.Bounds();
    // The center is X + Width/2 and Y + Height/2; bounds (10, 20, 40, 8) give (30, 24).
    return new PointF(rect.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
  }

  internal override float Padding()
  {
    return 0.0f;
  }

  internal override FontStyle Decoration()
  {
    return FontStyle.Undefined;
  }

  internal override string Caption()
  {
    return "";
  }

  internal override float Scale()
  {
    return 1f;
  }

  public override IEnumerator GetEnumerator2()
  {
    return this.Attributes().GetEnumerator();
  }

  public override bool MoveNext()
  {
    throw new InvalidOperationException("写保护的集合。");
  }

  public override void Reset()
  {
    throw new InvalidOperationException("Fixed size collection.");
  }

  internal override void Draw(ElementVisitor visitor)
  {
  }

  internal void AddAttribute(AttributeKey key, int value)
  {
    // Hashtable.Add throws ArgumentException if the key is already present, so each AttributeKey
    // can be added once.
    this.Attributes().Add((object) key, (object) value);
  }

  internal ShapeNode Styles()
  {
    return this.styles;
  }

  internal void SetStyles(ShapeNode value)
  {
    this.styles = value;
  }

  internal override bool IsFixed()
  {
    return false;
  }

  public override object GetCurrent()
  {
    throw new InvalidOperationException("Not Supported");
  }

  internal override float Rotation()
  {
    return 0.0f;
  }

  internal override bool IsLocked()
  {
    return false;
  }

  internal Hashtable Attributes()
  {
    return this.attributes;
  }
}
