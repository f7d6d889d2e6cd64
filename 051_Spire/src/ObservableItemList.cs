/*
 * Holds SpreadsheetWriter items for one WorkbookWriter. AppendItem subscribes to each writer's
 * released event. When a writer raises that event, the writer is taken out of the list. Writers
 * can be looked up by active sheet name, and each one can save to a shared stream in list order.
 */
using System;

internal class ObservableItemList : ObjectCollection
{
    public ObservableItemList(WorkbookWriter owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Matches by reference and not by equality, and stops at the first match, so only that one
    /// writer is removed.
    /// </summary>
    private void OnItemReleased(object sender, EventArgs e)
    {
        if (!(sender is SpreadsheetWriter))
        {
            return;
        }

        foreach (SpreadsheetWriter writer in this)
        {
            if ((object)writer == sender)
            {
                RemoveReturningIndex(writer);
                return;
            }
        }
    }

    /// <summary>
    /// Attaches the handler to the item stored at the returned index, which is the writer just
    /// added.
    /// </summary>
    public int AppendItem(SpreadsheetWriter writer)
    {
        int index = Add(writer);
        this[index].AddReleasedHandler(new EventHandler(OnItemReleased));
        return index;
    }

    /// <summary>
    /// Inserts at index and does not itself attach OnItemReleased, unlike AppendItem.
    /// </summary>
    public void ReplaceItemAt(int index, SpreadsheetWriter writer)
    {
        Insert(index, writer);
    }

    /// <summary>
    /// The comparison is case-sensitive; the first writer whose ActiveSheetName matches wins, and
    /// -1 means none.
    /// </summary>
    public int IndexOfName(string name)
    {
        int result = -1;
        for (int i = 0; i < GetCount(); i++)
        {
            if (string.Compare(name, this[i].ActiveSheetName) == 0)
            {
                result = i;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Every writer writes to the same stream one after another, so the output follows the list
    /// order.
    /// </summary>
    public void ApplyToItems(TransferStream stream)
    {
        foreach (SpreadsheetWriter writer in this)
        {
            writer.Save(stream);
        }
    }

    public new SpreadsheetWriter this[int index]
    {
        get
        {
            return base[index] as SpreadsheetWriter;
        }
        set
        {
            base[index] = value;
        }
    }
}
