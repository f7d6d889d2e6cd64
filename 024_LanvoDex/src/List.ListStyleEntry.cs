/*
 * Describes one list style: a list type and a marker string, both fixed at construction. It also
 * collects numbering entries in a Hashtable keyed by each entry's tdz() value.
 */
using System.Collections;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListStyleEntry {
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType listType;
    private string marker;
    private Hashtable items = new Hashtable();

    public ListStyleEntry(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType listType, string marker)
        : base()
    {
        this.listType = listType;
        this.marker = marker;
    }


    public LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType ListType
    {
        get
        {
            return listType;
        }
    }

    public string Marker
    {
        get
        {
            return marker;
        }
    }

    public void AddItem(ListNumbering numbering)
    {
        // Assigning through the indexer replaces an earlier entry with the same key instead of
        // throwing as Add would.
        items[numbering.tdz()] = numbering;
    }
}
