/*
 * Validates text written as parenthesized identifiers, each followed by its data (such as
 * (AB)1234(CD)xy), and turns it into one flat string for the inherited QR encoder. The constructor
 * fills a table that maps each identifier to an allowed data length: either one exact length or an
 * inclusive minimum and maximum. Decode checks that the parentheses balance, splits the text into
 * identifier and data pairs, and checks each data length against the table. Any mismatch throws.
 * Only after every pair passes does it pass the original text to SetContent and a joined string,
 * marked with Fnc1, to the base Decode.
 */
using System;
using System.Collections;
using GaldeVik.WebUI;

internal class Gs1ElementParser : QrCodeWriter
{
    /// <summary>
    /// Written first in every joined result, and again after each variable-length field that is
    /// followed by another pair. Fixed-length data needs no end marker, so only fields with range
    /// entries get one.
    /// </summary>
    private const char Fnc1 = 'è';
    /// <summary>
    /// Keys are identifier strings and values are int arrays. One element means the data must be
    /// exactly that long, and two elements mean an inclusive minimum and maximum. Decode rejects
    /// any other array size, so new entries must keep to these two shapes.
    /// </summary>
    private Hashtable identifierLengths = new Hashtable();

    /// <summary>
    /// Runs the base constructor with the control first, then fills identifierLengths. Decode only
    /// reads the table afterwards.
    /// </summary>
    internal Gs1ElementParser(BarcodeControl control)
        : base(control)
    {
        // Each entry's key comes from DecodeString and its array gives the length rule. For
        // example, { 18 } allows exactly 18 characters of data, while { 1, 20 } allows anything
        // from 1 to 20.
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 18 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 14 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 14 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 20 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 2 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 20 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 29 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 13, 17 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 20 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 8 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 8 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 17 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 13 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 13 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 13 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 13 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 13 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 20 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 3, 15 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 3 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 3, 15 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 3 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 3 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 3 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 13 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 10 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 4 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 3, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 14 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 20 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 14, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 18 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 8, 12 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 18 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 25 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 6 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 10 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[1] { 2 });
        identifierLengths.Add(BarCodeHtmlHelper.DecodeString("", 3), new int[2] { 1, 30 });

        // Adds the keys "90" through "99", ten entries in all, each allowing 1 to 30 characters.
        // These must not match any key added above, because Hashtable.Add throws ArgumentException
        // on a duplicate key.
        for (int i = 90; i < 100; i++)
        {
            identifierLengths.Add(i.ToString(), new int[2] { 1, 30 });
        }
    }

    /// <summary>
    /// Returns whatever the base Decode produces from the joined string. Malformed input throws
    /// before SetContent runs, so content is set only for text that passes every check.
    /// </summary>
    internal override string Decode(string text)
    {
        // The depth counter only checks that parentheses balance and never close before they open.
        // Nesting is not rejected here, because Split below treats every parenthesis as a plain
        // separator.
        int depth = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '(')
            {
                depth++;
            }
            if (text[i] == ')')
            {
                // A closing parenthesis with nothing open makes the text unbalanced, so the method
                // fails at once instead of letting depth go negative.
                if (depth == 0)
                {
                    throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ求᝱ᝳ中ヅ卬怮圠千ǥ", 14));
                }
                depth--;
            }
        }
        // A nonzero depth after the scan means an opening parenthesis was never closed.
        if (depth != 0)
        {
            throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ求᝱ᝳ中ヅ卬怮圠千ǥ", 14));
        }

        // Splitting on both parentheses gives alternating identifier and data pieces. For
        // (AB)1234(CD)xy the pieces are "", "AB", "1234", "CD", "xy", and the leading empty piece
        // comes from the first opening parenthesis.
        string[] array = text.Split('(', ')');
        ArrayList list = new ArrayList(array);
        // Drops the empty piece before the first parenthesis. Text that does not start with one
        // keeps its first piece, which shifts every pair by one, so identifiers and data trade
        // places in the checks below.
        if (array[0] == "")
        {
            list.RemoveAt(0);
        }
        // An empty last piece comes from text that ends in a closing parenthesis, as in
        // (AB)1234(CD). Here it is dropped, which leaves CD without data, so the count becomes
        // three and the odd-count check throws.
        if (array[array.Length - 1] == "")
        {
            list.RemoveAt(list.Count - 1);
        }
        // The array is rebuilt from the list only when a piece was removed, so the code below
        // always indexes the trimmed pieces.
        if (array.Length != list.Count)
        {
            array = (string[])list.ToArray(typeof(string));
        }
        // An odd count means some identifier has no data piece to pair with.
        if (array.Length % 2 != 0)
        {
            throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ求᝱ᝳ中ヅ卬怮圠千ǥ", 14));
        }

        // Walks the pieces two at a time: even indices are identifiers and odd indices are their
        // data.
        for (int j = 0; j < array.Length; j += 2)
        {
            string identifier = array[j];
            string data = array[j + 1];
            // An unknown identifier gets one retry, and only when it is four characters long. Its
            // first three characters plus the decoded suffix are looked up instead, so every
            // four-character identifier sharing those first three characters maps to the same
            // table entry.
            if (!identifierLengths.ContainsKey(identifier))
            {
                if (identifier.Length != 4)
                {
                    throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ", 14));
                }
                identifier = identifier.Substring(0, 3) + BarCodeHtmlHelper.DecodeString("f", 14);
                if (!identifierLengths.ContainsKey(identifier))
                {
                    throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ", 14));
                }
            }
            // lengths holds the entry found under either the original key or the substituted one.
            int[] lengths = (int[])identifierLengths[identifier];
            switch (lengths.Length)
            {
                case 1:
                    // A single-element entry needs an exact match. With { 6 }, data of "12345" or
                    // "1234567" throws.
                    if (data.Length != lengths[0])
                    {
                        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ", 14));
                    }
                    break;
                case 2:
                    // A two-element entry is inclusive at both ends. With { 1, 20 }, an empty data
                    // piece or 21 characters throws, while 1 or 20 characters pass.
                    if (data.Length < lengths[0] || data.Length > lengths[1])
                    {
                        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ", 14));
                    }
                    break;
                default:
                    // Reached only for an entry with neither one nor two elements. It throws the
                    // general Exception type rather than ArgumentException.
                    throw new Exception(BarCodeHtmlHelper.DecodeString("%求᝱ᝳ中ヅ千ǥ", 14));
            }
        }

        // SetContent receives the original parenthesized text, while the base Decode below
        // receives the joined form.
        SetContent(text);
        // Tracing (AB)1234(CD)xy, with a range entry for AB, gives Fnc1, AB, 1234, Fnc1, CD, xy
        // joined into one string with no parentheses.
        string result = Fnc1.ToString();
        for (int k = 0; k < array.Length; k += 2)
        {
            result = result + array[k] + array[k + 1];
            // The separator goes only between pairs, never after the last one, because the end of
            // the string already ends that field.
            if (((int[])identifierLengths[array[k]]).Length == 2 && k + 2 < array.Length)
            {
                result = string.Concat(result, Fnc1);
            }
        }
        // The joined string, not the caller's text, is what the base Decode encodes.
        return base.Decode(result);
    }
}
