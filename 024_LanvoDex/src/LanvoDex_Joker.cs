/*
 * Holds three separate internal types. ActionSerializer walks the child elements of a reader, maps
 * each element name to an index through a shared 21-entry table and fills a ChartSeries from
 * attributes or ChartLayout2 helpers. StringHelpers offers comparison and editing routines,
 * including a hand-written case-insensitive comparer. StreamSerializer copies its cached values
 * into an ActionVisitor and passes it to TrueTypeFontReader2 to write font tables to a stream; it
 * cannot load.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class ActionSerializer : ActionBase2 {
    /// <summary>
    /// Stays null until an element that needs layout handling is read.
    /// </summary>
    private ChartLayout2 layout;

    public ActionSerializer(ActionContext context) : base(context) { }

    /// <summary>
    /// Builds the helper from oyr() on first use, so reads that never need layout never create one,
    /// and later reads on this serializer reuse the same instance.
    /// </summary>
    private ChartLayout2 Layout {
        get {
            if (layout == null) {
                layout = new ChartLayout2(oyr());
            }
            return layout;
        }
    }

    /// <summary>
    /// oys(reader) runs before any element is read, and the loop then reads through ReaderSource
    /// until ReadToElement returns false. Each known name applies one setting to a new series, and
    /// aqnm is called once after the loop, before the series is returned.
    /// </summary>
    internal ChartSeries WriteAction(XmlReaderBase reader) {
        int stringKey = 15;
        oys(reader);
        ChartSeries series = new ChartSeries();
        while (ReaderSource.ReadToElement(LanvoDex.Actions.PdfNamedAction.b("", stringKey))) {
            string text = ReaderSource.CurrentLocalName();
            // An element without a local name goes to oyu and reading moves on to the next
            // element.
            if (text == null) {
                oyu();
                continue;
            }
            // The table is static and is built when the first element is read by any instance.
            // Later calls reuse it, so its values 0 to 20 must stay in step with the switch below.
            if (LookupTables.avhe == null) {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 8);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 9);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 10);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 11);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 12);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 13);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 14);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 15);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 16);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 17);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 18);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 19);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 20);
                LookupTables.avhe = dictionary;
            }
            int index;
            // Names missing from the table take the same oyu path as a null name, so unknown
            // elements do not stop the loop.
            if (!LookupTables.avhe.TryGetValue(text, out index)) {
                oyu();
                continue;
            }
            // Integer attributes default to 0, boolean ones to true and the shape to empty text.
            // aqmt takes values of several types, so the argument decides which overload runs.
            switch (index) {
            case 0:
                series.aqmt(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0));
                break;
            case 1:
                series.aqmv(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0));
                break;
            case 2:
                series.aqnj().ywh(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0));
                break;
            case 3:
                series.aqnj().ywh(ReaderSource.GetAttributeBoolOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), true));
                break;
            case 4:
                series.aqnj().ywi(ReaderSource.GetAttributeBoolOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), true));
                break;
            case 5:
                series.aqmt(ReaderSource.GetAttributeBoolOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), true));
                break;
            case 6:
                series.aqmt(EnumParsers.ParseShape(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", stringKey), "")));
                break;
            // Indexes 7 and 8 fill the same target, as do 9 and 10, so two names share each
            // handler.
            case 7:
            case 8:
                Layout.yxb(ReaderSource, series.aqmz());
                break;
            case 9:
            case 10:
                Layout.yxb(ReaderSource, series.aqna());
                break;
            case 11:
                Layout.yxb(ReaderSource, series.aqnd());
                break;
            case 12:
                series.aqmt(Layout.ywz(ReaderSource));
                break;
            case 13:
                Layout.yxb(ReaderSource, series.aqnj().ywl());
                break;
            case 14:
                series.aqmt(Layout.yxq(ReaderSource));
                break;
            case 15:
                series.aqnk().rtq(Layout.yxp(ReaderSource));
                break;
            case 16:
                series.aqnj().ywi(Layout.yxe(ReaderSource));
                break;
            case 17:
                // Unlike the other layout cases, this one passes oyq() instead of ReaderSource.
                series.aqmt(Layout.yxr(oyq()));
                break;
            case 18:
                series.aqmt(Layout.yxa(ReaderSource));
                break;
            case 19:
                Layout.yxc(ReaderSource, series.aqnj().ywn());
                break;
            case 20:
                // Index 20 is handled by oyt, not by the oyu path used for unmatched names.
                oyt();
                break;
            // The table only yields 0 to 20, so this keeps the skip behaviour for any other value.
            default:
                oyu();
                break;
            }
        }
        // Runs after the last element, so it sees every value set in the loop.
        series.aqnm();
        return series;
    }
}
/// <summary>
/// The private constructor blocks creating instances; every member is static.
/// </summary>
internal class StringHelpers {
    private StringHelpers() { }

    /// <summary>
    /// Compares length characters from each start index with the culture-sensitive overload; zero
    /// means the regions match.
    /// </summary>
    public static bool RegionEquals(string first, int firstIndex, string second, int secondIndex, int length) {
        return string.Compare(first, firstIndex, second, secondIndex, length) == 0;
    }

    /// <summary>
    /// Ignores case under the current culture, unlike EqualsIgnoreCaseUnbounded, which folds each
    /// character without a culture.
    /// </summary>
    public static bool EqualsIgnoreCase(string first, string second) {
        return string.Compare(first, second, true) == 0;
    }

    /// <summary>
    /// With int.MaxValue as the limit the whole of both strings is compared, so strings of
    /// different length never match.
    /// </summary>
    public static bool EqualsIgnoreCaseUnbounded(string first, string second) {
        return EqualsIgnoreCaseUpTo(first, second, int.MaxValue);
    }

    /// <summary>
    /// Clips both strings to the prefix length: text "Hello" with prefix "HE" compares "He" to "HE"
    /// and matches, while text "H" clips to length 1 against 2 and fails. prefix must not be null,
    /// because its Length is read first.
    /// </summary>
    public static bool StartsWithIgnoreCase(string text, string prefix) {
        return EqualsIgnoreCaseUpTo(text, prefix, prefix.Length);
    }

    /// <summary>
    /// The same instance or two nulls give true, and exactly one null gives false. Clipped lengths
    /// that differ give false before any character is read.
    /// </summary>
    private static bool EqualsIgnoreCaseUpTo(string first, string second, int maxLength) {
        if (object.ReferenceEquals(first, second)) {
            return true;
        }
        if (first == null || second == null) {
            return false;
        }
        int firstLength = Math.Min(first.Length, maxLength);
        int secondLength = Math.Min(second.Length, maxLength);
        if (firstLength != secondLength) {
            return false;
        }
        int i = 0;
        int j = 0;
        while (i < firstLength && j < secondLength) {
            int left = first[i];
            int right = second[j];
            // OR-ing the two codes exceeds 127 only when at least one character is outside ASCII,
            // which selects the CharHelper path.
            if ((left | right) > 127) {
                // Equal codes pass at once. Otherwise both are upper-cased, and if they still
                // differ, those values are lower-cased. The pair fails only if it differs after
                // both steps.
                if (left != right) {
                    left = CharHelper.ToUpperInvariantChar((char)left);
                    right = CharHelper.ToUpperInvariantChar((char)right);
                    if (left != right) {
                        left = CharHelper.ToLowerInvariantChar((char)left);
                        right = CharHelper.ToLowerInvariantChar((char)right);
                        if (left != right) {
                            return false;
                        }
                    }
                }
            } else {
                // ASCII a to z differ from A to Z only in bit 32, so XOR with 32 upper-cases them:
                // 'e' (101) becomes 'E' (69). Other ASCII characters must match exactly.
                if (left >= 97 && left <= 122) {
                    left ^= 32;
                }
                if (right >= 97 && right <= 122) {
                    right ^= 32;
                }
                if (left != right) {
                    return false;
                }
            }
            i++;
            j++;
        }
        return true;
    }

    /// <summary>
    /// The result follows the current culture. StringSort orders symbols such as hyphen and
    /// apostrophe before letters and digits.
    /// </summary>
    public static int CompareCulture(string first, string second) {
        System.Globalization.CompareInfo compareInfo = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
        return compareInfo.Compare(first, second, System.Globalization.CompareOptions.StringSort);
    }

    /// <summary>
    /// Null strings raise NullReferenceException before String.Insert is reached. index may equal
    /// text.Length, which appends, so InsertAt("abc", "X", 3) gives "abcX".
    /// </summary>
    public static string InsertAt(string text, string value, int index) {
        int stringKey = 2;
        if (text == null) {
            throw new NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        if (value == null) {
            throw new NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        if (index < 0 || index > text.Length) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        return text.Insert(index, value);
    }

    /// <summary>
    /// The start may run from 0 to text.Length, and the count must keep the range inside the
    /// string. RemoveRange("abcdef", 2, 3) returns "abf", and a start of 6 with a count of 0
    /// returns "abcdef" unchanged.
    /// </summary>
    public static string RemoveRange(string text, int startIndex, int count) {
        int stringKey = 10;
        if (text == null) {
            throw new NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        if (startIndex < 0 || startIndex > text.Length) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        if (count < 0 || startIndex + count > text.Length) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        return text.Remove(startIndex, count);
    }
}
internal sealed class StreamSerializer : ResultCacheBase {
    private readonly bool tableFlag;

    public StreamSerializer(TrueTypeFont3 font, bool flag) : base(font) {
        Initialize();
        tableFlag = flag;
    }

    /// <summary>
    /// Always false, whatever the cache holds.
    /// </summary>
    public override bool IsReady {
        get { return false; }
    }

    /// <summary>
    /// Each cached entry is cast to int and passed as both arguments to aluk, with the bound aluh()
    /// read again on each pass. A new visitor and a new reader are made on every call, so no state
    /// carries over between writes.
    /// </summary>
    public override void Write(Stream stream) {
        ActionVisitor visitor = new ActionVisitor();
        for (int i = 0; i < Cache().aluh(); i++) {
            int glyph = (int)Cache().aluo(i);
            visitor.aluk(glyph, glyph);
        }
        TrueTypeFontReader2 reader = new TrueTypeFontReader2();
        reader.WriteFontTables(Context(), visitor, stream, tableFlag);
    }

    /// <summary>
    /// Always throws, because this type only writes.
    /// </summary>
    public override System.Collections.Hashtable Load() {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Identity mapping, so 42 resolves to 42.
    /// </summary>
    protected override int Resolve(int value) {
        return value;
    }
}
