/*
 * Converts measured bar widths into a string of '0' and '1' characters, and converts such strings
 * into text. FormatSamples cuts the widths into guard pairs, a check group and repeating runs of
 * one finder group and two data groups. It looks up each data group's value in CodeTable and
 * writes it in binary. IsValid then rebuilds a weighted checksum over the stored data groups with
 * Codebook and compares it with the check group's value, so it relies on the last FormatSamples
 * call. Canonicalize reads a method prefix and hands the remaining bits to decoders that append to
 * one shared result string passed by ref.
 */
using System;
using System.Collections.Generic;

class CodeEncoder : BarcodeEncoderBase
{
    /// <summary>
    /// Five-width groups, one taken before each pair of data groups. FormatSamples refills this
    /// list on every call and replaces each entry with its ComputeQuotients result.
    /// </summary>
    PathList finderGroups;

    /// <summary>
    /// Eight-width groups that IsValid reads. In each pair, the first group (even index) is
    /// reversed before conversion, so IsValid sees the stored groups after reversal and conversion.
    /// </summary>
    PathList dataGroups;

    /// <summary>
    /// The first two widths. Only the second entry is checked, against widths.ᜃ(), and a mismatch
    /// makes FormatSamples return null.
    /// </summary>
    sprᤸ leadingGuard;

    /// <summary>
    /// The eight widths at indexes 2 to 9. IsValid compares this group's character value with the
    /// recomputed checksum.
    /// </summary>
    sprᤸ checkGroup;

    /// <summary>
    /// The last two widths. Its first entry must also equal widths.ᜃ() or FormatSamples returns
    /// null.
    /// </summary>
    sprᤸ trailingGuard;

    private static CodeEncoder instance;

    /// <summary>
    /// Created on the first call and reused afterwards. The group fields that FormatSamples sets
    /// are therefore shared by every caller holding this instance, and each new call overwrites
    /// them.
    /// </summary>
    internal static CodeEncoder GetInstance()
    {
        if (instance == null)
        {
            instance = new CodeEncoder();
        }
        return instance;
    }

    /// <summary>
    /// The same mode is handed to EncoderFactory when the decoders below compute check digits.
    /// </summary>
    internal override EncodingMode GetRegion()
    {
        return EncodingMode.ᜬ;
    }

    internal override int Size()
    {
        return 23;
    }

    internal override int Offset()
    {
        return 6;
    }

    /// <summary>
    /// Expects a string of '0' and '1' characters. The first character is removed before decoding;
    /// an empty string throws IndexOutOfRangeException here, outside the try. Every later read goes
    /// through Convert.ToInt32 with base 2. Each loop pass reads a method, strips its bits and
    /// dispatches. Only the DecodeCompressedGtin branch loops again; every other decoder takes the
    /// rest of the string and ends the call. If there are too few bits for a method or its two
    /// extra bits, the text decoded so far is returned instead of failing.
    /// </summary>
    internal override string Canonicalize(string bits)
    {
        string result = "";
        char linkageFlag = bits[0];
        bits = bits.Remove(0, 1);
        while (bits.Length > 0)
        {
            if (bits.Length < 7)
            {
                return result;
            }
            // A seven-bit window is read first. The prefix tests below may replace it with a
            // shorter constant, and the first matching test wins, so the order of the tests
            // decides which method a shared prefix selects.
            string method = bits.Substring(0, 7);
            if (method.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)))
            {
                method = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            }
            else if (method.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)))
            {
                method = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            }
            else if (method.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)))
            {
                method = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            }
            else if (method.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)))
            {
                method = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            }
            else if (method.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)))
            {
                method = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            }
            else if (method.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)))
            {
                method = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            }

            // Every method in this set is handled by DecodeWeightWithDate, which chooses its own
            // identifiers from the method value.
            bool withDate = method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1);
            // A method that is neither in the date set nor among these values aborts the whole
            // call with sprᤩ, discarding any text already decoded.
            if (!withDate
                && method != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                && method != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                && method != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                && method != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                && method != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                && method != GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
            {
                throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1));
            }
            // Removes the method's own length rather than seven bits, so a shortened method leaves
            // the rest of its window to be read as data.
            bits = bits.Remove(0, method.Length);

            // These methods are followed by two further bits that are skipped without being read.
            // With fewer than two bits left, the call returns what it has so far.
            if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)
                || method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
            {
                if (bits.Length < 2)
                {
                    return result;
                }
                bits = bits.Remove(0, 2);
            }

            // Any exception from a decoder is replaced by a new sprᤩ, so callers see one exception
            // type and lose the inner message. This includes the decoders' own length errors and
            // FormatException or OverflowException from Convert.ToInt32.
            try
            {
                if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
                {
                    // This decoder consumes a fixed number of bits and returns the remainder. The
                    // loop then continues, so another method can follow in the same string.
                    bits = DecodeCompressedGtin(bits, ref result);
                    continue;
                }
                if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
                {
                    DecodeGeneralPurpose(bits, ref result);
                    return result;
                }
                if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
                {
                    DecodeWeightInKilograms(bits, ref result);
                    return result;
                }
                if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
                {
                    DecodeWeightInPounds(bits, ref result);
                    return result;
                }
                if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
                {
                    DecodeAmount(bits, ref result);
                    return result;
                }
                if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1))
                {
                    DecodeAmountWithCurrency(bits, ref result);
                    return result;
                }
                // A method that passed validation but matches no branch here restarts the loop on
                // the bits after it.
                if (!withDate)
                {
                    continue;
                }
                DecodeWeightWithDate(bits, ref result, method);
                return result;
            }
            catch
            {
                throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1));
            }
        }
        return result;
    }

    /// <summary>
    /// Needs 44 bits. The first four bits are a number from 0 to 15, written without padding as one
    /// or two digits. Four ten-bit numbers follow, each written with at least three digits:
    /// 0000101010 is 42 and becomes "042". A ten-bit value above 999 gives four digits, because
    /// PadLeft never truncates. Returns the unread bits so that Canonicalize can keep decoding.
    /// </summary>
    private static string DecodeCompressedGtin(string bits, ref string result)
    {
        if (bits.Length < 44)
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 10));
        }
        int value = Convert.ToInt32(bits.Substring(0, 4), 2);
        result = result + value.ToString();
        bits = bits.Remove(0, 4);
        for (int i = 0; i < 4; i++)
        {
            value = Convert.ToInt32(bits.Substring(0, 10), 2);
            bits = bits.Remove(0, 10);
            result = result + value.ToString().PadLeft(3, '0');
        }
        string checkDigit = "";
        // The check digit is computed over result as it stands, which is the whole accumulated
        // string because result is passed by ref. If the factory returns null or ᜀ() returns null,
        // nothing is appended and the digits end one character shorter.
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.ᜬ, result);
        if (calculator != null)
        {
            string digit = calculator.ᜀ();
            if (digit != null)
            {
                checkDigit = digit;
            }
        }
        result = result + checkDigit;
        // The constant goes in front of the whole result, after the check digit has been computed
        // without it.
        result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 10) + result;
        return bits;
    }

    /// <summary>
    /// Decodes the rest of the string with a three-state machine held in two flags. With both flags
    /// false it reads seven-bit digit pairs; alphanumeric reads five- and six-bit characters; iso
    /// hands control to DecodeIsoSegment. Latch patterns switch the state. Running out of bits or
    /// meeting an unknown six-bit value ends decoding without an error, keeping everything appended
    /// so far.
    /// </summary>
    private static void DecodeGeneralPurpose(string bits, ref string result)
    {
        bool alphanumeric = false;
        bool iso = false;
        while (bits.Length > 0)
        {
            if (!alphanumeric && !iso)
            {
                // The latch pattern is tested before the length check, so a remainder of four to
                // six bits can still switch to alphanumeric.
                if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
                {
                    bits = bits.Remove(0, 4);
                    alphanumeric = true;
                    continue;
                }
                if (bits.Length < 7)
                {
                    return;
                }
                // Each seven-bit value holds two digits as 8 + 11 × first + second. For example,
                // 48 gives (48 − 8) / 11 = 3 and 40 % 11 = 7, appending "37". A value of 118 gives
                // first 10 and second 0; since 10 is not a digit, only "0" is appended.
                int pair = Convert.ToInt32(bits.Substring(0, 7), 2);
                int first = (pair - 8) / 11;
                int second = (pair - 8) % 11;
                if (first >= 0 && first <= 9)
                {
                    result = result + first.ToString();
                }
                if (second >= 0 && second <= 9)
                {
                    result = result + second.ToString();
                }
                bits = bits.Remove(0, 7);
                continue;
            }

            if (alphanumeric && !iso)
            {
                // The three-bit and five-bit switch patterns are tested before any character rule,
                // so their bits are never read as a digit or letter.
                if (bits.Length < 3)
                {
                    return;
                }
                if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
                {
                    alphanumeric = false;
                    bits = bits.Remove(0, 3);
                    continue;
                }
                if (bits.Length < 5)
                {
                    return;
                }
                if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
                {
                    bits = bits.Remove(0, 5);
                    alphanumeric = false;
                    continue;
                }
                if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
                {
                    bits = bits.Remove(0, 5);
                    alphanumeric = false;
                    iso = true;
                    continue;
                }
                // Five-bit values 5 to 14 become '0' to '9' after adding 43. For example, 00101 is
                // 5, which gives 48, the code of '0'.
                int digit = Convert.ToInt32(bits.Substring(0, 5), 2) + 43;
                if (digit >= 48 && digit <= 57)
                {
                    result = result + (char)digit;
                    bits = bits.Remove(0, 5);
                    continue;
                }
                if (bits.Length < 6)
                {
                    return;
                }
                // Six-bit values 32 to 57 become 'A' to 'Z' after adding 33; 100000 is 32, which
                // gives 65, 'A'. Values 58 to 62 each append a fixed constant. Any other value
                // stops decoding with those six bits left unread.
                int raw = Convert.ToInt32(bits.Substring(0, 6), 2);
                int letter = raw + 33;
                if (letter >= 65 && letter <= 90)
                {
                    result = result + (char)letter;
                    bits = bits.Remove(0, 6);
                    continue;
                }
                switch (raw)
                {
                    case 58:
                        result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                        break;
                    case 59:
                        result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                        break;
                    case 60:
                        result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                        break;
                    case 61:
                        result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                        break;
                    case 62:
                        result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                        break;
                    default:
                        return;
                }
                bits = bits.Remove(0, 6);
                continue;
            }

            // DecodeIsoSegment returns the unread bits and names the next state through nextMode.
            // One value ends decoding, and the other two choose the numeric or alphanumeric state.
            // iso is cleared in every case, so a value matching none of them leaves alphanumeric
            // as it was, which is false on entry to iso.
            string next;
            bits = DecodeIsoSegment(bits, ref result, out next);
            if (next == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7))
            {
                return;
            }
            if (next == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7))
            {
                alphanumeric = false;
            }
            if (next == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7))
            {
                alphanumeric = true;
            }
            iso = false;
        }
    }

    /// <summary>
    /// Reads characters until a five-bit exit pattern sets nextMode and returns. It also stops when
    /// too few bits remain or a value fits no rule; then the unread bits are returned and nextMode
    /// keeps its starting value. A three-bit pattern is skipped, and decoding stays in this
    /// segment.
    /// </summary>
    private static string DecodeIsoSegment(string bits, ref string result, out string nextMode)
    {
        nextMode = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
        while (bits.Length > 0)
        {
            if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
            {
                bits = bits.Remove(0, 5);
                nextMode = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                return bits;
            }
            if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
            {
                bits = bits.Remove(0, 5);
                nextMode = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                return bits;
            }
            if (bits.Length < 3)
            {
                return bits;
            }
            if (bits.StartsWith(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7)))
            {
                bits = bits.Remove(0, 3);
                continue;
            }
            if (bits.Length < 5)
            {
                return bits;
            }
            // Digits follow the same five-bit rule as the alphanumeric state: values 5 to 14 map
            // to '0' to '9'.
            int digit = Convert.ToInt32(bits.Substring(0, 5), 2) + 43;
            if (digit >= 48 && digit <= 57)
            {
                result = result + (char)digit;
                bits = bits.Remove(0, 5);
                continue;
            }
            if (bits.Length < 7)
            {
                return bits;
            }
            // Seven-bit values 64 to 89 become 'A' to 'Z' by adding 1, and values 90 to 115 become
            // 'a' to 'z' by adding 7. For example, 1000000 is 64, giving 'A', and 1011010 is 90,
            // giving 97, 'a'.
            int raw = Convert.ToInt32(bits.Substring(0, 7), 2);
            int character = raw + 1;
            if (character >= 65 && character <= 90)
            {
                result = result + (char)character;
                bits = bits.Remove(0, 7);
                continue;
            }
            character = raw + 7;
            if (character >= 97 && character <= 122)
            {
                result = result + (char)character;
                bits = bits.Remove(0, 7);
                continue;
            }
            if (bits.Length < 8)
            {
                return bits;
            }
            // Each eight-bit value from 232 to 252, twenty-one in all, appends one fixed constant.
            // Any other value returns with those eight bits left unread.
            switch (Convert.ToInt32(bits.Substring(0, 8), 2))
            {
                case 232:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 233:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 234:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 235:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 236:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 237:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 238:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 239:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 240:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 241:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 242:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 243:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 244:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 245:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 246:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 247:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 248:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 249:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 250:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 251:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                case 252:
                    result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7);
                    break;
                default:
                    return bits;
            }
            bits = bits.Remove(0, 8);
        }
        return bits;
    }

    /// <summary>
    /// Needs 55 bits: four ten-bit numbers written with at least three digits each, then all
    /// remaining bits (at least fifteen) read as one number and written with at least six digits.
    /// More than 32 remaining bits make Convert.ToInt32 throw OverflowException, which Canonicalize
    /// turns into sprᤩ.
    /// </summary>
    private static void DecodeWeightInKilograms(string bits, ref string result)
    {
        if (bits.Length < 55)
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16));
        }
        int value;
        for (int i = 0; i < 4; i++)
        {
            value = Convert.ToInt32(bits.Substring(0, 10), 2);
            bits = bits.Remove(0, 10);
            result = result + value.ToString().PadLeft(3, '0');
        }
        string checkDigit = "";
        // Unlike DecodeCompressedGtin, the check digit here is computed over a constant prefix
        // followed by result, and the same prefix is then put in front of result.
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.ᜬ, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16) + result);
        if (calculator != null)
        {
            string digit = calculator.ᜀ();
            if (digit != null)
            {
                checkDigit = digit;
            }
        }
        result = result + checkDigit;
        result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16) + result;
        value = Convert.ToInt32(bits, 2);
        result = result + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16) + value.ToString().PadLeft(6, '0');
    }

    /// <summary>
    /// Same layout and length rule as DecodeWeightInKilograms. It differs in the constants used and
    /// in how the final number chooses its identifier.
    /// </summary>
    private static void DecodeWeightInPounds(string bits, ref string result)
    {
        if (bits.Length < 55)
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3));
        }
        int value;
        for (int i = 0; i < 4; i++)
        {
            value = Convert.ToInt32(bits.Substring(0, 10), 2);
            bits = bits.Remove(0, 10);
            result = result + value.ToString().PadLeft(3, '0');
        }
        string checkDigit = "";
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.ᜬ, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3) + result);
        if (calculator != null)
        {
            string digit = calculator.ᜀ();
            if (digit != null)
            {
                checkDigit = digit;
            }
        }
        result = result + checkDigit;
        result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3) + result;
        value = Convert.ToInt32(bits, 2);
        // Values above 10000 lose 10000 and use the first identifier; other values keep their
        // value and use the second. So 10250 becomes "000250" with the first identifier, while
        // exactly 10000 stays "010000" with the second.
        bool overTenThousand = value > 10000;
        string identifier;
        if (overTenThousand)
        {
            value -= 10000;
            identifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        }
        else
        {
            identifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 3);
        }
        result = result + identifier + value.ToString().PadLeft(6, '0');
    }

    /// <summary>
    /// Needs 42 bits: the same four ten-bit numbers and check digit, then a two-bit number from 0
    /// to 3 placed into a constant format string. All later bits are decoded by
    /// DecodeGeneralPurpose, which appends to the same result.
    /// </summary>
    private static void DecodeAmount(string bits, ref string result)
    {
        if (bits.Length < 42)
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7));
        }
        int value;
        for (int i = 0; i < 4; i++)
        {
            value = Convert.ToInt32(bits.Substring(0, 10), 2);
            bits = bits.Remove(0, 10);
            result = result + value.ToString().PadLeft(3, '0');
        }
        string checkDigit = "";
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.ᜬ, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7) + result);
        if (calculator != null)
        {
            string digit = calculator.ᜀ();
            if (digit != null)
            {
                checkDigit = digit;
            }
        }
        result = result + checkDigit;
        result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7) + result;
        value = Convert.ToInt32(bits.Substring(0, 2), 2);
        bits = bits.Remove(0, 2);
        result = result + string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7), value);
        DecodeGeneralPurpose(bits, ref result);
    }

    /// <summary>
    /// Needs 52 bits: the four ten-bit numbers and check digit, a two-bit number formatted as in
    /// DecodeAmount, and a ten-bit number written with at least three digits. DecodeGeneralPurpose
    /// then takes the rest.
    /// </summary>
    private static void DecodeAmountWithCurrency(string bits, ref string result)
    {
        if (bits.Length < 52)
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
        }
        int value;
        for (int i = 0; i < 4; i++)
        {
            value = Convert.ToInt32(bits.Substring(0, 10), 2);
            bits = bits.Remove(0, 10);
            result = result + value.ToString().PadLeft(3, '0');
        }
        string checkDigit = "";
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.ᜬ, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18) + result);
        if (calculator != null)
        {
            string digit = calculator.ᜀ();
            if (digit != null)
            {
                checkDigit = digit;
            }
        }
        result = result + checkDigit;
        result = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18) + result;
        value = Convert.ToInt32(bits.Substring(0, 2), 2);
        bits = bits.Remove(0, 2);
        result = result + string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18), value);
        value = Convert.ToInt32(bits.Substring(0, 10), 2);
        bits = bits.Remove(0, 10);
        result = result + value.ToString().PadLeft(3, '0');
        DecodeGeneralPurpose(bits, ref result);
    }

    /// <summary>
    /// Chooses a weight identifier and a date identifier from the method. It then reads 76 bits:
    /// four ten-bit numbers (40 bits), a 20-bit weight and a 16-bit date field; any bits beyond
    /// these are ignored. A method outside the handled values throws.
    /// </summary>
    private static void DecodeWeightWithDate(string bits, ref string result, string method)
    {
        string weightIdentifier = "";
        string dateIdentifier = "";
        if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else if (method == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5))
        {
            weightIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
            dateIdentifier = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5);
        }
        else
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5));
        }

        // The length check comes after the method check, so an unknown method is reported even
        // when the string is short.
        if (bits.Length < 76)
        {
            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5));
        }
        int value;
        for (int i = 0; i < 4; i++)
        {
            value = Convert.ToInt32(bits.Substring(0, 10), 2);
            bits = bits.Remove(0, 10);
            result = string.Concat(result, value.ToString().PadLeft(3, '0'));
        }
        string checkDigit = "";
        CheckDigitBase calculator = new EncoderFactory().CreateEncoder(EncodingMode.ᜬ, string.Concat(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5), result));
        if (calculator != null)
        {
            string digit = calculator.ᜀ();
            if (digit != null)
            {
                checkDigit = digit;
            }
        }
        result = string.Concat(result, checkDigit);
        result = string.Concat(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5), result);
        // The weight's first digit goes into the format string with the identifier, and the
        // remaining digits follow, padded to six. For example, 123456 gives '1' and then "023456".
        // The largest 20-bit value, 1048575, gives '1' and "048575".
        value = Convert.ToInt32(bits.Substring(0, 20), 2);
        bits = bits.Remove(0, 20);
        string weight = value.ToString().PadLeft(6, '0');
        result = string.Concat(result, string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5), weightIdentifier, weight[0]));
        result = string.Concat(result, weight.Substring(1, weight.Length - 1).PadLeft(6, '0'));
        value = Convert.ToInt32(bits.Substring(0, 16), 2);
        // A date field of exactly 38400 ends the call with no date appended.
        if (value == 38400)
        {
            return;
        }
        // The field is split as year × 384 + (month − 1) × 32 + day. For example, 9029 gives year
        // 23 with remainder 197, then month 197 / 32 + 1 = 7 and day 197 % 32 = 5, written as
        // "23", "07" and "05".
        int year = value / 384;
        int month = value % 384 / 32 + 1;
        int day = value % 32;
        result = string.Concat(result, string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 5),
            dateIdentifier,
            year.ToString().PadLeft(2, '0'),
            month.ToString().PadLeft(2, '0'),
            day.ToString().PadLeft(2, '0')));
    }

    /// <summary>
    /// Rebuilds every group field from widths and returns twelve or more binary digits per data
    /// group. It returns null when a guard check fails, when a data group has no CodeTable entry,
    /// or when the character lookup throws. The fields are assigned before the guard checks, so
    /// even a call that returns null replaces the groups that IsValid reads.
    /// </summary>
    internal override string FormatSamples(IntegerList widths)
    {
        leadingGuard = new sprᤸ();
        leadingGuard.Add(widths[0]);
        leadingGuard.Add(widths[1]);
        checkGroup = new sprᤸ();
        for (int i = 2; i < 10; i++)
        {
            checkGroup.Add(widths[i]);
        }

        dataGroups = new PathList();
        finderGroups = new PathList();
        bool expectFinder = true;
        int position = 10;
        // From index 10, the widths are read as a five-width finder group followed by two
        // eight-width data groups, repeating while position is below Count − 3. For example, with
        // 33 widths: 10 + 5 + 8 + 8 = 31, so one finder and two data groups are read, and the loop
        // stops before the trailing pair.
        while (position < widths.Count - 2 - 1)
        {
            if (expectFinder)
            {
                finderGroups.Add(widths.ᜁ(position, position + 5 - 1));
                position += 5;
                expectFinder = false;
            }
            else
            {
                dataGroups.Add(widths.ᜁ(position, position + 8 - 1));
                position += 8;
                // The finder flag is set again only after an even number of data groups, which
                // produces the finder, data, data rhythm.
                if (dataGroups.Count % 2 == 0)
                {
                    expectFinder = true;
                }
            }
        }

        trailingGuard = new sprᤸ();
        trailingGuard.Add(widths[widths.Count - 2]);
        trailingGuard.Add(widths[widths.Count - 1]);
        int guard = widths.ᜃ();
        if (leadingGuard[1] != guard)
        {
            return null;
        }
        if (trailingGuard[0] != guard)
        {
            return null;
        }

        // Only the first data group of each pair, at an even index, is reversed, and this happens
        // before the ComputeQuotients conversion.
        for (int i = 0; i < dataGroups.Count; i += 2)
        {
            dataGroups[i].Reverse();
        }
        checkGroup = this.ComputeQuotients(checkGroup);
        for (int i = 0; i < dataGroups.Count; i++)
        {
            dataGroups[i] = this.ComputeQuotients(dataGroups[i]);
        }
        for (int i = 0; i < finderGroups.Count; i++)
        {
            finderGroups[i] = this.ComputeQuotients(finderGroups[i]);
        }

        // A value of -1 from GetCharacterValue means no CodeTable entry matched. Any -1 or
        // exception discards the whole result.
        sprᤸ values = new sprᤸ();
        try
        {
            foreach (sprᤸ group in dataGroups)
            {
                values.Add(this.GetCharacterValue(group));
            }
            foreach (int value in values)
            {
                if (value == -1)
                {
                    return null;
                }
            }
        }
        catch
        {
            return null;
        }

        string text = "";
        foreach (int value in values)
        {
            // Each value becomes at least twelve binary digits; for example, 42 becomes
            // "000000101010". PadLeft never truncates, so a value of 4096 or more produces a
            // longer chunk.
            text += Convert.ToString(value, 2).PadLeft(12, '0');
        }
        return text;
    }

    /// <summary>
    /// Recomputes a checksum from the stored data groups and compares it with the check group's
    /// character value. It reads the state from the last FormatSamples call and throws
    /// NullReferenceException if none was made. Each group's codeword uses Codebook weights chosen
    /// by the group's position in the normalized list. A failed weight or range lookup throws sprᤩ
    /// out of this method.
    /// </summary>
    internal override bool IsValid()
    {
        PathList normalized = new PathList();
        foreach (sprᤸ group in this.dataGroups)
        {
            normalized.Add(this.NormalizeWidths(group));
        }
        sprᤸ weighted = new sprᤸ();
        foreach (sprᤸ group in normalized)
        {
            weighted.Add(CodeEncoder.Codebook.ComputeCodeword(group, normalized));
        }
        // The ᜅ() result over the codewords is reduced modulo 211, and 211 is added once for each
        // data group beyond three. For example, with a reduced value of 156, three groups give 156
        // and five give 211 × 2 + 156 = 578.
        int checksum = weighted.ᜅ() % 211;
        checksum = 211 * (this.dataGroups.Count + 1 - 4) + checksum;
        return this.GetCharacterValue(this.checkGroup) == checksum;
    }

    /// <summary>
    /// Normalizes the widths and splits them into the elements at even and at odd indexes. It finds
    /// the CodeTable entry from the ᜅ() values of the two halves, then combines the two CountPaths
    /// results with that entry's ComputeIndex. A return of -1 means no entry matched.
    /// </summary>
    private int GetCharacterValue(sprᤸ widths)
    {
        sprᤸ normalized = this.NormalizeWidths(widths);
        sprᤸ odd = new sprᤸ();
        for (int i = 0; i < normalized.ᜄ(); i += 2)
        {
            odd.Add(normalized[i]);
        }
        sprᤸ even = new sprᤸ();
        for (int i = 1; i < normalized.ᜄ(); i += 2)
        {
            even.Add(normalized[i]);
        }
        CodeEncoder.CodeTable.TableEntry entry = CodeEncoder.CodeTable.GetInstance().FindEntry(odd.ᜅ(), even.ᜅ());
        if (entry == null)
        {
            return -1;
        }
        int oddValue = this.CountPaths(odd.ᜂ(), 4, entry.ecWordCount, 0);
        // The even-index half passes the entry's ecWordCount and flag 0; the odd-index half passes
        // eccLevel and flag 1; both pass 4.
        int evenValue = this.CountPaths(even.ᜂ(), 4, entry.eccLevel, 1);
        return entry.ComputeIndex(oddValue, evenValue);
    }

    /// <summary>
    /// Builds six sums of neighbouring widths from the first seven widths, so the input needs at
    /// least seven. Each sum is compared with intervals measured in seventeenths of widths.ᜅ(). For
    /// a total of 34 each step is 2, and a sum of 7 satisfies 3.5 × 2 ≤ 7 &lt; 4.5 × 2, so 4 is
    /// passed to sums.ᜂ with index i. The intervals for 2 to 9 touch without overlapping, so at
    /// most one matches; a sum outside all of them stays unchanged. The result then goes through
    /// ReconstructForward with 17 and 4.
    /// </summary>
    private sprᤸ NormalizeWidths(sprᤸ widths)
    {
        sprᤸ sums = new sprᤸ();
        for (int i = 0; i < 6; i++)
        {
            sums.Add(widths[i] + widths[i + 1]);
        }
        int total = widths.ᜅ();
        for (int i = 0; i < sums.Count; i++)
        {
            int sum = sums[i];
            // The comparisons use the local copy taken before this loop, so updating element i
            // does not change which interval matches.
            for (int modules = 2; modules <= 9; modules++)
            {
                if ((modules - 0.5) * total / 17.0 <= sum && sum < (modules + 0.5) * total / 17.0)
                {
                    sums.ᜂ(i, modules);
                }
            }
        }
        sums = this.ReconstructForward(sums, 17, 4);
        return sums;
    }

    public CodeEncoder()
    {
    }

    /// <summary>
    /// A list of TableEntry whose indexer hides the base indexer with new and casts on set. The
    /// hiding indexer applies only when the list is typed as TableEntryList.
    /// </summary>
    private class TableEntryList : List<CodeEncoder.CodeTable.TableEntry>
    {
        internal TableEntryList()
        {
        }

        internal TableEntryList(int capacity) : base(capacity)
        {
        }

        internal new CodeEncoder.CodeTable.TableEntry this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = this.Cast(value);
            }
        }

        private CodeEncoder.CodeTable.TableEntry Cast(object value)
        {
            return (CodeEncoder.CodeTable.TableEntry)value;
        }
    }

    /// <summary>
    /// Holds five fixed entries. FindEntry scans them in order and returns the first whose cols and
    /// rowCount equal the two values passed, or null if none does.
    /// </summary>
    internal class CodeTable
    {
        private readonly CodeEncoder.TableEntryList entries;

        private static CodeEncoder.CodeTable instance;

        private CodeTable()
        {
            this.entries = new CodeEncoder.TableEntryList();
            // In every row, cols + rowCount is 17 and ecWordCount + eccLevel is 9. The value
            // ranges run without gaps from 0 to 4191, offset equals minValue, and oddTotal ×
            // evenTotal equals the range size. For example, 87 × 4 = 348 covers 0 to 347, and 52 ×
            // 20 = 1040 covers 348 to 1387.
            this.entries.Add(new CodeEncoder.CodeTable.TableEntry(1, 0, 347, 0, 12, 5, 7, 2, 87, 4));
            this.entries.Add(new CodeEncoder.CodeTable.TableEntry(2, 348, 1387, 348, 10, 7, 5, 4, 52, 20));
            this.entries.Add(new CodeEncoder.CodeTable.TableEntry(3, 1388, 2947, 1388, 8, 9, 4, 5, 30, 52));
            this.entries.Add(new CodeEncoder.CodeTable.TableEntry(4, 2948, 3987, 2948, 6, 11, 3, 6, 10, 104));
            this.entries.Add(new CodeEncoder.CodeTable.TableEntry(5, 3988, 4191, 3988, 4, 13, 1, 8, 1, 204));
        }

        /// <summary>
        /// Built on first use. Its entries are filled only in the private constructor, so every
        /// caller sees the same table.
        /// </summary>
        internal static CodeEncoder.CodeTable GetInstance()
        {
            if (instance == null)
            {
                instance = new CodeEncoder.CodeTable();
            }

            return instance;
        }

        internal CodeEncoder.CodeTable.TableEntry FindEntry(int oddSum, int evenSum)
        {
            foreach (CodeEncoder.CodeTable.TableEntry current in this.entries)
            {
                if (current.cols == oddSum && current.rowCount == evenSum)
                {
                    return current;
                }
            }
            return null;
        }

        internal class TableEntry
        {
            private int id;

            private int minValue;

            private int maxValue;

            private int offset;

            /// <summary>
            /// cols and rowCount are the keys FindEntry matches. GetCharacterValue passes
            /// ecWordCount and eccLevel to CountPaths.
            /// </summary>
            internal int cols;

            internal int rowCount;

            internal int ecWordCount;

            internal int eccLevel;

            private int oddTotal;

            private int evenTotal;

            public TableEntry(int id, int minValue, int maxValue, int offset, int cols, int rowCount, int ecWordCount, int eccLevel, int oddTotal, int evenTotal)
            {
                this.id = id;
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.offset = offset;
                this.cols = cols;
                this.rowCount = rowCount;
                this.ecWordCount = ecWordCount;
                this.eccLevel = eccLevel;
                this.oddTotal = oddTotal;
                this.evenTotal = evenTotal;
            }

            /// <summary>
            /// Combines the two counts as oddValue × evenTotal + evenValue + offset; in the second
            /// row, odd 5 and even 7 give 5 × 20 + 7 + 348 = 455. With oddValue below oddTotal and
            /// evenValue below evenTotal, the result stays inside that row's minValue to maxValue
            /// range.
            /// </summary>
            public int ComputeIndex(int oddValue, int evenValue)
            {
                return oddValue * this.evenTotal + evenValue + this.offset;
            }
        }
    }

    /// <summary>
    /// Same typed-list shape as TableEntryList, for CodePattern.
    /// </summary>
    private class PatternList : List<CodeEncoder.Codebook.CodePattern>
    {
        internal PatternList()
        {
        }

        internal PatternList(int capacity) : base(capacity)
        {
        }

        internal new CodeEncoder.Codebook.CodePattern this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = this.Cast(value);
            }
        }

        private CodeEncoder.Codebook.CodePattern Cast(object value)
        {
            return (CodeEncoder.Codebook.CodePattern)value;
        }
    }

    /// <summary>
    /// Holds the check weights as 24 patterns, one for each group from 1 to 12 with isInverted both
    /// true and false. It also holds ten ranges that map a count to a list of group numbers;
    /// GetValue combines the two.
    /// </summary>
    internal class Codebook
    {
        private readonly CodeEncoder.PatternList patterns;

        private readonly CodeEncoder.SymbolRangeList ranges;

        private static CodeEncoder.Codebook instance;

        private Codebook()
        {
            this.patterns = new CodeEncoder.PatternList();
            // The first pattern is new int[8], so all eight of its weights are zero. From the
            // second pattern on, each weight is three times the one before modulo 211, carrying
            // over from pattern to pattern in list order. For example, 81 × 3 = 243 and 243 − 211
            // = 32; the second pattern's last weight, 77, gives 231 − 211 = 20, the first weight
            // of the third pattern. So every weight lies between 0 and 210.
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(1, true, new int[8]));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(1, false, new int[]
            {
                1,
                3,
                9,
                27,
                81,
                32,
                96,
                77
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(2, true, new int[]
            {
                20,
                60,
                180,
                118,
                143,
                7,
                21,
                63
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(2, false, new int[]
            {
                189,
                145,
                13,
                39,
                117,
                140,
                209,
                205
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(3, true, new int[]
            {
                193,
                157,
                49,
                147,
                19,
                57,
                171,
                91
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(3, false, new int[]
            {
                62,
                186,
                136,
                197,
                169,
                85,
                44,
                132
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(4, true, new int[]
            {
                185,
                133,
                188,
                142,
                4,
                12,
                36,
                108
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(4, false, new int[]
            {
                113,
                128,
                173,
                97,
                80,
                29,
                87,
                50
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(5, true, new int[]
            {
                150,
                28,
                84,
                41,
                123,
                158,
                52,
                156
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(5, false, new int[]
            {
                46,
                138,
                203,
                187,
                139,
                206,
                196,
                166
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(6, true, new int[]
            {
                76,
                17,
                51,
                153,
                37,
                111,
                122,
                155
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(6, false, new int[]
            {
                43,
                129,
                176,
                106,
                107,
                110,
                119,
                146
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(7, true, new int[]
            {
                16,
                48,
                144,
                10,
                30,
                90,
                59,
                177
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(7, false, new int[]
            {
                109,
                116,
                137,
                200,
                178,
                112,
                125,
                164
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(8, true, new int[]
            {
                70,
                210,
                208,
                202,
                184,
                130,
                179,
                115
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(8, false, new int[]
            {
                134,
                191,
                151,
                31,
                93,
                68,
                204,
                190
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(9, true, new int[]
            {
                148,
                22,
                66,
                198,
                172,
                94,
                71,
                2
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(9, false, new int[]
            {
                6,
                18,
                54,
                162,
                64,
                192,
                154,
                40
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(10, true, new int[]
            {
                120,
                149,
                25,
                75,
                14,
                42,
                126,
                167
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(10, false, new int[]
            {
                79,
                26,
                78,
                23,
                69,
                207,
                199,
                175
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(11, true, new int[]
            {
                103,
                98,
                83,
                38,
                114,
                131,
                182,
                124
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(11, false, new int[]
            {
                161,
                61,
                183,
                127,
                170,
                88,
                53,
                159
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(12, true, new int[]
            {
                55,
                165,
                73,
                8,
                24,
                72,
                5,
                15
            }));
            this.patterns.Add(new CodeEncoder.Codebook.CodePattern(12, false, new int[]
            {
                45,
                135,
                194,
                160,
                58,
                174,
                100,
                89
            }));
            // The ranges cover counts 4 to 22 without gaps. Each values list has one entry for
            // every group index GetValue can ask for, from 2 entries for count 4 up to 11 for
            // counts 21 and 22. Every entry lies between 1 and 12, so each lookup finds a pattern.
            this.ranges = new CodeEncoder.SymbolRangeList();
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(4, 4, new int[]
            {
                1,
                2
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(5, 6, new int[]
            {
                1,
                4,
                3
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(7, 8, new int[]
            {
                1,
                6,
                3,
                8
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(9, 10, new int[]
            {
                1,
                10,
                3,
                8,
                5
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(11, 12, new int[]
            {
                1,
                10,
                3,
                8,
                7,
                12
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(13, 14, new int[]
            {
                1,
                10,
                3,
                8,
                9,
                12,
                11
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(15, 16, new int[]
            {
                1,
                2,
                3,
                4,
                5,
                6,
                7,
                8
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(17, 18, new int[]
            {
                1,
                2,
                3,
                4,
                5,
                6,
                7,
                10,
                9
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(19, 20, new int[]
            {
                1,
                2,
                3,
                4,
                5,
                6,
                7,
                10,
                11,
                12
            }));
            this.ranges.Add(new CodeEncoder.Codebook.SymbolRange(21, 22, new int[]
            {
                1,
                2,
                3,
                4,
                5,
                6,
                7,
                10,
                9,
                12,
                11
            }));
        }

        /// <summary>
        /// Built on first use. The private constructor fills both lists once, and nothing here
        /// changes them afterwards.
        /// </summary>
        internal static CodeEncoder.Codebook GetInstance()
        {
            if (instance == null)
            {
                instance = new CodeEncoder.Codebook();
            }
            return instance;
        }

        /// <summary>
        /// Odd positions use the isInverted false pattern and even positions the true one. The
        /// group number is values[position / 2] from the range that holds characterCount + 1. For
        /// example, with characterCount 4, FindRange(5) gives {1, 4, 3}; position 3 is odd and
        /// reads values[1] = 4, so the weight comes from group 4 with isInverted false, whose first
        /// weight is 113. weights has eight entries, so an elementIndex above 7 throws.
        /// </summary>
        internal int GetValue(int characterPosition, int elementIndex, int characterCount)
        {
            bool even = characterPosition % 2 == 0;
            int group = characterPosition / 2 + 1;
            CodeEncoder.Codebook.SymbolRange range = this.FindRange(characterCount + 1);
            group = range.values[group - 1];
            foreach (CodeEncoder.Codebook.CodePattern current in this.patterns)
            {
                if (current.group == group && current.isInverted == even)
                {
                    return current.weights[elementIndex];
                }
            }

            return -1;
        }

        /// <summary>
        /// Multiplies each element of group by its weight and adds the products. The weight depends
        /// on the element's index and on the group's 1-based position in groups, found with
        /// IndexOf. groups.Count selects the range, so it must be between 3 and 21 or FindRange
        /// throws.
        /// </summary>
        internal static int ComputeCodeword(sprᤸ group, PathList groups)
        {
            CodeEncoder.Codebook codebook = CodeEncoder.Codebook.GetInstance();
            int sum = 0;
            for (int i = 0; i < group.ᜄ(); i++)
            {
                int weight = codebook.GetValue(groups.IndexOf(group) + 1, i, groups.Count);
                if (weight == -1)
                {
                    throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1));
                }

                sum += group[i] * weight;
            }

            return sum;
        }

        /// <summary>
        /// Returns the first range whose inclusive start and end enclose count. Counts outside 4 to
        /// 22 throw sprᤩ.
        /// </summary>
        private CodeEncoder.Codebook.SymbolRange FindRange(int count)
        {
            foreach (CodeEncoder.Codebook.SymbolRange current in this.ranges)
            {
                if (count >= current.start)
                {
                    if (count <= current.end)
                    {
                        return current;
                    }
                }
            }

            throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
        }

        /// <summary>
        /// group and isInverted are the keys GetValue matches; weights is indexed by element
        /// position.
        /// </summary>
        internal class CodePattern
        {
            internal int group;

            internal bool isInverted;

            internal int[] weights;

            public CodePattern(int group, bool isInverted, int[] weights)
            {
                this.group = group;
                this.isInverted = isInverted;
                this.weights = weights;
            }
        }

        /// <summary>
        /// start and end are the inclusive bounds FindRange tests; values is indexed by position /
        /// 2.
        /// </summary>
        internal class SymbolRange
        {
            internal int start;

            internal int end;

            internal int[] values;

            public SymbolRange(int start, int end, int[] values)
            {
                this.start = start;
                this.end = end;
                this.values = values;
            }
        }
    }

    /// <summary>
    /// Same typed-list shape as TableEntryList, for SymbolRange.
    /// </summary>
    private class SymbolRangeList : List<CodeEncoder.Codebook.SymbolRange>
    {
        internal SymbolRangeList()
        {
        }

        internal SymbolRangeList(int capacity) : base(capacity)
        {
        }

        internal new CodeEncoder.Codebook.SymbolRange this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = this.Cast(value);
            }
        }

        private CodeEncoder.Codebook.SymbolRange Cast(object value)
        {
            return (CodeEncoder.Codebook.SymbolRange)value;
        }
    }
}
