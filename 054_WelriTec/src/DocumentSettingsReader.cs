/*
 * Reads a document's settings from an AttributeReader into the Document's settings, view setup,
 * compatibility flags, footnote and endnote options, variables and footnote separators.
 * ReadDocumentSettings walks the children of the settings element, maps each child's name to a
 * number through a static dictionary built on first use, and dispatches on that number. Each case
 * either makes a direct assignment or calls a helper reader. The helpers take one of two shapes:
 * those that loop over child elements with jgy(name) until the named element ends, and those that
 * step through the current element's attributes with jhb(). The three name tables are kept in
 * LookupTables, so they are built once and then reused by every later call.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// Holds only static routines; the private constructor below keeps the class from being
/// instantiated.
/// </summary>
internal class DocumentSettingsReader {
    private DocumentSettingsReader() {
    }

    /// <summary>
    /// Entry point for the settings element. It fetches the reader, document, settings and view
    /// setup from the context, resets compatibility state and the zhb flag, then loops over the
    /// children. Each child's name is looked up in LookupTables.ahzd. Names that are null or not in
    /// the table are passed to the parameterless jgy(), and every other name is handled by the
    /// switch. Settings the file does not mention keep whatever values they already had, except
    /// zhb, which is forced to false before reading.
    /// </summary>
    internal static void ReadDocumentSettings(DocumentContext3 context) {
        // Passed along with every string literal in this method to BookmarkStart.b; each helper
        // below passes its own number.
        int stringKey = 3;
        // The context supplies both the reader and the document; ReadFormatAttribute and
        // ReadSeparator later obtain their reader through the same accessor on the builder they
        // receive.
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        Document document = context.__n5feceb66ffc86f38d952786c();
        DocumentSettings settings = document.Settings;
        ViewSetup viewSetup = document.ViewSetup;
        // This reset runs before the loop, so any flags that case 61 reads are applied on top of
        // it and are not cleared afterwards.
        settings.zjf().zmr();
        // Fetched once here and handed to ReadCompatibility when case 61 appears.
        CompatibilityFlags compatibility = document.Settings.zjf();
        // Set to false up front so that a file without the element for case 53 leaves zhb false
        // rather than keeping an earlier value.
        settings.zhb = false;
        // jgy with an element name drives the loop over that element's children, and the loop ends
        // when it returns false. The null-name and unknown-name branches call the parameterless
        // jgy() before continuing, as the default case does, instead of handing the element to a
        // reader.
        while (reader.jgy(BookmarkStart.b("\u975f\u0005\u9f04\u49e5\u5add\ub0e2\u92e1\uc562\u5afd\u0712\u460d\u4e46\u2e59\u8764\u0992\u4387\u79bb\uc470\u5218\ua715", stringKey))) {
            // jgq() gives the current node's name as a string; a null result is treated as nothing
            // to handle.
            string text = reader.jgq();
            if (text == null) {
                reader.jgy();
                continue;
            }
            // The table is built the first time a named child is met and is stored in
            // LookupTables.ahzd, so later children and later documents reuse it. It holds 72
            // entries, matching the switch cases for indexes 0 through 71.
            if (LookupTables.ahzd == null) {
                // A capacity of 72 matches the number of entries added, so the dictionary does not
                // need to grow while it is filled.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(72);
                dictionary.Add(BookmarkStart.b("", stringKey), 0);
                dictionary.Add(BookmarkStart.b("", stringKey), 1);
                dictionary.Add(BookmarkStart.b("", stringKey), 2);
                dictionary.Add(BookmarkStart.b("", stringKey), 3);
                dictionary.Add(BookmarkStart.b("", stringKey), 4);
                dictionary.Add(BookmarkStart.b("", stringKey), 5);
                dictionary.Add(BookmarkStart.b("", stringKey), 6);
                dictionary.Add(BookmarkStart.b("", stringKey), 7);
                dictionary.Add(BookmarkStart.b("", stringKey), 8);
                dictionary.Add(BookmarkStart.b("", stringKey), 9);
                dictionary.Add(BookmarkStart.b("", stringKey), 10);
                dictionary.Add(BookmarkStart.b("", stringKey), 11);
                dictionary.Add(BookmarkStart.b("", stringKey), 12);
                dictionary.Add(BookmarkStart.b("", stringKey), 13);
                dictionary.Add(BookmarkStart.b("", stringKey), 14);
                dictionary.Add(BookmarkStart.b("", stringKey), 15);
                dictionary.Add(BookmarkStart.b("", stringKey), 16);
                dictionary.Add(BookmarkStart.b("", stringKey), 17);
                dictionary.Add(BookmarkStart.b("", stringKey), 18);
                dictionary.Add(BookmarkStart.b("", stringKey), 19);
                dictionary.Add(BookmarkStart.b("", stringKey), 20);
                dictionary.Add(BookmarkStart.b("", stringKey), 21);
                dictionary.Add(BookmarkStart.b("", stringKey), 22);
                dictionary.Add(BookmarkStart.b("", stringKey), 23);
                dictionary.Add(BookmarkStart.b("", stringKey), 24);
                dictionary.Add(BookmarkStart.b("", stringKey), 25);
                dictionary.Add(BookmarkStart.b("", stringKey), 26);
                dictionary.Add(BookmarkStart.b("", stringKey), 27);
                dictionary.Add(BookmarkStart.b("", stringKey), 28);
                dictionary.Add(BookmarkStart.b("", stringKey), 29);
                dictionary.Add(BookmarkStart.b("", stringKey), 30);
                dictionary.Add(BookmarkStart.b("", stringKey), 31);
                dictionary.Add(BookmarkStart.b("", stringKey), 32);
                dictionary.Add(BookmarkStart.b("", stringKey), 33);
                dictionary.Add(BookmarkStart.b("", stringKey), 34);
                dictionary.Add(BookmarkStart.b("", stringKey), 35);
                dictionary.Add(BookmarkStart.b("", stringKey), 36);
                dictionary.Add(BookmarkStart.b("", stringKey), 37);
                dictionary.Add(BookmarkStart.b("", stringKey), 38);
                dictionary.Add(BookmarkStart.b("", stringKey), 39);
                dictionary.Add(BookmarkStart.b("", stringKey), 40);
                dictionary.Add(BookmarkStart.b("", stringKey), 41);
                dictionary.Add(BookmarkStart.b("", stringKey), 42);
                dictionary.Add(BookmarkStart.b("", stringKey), 43);
                dictionary.Add(BookmarkStart.b("", stringKey), 44);
                dictionary.Add(BookmarkStart.b("", stringKey), 45);
                dictionary.Add(BookmarkStart.b("", stringKey), 46);
                dictionary.Add(BookmarkStart.b("", stringKey), 47);
                dictionary.Add(BookmarkStart.b("", stringKey), 48);
                dictionary.Add(BookmarkStart.b("", stringKey), 49);
                dictionary.Add(BookmarkStart.b("", stringKey), 50);
                dictionary.Add(BookmarkStart.b("", stringKey), 51);
                dictionary.Add(BookmarkStart.b("", stringKey), 52);
                dictionary.Add(BookmarkStart.b("", stringKey), 53);
                dictionary.Add(BookmarkStart.b("", stringKey), 54);
                dictionary.Add(BookmarkStart.b("", stringKey), 55);
                dictionary.Add(BookmarkStart.b("", stringKey), 56);
                dictionary.Add(BookmarkStart.b("", stringKey), 57);
                dictionary.Add(BookmarkStart.b("", stringKey), 58);
                dictionary.Add(BookmarkStart.b("", stringKey), 59);
                dictionary.Add(BookmarkStart.b("", stringKey), 60);
                dictionary.Add(BookmarkStart.b("", stringKey), 61);
                dictionary.Add(BookmarkStart.b("", stringKey), 62);
                dictionary.Add(BookmarkStart.b("", stringKey), 63);
                dictionary.Add(BookmarkStart.b("", stringKey), 64);
                dictionary.Add(BookmarkStart.b("", stringKey), 65);
                dictionary.Add(BookmarkStart.b("", stringKey), 66);
                dictionary.Add(BookmarkStart.b("", stringKey), 67);
                dictionary.Add(BookmarkStart.b("", stringKey), 68);
                dictionary.Add(BookmarkStart.b("", stringKey), 69);
                dictionary.Add(BookmarkStart.b("", stringKey), 70);
                dictionary.Add(BookmarkStart.b("", stringKey), 71);
                // Assigned only after the last Add; from then on the null check above skips
                // construction.
                LookupTables.ahzd = dictionary;
            }
            int index;
            // A name that is not in the table is not an error; it is handled like a null name, so
            // unrecognized settings are ignored.
            if (!LookupTables.ahzd.TryGetValue(text, out index)) {
                reader.jgy();
                continue;
            }
            // Each case either reads one value from the current element and stores it, or hands
            // the element to a helper. jjg() yields a bool, which is why case 49 can negate it.
            // Results of jjd() go through a converter before they are stored, and results of jje()
            // are stored as they come.
            switch (index) {
                case 0:
                    settings.zib = reader.jjg();
                    break;
                case 1:
                    settings.zhx = reader.jjg();
                    break;
                // Index 2 is recognized but assigns nothing and makes no reader call.
                case 2:
                    break;
                case 3:
                    settings.zgr = reader.jjg();
                    break;
                case 4:
                    settings.zgq = reader.jjg();
                    break;
                case 5:
                    settings.zgs = reader.jje();
                    break;
                case 6:
                    settings.zfc = reader.jjg();
                    break;
                case 7:
                    settings.zez = reader.jjg();
                    break;
                case 8:
                    settings.zey = reader.jjg();
                    break;
                case 9:
                    settings.zex = reader.jjg();
                    break;
                case 10:
                    settings.zgf = reader.jjg();
                    break;
                case 11:
                    settings.zhs = reader.jjg();
                    break;
                case 12:
                    settings.zht = reader.jjg();
                    break;
                case 13:
                    settings.zhw = reader.jjg();
                    break;
                case 14:
                    settings.zhz = reader.jjg();
                    break;
                case 15:
                    // Unlike the neighbouring cases, zia comes from jgr, called with a named
                    // attribute and an empty string, rather than from one of the jj* value
                    // readers.
                    settings.zia = reader.jgr(BookmarkStart.b("\u975f\u0005\u9f04\u49e5\u5add\ub0e2\u92e1\uc562\u5aec\u070d\u5ef7\u4fc7\u2b29\u8e4b\u0995\u6c29\u78b7\uc474\u9100\u31e9\ua7b7\u4f0f\u0016", stringKey), "");
                    break;
                case 16:
                    // EnumConverter.hsh converts the raw jjd() value before it is assigned. Cases
                    // 34, 36, 54 and 71 follow the same jjd-plus-converter pattern.
                    viewSetup.DocumentViewType = EnumConverter.hsh(reader.jjd());
                    break;
                case 17:
                    // The zoom element carries more than one attribute, so ReadZoom consumes its
                    // attributes instead of reading a single value.
                    ReadZoom(viewSetup, reader);
                    break;
                case 18:
                    viewSetup.DoNotDisplayPageBoundaries = reader.jjg();
                    break;
                case 19:
                    viewSetup.DisplayBackgroundShape = reader.jjg();
                    break;
                case 20:
                    settings.zfa = reader.jjg();
                    break;
                case 21:
                    settings.zfb = reader.jjg();
                    break;
                case 22:
                    settings.zfd = reader.jjg();
                    break;
                case 23:
                    settings.zfe = reader.jjg();
                    break;
                case 24:
                    settings.zff = reader.jjg();
                    break;
                case 25:
                    settings.zfg = reader.jjg();
                    break;
                case 26:
                    settings.zfh = reader.jjg();
                    break;
                case 27:
                    settings.zfi = reader.jjg();
                    break;
                case 28:
                    settings.zhy = reader.jjg();
                    break;
                case 29:
                    settings.zfj = reader.jjg();
                    break;
                case 30:
                    // One element carries two related settings; ReadSettingsOptions reads both
                    // from its attributes.
                    ReadSettingsOptions(settings, reader);
                    break;
                case 31:
                    viewSetup.FormsDesign = reader.jjg();
                    break;
                case 32:
                    settings.zfm = reader.jjd();
                    break;
                case 33:
                    settings.zfn = reader.jjg();
                    break;
                case 34:
                    settings.zfs = EnumConverter.hse(reader.jjd());
                    break;
                // Like index 2, index 35 is recognized but stores nothing.
                case 35:
                    break;
                case 36:
                    settings.ziy = ByteReader2.dhw(reader.jjd());
                    break;
                case 37:
                    settings.zfu = reader.jjg();
                    break;
                case 38:
                    // Protection writes to the Document itself as well as to its settings, so the
                    // whole document is passed.
                    ReadProtection(document, reader);
                    break;
                case 39:
                    settings.zga = reader.jje();
                    break;
                case 40:
                    settings.zgb = reader.jjg();
                    break;
                case 41:
                    settings.zgc = reader.jje();
                    break;
                case 42:
                    settings.zgd = reader.jje();
                    break;
                case 43:
                    settings.zge = reader.jjg();
                    break;
                case 44:
                    settings.zgp = reader.jjg();
                    break;
                case 45:
                    settings.zgt = reader.jje();
                    break;
                case 46:
                    settings.zgu = reader.jje();
                    break;
                case 47:
                    settings.zgv = reader.jje();
                    break;
                case 48:
                    settings.zgw = reader.jje();
                    break;
                case 49:
                    // Stored inverted: a value of true leaves zgx false, and a value of false sets
                    // it to true.
                    settings.zgx = !reader.jjg();
                    break;
                case 50:
                    settings.zgy = reader.jje();
                    break;
                case 51:
                    settings.zgz = reader.jje();
                    break;
                case 52:
                    settings.zha = reader.jjg();
                    break;
                case 53:
                    settings.zhb = reader.jjg();
                    break;
                case 54:
                    settings.zhc = EnumConverter.hsf(reader.jjd());
                    break;
                case 55:
                    settings.zhd = reader.jjg();
                    break;
                case 56:
                    settings.zhe = reader.jjg();
                    break;
                case 57:
                    // ReadLanguage returns one attribute's value for zhg and may also overwrite
                    // settings.zhf from another attribute of the same element. Cases 57 and 58
                    // both write zhf this way, so whichever of the two elements comes last decides
                    // its value.
                    settings.zhg = ReadLanguage(reader, settings);
                    break;
                case 58:
                    settings.zhh = ReadLanguage(reader, settings);
                    break;
                case 59:
                    // The name of the current element from jgq() is passed so that
                    // ReadFormatAttribute loops over this element's children and stops at its end.
                    // Footnote and endnote options share that routine and differ only in the
                    // FormatBase object they fill.
                    ReadFormatAttribute(context, reader.jgq(), document.FootnoteOptions);
                    break;
                case 60:
                    ReadFormatAttribute(context, reader.jgq(), document.EndnoteOptions);
                    break;
                case 61:
                    // compatibility is the object fetched and reset before the loop, so flags read
                    // here land on the document's settings.
                    ReadCompatibility(compatibility, reader);
                    break;
                case 62:
                    // Variables are added to the document's collection as each child is read.
                    ReadVariables(document.Variables, reader);
                    break;
                case 63:
                    settings.zhj = reader.jjg();
                    break;
                case 64:
                    settings.zhk = reader.jjg();
                    break;
                case 65:
                    settings.zhl = reader.jjg();
                    break;
                case 66:
                    settings.zhm = reader.jjg();
                    break;
                case 67:
                    settings.zhn = reader.jjg();
                    break;
                case 68:
                    settings.zho = reader.jjg();
                    break;
                case 69:
                    settings.zhp = reader.jjg();
                    break;
                case 70:
                    settings.zhq = reader.jje();
                    break;
                case 71:
                    // DirectionConverter.jql maps the raw jjd() value to the type stored in zhr.
                    settings.zhr = DirectionConverter.jql(reader.jjd());
                    break;
                default:
                    reader.jgy();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads zoom attributes from the current element. jhb() steps through the attributes, jgq()
    /// names the current one, and jgs() or jgt() reads its value. Attributes with other names are
    /// passed over, so an element that carries neither attribute leaves ZoomType and ZoomPercent
    /// unchanged.
    /// </summary>
    private static void ReadZoom(ViewSetup viewSetup, AttributeReader reader) {
        int stringKey = 14;
        while (reader.jhb()) {
            string text = reader.jgq();
            // A null name goes straight to the next jhb() call; unlike the element loops, the
            // attribute loops never call jgy().
            if (text == null) {
                continue;
            }
            if (text == BookmarkStart.b("", stringKey)) {
                // ZoomType goes through EnumConverter.hsi, while ZoomPercent in the next branch is
                // read with jgt() and stored without conversion.
                viewSetup.ZoomType = EnumConverter.hsi(reader.jgs());
            } else if (text == BookmarkStart.b("", stringKey)) {
                viewSetup.ZoomPercent = reader.jgt();
            }
        }
    }

    /// <summary>
    /// Reads the attributes of a language element. One attribute becomes the return value, which
    /// stays string.Empty if that attribute is absent. The other is converted by
    /// AttributeConverter.wxv, cast to LocaleIDs and written directly into settings.zhf as a side
    /// effect. The two come from separate attributes, so when only the second is present the caller
    /// gets string.Empty while zhf is still updated.
    /// </summary>
    private static string ReadLanguage(AttributeReader reader, DocumentSettings settings) {
        int stringKey = 12;
        string result = string.Empty;
        while (reader.jhb()) {
            string text = reader.jgq();
            if (text == null) {
                continue;
            }
            if (text == BookmarkStart.b("", stringKey)) {
                result = reader.jgs();
            } else if (text == BookmarkStart.b("", stringKey)) {
                // The result of wxv, always called here with false, is cast directly to LocaleIDs.
                settings.zhf = (LocaleIDs) AttributeConverter.wxv(reader.jgs(), false);
            }
        }
        return result;
    }

    /// <summary>
    /// Reads two attributes of one element into zfk and zfl. Both go through EnumConverter.hsg, and
    /// an attribute that is absent leaves its field unchanged.
    /// </summary>
    private static void ReadSettingsOptions(DocumentSettings settings, AttributeReader reader) {
        int stringKey = 19;
        while (reader.jhb()) {
            string text = reader.jgq();
            if (text == null) {
                continue;
            }
            if (text == BookmarkStart.b("", stringKey)) {
                settings.zfk = EnumConverter.hsg(reader.jgs());
            } else if (text == BookmarkStart.b("", stringKey)) {
                settings.zfl = EnumConverter.hsg(reader.jgs());
            }
        }
    }

    /// <summary>
    /// Reads protection attributes, which may appear in any order because each jhb() step tests the
    /// name against all four. The first is converted and applied through settings.zjd. The second
    /// and third are read with jkb() into settings.zev and Document.EnforceDocProt. The last is
    /// parsed by ByteReader2.dhw and cast to uint for zgl.
    /// </summary>
    private static void ReadProtection(Document document, AttributeReader reader) {
        int stringKey = 1;
        while (reader.jhb()) {
            string text = reader.jgq();
            if (text == null) {
                continue;
            }
            if (text == BookmarkStart.b("", stringKey)) {
                document.Settings.zjd(EnumConverter.hsd(reader.jgs()));
            } else if (text == BookmarkStart.b("", stringKey)) {
                document.Settings.zev = reader.jkb();
            } else if (text == BookmarkStart.b("", stringKey)) {
                document.EnforceDocProt = reader.jkb();
            } else if (text == BookmarkStart.b("", stringKey)) {
                // If dhw yields a negative int, the default unchecked cast wraps it, so -1 would
                // become 4294967295.
                document.Settings.zgl = (uint) ByteReader2.dhw(reader.jgs());
            }
        }
    }

    /// <summary>
    /// Reads the children of the compatibility element into flags. Each child's name is mapped
    /// through LookupTables.ahze, which is built on first use with 50 entries. The switch then
    /// passes the child's bool value to one setter per index. Six indexes (35, 42, 43, 46, 47 and
    /// 49) pass the negated value, so for those a child whose value reads true turns the flag off.
    /// </summary>
    private static void ReadCompatibility(CompatibilityFlags flags, AttributeReader reader) {
        int stringKey = 7;
        // zmr(true) runs before any child is read, so flags present in the file are applied on top
        // of it. The caller has already called zmr() with no argument before reaching this
        // element.
        flags.zmr(true);
        // Uses the same child-element loop as the outer reader: jgy(name) ends the loop at the
        // close of this element, and null or unknown names go to the parameterless jgy().
        while (reader.jgy(BookmarkStart.b("", stringKey))) {
            string text = reader.jgq();
            if (text == null) {
                reader.jgy();
                continue;
            }
            // Built once and stored in LookupTables.ahze; the capacity of 50 matches the 50
            // entries, one for each switch case.
            if (LookupTables.ahze == null) {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(50);
                dictionary.Add(BookmarkStart.b("", stringKey), 0);
                dictionary.Add(BookmarkStart.b("", stringKey), 1);
                dictionary.Add(BookmarkStart.b("", stringKey), 2);
                dictionary.Add(BookmarkStart.b("", stringKey), 3);
                dictionary.Add(BookmarkStart.b("", stringKey), 4);
                dictionary.Add(BookmarkStart.b("", stringKey), 5);
                dictionary.Add(BookmarkStart.b("", stringKey), 6);
                dictionary.Add(BookmarkStart.b("", stringKey), 7);
                dictionary.Add(BookmarkStart.b("", stringKey), 8);
                dictionary.Add(BookmarkStart.b("", stringKey), 9);
                dictionary.Add(BookmarkStart.b("", stringKey), 10);
                dictionary.Add(BookmarkStart.b("", stringKey), 11);
                dictionary.Add(BookmarkStart.b("", stringKey), 12);
                dictionary.Add(BookmarkStart.b("", stringKey), 13);
                dictionary.Add(BookmarkStart.b("", stringKey), 14);
                dictionary.Add(BookmarkStart.b("", stringKey), 15);
                dictionary.Add(BookmarkStart.b("", stringKey), 16);
                dictionary.Add(BookmarkStart.b("", stringKey), 17);
                dictionary.Add(BookmarkStart.b("", stringKey), 18);
                dictionary.Add(BookmarkStart.b("", stringKey), 19);
                dictionary.Add(BookmarkStart.b("", stringKey), 20);
                dictionary.Add(BookmarkStart.b("", stringKey), 21);
                dictionary.Add(BookmarkStart.b("", stringKey), 22);
                dictionary.Add(BookmarkStart.b("", stringKey), 23);
                dictionary.Add(BookmarkStart.b("", stringKey), 24);
                dictionary.Add(BookmarkStart.b("", stringKey), 25);
                dictionary.Add(BookmarkStart.b("", stringKey), 26);
                dictionary.Add(BookmarkStart.b("", stringKey), 27);
                dictionary.Add(BookmarkStart.b("", stringKey), 28);
                dictionary.Add(BookmarkStart.b("", stringKey), 29);
                dictionary.Add(BookmarkStart.b("", stringKey), 30);
                dictionary.Add(BookmarkStart.b("", stringKey), 31);
                dictionary.Add(BookmarkStart.b("", stringKey), 32);
                dictionary.Add(BookmarkStart.b("", stringKey), 33);
                dictionary.Add(BookmarkStart.b("", stringKey), 34);
                dictionary.Add(BookmarkStart.b("", stringKey), 35);
                dictionary.Add(BookmarkStart.b("", stringKey), 36);
                dictionary.Add(BookmarkStart.b("", stringKey), 37);
                dictionary.Add(BookmarkStart.b("", stringKey), 38);
                dictionary.Add(BookmarkStart.b("", stringKey), 39);
                dictionary.Add(BookmarkStart.b("", stringKey), 40);
                dictionary.Add(BookmarkStart.b("", stringKey), 41);
                dictionary.Add(BookmarkStart.b("", stringKey), 42);
                dictionary.Add(BookmarkStart.b("", stringKey), 43);
                dictionary.Add(BookmarkStart.b("", stringKey), 44);
                dictionary.Add(BookmarkStart.b("", stringKey), 45);
                dictionary.Add(BookmarkStart.b("", stringKey), 46);
                dictionary.Add(BookmarkStart.b("", stringKey), 47);
                dictionary.Add(BookmarkStart.b("", stringKey), 48);
                dictionary.Add(BookmarkStart.b("", stringKey), 49);
                LookupTables.ahze = dictionary;
            }
            int index;
            if (!LookupTables.ahze.TryGetValue(text, out index)) {
                reader.jgy();
                continue;
            }
            // Every case passes the bool from jjg() to one setter on flags; only the setter and
            // whether the value is negated differ.
            switch (index) {
                case 0:
                    flags.zkg(reader.jjg());
                    break;
                case 1:
                    flags.zlk(reader.jjg());
                    break;
                case 2:
                    flags.zjr(reader.jjg());
                    break;
                case 3:
                    flags.zky(reader.jjg());
                    break;
                case 4:
                    flags.zjy(reader.jjg());
                    break;
                case 5:
                    flags.zka(reader.jjg());
                    break;
                case 6:
                    flags.zks(reader.jjg());
                    break;
                case 7:
                    flags.zki(reader.jjg());
                    break;
                case 8:
                    flags.zlf(reader.jjg());
                    break;
                case 9:
                    flags.zko(reader.jjg());
                    break;
                case 10:
                    flags.zkd(reader.jjg());
                    break;
                case 11:
                    flags.zkp(reader.jjg());
                    break;
                case 12:
                    flags.zkv(reader.jjg());
                    break;
                case 13:
                    flags.zla(reader.jjg());
                    break;
                case 14:
                    flags.zkx(reader.jjg());
                    break;
                case 15:
                    flags.zjz(reader.jjg());
                    break;
                case 16:
                    flags.zlj(reader.jjg());
                    break;
                case 17:
                    flags.zkk(reader.jjg());
                    break;
                case 18:
                    flags.zld(reader.jjg());
                    break;
                case 19:
                    flags.zli(reader.jjg());
                    break;
                case 20:
                    flags.zke(reader.jjg());
                    break;
                case 21:
                    flags.zjq(reader.jjg());
                    break;
                case 22:
                    flags.zlb(reader.jjg());
                    break;
                case 23:
                    flags.zjv(reader.jjg());
                    break;
                case 24:
                    flags.zkm(reader.jjg());
                    break;
                case 25:
                    flags.zkc(reader.jjg());
                    break;
                case 26:
                    flags.zkh(reader.jjg());
                    break;
                case 27:
                    flags.zkr(reader.jjg());
                    break;
                case 28:
                    flags.zkq(reader.jjg());
                    break;
                case 29:
                    flags.zlg(reader.jjg());
                    break;
                case 30:
                    flags.zjx(reader.jjg());
                    break;
                case 31:
                    flags.zju(reader.jjg());
                    break;
                case 32:
                    flags.zln(reader.jjg());
                    break;
                case 33:
                    flags.zlu(reader.jjg());
                    break;
                case 34:
                    flags.zls(reader.jjg());
                    break;
                case 35:
                    // Negated: a child whose value reads true calls zlr(false).
                    flags.zlr(!reader.jjg());
                    break;
                case 36:
                    flags.zlc(reader.jjg());
                    break;
                case 37:
                    flags.zjt(reader.jjg());
                    break;
                case 38:
                    flags.zkn(reader.jjg());
                    break;
                case 39:
                    flags.zjw(reader.jjg());
                    break;
                case 40:
                    flags.zlt(reader.jjg());
                    break;
                case 41:
                    flags.zjo(reader.jjg());
                    break;
                case 42:
                    // Indexes 42 and 43 both invert the value before passing it on.
                    flags.zlp(!reader.jjg());
                    break;
                case 43:
                    flags.zkt(!reader.jjg());
                    break;
                case 44:
                    flags.zlz(reader.jjg());
                    break;
                case 45:
                    flags.zmb(reader.jjg());
                    break;
                case 46:
                    // Indexes 46 and 47 invert the value as well.
                    flags.zmd(!reader.jjg());
                    break;
                case 47:
                    flags.zmf(!reader.jjg());
                    break;
                case 48:
                    flags.zmg(reader.jjg());
                    break;
                case 49:
                    // Inverted, like indexes 35, 42, 43, 46 and 47.
                    flags.zkw(!reader.jjg());
                    break;
                default:
                    reader.jgy();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads document variables. Each child element with the expected name carries a variable's
    /// name and value as attributes; children with any other name go to the parameterless jgy().
    /// </summary>
    private static void ReadVariables(VariableCollection variables, AttributeReader reader) {
        int stringKey = 13;
        while (reader.jgy(BookmarkStart.b("", stringKey))) {
            // Only one child name is accepted; anything else is passed over before its attributes
            // are examined.
            if (!(reader.jgq() == BookmarkStart.b("", stringKey))) {
                reader.jgy();
                continue;
            }
            // Reset for every child so that a name or value from one variable never carries over
            // into the next.
            string name = null;
            string value = null;
            // The inner attribute loop collects the name and value in any order before the
            // variable is added.
            while (reader.jhb()) {
                string text = reader.jgq();
                if (text == null) {
                    continue;
                }
                if (text == BookmarkStart.b("", stringKey)) {
                    name = reader.jgs();
                } else if (text == BookmarkStart.b("", stringKey)) {
                    value = reader.jgs();
                }
            }
            // A variable without a name attribute is dropped. One that has a name but no value
            // attribute is added with a null value.
            if (name != null) {
                variables.Add(name, value);
            }
        }
    }

    /// <summary>
    /// Fills a FormatBase from the children of the element named by elementName, which also marks
    /// where the loop stops. For indexes 0 to 3, four of the six recognized children set a numbered
    /// attribute on format through SetAttr, using keys 2, 1, 4 and 3. The other two create footnote
    /// or endnote separators and leave format untouched. ReadDocumentSettings calls this for both
    /// footnote and endnote options.
    /// </summary>
    internal static void ReadFormatAttribute(DocumentBuilder builder, string elementName, FormatBase format) {
        int stringKey = 17;
        // Obtained through the same accessor that ReadDocumentSettings uses on its context.
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jgy(elementName)) {
            string text = reader.jgq();
            if (text == null) {
                reader.jgy();
                continue;
            }
            // Built once and stored in LookupTables.ahzf; its six entries match cases 0 to 5.
            if (LookupTables.ahzf == null) {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(BookmarkStart.b("\u975f\u0005\u9f04\u49e5\u5add\ub0e2\u92e1\uc562\u5afc\u070d\u4601\u466b\u8763\u0987\u379d\uc91e", stringKey), 0);
                dictionary.Add(BookmarkStart.b("\u975f\u0005\u9f04\u49e5\u5add\ub0e2\u92e1\uc562\u5afd\u0712\u460d\u4e46\u2e59\u8767\u0987\u46b5", stringKey), 1);
                dictionary.Add(BookmarkStart.b("", stringKey), 2);
                dictionary.Add(BookmarkStart.b("", stringKey), 3);
                dictionary.Add(BookmarkStart.b("", stringKey), 4);
                dictionary.Add(BookmarkStart.b("", stringKey), 5);
                LookupTables.ahzf = dictionary;
            }
            int index;
            if (!LookupTables.ahzf.TryGetValue(text, out index)) {
                reader.jgy();
                continue;
            }
            switch (index) {
                case 0:
                    // Attribute key 2 receives the raw value after conversion by
                    // AttributeConverter2.hvk.
                    format.SetAttr(2, AttributeConverter2.hvk(reader.jjd()));
                    break;
                case 1:
                    // Two conversions are chained: zob converts the raw value, and the
                    // one-argument zoa converts that result into what is stored under key 1.
                    format.SetAttr(1, BorderTypeConverter.zoa(BorderTypeConverter.zob(reader.jjd())));
                    break;
                case 2:
                    // Key 4 stores the jje() value as it comes, with no converter.
                    format.SetAttr(4, reader.jje());
                    break;
                case 3:
                    // Key 3 receives the raw value after conversion by AttributeConverter2.hvh.
                    format.SetAttr(3, AttributeConverter2.hvh(reader.jjd()));
                    break;
                case 4:
                    // Cases 4 and 5 fix the separator type by case, not by which options object is
                    // being filled, so either can occur under footnote or endnote options.
                    ReadSeparator(builder, FootnoteType.Footnote);
                    break;
                case 5:
                    ReadSeparator(builder, FootnoteType.Endnote);
                    break;
                default:
                    reader.jgy();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one attribute from the current element. If that attribute is present, it builds a
    /// FootnoteSeparator for the resulting direction and registers it with the builder's document.
    /// </summary>
    private static void ReadSeparator(DocumentBuilder builder, FootnoteType type) {
        int stringKey = 10;
        // -1 marks that no matching attribute has been read. It stays -1 when the attribute is
        // absent, and the check after the loop then returns without creating a separator.
        Direction direction = (Direction) (-1);
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jhb()) {
            string text = reader.jgq();
            if (text == null) {
                continue;
            }
            if (text == BookmarkStart.b("", stringKey)) {
                // Along with the attribute text, the two-argument zoa receives whether this is an
                // endnote separator.
                bool isEndnote = type == FootnoteType.Endnote;
                direction = BorderTypeConverter.zoa(reader.jgs(), isEndnote);
            }
        }
        if (direction == (Direction) (-1)) {
            return;
        }
        // The separator is built for the document obtained from the builder and then passed,
        // together with its direction, to ksq on that document's FootnoteSeparators.
        FootnoteSeparator separator = new FootnoteSeparator(builder.__n5feceb66ffc86f38d952786c(), direction);
        builder.__n5feceb66ffc86f38d952786c().FootnoteSeparators.ksq(direction, separator);
    }
}
