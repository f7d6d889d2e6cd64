/*
 * Adapts a Document2 into an IEntryList. At construction it wraps each container in a WrappedEntry
 * that shares one ContextProvider, and wraps the document's spans in an AnchoringAdapter. Both
 * results are built once and returned as-is afterwards.
 */
using System.Collections;

internal class WrappedEntryList : IEntryList
{
    public WrappedEntryList(Document2 document, ContextProvider context)
    {
        this.spans = new AnchoringAdapter(document.GetSpans());
        this.items = WrappedEntryList.CreateItems(document, context);
    }

    public ArrayList Items()
    {
        return this.items;
    }

    public SpanSet Spans()
    {
        return this.spans;
    }

    /// <summary>
    /// Builds the list once, in the order the document enumerates its containers. Containers added
    /// to the document later do not appear in this list.
    /// </summary>
    private static ArrayList CreateItems(Document2 document, ContextProvider context)
    {
        ArrayList arrayList = new ArrayList();
        foreach (ElementContainer objectRecord in document.GetContainers())
        {
            arrayList.Add(new WrappedEntry(objectRecord, context));
        }
        return arrayList;
    }

    private readonly ArrayList items;

    private readonly AnchoringAdapter spans;
}
