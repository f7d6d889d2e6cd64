/*
 * Format node that pushes its own paragraph-level settings onto a paragraph element and, when
 * written, brackets its children between BeginFormat and EndFormat.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FormatApplier : FormatBase
{
  internal override void Visit(FormatBase element)
  {
    // Only ParagraphElement targets are accepted; any other element throws before any attribute is
    // copied.
    if (!(element is ParagraphElement))
      throw new ArgumentException("Unexpected element type.");
    if (this.GetFormat().HasAttribute(FormatAttributeEnum.HorizontalAlignment))
      element.GetFormat().SetAttribute(FormatAttributeEnum.HorizontalAlignment, this.GetFormat().GetAttribute(FormatAttributeEnum.HorizontalAlignment));
    if (this.GetFormat().HasAttribute(FormatAttributeEnum.LeftMargin))
    {
      float num = (float) this.GetFormat().GetAttribute(FormatAttributeEnum.LeftMargin);
      // A zero left margin adds no spacing; any other value is wrapped in a SpacingGroup and
      // passed to the element's Visit.
      if (num != 0.0f)
      {
        SpacingGroup spacing = new SpacingGroup(num, false);
        element.Visit(spacing);
      }
    }
    base.Visit(element);
  }

  internal override void Visit(LayoutWriter writer)
  {
    writer.BeginFormat(this.GetFormat());
    IEnumerator enumerator = this.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        FormatBase child = (FormatBase) enumerator.Current;
        child.Visit(writer);
      }
    }
    finally
    {
      if (enumerator is IDisposable disposable)
        disposable.Dispose();
    }
    writer.EndFormat();
  }
}
