/*
 * Reads barcode segments from a document and turns each one's raw symbol values into a digit
 * string. DecodeParity sorts every symbol into one of three value ranges, recording F, S or T for
 * each. When the resulting pattern matches one of ten table keys, it selects a prefix that goes in
 * front of the digits. An item counts as valid only when the final string is 13 characters long.
 * ReadSymbols decodes every segment and returns them all, while AppendValidSymbols also adds valid
 * items to the document, testing the trailing check digit unless the document's projection matches
 * one particular value.
 */
using System.Collections.Generic;
using System.Text;
using GaldeVik.WebUI;

internal class BarcodeEncoder8
{
    /// <summary>
    /// Pattern-to-index table, built on the first DecodeParity call and reused by every later call.
    /// </summary>
    private static Dictionary<string, int> fal;

    internal static int AppendValidSymbols(Document2 document)
    {
        PathBuilderList segments = BarcodeEncoder.BuildSegments(document, false, (spr៊)ServiceLocator.GetTableSaver());
        int count = 0;
        foreach (BarcodeItem item in segments)
        {
            // Items whose decoded chars are not 13 long are skipped and never added or counted.
            if (!DecodeParity(item))
            {
                continue;
            }
            // For this projection the item is accepted without the check-digit test.
            if (((object)document as ShapeElement).Projection.ᜂ() == sprំ.ᜂ)
            {
                document.ᜁ(item);
                count += 1;
                continue;
            }
            if (HasValidCheckDigit(item))
            {
                document.ᜁ(item);
                count += 1;
            }
        }

        // Number of items added to the document, zero when no segment qualifies.
        return count;
    }

    private static bool HasValidCheckDigit(BarcodeItem item)
    {
        string computed = null;
        string text = item.Text();
        // The last character is treated as the check digit and the rest as data; an empty text
        // makes Substring throw, since the start index would be -1.
        string lastChar = text.Substring(text.Length - 1, 1);
        string checkDigit = null;
        string data = text.Substring(0, text.Length - 1);
        CheckDigitBase checker = new EncoderFactory().CreateEncoder(item.Category, data);
        if (checker != null)
        {
            computed = checker.ᜀ();
            if (computed != null)
            {
                checkDigit = computed;
            }
        }

        // A missing checker for the category, or a null computed digit, counts as a failed check.
        if (checkDigit == null)
        {
            return false;
        }

        // On a match the item is rewritten: for text "1234" with computed "4", Title becomes "4"
        // and Text becomes "123".
        if (checkDigit == lastChar)
        {
            item.Title(checkDigit);
            item.Text(data);
            return true;
        }

        return false;
    }

    internal static PathBuilderList ReadSymbols(Document2 document)
    {
        PathBuilderList segments = BarcodeEncoder.BuildSegments(document, false, (spr៊)ServiceLocator.GetTableSaver());
        foreach (BarcodeItem item in segments)
        {
            // The bool result is ignored, so segments that fail the 13-character test are still
            // returned, with their chars already rewritten.
            DecodeParity(item);
        }
        return segments;
    }

    private static bool DecodeParity(BarcodeItem item)
    {
        StringBuilder digits = new StringBuilder();
        StringBuilder pattern = new StringBuilder();
        int num = 0;
        int num2 = '\u0006';
        while (num < item.Text().Length)
        {
            char symbol = item.Text()[num];
            // Each symbol value yields a digit and a range letter: 20 and above is T (23 gives
            // '3'), 10 to 19 is S (15 gives '5'), below 10 is F (7 gives '7').
            if (symbol >= '\u0014')
            {
                pattern.Append('T');
                digits.Append((char)(48 + symbol - 20));
            }
            else
            {
                if (symbol >= '\n')
                {
                    pattern.Append('S');
                    digits.Append((char)(48 + symbol - 10));
                }
                else
                {
                    pattern.Append('F');
                    digits.Append((char)(48 + symbol));
                }
            }
            num++;
        }

        string prefix = "";
        if (fal == null)
        {
            Dictionary<string, int> patterns = new Dictionary<string, int>(10);
            patterns.Add("FFFSSTSTSS", 0);
            patterns.Add("FFSTFSFSST", 1);
            patterns.Add("FFSTFSSFST", 2);
            patterns.Add("FFSTFSSSFT", 3);
            patterns.Add("FSFTSFFSST", 4);
            patterns.Add("FSSTFFFSST", 5);
            patterns.Add("FSTSFFFSFT", 6);
            patterns.Add("FSFSFTFSST", 7);
            patterns.Add("FSFSFTSFST", 8);
            patterns.Add("FSFSFTSSFT", 9);
            fal = patterns;
        }

        int index;
        // Only a pattern equal to one of the ten-letter keys sets a prefix; any other pattern,
        // including one of a different length, leaves prefix unchanged.
        if (fal.TryGetValue(pattern.ToString(), out index))
        {
            switch (index)
            {
                case 0:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 1:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 2:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 3:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 4:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 5:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 6:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 7:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 8:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
                case 9:
                    prefix = BarCodeHtmlHelper.DecodeString("", num2);
                    break;
            }
        }

        string result = prefix + digits.ToString();
        item.SetChars(result.ToCharArray());
        // Validity rests only on the combined prefix and digits being exactly 13 characters.
        return item.GetChars().Length == 13;
    }
}
