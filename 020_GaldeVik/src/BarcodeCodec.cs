/// <summary>
/// Decode turns a string of bar letters into text, first reversing it if asked and then cutting it
/// to 37, 52 or 67 characters depending on its length. If the cut string starts and ends with the
/// expected strings from DecodeString, it swaps A and D. On a second match it maps F, A, D and T to
/// digits 0 to 3 and slices out a format field, an ID field and, for the longer lengths, a customer
/// field. DecodeDigitPairs turns the fields into digits through HexDigitCodes, and DecodeSymbols
/// reads the customer field through symbolTable when the scan mode in options asks for it. The
/// static constructor fills both tables once before any lookup runs, and IsValidCode checks results
/// by their first two characters.
/// </summary>
internal class BarcodeCodec {
    /// <summary>
    /// Holds 64 entries pairing a three-character key with one of A-Z, 0-9, space, '#' or a-z;
    /// DecodeSymbols appends ᜅ(triplet) only when ᜁ(triplet) returns true.
    /// </summary>
    private static sprោ symbolTable;
    /// <summary>
    /// Entry i is the digit DecodeDigitPairs appends when a two-character pair equals it, so the
    /// array order alone fixes which code means which digit 0 to 9.
    /// </summary>
    internal static string[] HexDigitCodes;

    /// <summary>
    /// Runs once before the first use of the class, so both tables are complete before Decode or
    /// its helpers read them.
    /// </summary>
    static BarcodeCodec()
    {
        string[] codes;
        codes = new string[10];
        codes[0] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[1] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[2] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[3] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[4] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[5] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[6] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[7] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[8] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        codes[9] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        HexDigitCodes = codes;
        symbolTable = new sprោ();
        // The second argument is the character that this key decodes to; keep each key beside its
        // character when editing the list.
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'A');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'B');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'C');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'D');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'E');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'F');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'G');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'H');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'I');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'J');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'K');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'L');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'M');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'N');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'O');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'P');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'Q');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'R');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'S');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'T');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'U');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'V');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'W');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'X');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'Y');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'Z');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '0');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '1');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '2');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '3');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '4');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '5');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '6');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '7');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '8');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '9');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), ' ');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), '#');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'a');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'b');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'c');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'd');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'e');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'f');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'g');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'h');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'i');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'j');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'k');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'l');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'm');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'n');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'o');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'p');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'q');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'r');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 's');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 't');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'u');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'v');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'w');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'x');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'y');
        symbolTable.ᜂ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3), 'z');
    }

    /// <summary>
    /// Returns null when no format field was extracted, which happens for inputs shorter than 37
    /// characters or when the start and end checks fail; otherwise it returns the format digits
    /// followed by the ID digits and, for two format values, a customer part.
    /// </summary>
    internal static string Decode(string bars, bool reversed, sprᤠ options)
    {
        string code = bars;
        string formatCode = "";
        string deliveryPointId = "";
        string customerInfo = "";
        // Reversing comes first, so the length checks and both marker checks see the reversed
        // string.
        if (reversed)
        {
            System.Text.StringBuilder reversedCode = new System.Text.StringBuilder();
            // Copies characters from last to first, so "ADT" becomes "TDA".
            for (int i = code.Length - 1; i >= 0; i--)
            {
                reversedCode.Append(code[i]);
            }
            code = reversedCode.ToString();
        }
        int length = code.Length;
        // Inputs of 37 to 51 characters are read as 37, and anything past the 37th character is
        // dropped; this length has no customer field, so customerInfo stays empty.
        if (length >= 37 && length < 52)
        {
            code = code.Substring(0, 37);
            if (code.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && code.EndsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
            {
                // X is a temporary holder so the two replacements do not undo each other; A and D
                // end up swapped.
                code = code.Replace('A', 'X');
                code = code.Replace('D', 'A');
                code = code.Replace('X', 'D');
            }
            // Checked again on the possibly swapped string; only a match fills formatCode, and a
            // mismatch leaves it empty so the method returns null.
            if (code.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && code.EndsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
            {
                // The targets are digits, so no replacement feeds into a later one; each F, A, D
                // and T becomes 0, 1, 2 and 3.
                code = code.Replace('F', '0');
                code = code.Replace('A', '1');
                code = code.Replace('D', '2');
                code = code.Replace('T', '3');
                // Skips the first two characters. The format field is characters 2 to 5 and the ID
                // field is characters 6 to 21, giving at most 2 and 8 digits after pair decoding.
                formatCode = code.Substring(2, 4);
                deliveryPointId = code.Substring(6, 16);
            }
        }
        else if (length >= 52 && length < 67)
        {
            code = code.Substring(0, 52);
            if (code.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && code.EndsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
            {
                code = code.Replace('A', 'X');
                code = code.Replace('D', 'A');
                code = code.Replace('X', 'D');
            }
            if (code.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && code.EndsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
            {
                code = code.Replace('F', '0');
                code = code.Replace('A', '1');
                code = code.Replace('D', '2');
                code = code.Replace('T', '3');
                formatCode = code.Substring(2, 4);
                deliveryPointId = code.Substring(6, 16);
                // Takes characters 22 to 37 of the 52-character string; characters 38 onward are
                // not read into any field.
                customerInfo = code.Substring(22, 16);
            }
        }
        else if (length >= 67)
        {
            code = code.Substring(0, 67);
            if (code.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && code.EndsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
            {
                code = code.Replace('A', 'X');
                code = code.Replace('D', 'A');
                code = code.Replace('X', 'D');
            }
            if (code.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && code.EndsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
            {
                code = code.Replace('F', '0');
                code = code.Replace('A', '1');
                code = code.Replace('D', '2');
                code = code.Replace('T', '3');
                formatCode = code.Substring(2, 4);
                deliveryPointId = code.Substring(6, 16);
                // Takes 31 characters, 22 to 52, of the 67-character string.
                customerInfo = code.Substring(22, 31);
            }
        }
        // Empty exactly when no branch extracted fields.
        if (formatCode.Length != 4)
        {
            return null;
        }
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        result.Append(DecodeDigitPairs(formatCode));
        result.Append(DecodeDigitPairs(deliveryPointId));
        // Any format other than the two compared values ends here with format and ID only.
        if (!formatCode.Equals(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)) && !formatCode.Equals(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 14)))
        {
            return result.ToString();
        }
        // The aeq() value selects how the customer field is read: ScanMode.ᜀ reads three-character
        // symbols, ScanMode.ᜁ reads digit pairs, and anything else appends it unchanged.
        if (options.aeq() == ScanMode.ᜀ)
        {
            result.Append(DecodeSymbols(customerInfo));
        }
        else if (options.aeq() == ScanMode.ᜁ)
        {
            result.Append(DecodeDigitPairs(customerInfo));
        }
        else
        {
            // The field is appended as the 0 to 3 digit string left by the earlier mapping.
            result.Append(customerInfo);
        }
        return result.ToString();
    }

    /// <summary>
    /// Reads two characters at a time; a trailing odd character is skipped, and a pair that matches
    /// no entry adds nothing, so a 16-character field yields at most 8 digits.
    /// </summary>
    static string DecodeDigitPairs(string bars)
    {
        string pair;
        int digit;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int position = 0;
        while (position < bars.Length)
        {
            if (position + 2 <= bars.Length)
            {
                pair = bars.Substring(position, 2);
                // Linear search, where the first equal entry wins.
                for (digit = 0; digit < BarcodeCodec.HexDigitCodes.Length; digit++)
                {
                    if (!BarcodeCodec.HexDigitCodes[digit].Equals(pair))
                    {
                        continue;
                    }
                    stringBuilder.Append(digit);
                    break;
                }
            }
            position = position + 2;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads three characters at a time and drops any leftover; a 16-character field gives 5 groups
    /// with 1 character unused, and a 31-character field gives 10 groups.
    /// </summary>
    static string DecodeSymbols(string bars)
    {
        string triplet;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int position = 0;
        while (position < bars.Length)
        {
            if (position + 3 <= bars.Length)
            {
                triplet = bars.Substring(position, 3);
                if (BarcodeCodec.symbolTable.ᜁ(triplet))
                {
                    stringBuilder.Append(BarcodeCodec.symbolTable.ᜅ(triplet));
                }
            }
            position = position + 3;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Null-safe. "12345" passes and "1234" fails, because the length must exceed 4.
    /// </summary>
    public static bool IsValidCode(string code)
    {
        return code != null && code.Length > 4 && IsDigit(code[0]) && IsDigit(code[1]);
    }

    static bool IsDigit(char value)
    {
        // Accepts only ASCII '0' to '9', unlike char.IsDigit, which also accepts other Unicode
        // digits.
        return (value < '0' ? false : value <= '9');
    }
}
