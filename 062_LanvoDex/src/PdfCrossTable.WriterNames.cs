// PdfCrossTable (024 copy) under the names of its 062 copy PdfDocumentWriter2 (same fields and bodies: the
// object counter with the "illegal recursion" guard, the catalog/page-tree lookups with the saving flag, the
// xref/packed/free entries, Save = Write), which the 062 pages, widgets and bookmarks use.
using System.Collections.Generic;
using System.IO;

internal partial class PdfCrossTable
{
    public PdfCrossTable(Stream input)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11));
        }
        this.stream = input;
        this.crossReference = new CrossReferenceTable(input, this);
    }

    public static IStatusHolder Dereference(IStatusHolder obj)
    {
        return UnwrapReference(obj);
    }

    internal bool IsSaving()
    {
        return IsResolving;
    }

    internal void SetSaving(bool value)
    {
        IsResolving = value;
    }

    internal Stream BaseStream()
    {
        return XrefStream;
    }

    internal int IncrementStartXref()
    {
        return AllocateObjectNumber;
    }

    internal CrossReferenceTable Reader()
    {
        return XrefTable;
    }

    internal int ReadStartXref()
    {
        return XrefOffset;
    }

    internal void SetStartXref(int value)
    {
        XrefOffset = value;
    }

    internal void SetDocument(LanvoDex.PdfDocumentBase value)
    {
        Document = value;
    }

    internal PdfObjectTable GetPdfObjects()
    {
        return ObjectCollection;
    }

    internal PdfDictionary EnsureNewTrailer()
    {
        return Catalog;
    }

    internal IPdfEncryptor GetReaderSource()
    {
        return Encryption;
    }

    internal void ApplyReaderSource(IPdfEncryptor value)
    {
        Encryption = value;
    }

    internal PdfDictionary LoadRoot()
    {
        return PageTree;
    }

    internal Dictionary<IStatusHolder, object> GetVisitedObjects()
    {
        return Attributes;
    }

    internal void SetVisitedObjects(Dictionary<IStatusHolder, object> value)
    {
        Attributes = value;
    }

    public void AddXrefEntry(long offset, OptionalContentMembership reference)
    {
        AddEntry(offset, reference);
    }

    public void AddObjectStreamEntry(PdfFileWriter objectStream, OptionalContentMembership reference)
    {
        AddPackedEntry(objectStream, reference);
    }

    public void Save(PdfWriter writer)
    {
        Write(writer);
    }

    internal OptionalContentMembership GetObjectId(IStatusHolder obj)
    {
        return GetReference(obj);
    }

    internal OptionalContentMembership ResolveObjectId(IStatusHolder obj, out bool isNew)
    {
        return LookupReference(obj, out isNew);
    }

    internal void ResetXref()
    {
        MarkIncremental();
    }

    internal void WriteObjectRecord(IStatusHolder obj, PdfWriter writer)
    {
        WriteObject(obj, writer);
    }

    internal static string FormatXrefEntry(long offset, long generation, bool isFree)
    {
        return FormatXrefLine(offset, generation, isFree);
    }

    // 024 ByteTextParser's name for dereferencing an entry (a form field, its options and arrays, a page font): ResolveReference.
    internal IStatusHolder GetObject(IStatusHolder obj)
    {
        return ResolveReference(obj);
    }

    // 024 ByteTextParser.ParseText's name (crossTable.ᜄ(reference) as PdfDictionary: a font resource) of ResolveReference.
    internal IStatusHolder ᜄ(IStatusHolder obj)
    {
        return ResolveReference(obj);
    }
}
