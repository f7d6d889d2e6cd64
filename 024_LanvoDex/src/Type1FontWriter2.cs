/*
 * Builds a font program from the embedded files of a field descriptor and fills it by walking
 * parsed Type 1 objects. CreateFontResource first sorts the descriptor's elements into font and
 * outline slots. It creates a DataProvider when a font file is present, or a FontDescriptor4 when
 * only outline files are, and then runs ParseFontProgram. That method copies each file's bytes
 * into the shared DocumentContext, builds a StreamObjectHandler, ElementContainer or
 * FontObjectWriter over it with this instance as owner, and clears the owner afterwards. Visit
 * routes each parser by its type to a handler that maps entry keys through static keyword tables
 * to setters on fontProvider, so the instance fields carry state between all of these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// Instance fields hold per-call state, so every setter call made during a parse lands on whichever
/// fontProvider the latest CreateFontResource call assigned.
/// </summary>
internal class Type1FontWriter2 : IComparer2, IObjectVisitor
{
    /// <summary>
    /// Font program slots filled by SelectFontFile. The preferred slot is set only by an element
    /// whose aetv() equals FontFactory4.ogv().agyq(). The main slot is set by agyp(), or by a lone
    /// element whose aetv() is null.
    /// </summary>
    private ChildElement2 mainFontFile;
    private ChildElement2 preferredFontFile;
    /// <summary>
    /// Outline slots filled from agyr() and agys() elements; ParseFontProgram reads
    /// preferredOutlineFile when it is set and otherwise mainOutlineFile.
    /// </summary>
    private ChildElement2 mainOutlineFile;
    private ChildElement2 preferredOutlineFile;
    /// <summary>
    /// Target of every setter call in this class; its concrete type decides whether the font file
    /// block in ParseFontProgram runs and whether case 0 of VisitFontObjectWriter applies.
    /// </summary>
    private DataProvider fontProvider;
    /// <summary>
    /// Shared by every parser built in ParseFontProgram; each akrc(data) call loads the next file's
    /// bytes before the next parser is constructed from this context.
    /// </summary>
    private DocumentContext context;
    /// <summary>
    /// Both patterns are compiled once in the static constructor; metricsPattern serves case 15 and
    /// kerningPattern serves case 17 of VisitFontObjectWriter.
    /// </summary>
    private static Regex metricsPattern;
    private static Regex kerningPattern;

    /// <summary>
    /// The context lives as long as the writer, and SelectFontFile never clears the file slots, so
    /// values from an earlier CreateFontResource call remain unless a later call overwrites them.
    /// </summary>
    public Type1FontWriter2()
    {
        context = new DocumentContext();
    }

    /// <summary>
    /// Returns the filled provider. PassThroughException is rethrown unchanged; any other failure
    /// is wrapped in FontParseException with the original as its inner exception, including the
    /// NotSupportedException raised for an unsupported encoding name.
    /// </summary>
    public FontProgram3 CreateFontResource(FieldDescriptor descriptor)
    {
        try
        {
            SelectFontFile(descriptor);
            // Font files take precedence over outline files: when both are present a DataProvider
            // is built, and the outline file is still read into it afterwards.
            if (preferredFontFile != null || mainFontFile != null)
            {
                fontProvider = new DataProvider(descriptor);
            }
            else if (preferredOutlineFile != null || mainOutlineFile != null)
            {
                // When neither branch runs, fontProvider keeps its previous value, which is null
                // on a fresh instance; the final check in ParseFontProgram then throws and the
                // caller receives FontParseException.
                fontProvider = new FontDescriptor4(descriptor);
            }
            ParseFontProgram();
            return fontProvider;
        }
        catch (PassThroughException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new FontParseException(PdfNamedAction.b("", 3), ex);
        }
    }

    /// <summary>
    /// Returns null for every input, so callers on this path receive no program.
    /// </summary>
    public FontProgram3 CreateFromStream(FieldDescriptor descriptor, BinaryStream stream)
    {
        return null;
    }

    /// <summary>
    /// A single element whose aetv() is null is taken as the main font file. Otherwise elements are
    /// scanned from last to first, so when two elements share a kind, the one with the lower index
    /// is assigned last and wins. For example, with preferred-kind elements at indices 1 and 3,
    /// preferredFontFile ends up as index 1.
    /// </summary>
    private void SelectFontFile(FieldDescriptor descriptor)
    {
        // A null descriptor fails here, before any slot or flag is touched.
        if (descriptor == null)
        {
            throw new FontFormatException(PdfNamedAction.b("", 16));
        }
        if (descriptor.Elements().Length == 1 && descriptor.Elements()[0].aetv() == null)
        {
            mainFontFile = descriptor.Elements()[0];
            context.akrc(false);
            return;
        }
        for (int i = descriptor.Elements().Length - 1; i >= 0; i--)
        {
            // This test stands apart from the else-if chain below, so each element is compared
            // against all four kinds. The flag given to context.akrc follows the lowest-index font
            // file element: with a preferred file at index 2 and a main file at index 0, true is
            // passed first and then false, so ParseFontProgram reads the main file.
            if (descriptor.Elements()[i].aetv() == FontFactory4.ogv().agyp())
            {
                mainFontFile = descriptor.Elements()[i];
                context.akrc(false);
            }
            if (descriptor.Elements()[i].aetv() == FontFactory4.ogv().agyq())
            {
                preferredFontFile = descriptor.Elements()[i];
                context.akrc(true);
            }
            else if (descriptor.Elements()[i].aetv() == FontFactory4.ogv().agyr())
            {
                mainOutlineFile = descriptor.Elements()[i];
            }
            else if (descriptor.Elements()[i].aetv() == FontFactory4.ogv().agys())
            {
                preferredOutlineFile = descriptor.Elements()[i];
            }
        }
    }

    /// <summary>
    /// Runs up to two reading passes over the one shared context, first the font file and then the
    /// outline file, followed by a final glyph step. Each parser has this writer as owner only
    /// while it runs, because its owner is cleared in a finally block.
    /// </summary>
    private void ParseFontProgram()
    {
        // A FontDescriptor4 provider is built only from outline files, so it skips this block; a
        // null provider skips it too.
        if (fontProvider != null && !(fontProvider is FontDescriptor4))
        {
            // ParseFontProgram reads preferredFontFile when context.akrc() is true, and
            // SelectFontFile passes true only in the branch that stores preferredFontFile.
            ByteReader reader = context.akrc() ? preferredFontFile.aetw() : mainFontFile.aetw();
            Stream stream = reader.__n4e07408562bedb8b60ce05c1();
            try
            {
                // Rewinds so the copy starts at byte 0 wherever the stream was left; the buffer is
                // sized to the full stream length.
                stream.Position = 0L;
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);
                // The bytes must be in the context before the handler is constructed from it.
                context.akrc(data);
                StreamObjectHandler handler = new StreamObjectHandler(context);
                // The owner is set before ProcessObjects and cleared in finally, so the handler
                // drops its link to this writer even when processing throws.
                handler.SetOwner(this);
                try
                {
                    handler.ProcessObjects();
                }
                finally
                {
                    handler.SetOwner(null);
                }
                // Reads from the provider's resource after ProcessObjects, so anything the
                // handler's entries stored through VisitStreamObjectHandler is already present
                // when the value is passed to the context.
                context.akrc(fontProvider.Resource().ahac());
                ElementContainer container = new ElementContainer(context);
                container.SetOwner(this);
                int matched;
                try
                {
                    // Only the side effects of the match are needed here; the matched count is not
                    // read afterwards.
                    container.FindMatch(0, out matched);
                }
                finally
                {
                    container.SetOwner(null);
                }
            }
            finally
            {
                // The stream is closed only when the reader's flag reports it as closable;
                // otherwise it stays open for whoever owns it.
                if (reader != null && reader.__nef2d127de37b942baad06145())
                {
                    stream.Close();
                }
            }
        }
        // The preferred outline is used over the main one; when neither slot is set, the outline
        // pass is skipped.
        ByteReader outline = (preferredOutlineFile != null) ? preferredOutlineFile.aetw() : ((mainOutlineFile != null) ? mainOutlineFile.aetw() : null);
        if (outline != null)
        {
            Stream stream = outline.__n4e07408562bedb8b60ce05c1();
            try
            {
                stream.Position = 0L;
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);
                // The outline bytes go into the same context the font file bytes used, before the
                // writer is constructed from it.
                context.akrc(data);
                FontObjectWriter writer = new FontObjectWriter(context);
                writer.SetOwner(this);
                try
                {
                    writer.ReadEntries();
                }
                finally
                {
                    writer.SetOwner(null);
                }
            }
            finally
            {
                if (outline.__nef2d127de37b942baad06145())
                {
                    stream.Close();
                }
            }
        }
        // Runs for every provider type and needs a non-null fontProvider. The glyphs from
        // GlyphIndexLookup.wky() are applied to the mapper only when the provider's value equals
        // the fixed name.
        if (fontProvider.__n4ec9599fc203d176a301536c() == PdfNamedAction.b("", 13))
        {
            ((GlyphNameMapper)fontProvider.__n535fa30d7e25dd8a49f15367()).Glyphs((FontCharMetrics)GlyphIndexLookup.wky());
        }
    }

    /// <summary>
    /// Dispatches by runtime type, testing FontObjectWriter first; any other object is ignored
    /// without error.
    /// </summary>
    public void Visit(object parsed)
    {
        if (parsed is FontObjectWriter)
        {
            VisitFontObjectWriter(parsed);
        }
        else if (parsed is ElementContainer)
        {
            VisitElementContainer(parsed);
        }
        else if (parsed is StreamObjectHandler)
        {
            VisitStreamObjectHandler(parsed);
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException if the provider returns anything other than a FontData;
    /// CreateFontResource then wraps that exception.
    /// </summary>
    private FontData GetFontData()
    {
        return (FontData)fontProvider.__n785f3ec7eb32f30b90cd0fcf();
    }

    /// <summary>
    /// Reads keyed entries from the outline writer's container. Keys are looked up in a 19-entry
    /// table that is built on first use and kept in the static KeywordTables.LookupTable013 for
    /// every later call. Null or unknown keys are skipped. Indices 16 and 18 have no case, so those
    /// keys are found in the table but change nothing.
    /// </summary>
    private void VisitFontObjectWriter(object parsed)
    {
        FontObjectWriter writer = (FontObjectWriter)parsed;
        foreach (Type1ParsedObject entry in writer.Container().adeo())
        {
            string key = entry.StringValue();
            if (key == null)
            {
                continue;
            }
            // The table is built only while the static field is null; every later entry and call
            // reuses it.
            if (KeywordTables.LookupTable013 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(19);
                table.Add(PdfNamedAction.b("", 7), 0);
                table.Add(PdfNamedAction.b("", 7), 1);
                table.Add(PdfNamedAction.b("", 7), 2);
                table.Add(PdfNamedAction.b("", 7), 3);
                table.Add(PdfNamedAction.b("", 7), 4);
                table.Add(PdfNamedAction.b("", 7), 5);
                table.Add(PdfNamedAction.b("", 7), 6);
                table.Add(PdfNamedAction.b("", 7), 7);
                table.Add(PdfNamedAction.b("", 7), 8);
                table.Add(PdfNamedAction.b("", 7), 9);
                table.Add(PdfNamedAction.b("", 7), 10);
                table.Add(PdfNamedAction.b("", 7), 11);
                table.Add(PdfNamedAction.b("", 7), 12);
                table.Add(PdfNamedAction.b("", 7), 13);
                table.Add(PdfNamedAction.b("", 7), 14);
                table.Add(PdfNamedAction.b("", 7), 15);
                table.Add(PdfNamedAction.b("", 7), 16);
                table.Add(PdfNamedAction.b("", 7), 17);
                table.Add(PdfNamedAction.b("", 7), 18);
                KeywordTables.LookupTable013 = table;
            }
            int index;
            if (!KeywordTables.LookupTable013.TryGetValue(key, out index))
            {
                continue;
            }
            switch (index)
            {
                // Applies only when the provider was built from outline files. One name calls
                // GlyphNames().akrg() with no arguments. The other clears the names and copies
                // every code from the registry map found for
                // fontProvider.__n4ec9599fc203d176a301536c().
                case 0:
                    if (fontProvider is FontDescriptor4)
                    {
                        string encoding = (string)entry.ObjectValue();
                        if (encoding != null)
                        {
                            if (encoding == PdfNamedAction.b("", 7))
                            {
                                ((GlyphNameMapper)fontProvider.__n535fa30d7e25dd8a49f15367()).GlyphNames().akrg();
                            }
                            else if (encoding == PdfNamedAction.b("", 7))
                            {
                                ((GlyphNameMapper)fontProvider.__n535fa30d7e25dd8a49f15367()).GlyphNames().Clear();
                                EncodingMap map = FontEncodingRegistry.lrx().lsa().aolx(fontProvider.__n4ec9599fc203d176a301536c());
                                // When the registry has no map for that value, the glyph names
                                // stay cleared.
                                if (map != null)
                                {
                                    foreach (int code in map.Keys)
                                    {
                                        ((GlyphNameMapper)fontProvider.__n535fa30d7e25dd8a49f15367()).GlyphNames().akrg(code, map.akrg(code));
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Cases 1 to 3 cast the value to string, so a non-string value throws
                // InvalidCastException and aborts the whole parse.
                case 1:
                    GetFontData().aolb((string)entry.ObjectValue());
                    break;
                case 2:
                    GetFontData().aold((string)entry.ObjectValue());
                    break;
                case 3:
                    GetFontData().aolf((string)entry.ObjectValue());
                    break;
                // Cases 4 to 12 go through ParseNumber, which accepts either a number or numeric
                // text; the text 12.5, for example, gives 12.5.
                case 4:
                    GetFontData().aold(ParseNumber(entry));
                    break;
                case 5:
                    GetFontData().aoli(ParseNumber(entry));
                    break;
                case 6:
                    GetFontData().aolk(ParseNumber(entry));
                    break;
                case 7:
                    GetFontData().aolm(ParseNumber(entry));
                    break;
                case 8:
                    GetFontData().aolo(ParseNumber(entry));
                    break;
                case 9:
                    GetFontData().aokw = ParseNumber(entry);
                    break;
                case 10:
                    GetFontData().aokx = ParseNumber(entry);
                    break;
                case 11:
                    GetFontData().aolq(ParseNumber(entry));
                    break;
                case 12:
                    GetFontData().__n73475cb40a568e8da8a045ce(ParseNumber(entry));
                    break;
                case 13:
                    GetFontData().__n0b918943df0962bc7a1824c0(ToBool(entry));
                    break;
                // Needs exactly four fields separated by single spaces or tabs. The text -50 -250
                // 1000 900 gives a box, while a doubled space produces an empty field, five parts
                // and no box. A FormatException from any field is swallowed, and no box is set.
                case 14:
                    {
                        string[] parts = ((string)entry.ObjectValue()).Split(new char[] { ' ', '\t' });
                        if (parts.Length == 4)
                        {
                            try
                            {
                                GetFontData().__n0b918943df0962bc7a1824c0(new BoundingBox(NumericParser.ParseDouble(parts[0]), NumericParser.ParseDouble(parts[1]), NumericParser.ParseDouble(parts[2]), NumericParser.ParseDouble(parts[3])));
                            }
                            catch (FormatException)
                            {
                            }
                        }
                        break;
                    }
                case 15:
                    foreach (Type1ParsedObject metric in ((FontDictionary)entry.ObjectValue()).adeo())
                    {
                        if (metric.ObjectType() != ObjectTypeEnum.String)
                        {
                            continue;
                        }
                        // Each string value is scanned with metricsPattern. Across all matches,
                        // the last successful capture of each group is kept, so size, name and
                        // bbox may come from different matches.
                        MatchCollection matches = metricsPattern.Matches((string)metric.ObjectValue());
                        string size = string.Empty;
                        string name = string.Empty;
                        string bbox = string.Empty;
                        BoundingBox box = null;
                        foreach (Match match in matches)
                        {
                            if (match.Groups[PdfNamedAction.b("", 7)].Success)
                            {
                                size = match.Groups[PdfNamedAction.b("", 7)].Value;
                            }
                            if (match.Groups[PdfNamedAction.b("", 7)].Success)
                            {
                                name = match.Groups[PdfNamedAction.b("", 7)].Value;
                            }
                            if (match.Groups[PdfNamedAction.b("", 7)].Success)
                            {
                                bbox = match.Groups[PdfNamedAction.b("", 7)].Value.Trim();
                            }
                        }
                        // The box stays null when no bbox group matched or when the text does not
                        // split into exactly four parts.
                        if (bbox != string.Empty)
                        {
                            string[] coords = bbox.Split(new char[] { ' ', '\t' });
                            if (coords.Length == 4)
                            {
                                try
                                {
                                    box = new BoundingBox(NumericParser.ParseDouble(coords[0]), NumericParser.ParseDouble(coords[1]), NumericParser.ParseDouble(coords[2]), NumericParser.ParseDouble(coords[3]));
                                }
                                catch (FormatException)
                                {
                                }
                            }
                        }
                        // A size of 250 is stored as 250.0. An empty size, which happens when no
                        // size group matched, or a fractional size makes int.Parse throw
                        // FormatException; the entry is then logged by name and skipped while the
                        // loop continues.
                        try
                        {
                            GetFontData().__n0b918943df0962bc7a1824c0((ComparableElement)new CharWrapper(name), (double)int.Parse(size), box);
                        }
                        catch (FormatException)
                        {
                            Logger.Log(string.Format(PdfNamedAction.b("", 7), name));
                        }
                    }
                    break;
                // Only the first kerning match in each value is used. Values that do not match are
                // skipped, and an amount that fails to parse is logged with both names.
                case 17:
                    foreach (Type1ParsedObject pair in ((FontDictionary)entry.ObjectValue()).adeo())
                    {
                        if (pair.ObjectType() != ObjectTypeEnum.String)
                        {
                            continue;
                        }
                        Match match = kerningPattern.Match((string)pair.ObjectValue());
                        if (!match.Success)
                        {
                            continue;
                        }
                        string first = match.Groups[PdfNamedAction.b("", 7)].Value;
                        string second = match.Groups[PdfNamedAction.b("", 7)].Value;
                        string amount = match.Groups[PdfNamedAction.b("", 7)].Value;
                        try
                        {
                            GetFontData().__n0b918943df0962bc7a1824c0((ComparableElement)new CharWrapper(first), (ComparableElement)new CharWrapper(second), NumericParser.ParseDouble(amount));
                        }
                        catch (FormatException)
                        {
                            Logger.Log(string.Format(PdfNamedAction.b("", 7), first, second));
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Applies every entry from the container's State() to fontProvider, in order.
    /// </summary>
    private void VisitElementContainer(object parsed)
    {
        ElementContainer container = (ElementContainer)parsed;
        foreach (Type1ParsedObject entry in container.State())
        {
            ApplyEntry(fontProvider, entry);
        }
    }

    /// <summary>
    /// Applies the handler's parsed entries first, then stores its Payload() on the resource
    /// through ahad.
    /// </summary>
    private void VisitStreamObjectHandler(object parsed)
    {
        StreamObjectHandler handler = (StreamObjectHandler)parsed;
        foreach (Type1ParsedObject entry in handler.ParsedObjects())
        {
            ApplyEntry(fontProvider, entry);
        }
        fontProvider.Resource().ahad(handler.Payload());
    }

    /// <summary>
    /// Rebuilds both the array and the name index from scratch, with one slot per entry in
    /// container order. The Hashtable maps each name to its array index; with a duplicate name the
    /// later index replaces the earlier one, while both files stay in the array. Entries that are
    /// not PSProgramBytes get a file with a name only.
    /// </summary>
    private void ReadCharStrings(DataProvider provider, FontDictionary entries)
    {
        provider.Resource().ahap().ufe = new EmbeddedFile[entries.adeo().Count];
        provider.Resource().ahap().uff = new Hashtable();
        for (int i = 0; i < entries.adeo().Count; i++)
        {
            Type1ParsedObject entry = entries.adeo().uew(i);
            EmbeddedFile file = new EmbeddedFile();
            file.Name(entry.StringValue());
            if (entry.ObjectType() == ObjectTypeEnum.PSProgramBytes)
            {
                file.Data((byte[])entry.ObjectValue());
            }
            provider.Resource().ahap().ufe[i] = file;
            provider.Resource().ahap().uff[file.Name()] = i;
        }
    }

    /// <summary>
    /// Replaces the operator container with a fresh one sized to the array, then fills it in order.
    /// Items whose value is not a byte array leave an empty buffer at their index, so positions
    /// stay aligned with the source indices.
    /// </summary>
    private void ReadSubroutines(DataProvider provider, ContentHolder items)
    {
        provider.Resource().ahao().lpn(new OperatorContainer());
        provider.Resource().ahao().lpm().Operators = new ByteBuffer5[items.aanm().Count];
        for (int i = 0; i < items.aanm().Count; i++)
        {
            ArrayItem item = items.aanm().rem(i);
            ByteBuffer5 buffer = new ByteBuffer5();
            if (item.Value() is byte[])
            {
                buffer.Data((byte[])item.Value());
            }
            provider.Resource().ahao().lpm().Operators[i] = buffer;
        }
    }

    /// <summary>
    /// Dictionaries are handled first. One reserved name is read as char strings; any other
    /// dictionary is walked recursively through ApplyEntries, so nested keys land on the same
    /// provider as top-level ones. Other entries are mapped through the 40-key table stored in
    /// KeywordTables.auai, which is built on first use; a null or unknown key is ignored.
    /// </summary>
    private void ApplyEntry(DataProvider provider, Type1ParsedObject entry)
    {
        if (entry.ObjectType() == ObjectTypeEnum.Dictionary)
        {
            string name = entry.StringValue();
            if (name != null && name == PdfNamedAction.b("", 10))
            {
                ReadCharStrings(fontProvider, (FontDictionary)entry.ObjectValue());
            }
            else
            {
                ApplyEntries(provider, (FontDictionary)entry.ObjectValue());
            }
            return;
        }
        string key = entry.StringValue();
        if (key == null)
        {
            return;
        }
        if (KeywordTables.auai == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(40);
            table.Add(PdfNamedAction.b("", 10), 0);
            table.Add(PdfNamedAction.b("", 10), 1);
            table.Add(PdfNamedAction.b("", 10), 2);
            table.Add(PdfNamedAction.b("", 10), 3);
            table.Add(PdfNamedAction.b("", 10), 4);
            table.Add(PdfNamedAction.b("", 10), 5);
            table.Add(PdfNamedAction.b("", 10), 6);
            table.Add(PdfNamedAction.b("", 10), 7);
            table.Add(PdfNamedAction.b("", 10), 8);
            table.Add(PdfNamedAction.b("", 10), 9);
            table.Add(PdfNamedAction.b("", 10), 10);
            table.Add(PdfNamedAction.b("", 10), 11);
            table.Add(PdfNamedAction.b("", 10), 12);
            table.Add(PdfNamedAction.b("", 10), 13);
            table.Add(PdfNamedAction.b("", 10), 14);
            table.Add(PdfNamedAction.b("", 10), 15);
            table.Add(PdfNamedAction.b("", 10), 16);
            table.Add(PdfNamedAction.b("", 10), 17);
            table.Add(PdfNamedAction.b("", 10), 18);
            table.Add(PdfNamedAction.b("", 10), 19);
            table.Add(PdfNamedAction.b("", 10), 20);
            table.Add(PdfNamedAction.b("", 10), 21);
            table.Add(PdfNamedAction.b("", 10), 22);
            table.Add(PdfNamedAction.b("", 10), 23);
            table.Add(PdfNamedAction.b("", 10), 24);
            table.Add(PdfNamedAction.b("", 10), 25);
            table.Add(PdfNamedAction.b("", 10), 26);
            table.Add(PdfNamedAction.b("", 10), 27);
            table.Add(PdfNamedAction.b("", 10), 28);
            table.Add(PdfNamedAction.b("", 10), 29);
            table.Add(PdfNamedAction.b("", 10), 30);
            table.Add(PdfNamedAction.b("", 10), 31);
            table.Add(PdfNamedAction.b("", 10), 32);
            table.Add(PdfNamedAction.b("", 10), 33);
            table.Add(PdfNamedAction.b("", 10), 34);
            table.Add(PdfNamedAction.b("", 10), 35);
            table.Add(PdfNamedAction.b("", 10), 36);
            table.Add(PdfNamedAction.b("", 10), 37);
            table.Add(PdfNamedAction.b("", 10), 38);
            table.Add(PdfNamedAction.b("", 10), 39);
            KeywordTables.auai = table;
        }
        int index;
        if (!KeywordTables.auai.TryGetValue(key, out index))
        {
            return;
        }
        switch (index)
        {
            // Cases 0 to 9 set values on ahaf() or on the resource. On a type mismatch each
            // converter returns a sentinel (an empty string, double.MinValue or false), which is
            // stored as is.
            case 0:
                provider.Resource().ahaf().ivb(ToText(entry));
                break;
            case 1:
                provider.Resource().ahaf().ivd(ToText(entry));
                break;
            case 2:
                provider.Resource().ahaf().ivc(ToText(entry));
                break;
            case 3:
                provider.Resource().ahaf().ive(ToText(entry));
                break;
            case 4:
                provider.Resource().ahaf().ivg(ToText(entry));
                break;
            case 5:
                provider.Resource().ahaf().ivb(ToDouble(entry));
                break;
            case 6:
                provider.Resource().ahaf().ivb(ToBool(entry));
                break;
            case 7:
                provider.Resource().ahaf().ivg(ToDouble(entry));
                break;
            case 8:
                provider.Resource().ahaf().ive(ToDouble(entry));
                break;
            case 9:
                provider.Resource().ahad(ToText(entry));
                break;
            // A string names the whole encoding, while an array lists individual codes; any other
            // entry type leaves the glyph names untouched.
            case 10:
                if (entry.ObjectType() == ObjectTypeEnum.String)
                {
                    string encoding = ToText(entry);
                    // Any other name throws NotSupportedException, which aborts the parse.
                    if (encoding != PdfNamedAction.b("", 10))
                    {
                        throw new NotSupportedException(string.Format(PdfNamedAction.b("", 10), encoding));
                    }
                    ((GlyphNameMapper)provider.__n535fa30d7e25dd8a49f15367()).GlyphNames().akrg();
                }
                else if (entry.ObjectType() == ObjectTypeEnum.Array)
                {
                    ContentHolder items = (ContentHolder)entry.ObjectValue();
                    foreach (ArrayItem item in items.aanm())
                    {
                        // Auto-fill items carry ASCII text whose match must yield all three
                        // groups, start, step and end, before anything is filled.
                        if (item.ItemType() == ArrayItemTypeEnum.AutoFillInstruction)
                        {
                            // A new pattern object is constructed for each auto-fill item.
                            Regex pattern = new Regex(PdfNamedAction.b("", 10));
                            string text = Encoding.ASCII.GetString((byte[])item.Value());
                            Match match = pattern.Match(text);
                            if (match.Groups[PdfNamedAction.b("", 10)].Success && match.Groups[PdfNamedAction.b("", 10)].Success && match.Groups[PdfNamedAction.b("", 10)].Success)
                            {
                                int start = int.Parse(match.Groups[PdfNamedAction.b("", 10)].Value);
                                int step = int.Parse(match.Groups[PdfNamedAction.b("", 10)].Value);
                                int end = int.Parse(match.Groups[PdfNamedAction.b("", 10)].Value);
                                // A step of zero or less is skipped, since the loop would never
                                // advance. The range is clamped to 0..255: start -5, step 3 and
                                // end 300 fill codes 0, 3, ..., 255, all with the same fixed glyph
                                // name.
                                if (step > 0)
                                {
                                    int last = Math.Min(end, 255);
                                    for (int code = Math.Max(start, 0); code <= last; code += step)
                                    {
                                        ((GlyphNameMapper)provider.__n535fa30d7e25dd8a49f15367()).GlyphNames().akrg(code, PdfNamedAction.b("", 10));
                                    }
                                }
                            }
                        }
                        else if (item.ItemType() == ArrayItemTypeEnum.EncodingItem)
                        {
                            ((GlyphNameMapper)provider.__n535fa30d7e25dd8a49f15367()).GlyphNames().akrg(item.Index(), Encoding.ASCII.GetString((byte[])item.Value()));
                        }
                    }
                }
                break;
            case 11:
                provider.Resource().ahad(ToInt(entry));
                break;
            case 12:
                provider.Resource().ahae(ToInt(entry));
                break;
            case 13:
                provider.Resource().ahaj().amsz(ToDoubleArray(entry));
                break;
            case 14:
                provider.Resource().ahak().rer(ToDoubleArray(entry));
                break;
            case 15:
                provider.Resource().ahaf(ToInt(entry));
                break;
            case 16:
                provider.Resource().aham().lqk(ToText(entry));
                break;
            case 17:
                // The value is truncated to int before widening, so 2.7 becomes 2.0 and a
                // non-number becomes -2147483648.0.
                provider.Resource().ahad((double)ToInt(entry));
                break;
            case 18:
                provider.Resource().ahao().lpr(ToText(entry));
                break;
            case 19:
                provider.Resource().ahao().lpm(ToText(entry));
                break;
            case 20:
                provider.Resource().ahao().lpp(ToText(entry));
                break;
            case 21:
                ReadSubroutines(fontProvider, ToContentHolder(entry));
                break;
            case 22:
                // Unlike case 20, this takes the raw value's ToString, so numbers and other types
                // are stored as text.
                provider.Resource().ahao().lpp(entry.ObjectValue().ToString());
                break;
            case 23:
                provider.Resource().ahao().lpn(ToDoubleArray(entry));
                break;
            case 24:
                provider.Resource().ahao().lpw(ToDoubleArray(entry));
                break;
            case 25:
                provider.Resource().ahao().lpp(ToDoubleArray(entry));
                break;
            case 26:
                provider.Resource().ahao().lpr(ToDoubleArray(entry));
                break;
            case 27:
                provider.Resource().ahao().lpp(ToDouble(entry));
                break;
            case 28:
                provider.Resource().ahao().lpm(ToInt(entry));
                break;
            case 29:
                provider.Resource().ahao().lpr(ToInt(entry));
                break;
            case 30:
                provider.Resource().ahao().lqc(ToText(entry));
                break;
            case 31:
                provider.Resource().ahao().lpn(ToText(entry));
                break;
            case 32:
                provider.Resource().ahao().lqe(ToText(entry));
                break;
            case 33:
                provider.Resource().ahao().lqd(ToText(entry));
                break;
            case 34:
                provider.Resource().ahao().lpp(ToBool(entry));
                break;
            case 35:
                provider.Resource().ahao().lpp(ToInt(entry));
                break;
            case 36:
                provider.Resource().ahao().lqd(ToInt(entry));
                break;
            case 37:
                provider.Resource().ahao().lpw(ToInt(entry));
                // The setter runs first, so lqe() returns the state after this entry, and that
                // value is then passed to context.akrc.
                context.akrc(provider.Resource().ahao().lqe());
                break;
            case 38:
                provider.Resource().ahao().lpw(ToText(entry));
                break;
            case 39:
                provider.Resource().ahao().lpp(ToBool(entry));
                break;
        }
    }

    /// <summary>
    /// Only InlineArray values are parsed, and empty fields from repeated separators are counted
    /// out before allocation. For example, "  1 2\t 3 " trims to "1 2\t 3", splits into 1, 2, empty
    /// and 3, and yields [1, 2, 3]. Any other type, empty text, or a field that fails to parse
    /// gives an empty array; in the last case the text is logged first.
    /// </summary>
    private double[] ToDoubleArray(Type1ParsedObject entry)
    {
        try
        {
            if (entry.ObjectType() == ObjectTypeEnum.InlineArray)
            {
                string text = (string)entry.ObjectValue();
                if (text.Length > 0)
                {
                    string[] parts = text.Trim().Split(new char[] { ' ', '\t' });
                    int count = 0;
                    foreach (string part in parts)
                    {
                        if (part != string.Empty)
                        {
                            count++;
                        }
                    }
                    double[] values = new double[count];
                    int index = 0;
                    foreach (string part in parts)
                    {
                        if (part != string.Empty)
                        {
                            values[index++] = NumericParser.ParseDouble(part);
                        }
                    }
                    return values;
                }
            }
        }
        catch (FormatException)
        {
            Logger.Log(string.Format(PdfNamedAction.b("", 13), (string)entry.ObjectValue()));
        }
        return new double[0];
    }

    /// <summary>
    /// Non-string entries yield an empty string rather than null.
    /// </summary>
    private string ToText(Type1ParsedObject entry)
    {
        if (entry.ObjectType() == ObjectTypeEnum.String)
        {
            return (string)entry.ObjectValue();
        }
        return string.Empty;
    }

    /// <summary>
    /// Accepts Number or Integer entries holding a boxed double or int. Doubles are truncated
    /// toward zero, so 3.9 gives 3 and -3.9 gives -3. Anything else returns int.MinValue, which
    /// callers store unchanged.
    /// </summary>
    private int ToInt(Type1ParsedObject entry)
    {
        if (entry.ObjectType() == ObjectTypeEnum.Number || entry.ObjectType() == ObjectTypeEnum.Integer)
        {
            if (entry.ObjectValue() is double)
            {
                return (int)(double)entry.ObjectValue();
            }
            if (entry.ObjectValue() is int)
            {
                return (int)entry.ObjectValue();
            }
        }
        return int.MinValue;
    }

    /// <summary>
    /// Unlike ToInt, this rejects Integer entries and boxed ints, which yield double.MinValue.
    /// </summary>
    private double ToDouble(Type1ParsedObject entry)
    {
        if (entry.ObjectType() == ObjectTypeEnum.Number && entry.ObjectValue() is double)
        {
            return (double)entry.ObjectValue();
        }
        return double.MinValue;
    }

    /// <summary>
    /// Also accepts numeric text after NumericParser.NormalizeDecimal, parsed with the invariant
    /// culture so a dot is the decimal mark whatever the thread culture. When TryParse fails it
    /// sets the out value to 0, so unparsable text returns 0 rather than double.MinValue. Entries
    /// that are neither numbers nor strings return double.MinValue.
    /// </summary>
    private double ParseNumber(Type1ParsedObject entry)
    {
        if (entry.ObjectType() == ObjectTypeEnum.Number && entry.ObjectValue() is double)
        {
            return (double)entry.ObjectValue();
        }
        if (entry.ObjectType() == ObjectTypeEnum.String && entry.ObjectValue() is string)
        {
            double result = double.MinValue;
            double.TryParse(NumericParser.NormalizeDecimal((string)entry.ObjectValue()), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }
        return double.MinValue;
    }

    /// <summary>
    /// bool.Parse accepts true or false in any letter case, with surrounding whitespace; any other
    /// text, or a non-string entry, gives false.
    /// </summary>
    private bool ToBool(Type1ParsedObject entry)
    {
        if (entry.ObjectType() != ObjectTypeEnum.String || !(entry.ObjectValue() is string))
        {
            return false;
        }
        try
        {
            return bool.Parse((string)entry.ObjectValue());
        }
        catch (FormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null for any entry that is not an array.
    /// </summary>
    private ContentHolder ToContentHolder(Type1ParsedObject entry)
    {
        if (entry.ObjectType() == ObjectTypeEnum.Array)
        {
            return (ContentHolder)entry.ObjectValue();
        }
        return null;
    }

    /// <summary>
    /// Together with ApplyEntry this walks nested dictionaries depth first, in container order;
    /// when a key repeats, the later entry overwrites the earlier one through the same setter.
    /// </summary>
    private void ApplyEntries(DataProvider provider, FontDictionary entries)
    {
        foreach (Type1ParsedObject item in entries.adeo())
        {
            ApplyEntry(provider, item);
        }
    }

    /// <summary>
    /// Both patterns use IgnorePatternWhitespace, so unescaped spaces in the pattern text are
    /// ignored and # starts a comment; literal whitespace must be escaped or placed in a character
    /// class. Compiled matching speeds up every metrics and kerning entry at the cost of slower
    /// type initialization.
    /// </summary>
    static Type1FontWriter2()
    {
        metricsPattern = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        kerningPattern = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
    }
}
