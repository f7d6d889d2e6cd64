/*
 * Wraps one vertical justification setting. It exposes the setting as a single child node and no
 * attributes, and it writes the setting into a container as a drawing entry. The enum's
 * Description attributes hold a text name for each value.
 */
using System;
using System.ComponentModel;
using LanvoDex.Actions;

internal class VerticalJustificationAttribute : PropertyBase
{
  private VerticalJustificationAttribute.OmlverticalJustificationType justification;

  internal VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType val)
  {
    this.justification = val;
  }

  /// <summary>
  /// The child node carries the enum value itself, not its Description text.
  /// </summary>
  public ChildNode[] __n5feceb66ffc86f38d952786c()
  {
    return new ChildNode[1]
    {
      new ChildNode(PdfNamedAction.b("_\u001A{u", 11), (Enum) this.justification)
    };
  }

  public NamedActionItem[] GetAttributes()
  {
    return new NamedActionItem[0];
  }

  internal void __n5feceb66ffc86f38d952786c(ElementContainer2 container, RenderContext context)
  {
    // Each branch adds exactly one PdfEntry. Both, NullValue and any undefined value all reach the
    // default branch.
    switch (this.justification)
    {
      case VerticalJustificationAttribute.OmlverticalJustificationType.Top:
        container.AddDrawing(new PdfEntry(PdfNamedAction.b("_\u001A{u", 15), PdfNamedAction.b("r\u0000;h_X", 15)));
        break;
      case VerticalJustificationAttribute.OmlverticalJustificationType.Center:
        container.AddDrawing(new PdfEntry(PdfNamedAction.b("_\u001A{u", 15), PdfNamedAction.b("r\u0000;h_X", 15)));
        break;
      case VerticalJustificationAttribute.OmlverticalJustificationType.Bottom:
        container.AddDrawing(new PdfEntry(PdfNamedAction.b("_\u001A{u", 15), PdfNamedAction.b("r\u0000;h_X", 15)));
        break;
      case VerticalJustificationAttribute.OmlverticalJustificationType.Both:
      default:
        container.AddDrawing(new PdfEntry(PdfNamedAction.b("_\u001A{u", 15), PdfNamedAction.b("r\u0000;h_X", 15)));
        break;
    }
  }

  /// <summary>
  /// Both is declared before Bottom, so Both is 2 and Bottom is 3, and the default value 0 is Top.
  /// </summary>
  internal enum OmlverticalJustificationType
  {
    [Description("top")] Top,
    [Description("center")] Center,
    [Description("both")] Both,
    [Description("bottom")] Bottom,
    [Description("null value")] NullValue,
  }
}
