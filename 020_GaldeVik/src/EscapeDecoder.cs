/*
 * Decodes scanned barcode entries that use three code sets, tracked as 1, 2 and 3. ExtractEntries
 * scans the document and, unless validation is Raw, makes sure each text starts with a start
 * character, checks and strips the trailing check digit, then drops the start character.
 * DecodeCodeSets then turns the raw symbol values into output text, following switch and shift
 * symbols. CountDecodedChars runs this pipeline and adds each entry to the document. For entries
 * that lead with a function character, it strips that character and tags the entry as Gs1128.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class EscapeDecoder
{
    private static int codeSetA = 1;

    private static int codeSetB = 2;

    private static int codeSetC = 3;

    private static char fnc3 = '`';

    private static char fnc2 = 'a';

    private static char fnc1 = 'f';

    /// <summary>
    /// Returns the number of entries added to the document, not a character count.
    /// </summary>
    internal static int CountDecodedChars(Document2 document) {
        PathBuilderList list = EscapeDecoder.ExtractEntries(document);
        int count = 0;
        foreach (BarcodeItem b in list) {
            if (b.GetChars() == null || b.GetChars().Length < 1) {
                continue;
            }
            char c = b.GetChars()[0];
            if (c == EscapeDecoder.fnc1 || c == EscapeDecoder.fnc2 || c == EscapeDecoder.fnc3) {
                b.Text(b.Text().Remove(0, 1));
                // Only the fnc1 character gets the prefix, and only while the symbology identifier
                // is not suppressed.
                if (c == EscapeDecoder.fnc1 && !(document as ShapeElement).Projection.IsSymbologyIdSuppressed()) {
                    b.Text(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7) + b.Text());
                }
                b.Category = EncodingMode.Gs1128;
            }
            document.AddResult(b);
            count++;
        }
        return count;
    }

    internal static PathBuilderList ExtractEntries(Document2 document) {
        PathBuilderList found = BarcodeEncoder5.Scan(document, false, ServiceLocator.GetAaProvider());
        PathBuilderList result = new PathBuilderList();
        foreach (BarcodeItem b in found) {
            if ((document as ShapeElement).Projection.GetValidationMode() != ValidationMode.Raw) {
                // 'g', 'h' and 'i' are char codes 103 to 105, the same range startDelimiter maps
                // onto code sets, so a missing start is restored from the item's own delimiter
                // before checking.
                if (!EscapeDecoder.HasStartCode(b.Text())) {
                    b.Text(b.startDelimiter + b.Text());
                }
                // A failed check drops the entry. A pass removes the check digit from the text.
                if (!EscapeDecoder.VerifyCheckDigit(b)) {
                    continue;
                }
                if (EscapeDecoder.HasStartCode(b.Text())) {
                    b.Text(b.Text().Remove(0, 1));
                }
            }
            if (EscapeDecoder.DecodeCodeSets(b)) {
                result.Add(b);
            }
        }
        return result;
    }

    private static bool DecodeCodeSets(BarcodeItem item) {
        char[] chars = item.GetChars();
        // Start values 103, 104 and 105 give code sets 1, 2 and 3. Any other start rejects the
        // entry.
        int codeSet = item.startDelimiter - 103 + 1;
        if (codeSet > EscapeDecoder.codeSetC || codeSet < EscapeDecoder.codeSetA) {
            return false;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < chars.Length; i++) {
            char c = chars[i];
            // Values below 96 are ordinary data, mapped through the current code set.
            if (c < '`') {
                stringBuilder.Append(EscapeDecoder.MapChar(c, codeSet));
            }
            else if (codeSet == EscapeDecoder.codeSetC && c < 'd') {
                stringBuilder.Append((int)c);
            }
            else if (c == EscapeDecoder.fnc3 || c == EscapeDecoder.fnc2 || c == EscapeDecoder.fnc1) {
                stringBuilder.Append(c);
            }
            else if (c == 'b') {
                if (i + 1 < chars.Length) {
                    i++;
                    int shifted = codeSet == EscapeDecoder.codeSetA ? EscapeDecoder.codeSetB : EscapeDecoder.codeSetA;
                    stringBuilder.Append(EscapeDecoder.MapChar(chars[i], shifted));
                }
            }
            else if (c == 'c') {
                codeSet = EscapeDecoder.codeSetC;
            }
            else if (c == 'd') {
                if (codeSet == EscapeDecoder.codeSetB) {
                    stringBuilder.Append(c);
                }
                else {
                    codeSet = EscapeDecoder.codeSetB;
                }
            }
            else if (c == 'e') {
                if (codeSet == EscapeDecoder.codeSetA) {
                    stringBuilder.Append(c);
                }
                else {
                    codeSet = EscapeDecoder.codeSetA;
                }
            }
        }
        item.SetChars(stringBuilder.ToString().ToCharArray());
        return true;
    }

    private static bool HasStartCode(string text) {
        if (text == null || text.Trim().Length == 0) {
            return false;
        }
        char first = text[0];
        if (first == 'g' || first == 'h') {
            return true;
        }
        return first == 'i';
    }

    private static bool VerifyCheckDigit(BarcodeItem item)
    {
        string text = item.Text();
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

    /// <summary>
    /// Set A: values above 63 map to value minus 64, and others to value plus 32, so 33 gives 'A'
    /// and 65 gives char 1. Set B: always value plus 32. Set C: values of 10 or more become two
    /// decimal digits, and smaller ones get a fixed prefix before the digit.
    /// </summary>
    private static string MapChar(char value, int codeSet)
    {
        if (codeSet == EscapeDecoder.codeSetA)
        {
            if (value > '?')
            {
                char c = (char)(value - 64);
                return c.ToString();
            }
            char c3 = (char)(value + 32);
            return c3.ToString();
        }
        if (codeSet == EscapeDecoder.codeSetB)
        {
            char c2 = (char)(value + 32);
            return c2.ToString();
        }
        int code = value;
        if (code >= 10)
        {
            return code.ToString();
        }
        return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1) + code;
    }
}
