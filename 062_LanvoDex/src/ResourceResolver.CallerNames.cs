// The page-resource collector under the names 062's text extraction gives it (PdfDrawingContext in
// PdfPageBase.ExtractText/.FindText/.FindTextResources: GetInstance().CreateResources/GetPageResources(page), and for a form XObject's own
// resources CopyDictionary/GetResourceItems/GetResourceEntries). 015's copy (PageResourceBuilder, with its
// caller FenteRa.dll.cs) lines them up: MergeResources, WrapResourceEntries (the XObjects) and
// FlattenResourceDictionary (the fonts), here BuildReferenceEntries and FlattenDictionary.
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Exporting;

internal sealed partial class ResourceResolver
{
    public PdfPageResources CreateResources(PdfPageBase page)
    {
        return GetPageResources(page);
    }

    internal PdfPageResources CopyDictionary(PdfPageResources resources, Dictionary<string, object> entries)
    {
        return MergeResources(resources, entries);
    }

    internal Dictionary<string, object> GetResourceItems(PdfDictionary resources)
    {
        return BuildReferenceEntries(resources);
    }

    internal Dictionary<string, object> GetResourceEntries(PdfDictionary resources)
    {
        return FlattenDictionary(resources);
    }
}
