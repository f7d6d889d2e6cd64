/*
 * Parses barcode candidates from a layout and replaces each candidate's text with the decimal
 * character codes of its characters. UPC-A candidates are then checked against their check digit
 * unless the layout's checksum mode is Generate, and the surviving candidates are added to the
 * layout.
 */
using System;
using System.Text;

internal class RecordImporter
{
    internal static int ImportRecords(BarcodeLayout layout)
    {
        IFormat format = (IFormat)CodeSelectors.GetDefaultFormat();
        BarcodeCandidates candidates = RecordParsers.GetInstance().Parse(layout, format);
        foreach (Barcode2 barcode in candidates)
        {
            if (string.IsNullOrEmpty(barcode.GetText()))
            {
                continue;
            }
            StringBuilder stringBuilder = Encode(barcode.GetText());
            barcode.SetChars(stringBuilder.ToString().ToCharArray());
            // This check runs on the encoded text produced just above.
            if (barcode.GetText() == null || barcode.GetText().Trim() == "")
            {
                continue;
            }
            // In Generate mode, an 11-character text becomes UPC-A. In other modes, a 12-character
            // text does.
            if ((layout as BarcodeSymbol).Options.GetChecksumMode() == ChecksumMode.Generate)
            {
                if (barcode.CodeType == CodeTable2.UpcA || barcode.GetText().Length == 11)
                {
                    if (barcode.GetText().Length == 11)
                    {
                        barcode.CodeType = CodeTable2.UpcA;
                    }
                }
            }
            else if (barcode.GetText().Length == 12)
            {
                barcode.CodeType = CodeTable2.UpcA;
            }
            // UPC-A codes whose last digit fails the check digit computed by CharacterMapper are
            // dropped, but only outside Generate mode.
            if (barcode.CodeType == CodeTable2.UpcA
                && (layout as BarcodeSymbol).Options.GetChecksumMode() != ChecksumMode.Generate
                && !Validate(barcode))
            {
                continue;
            }
            layout.AddBarcode(barcode);
        }
        // Skipped and rejected candidates are still included in this count.
        return candidates.Count;
    }

    private static bool Validate(Barcode2 barcode)
    {
        string text = barcode.GetText();
        string text2 = text.Substring(text.Length - 1, 1);
        string text3 = null;
        string text4 = text.Substring(0, text.Length - 1);
        DigitSpec spec = new CharacterMapper().Compute(barcode.CodeType, text4);
        if (spec != null)
        {
            string digit = spec.GetDigit();
            if (digit != null)
            {
                text3 = digit;
            }
        }
        if (text3 == null || text3 != text2)
        {
            return false;
        }
        // On a match, the check digit moves into the checksum and the text keeps only the
        // preceding characters.
        barcode.SetCheckSum(text3);
        barcode.SetText(text4);
        return true;
    }

    private static StringBuilder Encode(string value)
    {
        StringBuilder stringBuilder = new StringBuilder();
        string text = value;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            int num = c;
            // Codes below 10 are padded to two digits, so a tab gives "09" and "AB" gives "6566".
            // Codes of 100 or more produce three digits.
            if (num < 10)
            {
                stringBuilder.Append('0');
            }
            stringBuilder.Append(num);
        }
        return stringBuilder;
    }
}
