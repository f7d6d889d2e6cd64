/*
 * Holds a row height as an optional twips value plus a height rule, and reports both as
 * attributes. ApplyTo writes the height into a container. A set twips value takes priority, and
 * the rule is consulted only when no value is present.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Docx;

internal class RowHeightProperty : PropertyBase
{
    private TwipsValue parentStyle;
    private WheightRuleType heightRule;

    [System.Runtime.CompilerServices.SpecialName]
    public TwipsValue GetParentStyle()
    {
        return this.parentStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetParentStyle(TwipsValue value)
    {
        this.parentStyle = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public WheightRuleType GetHeightRule()
    {
        return this.heightRule;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeightRule(WheightRuleType value)
    {
        this.heightRule = value;
    }

    public ChildNode[] GetAttributes()
    {
        ArrayList arrayList = new ArrayList();
        // The two attributes are always added in the same order: the twips value first, then the
        // rule.
        arrayList.Add(new ChildNode(PdfNamedAction.b(" ", 8), this.parentStyle));
        arrayList.Add(new ChildNode(PdfNamedAction.b(" ", 8), this.heightRule));

        return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
    }
    public NamedActionItem[] GetPropertyEntries()
    {
        return new NamedActionItem[]{};
    }

    internal void ApplyTo(ElementContainer2 container)
    {
        if (this.parentStyle != null)
        {
            // The amount returned by ygh is formatted with NumberFormatter.FormatIntegerWithSuffix
            // before being added as a drawing entry.
            container.AddDrawing(new PdfEntry(PdfNamedAction.b(" ", 7), NumberFormatter.FormatIntegerWithSuffix(this.parentStyle.ygh())));
        }
        else
        {
            // Without a twips value, only the Auto rule produces output; every other rule leaves
            // the container unchanged.
            switch (this.heightRule)
            {
                case WheightRuleType.Auto:
                    container.AddDrawing(new PdfEntry(PdfNamedAction.b(" ", 7), PdfNamedAction.b(" ", 7)));
                    break;
                default:
                    break;
            }
        }
    }
}
