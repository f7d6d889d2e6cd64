/*
 * Reports its alignment, which starts as NullValue, as its only attribute and has no children.
 */
using LanvoDex;
using System.ComponentModel;

internal class IndentSet : ActionBase4
{
    private OmltextAlignmentType alignment = OmltextAlignmentType.NullValue;
    public ChildNode[] GetAttributes()
    {
        return new ChildNode[] { new ChildNode(spr4036.akel(0x279a0, 0x28316), this.alignment) };
    }

    public FormField[] GetChildren()
    {
        return new FormField[0];
    }

    /// <summary>
    /// Each value's Description holds its text form. NullValue is the starting value of alignment.
    /// </summary>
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
        NullValue
    }
}
