/*
 * Decodes HTML character references in a string: named references are resolved through a lookup
 * table, and numeric ones in decimal or hexadecimal form are converted to characters. The static
 * constructor fills two shared tables once per process: a name-to-code Hashtable, and a 32-entry
 * remap for codes 128 through 159. DecodeHtmlEntities walks the input one character at a time with
 * a two-state machine. It buffers the text after each '&' until a ';' arrives, then resolves the
 * buffer through the table or through ConvertCodePoint. References that cannot be resolved are
 * written back together with strings from BookmarkStart.b rather than dropped. No method writes to
 * either table after the static constructor finishes.
 */
using System.Collections;
using System.Text;

/// <summary>
/// All members are static and the constructor is private, so the class is only used through its
/// static methods and never instantiated.
/// </summary>
internal class HtmlEntities {
    /// <summary>
    /// Upper bound on the characters buffered after '&amp;'. The tenth buffered character makes the
    /// decoder give up and emit the text literally.
    /// </summary>
    private const int MaxEntityLength = 9;
    /// <summary>
    /// Maps reference names to boxed int code points. It is filled only by the static constructor
    /// and read by DecodeHtmlEntities.
    /// </summary>
    private static readonly Hashtable EntityTable;

    /// <summary>
    /// Replacement code points for numeric references in the range 128 to 159. Index 0 corresponds
    /// to code 128, so ConvertCodePoint reads entry code - 128.
    /// </summary>
    private static readonly int[] Windows1252Chars;

    /// <summary>
    /// Private to block instantiation; nothing here needs instance state.
    /// </summary>
    private HtmlEntities() {
    }

    /// <summary>
    /// Runs once before the first use of the type, so both tables are complete before any decode
    /// call reads them.
    /// </summary>
    static HtmlEntities() {
        // Passed unchanged to every BookmarkStart.b call below to produce the table keys.
        int stringKey = 2;

        // Exactly 32 entries, covering codes 128 through 159 (128 + 32 - 1 = 159). Changing the
        // length moves the upper bound that ConvertCodePoint computes.
        Windows1252Chars = new int[] {8364, 129, 8218, 402, 8222, 8230, 8224, 8225, 710, 8240, 352, 8249, 338, 141, 381, 143, 144, 8216, 8217, 8220, 8221, 8226, 8211, 8212, 732, 8482, 353, 8250, 339, 157, 382, 376};
        // A plain Hashtable with the default comparer, so lookups match the buffered name exactly,
        // including case.
        EntityTable = new Hashtable();
        // Each value is stored as a boxed int. DecodeHtmlEntities unboxes it with (int) before
        // narrowing to char, so values added here must stay int literals, or the unboxing cast
        // would throw at lookup time.
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 160);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 161);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 162);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 163);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 164);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 165);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 166);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 167);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 168);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 169);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 170);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 171);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 172);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 173);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 174);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 175);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 176);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 177);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 178);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 179);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 180);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 181);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 182);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 183);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 184);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 185);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 186);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 187);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 188);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 189);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 190);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 191);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 192);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 193);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 194);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 195);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 196);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 197);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 198);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 199);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 200);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 201);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 202);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 203);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 204);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 205);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 206);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 207);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 208);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 209);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 210);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 211);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 212);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 213);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 214);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 215);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 216);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 217);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 218);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 219);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 220);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 221);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 222);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 223);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 224);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 225);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 226);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 227);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 228);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 229);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 230);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 231);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 232);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 233);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 234);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 235);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 236);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 237);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 238);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 239);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 240);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 241);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 242);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 243);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 244);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 245);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 246);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 247);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 248);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 249);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 250);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 251);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 252);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 253);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 254);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 255);
        // After the consecutive run 160 through 255 the codes are no longer contiguous, so each
        // one is listed on its own line. Every value in the table is below 65536 and fits in a
        // single char.
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 402);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 913);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 914);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 915);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 916);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 917);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 918);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 919);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 920);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 921);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 922);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 923);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 924);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 925);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 926);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 927);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 928);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 929);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 931);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 932);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 933);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 934);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 935);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 936);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 937);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 945);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 946);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 947);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 948);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 949);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 950);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 951);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 952);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 953);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 954);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 955);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 956);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 957);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 958);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 959);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 960);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 961);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 962);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 963);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 964);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 965);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 966);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 967);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 968);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 969);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 977);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 978);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 982);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8226);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8230);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8242);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8243);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8254);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8260);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8472);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8465);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8476);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8482);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8501);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8592);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8593);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8594);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8595);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8596);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8629);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8656);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8657);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8658);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8659);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8660);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8704);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8706);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8707);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8709);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8711);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8712);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8713);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8715);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8719);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8721);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8722);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8727);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8730);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8733);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8734);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8736);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8743);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8744);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8745);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8746);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8747);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8756);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8764);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8773);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8776);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8800);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8801);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8804);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8805);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8834);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8835);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8836);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8838);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8839);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8853);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8855);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8869);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8901);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8968);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8969);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8970);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8971);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9001);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9002);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9674);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9824);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9827);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9829);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9830);
        // Insertion order has no effect on Hashtable lookups, so these lower codes can follow the
        // higher ones without changing results.
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 34);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 38);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 60);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 62);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 338);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 339);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 352);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 353);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 376);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 710);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 732);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8194);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8195);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8201);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8204);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8205);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8206);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8207);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8211);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8212);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8216);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8217);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8218);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8220);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8221);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8222);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8224);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8225);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8240);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8249);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8250);
        EntityTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8364);
    }

    /// <summary>
    /// Returns null for null input and the same instance for an empty string. Otherwise it builds a
    /// new string. Text outside references is copied verbatim. A reference ends at ';' and may be
    /// named, decimal (#digits) or hexadecimal (#x or #X then digits). Buffer text that does not
    /// resolve is appended back together with BookmarkStart.b strings.
    /// </summary>
    internal static string DecodeHtmlEntities(string text) {
        // Key passed to every BookmarkStart.b call in this method; it is separate from the one
        // used by the static constructor.
        int stringKey = 8;

        // Null passes straight through, so callers can decode optional fields without checking
        // first.
        if (text == null) {
            return null;
        }
        // An empty input is returned as is, skipping the builder allocation.
        if (text.Length == 0) {
            return text;
        }

        // Sized to the input length because decoding never lengthens the text past what is
        // appended back.
        StringBuilder result = new StringBuilder(text.Length);
        // Text copies characters to the output; Entity collects them into the entity buffer until
        // ';', another '&', overflow, or end of input.
        EntityState state = EntityState.Text;
        // Capacity MaxEntityLength + 1 (10) is enough for the buffer at its largest, just before
        // the overflow check clears it.
        StringBuilder entity = new StringBuilder(MaxEntityLength + 1);

        // Single forward pass. Each character is examined exactly once, and state carries across
        // iterations.
        for (int i = 0; i < text.Length; i++) {
            switch (state) {
                case EntityState.Text:
                    // The '&' itself is not appended here. It only switches state, and whatever
                    // the later branches append stands in for it.
                    if (text[i] == '&') {
                        state = EntityState.Entity;
                    } else {
                        result.Append(text[i]);
                    }
                    break;

                // Entering this case means an '&' was seen and the buffer holds the characters
                // read since then.
                case EntityState.Entity:
                    char current = text[i];
                    // A second '&' before ';' abandons the current buffer: it is flushed with a
                    // BookmarkStart.b prefix. The state stays Entity, so the new '&' starts a
                    // fresh reference.
                    if (current == '&') {
                        result.Append(string.Concat(WelriTec.BookmarkStart.b("", stringKey), entity));
                        entity.Remove(0, entity.Length);
                    } else if (current != ';') {
                        // Any character other than '&' and ';' is buffered, including spaces and
                        // newlines. A stray '&' in prose is therefore only released by overflow,
                        // by another '&', or at end of input.
                        entity.Append(text[i]);
                        // With MaxEntityLength 9, the tenth buffered character triggers this
                        // branch. For example, "&abcdefghij;" flushes "abcdefghij", and the ';'
                        // after it is then copied as ordinary text.
                        if (entity.Length > MaxEntityLength) {
                            state = EntityState.Text;
                            result.Append(string.Concat(WelriTec.BookmarkStart.b("", stringKey), entity));
                            entity.Remove(0, entity.Length);
                        }
                    } else {
                        // "&;" has an empty buffer. It appends a single BookmarkStart.b string and
                        // returns to Text.
                        if (entity.Length == 0) {
                            result.Append(WelriTec.BookmarkStart.b("", stringKey));
                        } else {
                            // A leading '#' selects numeric decoding. Any other first character is
                            // looked up as a name.
                            if (entity[0] == '#') {
                                // The try covers both numeric paths. A parse failure, or reading
                                // entity[1] when the buffer is only "#", ends in the catch below
                                // instead of escaping the method.
                                try {
                                    // Both lowercase and uppercase x select hexadecimal. For
                                    // "#x41" the digits passed on are "41".
                                    if (entity[1] == 'x' || entity[1] == 'X') {
                                        // Skips the two leading characters "#x". For the buffer
                                        // "#x" alone this yields an empty string for
                                        // ValueConverter.adek.
                                        string hex = entity.ToString(2, entity.Length - 2);
                                        int hexCode = ValueConverter.adek(hex);
                                        result.Append(ConvertCodePoint(hexCode));
                                    } else {
                                        // Skips only the '#'. For "#65" the text passed to
                                        // ValueConverter.adfc is "65".
                                        string dec = entity.ToString(1, entity.Length - 1);
                                        int decCode = ValueConverter.adfc(dec);
                                        result.Append(ConvertCodePoint(decCode));
                                    }
                                } catch {
                                    // On any exception the whole buffer is re-emitted between two
                                    // BookmarkStart.b strings, so malformed numeric references
                                    // still appear in the output.
                                    result.Append(WelriTec.BookmarkStart.b("", stringKey) + entity.ToString() + WelriTec.BookmarkStart.b("", stringKey));
                                }
                            } else {
                                // Hashtable returns null for a missing key rather than throwing,
                                // which makes the null check below the only miss test.
                                object code = EntityTable[entity.ToString()];
                                if (code != null) {
                                    // Unboxes to int first and then narrows to char. A direct
                                    // (char) cast on the boxed object would throw
                                    // InvalidCastException.
                                    result.Append((char)(int)code);
                                } else {
                                    // Unknown names are re-emitted between two BookmarkStart.b
                                    // strings, with the buffered name unchanged.
                                    result.Append(string.Concat(WelriTec.BookmarkStart.b("", stringKey), entity, WelriTec.BookmarkStart.b("", stringKey)));
                                }
                            }
                            // Clears the buffer after every resolved or re-emitted reference, so
                            // the next '&' starts empty.
                            entity.Remove(0, entity.Length);
                        }
                        // Every ';' in Entity state ends the reference, whether it resolved or
                        // not.
                        state = EntityState.Text;
                    }
                    break;
            }
        }

        // Input that ends inside a reference, such as "a&amp" with no ';', would otherwise lose
        // the buffered text. It is flushed here with the same prefix used for overflow.
        if (state == EntityState.Entity) {
            result.Append(string.Concat(WelriTec.BookmarkStart.b("", stringKey), entity));
        }
        // For input without any '&', the result has the same characters as the input, but it is a
        // new string instance.
        return result.ToString();
    }

    /// <summary>
    /// Converts a numeric reference value to a char, remapping only codes 128 through 159 through
    /// Windows1252Chars. For example, 65 and 160 are cast directly, 128 becomes 8364 (index 0), and
    /// 150 becomes 8211 (index 22).
    /// </summary>
    private static char ConvertCodePoint(int code) {
        // 128 + 32 - 1 = 159 with the current table. It is derived from the array length so the
        // bound follows any change to the table.
        int lastMapped = 128 + Windows1252Chars.Length - 1;
        // Values below 128 or above 159 skip the table, and so does any negative value.
        if (code < 128 || code > lastMapped) {
            return (char)code;
        }
        // In range, the index is code - 128, which lies between 0 and 31 and always within the
        // array.
        return (char)Windows1252Chars[code - 128];
    }

    /// <summary>
    /// The two states of the decoding loop in DecodeHtmlEntities: Text is the initial state, and
    /// Entity is entered on '&amp;'.
    /// </summary>
    private enum EntityState {
        Text = 0,
        Entity = 1
    }
}
