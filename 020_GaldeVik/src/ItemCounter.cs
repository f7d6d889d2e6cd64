/*
 * Reads barcode items from a document, rewrites each item's text as the decimal codes of its
 * characters and marks it Numeric. It then adds an item to the document when the document's
 * projection is Direct or the item passes a trailing check digit test. The returned count covers
 * every item built, including blank ones and those rejected.
 */
using GaldeVik;
using System;
using System.Text;

internal class ItemCounter
{
    internal static int CountSegments(Document2 document)
    {
        PathBuilderList items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetPayloadParser());
        if (items.Count > 0)
        {
            foreach (BarcodeItem item in items)
            {
                // For example "AB" becomes "6566", and a character with code 7 becomes "07".
                StringBuilder stringBuilder = ToCharCodes(item.Text());
                item.SetChars(stringBuilder.ToString().ToCharArray());
                if (item.Text() == null)
                {
                    continue;
                }
                if (item.Text().Trim() == "")
                {
                    continue;
                }
                item.Category = EncodingMode.Numeric;
                // For a Direct projection every non-blank item is added unchanged; otherwise
                // ApplyCheckDigit must succeed, which also strips the digit.
                if (((object)document as ShapeElement).Projection.Kind() == ProjectionKind.Direct || ApplyCheckDigit(item))
                {
                    document.AddItem(item);
                }
            }
        }
        return items.Count;
    }

    /// <summary>
    /// Treats the last character as the check digit and the rest as data; on a match it stores the
    /// digit with Title and cuts the text to the data. For "12345", data is "1234" and the digit is
    /// "5". If the calculator returns "5", the text becomes "1234".
    /// </summary>
    private static bool ApplyCheckDigit(BarcodeItem item)
    {
        string text = item.Text();
        string lastDigit = text.Substring(text.Length - 1, 1);
        string checkDigit = null;
        string data = text.Substring(0, text.Length - 1);
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.Numeric, data);
        if (calculator != null)
        {
            string computed = calculator.Calculate();
            if (computed != null)
            {
                checkDigit = computed;
            }
        }
        // A missing calculator or a null result counts as a failure.
        if (checkDigit == null)
        {
            return false;
        }
        if (checkDigit == lastDigit)
        {
            item.Title(checkDigit);
            item.Text(data);
            return true;
        }
        return false;
    }

    private static StringBuilder ToCharCodes(string value)
    {
        StringBuilder stringBuilder = new StringBuilder();
        string text = value;
        foreach (char c in text)
        {
            int num = c;
            // Codes below 10 get a leading zero so they take two characters, while codes of 100 or
            // more take three.
            if (num < 10)
            {
                stringBuilder.Append('0');
            }
            stringBuilder.Append(num);
        }
        return stringBuilder;
    }
}
