/// <summary>
/// Reads the attributes on the reader from context.wwf() after calling context.wwc(null), and takes
/// a repeat count from the last "inst" entry, which defaults to 1. When node is non-null, it
/// appends that many IndexedLabel items to node.ahfi(). Each item comes from
/// context.wwg().dgi(...), or is newly created when that call yields no IndexedLabel.
/// </summary>
internal class CollectionBuilder
{
    private CollectionBuilder()
    {
    }

    internal static void BuildItems(DocumentContext4 context, BookmarkNode node)
    {
        IndexedLabel item = default;
        string name = default;
        DocumentStreamReader reader;
        int count;
        context.wwc((string)null);
        reader = context.wwf();
        count = 1;
        while (reader.jhb())
        {
            if (context.wwc(reader))
            {
                continue;
            }

            if ((name = reader.jgq()) == null)
            {
                continue;
            }

            if (!(name == "inst"))
            {
                continue;
            }

            count = reader.jgt();
        }

        if (node == null)
        {
            return;
        }

        while (count-- > 0)
        {
            item = context.wwg().dgi(context.wwj(), "inst", context.wwm(), true) as IndexedLabel;
            if (item == null)
            {
                item = new IndexedLabel();
            }

            node.ahfi().Add(item);
        }
    }
}
