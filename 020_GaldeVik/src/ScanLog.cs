/*
 * Scans a document using the entry writer from ServiceLocator and rewrites each item as decimal
 * character codes. Unless the projection is diagonal, an item is kept only if its last digit
 * matches a computed check digit. The returned count includes skipped items.
 */
using System.Text;

internal class ScanLog
{
    internal static int Encode(Document2 document)
    {
        PathBuilderList items = SymbolScanner.Scan(document, false, (BarcodeTableBase)ServiceLocator.GetEntryWriter());
        if (items.Count > 0)
        {
            foreach (BarcodeItem item in items)
            {
                StringBuilder codes = ToCharCodes(item.Text);
                item.SetChars(codes.ToString().ToCharArray());
                if (((object)document as ShapeElement).Projection.GetKind() != ProjectionKind.Diagonal)
                {
                    if (!ValidateCheckDigit(item))
                        continue;
                }
                document.AddResult(item);
            }
        }
        return items.Count;
    }

    private static bool ValidateCheckDigit(BarcodeItem item)
    {
        string text = item.Text;
        // The last character is the check digit, so "12345" gives the body "1234" and the check
        // "5". A missing encoder, a null result or a mismatch rejects the item.
        string checkDigit = text.Substring(text.Length - 1, 1);
        string computed = null;
        string body = text.Substring(0, text.Length - 1);
        CheckDigitBase encoder = new EncoderFactory().CreateEncoder(item.Category, body);
        if (encoder != null)
        {
            string value = encoder.ComputeCheckDigit();
            if (value != null)
                computed = value;
        }

        if (computed == null || computed != checkDigit)
            return false;

        item.Title = computed;
        item.Text = body;
        return true;
    }

    private static StringBuilder ToCharCodes(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char character in text)
        {
            int code = character;
            // Codes below 10 get a leading zero, so char 7 becomes "07", while 'A' stays "65" and
            // codes of 100 or more take three digits.
            if (code < 10)
                builder.Append('0');
            builder.Append(code);
        }
        return builder;
    }
}
