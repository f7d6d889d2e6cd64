/*
 * Describes a cell's vertical alignment as a single enum value. It exposes that value as one
 * attribute and has no property entries.
 */
using System.ComponentModel;
using LanvoDex.Actions;

internal class CellAlignmentProperty : PropertyBase
{
    internal enum OmltextAlignmentType
    {
        [Description("top")]
        Top,
        [Description("center")]
        Center,
        [Description("baseline")]
        Baseline,
        [Description("bottom")]
        Bottom,
        [Description("auto")]
        Auto,
        [Description("null value")]
        NullValue,
    }

    /// <summary>
    /// Starts at NullValue, so until the field is assigned the attribute carries that member rather
    /// than a positional one.
    /// </summary>
    private OmltextAlignmentType alignment = OmltextAlignmentType.NullValue;

    public ChildNode[] GetAttributes()
    {
        return new ChildNode[]
        {
            new ChildNode(PdfNamedAction.b(" ", 14), alignment)
        };
    }
    public NamedActionItem[] GetPropertyEntries()
    {
        return new NamedActionItem[]
        {
        };
    }
}
