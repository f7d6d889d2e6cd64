/*
 * Wraps a marker as a format element; when visited, it passes the visitor its top-left point,
 * size, content, three flags and context. The constructor writes the marker's z-order into the
 * given context as its ZId attribute, so the caller's context object itself is changed.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextBoxRenderer : ElementBase
{
    private readonly bool thirdFlag;
    private readonly bool firstFlag;
    private readonly ElementContext context;
    private readonly bool secondFlag;

    internal TextBoxRenderer(Marker2 marker, bool firstFlag, bool secondFlag, bool thirdFlag, ElementContext context)
    {
      this.paragraph = marker;
      this.firstFlag = firstFlag;
      this.secondFlag = secondFlag;
      this.context = context;
      this.context.SetAttribute(FormatAttributeEnum.ZId, (object) this.paragraph.GetZOrder());
      this.thirdFlag = thirdFlag;
    }

    internal override void Accept(IFormatVisitor visitor)
    {
      visitor.Visit(new PointF(this.paragraph.GetBounds().Left, this.paragraph.GetBounds().Top), this.paragraph.GetBounds().Size, this.paragraph.GetContent(), this.firstFlag, this.secondFlag, this.thirdFlag, this.context);
    }
}
