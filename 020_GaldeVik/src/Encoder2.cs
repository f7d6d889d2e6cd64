/*
 * Produces a two-character check string for a text segment by mapping each character, or each
 * three-character token opened by '(', to a value from 0 to 46, reducing a weighted sum of those
 * values modulo 47 and turning the remainder back into a character. GetText calls
 * ComputeCheckCharacter twice: first with weights cycling up to 20, then over the content plus the
 * first result with weights cycling up to 15.
 */
using GaldeVik.WebUI;

internal class Encoder2 : EncodedSegment {
    private readonly string content;

    public Encoder2(string content) {
        this.content = content;
    }

    /// <summary>
    /// Null, empty or whitespace-only content returns null rather than check characters.
    /// </summary>
    internal override string GetText() {
        if (content == null) {
            return null;
        }
        if (content.Trim() == "") {
            return null;
        }
        string first = ComputeCheckCharacter(content, true);
        // The first check character is appended before the second pass, so it takes weight 1 and
        // every original symbol's weight moves up by one.
        string second = ComputeCheckCharacter(content + first, false);
        return first + second;
    }

    private string ComputeCheckCharacter(string data, bool firstCheck) {
        int key = 11;
        int maxWeight = firstCheck ? 20 : 15;
        IntList values = new IntList();
        string rest = data;
        while (rest.Length > 0) {
            char c = rest[0];
            if (BarCodeHtmlHelper.DecodeString("a\u0001-X\u001e(T\u0010 \u000f\r+Usm>> \u0006,w\u001cu", key).IndexOf(c.ToString()) > -1) {
                values.Add(BarCodeHtmlHelper.DecodeString("a\u0001-X\u001e(T\u0010 \u000f\r+Usm>> \u0006,w\u001cu", key).IndexOf(c));
                rest = rest.Remove(0, 1);
            }
            else if (BarCodeHtmlHelper.DecodeString("c\u0003+X\u001e%Z\u0012\u0013Wt( ?4\u0002w\u001dy \"&\u0003\u0007~\u0010\u0016yN^8H#2\u0006 ", key).IndexOf(c.ToString()) > -1) {
                // Characters from the second table are valued by their offset from 'A' (code 65)
                // plus the length of a decoded table.
                values.Add(c - 65 + BarCodeHtmlHelper.DecodeString("", key).Length);
                rest = rest.Remove(0, 1);
            }
            else if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(c.ToString()) > -1) {
                values.Add(BarCodeHtmlHelper.DecodeString("", key).IndexOf(c) + 36);
                rest = rest.Remove(0, 1);
            }
            else if (c == '(') {
                // A '(' starts a three-character token that must equal one of four decoded tokens,
                // valued 43 to 46; any other token throws BarcodeEncodingException.
                string text = rest.Substring(0, 3);
                int code;
                if (text == BarCodeHtmlHelper.DecodeString("9\u001f\u000fk7", key)) {
                    code = 43;
                }
                else if (text == BarCodeHtmlHelper.DecodeString("(\tu\u001d", key)) {
                    code = 44;
                }
                else if (text == BarCodeHtmlHelper.DecodeString("\t+\u000fk\u001aznc5#", key)) {
                    code = 45;
                }
                else if (text == BarCodeHtmlHelper.DecodeString("\u0004", key)) {
                    code = 46;
                }
                else {
                    throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
                }
                values.Add(code);
                rest = rest.Remove(0, 3);
            }
        }

        int[] weights = new int[values.Count];
        // Weights count from the right, wrapping to 1 after maxWeight: with 22 values and
        // maxWeight 20, position 21 gets 1, position 2 gets 20, position 1 gets 1 and position 0
        // gets 2.
        for (int position = weights.Length - 1; position >= 0; position--) {
            int weight = weights.Length - position;
            while (weight > maxWeight) {
                weight -= maxWeight;
            }
            weights[position] = weight;
        }

        int sum = 0;
        for (int i = 0; i < weights.Length; i++) {
            sum += values[i] * weights[i];
        }

        // Remainders below 10 become digits, 10 to 35 letters (10 gives 'A', 35 gives 'Z'), 36 to
        // 42 a decoded table character and 43 to 46 a decoded token.
        int checkValue = sum % 47;
        if (checkValue < 10) {
            char digit = (char)(48 + checkValue);
            return digit.ToString();
        }
        if (checkValue < 36) {
            char letter = (char)(65 + checkValue - 10);
            return letter.ToString();
        }
        if (checkValue < 43) {
            char symbol = BarCodeHtmlHelper.DecodeString("", key)[checkValue - 36];
            return symbol.ToString();
        }
        switch (checkValue) {
            case 43:
                return BarCodeHtmlHelper.DecodeString("", key);
            case 44:
                return BarCodeHtmlHelper.DecodeString("", key);
            case 45:
                return BarCodeHtmlHelper.DecodeString("", key);
            case 46:
                return BarCodeHtmlHelper.DecodeString("", key);
            default:
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", key));
        }
    }
}
