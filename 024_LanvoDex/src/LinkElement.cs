/*
 * Stores a title, a subtitle and a ChildElement target, and exposes all three as ChildNode entries
 * whose names come from PdfNamedAction.b with key 16. It reports no ActionItem children. Only the
 * title node gets the two extra calls made on it before it is listed.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.Styles;
using LanvoDex.General.Paper.Word.EmbeddingObjects;
using LanvoDex.General.Paper.Word.Shapes;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.Docx;
using LanvoDex.General.Paper.Word.Tables.Cells;
using LanvoDex.General.Paper.IO;

class LinkElement : ElementBase
{
    private string m_title;
    private string m_subtitle;
    private ChildElement m_target;

    #region Properties

    public string Title()
    {
        return m_title;
    }
    public void Title(string value)
    {
        m_title = value;
    }

    public string Subtitle()
    {
        return m_subtitle;
    }
    public void Subtitle(string value)
    {
        m_subtitle = value;
    }

    public ChildElement Target()
    {
        return m_target;
    }
    public void Target(ChildElement value)
    {
        m_target = value;
    }
    #endregion

    #region methode

    /// <summary>
    /// Entries are returned in fixed order: title, subtitle, target. Each is added even when its
    /// field is null.
    /// </summary>
    public ChildNode[] __n5feceb66ffc86f38d952786c()
    {
        const int nameKey = 16;

        ArrayList list = new ArrayList();

        // Only the title node gets these two further calls, each passed a name from the same key
        // 16 lookup.
        ChildNode attr = new ChildNode(PdfNamedAction.b("", nameKey), m_title);
        attr.__n7902699be42c8a8e46fbbb45(PdfNamedAction.b("", nameKey));
        attr.__ne7f6c011776e8db7cd330b54(PdfNamedAction.b("", nameKey));
        list.Add(attr);
        list.Add(new ChildNode(PdfNamedAction.b("", nameKey), m_subtitle));
        list.Add(new ChildNode(PdfNamedAction.b("", nameKey), m_target));

        return (ChildNode[])list.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Returns a fresh empty array, so this element has no ActionItem children.
    /// </summary>
    public ActionItem[] GetChildren()
    {
        return new ActionItem[0];
    }
    #endregion
}
