/// <summary>
/// Holds one vertical justification value for a table cell and emits it as a single "val"
/// attribute, either as an EnumAttribute through the ElementBase members or as an AttributeItem
/// added to a ContentNode by WriteVerticalAlignment; the element never has children.
/// </summary>
internal class CellJustification : ElementBase
{
    private CellJustification.OmlverticalJustificationType justification;
    public EnumAttribute[] GetAttributes()
    {
        return new EnumAttribute[]
        {
            new EnumAttribute("val", justification)
        };
    }
    /// <summary>
    /// Explicit interface member, reachable only through an ElementBase reference; it forwards to
    /// GetAttributes.
    /// </summary>
    EnumAttribute[] ElementBase.GetAttributeArray() { return this.GetAttributes(); }
    public ChildElement[] GetChildElements()
    {
        return new ChildElement[0];
    }
    internal enum OmlverticalJustificationType
    {
        [System.ComponentModel.Description("top")]
        Top,
        [System.ComponentModel.Description("center")]
        Center,
        [System.ComponentModel.Description("both")]
        Both,
        [System.ComponentModel.Description("bottom")]
        Bottom,
        [System.ComponentModel.Description("null value")]
        NullValue,
    }
    /// <summary>
    /// Writes the lowercase word for the stored value; NullValue, and any value outside the enum,
    /// fall to the default branch and are written as "both".
    /// </summary>
    internal void WriteVerticalAlignment(ContentNode node, StyleContext context)
    {
        switch (justification)
        {
            case CellJustification.OmlverticalJustificationType.Top:
                node.AddItem(new AttributeItem("val", "top"));
                break;
            case CellJustification.OmlverticalJustificationType.Center:
                node.AddItem(new AttributeItem("val", "center"));
                break;
            case CellJustification.OmlverticalJustificationType.Both:
            default:
                node.AddItem(new AttributeItem("val", "both"));
                break;
            case CellJustification.OmlverticalJustificationType.Bottom:
                node.AddItem(new AttributeItem("val", "bottom"));
                break;
        }
    }
    internal CellJustification(CellJustification.OmlverticalJustificationType justification)
    {
        this.justification = justification;
    }
}
