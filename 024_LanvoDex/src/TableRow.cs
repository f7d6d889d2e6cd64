/*
 * Models a table row with a leading spr1602 element, a RowFormatting and a list of cells.
 * GetChildren reports the leading element, the formatting and each cell as ActionItems. Emit
 * builds a new ActionWriter for the row and attaches it to the parent writer. It adds a height
 * pair when the row's height rule is Exact. Then the context's ucp() object, the optional spr543
 * writer, the leading element, the formatting and finally each cell write into it, in that order.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.Styles;
using LanvoDex.General.Paper.Word.Tables.Cells;
using LanvoDex.General.Paper.Word.Tables;
using LanvoDex.General.Paper.Word.Tables.Borders;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.JustLikeWord;
using LanvoDex.General.Paper.Word.Docx;
using LanvoDex.General.Paper.IO;

class TableRow : ElementBase
{
    /// <summary>
    /// Every entry must be a CellRecord, because GetChildren and Emit cast each one and throw
    /// InvalidCastException otherwise. The setter stores the caller's list reference, so the row
    /// and the caller share one list.
    /// </summary>
    private ArrayList m_children = new ArrayList();
    private spr1602 m_leadingElement;
    private RowFormatting m_rowFormatting;

    #region properities

    public spr1602 LeadingElement()
    {
        return m_leadingElement;
    }
    public void LeadingElement(spr1602 value)
    {
        m_leadingElement = value;
    }

    public RowFormatting RowElement()
    {
        return m_rowFormatting;
    }
    public void RowElement(RowFormatting value)
    {
        m_rowFormatting = value;
    }

    public ArrayList Children()
    {
        return m_children;
    }

    public void Children(ArrayList value)
    {
        m_children = value;
    }

    #endregion

    #region Methods

    public ChildNode[] __n5feceb66ffc86f38d952786c()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// The order is leading element, row formatting, then cells in list order, and the first two
    /// are added even when null. A row with three cells gives five items.
    /// </summary>
    public ActionItem[] GetChildren()
    {
        const int nameKey = 15;

        ArrayList list = new ArrayList();

        list.Add(new ActionItem(PdfNamedAction.b("", nameKey), m_leadingElement));
        list.Add(new ActionItem(PdfNamedAction.b("", nameKey), m_rowFormatting));
        foreach (object o in m_children)
        {
            CellRecord cell = (CellRecord)o;
            list.Add(new ActionItem(PdfNamedAction.b("", nameKey), cell));
        }

        return (ActionItem[])list.ToArray(typeof(ActionItem));
    }



    internal void Emit(ActionWriter _TableElement, WriteContext _xmlWriter, ByteBuffer settings, spr543 writer)
    {
        const int nameKey = 11;
        ActionWriter table = new ActionWriter(PdfNamedAction.b("", nameKey));

        // The new row writer is passed to the parent's akff through ActionWriter.akff before
        // anything is written into it.
        _TableElement.akff(ActionWriter.akff(table));
        // Both the formatting and its aikx() result must be non-null before the height rule is
        // read; otherwise no height pair is written.
        if (m_rowFormatting != null && m_rowFormatting.aikx() != null)
        {
            if (m_rowFormatting.aikx().akfn() == LanvoDex.General.Paper.Word.Docx.WheightRuleType.Exact)
            {
                // Only the Exact rule reaches this point; the value is akfm().yhf() converted
                // through CoordinateFactory.amnv.
                table.akff(new ActionPair(PdfNamedAction.b("", nameKey),
                    CoordinateFactory.amnv(m_rowFormatting.aikx().akfm().yhf())
                    ));
            }
        }
        // The ucp() result is fetched again for the call rather than cached, so it must return the
        // same object each time.
        if (_xmlWriter.ucp() != null)
        {
            _xmlWriter.ucp().aogv(table, _xmlWriter);
        }
        // The spr543 writer is optional. When it is null this step is skipped, but the null is
        // still passed on to each cell.
        if (writer != null)
        {
            writer.aogv(table, _xmlWriter);
        }
        if (m_leadingElement != null)
        {
            m_leadingElement.qvq(table);
        }
        if (m_rowFormatting != null)
        {
            m_rowFormatting.aiky(table);
        }
        // Cells are emitted last, in list order. Each cell gets the row writer, the context, the
        // settings, this row and the same optional writer.
        foreach (object o in Children())
        {
            CellRecord cell = (CellRecord)o;
            cell.apwf(table, _xmlWriter, settings, this, writer);
        }
    }
    #endregion
}
