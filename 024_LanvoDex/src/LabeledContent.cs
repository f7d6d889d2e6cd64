/*
 * Holds a text string and a spr2405 value behind paired getter and setter methods, and reports
 * both as ActionItem children whose names come from PdfNamedAction.b with key 5. It contributes no
 * ChildNode entries.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.Styles.style;
using LanvoDex.General.Paper.Word.EmbeddingObjects;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.Docx;
using LanvoDex.General.Paper.Word.Shapes;
using LanvoDex.General.Paper.Word.Styles;
using LanvoDex.General.Paper.Word.Styles.formatting;
using LanvoDex.General.Paper.Word.Tables.Cells;
using LanvoDex.General.Paper.IO;

class LabeledContent : ElementBase
{
    private string m_text;
    private spr2405 m_content;

    #region Properties required by BaseObject

    public string Text()
    {
        return m_text;
    }
    public void Text(string value)
    {
        m_text = value;
    }

    public spr2405 Content()
    {
        return m_content;
    }
    public void Content(spr2405 value)
    {
        m_content = value;
    }

    /// <summary>
    /// Returns a fresh empty array, so callers get no ChildNode entries from this element.
    /// </summary>
    public ChildNode[] __n5feceb66ffc86f38d952786c()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Items come in fixed order, text first and content second; both use the same name key, so
    /// callers can tell them apart only by position. Both fields are added even when null.
    /// </summary>
    public ActionItem[] GetChildren()
    {
        const int nameKey = 5;

        ArrayList list = new ArrayList();
        list.Add(new ActionItem(PdfNamedAction.b("", nameKey), m_text));
        list.Add(new ActionItem(PdfNamedAction.b("", nameKey), m_content));

        return (ActionItem[])list.ToArray(typeof(ActionItem));
    }
    #endregion

    #region methodes

    internal void Emit(ActionWriter _Element, WriteContext _XmlWriter)
    {

    }
    #endregion
}
