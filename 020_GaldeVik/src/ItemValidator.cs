/// <summary>
/// CountValidItems builds segments from the document, gives each the same Category, and hands each
/// to document.ᜁ. An item is skipped only when the projection's ᜂ() differs from sprំ.ᜂ and its
/// check character does not match. The returned count includes skipped items.
/// </summary>
internal class ItemValidator {
    internal static int CountValidItems(Document2 document)
    {
        BarcodeItem item;
        PathBuilderList items;
        items = BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetStringBuilder());
        using (System.Collections.Generic.List<BarcodeItem>.Enumerator enumerator = items.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                item = enumerator.Current;
                // Set before the check, because HasValidCheckDigit passes item.Category to
                // EncoderFactory.
                item.Category = (EncodingMode)1048576L;
                if ((document as ShapeElement).Projection.ᜂ() != sprំ.ᜂ && !HasValidCheckDigit(item))
                {
                    continue;
                }
                document.ᜁ(item);
            }
        }
        // This is the count of all built items, not only those passed to document.ᜁ.
        return items.Count;
    }

    /// <summary>
    /// Splits off the last character of Text as the check character; an empty Text makes Substring
    /// throw.
    /// </summary>
    static bool HasValidCheckDigit(BarcodeItem item)
    {
        string text;
        string checkChar;
        string computedCheckChar;
        CheckDigitBase checkDigit;
        text = item.Text();
        checkChar = text.Substring(text.Length - 1, 1);
        computedCheckChar = null;
        string data = text.Substring(0, text.Length - 1);
        checkDigit = (new EncoderFactory()).CreateEncoder(item.Category, data);
        // No encoder for this category and data means the item fails.
        if (checkDigit == null)
        {
            return false;
        }
        computedCheckChar = checkDigit.ᜀ();
        if (computedCheckChar != checkChar)
        {
            return false;
        }
        // The item is changed only on a match, with the check character moved to Title and Text
        // keeping the data without it.
        item.Title(computedCheckChar);
        item.Text(data);
        return true;
    }
}
