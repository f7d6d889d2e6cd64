/*
 * Holds a footnote separator kind and a separator content value and reports them as a node with no
 * child nodes and two properties. GetChildProperties lists the kind first, then the content, each
 * wrapped in a FormField.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;

internal class FootnoteSeparatorProperties : ActionBase4
{
    private ActionSource m_separatorContent;

    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    public FormField[] GetChildProperties()
    {
        ArrayList properties = new ArrayList();
        properties.Add(new FormField(PdfNamedAction.b("", 7), (Enum)m_wftnvalue));
        properties.Add(new FormField(PdfNamedAction.b("", 7), (ActionBase4)m_separatorContent));
        return (FormField[])properties.ToArray(typeof(FormField));
    }

    /// <summary>
    /// Starts at NullValue, which GetChildProperties reports until another value is assigned.
    /// </summary>
    FootnoteSeparatorProperties.WftnValue m_wftnvalue = FootnoteSeparatorProperties.WftnValue.NullValue;

    internal enum WftnValue
    {
        [Description("normal")]
        Normal,
        [Description("separator")]
        Separator,
        [Description("continuation-separator")]
        Continuation_separator,
        [Description("continuation-notice")]
        Continuation_notice,
        [Description("null value")]
        NullValue
    }
}
