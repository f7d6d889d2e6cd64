/*
 * Turns a data string into one concatenated pattern string. The override at 31 forces the input to
 * exactly 24 characters, passes a string built from its last 16 characters to ᜇ, and calls Encode
 * with the mode from ng(). Encode builds a sequence of symbol characters: a leading 'i', digit
 * pairs packed into single symbols, single characters remapped by ᜁ, and marker characters inside
 * the run. It may append check symbols, always ends with 'j', and replaces each symbol with its
 * entry in the static patterns table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using sprtm.sprvm;
using GaldeVik.WebUI;
using GaldeVik;

internal class sprᤡ : sprᡄ {
    /// <summary>
    /// Indexed by symbol character code; the static constructor fills it before any member of the
    /// class runs.
    /// </summary>
    private static string[] patterns;

    internal sprᤡ(sprb settings) : base(settings) { }

    internal static int ᜁ(char value) {
        if (value <= 31)
            return value + 64;
        if (value < '`')
            return value - 32;
        return value;
    }

    /// <summary>
    /// Only characters 32–127 are shifted down by 32, so ' ' gives 0 and '~' (126) gives 94.
    /// </summary>
    internal static int ᜀ(char value) {
        if (value <= 31 || value >= 128)
            return value;
        return value - 32;
    }

    /// <summary>
    /// Short input is left-padded with '0' and long input keeps its first 24 characters; "12345"
    /// becomes nineteen zeros followed by "12345".
    /// </summary>
    internal override string ᜀ(string data) {
        if (data.Length < 24)
            data = data.PadLeft(24, '0');
        if (data.Length > 24)
            data = data.Remove(24, data.Length - 24);
        // Substring(8, 16) is everything after the first 8 characters of the normalised 24.
        ᜇ(BarCodeHtmlHelper.b("", 0) + data.Substring(8, 16));
        return this.Encode(data, (int)ng());
    }

    /// <summary>
    /// Modes 3 and 4 differ only in the marker added at index 8 ('e' or 'd'). With any other mode
    /// the symbol run is just 'i' before the check and 'j' steps.
    /// </summary>
    private string Encode(string data, int mode) {
        string codes = "";
        int index;
        int value;
        switch (mode) {
            case 3:
                codes += 'i';
                index = 0;
                // Below index 8, digit pairs are packed, so "12" becomes (char)12 and moves the
                // index by 2. A non-digit pair falls to the single-character branch and moves by
                // 1, which can shift the pairing; the marker is added only if the index lands
                // exactly on 8. From 11 on, pairs are packed without a digit test. With 24
                // characters they cover indexes 11–22, and the loop ends at 23.
                while (index < data.Length - 1) {
                    if (index < 8 && IsNumeric(data.Substring(index, 2))) {
                        value = 10 * (data[index] - 48) + data[index + 1] - 48;
                        codes += (char)value;
                        index += 2;
                    } else if (index < 11) {
                        if (index == 8)
                            codes += 'e';
                        value = ᜁ(data[index]);
                        codes += (char)value;
                        index++;
                    } else {
                        if (index == 11)
                            codes += 'c';
                        value = 10 * (data[index] - 48) + data[index + 1] - 48;
                        codes += (char)value;
                        index += 2;
                    }
                }
                break;
            case 4:
                codes += 'i';
                index = 0;
                while (index < data.Length - 1) {
                    if (index < 8 && IsNumeric(data.Substring(index, 2))) {
                        value = 10 * (data[index] - 48) + data[index + 1] - 48;
                        codes += (char)value;
                        index += 2;
                    } else if (index < 11) {
                        if (index == 8)
                            codes += 'd';
                        value = ᜁ(data[index]);
                        codes += (char)value;
                        index++;
                    } else {
                        if (index == 11)
                            codes += 'c';
                        value = 10 * (data[index] - 48) + data[index + 1] - 48;
                        codes += (char)value;
                        index += 2;
                    }
                }
                break;
        }

        // For that ᜪ() value, a true result from jr.ᜀ on nl().ᜱ() stops encoding with sprᠮ, whose
        // message includes that value.
        if (ᜪ() == sprᜮ.ᜂ && jr.ᜀ(nl().ᜱ()))
            throw new sprᠮ(string.Format(BarCodeHtmlHelper.b("", 19), nl().ᜱ()));

        // Check symbols are added only for these two ᜪ() values, and only when both the encoder
        // and its result are non-null. They go to ᜆ and are then appended after the data symbols.
        if (ᜪ() == sprᜮ.ᜀ || ᜪ() == sprᜮ.ᜁ) {
            f checkEncoder = new jr().ᜁ(nl().ᜱ(), codes);
            if (checkEncoder != null) {
                string checkCodes = checkEncoder.ᜀ();
                if (checkCodes != null) {
                    ᜆ(checkCodes);
                    codes += checkCodes;
                }
            }
        }

        // The closing 'j' comes after any check symbols.
        codes += 'j';
        StringBuilder builder = new StringBuilder();
        string symbols = codes;
        // Each symbol's numeric code is a direct index into patterns, so a code at or past the
        // table length throws IndexOutOfRangeException.
        for (int i = 0; i < symbols.Length; i++) {
            char symbol = symbols[i];
            builder.Append(patterns[(int)symbol]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// An empty string has no failing character and returns true.
    /// </summary>
    private static bool IsNumeric(string text) {
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            if (c < '0' || c > '9')
                return false;
        }
        return true;
    }

    static sprᤡ() {
        patterns = new string[] {
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1),
            BarCodeHtmlHelper.b("", 1), BarCodeHtmlHelper.b("", 1)
        };
    }
}
