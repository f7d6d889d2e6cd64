/*
 * Reads a document's settings from a sequence of named entries on a reader and writes each
 * recognized value into the document's settings, its view setup, its protection values, its
 * compatibility options, its variables and its footnote and endnote options. ReadSettings is the
 * entry point. It loops over entries, maps each name to an index through a dictionary built once
 * and cached in a static field of sprᡜ, and dispatches on that index. Nested groups go to the
 * private Read helpers. ReadCompatibility and ReadNoteOptions repeat this lookup-and-switch
 * pattern with their own cached tables, while the smaller helpers match attributes with a plain
 * if/else chain. Null or unlisted names go to reader.ᜂ and change nothing.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// Has only static members and a private constructor, so callers never create an instance. They
/// start at ReadSettings, and ReadNoteOptions is internal so it can also be called directly with
/// any end tag and target format.
/// </summary>
internal class DocumentSettingsReader
{
    /// <summary>
    /// Private and empty, which keeps code outside the class from creating instances.
    /// </summary>
    private DocumentSettingsReader()
    {
    }

    /// <summary>
    /// Walks the entries of source until reader.ᜃ returns false for the closing name, and applies
    /// one switch case per recognized name. Nested groups are handed to helpers that read from the
    /// same reader, so the outer loop resumes after each helper returns. An entry that appears
    /// twice is applied twice in reading order, so for plain assignments the later value wins.
    /// </summary>
    internal static void ReadSettings(yv source)
    {
        const int stringKey = 4;
        // The reader, document, settings and view are fetched once here and shared by every case
        // below. Helpers get them as arguments, except ReadNoteOptions, which asks its source for
        // the reader again.
        spr᳦ reader = source.ᜏ();
        Document document = source.__n72e339a6c48df2d7f70e5ceb();
        wz settings = document.Settings;
        ViewSetup view = document.ViewSetup;
        // Runs once before any entry is applied, so whatever this call does to the object from
        // settings.ᜃ is done before case 61 hands that object to ReadCompatibility.
        settings.ᜃ().ᜦ();
        xa compatibility = document.Settings.ᜃ();
        // Gives ᝏ a starting value of false. Only case 53 sets it from input, so a settings block
        // without that entry leaves it false rather than keeping an earlier value.
        settings.ᝏ = false;

        // Each pass handles one entry. The loop ends when reader.ᜃ returns false for the closing
        // name passed here.
        while (reader.ᜃ(BookmarkStart.b("", stringKey)))
        {
            string name = reader.ᜭ();
            // A null name is passed to reader.ᜂ before the next pass. This differs from the
            // attribute loops in the smaller helpers, which only continue.
            if (name == null)
            {
                reader.ᜂ();
                continue;
            }

            // The name table is built lazily, on the first non-null name, and stored in a static
            // field. Later calls reuse it and skip this block.
            if (sprᡜ.ᠸ == null)
            {
                // Capacity 72 equals the entry count, indices 0 to 71, so the dictionary does not
                // grow while filling. Dictionary.Add throws on a repeated key, so each name here
                // must be distinct. A new setting needs a new name with index 72, a matching case
                // label and a larger capacity.
                Dictionary<string, int> keys = new Dictionary<string, int>(72);
                keys.Add(BookmarkStart.b("", stringKey), 0);
                keys.Add(BookmarkStart.b("", stringKey), 1);
                keys.Add(BookmarkStart.b("", stringKey), 2);
                keys.Add(BookmarkStart.b("", stringKey), 3);
                keys.Add(BookmarkStart.b("", stringKey), 4);
                keys.Add(BookmarkStart.b("", stringKey), 5);
                keys.Add(BookmarkStart.b("", stringKey), 6);
                keys.Add(BookmarkStart.b("", stringKey), 7);
                keys.Add(BookmarkStart.b("", stringKey), 8);
                keys.Add(BookmarkStart.b("", stringKey), 9);
                keys.Add(BookmarkStart.b("", stringKey), 10);
                keys.Add(BookmarkStart.b("", stringKey), 11);
                keys.Add(BookmarkStart.b("", stringKey), 12);
                keys.Add(BookmarkStart.b("", stringKey), 13);
                keys.Add(BookmarkStart.b("", stringKey), 14);
                keys.Add(BookmarkStart.b("", stringKey), 15);
                keys.Add(BookmarkStart.b("", stringKey), 16);
                keys.Add(BookmarkStart.b("", stringKey), 17);
                keys.Add(BookmarkStart.b("", stringKey), 18);
                keys.Add(BookmarkStart.b("", stringKey), 19);
                keys.Add(BookmarkStart.b("", stringKey), 20);
                keys.Add(BookmarkStart.b("", stringKey), 21);
                keys.Add(BookmarkStart.b("", stringKey), 22);
                keys.Add(BookmarkStart.b("", stringKey), 23);
                keys.Add(BookmarkStart.b("", stringKey), 24);
                keys.Add(BookmarkStart.b("", stringKey), 25);
                keys.Add(BookmarkStart.b("", stringKey), 26);
                keys.Add(BookmarkStart.b("", stringKey), 27);
                keys.Add(BookmarkStart.b("", stringKey), 28);
                keys.Add(BookmarkStart.b("", stringKey), 29);
                keys.Add(BookmarkStart.b("", stringKey), 30);
                keys.Add(BookmarkStart.b("", stringKey), 31);
                keys.Add(BookmarkStart.b("", stringKey), 32);
                keys.Add(BookmarkStart.b("", stringKey), 33);
                keys.Add(BookmarkStart.b("", stringKey), 34);
                keys.Add(BookmarkStart.b("", stringKey), 35);
                keys.Add(BookmarkStart.b("", stringKey), 36);
                keys.Add(BookmarkStart.b("", stringKey), 37);
                keys.Add(BookmarkStart.b("", stringKey), 38);
                keys.Add(BookmarkStart.b("", stringKey), 39);
                keys.Add(BookmarkStart.b("", stringKey), 40);
                keys.Add(BookmarkStart.b("", stringKey), 41);
                keys.Add(BookmarkStart.b("", stringKey), 42);
                keys.Add(BookmarkStart.b("", stringKey), 43);
                keys.Add(BookmarkStart.b("", stringKey), 44);
                keys.Add(BookmarkStart.b("", stringKey), 45);
                keys.Add(BookmarkStart.b("", stringKey), 46);
                keys.Add(BookmarkStart.b("", stringKey), 47);
                keys.Add(BookmarkStart.b("", stringKey), 48);
                keys.Add(BookmarkStart.b("", stringKey), 49);
                keys.Add(BookmarkStart.b("", stringKey), 50);
                keys.Add(BookmarkStart.b("", stringKey), 51);
                keys.Add(BookmarkStart.b("", stringKey), 52);
                keys.Add(BookmarkStart.b("", stringKey), 53);
                keys.Add(BookmarkStart.b("", stringKey), 54);
                keys.Add(BookmarkStart.b("", stringKey), 55);
                keys.Add(BookmarkStart.b("", stringKey), 56);
                keys.Add(BookmarkStart.b("", stringKey), 57);
                keys.Add(BookmarkStart.b("", stringKey), 58);
                keys.Add(BookmarkStart.b("", stringKey), 59);
                keys.Add(BookmarkStart.b("", stringKey), 60);
                keys.Add(BookmarkStart.b("", stringKey), 61);
                keys.Add(BookmarkStart.b("", stringKey), 62);
                keys.Add(BookmarkStart.b("", stringKey), 63);
                keys.Add(BookmarkStart.b("", stringKey), 64);
                keys.Add(BookmarkStart.b("", stringKey), 65);
                keys.Add(BookmarkStart.b("", stringKey), 66);
                keys.Add(BookmarkStart.b("", stringKey), 67);
                keys.Add(BookmarkStart.b("", stringKey), 68);
                keys.Add(BookmarkStart.b("", stringKey), 69);
                keys.Add(BookmarkStart.b("", stringKey), 70);
                keys.Add(BookmarkStart.b("", stringKey), 71);
                sprᡜ.ᠸ = keys;
            }

            int index;
            // Names missing from the table go to reader.ᜂ, so unknown settings are passed over
            // without stopping the read.
            if (!sprᡜ.ᠸ.TryGetValue(name, out index))
            {
                reader.ᜂ();
                continue;
            }

            switch (index)
            {
                // Each index maps to one target. Most cases assign a single reader result to a
                // field of settings, the view cases write ViewSetup properties directly, and a few
                // delegate a nested group to a helper.
                case 0:
                    settings.ᝩ = reader.ᜉ();
                    break;
                case 1:
                    settings.ᝥ = reader.ᜉ();
                    break;
                // Indices 2 and 35 are in the table but make no reader call and change nothing.
                // Unlike unlisted names, they are not passed to reader.ᜂ.
                case 2:
                    break;
                case 3:
                    settings.ᝅ = reader.ᜉ();
                    break;
                case 4:
                    settings.ᝄ = reader.ᜉ();
                    break;
                case 5:
                    settings.ᝆ = reader.dzd();
                    break;
                case 6:
                    settings.iyx = reader.ᜉ();
                    break;
                case 7:
                    settings.iyu = reader.ᜉ();
                    break;
                case 8:
                    settings.iyt = reader.ᜉ();
                    break;
                case 9:
                    settings.iys = reader.ᜉ();
                    break;
                case 10:
                    settings.izh = reader.ᜉ();
                    break;
                case 11:
                    settings.ᝠ = reader.ᜉ();
                    break;
                case 12:
                    settings.ᝡ = reader.ᜉ();
                    break;
                case 13:
                    settings.ᝤ = reader.ᜉ();
                    break;
                case 14:
                    settings.ᝧ = reader.ᜉ();
                    break;
                case 15:
                    settings.ᝨ = reader.ᜀ(BookmarkStart.b("", stringKey), "");
                    break;
                case 16:
                    // The value from dzc is converted by fn.ᜂ and stored on the view setup, not on
                    // settings.
                    view.DocumentViewType = fn.ᜂ(reader.dzc());
                    break;
                case 17:
                    // Zoom is a nested group. ReadZoom reads its attributes and can set both
                    // ZoomType and ZoomPercent on view.
                    ReadZoom(view, reader);
                    break;
                case 18:
                    view.DoNotDisplayPageBoundaries = reader.ᜉ();
                    break;
                case 19:
                    view.DisplayBackgroundShape = reader.ᜉ();
                    break;
                case 20:
                    settings.iyv = reader.ᜉ();
                    break;
                case 21:
                    settings.iyw = reader.ᜉ();
                    break;
                case 22:
                    settings.iyy = reader.ᜉ();
                    break;
                case 23:
                    settings.iyz = reader.ᜉ();
                    break;
                case 24:
                    settings.ᜟ = reader.ᜉ();
                    break;
                case 25:
                    settings.ᜠ = reader.ᜉ();
                    break;
                case 26:
                    settings.ᜡ = reader.ᜉ();
                    break;
                case 27:
                    settings.ᜢ = reader.ᜉ();
                    break;
                case 28:
                    settings.ᝦ = reader.ᜉ();
                    break;
                case 29:
                    settings.ᜣ = reader.ᜉ();
                    break;
                case 30:
                    // ReadSettingsPair fills ᜤ and ᜥ from two attributes of this one entry.
                    ReadSettingsPair(settings, reader);
                    break;
                case 31:
                    view.FormsDesign = reader.ᜉ();
                    break;
                case 32:
                    settings.ᜦ = reader.dzc();
                    break;
                case 33:
                    settings.ᜧ = reader.ᜉ();
                    break;
                case 34:
                    // fn supplies converters for cases 16, 34 and 54, each through a different fn
                    // method, so each of these settings keeps its own mapping.
                    settings.ᜬ = fn.ᜀ(reader.dzc());
                    break;
                case 35:
                    break;
                case 36:
                    // sprᩬ.ᜆ converts the dzc result. ReadDocumentProtection uses the same
                    // converter for izn.
                    settings.ក = sprᩬ.ᜆ(reader.dzc());
                    break;
                case 37:
                    settings.ᜮ = reader.ᜉ();
                    break;
                case 38:
                    // This helper takes the whole document because EnforceDocProt is set on
                    // Document itself, while its other values go through document.Settings.
                    ReadDocumentProtection(document, reader);
                    break;
                case 39:
                    settings.izc = reader.dzd();
                    break;
                case 40:
                    settings.izd = reader.ᜉ();
                    break;
                case 41:
                    settings.ize = reader.dzd();
                    break;
                case 42:
                    settings.izf = reader.dzd();
                    break;
                case 43:
                    settings.izg = reader.ᜉ();
                    break;
                case 44:
                    settings.ᝃ = reader.ᜉ();
                    break;
                case 45:
                    settings.ᝇ = reader.dzd();
                    break;
                case 46:
                    settings.ᝈ = reader.dzd();
                    break;
                case 47:
                    settings.ᝉ = reader.dzd();
                    break;
                case 48:
                    settings.ᝊ = reader.dzd();
                    break;
                case 49:
                    // The read value is inverted before it is stored: input true gives ᝋ false,
                    // and input false gives true.
                    settings.ᝋ = !reader.ᜉ();
                    break;
                case 50:
                    settings.ᝌ = reader.dzd();
                    break;
                case 51:
                    settings.ᝍ = reader.dzd();
                    break;
                case 52:
                    settings.ᝎ = reader.ᜉ();
                    break;
                case 53:
                    settings.ᝏ = reader.ᜉ();
                    break;
                case 54:
                    settings.ᝐ = fn.ᜄ(reader.dzc());
                    break;
                case 55:
                    settings.ᝑ = reader.ᜉ();
                    break;
                case 56:
                    settings.izo = reader.ᜉ();
                    break;
                case 57:
                    // Both language entries go through ReadLanguage. Its return value lands in izq
                    // or izr, while izp is written as a side effect. If both entries carry the
                    // attribute that sets izp, the entry read later decides it.
                    settings.izq = ReadLanguage(reader, settings);
                    break;
                case 58:
                    settings.izr = ReadLanguage(reader, settings);
                    break;
                case 59:
                    // The current entry's name is passed as the end tag, so ReadNoteOptions reads
                    // until that entry closes. Cases 59 and 60 share this routine and differ only
                    // in the target format. The cast throws InvalidCastException if source is not
                    // an sprῥ at runtime.
                    ReadNoteOptions((sprῥ)source, reader.ᜭ(), document.FootnoteOptions);
                    break;
                case 60:
                    ReadNoteOptions((sprῥ)source, reader.ᜭ(), document.EndnoteOptions);
                    break;
                case 61:
                    // compatibility was fetched before the loop, so every occurrence of this entry
                    // updates the same object.
                    ReadCompatibility(compatibility, reader);
                    break;
                case 62:
                    // ReadVariables decides which variable entries are kept and adds them to
                    // document.Variables one at a time.
                    ReadVariables(document.Variables, reader);
                    break;
                case 63:
                    settings.izt = reader.ᜉ();
                    break;
                case 64:
                    settings.izu = reader.ᜉ();
                    break;
                case 65:
                    settings.izv = reader.ᜉ();
                    break;
                case 66:
                    settings.izw = reader.ᜉ();
                    break;
                case 67:
                    settings.izx = reader.ᜉ();
                    break;
                case 68:
                    settings.izy = reader.ᜉ();
                    break;
                case 69:
                    settings.izz = reader.ᜉ();
                    break;
                case 70:
                    settings.jaa = reader.dzd();
                    break;
                case 71:
                    // jab is converted through hu.ᜄ, the only conversion in this switch that uses
                    // hu.
                    settings.jab = hu.ᜄ(reader.dzc());
                    break;
                // Reached only by an index that has no case label. Such a name is passed to
                // reader.ᜂ, like an unknown one.
                default:
                    reader.ᜂ();
                    break;
            }
        }
    }

    /// <summary>
    /// Scans the zoom entry's attributes while reader.ᜧ returns true. The first matched name sets
    /// ZoomType through fn.ᜁ, and the second sets ZoomPercent from reader.ᜩ. Other attributes have
    /// no effect, and a missing attribute leaves that view property unchanged.
    /// </summary>
    private static void ReadZoom(ViewSetup view, spr᳦ reader)
    {
        const int stringKey = 0;
        while (reader.ᜧ())
        {
            string name = reader.ᜭ();
            // Null names are skipped with continue and no reader.ᜂ call. The next pass starts with
            // another reader.ᜧ call.
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", stringKey))
            {
                view.ZoomType = fn.ᜁ(reader.ᜪ());
            }
            else if (name == BookmarkStart.b("", stringKey))
            {
                view.ZoomPercent = reader.ᜩ();
            }
        }
    }

    /// <summary>
    /// Returns the string from the first matched attribute, or string.Empty when that attribute is
    /// absent, so the caller's field is overwritten either way. The second attribute goes through
    /// vh.ᜀ with false as its second argument, is cast to LocaleIDs and is stored in settings.izp
    /// as a side effect.
    /// </summary>
    private static string ReadLanguage(spr᳦ reader, wz settings)
    {
        const int stringKey = 7;
        string result = string.Empty;
        while (reader.ᜧ())
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", stringKey))
            {
                result = reader.ᜪ();
            }
            else if (name == BookmarkStart.b("", stringKey))
            {
                settings.izp = (LocaleIDs)vh.ᜀ(reader.ᜪ(), false);
            }
        }
        return result;
    }

    /// <summary>
    /// Reads two attributes of one entry, each converted by fn.ᜃ, into settings.ᜤ and settings.ᜥ.
    /// If either attribute is absent, that field keeps its prior value.
    /// </summary>
    private static void ReadSettingsPair(wz settings, spr᳦ reader)
    {
        const int stringKey = 11;
        while (reader.ᜧ())
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", stringKey))
            {
                settings.ᜤ = fn.ᜃ(reader.ᜪ());
            }
            else if (name == BookmarkStart.b("", stringKey))
            {
                settings.ᜥ = fn.ᜃ(reader.ᜪ());
            }
        }
    }

    /// <summary>
    /// Matches up to four attributes of the protection entry. One goes through fn.ᜅ into
    /// document.Settings.ᜀ. Two take reader.ᜃ results into Settings.iyq and
    /// document.EnforceDocProt. The last is converted by sprᩬ.ᜆ and cast to uint for Settings.izn.
    /// Each attribute is matched by name on its own pass, so their order in the input does not
    /// matter.
    /// </summary>
    private static void ReadDocumentProtection(Document document, spr᳦ reader)
    {
        const int stringKey = 4;
        while (reader.ᜧ())
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", stringKey))
            {
                document.Settings.ᜀ(fn.ᜅ(reader.ᜪ()));
            }
            else if (name == BookmarkStart.b("", stringKey))
            {
                document.Settings.iyq = reader.ᜃ();
            }
            else if (name == BookmarkStart.b("", stringKey))
            {
                document.EnforceDocProt = reader.ᜃ();
            }
            else if (name == BookmarkStart.b("", stringKey))
            {
                document.Settings.izn = (uint)sprᩬ.ᜆ(reader.ᜪ());
            }
        }
    }

    /// <summary>
    /// Applies compatibility entries to options until reader.ᜃ reports the closing name. Each case
    /// calls one setter on options with the read value. ᜟ(true) is called before the loop, so its
    /// effect is in place before any individual setter runs.
    /// </summary>
    private static void ReadCompatibility(xa options, spr᳦ reader)
    {
        const int stringKey = 6;
        options.ᜟ(true);
        while (reader.ᜃ(BookmarkStart.b("", stringKey)))
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                reader.ᜂ();
                continue;
            }

            // This table is built once and cached in sprᡜ.ᠹ, apart from the settings table in ᠸ,
            // so its indices are independent of those in ReadSettings. Capacity 50 matches indices
            // 0 to 49.
            if (sprᡜ.ᠹ == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(50);
                keys.Add(BookmarkStart.b("", stringKey), 0);
                keys.Add(BookmarkStart.b("", stringKey), 1);
                keys.Add(BookmarkStart.b("", stringKey), 2);
                keys.Add(BookmarkStart.b("", stringKey), 3);
                keys.Add(BookmarkStart.b("", stringKey), 4);
                keys.Add(BookmarkStart.b("", stringKey), 5);
                keys.Add(BookmarkStart.b("", stringKey), 6);
                keys.Add(BookmarkStart.b("", stringKey), 7);
                keys.Add(BookmarkStart.b("", stringKey), 8);
                keys.Add(BookmarkStart.b("", stringKey), 9);
                keys.Add(BookmarkStart.b("", stringKey), 10);
                keys.Add(BookmarkStart.b("", stringKey), 11);
                keys.Add(BookmarkStart.b("", stringKey), 12);
                keys.Add(BookmarkStart.b("", stringKey), 13);
                keys.Add(BookmarkStart.b("", stringKey), 14);
                keys.Add(BookmarkStart.b("", stringKey), 15);
                keys.Add(BookmarkStart.b("", stringKey), 16);
                keys.Add(BookmarkStart.b("", stringKey), 17);
                keys.Add(BookmarkStart.b("", stringKey), 18);
                keys.Add(BookmarkStart.b("", stringKey), 19);
                keys.Add(BookmarkStart.b("", stringKey), 20);
                keys.Add(BookmarkStart.b("", stringKey), 21);
                keys.Add(BookmarkStart.b("", stringKey), 22);
                keys.Add(BookmarkStart.b("", stringKey), 23);
                keys.Add(BookmarkStart.b("", stringKey), 24);
                keys.Add(BookmarkStart.b("", stringKey), 25);
                keys.Add(BookmarkStart.b("", stringKey), 26);
                keys.Add(BookmarkStart.b("", stringKey), 27);
                keys.Add(BookmarkStart.b("", stringKey), 28);
                keys.Add(BookmarkStart.b("", stringKey), 29);
                keys.Add(BookmarkStart.b("", stringKey), 30);
                keys.Add(BookmarkStart.b("", stringKey), 31);
                keys.Add(BookmarkStart.b("", stringKey), 32);
                keys.Add(BookmarkStart.b("", stringKey), 33);
                keys.Add(BookmarkStart.b("", stringKey), 34);
                keys.Add(BookmarkStart.b("", stringKey), 35);
                keys.Add(BookmarkStart.b("", stringKey), 36);
                keys.Add(BookmarkStart.b("", stringKey), 37);
                keys.Add(BookmarkStart.b("", stringKey), 38);
                keys.Add(BookmarkStart.b("", stringKey), 39);
                keys.Add(BookmarkStart.b("", stringKey), 40);
                keys.Add(BookmarkStart.b("", stringKey), 41);
                keys.Add(BookmarkStart.b("", stringKey), 42);
                keys.Add(BookmarkStart.b("", stringKey), 43);
                keys.Add(BookmarkStart.b("", stringKey), 44);
                keys.Add(BookmarkStart.b("", stringKey), 45);
                keys.Add(BookmarkStart.b("", stringKey), 46);
                keys.Add(BookmarkStart.b("", stringKey), 47);
                keys.Add(BookmarkStart.b("", stringKey), 48);
                keys.Add(BookmarkStart.b("", stringKey), 49);
                sprᡜ.ᠹ = keys;
            }

            int index;
            if (!sprᡜ.ᠹ.TryGetValue(name, out index))
            {
                reader.ᜂ();
                continue;
            }

            switch (index)
            {
                // Each case passes the read value straight to one setter, except 35, 42, 43, 46,
                // 47 and 49, which pass its negation. For those six, input true makes the setter
                // receive false. Keep the negation when moving or renumbering these cases.
                case 0:
                    options.jbe(reader.ᜉ());
                    break;
                case 1:
                    options.jbr(reader.ᜉ());
                    break;
                case 2:
                    options.ᜂ(reader.ᜉ());
                    break;
                case 3:
                    options.jbm(reader.ᜉ());
                    break;
                case 4:
                    options.ᝂ(reader.ᜉ());
                    break;
                case 5:
                    options.ᜑ(reader.ᜉ());
                    break;
                case 6:
                    options.ᝃ(reader.ᜉ());
                    break;
                case 7:
                    options.jbf(reader.ᜉ());
                    break;
                case 8:
                    options.jbp(reader.ᜉ());
                    break;
                case 9:
                    options.ᜆ(reader.ᜉ());
                    break;
                case 10:
                    options.ᜊ(reader.ᜉ());
                    break;
                case 11:
                    options.ᜫ(reader.ᜉ());
                    break;
                case 12:
                    options.jbk(reader.ᜉ());
                    break;
                case 13:
                    options.ᝀ(reader.ᜉ());
                    break;
                case 14:
                    options.ᜋ(reader.ᜉ());
                    break;
                case 15:
                    options.jbc(reader.ᜉ());
                    break;
                case 16:
                    options.jbq(reader.ᜉ());
                    break;
                case 17:
                    options.ᜎ(reader.ᜉ());
                    break;
                case 18:
                    options.jbn(reader.ᜉ());
                    break;
                case 19:
                    options.jbl(reader.ᜉ());
                    break;
                case 20:
                    options.ᜨ(reader.ᜉ());
                    break;
                case 21:
                    options.jbj(reader.ᜉ());
                    break;
                case 22:
                    options.ᜁ(reader.ᜉ());
                    break;
                case 23:
                    options.jaz(reader.ᜉ());
                    break;
                case 24:
                    options.ᜪ(reader.ᜉ());
                    break;
                case 25:
                    options.ᜈ(reader.ᜉ());
                    break;
                case 26:
                    options.ᜦ(reader.ᜉ());
                    break;
                case 27:
                    options.ᜀ(reader.ᜉ());
                    break;
                case 28:
                    options.jbs(reader.ᜉ());
                    break;
                case 29:
                    options.ᜭ(reader.ᜉ());
                    break;
                case 30:
                    options.jbb(reader.ᜉ());
                    break;
                case 31:
                    options.ᜰ(reader.ᜉ());
                    break;
                case 32:
                    options.ᜩ(reader.ᜉ());
                    break;
                case 33:
                    options.jbu(reader.ᜉ());
                    break;
                case 34:
                    options.ᜠ(reader.ᜉ());
                    break;
                case 35:
                    options.jbg(!reader.ᜉ());
                    break;
                case 36:
                    options.ᜢ(reader.ᜉ());
                    break;
                case 37:
                    options.ᜌ(reader.ᜉ());
                    break;
                case 38:
                    options.jbi(reader.ᜉ());
                    break;
                case 39:
                    options.ᜮ(reader.ᜉ());
                    break;
                case 40:
                    options.jay(reader.ᜉ());
                    break;
                case 41:
                    options.ᜯ(reader.ᜉ());
                    break;
                case 42:
                    options.ᜤ(!reader.ᜉ());
                    break;
                case 43:
                    options.jbv(!reader.ᜉ());
                    break;
                case 44:
                    options.ᜧ(reader.ᜉ());
                    break;
                case 45:
                    options.ᜄ(reader.ᜉ());
                    break;
                case 46:
                    options.jbd(!reader.ᜉ());
                    break;
                case 47:
                    options.jba(!reader.ᜉ());
                    break;
                case 48:
                    options.jaw(reader.ᜉ());
                    break;
                case 49:
                    options.ᜃ(!reader.ᜉ());
                    break;
                default:
                    reader.ᜂ();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads variable entries until the closing name. An entry whose name differs from the expected
    /// one is passed to reader.ᜂ. For a matching entry, two attributes are collected, and the pair
    /// is added only if the name attribute was found. For example, an entry with only a value
    /// attribute adds nothing, while one with only a name is added with a null value.
    /// </summary>
    private static void ReadVariables(VariableCollection variables, spr᳦ reader)
    {
        const int stringKey = 5;
        while (reader.ᜃ(BookmarkStart.b("", stringKey)))
        {
            if (reader.ᜭ() != BookmarkStart.b("", stringKey))
            {
                reader.ᜂ();
                continue;
            }

            // Reset for each entry, so a name or value from the previous variable never carries
            // into the next.
            string name = null;
            string value = null;
            while (reader.ᜧ())
            {
                string attribute = reader.ᜭ();
                if (attribute == null)
                {
                    continue;
                }

                if (attribute == BookmarkStart.b("", stringKey))
                {
                    name = reader.ᜪ();
                }
                else if (attribute == BookmarkStart.b("", stringKey))
                {
                    value = reader.ᜪ();
                }
            }

            if (name != null)
            {
                // Variables are added in reading order.
                variables.Add(name, value);
            }
        }
    }

    /// <summary>
    /// Reads note-option entries until endTag closes them. Names are mapped through a six-entry
    /// table in sprᡜ.ᠺ, which serves both footnote and endnote calls. Four cases store converted
    /// values into format under SetAttr keys 2, 1, 4 and 3. The other two read a separator: index 4
    /// always means footnote and index 5 always means endnote, whichever format this call fills.
    /// </summary>
    internal static void ReadNoteOptions(sprῥ source, string endTag, FormatBase format)
    {
        const int stringKey = 15;
        // Takes the reader from source itself, so callers pass only the source, the end tag and
        // the target format.
        spr᳦ reader = source.ᜏ();
        while (reader.ᜃ(endTag))
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                reader.ᜂ();
                continue;
            }

            // Follows the same lazy pattern as the other tables. Capacity 6 matches indices 0 to
            // 5.
            if (sprᡜ.ᠺ == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(6);
                keys.Add(BookmarkStart.b("", stringKey), 0);
                keys.Add(BookmarkStart.b("", stringKey), 1);
                keys.Add(BookmarkStart.b("", stringKey), 2);
                keys.Add(BookmarkStart.b("", stringKey), 3);
                keys.Add(BookmarkStart.b("", stringKey), 4);
                keys.Add(BookmarkStart.b("", stringKey), 5);
                sprᡜ.ᠺ = keys;
            }

            int index;
            if (!sprᡜ.ᠺ.TryGetValue(name, out index))
            {
                reader.ᜂ();
                continue;
            }

            switch (index)
            {
                case 0:
                    format.SetAttr(2, ft.ᜇ(reader.dzc()));
                    break;
                case 1:
                    // Two converters are chained: xc.ᜃ converts the dzc result, and xc.ᜀ converts
                    // that again before it is stored under key 1.
                    format.SetAttr(1, xc.ᜀ(xc.ᜃ(reader.dzc())));
                    break;
                case 2:
                    format.SetAttr(4, reader.dzd());
                    break;
                case 3:
                    format.SetAttr(3, ft.ᜉ(reader.dzc()));
                    break;
                case 4:
                    // Separator entries leave format untouched and instead register a
                    // document-level separator through ReadNoteSeparator.
                    ReadNoteSeparator(source, FootnoteType.Footnote);
                    break;
                case 5:
                    ReadNoteSeparator(source, FootnoteType.Endnote);
                    break;
                default:
                    reader.ᜂ();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one attribute to choose a separator type. Unless that type stays Normal, it creates an
    /// sprᱚ for source's document and registers it with FootnoteSeparators under that type.
    /// </summary>
    private static void ReadNoteSeparator(sprῥ source, FootnoteType noteType)
    {
        const int stringKey = 11;
        // Normal is both the default and the signal that nothing is registered. If the attribute
        // is absent or converts to Normal, the method returns without creating a separator.
        FootnoteSeparatorType separatorType = FootnoteSeparatorType.Normal;
        spr᳦ reader = source.ᜏ();
        while (reader.ᜧ())
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                continue;
            }

            if (name == BookmarkStart.b("", stringKey))
            {
                bool isEndnote = noteType == FootnoteType.Endnote;
                // xc.ᜀ is told whether the call is for endnotes along with the attribute text. If
                // the attribute repeats, the last value wins.
                separatorType = xc.ᜀ(reader.ᜪ(), isEndnote);
            }
        }

        if (separatorType == FootnoteSeparatorType.Normal)
        {
            return;
        }

        // The new separator and its registration both use source's document, keyed by the chosen
        // separator type.
        sprᱚ separator = new sprᱚ(source.__n72e339a6c48df2d7f70e5ceb(), separatorType);
        source.__n72e339a6c48df2d7f70e5ceb().FootnoteSeparators.ᜀ(separatorType, separator);
    }
}
