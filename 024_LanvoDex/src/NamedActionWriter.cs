/*
 * Writes one PDF dictionary object that refers to a resource serializer and, when the bookmark
 * tree has content, to that tree's title. It then writes both child objects right after the
 * dictionary.
 */
using LanvoDex.Actions;

internal class NamedActionWriter : PdfWritableObject
{
    private ResourceSerializer resourceSerializer;
    private BookmarkTree bookmarkTree;

    internal NamedActionWriter(DocumentContext2 documentContext)
      : base(documentContext)
    {
      this.context = documentContext;
      this.resourceSerializer = new ResourceSerializer(documentContext);
      this.bookmarkTree = new BookmarkTree(documentContext);
    }

    public override void Write(PdfWriter2 writer)
    {
        writer.BeginObject((PdfWritableObject)this);
        writer.BeginDictionary();
        writer.WriteEntry(PdfNamedAction.Decode("PdfJSSpire", 11), PdfNamedAction.Decode("1", 11));
        writer.WriteEntry(PdfNamedAction.Decode("AddWatermark", 11), resourceSerializer.GetReference());
        // The second pair of entries, carrying the bookmark tree's title, is written only when the
        // tree is not empty; the tree itself is written in every case.
        if (!bookmarkTree.IsEmpty)
        {
          writer.WriteEntry(PdfNamedAction.Decode("PdfJSSpire", 11), PdfNamedAction.Decode("2", 11));
          writer.WriteEntry(PdfNamedAction.Decode("AddTextboxes", 11), bookmarkTree.Title);
        }
        writer.EndDictionary();
        writer.EndObject();
        resourceSerializer.Write(writer);
        bookmarkTree.Write(writer);
    }

    internal ResourceSerializer ResourceWriter => this.resourceSerializer;

    internal BookmarkTree ActionWriter => this.bookmarkTree;
}
