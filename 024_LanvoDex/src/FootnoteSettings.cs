/*
 * Footnote separator settings element with no attributes and two children, the type value and a
 * content element, listed in that order.
 */
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;

/// <summary>
/// footnote separator settings
/// </summary>
internal class FootnoteSettings : ElementBase
{
    private ChildElement content;

    /// <summary>
    /// Starts as NullValue until a type is assigned; the Description texts on the enum give each
    /// value's written form.
    /// </summary>
    private WftnValue type = WftnValue.NullValue;

    public ChildNode[] GetAttributes()
    {
        return new ChildNode[0];
    }

    public ActionItem[] GetChildren()
    {
        ArrayList list = new ArrayList();
        list.Add(new ActionItem(PdfNamedAction.b("", 1), type));
        list.Add(new ActionItem(PdfNamedAction.b("", 1), content));
        return (ActionItem[])list.ToArray(typeof(ActionItem));
    }

    public FootnoteSettings()
    {
    }

    internal enum WftnValue
    {
        [Description("normal")]
        Normal = 0,
        [Description("separator")]
        Separator = 1,
        [Description("continuation-separator")]
        Continuation_separator = 2,
        [Description("continuation-notice")]
        Continuation_notice = 3,
        [Description("null value")]
        NullValue = 4,
    }
}
