/*
 * Holds a section's page border settings: three enumerated options and one BorderElement per side.
 * ReadPageBorderSprm takes one parsed property entry at a time and, when its sprm code is one of
 * the eight side-border codes, builds a BorderElement from that entry and stores it on the
 * matching side. GetAttributes and GetChildren then expose the three option values and the four
 * side borders as named items in a fixed order, without filtering out unset ones. WriteBorders
 * takes a container, a render context and a name, and replaces a null or empty name with a
 * default.
 */
using System.Collections;

internal class PageBorders : PropertyBase
{
    /// <summary>
    /// Each value's DescriptionAttribute carries its text form; NullValue marks the option as not
    /// set and is the initial value of the matching field.
    /// </summary>
    internal enum WpageBorderZOrderValue
    {
        [System.ComponentModel.DescriptionAttribute("front")]
        Front,
        [System.ComponentModel.DescriptionAttribute("back")]
        Back,
        [System.ComponentModel.DescriptionAttribute("null value")]
        NullValue
    }
    internal enum WpageBorderDisplayValue
    {
        [System.ComponentModel.DescriptionAttribute("all-pages")]
        AllPages,
        [System.ComponentModel.DescriptionAttribute("first-page")]
        FirstPage,
        [System.ComponentModel.DescriptionAttribute("not-first-page")]
        NotFirstPage,
        [System.ComponentModel.DescriptionAttribute("null value")]
        NullValue
    }
    internal enum WpageBorderOffsetValue
    {
        [System.ComponentModel.DescriptionAttribute("page")]
        Page,
        [System.ComponentModel.DescriptionAttribute("text")]
        Text,
        [System.ComponentModel.DescriptionAttribute("null value")]
        NullValue
    }
    /// <summary>
    /// All three options start as NullValue and are still reported by GetAttributes in that state.
    /// </summary>
    private PageBorders.WpageBorderZOrderValue zOrder = PageBorders.WpageBorderZOrderValue.NullValue;
    private PageBorders.WpageBorderDisplayValue display = PageBorders.WpageBorderDisplayValue.NullValue;
    private PageBorders.WpageBorderOffsetValue offset = PageBorders.WpageBorderOffsetValue.NullValue;
    /// <summary>
    /// Each side border stays null until a matching sprm is read or its setter is called;
    /// GetChildren passes a null side through unchanged.
    /// </summary>
    private BorderElement topBorder;
    private BorderElement leftBorder;
    private BorderElement bottomBorder;
    private BorderElement rightBorder;
    /// <summary>
    /// Getter and setter pairs are plain methods marked SpecialName, standing in for properties;
    /// each setter replaces the stored border outright.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement TopBorder()
    {
        return this.topBorder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void TopBorder(BorderElement value)
    {
        this.topBorder = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement LeftBorder()
    {
        return this.leftBorder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LeftBorder(BorderElement value)
    {
        this.leftBorder = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement BottomBorder()
    {
        return this.bottomBorder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void BottomBorder(BorderElement value)
    {
        this.bottomBorder = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement RightBorder()
    {
        return this.rightBorder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void RightBorder(BorderElement value)
    {
        this.rightBorder = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PageBorders.WpageBorderOffsetValue Offset()
    {
        return this.offset;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(PageBorders.WpageBorderOffsetValue value)
    {
        this.offset = value;
    }
    /// <summary>
    /// Maps one property entry to a side border. The 80-suffixed code and the plain code for the
    /// same side both write the same field, so whichever is read later wins, e.g. sprmSBrcTop80
    /// followed by sprmSBrcTop leaves topBorder built from the second entry. Any other code returns
    /// false and changes nothing; a recognized code returns true.
    /// </summary>
    internal bool ReadPageBorderSprm(PrlEntry prl)
    {
        bool result = true;
        // aafc() supplies the sprm code, which is cast to SprmEnum so it can be matched against
        // the named border codes.
        switch ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)prl.Sprm.aafc())
        {
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcTop80:
                this.topBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcLeft80:
                this.leftBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcBottom80:
                this.bottomBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcRight80:
                this.rightBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcTop:
                this.topBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcLeft:
                this.leftBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcBottom:
                this.bottomBorder = new BorderElement(prl);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSBrcRight:
                this.rightBorder = new BorderElement(prl);
                break;
            default:
                return false;
        }
        return result;
    }
    /// <summary>
    /// Returns exactly three attribute nodes in zOrder, display, offset order, each built from the
    /// current value even when that value is NullValue.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 10), this.zOrder));
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 10), this.display));
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 10), this.offset));
        return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
    }
    /// <summary>
    /// Returns four child items in top, left, bottom, right order; a side that was never read or
    /// set is passed as null rather than left out.
    /// </summary>
    public NamedActionItem[] GetChildren()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", 11), this.topBorder));
        arrayList.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", 11), this.leftBorder));
        arrayList.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", 11), this.bottomBorder));
        arrayList.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", 11), this.rightBorder));
        return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
    }
    /// <summary>
    /// A null name and an empty name are treated alike, both being replaced with the same default
    /// name.
    /// </summary>
    internal void WriteBorders(ElementContainer2 container, RenderContext context, string name)
    {
        if (name == null || name.Length == 0)
        {
            name = LanvoDex.Actions.PdfNamedAction.b("", 9);
        }
    }
}
