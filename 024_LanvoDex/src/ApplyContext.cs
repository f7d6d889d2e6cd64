/*
 * Builds the parts of an XML document package inside an ActionCollection. Each export method
 * creates an ActionEntry and fills its ContentStream in one of three ways: by serializing a part
 * model through XmlPartWriter, by writing XML directly, or by storing fixed or caller-supplied
 * bytes. It then registers a relationship, either on the package-level relations or on the Reader
 * of the shared main documentEntry or headerEntry. Several methods dereference documentEntry
 * without a null check, so EnsureCurrentPart, ExportEntry or SaveImage must create it first.
 * WriteRelationships only lists entries present when it runs, so it belongs after every other part
 * has been added.
 */
using System;

class ApplyContext
{
    /// <summary>
    /// Built once, on the first WriteRelationships call that meets a non-null content type, and
    /// shared by every instance. It maps a content type to a kind, and kind 0 means the entry gets
    /// neither a default nor an override.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> knownContentTypes;

    /// <summary>
    /// Receives every entry this class creates; its GetRelations() holds the package-level
    /// relationships used by ExportEntry and the two property parts.
    /// </summary>
    private readonly ActionCollection actions;

    /// <summary>
    /// The main part whose Reader collects the relationships of most other parts.
    /// EnsureCurrentPart, ExportEntry and SaveImage create it lazily, but only ExportEntry adds it
    /// to the entry list.
    /// </summary>
    private ActionEntry documentEntry;

    /// <summary>
    /// Created by ExportHeader or GetOrAddPart, whichever runs first; embedded parts hang their
    /// relationships off its Reader, but only ExportHeader adds it to the entries.
    /// </summary>
    private ActionEntry headerEntry;

    /// <summary>
    /// Pre-incremented in SaveImage, so the first image is numbered 1, the second 2, and so on.
    /// </summary>
    private int imageCount;

    /// <summary>
    /// When true, ExportEntry splices the InsertCustomHeader bytes into the serialized main part.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// Maps a part name to its generated key; its Count after each insertion also numbers the part
    /// names built in GetOrAddPart.
    /// </summary>
    private readonly System.Collections.Hashtable partKeys = new System.Collections.Hashtable();

    /// <summary>
    /// Maps a generated key to the relationship id returned when that part was first added, so
    /// repeated names reuse one relationship.
    /// </summary>
    private readonly System.Collections.Hashtable relationIds = new System.Collections.Hashtable();

    public ApplyContext(ActionCollection actions)
    {
        this.actions = actions;
    }

    /// <summary>
    /// Builds an XmlDocument that starts with a declaration, lets XmlPartWriter append the content
    /// of source, and saves it to stream as unindented UTF-8. The stream position is left wherever
    /// Save ends.
    /// </summary>
    private static void Serialize(XmlPartSource source, System.IO.Stream stream)
    {
        int code = 10;
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        System.Xml.XmlDeclaration declaration = document.CreateXmlDeclaration(LanvoDex.Actions.PdfNamedAction.DecodeString("غؠب؞؜ؘؔؠ,ؘءإؚؖط؜ئؘ؜؞ر؞؜",
            code), null, null);
        declaration.Encoding = LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ظ؜آؘرإ\u061cؠؤؒ،؀ؠإ؞ء؞",
            code);
        declaration.Standalone = LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ءرإ؛آ\u061cؠب؞ؕؒ\u0606ؤئؠث",
            code);
        document.AppendChild(declaration);
        XmlPartWriter partWriter = new XmlPartWriter();
        partWriter.SetDocument(document);
        partWriter.Write(source);
        System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.None;
        document.Save(writer);
    }

    /// <summary>
    /// Adds a new entry, serializes the part into it and records a relationship on
    /// documentEntry.Reader. Throws NullReferenceException if documentEntry has not been created
    /// yet.
    /// </summary>
    internal void ExportItem(SharedStringsPart part)
    {
        int code = 0;
        ActionEntry entry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "أجؤر\u0602ئاؤحج؀ج؀ؗبح؜ر؞ؖء",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
            code));
        actions.GetEntries().Add(entry);
        Serialize(new XmlPartSource(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؕجؠؐظجس؞ا؞ث؜ك\u0608ف؜ض؜آ\u060dص",
            code), part), entry.ContentStream);
        documentEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "غؠب؞؜ؘؔؠ؀غ،ؠض\u0600آؘةؖ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code), false);
    }

    /// <summary>
    /// Creates documentEntry without adding it to the entries; later calls keep the first instance.
    /// </summary>
    internal void EnsureCurrentPart()
    {
        int code = 8;
        if (documentEntry == null)
        {
            documentEntry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString(
                "غؠب؞؜ؘؔؠ,ؘءإؚؖط؜ئؘ؜؞ر؞؜",
                code), LanvoDex.Actions.PdfNamedAction.DecodeString(
                "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
                code));
        }
    }

    /// <summary>
    /// Adds the main entry, creating it if needed, and serializes the workbook part into it. Unlike
    /// the other exports, it registers its relationship at package level.
    /// </summary>
    internal void ExportEntry(WorkbookPart part)
    {
        int code = 11;
        if (documentEntry == null)
        {
            documentEntry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("غؠب؞؜ؘؔؠ؀غ،ؠض\u0600آؘةؖ",
                code), LanvoDex.Actions.PdfNamedAction.DecodeString(
                "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
                code));
        }

        actions.GetEntries().Add(documentEntry);
        Serialize(new XmlPartSource(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؕجؠؐظجس؞ا؞ث؜ك\u0608ف؜ض؜آ\u060dص",
            code), part), documentEntry.ContentStream);
        // The splice runs after serialization because InsertCustomHeader edits the already written
        // bytes at a fixed offset.
        if (enabled)
        {
            InsertCustomHeader();
        }

        actions.GetRelations().AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString("غؠب؞؜ؘؔؠ؀غ،ؠض\u0600آؘةؖ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code), false);
    }

    /// <summary>
    /// Serializes a property group into headerEntry, creating it if GetOrAddPart has not already
    /// done so, and links it from documentEntry.Reader, which must already exist.
    /// </summary>
    internal void ExportHeader(PropertyGroup group)
    {
        int code = 13;
        if (headerEntry == null)
        {
            headerEntry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("͚͛\u0383\u0376\u037e͡ʹ",
                code), LanvoDex.Actions.PdfNamedAction.DecodeString(
                "ͤͅͲͦͮͦͤͥͤͮͤ\u0383",
                code));
        }

        actions.GetEntries().Add(headerEntry);
        Serialize(new XmlPartSource(LanvoDex.Actions.PdfNamedAction.DecodeString("͖ͤͯͦ\u0360Ͳͧ\u0362Ͳͥͤͮ;",
            code), group), headerEntry.ContentStream);
        documentEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString("ͤͅͲͦͮͦͤͥͤͮͤ\u0383",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ͥͩͣ͡Ϳͥͧͧͥͳͥ͆",
            code), false);
    }

    /// <summary>
    /// An empty styles part produces no entry and no relationship at all; otherwise it follows the
    /// same pattern as ExportItem.
    /// </summary>
    internal void ExportIfNeeded(StylesPart part)
    {
        int code = 8;
        if (part.IsEmpty())
        {
            return;
        }

        ActionEntry entry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("غؠب؞؜ؘؔؠ؀غ،ؠض\u0600آؘةؖ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
            code));
        actions.GetEntries().Add(entry);
        Serialize(new XmlPartSource(LanvoDex.Actions.PdfNamedAction.DecodeString("ـؠب؞؜ؘؔؠخؓ\u0603إآ\u061cط؜ئؘ؜؞ر؞؜",
            code), part), entry.ContentStream);
        documentEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString("ـؠب؞؜ؘؔؠخؓ\u0603إآ\u061cط؜ئؘ؜؞ر؞؜",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code), false);
    }

    /// <summary>
    /// Picks a content type and file extension from the blip type, stores the image bytes as a
    /// numbered entry, and returns the relationship id that documentEntry.Reader assigns to it.
    /// </summary>
    internal string SaveImage(byte[] data, LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype blipType)
    {
        int code = 9;
        string contentType = LanvoDex.Actions.PdfNamedAction.DecodeString("ؙصآئآح\u060cأؐ\u0603ػ",
            code);
        string extension = LanvoDex.Actions.PdfNamedAction.DecodeString("،",
            code);
        // Blip types not listed here keep the content type and extension assigned just above.
        switch (blipType)
        {
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipEmf:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "،ئت\u0603س؜ؓأ؛إئؤ\u061d",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString("\u0603ء\u0603ؤ\u0605ء",
                    code);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipWmf:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "ؙصآئآح\u060cأؐ\u0603ػ",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "ا\u0600أ؝",
                    code);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipPict:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "،ؖآأ؛\u061c؞زؠزء،",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "\u0605إؖ\u0607\u061cؠؤ\u0608ف% ؤ% ؤ",
                    code);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipJpeg:
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipCmykjpeg:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "ؙصآئآح\u060cأؐ\u0603ػ",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "\u0605ابؘآأ؛\u061c؞؜ؘؔؠ",
                    code);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipPng:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "،ؖآأ؛\u061c؞زؠزء،",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "\u0609أؚئآؒ\u0601آإ١ ؤ",
                    code);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipDib:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "،ؖآأ؛\u061c؞زؠزء،",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "\u0605آإ\u0600آأؔ\u061bؠ؜ؐأدؖ",
                    code);
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipTiff:
                contentType = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "ؙ؈آئآح\u060cأؐ\u0603ػ",
                    code);
                extension = LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "\u0605إؖ؞؜ئؘآئئؚ",
                    code);
                break;
        }

        string format = LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟إєࣜآ\u06fdؒؠؤ\u0601د؜ب؛ح؟ؤإ\u0600ب؟إئ\u061dآ\u0601آؘص؟ؚإص؜؞ر؞؜",
            code);
        // The format receives the number as {0}-style argument and the extension after it; with
        // two earlier images this call uses number 3.
        int number = ++imageCount;
        string name = string.Format(format, number, extension);
        ActionEntry entry = new ActionEntry(name, contentType);
        actions.GetEntries().Add(entry);
        // MemoryStream(byte[]) wraps the caller's array without copying and cannot grow, so later
        // changes to data show up in the entry.
        entry.ContentStream = new System.IO.MemoryStream(data);
        // A documentEntry created here is not added to the entries; ExportEntry must still run to
        // include it.
        if (documentEntry == null)
        {
            documentEntry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("غؠب؞؜ؘؔؠ\u0601آس؜ؚف\u0600آؘ؞\u0600ؙئ\u200D؟ؤإ",
                code), LanvoDex.Actions.PdfNamedAction.DecodeString(
                "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
                code));
        }

        return documentEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "غؠب؞؜ؘؔؠ\u0601آس؜ؚف\u0600آؘ؞\u0600ؙئ\u200D؟ؤإ",
            code), name, false);
    }

    /// <summary>
    /// Writes the part listing every entry's content type. Entries whose type is known with a
    /// non-zero kind become defaults keyed by extension; entries with an unknown or null type
    /// become overrides keyed by archive path.
    /// </summary>
    internal void WriteRelationships()
    {
        int code = 2;
        OrderedTable defaults = new OrderedTable();
        OrderedTable overrides = new OrderedTable();
        foreach (ActionEntry entry in (System.Collections.IEnumerable)actions.GetEntries())
        {
            string contentType = entry.Comment;
            if (contentType != null)
            {
                // Lazy initialization on first need; the table is then reused by every later call
                // and instance.
                if (knownContentTypes == null)
                {
                    System.Collections.Generic.Dictionary<string, int> table = new
                        System.Collections.Generic.Dictionary<string, int>(9);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString(
                        "؜آءؒ\u0607؎ؖآ\u0605آ",
                        code), 0);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("웟횊",
                        code), 1);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString(
                        "ؘؒ؜آؘؐءؘؔ",
                        code), 2);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString(
                        "؂ؐؔ؎\u0604؝؞؝ؠ",
                        code), 3);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString(
                        "ؙ\u0601\u0613\u0604؞ؑؤء؜؞ؘؖ آ\u202B",
                        code), 4);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("؟آ؛؜؜؏ؐؔثؘ\u0606؜ؐؖؔءأ؜ؔؖ؛؞",
                        code), 5);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("؛؞؜؞؝ؤ\u0604ت؜ئؕ؞س\u061c؜",
                        code), 6);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString(
                        "؜آءؒ\u0607؎ؖآ\u0605آ",
                        code), 7);
                    table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ؐؔؕؖؕؐؐػ؋؋ؘأ؜ؔؖ؛؞",
                        code), 8);
                    knownContentTypes = table;
                }

                int kind;
                // A known type with kind 0 is skipped entirely through continue, so it produces no
                // default and no override.
                if (knownContentTypes.TryGetValue(contentType, out kind))
                {
                    if (kind != 0)
                    {
                        // Keyed by extension, so two entries with the same extension leave only
                        // the last one's content type.
                        defaults[entry.Extension] = entry.Comment;
                    }

                    continue;
                }
            }

            // Reached for a null Comment as well as for an unknown type, so such entries are
            // written as overrides by path.
            overrides.Add(entry.ArchivePath, entry.Comment);
        }

        // The listing entry is created after the loop, so it never lists itself.
        ActionEntry typesEntry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("؜ؤءؑؐؔءآء؞",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؤءؑؐؔءآء",
            code));
        actions.GetEntries().Add(typesEntry);
        ActionWriter2 writer = new ActionWriter2(typesEntry.ContentStream, false);
        writer.StartDocument(LanvoDex.Actions.PdfNamedAction.DecodeString("؜ؤءؑؐؔء",
            code));
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜آءؒ\u0607؎ؖآ\u0605آ޹ب",
            code));
        // Output order is collected defaults, then two fixed defaults, then all overrides.
        foreach (System.Collections.DictionaryEntry item in defaults)
        {
            WriteDefault((string)item.Key, (string)item.Value, writer);
        }

        WriteDefault(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؝؎ؘؔآؚ؆؎؎ؘآؒ\u0601\u0610آ\u0600س;\u0610ؖآ\u0603آؒ\u0601\u0610آ\u0600س؟\u0610ؖآ\u0603آؒ\u0601",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؔŃŌ؃؅؋ŃŌō؃ŋŐŌō؋؋\"ŔمŊŐ؅ŁŔŁş؍ŁŌ؋؄؃؂ŋŐŌō؋؋",
            code), writer);
        WriteDefault(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "\u0602ؘ\u0607ؒ؞؜ئؔس؜ر؟ؘ؞ر؜؞؝ؤ\u0604ت؜ئؕ؞س\u061c؜؛̯̰\u0381ཛྷः",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؤؘ؞؜؜ئء؜؞ؚؔؖؐ؜؉؜؏؞ئؘ؎؞ءؘؘ؝؜ء؟\u0616",
            code), writer);
        foreach (System.Collections.DictionaryEntry item in overrides)
        {
            WriteOverride((string)item.Key, (string)item.Value, writer);
        }

        writer.EndDocument();
    }

    /// <summary>
    /// Writes one element carrying an extension and its content type as two attributes.
    /// </summary>
    private static void WriteDefault(string extension, string contentType, ActionWriter2 writer)
    {
        int code = 14;
        writer.StartElement(LanvoDex.Actions.PdfNamedAction.DecodeString("؜ؤءؑؐؔء؞ؖء\u060bآؘرإ\u061cؠؤ\u0607٢ؐ؃ط؞ئؙؐؤءؑؐآ؜",
            code));
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString("؜آءؒ\u0607؎ؖآ\u0605آ!۰؛ؘؐ\u0602،ؘ؜؞۱",
            code), extension);
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString("؟ؠ\u0601آؚإ؞ا۰؛ؘؐ\u0602،ؘ؜؞۱",
            code), contentType);
        writer.EndElement();
    }

    /// <summary>
    /// Writes one element carrying a part path and its content type as two attributes.
    /// </summary>
    private static void WriteOverride(string partName, string contentType, ActionWriter2 writer)
    {
        int code = 3;
        writer.StartElement(LanvoDex.Actions.PdfNamedAction.DecodeString("؜ؤءؑؐؔء؞ؖء\u060bآؘرإ\u061cؠؤ\u0607٢ؐ؃ط؞ئؙؐؤءؑؐآ؜",
            code));
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString("؜آءؒ\u0607؎ؖآ\u0605آ!۰؛ؘؐ\u0602،ؘ؜؞۱",
            code), partName);
        writer.WriteAttribute(LanvoDex.Actions.PdfNamedAction.DecodeString("؟ؠ\u0601آؚإ؞ا۰؛ؘؐ\u0602،ؘ؜؞۱",
            code), contentType);
        writer.EndElement();
    }

    /// <summary>
    /// Stores a fixed UTF-8 string as the content of a new entry and links it from
    /// documentEntry.Reader, which must already exist.
    /// </summary>
    internal void WriteTextPart()
    {
        int code = 13;
        ActionEntry entry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "غؠب؞؜ؘؔؠ،ؠس؟ؤإ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
            code));
        actions.GetEntries().Add(entry);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ـؠب؞؜ؘؔؠخؓ\u0603إآ\u061cط؜ئؘ؜؞ر؞؜",
            code));
        entry.ContentStream = new System.IO.MemoryStream(bytes);
        documentEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ـؠب؞؜ؘؔؠخؓ\u0603إآ\u061cط؜ئؘ؜؞ر؞؜",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code), false);
    }

    /// <summary>
    /// Same pattern as WriteTextPart, with different fixed content; also requires documentEntry.
    /// </summary>
    internal void WriteCustomPart()
    {
        int code = 15;
        ActionEntry entry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "غؠب؞؜ؘؔؠ،ؠس؟ؤإ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؗجؠ ؛ؘآأ؛؞ؘ،ؠس؟ؤإ",
            code));
        actions.GetEntries().Add(entry);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("آ؜ئؖ؆؜آآ؜؟ؖج؜آؚإ؞؛ع؜آؘؔؠآع؟ؕج؜آؚإ؞",
            code));
        entry.ContentStream = new System.IO.MemoryStream(bytes);
        documentEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "غؠب؞؜ؘؔؠ،ؠس؟ؤإ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code), false);
    }

    /// <summary>
    /// Writes the core properties XML directly into a fresh MemoryStream and registers the part at
    /// package level before writing it.
    /// </summary>
    internal void WriteCorePropertiesPart()
    {
        int code = 9;
        ActionEntry entry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "آؚض\u060bؒآؒ\u0612",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "آؚض\u060bؒآؒ\u0612",
            code));
        entry.ContentStream = new System.IO.MemoryStream();
        actions.GetEntries().Add(entry);
        actions.GetRelations().AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "آؚض\u060bؒآؒ\u0612",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "آؚض\u060bؒآؒ\u0612",
            code), false);
        System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(entry.ContentStream, System.Text.Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.None;
        writer.WriteStartDocument();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؘؔءؘؐؐت؜ئؖ؛؜ؘآؒ\u0612",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؘؔءؘؐؐت؜ئؖ؛؜ؘآؒ\u0612",
            code));
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؙؚؒآؒ\u0612ؖآ؃؞",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؙؚأؐ\u060dؒ\u0612؛؞؝ؔ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟\u0610ؔ\u0603ؘء\u0605ثئؠ؜ؖآ؃؞",
            code));
        // The current OS user name goes into two elements, so both always carry the same value.
        writer.WriteValue(System.Environment.UserName);
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟\u0610ؔ\u0603ؘء\u0605ثئؠ؜ؖآ؃؞",
            code));
        writer.WriteValue(System.Environment.UserName);
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟\u0610ؔ\u0603ؘء\u0605ثئؠ؜\u0612ؖ\u0602؞ؘ؝๝آؘرح\u0612ؖ\u0602؞ؘ؝",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "\u0607\u060a\u061f؞؝ؔء\u0600ؔ\u0603ؘؒ؜\u0609ؔءؘر؞\u0615",
            code));
        writer.WriteEndElement();
        // Captured once, so both timestamp elements come from the same instant even though each
        // uses its own format string.
        System.DateTime now = System.DateTime.Now;
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString("؜ؤءؑؐؔءآء",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؤءؑؐؔءآء",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؤءؑؐؔء؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code));
        writer.WriteAttributeString(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ص۹ؚ۷؞ث\u061cإҖآۼ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ص۹ؚ۷؞ث\u061cإҖآۼੴؼ؞؝ؔ۹؛ص۹؝\u061cئء\u0610آۡكد؝ؕۤ؞ۋؤڼك؁\u0612؀ۀބك؟؅؀ڹ\u0607\u067fۧذص۹",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "৶ऺ؞९؞؝ؔۤ۹",
            code));
        writer.WriteValue(now.ToString(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "কļſဆ\u06fc",
            code)));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString("؜ؤءؑؐؔءآء",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؤءؑؐؔءآء",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؤءؑؐؔء؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code));
        writer.WriteAttributeString(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ص۹ؚ۷؞ث\u061cإҖآۼ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ص۹ؚ۷؞ث\u061cإҖآۼੴؼ؞؝ؔ۹؛ص۹؝\u061cئء\u0610آۡكد؝ؕۤ؞ۋؤڼك؁\u0612؀ۀބك؟؅؀ڹ\u0607؛ڱڈء،؛ص۟ؔؕ؛؛؞ڈؔ؎۹ؔ؎ڈۓڕؤ۹",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "৶ऺ؞९؞؝ؔۤ۹",
            code));
        writer.WriteValue(now.ToString(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "৸ॹ\u071cȯȵ",
            code)));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // The writer is flushed rather than closed, because closing an XmlTextWriter also closes
        // the underlying stream; the rewind lets later readers start at byte 0.
        writer.Flush();
        writer.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
    }

    /// <summary>
    /// Writes the application properties XML, taking page, word, character, line and paragraph
    /// counts from the document statistics plus info.CharacterCountWithSpaces.
    /// </summary>
    internal void WriteAppPropertiesPart(DocumentInfo3 info)
    {
        int code = 14;
        ActionEntry entry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("ؚشؔ\u0601إۢ\u0603،؜\u0600؛ؘ\u0604૨ث٘آأ،\u0603؝،ؒ؜ئؘؖآؘÁؘͭ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؚشؔ\u0601إۢ\u0603،؜\u0600؛ؘ\u0604૨ث٘آأ،\u0603؝،ؒ؜ئؘÁؘͭ",
            code));
        entry.ContentStream = new System.IO.MemoryStream();
        actions.GetEntries().Add(entry);
        actions.GetRelations().AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString("؝آء؞؜‗آ\u0600إ\u0605آ؜ؚؔ؟ؤإ",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؝آء؞؜‗آ\u0600إ\u0605آ؜ؚؔ؟ؤإ",
            code), false);
        System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(entry.ContentStream, System.Text.Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.None;
        writer.WriteStartDocument();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜آءؒ\u0607؎ؖآ\u0605آ؞\u0600ؓ؟آؚ؞؞",
            code), LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؖ؜؛ؐ\u0600ؔؒػ\u0601ئؔس؜ر؟ؘ؞ر؜؞؝ؤ\u0604ت؜ئؕ؞س؞",
            code));
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜آؘ؞؜",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؚؔ؟؞ؤالؤؒ؜ålآ؜آؘ؞",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ء\u0600\u0605؜آؘؗ؝آئؘء",
            code));
        // The page count is cast to int before writing; the other statistics are written with
        // whatever type their getters return.
        writer.WriteValue((int)info.GetDocument().GetStatistics().GetPageCount());
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString("ؖآءؒ\u0607؎ؖآ\u0605آ",
            code));
        writer.WriteValue(info.GetDocument().GetStatistics().GetWordCount());
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString("ؗ؝آ؞ؐواؐ؝آ؞\u0605آؘ",
            code));
        writer.WriteValue(info.GetDocument().GetStatistics().GetCharacterCount());
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "\u0600\u061d\u0607؜آ؞\u200D\u0604؛س؞",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؚؔء؜ؘء\u200Dؔءؒ؜\u0609ؔءؘر؞\u0615",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف",
            code));
        writer.WriteValue(info.GetDocument().GetStatistics().GetLineCount());
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؔ؜ؘء؟؉ؐ؛؞ئآ\u0600ؔ؞",
            code));
        writer.WriteValue(info.GetDocument().GetStatistics().GetParagraphCount());
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف\u0562؞؜ؘؔؠ",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف\u0562؞؜ؘؔؠ",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف۰؞؜ؘؔؠ۰࣒ߞئوء\u0604؜ئؘؠٰࣉߞئوء؀؟ؐؔ؞",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف۰؞؜ؘؔؠ۰࣒ߞئوء\u0604؜ئؘؠٰࣉߞئوء؀؟ؐؔ؞",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف۰؞؜ؘؔؠ۰࣒ߞئوء\u0604؜ئؘؠٰࣉߞئوء؀؟ؐؔ؞\u0562آؖؒఞئ",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞؜ؘؔؠ\u0601آس؜ؚف۰؞؜ؘؔؠ۰࣒ߞئوء\u0604؜ئؘؠٰࣉߞئوء؀؟ؐؔ؞\u0562آؖؒఞئ",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؃ؔء؜ؔ؜ؐؔػ؜ؐب؞؜ئؚ؜؞؝آؔٶ؞\u0604ل؝آؒؔ؞ئة؞؜ؘؔؠ",
            code));
        writer.WriteValue(info.CharacterCountWithSpaces);
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؞ؖء\u060bآؘرإ\u061cؠؤ޹؞ء؞",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؜ؤءؑؐؔء؀ؒ\u0604ؘؐآ\u060cؘؘؕ؞ء؞",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "؟ؠ؟أ؜ؐؔؗ؀؞؜ؐب؞؜ئؚ؜؞",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؖ؜؛ؐ\u0600ؔؒػ\u0601ئؔس؜ر؟ؘ؞ر؜؞؝ؤ\u0604ت؜ئؕ؞س؞",
            code));
        writer.WriteEndElement();
        writer.WriteStartElement(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؘ؞ر\u0600إآ\u0604ؗ؟ؕ؛؞",
            code));
        writer.WriteValue(LanvoDex.Actions.PdfNamedAction.DecodeString(
            "ؔخ\u0614؞ؑ؟\u0605\u200F\u0600؛؞؞؝ؤ،؜ئ\u0602؞",
            code));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        // As in WriteCorePropertiesPart, the stream is rewound and kept open for whoever reads the
        // entry next.
        writer.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
    }

    /// <summary>
    /// Folds the string into two running 32-bit hashes, four UTF-16 chars per round: chars 0–1
    /// packed into low feed hash1, and chars 2–3 packed into high feed hash2. It returns hash1 +
    /// hash2 * 1566083941. Arithmetic wraps on overflow in the default unchecked context, and a
    /// null text throws on Length.
    /// </summary>
    private static int ComputeHash(string text)
    {
        int hash1 = 352654597;
        int hash2 = hash1;
        int index = 0;
        int remaining = text.Length;
        while (remaining > 0)
        {
            int char0 = text[index];
            // Past the end of the string, missing chars count as 0. For "abc", char3 is 0 and high
            // is 99.
            int char1 = remaining > 1 ? text[index + 1] : 0;
            int char2 = remaining > 2 ? text[index + 2] : 0;
            int char3 = remaining > 3 ? text[index + 3] : 0;
            int low = char1;
            low <<= 16;
            low += char0;
            int high = char3;
            high <<= 16;
            high += char2;
            // Addition binds tighter than ^, so the low pair is XORed into the sum; >> on int is
            // arithmetic and keeps the sign.
            hash1 = (hash1 << 5) + hash1 + (hash1 >> 27) ^ low;
            // With two or fewer chars left, only hash1 advances. For "ab", hash2 stays at the
            // seed, and an empty string returns seed + seed * 1566083941.
            if (remaining <= 2)
            {
                break;
            }

            hash2 = (hash2 << 5) + hash2 + (hash2 >> 27) ^ high;
            index += 4;
            remaining -= 4;
        }

        return hash1 + hash2 * 1566083941;
    }

    /// <summary>
    /// XORs the first 32 bytes of data in place with the key bytes taken from the end backwards,
    /// and returns the same array. data must hold at least 32 bytes, and guidText must parse as a
    /// Guid.
    /// </summary>
    private static byte[] ObfuscateFont(byte[] data, string guidText)
    {
        byte[] keyBytes = ByteConverter.GetBytes(new System.Guid(guidText));
        for (int i = 0; i < 32; i++)
        {
            // With a 16-byte key, i = 0 uses byte 15, i = 15 uses byte 0, and i = 16 wraps back to
            // byte 15, so the reversed key is applied twice.
            int keyIndex = keyBytes.Length - i % keyBytes.Length - 1;
            data[i] ^= keyBytes[keyIndex];
        }

        return data;
    }

    /// <summary>
    /// Returns a stable key and relationship id per part name. On the first call for a name, it
    /// derives a Guid-based key from ComputeHash, stores the scrambled data as a numbered entry and
    /// links it from headerEntry.Reader. Later calls with the same name return the cached values
    /// and ignore data.
    /// </summary>
    internal void GetOrAddPart(string name, byte[] data, out string key, out string relationId)
    {
        int code = 19;
        key = partKeys[name] as string;
        if (key == null)
        {
            byte[] guidBytes = new byte[16];
            // Only the first four bytes carry the hash; the other twelve stay zero, so names with
            // equal hashes get equal keys.
            ByteConverter.WriteInt32(ComputeHash(name), guidBytes, 0);
            System.Guid guid = new System.Guid(guidBytes);
            string guidText = guid.ToString(LanvoDex.Actions.PdfNamedAction.DecodeString("\u0603\u0602رٻئ\u0600٣؞\u0604؞",
                code));
            key = LanvoDex.Actions.PdfNamedAction.DecodeString("",
                code) + guidText + LanvoDex.Actions.PdfNamedAction.DecodeString("",
                code);
            partKeys.Add(name, key);
            // partKeys.Count already includes this name, so the first part is numbered 1.
            string partName = string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("و؜ظ\u0604أئ؝؛ؘء\u0600آأ٭\u0601 ‧@٬؞ئ٪ــ؜؞ء\u0604",
                code), partKeys.Count);
            ActionEntry entry = new ActionEntry(partName, LanvoDex.Actions.PdfNamedAction.DecodeString(
                "ؗ؝آ؞ؐواؐ؝آ؞\u0605آؗ؝آ؞ؐؕء؟؞\u0604ل؝آؒ؞ئ؜؞؛؜",
                code));
            actions.GetEntries().Add(entry);
            byte[] scrambled = ObfuscateFont(data, key);
            entry.ContentStream.Write(scrambled, 0, scrambled.Length);
            // A headerEntry created here is not added to the entries unless ExportHeader runs
            // later.
            if (headerEntry == null)
            {
                headerEntry = new ActionEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("؞س؟؝؜؝آت؞؞ؔ؜ؔء\u0600ؚؔء؜ؘء\u202B@",
                    code), LanvoDex.Actions.PdfNamedAction.DecodeString(
                    "ؗ؝آ؞ؐواؐ؝آ؞\u0605آؘ؜ؚؔ؟؞؞ؔ؜ؔء\u0600ؚؔء؜ؘء",
                    code));
            }

            relationId = headerEntry.Reader.AddRelation(LanvoDex.Actions.PdfNamedAction.DecodeString("غؠب؞؜ؘؔؠ\u0601آس؜ؚف\u0600آؘ؞\u0600ؙئ\u200D؟ؤإ",
                code), partName, false);
            // A second name yielding an existing key would make Hashtable.Add throw here, since
            // keys must be unique.
            relationIds.Add(key, relationId);
        }

        // Read on both paths, so a newly created part and a cached one return their id the same
        // way.
        relationId = relationIds[key] as string;
    }

    internal bool IsEnabled()
    {
        return enabled;
    }

    /// <summary>
    /// Only affects ExportEntry calls made after this point.
    /// </summary>
    internal void SetEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// Inserts fixed UTF-8 bytes into documentEntry's content at byte offset 149, shifting the rest
    /// of the stream later. For a 1000-byte stream and a 40-byte header, 851 tail bytes are saved
    /// and the result is 1040 bytes long.
    /// </summary>
    internal void InsertCustomHeader()
    {
        int code = 9;
        byte[] header = System.Text.Encoding.UTF8.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ؗ؝آ؞ؐواؐ؝آ؞\u0605آ؜ؤءؑؐؔءآء",
            code));
        int offset = 149;
        // A stream shorter than 149 bytes gives a negative length here, and the array allocation
        // throws.
        byte[] rest = new byte[documentEntry.ContentStream.Length - offset];
        documentEntry.ContentStream.Seek(offset, System.IO.SeekOrigin.Begin);
        documentEntry.ContentStream.Read(rest, 0, rest.Length);
        // Seeking back to the offset lets the header overwrite the saved tail, which is then
        // written again after it; the position ends at the new stream end.
        documentEntry.ContentStream.Seek(offset, System.IO.SeekOrigin.Begin);
        documentEntry.ContentStream.Write(header, 0, header.Length);
        documentEntry.ContentStream.Write(rest, 0, rest.Length);
    }
}
