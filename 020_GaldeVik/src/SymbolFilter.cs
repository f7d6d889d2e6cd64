/// <summary>
/// Builds items using the buffer pool from ServiceLocator and skips those with blank text. Vertical
/// projections also require a matching Interleaved check digit, which then moves from Text to
/// Title. Returns the count of all built items.
/// </summary>
internal class SymbolFilter
{
    internal static int FilterSymbols(Document2 document)
    {
        PathBuilderList items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetBufferPool());
        foreach (BarcodeItem item in items)
        {
            // Skipping blank text first means ValidateCheckDigit's Substring calls never see an
            // empty string.
            if (item.Text() == null || item.Text().Trim() == "")
                continue;
            if (((object)document as ShapeElement).Projection.GetKind() == ProjectionKind.Vertical && !ValidateCheckDigit(item))
                continue;
            document.AddResult(item);
        }
        return items.Count;
    }

    private static bool ValidateCheckDigit(BarcodeItem item)
    {
        string text = item.Text();
        string checkDigit = text.Substring(text.Length - 1, 1);
        string computed = null;
        string body = text.Substring(0, text.Length - 1);
        CheckDigitBase encoder = new EncoderFactory().CreateEncoder(EncodingMode.Interleaved, body);
        if (encoder != null)
        {
            string value = encoder.ComputeCheckDigit();
            if (value != null)
                computed = value;
        }

        if (computed == null || computed != checkDigit)
            return false;

        item.Title(computed);
        item.Text(body);
        return true;
    }
}
