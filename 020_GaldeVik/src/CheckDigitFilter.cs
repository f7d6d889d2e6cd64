/// <summary>
/// Builds barcode segments from the document and adds each one to the document's results, filtering
/// by check digit only when the document's validation mode is Checksum. A passing check also strips
/// the digit from the item's text and stores it as the title.
/// </summary>
internal class CheckDigitFilter
{
    internal static int Apply(Document2 document) {
        PathBuilderList list = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetRecordIndex());
        foreach (BarcodeItem b in list) {
            if ((document as ShapeElement).Projection.GetValidationMode() != ValidationMode.Checksum || CheckDigitFilter.VerifyCheckDigit(b)) {
                document.AddResult(b);
            }
        }
        // The count covers every built segment, including ones rejected by the check.
        return list.Count;
    }

    private static bool VerifyCheckDigit(BarcodeItem item)
    {
        string text = item.Text();
        // The text needs at least one character, or Substring throws.
        string givenCheckDigit = text.Substring(text.Length - 1, 1);
        string computed = null;
        string body = text.Substring(0, text.Length - 1);
        CheckDigitBase checker = new EncoderFactory().CreateEncoder(item.Category, body);
        if (checker != null)
        {
            computed = checker.Calculate();
        }
        if (computed != null)
        {
            if (!(computed != givenCheckDigit))
            {
                item.Title(computed);
                item.Text(body);
                return true;
            }
        }
        return false;
    }
}
