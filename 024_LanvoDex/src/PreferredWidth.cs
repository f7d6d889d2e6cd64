/*
 * Holds a table width as a MergeSpan value plus a unit kind, and exposes them through the
 * ElementBase interface as two attribute entries and an empty child list. GetAttributes and
 * GetChildren delegate to the public BuildActions and BuildChildren methods.
 */
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;

internal class PreferredWidth : ElementBase
{
    private MergeSpan width;
    /// <summary>
    /// Defaults to NullValue, so an instance from the parameterless constructor reports that kind
    /// and leaves width at its default.
    /// </summary>
    private PreferredWidth.OmltableWidthPropertyType widthType = PreferredWidth.OmltableWidthPropertyType.NullValue;

    internal PreferredWidth()
    {
    }

    internal PreferredWidth(PreferredWidth.OmltableWidthPropertyType type, short value)
    {
        // Widening the short to int loses nothing, so every short value is kept.
        width = new MergeSpan((int)value);
        widthType = type;
    }

    public MergeSpan Width
    {
        get { return width; }
        set { width = value; }
    }

    public PreferredWidth.OmltableWidthPropertyType WidthType
    {
        get { return widthType; }
        set { widthType = value; }
    }

    public AttributeEntry[] BuildActions()
    {
        int key = 10;
        ArrayList list = new ArrayList();
        list.Add(new AttributeEntry(PdfNamedAction.DecodeString("", key), width));
        list.Add(new AttributeEntry(PdfNamedAction.DecodeString("", key), widthType));
        // Passing the element type makes ToArray return an AttributeEntry array, which the cast
        // needs.
        return (AttributeEntry[])list.ToArray(typeof(AttributeEntry));
    }

    AttributeEntry[] ElementBase.GetAttributes()
    {
        return this.BuildActions();
    }

    public ChildElement[] BuildChildren()
    {
        return new ChildElement[0];
    }

    ChildElement[] ElementBase.GetChildren()
    {
        return this.BuildChildren();
    }

    internal enum OmltableWidthPropertyType : int
    {
        [Description("nil")]
        Nil = 0,
        [Description("auto")]
        Auto = 1,
        [Description("pct")]
        Pct = 2,
        [Description("dxa")]
        Dxa = 3,
        [Description("null value")]
        NullValue = 4,
    }
}
