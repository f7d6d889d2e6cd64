/*
 * Turns a parenthesised element string into a GS1 DataBar Expanded bar pattern, written as runs of
 * '0' and '1' between a fixed prefix and suffix. Decode drives the whole path: ParseElements
 * checks the input and fills the static element list, SelectMethod picks a method tag for each
 * element, and the Encode methods build one bit string. PadBits fills that string to whole 12-bit
 * groups, and BuildCharacter with EncodeCombination turns each group into a 17-module character. A
 * check character, the finder patterns from CodewordTables and the data characters are then laid
 * out in rows and flattened by BuildBarPattern. The element list and the EncodingFlags are static,
 * so every instance shares them, and EncodeGeneralPurpose must run before PadBits for any padding
 * to be added.
 */
using System;
using System.Collections.Generic;
using GaldeVik.WebUI;

internal class Gs1Encoder : EncoderBase {
    /// <summary>
    /// Parsed elements in input order. Being static, one list serves every instance and every call:
    /// ParseElements appends to it, and SelectMethod, FindElement and Decode read it.
    /// </summary>
    private static ElementList elements;
    /// <summary>
    /// Records whether general-purpose encoding ran and which mode it ended in, so that PadBits can
    /// choose its fill bits. Static, so it carries over between calls until PadBits clears
    /// IsActive.
    /// </summary>
    private static EncodingFlags flags;

    /// <summary>
    /// Each new encoder swaps in an empty element list. ParseElements only appends, so Decode needs
    /// a freshly built instance to start from no elements.
    /// </summary>
    internal Gs1Encoder(BarcodeControl control) : base(control) {
        elements = new ElementList();
    }

    /// <summary>
    /// Gives the static state its starting values before any instance exists.
    /// </summary>
    static Gs1Encoder() {
        elements = new ElementList();
        flags = default(EncodingFlags);
    }

    /// <summary>
    /// Checks the text and splits it into identifier/value pairs, appending each to elements. A
    /// branch that ends in continue lets parsing go on to the next "(...)" part. A branch that ends
    /// in return stops parsing, so at most one element of that kind can be added and it is the last
    /// one. Any rule that is broken throws BarcodeEncodingException.
    /// </summary>
    private static void ParseElements(string text) {
        int key = 18;
        // Null input, blank input, input with no '(' or no ')', and input that does not start with
        // '(' all fail before any element is parsed. For example "x(12)34" fails the last of these
        // checks.
        if (text == null) {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
        if (text.Trim() == "") {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
        if (text.IndexOf('(') < 0) {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
        if (text.IndexOf(')') < 0) {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
        if (text.IndexOf('(') != 0) {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
        // Each pass takes the first "(...)" in the text that is left, removes it, and reads the
        // value up to the next '(' or to the end.
        while (text.Length > 0) {
            int open = text.IndexOf('(');
            int close = text.IndexOf(')');
            // A ')' before the next '(' means the parentheses are out of order. "()" gives an
            // empty identifier, which the next check rejects.
            if (open > close) {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }
            if (open + 1 == close) {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }
            // Removing up to and including ')' leaves the value at the start of text, so the
            // branches below can cut it off by its length.
            string identifier = text.Substring(open + 1, close - open - 1);
            text = text.Remove(0, close + 1);
            // An identifier must be 1 to 5 characters, and every one must be a digit.
            if (identifier.Length > 5) {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }
            if (!CharValidator.IsAllDigits(identifier)) {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }
            int nextOpen = text.IndexOf('(');
            // With no later '(', the value is all the rest of the text. For "(12)3456(78)9" the
            // first value is "3456".
            string data = nextOpen < 0 ? text : text.Substring(0, nextOpen);
            if (data == "") {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }

            // This one identifier marks the primary number, whose value must be exactly 13 or 14
            // digits. It must come before the branches below that look it up with FindElement.
            if (identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                if (data.Length != 13 && data.Length != 14) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (!CharValidator.IsAllDigits(data)) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                // Cuts the value off the text so that the next pass starts at the following '('.
                text = text.Remove(0, data.Length);
                elements.Add(new DataElement(identifier, data));
                continue;
            }

            // This is one family of 4-character identifiers. It is accepted only after the primary
            // element, and only if that element's value begins with a given prefix. Its value must
            // be 6 characters and at most 99999 as a number.
            if (identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && identifier.Length == 4) {
                DataElement primary = FindElement(elements, BarCodeHtmlHelper.DecodeString("", key));
                if (primary == null) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (!primary.Value.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (data.Length != 6) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                int limit = 99999;
                // data == text holds only when nothing follows this value, so the lower limit of
                // 32767 applies only when this element is last and carries the one matched
                // identifier.
                if (data == text && identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                    limit = 32767;
                }
                // Convert.ToInt32 throws FormatException if the 6 characters are not a number, so
                // no separate digit check is made.
                if (Convert.ToInt32(data) > limit) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                text = text.Remove(0, data.Length);
                elements.Add(new DataElement(identifier, data));
                continue;
            }

            // This is a second family of 4-character identifiers with the same primary-number
            // checks. Two specific identifiers, when they are last, are held to their own lower
            // limits.
            if (identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && identifier.Length == 4) {
                DataElement primary = FindElement(elements, BarCodeHtmlHelper.DecodeString("", key));
                if (primary == null) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (!primary.Value.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (data.Length != 6) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                int limit = 99999;
                if (data == text && identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                    limit = 9999;
                }
                if (data == text && identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                    limit = 22767;
                }
                if (Convert.ToInt32(data) > limit) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                text = text.Remove(0, data.Length);
                elements.Add(new DataElement(identifier, data));
                continue;
            }

            // These 4-character identifiers take their fourth character as a digit from 0 to 3.
            // The value may be up to 20 characters. Parsing then stops, so nothing after this
            // element is read.
            if ((identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) || identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) && identifier.Length == 4) {
                // Subtracting 48 turns a digit character into its number, for example '2' becomes
                // 2. A non-digit falls outside 0 to 3 and is rejected.
                int digit = identifier[3] - 48;
                if (digit < 0 || digit > 3) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                DataElement primary = FindElement(elements, BarCodeHtmlHelper.DecodeString("", key));
                if (primary == null) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (!primary.Value.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (data.Length > 20) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                elements.Add(new DataElement(identifier, data));
                return;
            }

            // This branch runs only when exactly two elements are already parsed and the
            // identifier is one of four. It also needs the element looked up by FindElement to
            // exist with the right prefix. The value must be 6 characters.
            if (elements.Count == 2 && (identifier == BarCodeHtmlHelper.DecodeString("", key)
                    || identifier == BarCodeHtmlHelper.DecodeString("", key)
                    || identifier == BarCodeHtmlHelper.DecodeString("", key)
                    || identifier == BarCodeHtmlHelper.DecodeString("", key))) {
                DataElement weight = FindElement(elements, BarCodeHtmlHelper.DecodeString("", key));
                if (weight == null) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (!weight.Value.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                if (data.Length != 6) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                // Characters 2 and 3 are read as the month (1 to 12) and characters 4 and 5 as the
                // day (1 to 31). The day is not checked against the month. For example "240231"
                // passes.
                int month = Convert.ToInt32(data.Substring(2, 2));
                if (month == 0 || month > 12) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                int day = Convert.ToInt32(data.Substring(4, 2));
                if (day == 0 || day > 31) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                elements.Add(new DataElement(identifier, data));
                return;
            }

            // Any other identifier is allowed only as the first or second element.
            if (elements.Count >= 2) {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }
            // The value here is the rest of the input, not just data, cut to its first 100
            // characters. Every character must pass IsIso646Char, and parsing then ends.
            data = text.Length > 100 ? text.Substring(0, 100) : text;
            foreach (char ch in data) {
                if (!IsIso646Char(ch)) {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
            }
            elements.Add(new DataElement(identifier, data));
            return;
        }
    }

    /// <summary>
    /// Picks the method tag from the number of parsed elements and their identifiers. The same tag
    /// is returned for every index, except in one two-element case where index 0 and index 1 get
    /// different tags. A combination that matches no rule throws.
    /// </summary>
    private static string SelectMethod(int index) {
        int key = 8;
        // A single element gets one tag if it is the primary identifier and another tag for
        // anything else.
        if (elements.Count == 1) {
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            return BarCodeHtmlHelper.DecodeString("", key);
        }
        if (elements.Count == 2) {
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key) && elements[1].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key)
                    && (elements[1].Identifier == BarCodeHtmlHelper.DecodeString("", key) || elements[1].Identifier == BarCodeHtmlHelper.DecodeString("", key))) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key) && elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key) && elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key))) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            // Both of these rules need the same first identifier, and they differ only in index.
            // This lets Decode encode the first element, go round again and encode the second one
            // separately.
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key) && index == 0) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[0].Identifier == BarCodeHtmlHelper.DecodeString("", key) && index == 1) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
        }
        // Three elements are told apart by the prefix of the second identifier and the exact third
        // identifier. Each pair maps to one of eight tags, which Decode handles with
        // EncodeWeightAndDate.
        if (elements.Count == 3) {
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
            if (elements[1].Identifier.StartsWith(BarCodeHtmlHelper.DecodeString("", key)) && elements[2].Identifier == BarCodeHtmlHelper.DecodeString("", key)) {
                return BarCodeHtmlHelper.DecodeString("", key);
            }
        }
        throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
    }

    /// <summary>
    /// The check digit at index 13 of a 14-digit value is dropped. The first digit becomes 4 bits
    /// and each following group of three digits becomes 10 bits. For "12345678901231" this gives
    /// "0001" and then 234, 567, 890 and 123, 44 bits in all. The remaining digit count must be a
    /// multiple of 3, which the 13 or 14 digits checked in ParseElements provide.
    /// </summary>
    private static string EncodePrimaryNumber(string number) {
        string result = "";
        if (number.Length == 14) {
            number = number.Remove(13, 1);
        }
        int value = number[0] - 48;
        string bits = Convert.ToString(value, 2);
        number = number.Remove(0, 1);
        result += bits.PadLeft(4, '0');
        while (number.Length > 0) {
            value = Convert.ToInt32(number.Substring(0, 3));
            bits = Convert.ToString(value, 2);
            number = number.Remove(0, 3);
            result += bits.PadLeft(10, '0');
        }
        return result;
    }

    /// <summary>
    /// Encodes free text in three modes: numeric, alphanumeric (alphanumeric set) and ISO (iso
    /// set). Switching modes appends a decoded latch code without using up a character. The loop
    /// ends when text is empty, and the final mode is saved in flags for PadBits.
    /// </summary>
    private static string EncodeGeneralPurpose(string text) {
        int key = 7;
        string result = "";
        bool alphanumeric = false;
        bool iso = false;
        while (text.Length > 0) {
            if (!alphanumeric && !iso) {
                // In numeric mode a non-digit switches to alphanumeric. The same character is then
                // encoded on the next pass.
                if (!char.IsDigit(text[0])) {
                    alphanumeric = true;
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    continue;
                }
                // A lone digit at the end, or a digit followed by a non-digit, is encoded alone.
                // Which formula is used depends on how many bits are left in the current 12-bit
                // group.
                if (text.Length == 1 || !char.IsDigit(text[1])) {
                    // For example, with 30 bits written, 30 % 12 = 6, so remaining = 6 and the
                    // second formula is used. With 24 bits written, remaining = 12. For the digit
                    // 5 the two formulas give 110 + 5 + 8 = 123 and 55 + 10 + 8 = 73.
                    int remaining = 12 - result.Length % 12;
                    int value;
                    if (remaining > 7) {
                        value = 110 + (text[0] - 48) + 8;
                    } else {
                        value = 11 * (text[0] - 48) + 10 + 8;
                    }
                    result += Convert.ToString(value, 2).PadLeft(7, '0');
                    text = text.Remove(0, 1);
                } else {
                    char first = text[0];
                    char second = text[1];
                    // Two digits share one 7-bit value, 11 * first + second + 8. For example "12"
                    // gives 11 + 2 + 8 = 21, written as 0010101.
                    int value = 11 * (first - 48) + (second - 48) + 8;
                    result += Convert.ToString(value, 2).PadLeft(7, '0');
                    text = text.Remove(0, 2);
                }
            } else if (alphanumeric && !iso) {
                // Alphanumeric mode goes back to numeric when the next six characters are digits,
                // or when at least four characters are left and all of them are digits.
                if (text.Length >= 6 && CharValidator.IsAllDigits(text.Substring(0, 6))) {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    alphanumeric = false;
                } else if (text.Length >= 4 && CharValidator.IsAllDigits(text)) {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    alphanumeric = false;
                } else if (char.IsDigit(text[0])) {
                    // Digits take 5 bits here: '0' (code 48) becomes 5 and '9' becomes 14.
                    int value = text[0] - 43;
                    result += Convert.ToString(value, 2).PadLeft(5, '0');
                    text = text.Remove(0, 1);
                } else if (CharValidator.IsAsciiLetterOrFlag(text[0], true)) {
                    // Subtracting 33 maps a character of code 65 to 32, written as 100000. No
                    // padding is applied, so the bit width is whatever Convert.ToString gives.
                    int value = text[0] - 33;
                    result += Convert.ToString(value, 2);
                    text = text.Remove(0, 1);
                } else if (text[0] == '*') {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    text = text.Remove(0, 1);
                } else if (text[0] == ',') {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    text = text.Remove(0, 1);
                } else if (text[0] == '-') {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    text = text.Remove(0, 1);
                } else if (text[0] == '.') {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    text = text.Remove(0, 1);
                } else if (text[0] == '/') {
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    text = text.Remove(0, 1);
                } else {
                    // A character the alphanumeric set cannot hold switches to ISO mode, and the
                    // character is encoded on the next pass.
                    result += BarCodeHtmlHelper.DecodeString("", key);
                    alphanumeric = false;
                    iso = true;
                }
            } else {
                // ISO mode looks ahead over at most the next 10 characters to decide whether to
                // leave ISO mode.
                int length = text.Length >= 10 ? 10 : text.Length;
                // If the first 4 characters are digits and the window has no lowercase letter or
                // ISO-only symbol, numeric mode is latched.
                if (length >= 4 && text.Length >= length && CharValidator.IsAllDigits(text.Substring(0, 4))) {
                    bool hasIsoChar = false;
                    foreach (char ch in text.Substring(0, length)) {
                        if (IsIsoLowerOrSymbol(ch)) {
                            hasIsoChar = true;
                            break;
                        }
                    }
                    if (!hasIsoChar) {
                        result += BarCodeHtmlHelper.DecodeString("", key);
                        iso = false;
                        continue;
                    }
                }
                // If the first 5 characters are not all digits and the window has no lowercase
                // letter or ISO-only symbol, alphanumeric mode is latched.
                if (length >= 5 && text.Length >= length && !CharValidator.IsAllDigits(text.Substring(0, 5))) {
                    bool hasIsoChar = false;
                    foreach (char ch in text.Substring(0, length)) {
                        if (IsIsoLowerOrSymbol(ch)) {
                            hasIsoChar = true;
                            break;
                        }
                    }
                    if (!hasIsoChar) {
                        result += BarCodeHtmlHelper.DecodeString("", key);
                        iso = false;
                        alphanumeric = true;
                        continue;
                    }
                }
                if (char.IsDigit(text[0])) {
                    int value = text[0] - 43;
                    result += Convert.ToString(value, 2).PadLeft(5, '0');
                    text = text.Remove(0, 1);
                } else if (CharValidator.IsAsciiLetterOrFlag(text[0], true)) {
                    // In ISO mode a character of code 65 becomes 64, written as 1000000 in 7 bits.
                    int value = text[0] - 1;
                    result += Convert.ToString(value, 2);
                    text = text.Remove(0, 1);
                } else if (CharValidator.IsAsciiLetterOrFlag(text[0], false)) {
                    // A character of code 97 becomes 90, also 7 bits.
                    int value = text[0] - 7;
                    result += Convert.ToString(value, 2);
                    text = text.Remove(0, 1);
                } else {
                    // The remaining ISO symbols map to the codes 232 to 252, and each is written
                    // in 8 bits.
                    int code;
                    switch (text[0]) {
                        case '!': code = 232; break;
                        case '"': code = 233; break;
                        case '%': code = 234; break;
                        case '&': code = 235; break;
                        case '\'': code = 236; break;
                        case '(': code = 237; break;
                        case ')': code = 238; break;
                        case '*': code = 239; break;
                        case '+': code = 240; break;
                        case ',': code = 241; break;
                        case '-': code = 242; break;
                        case '.': code = 243; break;
                        case '/': code = 244; break;
                        case ':': code = 245; break;
                        case ';': code = 246; break;
                        case '<': code = 247; break;
                        case '=': code = 248; break;
                        case '>': code = 249; break;
                        case '?': code = 250; break;
                        case '_': code = 251; break;
                        case ' ': code = 252; break;
                        default: code = -1; break;
                    }
                    if (code > 0) {
                        result += Convert.ToString(code, 2);
                        text = text.Remove(0, 1);
                    }
                }
            }
        }
        // Marks that padding is needed and records whether encoding ended in alphanumeric or ISO
        // mode. PadBits adds leading zeros only when it ended in neither.
        flags.IsActive = true;
        flags.IsFirstPending = alphanumeric;
        flags.IsSecondPending = iso;
        return result;
    }

    /// <summary>
    /// Writes the primary number without its leading digit and check digit as four 10-bit groups.
    /// The second element's value follows as a 15-bit number.
    /// </summary>
    private static string EncodeWeight(ElementList list) {
        string result = "";
        string number = list[0].Value;
        if (number.Length == 14) {
            number = number.Remove(13, 1);
        }
        // After the first digit is removed, 12 digits remain, so the loop writes exactly four
        // groups of three.
        number = number.Remove(0, 1);
        while (number.Length > 0) {
            int value = Convert.ToInt32(number.Substring(0, 3));
            string bits = Convert.ToString(value, 2);
            number = number.Remove(0, 3);
            result += bits.PadLeft(10, '0');
        }
        number = list[1].Value;
        int weight = Convert.ToInt32(number);
        // For example a value of "001250" becomes 1250, written as 000010011100010.
        result += Convert.ToString(weight, 2).PadLeft(15, '0');
        return result;
    }

    /// <summary>
    /// Like EncodeWeight, except that the 15-bit number is offset by 10000 unless the second
    /// identifier matches one particular value.
    /// </summary>
    private static string EncodeWeightWithOffset(ElementList list) {
        int key = 6;
        string result = "";
        string number = list[0].Value;
        if (number.Length == 14) {
            number = number.Remove(13, 1);
        }
        number = number.Remove(0, 1);
        while (number.Length > 0) {
            int value = Convert.ToInt32(number.Substring(0, 3));
            string bits = Convert.ToString(value, 2);
            number = number.Remove(0, 3);
            result += bits.PadLeft(10, '0');
        }
        number = list[1].Value;
        string identifier = list[1].Identifier;
        int weight;
        if (identifier == BarCodeHtmlHelper.DecodeString("", key)) {
            weight = Convert.ToInt32(number);
        } else {
            // For example "003000" with any other identifier becomes 3000 + 10000 = 13000.
            weight = Convert.ToInt32(number) + 10000;
        }
        result += Convert.ToString(weight, 2).PadLeft(15, '0');
        return result;
    }

    /// <summary>
    /// Writes the primary number's four 10-bit groups. Then come 2 bits taken from the last
    /// identifier digit (0 to 3, checked in ParseElements) and the second value in general-purpose
    /// encoding, which also sets flags for PadBits.
    /// </summary>
    private static string EncodePrice(ElementList list) {
        string result = "";
        string number = list[0].Value;
        if (number.Length == 14) {
            number = number.Remove(13, 1);
        }
        number = number.Remove(0, 1);
        while (number.Length > 0) {
            int value = Convert.ToInt32(number.Substring(0, 3));
            string bits = Convert.ToString(value, 2);
            number = number.Remove(0, 3);
            result += bits.PadLeft(10, '0');
        }
        string identifier = list[1].Identifier;
        // For an identifier ending in '3' this gives 3, written as 11.
        int decimals = identifier[3] - 48;
        result += Convert.ToString(decimals, 2).PadLeft(2, '0');
        number = list[1].Value;
        result += EncodeGeneralPurpose(number);
        return result;
    }

    /// <summary>
    /// Like EncodePrice, but the first three characters of the second value are written as a 10-bit
    /// number before the rest goes through general-purpose encoding.
    /// </summary>
    private static string EncodePriceWithCurrency(ElementList list) {
        string result = "";
        string number = list[0].Value;
        if (number.Length == 14) {
            number = number.Remove(13, 1);
        }
        number = number.Remove(0, 1);
        while (number.Length > 0) {
            int value = Convert.ToInt32(number.Substring(0, 3));
            string bits = Convert.ToString(value, 2);
            number = number.Remove(0, 3);
            result += bits.PadLeft(10, '0');
        }
        string identifier = list[1].Identifier;
        int decimals = identifier[3] - 48;
        result += Convert.ToString(decimals, 2).PadLeft(2, '0');
        number = list[1].Value;
        // For "978123" the first three characters give 978 in 10 bits, and "123" goes to
        // EncodeGeneralPurpose. An empty value returns after the 2 decimal bits. A non-numeric
        // prefix makes Convert.ToInt32 throw.
        int currencyLength = number.Length > 3 ? 3 : number.Length;
        if (number.Length == 0) {
            return result;
        }
        int currency = Convert.ToInt32(number.Substring(0, currencyLength));
        string currencyBits = Convert.ToString(currency, 2);
        number = number.Remove(0, currencyLength);
        result += currencyBits.PadLeft(10, '0');
        result += EncodeGeneralPurpose(number);
        return result;
    }

    /// <summary>
    /// Writes the primary number's four 10-bit groups. Then comes a 20-bit number built from the
    /// second element, then a 16-bit date from the third element unless the date number equals
    /// 38400.
    /// </summary>
    private static string EncodeWeightAndDate(ElementList list, string method) {
        string result = "";
        string number = list[0].Value;
        if (number.Length == 14) {
            number = number.Remove(13, 1);
        }
        number = number.Remove(0, 1);
        while (number.Length > 0) {
            int value = Convert.ToInt32(number.Substring(0, 3));
            string bits = Convert.ToString(value, 2);
            number = number.Remove(0, 3);
            result += bits.PadLeft(10, '0');
        }
        string identifier = list[1].Identifier;
        number = list[1].Value;
        // The last identifier character replaces the first character of the value, and the result
        // is padded to 6 characters. For example, an identifier ending in '3' with value "001250"
        // gives "301250", which is 301250 in 20 bits.
        string weightText = string.Concat(identifier[identifier.Length - 1], number.Substring(1, number.Length - 1)).PadLeft(6, '0');
        int weight = Convert.ToInt32(weightText);
        result += Convert.ToString(weight, 2).PadLeft(20, '0');
        number = list[2].Value;
        // The date is yy * 384 + (mm - 1) * 32 + dd. For example "240315" gives 9216 + 64 + 15 =
        // 9295.
        int date = Convert.ToInt32(number.Substring(0, 2)) * 384 + (Convert.ToInt32(number.Substring(2, 2)) - 1) * 32 + Convert.ToInt32(number.Substring(4, 2));
        if (date == 38400) {
            return result;
        }
        result += Convert.ToString(date, 2).PadLeft(16, '0');
        return result;
    }

    /// <summary>
    /// Accepts digits, lowercase letters, the ISO symbols of IsIsoLowerOrSymbol, characters
    /// accepted by IsAsciiLetterOrFlag(ch, true) and the five marks * , - . /. ParseElements uses
    /// it to check free-form values.
    /// </summary>
    private static bool IsIso646Char(char ch) {
        return char.IsDigit(ch) || IsIsoLowerOrSymbol(ch) || CharValidator.IsAsciiLetterOrFlag(ch, true)
            || ch == '*' || ch == ',' || ch == '-' || ch == '.' || ch == '/';
    }

    /// <summary>
    /// Lowercase a-z, space and the listed punctuation. Any of these in the ISO look-ahead window
    /// keeps EncodeGeneralPurpose in ISO mode.
    /// </summary>
    private static bool IsIsoLowerOrSymbol(char ch) {
        return ch >= 'a' && ch <= 'z' || ch == '!' || ch == '"' || ch == '%' || ch == '&' || ch == '\''
            || ch == '(' || ch == ')' || ch == '+' || ch == ':' || ch == ';' || ch == '<' || ch == '='
            || ch == '>' || ch == '?' || ch == '_' || ch == ' ';
    }

    /// <summary>
    /// Runs only when general-purpose encoding has set flags.IsActive. It fills the string to 36
    /// bits if shorter, or else up to the next multiple of 12, then clears IsActive.
    /// </summary>
    private string PadBits(string bits) {
        int key = 10;
        if (!flags.IsActive) {
            return bits;
        }
        int length = bits.Length;
        string result = bits;
        // For example 30 bits need 6 more. For 50 bits, 50 % 12 = 2, so 10 more are needed.
        int padding = length < 36 ? 36 - length : 12 - length % 12;
        if (padding == 0) {
            return result;
        }
        // Ending in numeric mode first adds up to 4 zero bits. With 10 bits of padding that leaves
        // 6.
        if (!flags.IsFirstPending && !flags.IsSecondPending) {
            int zeros = padding > 4 ? 4 : padding;
            padding -= zeros;
            result += "".PadLeft(zeros, '0');
        }
        // The rest is filled with a repeated 5-bit decoded pattern, and the last copy is cut
        // short. With 6 bits left this adds one full copy and then its first bit.
        while (padding > 0) {
            string pad = padding >= 5 ? BarCodeHtmlHelper.DecodeString("", key) : BarCodeHtmlHelper.DecodeString("", key).Substring(0, padding);
            padding -= 5;
            result += pad;
        }
        flags.IsActive = false;
        return result;
    }

    /// <summary>
    /// Parses the text, encodes the elements into one bit string, pads it and splits it into 12-bit
    /// values. Each value becomes a symbol character. The check character, finder patterns and data
    /// characters are then interleaved into rows and turned into the bar pattern.
    /// </summary>
    internal override string Decode(string text) {
        int key = 14;
        // ParseElements appends to the shared static list, so this call expects the list to be
        // empty, as a newly built encoder leaves it.
        ParseElements(text);
        // The bit string starts with a fixed decoded prefix. Each element's method tag, length
        // bits and encoded bits are added after it.
        string bits = BarCodeHtmlHelper.DecodeString("", key);
        string encoded = "";
        StringList parts = new StringList();
        // Only one method tag lets the loop go on to the next element. Every other tag encodes the
        // whole element list at once, and the loop breaks after it.
        for (int index = 0; index < elements.Count; index++) {
            string method = SelectMethod(index);
            DataElement element = elements[index];
            if (method == BarCodeHtmlHelper.DecodeString("", key)) {
                encoded = EncodePrimaryNumber(element.Value);
            }
            if (method == BarCodeHtmlHelper.DecodeString("", key)) {
                encoded = EncodeGeneralPurpose(element.Identifier + element.Value);
            }
            if (method == BarCodeHtmlHelper.DecodeString("", key)) {
                encoded = EncodeWeight(elements);
            }
            if (method == BarCodeHtmlHelper.DecodeString("", key)) {
                encoded = EncodeWeightWithOffset(elements);
            }
            if (method == BarCodeHtmlHelper.DecodeString("", key)) {
                encoded = EncodePrice(elements);
            }
            if (method == BarCodeHtmlHelper.DecodeString("", key)) {
                encoded = EncodePriceWithCurrency(elements);
            }
            // These eight tags are the three-element cases from SelectMethod. All of them are
            // encoded by EncodeWeightAndDate.
            bool withDate = method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key)
                || method == BarCodeHtmlHelper.DecodeString("", key);
            if (withDate) {
                encoded = EncodeWeightAndDate(elements, method);
            }
            // A tag that none of the branches above handled ends the call with an exception.
            if (!withDate
                    && method != BarCodeHtmlHelper.DecodeString("", key)
                    && method != BarCodeHtmlHelper.DecodeString("", key)
                    && method != BarCodeHtmlHelper.DecodeString("", key)
                    && method != BarCodeHtmlHelper.DecodeString("", key)
                    && method != BarCodeHtmlHelper.DecodeString("", key)
                    && method != BarCodeHtmlHelper.DecodeString("", key)) {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
            }
            string lengthBits = "";
            // For these four tags two length bits are added, one for whether the number of symbol
            // characters is even and one for whether it is at most 14. For example 60 bits give 60
            // / 12 + 1 = 6, which is even and at most 14.
            if (method == BarCodeHtmlHelper.DecodeString("", key)
                    || method == BarCodeHtmlHelper.DecodeString("", key)
                    || method == BarCodeHtmlHelper.DecodeString("", key)
                    || method == BarCodeHtmlHelper.DecodeString("", key)) {
                int bitCount = bits.Length + encoded.Length + 2;
                int symbolCount = bitCount / 12 + 1;
                lengthBits += symbolCount % 2 == 0 ? BarCodeHtmlHelper.DecodeString("", key) : BarCodeHtmlHelper.DecodeString("", key);
                lengthBits += symbolCount <= 14 ? BarCodeHtmlHelper.DecodeString("", key) : BarCodeHtmlHelper.DecodeString("", key);
            }
            parts.Add(method + lengthBits + encoded);
            // Any tag other than the one per-element tag has already encoded every element, so the
            // loop stops.
            if (method != BarCodeHtmlHelper.DecodeString("", key)) {
                break;
            }
        }
        encoded = "";
        foreach (string part in parts) {
            encoded += part;
        }
        bits += encoded;
        // PadBits must follow every EncodeGeneralPurpose call, because it reads the flags that
        // those calls leave.
        bits = this.PadBits(bits);
        // After padding, the string has to split evenly into 12-bit groups, or encoding fails.
        if (bits.Length % 12 != 0) {
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
        StringList groups = new StringList();
        while (bits.Length > 0) {
            groups.Add(bits.Substring(0, 12));
            bits = bits.Remove(0, 12);
        }
        IntList4 values = new IntList4();
        // Each 12-bit group is read as a number from 0 to 4095, which falls inside the RowTable
        // ranges, so BuildCharacter finds a row.
        foreach (string group in groups) {
            values.Add(Convert.ToInt32(group, 2));
        }
        RowCollection characters = new RowCollection();
        foreach (int value in values) {
            characters.Add(BuildCharacter(value));
        }
        // The check character is built before the even-index characters are reversed below, so its
        // weighted sums see the widths in their original order.
        IntList4 check = BuildCheckCharacter(characters);
        RowCollection finders = new RowCollection();
        // The count includes the check character. For example 5 data characters give 6, which
        // selects the finder sequence {1, 4, 3}. Totals outside 4 to 22 throw in FindRange.
        CodewordTables.RangeEntry range = CodewordTables.Instance.FindRange(characters.Count + 1);
        int[] sequence = range.Values;
        for (int i = 0; i < sequence.Length; i++) {
            int patternIndex = sequence[i];
            finders.Add(CodewordTables.Instance.GetPatternEntry(patternIndex).ToBits());
        }
        // Characters at indices 0, 2, 4 and so on are mirrored so that they read in the right
        // direction next to their finder.
        for (int i = 0; i < characters.Count; i += 2) {
            characters[i].Reverse();
        }
        // The layout is the check character, then each finder followed by up to two data
        // characters. With finders {1, 4, 3} and 5 characters this gives check, F1, c0, c1, F4,
        // c2, c3, F3, c4.
        RowCollection rows = new RowCollection();
        rows.Add(check);
        int characterIndex = 0;
        for (int finder = 0; finder < finders.Count; finder++) {
            rows.Add(finders[finder]);
            if (characterIndex < characters.Count) {
                rows.Add(characters[characterIndex]);
                characterIndex++;
            }
            if (characterIndex < characters.Count) {
                rows.Add(characters[characterIndex]);
                characterIndex++;
            }
        }
        return BuildBarPattern(rows);
    }

    /// <summary>
    /// Flattens all row widths into one list and writes each width as a run of the same character,
    /// starting with '0' and alternating. The fixed prefix and suffix come from decoded strings.
    /// </summary>
    private static string BuildBarPattern(RowCollection rows) {
        int key = 17;
        IntList4 widths = rows.Flatten();
        string pattern = BarCodeHtmlHelper.DecodeString("", key);
        char color = '0';
        foreach (int width in widths) {
            pattern = pattern.PadRight(pattern.Length + width, color);
            if (color == '0') {
                color = '1';
            } else {
                color = '0';
            }
        }
        // An odd number of widths leaves color at '1', which means the last run written was '0'.
        // One module of that run is removed. For widths 1, 2, 1 the pattern "0110" becomes "011".
        if (color == '1') {
            pattern = pattern.Remove(pattern.Length - 1, 1);
        }
        return pattern + BarCodeHtmlHelper.DecodeString("", key);
    }

    /// <summary>
    /// Finds the row whose range holds the value and splits value - offset into an odd part and an
    /// even part. Each part becomes four widths with EncodeCombination, and the two sets are
    /// interleaved. Returns null if no row holds the value.
    /// </summary>
    private static IntList4 BuildCharacter(int value) {
        RowTable table = RowTable.Instance;
        RowTable.TableRow row = table.FindRow(value);
        if (row == null) {
            return null;
        }
        // For example, value 500 falls in row 2 (348 to 1387, offset 348, evenTotal 20). Then 152
        // gives an odd part of 7 and an even part of 12. These are encoded over 10 modules (widest
        // 5) and 7 modules (widest 4), 17 modules in all.
        int oddValue = row.Divide(value);
        int evenValue = row.Remainder(value);
        IntList4 odd = EncodeCombination(oddValue, row.DataColumns, 4, row.ParityWords, 0);
        IntList4 even = EncodeCombination(evenValue, row.DataRows, 4, row.ParityStep, 1);
        IntList4 result = new IntList4();
        // Odd widths take the even positions and even widths the odd positions, giving eight
        // alternating widths.
        for (int i = 0; i < odd.Count; i++) {
            result.Add(odd[i]);
            result.Add(even[i]);
        }
        return result;
    }

    /// <summary>
    /// Adds the weighted sums of all data characters, reduces the total modulo 211 and offsets it
    /// by the number of symbol characters. The result is encoded as an ordinary character.
    /// </summary>
    private static IntList4 BuildCheckCharacter(RowCollection characters) {
        IntList4 sums = new IntList4();
        foreach (IntList4 character in characters) {
            sums.Add(CodewordTables.ComputeWeightedSum(character, characters));
        }
        int value = sums.Sum() % 211;
        // With 5 data characters the offset is 211 * (5 + 1 - 4) = 422, so a remainder of 17 gives
        // 439. That value falls in row 2.
        value = 211 * (characters.Count + 1 - 4) + value;
        return BuildCharacter(value);
    }

    /// <summary>
    /// Turns a combination number into elementCount widths that add up to modules, with no width
    /// above maxWidth. For each element but the last, it tries widths from 1 upward and subtracts
    /// the number of combinations that begin with each smaller width. It stops when value would go
    /// negative. With noNarrow set to 0, only combinations that have at least one width of 1 are
    /// counted.
    /// </summary>
    internal static IntList4 EncodeCombination(int value, int modules, int elementCount, int maxWidth, int noNarrow) {
        int[] widths = new int[100];
        int narrowMask = 0;
        int bar = 0;
        while (bar < elementCount - 1) {
            int elementWidth = 1;
            int subValue;
            // narrowMask is nonzero only while the current element is still 1 wide. It is cleared
            // when that element grows. It stays zero at the check if no earlier element was 1
            // wide.
            narrowMask |= 1 << bar;
            while (true) {
                // This counts the ways the remaining elements can share the modules left over once
                // this element takes elementWidth.
                subValue = Combinations(modules - elementWidth - 1, elementCount - bar - 2);
                // When no earlier element was narrow and narrow widths are required, the counts
                // whose remaining elements are all wider than 1 are removed.
                if (noNarrow == 0 && narrowMask == 0 && modules - elementWidth - (elementCount - bar - 1) >= elementCount - bar - 1) {
                    subValue -= Combinations(modules - elementWidth - (elementCount - bar), elementCount - bar - 2);
                }
                // With more than one element still to place, each arrangement whose widest element
                // exceeds maxWidth is subtracted. The count is multiplied by the number of
                // positions that element could take. With exactly one left, the single case where
                // it would be too wide is removed.
                if (elementCount - bar - 1 > 1) {
                    int lessValue = 0;
                    for (int widest = modules - elementWidth - (elementCount - bar - 2); widest > maxWidth; widest--) {
                        lessValue += Combinations(modules - elementWidth - widest - 1, elementCount - bar - 3);
                    }
                    subValue -= lessValue * (elementCount - 1 - bar);
                } else if (modules - elementWidth > maxWidth) {
                    subValue--;
                }
                value -= subValue;
                if (value < 0) {
                    break;
                }
                elementWidth++;
                narrowMask &= ~(1 << bar);
            }
            // The last subtraction overshot, so it is added back, and this element keeps the width
            // at which value went negative.
            value += subValue;
            modules -= elementWidth;
            widths[bar] = elementWidth;
            bar++;
        }
        // The last element takes all remaining modules.
        widths[bar] = modules;
        IntList4 result = new IntList4();
        // Starting from the end of the 100-slot array skips the unused zero tail. Reversing then
        // puts the widths back in element order.
        for (int i = widths.Length - 1; i >= 0; i--) {
            if (widths[i] != 0 || result.Count != 0) {
                result.Add(widths[i]);
            }
        }
        result.Reverse();
        return result;
    }

    /// <summary>
    /// Computes n choose r by multiplying n down to max(r, n - r) + 1 and dividing by 1, 2, 3 along
    /// the way, which keeps each step an exact integer. For C(5, 2): 5 / 1 = 5, then 20 / 2 = 10.
    /// Any divisors not yet used are applied after the loop.
    /// </summary>
    private static int Combinations(int n, int r) {
        int maxDenominator;
        int minDenominator;
        if (n - r > r) {
            minDenominator = r;
            maxDenominator = n - r;
        } else {
            minDenominator = n - r;
            maxDenominator = r;
        }
        int result = 1;
        int divisor = 1;
        for (int i = n; i > maxDenominator; i--) {
            result *= i;
            if (divisor <= minDenominator) {
                result /= divisor;
                divisor++;
            }
        }
        while (divisor <= minDenominator) {
            result /= divisor;
            divisor++;
        }
        return result;
    }

    /// <summary>
    /// Returns the first element in the shared element list whose identifier matches exactly, or
    /// null if there is none.
    /// </summary>
    private static DataElement FindElement(ElementList list, string identifier) {
        foreach (DataElement element in elements) {
            if (element.Identifier == identifier) {
                return element;
            }
        }
        return null;
    }

    /// <summary>
    /// Flag set passed from EncodeGeneralPurpose to PadBits. IsActive asks for padding, and the two
    /// pending flags record which mode encoding ended in.
    /// </summary>
    internal struct EncodingFlags {
        internal bool IsActive;
        internal bool IsFirstPending;
        internal bool IsSecondPending;

        internal EncodingFlags(bool isFirstPending, bool isSecondPending) {
            IsFirstPending = isFirstPending;
            IsSecondPending = isSecondPending;
            IsActive = false;
        }
    }

    /// <summary>
    /// List of table rows with an indexer that hides the base one. Its setter casts the value back
    /// to TableRow.
    /// </summary>
    private class RowList : List<RowTable.TableRow> {
        internal RowList() {
        }

        internal RowList(int capacity) : base(capacity) {
        }

        internal new RowTable.TableRow this[int index] {
            get { return base[index]; }
            set { base[index] = Cast(value); }
        }

        private RowTable.TableRow Cast(object value) {
            return (RowTable.TableRow)value;
        }
    }

    /// <summary>
    /// Lazily created single table that maps a character value to its group row and the split used
    /// by BuildCharacter.
    /// </summary>
    internal class RowTable {
        private readonly RowList rows;
        private static RowTable instance;

        /// <summary>
        ///  构造函数
        /// </summary>
        private RowTable() {
            rows = new RowList();
            // The five ranges join end to end and cover 0 to 4191. Each offset equals the range's
            // minimum, and each range holds oddTotal * evenTotal values, for example 87 * 4 = 348
            // for 0 to 347. The fifth and sixth numbers add up to 17 modules in every row.
            rows.Add(new TableRow(1, 0, 347, 0, 12, 5, 7, 2, 87, 4));
            rows.Add(new TableRow(2, 348, 1387, 348, 10, 7, 5, 4, 52, 20));
            rows.Add(new TableRow(3, 1388, 2947, 1388, 8, 9, 4, 5, 30, 52));
            rows.Add(new TableRow(4, 2948, 3987, 2948, 6, 11, 3, 6, 10, 104));
            rows.Add(new TableRow(5, 3988, 4191, 3988, 4, 13, 1, 8, 1, 204));
        }

        /// <summary>
        ///  属性
        /// </summary>
        internal static RowTable Instance {
            get {
                if (instance == null) {
                    instance = new RowTable();
                }
                return instance;
            }
        }

        /// <param name="value">需要查找的vlaue值</param>
        /// <returns>返回vlaue值符合那一行的规则定义</returns>
        internal TableRow FindRow(int value) {
            foreach (TableRow row in rows) {
                if (row.MinValue <= value && row.MaxValue >= value) {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// One group row: its value range, offset, and the module counts, widest widths and totals
        /// used to split and encode a value.
        /// </summary>
        internal class TableRow {
            /// <summary>
            ///  表格中的行
            /// </summary>
            private int group;

            /// <summary>
            ///  vlaue范围的最小值
            /// </summary>
            internal int MinValue;

            /// <summary>
            ///  vlaue范围的最大值
            /// </summary>
            internal int MaxValue;
            /// <summary>
            /// Subtracted from a value before it is split, and equal to MinValue in every row built
            /// here.
            /// </summary>
            private int offset;
            /// <summary>
            /// DataColumns and DataRows are the module totals for the odd and even widths.
            /// ParityWords and ParityStep are their widest allowed widths, as BuildCharacter passes
            /// them.
            /// </summary>
            internal int DataColumns;
            internal int DataRows;
            internal int ParityWords;
            internal int ParityStep;
            private int oddTotal;
            private int evenTotal;

            public TableRow(int group, int minValue, int maxValue, int offset, int dataColumns, int dataRows, int parityWords, int parityStep, int oddTotal, int evenTotal) {
                this.group = group;
                this.MinValue = minValue;
                MaxValue = maxValue;
                this.offset = offset;
                DataColumns = dataColumns;
                DataRows = dataRows;
                ParityWords = parityWords;
                ParityStep = parityStep;
                this.oddTotal = oddTotal;
                this.evenTotal = evenTotal;
            }

            /// <summary>
            /// Gives the odd part of a value. For 500 in row 2 this is (500 - 348) / 20 = 7.
            /// </summary>
            public int Divide(int value) {
                int result = value - offset;
                result = result / evenTotal;
                return result;
            }

            /// <summary>
            /// Gives the even part of a value. For 500 in row 2 this is (500 - 348) % 20 = 12.
            /// </summary>
            public int Remainder(int value) {
                int result = value - offset;
                result = result % evenTotal;
                return result;
            }
        }
    }

    /// <summary>
    /// Typed list of codeword rows. Its hiding indexer casts on set.
    /// </summary>
    private class CodewordRowList : List<CodewordTables.CodewordRow> {
        internal CodewordRowList() {
        }

        internal CodewordRowList(int capacity) : base(capacity) {
        }

        internal new CodewordTables.CodewordRow this[int index] {
            get { return base[index]; }
            set { base[index] = Cast(value); }
        }

        private CodewordTables.CodewordRow Cast(object value) {
            return (CodewordTables.CodewordRow)value;
        }
    }

    /// <summary>
    /// Lazily created lookup tables: per-element weights for the check sum, finder sequences chosen
    /// by character count, and the twelve finder width patterns.
    /// </summary>
    internal class CodewordTables {
        private readonly CodewordRowList rows;

        /// <summary>
        ///  值的范围及个数的相关资源
        /// </summary>
        private readonly RangeList ranges;
        private readonly PatternList patterns;
        private static CodewordTables instance;

        /// <summary>
        ///  构造函数
        /// </summary>
        private CodewordTables() {
            rows = new CodewordRowList();
            // Each row holds eight weights, one per element of a character, keyed by finder value
            // and by whether the character position is even.
            rows.Add(new CodewordRow(1, true, new int[8]));
            rows.Add(new CodewordRow(1, false, new int[]{1, 3, 9, 27, 81, 32, 96, 77}));
            rows.Add(new CodewordRow(2, true, new int[]{20, 60, 180, 118, 143, 7, 21, 63}));
            rows.Add(new CodewordRow(2, false, new int[]{189, 145, 13, 39, 117, 140, 209, 205}));
            rows.Add(new CodewordRow(3, true, new int[]{193, 157, 49, 147, 19, 57, 171, 91}));
            rows.Add(new CodewordRow(3, false, new int[]{62, 186, 136, 197, 169, 85, 44, 132}));
            rows.Add(new CodewordRow(4, true, new int[]{185, 133, 188, 142, 4, 12, 36, 108}));
            rows.Add(new CodewordRow(4, false, new int[]{113, 128, 173, 97, 80, 29, 87, 50}));
            rows.Add(new CodewordRow(5, true, new int[]{150, 28, 84, 41, 123, 158, 52, 156}));
            rows.Add(new CodewordRow(5, false, new int[]{46, 138, 203, 187, 139, 206, 196, 166}));
            rows.Add(new CodewordRow(6, true, new int[]{76, 17, 51, 153, 37, 111, 122, 155}));
            rows.Add(new CodewordRow(6, false, new int[]{43, 129, 176, 106, 107, 110, 119, 146}));
            rows.Add(new CodewordRow(7, true, new int[]{16, 48, 144, 10, 30, 90, 59, 177}));
            rows.Add(new CodewordRow(7, false, new int[]{109, 116, 137, 200, 178, 112, 125, 164}));
            rows.Add(new CodewordRow(8, true, new int[]{70, 210, 208, 202, 184, 130, 179, 115}));
            rows.Add(new CodewordRow(8, false, new int[]{134, 191, 151, 31, 93, 68, 204, 190}));
            rows.Add(new CodewordRow(9, true, new int[]{148, 22, 66, 198, 172, 94, 71, 2}));
            rows.Add(new CodewordRow(9, false, new int[]{6, 18, 54, 162, 64, 192, 154, 40}));
            rows.Add(new CodewordRow(10, true, new int[]{120, 149, 25, 75, 14, 42, 126, 167}));
            rows.Add(new CodewordRow(10, false, new int[]{79, 26, 78, 23, 69, 207, 199, 175}));
            rows.Add(new CodewordRow(11, true, new int[]{103, 98, 83, 38, 114, 131, 182, 124}));
            rows.Add(new CodewordRow(11, false, new int[]{161, 61, 183, 127, 170, 88, 53, 159}));
            rows.Add(new CodewordRow(12, true, new int[]{55, 165, 73, 8, 24, 72, 5, 15}));
            rows.Add(new CodewordRow(12, false, new int[]{45, 135, 194, 160, 58, 174, 100, 89}));
            // Each entry maps a range of symbol character counts (data plus check) to its finder
            // sequence. A sequence has one finder per two characters, rounded up: 4 gives 2
            // finders and 21 to 22 give 11.
            ranges = new RangeList();
            ranges.Add(new RangeEntry(4, 4, new int[]{1, 2}));
            ranges.Add(new RangeEntry(5, 6, new int[]{1, 4, 3}));
            ranges.Add(new RangeEntry(7, 8, new int[]{1, 6, 3, 8}));
            ranges.Add(new RangeEntry(9, 10, new int[]{1, 10, 3, 8, 5}));
            ranges.Add(new RangeEntry(11, 12, new int[]{1, 10, 3, 8, 7, 12}));
            ranges.Add(new RangeEntry(13, 14, new int[]{1, 10, 3, 8, 9, 12, 11}));
            ranges.Add(new RangeEntry(15, 16, new int[]{1, 2, 3, 4, 5, 6, 7, 8}));
            ranges.Add(new RangeEntry(17, 18, new int[]{1, 2, 3, 4, 5, 6, 7, 10, 9}));
            ranges.Add(new RangeEntry(19, 20, new int[]{1, 2, 3, 4, 5, 6, 7, 10, 11, 12}));
            ranges.Add(new RangeEntry(21, 22, new int[]{1, 2, 3, 4, 5, 6, 7, 10, 9, 12, 11}));
            // Twelve finder patterns of five widths, each adding up to 15 modules. Each
            // even-numbered entry is the mirror of the odd-numbered entry before it.
            patterns = new PatternList();
            patterns.Add(new PatternEntry(new int[]{1, 8, 4, 1, 1}));
            patterns.Add(new PatternEntry(new int[]{1, 1, 4, 8, 1}));
            patterns.Add(new PatternEntry(new int[]{3, 6, 4, 1, 1}));
            patterns.Add(new PatternEntry(new int[]{1, 1, 4, 6, 3}));
            patterns.Add(new PatternEntry(new int[]{3, 4, 6, 1, 1}));
            patterns.Add(new PatternEntry(new int[]{1, 1, 6, 4, 3}));
            patterns.Add(new PatternEntry(new int[]{3, 2, 8, 1, 1}));
            patterns.Add(new PatternEntry(new int[]{1, 1, 8, 2, 3}));
            patterns.Add(new PatternEntry(new int[]{2, 6, 5, 1, 1}));
            patterns.Add(new PatternEntry(new int[]{1, 1, 5, 6, 2}));
            patterns.Add(new PatternEntry(new int[]{2, 2, 9, 1, 1}));
            patterns.Add(new PatternEntry(new int[]{1, 1, 9, 2, 2}));
        }

        /// <summary>
        ///  属性
        /// </summary>
        internal static CodewordTables Instance {
            get {
                if (instance == null) {
                    instance = new CodewordTables();
                }
                return instance;
            }
        }

        /// <summary>
        /// The first data character is position 1. Odd positions use the plain row and even
        /// positions the inverted one. Position p uses finder index p / 2 + 1: position 1 uses
        /// Values[0], and positions 2 and 3 use Values[1]. Returns -1 if no row matches.
        /// </summary>
        internal int LookupCodeword(int position, int column, int characterCount) {
            bool inverted = position % 2 == 0;
            int finder = position / 2 + 1;
            RangeEntry range = FindRange(characterCount + 1);
            finder = range.Values[finder - 1];
            foreach (CodewordRow row in rows) {
                if (row.Value == finder && row.IsInverted == inverted) {
                    return row.Patterns[column];
                }
            }
            return -1;
        }

        /// <summary>
        /// Multiplies each width of a character by the weight for its position and column and adds
        /// them. The position comes from the character's index in the list plus one. A missing
        /// weight throws.
        /// </summary>
        internal static int ComputeWeightedSum(IntList4 character, RowCollection characters) {
            int key = 2;
            CodewordTables tables = Instance;
            int sum = 0;
            for (int i = 0; i < character.Size; i++) {
                int weight = tables.LookupCodeword(characters.IndexOf(character) + 1, i, characters.Count);
                if (weight == -1) {
                    throw new BarcodeEncodingException(string.Format(BarCodeHtmlHelper.DecodeString("", key), CodeValue.DataBarExpanded));
                }
                sum = sum + character[i] * weight;
            }
            return sum;
        }

        /// <summary>
        /// Returns the first range holding the count. Counts outside 4 to 22 throw.
        /// </summary>
        internal RangeEntry FindRange(int count) {
            foreach (RangeEntry range in ranges) {
                if (count >= range.Low && count <= range.High) {
                    return range;
                }
            }
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 16));
        }

        /// <summary>
        /// The index is 1-based. Only 1 to 12 are valid, and anything else throws.
        /// </summary>
        internal PatternEntry GetPatternEntry(int index) {
            if (index > 0 && index <= patterns.Count) {
                return patterns[index - 1];
            }
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 17));
        }

        /// <summary>
        /// A weight row: the finder value it belongs to, whether it serves even positions, and its
        /// eight weights.
        /// </summary>
        internal class CodewordRow {
            internal int Value;
            internal bool IsInverted;
            internal int[] Patterns;

            public CodewordRow(int value, bool isInverted, int[] patterns) {
                this.Value = value;
                IsInverted = isInverted;
                this.Patterns = patterns;
            }
        }

        /// <summary>
        /// A count range and the finder pattern numbers used in that range, in order.
        /// </summary>
        internal class RangeEntry {
            internal int Low;
            internal int High;
            internal int[] Values;

            public RangeEntry(int low, int high, int[] values) {
                this.Low = low;
                this.High = high;
                this.Values = values;
            }
        }

        /// <summary>
        /// One finder pattern held as its five module widths.
        /// </summary>
        internal class PatternEntry {
            internal int[] Widths;

            public PatternEntry(int[] widths) {
                this.Widths = widths;
            }

            /// <summary>
            /// Copies the widths into a fresh IntList4, so the rows built in Decode do not share
            /// this entry's array.
            /// </summary>
            public IntList4 ToBits() {
                IntList4 result = new IntList4();
                foreach (int width in Widths) {
                    result.Add(width);
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Typed list of range entries. Its hiding indexer casts on set.
    /// </summary>
    private class RangeList : List<CodewordTables.RangeEntry> {
        internal RangeList() {
        }

        internal RangeList(int capacity) : base(capacity) {
        }

        internal new CodewordTables.RangeEntry this[int index] {
            get { return base[index]; }
            set { base[index] = Cast(value); }
        }

        private CodewordTables.RangeEntry Cast(object value) {
            return (CodewordTables.RangeEntry)value;
        }
    }

    /// <summary>
    /// Typed list of finder patterns. Its hiding indexer casts on set.
    /// </summary>
    private class PatternList : List<CodewordTables.PatternEntry> {
        internal PatternList() {
        }

        internal PatternList(int capacity) : base(capacity) {
        }

        internal new CodewordTables.PatternEntry this[int index] {
            get { return base[index]; }
            set { base[index] = Cast(value); }
        }

        private CodewordTables.PatternEntry Cast(object value) {
            return (CodewordTables.PatternEntry)value;
        }
    }

    /// <summary>
    /// Typed list of parsed elements. Its hiding indexer casts on set.
    /// </summary>
    private class ElementList : List<DataElement> {
        internal ElementList() {
        }

        internal ElementList(int capacity) : base(capacity) {
        }

        internal new DataElement this[int index] {
            get { return base[index]; }
            set { base[index] = Cast(value); }
        }

        private DataElement Cast(object value) {
            return (DataElement)value;
        }
    }

    /// <summary>
    /// One parsed pair: the digits inside the parentheses and the value text that follows them.
    /// </summary>
    internal class DataElement {
        internal string Identifier;
        internal string Value;

        public DataElement(string identifier, string value) {
            this.Identifier = identifier;
            this.Value = value;
        }
    }
}
