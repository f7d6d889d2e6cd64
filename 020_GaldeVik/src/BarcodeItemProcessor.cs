/*
 * Builds barcode segments from a document, checks each one and renders those that pass.
 * ProcessItems drives the loop. ToDigitString turns each segment's text into the decimal codes of
 * its characters. Lengths of 11 or 12 digits are tagged as UPC-A. ValidateCheckDigit compares the
 * last digit with one computed by an EncoderFactory encoder, and on a match moves that digit into
 * the title. Extended symbol kinds are rendered without that check.
 */
using System.Text;

internal class BarcodeItemProcessor
{
    internal static int ProcessItems(Document2 document)
    {
        PathBuilderList items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetPayloadParser());
        if (items.Count > 0)
        {
            foreach (BarcodeItem current in items)
            {
                StringBuilder stringBuilder = BarcodeItemProcessor.ToDigitString(current.Text());
                current.SetChars(stringBuilder.ToString().ToCharArray());
                if (current.Text() == null)
                {
                    continue;
                }
                if (current.Text().Trim() == "")
                {
                    continue;
                }
                // Extended kinds treat 11 digits as UPC-A and other kinds 12, because only
                // non-extended items later have one check digit stripped.
                if ((document as ShapeElement).Projection.GetKind() == SymbolKind.Extended)
                {
                    if (current.Text().Length == 11)
                    {
                        current.Category = EncodingMode.UpcA;
                    }
                }
                else if (current.Text().Length == 12)
                {
                    current.Category = EncodingMode.UpcA;
                }
                // Extended items are rendered unconditionally; all others only when
                // ValidateCheckDigit succeeds, which also trims their text.
                if ((document as ShapeElement).Projection.GetKind() == SymbolKind.Extended || BarcodeItemProcessor.ValidateCheckDigit(current))
                {
                    document.Render(current);
                }
            }
        }
        // Counts every built item, rendered or skipped.
        return items.Count;
    }

    private static bool ValidateCheckDigit(BarcodeItem item)
    {
        // Splits off the last character, e.g. "036000291452" gives body "03600029145" and last
        // "2"; the check passes only if the encoder for this category returns "2".
        string text = item.Text();
        string lastChar = text.Substring(text.Length - 1, 1);
        string body = text.Substring(0, text.Length - 1);
        CheckDigitBase checker = new EncoderFactory().CreateEncoder(item.Category, body);
        // A null encoder for the category makes validation fail.
        if (checker != null)
        {
            string checkDigit = checker.ComputeCheckDigit();
            if (checkDigit != null && checkDigit == lastChar)
            {
                item.Title(checkDigit);
                item.Text(body);
                return true;
            }
        }
        return false;
    }

    private static StringBuilder ToDigitString(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            // Each character is written as its numeric code, e.g. char 65 becomes "65" and char
            // 200 becomes "200".
            int code = text[i];
            // Codes below 10 are padded to two digits, so char 5 becomes "05".
            if (code < 10)
            {
                stringBuilder.Append('0');
            }
            stringBuilder.Append(code);
        }
        return stringBuilder;
    }
}
