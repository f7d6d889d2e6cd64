/// <summary>
/// Collects items from a document and renders the ones that pass a check. Any non-Standard symbol
/// kind is rendered directly. Standard kinds must end with the check digit that the EncoderFactory
/// encoder computes for the item's category and remaining text. A passing check moves that digit
/// into the title and trims it from the text. Returns the number of items collected, rendered or
/// not.
/// </summary>
internal class CheckedItemProcessor
{
    internal static int ProcessCheckedItems(Document2 document)
    {
        PathBuilderList items = ItemCollector.Collect(document, false, ServiceLocator.GetDjWriter());
        foreach (BarcodeItem current in items)
        {
            if ((document as ShapeElement).Projection.GetKind() != SymbolKind.Standard || CheckedItemProcessor.ValidateCheckDigit(current))
            {
                document.Render(current);
            }
        }
        return items.Count;
    }

    private static bool ValidateCheckDigit(BarcodeItem item)
    {
        string text = item.Text();
        string lastChar = text.Substring(text.Length - 1, 1);
        string body = text.Substring(0, text.Length - 1);
        CheckDigitBase checker = new EncoderFactory().CreateEncoder(item.Category, body);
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
}
