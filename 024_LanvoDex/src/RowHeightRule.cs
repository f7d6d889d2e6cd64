/*
 * Stores a row height and its rule, returns both as attributes, and writes at most one entry to an
 * ElementWriter.
 */
using LanvoDex.Conformance;
using LanvoDex.General.Paper.Word.Docx;
using System.Collections;

internal class RowHeightRule : ActionBase4
{
    private TwipMeasure height;
    private WheightRuleType heightRule;
    public TwipMeasure Height()
    {
        return this.height;
    }

    public void Height(TwipMeasure value)
    {
        this.height = value;
    }

    public WheightRuleType HeightRule()
    {
        return this.heightRule;
    }

    public void HeightRule(WheightRuleType value)
    {
        this.heightRule = value;
    }

    /// <summary>
    /// Both values are added, a null height included, height first and then the rule.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        ArrayList list = new ArrayList();
        list.Add(new ChildNode(spr4036.akel(0x279a0, 0x25bd7), this.height));
        list.Add(new ChildNode(spr4036.akel(0x279a0, 0x25bd7), this.heightRule));
        return (ChildNode[]) list.ToArray(typeof(ChildNode));
    }

    public FormField[] GetChildren()
    {
        return new FormField[0];
    }

    /// <summary>
    /// A set height wins and is written in points through NumberFormatter2. Without a height, only
    /// the wrtAuto rule writes an entry; any other rule writes nothing.
    /// </summary>
    internal void WriteTo(ElementWriter writer)
    {
        if (this.height != null)
        {
            writer.AddElement(new ActionEntry(spr4036.akel(0x279a0, 0x284b4), NumberFormatter2.FormatValue(this.height.Points())));
        }
        else if (this.heightRule == WheightRuleType.wrtAuto)
        {
            writer.AddElement(new ActionEntry(spr4036.akel(0x279a0, 0x284b4), spr4036.akel(0x279a0, 0x284b4)));
        }
    }
}
