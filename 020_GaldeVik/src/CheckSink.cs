/// <summary>
/// Builds items from a document and adds each one to its results, but throws a ReaderException
/// before adding anything if the projection is vertical. Returns the number of items built.
/// </summary>
internal class CheckSink
{
    internal static int CountSymbols(Document2 document)
    {
        PathBuilderList items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetCharWidth());
        foreach (BarcodeItem item in items)
        {
            if (((object)document as ShapeElement).Projection.GetKind() == ProjectionKind.Vertical)
                throw new ReaderException(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16), EncodingMode.Standard));
            document.AddResult(item);
        }
        return items.Count;
    }
}
