/// <summary>
/// Typed view over StyleCollection for DocumentStyle items. GetStyleAt casts by index and fails on
/// an out-of-range index or a non-DocumentStyle item. GetStyle returns null when the name is
/// missing or the item found is another type. AddStyle returns the new item's index.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class DocumentStyleCollection : WelriTec.Collections.StyleCollection
{

    [System.Runtime.CompilerServices.SpecialName]
    public DocumentStyle GetStyleAt(int index)
    {
        return (DocumentStyle)this.InnerList[index];
    }

    internal int AddStyle(DocumentStyle style)
    {
        return this.InnerList.Add(style);
    }

    public DocumentStyle GetStyle(string name)
    {
        return this.FindByName(name) as DocumentStyle;
    }

    protected override string GetTagItemName()
    {
        return Spire.CompoundFile.Doc.ClipboardData.DecodeString("", 1);
    }

    protected override WelriTec.OwnerHolder CreateItem(WelriTec.Interface.IXDLSContentReader reader)
    {
        // The reader argument is unused; each item starts as a blank DocumentStyle of this
        // document.
        return new DocumentStyle(this.Document);
    }

    internal DocumentStyleCollection(WelriTec.Document document) : base(document)
    {
    }
}
