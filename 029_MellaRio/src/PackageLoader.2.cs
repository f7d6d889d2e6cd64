/*
 * Loads a spreadsheet package from the archive entry list held by the evaluation context and fills
 * that context's workbook model. Load calls the part readers in a fixed order, then runs passes
 * that clean up and link what was read. Most readers check that an entry exists with grj (which
 * gives -1 when it is absent), open it through OpenReader, and hand the XML reader to a helper
 * built on the shared LookupRegistry. Relationship tables (Hashtables of Cell5 whose lwu is the
 * target) are read by RelationsReader and decide which later parts are opened. The registry's name
 * table, the entry list and the chart loader are shared across steps, so several readers depend on
 * earlier ones having run.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class PackageLoader
{
    /// <summary>
    /// Evaluation context being filled; the post-load passes walk its sheet collection through
    /// ahgx().
    /// </summary>
    private EvaluationContext context;
    /// <summary>
    /// Registry created per loader from the same context; it holds the prefix, relationship names,
    /// items, pending list and Indexes that the readers share.
    /// </summary>
    private LookupRegistry registry;
    /// <summary>
    /// Archive entries taken from context.ahfz.adwk.awur when the loader is built; every part
    /// lookup in this instance goes through this list.
    /// </summary>
    private EntryList entries;
    /// <summary>
    /// Stays null until ReadChartPart finds its part or ReadSheets creates one, so ReadSheetStyles
    /// always gets a non-null loader.
    /// </summary>
    private ChartPartLoader chartLoader;

    internal PackageLoader(EvaluationContext evaluationContext)
    {
        context = evaluationContext;
        registry = new LookupRegistry(evaluationContext);
        entries = evaluationContext.ahfz.adwk.awur;
    }

    /// <summary>
    /// The order is required: ReadWorkbookRelationships stores the name table that later steps read
    /// through registry.GetNames, ReadChartPart must run before ReadSheets so the sheets can reuse
    /// its loader, and the four closing passes expect every part to have been read.
    /// </summary>
    internal void Load()
    {
        ReadContentTypes();
        ValidateWorkbookPart();
        ReadPackageRelations();
        ReadWorkbookRelationships();
        ReadWorkbookDefinitions();
        ReadPivotTables();
        ReadWorkbookSheets();
        ReadThemeParts();
        ReadEmbeddedPackage();
        ReadRawXmlPart();
        ReadTables();
        ReadStyleSheet();
        ReadPrintSetup();
        ReadComments();
        ReadChartPart();
        ReadStyles();
        ReadConnections();
        ReadCustomXmlParts();
        ReadSheets();
        // These context calls run once after all parts are read and before the sheet passes below.
        context.ahfz.adwy();
        context.ahgx().fgz().lin(context.ahgx().fem());
        context.ahgx().fef().zui(true);
        ClearSheetEntries();
        this.ReadParsedItems();
        ResolveChunks();
        RemoveUnusedEntries();
    }

    /// <summary>
    /// For each sheet with an arcr model, this drops BorderSettings whose XML names something
    /// listed in arcr.xyv. It then drops every xyq record whose aavf flag is false.
    /// </summary>
    private void RemoveUnusedEntries()
    {
        // Every marker string in this method comes from this one key.
        int key = 6;
        for (int sheetIndex = 0; sheetIndex < context.ahgx().Count; sheetIndex++)
        {
            WorkbookContext sheet = context.ahgx().few(sheetIndex);
            if (sheet.arcr == null)
            {
                continue;
            }
            // The settings scan runs only when the sheet has at least one name in xyv; the record
            // sweep further down runs either way.
            if (sheet.arcr.xyv.Count > 0)
            {
                // Walks backward because atfe removes by index; going forward would move the next
                // item into the slot just handled and skip it.
                for (int index = sheet.arfy().Count - 1; index >= 0; index--)
                {
                    BorderSettings settings = sheet.arfy().atey(index);
                    // Settings without an XML string in fks.lxp have nothing to match and are
                    // kept.
                    if (settings.fks == null || settings.fks.lxp == null || settings.fks.lxp.Length <= 0)
                    {
                        continue;
                    }
                    XmlDocument document = XmlHelper.LoadFromString(settings.fks.lxp);
                    XmlElement root = document.DocumentElement;
                    if (document == null)
                    {
                        continue;
                    }
                    if (root.LocalName != CellsColor.b("", key))
                    {
                        continue;
                    }
                    // The id and kind come from the first matching element only; later matches are
                    // ignored.
                    string id = null;
                    bool isReference = false;
                    string name = null;
                    XmlNodeList nodes = root.GetElementsByTagName(CellsColor.b("", key));
                    if (nodes != null && nodes.Count > 0)
                    {
                        XmlElement element = (XmlElement)nodes[0];
                        id = ValueConverter4.adrv(element, CellsColor.b("", key));
                        string type = ValueConverter4.adrv(element, CellsColor.b("", key));
                        if (type == CellsColor.b("", key))
                        {
                            isReference = true;
                        }
                    }
                    if (id == null)
                    {
                        continue;
                    }
                    // In the reference branch a settings item is removed only when it also removes
                    // a matching xyq record; with no records it is kept.
                    if (isReference)
                    {
                        if (sheet.arcr.xyq.Count == 0)
                        {
                            continue;
                        }
                        XmlNodeList targets = root.GetElementsByTagName(CellsColor.b("", key));
                        if (targets != null && targets.Count > 0)
                        {
                            XmlElement target = (XmlElement)targets[0];
                            name = ValueConverter4.adrv(target, CellsColor.b("", key));
                            if (name != null)
                            {
                                // The name is normalized by adrz before the xyv lookup, so raw and
                                // normalized forms match alike.
                                name = ValueConverter4.adrz(name);
                            }
                        }
                        if (name == null)
                        {
                            continue;
                        }
                        if (!sheet.arcr.xyv.Contains(name))
                        {
                            continue;
                        }
                        bool removed = false;
                        // Scans from the end and removes only the first record found whose aavd
                        // equals the id, so a repeated id loses one record per settings item.
                        for (int recordIndex = sheet.arcr.xyq.Count - 1; recordIndex >= 0; recordIndex--)
                        {
                            CellRecord7 record = (CellRecord7)sheet.arcr.xyq[recordIndex];
                            if (record.aavd == id)
                            {
                                sheet.arcr.xyq.RemoveAt(recordIndex);
                                removed = true;
                                break;
                            }
                        }
                        if (removed)
                        {
                            sheet.arfy().atfe(index);
                        }
                    }
                    else
                    {
                        XmlNodeList targets = root.GetElementsByTagName(CellsColor.b("", key));
                        if (targets != null && targets.Count > 0)
                        {
                            XmlElement target = (XmlElement)targets[0];
                            name = ValueConverter4.adrv(target, CellsColor.b("", key));
                            if (name != null)
                            {
                                name = ValueConverter4.adrz(name);
                            }
                        }
                        if (name == null)
                        {
                            continue;
                        }
                        if (!sheet.arcr.xyv.Contains(name))
                        {
                            continue;
                        }
                        // In the other branch a match on the name alone is enough to remove the
                        // settings.
                        sheet.arfy().atfe(index);
                    }
                }
            }
            // Every record with aavf false is removed from every sheet that has an arcr model.
            for (int recordIndex = 0; recordIndex < sheet.arcr.xyq.Count; recordIndex++)
            {
                CellRecord7 record = (CellRecord7)sheet.arcr.xyq[recordIndex];
                if (!record.aavf)
                {
                    // The post-decrement brings the index back one so the loop's increment lands
                    // on the element that moved into the freed slot. Example: [A(false), B(true)]
                    // removes A, the index goes to -1 and then 0, and B is checked.
                    sheet.arcr.xyq.RemoveAt(recordIndex--);
                }
            }
        }
    }

    /// <summary>
    /// Calls zuu on each sheet's areu collection, skipping sheets where it is null or empty.
    /// </summary>
    private void ClearSheetEntries()
    {
        for (int index = 0; index < context.ahgx().Count; index++)
        {
            WorkbookContext sheet = context.ahgx().few(index);
            if (sheet.areu() == null)
            {
                continue;
            }
            if (sheet.areu().Count <= 0)
            {
                continue;
            }
            sheet.areu().zuu();
        }
    }

    /// <summary>
    /// Links each chunk in a sheet's arcb to the object that wlf returns for its zpc key. It then
    /// copies that object's giq items into the chunk's entries and repairs formula references
    /// through UpdateReferences.
    /// </summary>
    private void ResolveChunks()
    {
        for (int sheetIndex = 0; sheetIndex < context.ahgx().Count; sheetIndex++)
        {
            WorkbookContext sheet = context.ahgx().few(sheetIndex);
            if (sheet.arcb == null)
            {
                continue;
            }
            if (sheet.arcb.Count <= 0)
            {
                continue;
            }
            for (int chunkIndex = 0; chunkIndex < sheet.arcb.Count; chunkIndex++)
            {
                ChunkInfo chunk = sheet.arcb.nda(chunkIndex);
                // The lookup result is stored on the chunk before the null check, so a chunk with
                // no match ends with znl set to null.
                chunk.znl = this.registry.Owner.ahgx().fhf().wlf(chunk.zpc);
                if (chunk.znl == null)
                {
                    continue;
                }
                if (chunk.znl.giq == null)
                {
                    continue;
                }
                // Copying is by position: giq item i becomes the akdx of entry i in zqn(), so both
                // lists must line up index for index.
                for (int entryIndex = 0; entryIndex < chunk.znl.giq.Count; entryIndex++)
                {
                    chunk.zqn().akdm(entryIndex).akdx = (CellEntryRef)chunk.znl.giq[entryIndex];
                }
                this.UpdateReferences(chunk);
            }
        }
    }

    /// <summary>
    /// For each entry whose akgd() is true, every formula in znl.giw whose first token is a
    /// ColumnRange with amps() equal to the entry's akej gets amoz set to 2, 4 or 8 for Row, Column
    /// or Cell, and is then parsed again.
    /// </summary>
    private void UpdateReferences(ChunkInfo chunk)
    {
        for (int index = 0; index < chunk.zqn().akdl(); index++)
        {
            SheetEntry entry = chunk.zqn().akdm(index);
            if (!entry.akgd())
            {
                continue;
            }
            if (chunk.znl.giw == null)
            {
                continue;
            }
            ColumnList formulas = chunk.znl.giw;
            for (int formulaIndex = 0; formulaIndex < formulas.Count; formulaIndex++)
            {
                ParsedFormula formula = formulas.ndf(formulaIndex);
                // Assumes every formula here has a token stream whose first token is a
                // ColumnRange; the cast fails otherwise.
                ColumnRange range = (ColumnRange)formula.TokenStream.wjq[0];
                if (range.amps() != entry.akej)
                {
                    continue;
                }
                if (entry.akec == CellOptionFlags.Row)
                {
                    range.amoz = 2;
                }
                else if (entry.akec == CellOptionFlags.Column)
                {
                    range.amoz = 4;
                }
                else if (entry.akec == CellOptionFlags.Cell)
                {
                    range.amoz = 8;
                }
                // The formula is reparsed with its own index and text so the new amoz value takes
                // effect; a formula whose akec matched none of the three flags is still reparsed,
                // with amoz unchanged.
                formula.ParseFormula(formula.Index, formula.FormulaText);
            }
        }
    }

    /// <summary>
    /// Collects matching archive entries as ResultSet objects in context.ahfz.adwv. ReadThemeParts
    /// appends to the same list, so both sets end up there.
    /// </summary>
    private void ReadCustomXmlParts()
    {
        int key = 17;
        IEnumerator enumerator = entries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
            // Entries for which gym() is true are skipped before any name test.
            if (entry.gym())
            {
                continue;
            }
            string entryName = entry.gxx();
            string partName = ValueConverter4.adva(entryName);
            if (entryName.EndsWith(CellsColor.b("", key)))
            {
                continue;
            }
            if (entryName.EndsWith(CellsColor.b("", key)))
            {
                continue;
            }
            // The part name must equal one of four fixed names or end with a fixed suffix;
            // anything else is skipped.
            if (!partName.Equals(CellsColor.b("", key))
                && !partName.Equals(CellsColor.b("", key))
                && !partName.Equals(CellsColor.b("", key))
                && !partName.Equals(CellsColor.b("", key))
                && !partName.EndsWith(CellsColor.b("", key)))
            {
                continue;
            }
            ResultSet result = new ResultSet();
            result.Label = entryName;
            result.Name = partName;
            // advb gives the relationship path for this entry. Items stays unset when that part is
            // absent.
            string relationsPath = ValueConverter4.advb(entryName);
            if (entries.grj(relationsPath, true) != -1)
            {
                XmlTextReader reader = OpenReader(entries, relationsPath);
                result.Items = RelationsReader.aqfk(reader);
                reader.Close();
            }
            context.ahfz.adwv.Add(result);
        }
    }

    /// <summary>
    /// Optional: when the package relationship part is absent, adwu keeps whatever value it already
    /// had.
    /// </summary>
    private void ReadPackageRelations()
    {
        int key = 9;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        XmlTextReader reader = OpenReader(entries, path);
        Hashtable relations = RelationsReader.aqfl(reader);
        reader.Close();
        // The table is searched twice: first to set adwu, then with that result passed back into a
        // second aqfn overload.
        context.ahfz.adwu = RelationsReader.aqfn(relations, CellsColor.b("", key));
        RelationsReader.aqfn(relations, context.ahfz.adwu, CellsColor.b("", key));
    }

    /// <summary>
    /// Succeeds when either the primary path (replaced by registry.prefix when one is set) or the
    /// fallback path exists in the archive.
    /// </summary>
    private void ValidateWorkbookPart()
    {
        int key = 11;
        string path = CellsColor.b("", key);
        string fallbackPath = CellsColor.b("", key);
        if (registry.prefix != null)
        {
            path = registry.prefix;
        }
        try
        {
            if (entries.grj(path, true) != -1)
            {
                return;
            }
            if (entries.grj(fallbackPath, true) != -1)
            {
                return;
            }
            throw new FormulaException3(ErrorCode.InvalidPackage, CellsColor.b("", key));
        }
        catch
        {
            throw new FormulaException3(ErrorCode.InvalidPackage, CellsColor.b("", key));
        }
    }

    /// <summary>
    /// Uses the same path choice as ReadWorkbookDefinitions but calls upv; Load runs the upy pass
    /// first, so both read the same part in that order.
    /// </summary>
    private void ReadWorkbookSheets()
    {
        int key = 16;
        string path = CellsColor.b("", key);
        string fallbackPath = CellsColor.b("", key);
        if (registry.prefix != null)
        {
            path = registry.prefix;
        }
        SheetWriter writer = new SheetWriter(registry, entries);
        // OpenReader gives null when the part cannot be opened, and only then is the fallback path
        // tried.
        XmlTextReader reader = OpenReader(entries, path);
        if (reader == null)
        {
            reader = OpenReader(entries, fallbackPath);
        }
        writer.upv(reader);
        reader.Close();
    }

    private void ReadWorkbookDefinitions()
    {
        int key = 16;
        string path = CellsColor.b("", key);
        string fallbackPath = CellsColor.b("", key);
        if (registry.prefix != null)
        {
            path = registry.prefix;
        }
        SheetWriter writer = new SheetWriter(registry, entries);
        XmlTextReader reader = OpenReader(entries, path);
        if (reader == null)
        {
            reader = OpenReader(entries, fallbackPath);
        }
        writer.upy(reader);
        reader.Close();
    }

    /// <summary>
    /// Loads one part for each PivotTableRecord in registry.items, with its optional relationship
    /// table, through SlicerWriter; with no records nothing is opened.
    /// </summary>
    private void ReadPivotTables()
    {
        int key = 9;
        ArrayList records = registry.items;
        if (records.Count == 0)
        {
            return;
        }
        for (int index = 0; index < records.Count; index++)
        {
            PivotTableRecord record = (PivotTableRecord)records[index];
            if (record.adxd.StartsWith(CellsColor.b("", key)))
            {
                // Drops the first four characters when adxd starts with the marker, and writes the
                // shortened value back onto the record.
                record.adxd = record.adxd.Substring(4);
            }
            string partPath = CellsColor.b("", key) + record.adxd;
            // The relationship path is built from the directory and file name of adxd. Example:
            // for "a/b.xml", GetDirectoryName gives "a" and GetFileName gives "b.xml", placed
            // between fixed strings.
            string relationsPath = string.Concat(new string[]
            {
                CellsColor.b("", key),
                Path.GetDirectoryName(record.adxd),
                CellsColor.b("", key),
                Path.GetFileName(record.adxd),
                CellsColor.b("", key)
            });
            // Stays null when the relationship part is absent, and SlicerWriter gets that null.
            Hashtable relations = null;
            if (entries.grj(relationsPath, true) != -1)
            {
                XmlTextReader relationsReader = OpenReader(entries, relationsPath);
                relations = RelationsReader.aqfl(relationsReader);
                relationsReader.Close();
            }
            XmlTextReader reader = OpenReader(entries, partPath);
            SlicerWriter writer = new SlicerWriter(registry, relations);
            writer.aqfr(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Runs first and checks nothing beforehand, so this part must open; every other reader runs
    /// after it.
    /// </summary>
    private void ReadContentTypes()
    {
        int key = 0;
        string path = CellsColor.b("", key);
        ImageWriter writer = new ImageWriter(registry);
        XmlTextReader reader = OpenReader(entries, path);
        writer.axaq(reader);
        reader.Close();
    }

    /// <summary>
    /// Reads the workbook relationship table into the registry. Every later step that calls
    /// registry.GetNames depends on this.
    /// </summary>
    private void ReadWorkbookRelationships()
    {
        int key = 15;
        string path = CellsColor.b("", key);
        string fallbackPath = CellsColor.b("", key);
        // With a prefix, only the text after its last '/' is used. Example: "x/y/book.xml" gives
        // "book.xml", which is then wrapped in the fixed start and end strings.
        if (registry.prefix != null)
        {
            int slash = registry.prefix.LastIndexOf('/');
            string name = registry.prefix;
            if (slash != -1)
            {
                name = name.Substring(slash + 1);
            }
            path = CellsColor.b("", key) + name + CellsColor.b("", key);
        }
        XmlTextReader reader = OpenReader(entries, path);
        if (reader == null)
        {
            reader = OpenReader(entries, fallbackPath);
        }
        Hashtable names = RelationsReader.aqfl(reader);
        // Set before the lookup below and before the later steps that read names.
        registry.SetNames(names);
        reader.Close();
        Cell5 cell = RelationsReader.aqfl(names, CellsColor.b("", key));
        if (cell != null)
        {
            // Only set when a relation of this kind exists; the target is stored with a fixed
            // string in front of it.
            context.ahfz.adwn = CellsColor.b("", key) + cell.lwu;
        }
        registry.LoadLabels(context.ahfz.adwt.anhp);
    }

    /// <summary>
    /// Records whether the embedded part exists in adwo and its path in adwq, then loads it into a
    /// PackageWriter.
    /// </summary>
    private void ReadEmbeddedPackage()
    {
        int key = 8;
        Cell5 cell = RelationsReader.aqfl(registry.GetNames(), CellsColor.b("", key));
        if (cell == null)
        {
            // adwo becomes false only when the relation is missing. When the relation exists but
            // its entry does not, adwo keeps its earlier value while adwq is still updated.
            context.ahfz.adwo = false;
            return;
        }
        // Only the file name of the relation target is used, placed after a fixed folder string,
        // so any folders in the target are dropped.
        string path = CellsColor.b("", key) + Path.GetFileName(cell.lwu);
        context.ahfz.adwq = path;
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        context.ahfz.adwo = true;
        ArchiveEntry entry = entries.gtg(path);
        Stream stream = entries.gri(entry);
        XmlDocument document = XmlHelper.LoadFromStream(stream);
        stream.Close();
        PackageWriter writer = new PackageWriter(registry, path);
        writer.anko(document);
    }

    /// <summary>
    /// Keeps a part as a string: MoveToContent skips the declaration and whitespace, and
    /// ReadOuterXml returns the root element with all its children for context.ahhv.
    /// </summary>
    private void ReadRawXmlPart()
    {
        int key = 0;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        XmlTextReader reader = OpenReader(entries, path);
        reader.MoveToContent();
        context.ahhv(reader.ReadOuterXml());
        reader.Close();
    }

    /// <summary>
    /// Optional part: when the entry is absent, no StylesReader is created.
    /// </summary>
    private void ReadStyles()
    {
        int key = 13;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        StylesReader stylesReader = new StylesReader(registry);
        XmlTextReader reader = OpenReader(entries, path);
        stylesReader.ReadStyles(reader);
        reader.Close();
    }

    /// <summary>
    /// Optional part, read by TableWriter.aurv when it exists.
    /// </summary>
    private void ReadTables()
    {
        int key = 6;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        TableWriter writer = new TableWriter(registry);
        XmlTextReader reader = OpenReader(entries, path);
        writer.aurv(reader);
        reader.Close();
    }

    /// <summary>
    /// Optional part, read by StyleSheetReader when it exists.
    /// </summary>
    private void ReadStyleSheet()
    {
        int key = 8;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        StyleSheetReader styleSheetReader = new StyleSheetReader(registry);
        XmlTextReader reader = OpenReader(entries, path);
        styleSheetReader.ReadStyles(reader);
        reader.Close();
    }

    /// <summary>
    /// Optional part, read by PrintSetupWriter.alop when it exists.
    /// </summary>
    private void ReadPrintSetup()
    {
        int key = 12;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        PrintSetupWriter writer = new PrintSetupWriter(registry);
        XmlTextReader reader = OpenReader(entries, path);
        writer.alop(reader);
        reader.Close();
    }

    /// <summary>
    /// The part is opened twice because an XmlTextReader only moves forward; alnh must finish on
    /// the first reader before alni reads the second, and both calls use the same writer.
    /// </summary>
    private void ReadComments()
    {
        int key = 8;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        CommentWriter writer = new CommentWriter(registry);
        XmlTextReader reader = OpenReader(entries, path);
        writer.alnh(reader);
        reader.Close();
        reader = OpenReader(entries, path);
        writer.alni(reader);
        reader.Close();
    }

    /// <summary>
    /// Stores the loader in the field so that ReadSheets and ReadSheetStyles reuse it.
    /// </summary>
    private void ReadChartPart()
    {
        int key = 1;
        string path = CellsColor.b("", key);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        this.chartLoader = new ChartPartLoader(registry);
        XmlTextReader reader = OpenReader(entries, path);
        this.chartLoader.asob(reader);
        reader.Close();
    }

    /// <summary>
    /// Two passes over the registry's sheet contexts: the first prepares every worksheet
    /// (relationships, elements, style parts), and only then does the second read each worksheet
    /// fully or each chartsheet.
    /// </summary>
    private void ReadSheets()
    {
        int key = 18;
        if (chartLoader == null)
        {
            chartLoader = new ChartPartLoader(registry);
        }
        Hashtable names = registry.GetNames();
        IEnumerator enumerator = registry.GetEntries().Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Context sheet = (Context)enumerator.Current;
            // Contexts with a null or empty anib have no relationship id and are skipped in both
            // passes.
            if (sheet.anib == null || sheet.anib == "")
            {
                continue;
            }
            // Each non-empty anib must be a key in the name table; a missing key gives a null cell
            // and the next line fails.
            Cell5 cell = (Cell5)names[sheet.anib];
            string fileName = Path.GetFileName(cell.lwu);
            if (cell.lwu.IndexOf(CellsColor.b("", key)) == -1)
            {
                continue;
            }
            PrepareWorksheet(sheet, fileName);
        }
        enumerator = registry.GetEntries().Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Context sheet = (Context)enumerator.Current;
            if (sheet.anib == null || sheet.anib == "")
            {
                continue;
            }
            Cell5 cell = (Cell5)names[sheet.anib];
            string fileName = Path.GetFileName(cell.lwu);
            if (cell.lwu.IndexOf(CellsColor.b("", key)) != -1)
            {
                ReadWorksheet(sheet, fileName);
            }
            else if (cell.lwu.IndexOf(CellsColor.b("", key)) != -1 && ValueConverter4.adro)
            {
                ReadChartsheet(sheet, fileName);
            }
        }
    }

    /// <summary>
    /// ReadSheetRelationships runs first because the two steps after it read the sheet's
    /// relationship table from anid.
    /// </summary>
    private void PrepareWorksheet(Context sheet, string fileName)
    {
        this.ReadSheetRelationships(sheet, ChannelMode.Worksheet, fileName);
        ReadSheetElements(sheet);
        ReadSheetStyleParts(sheet);
    }

    /// <summary>
    /// Loads each related part of one kind that exists in the archive into an XmlDocument for
    /// XmlElementLoader; missing targets are skipped.
    /// </summary>
    private void ReadSheetElements(Context sheet)
    {
        int key = 10;
        ArrayList cells = RelationsReader.aqfn(sheet.anid, CellsColor.b("", key));
        for (int index = 0; index < cells.Count; index++)
        {
            Cell5 cell = (Cell5)cells[index];
            // The path uses only the target's file name after a fixed folder string.
            string path = CellsColor.b("", key) + Path.GetFileName(cell.lwu);
            if (entries.grj(path, true) == -1)
            {
                continue;
            }
            ArchiveEntry entry = entries.gtg(path);
            Stream stream = entries.gri(entry);
            XmlDocument document = XmlHelper.LoadFromStream(stream);
            stream.Close();
            XmlElementLoader loader = new XmlElementLoader(sheet, path);
            loader.LoadDocument(document);
        }
    }

    /// <summary>
    /// The ahhw calls divide the steps; columns, extras, styles, drawing and shared strings are
    /// always attempted, and colors, the binary part and text parts only when their relationship
    /// ids are set.
    /// </summary>
    private void ReadWorksheet(Context sheet, string fileName)
    {
        context.ahhw();
        ReadSheetColumns(sheet);
        context.ahhw();
        ReadSheetExtras(sheet);
        context.ahhw();
        ReadSheetStyles(sheet, fileName);
        context.ahhw();
        this.ReadDrawing(sheet);
        context.ahhw();
        ReadSharedStrings(sheet);
        if (sheet.anif != null)
        {
            ReadSheetColors(sheet);
        }
        if (sheet.anih != null)
        {
            ReadSheetBinaryPart(sheet);
        }
        ReadSheetImages(sheet);
        if (sheet.anik != null)
        {
            ReadSheetTextParts(sheet);
        }
    }

    /// <summary>
    /// Reads the image picked by anii into arfk().nfh, then stores every other image in anij under
    /// its lws id in arcr.xza.
    /// </summary>
    private void ReadSheetImages(Context sheet)
    {
        if (sheet.anii != null)
        {
            // anio resolves a relationship id to a target; null means it did not resolve, and the
            // image is skipped.
            string target = sheet.anio(sheet.anii);
            if (target != null)
            {
                string path = ValueConverter4.advu(target);
                ArchiveEntry entry = entries.gtg(path);
                Stream stream = entries.gri(entry);
                byte[] data = BinaryHelper.atqq(stream, false);
                sheet.anic.arfk().nfh(data);
            }
        }
        if (sheet.anij.Count == 0)
        {
            return;
        }
        for (int index = 0; index < sheet.anij.Count; index++)
        {
            Cell5 cell = (Cell5)sheet.anij[index];
            // The image already given to nfh is skipped so it is not stored twice.
            if (cell.lws == sheet.anii)
            {
                continue;
            }
            string path = ValueConverter4.advu(cell.lwu);
            ArchiveEntry entry = entries.gtg(path);
            Stream stream = entries.gri(entry);
            byte[] data = BinaryHelper.atqq(stream, false);
            sheet.anic.arcr.xza.Add(cell.lws, data);
        }
    }

    /// <summary>
    /// For each style relation, reads its part through a new StyleSheetReader3 and attaches the
    /// part's relationship table, when one exists, to the reader's CurrentStyle.
    /// </summary>
    private void ReadSheetStyleParts(Context sheet)
    {
        int key = 9;
        ArrayList cells = RelationsReader.aqfn(sheet.anid, CellsColor.b("", key));
        for (int index = 0; index < cells.Count; index++)
        {
            Cell5 cell = (Cell5)cells[index];
            string path = CellsColor.b("", key) + Path.GetFileName(cell.lwu);
            // Opened without an existence check, so every listed target must be present.
            XmlTextReader reader = OpenReader(entries, path);
            StyleSheetReader3 styleReader = new StyleSheetReader3(sheet);
            styleReader.ReadStyleSheet(reader);
            reader.Close();
            string relationsPath = CellsColor.b("", key) + Path.GetFileName(cell.lwu) + CellsColor.b("", key);
            if (entries.grj(relationsPath, false) == -1)
            {
                continue;
            }
            reader = OpenReader(entries, relationsPath);
            // CurrentStyle is the one built by ReadStyleSheet just above, so this must come after
            // that call.
            styleReader.CurrentStyle.aoln = RelationsReader.aqfl(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Each anik entry maps a name to a relationship id; ids that do not resolve are skipped.
    /// </summary>
    private void ReadSheetTextParts(Context sheet)
    {
        IDictionaryEnumerator enumerator = sheet.anik.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string name = (string)enumerator.Key;
            string target = (string)enumerator.Value;
            string path = sheet.anio(target);
            if (path == null)
            {
                continue;
            }
            path = ValueConverter4.advu(path);
            ArchiveEntry entry = entries.gtg(path);
            Stream stream = entries.gri(entry);
            // The buffer is sized from the entry length gxd(), and the bytes are decoded as UTF-16
            // little-endian through Encoding.Unicode.
            byte[] buffer = new byte[(int)entry.gxd()];
            stream.Read(buffer, 0, (int)entry.gxd());
            string text = Encoding.Unicode.GetString(buffer);
            sheet.anic.argz().ljp(name, text);
        }
    }

    /// <summary>
    /// Reads the whole target of anih into a buffer for ardo and records its file name in adws.
    /// </summary>
    private void ReadSheetBinaryPart(Context sheet)
    {
        string path = ValueConverter4.advu(sheet.anio(sheet.anih));
        ArchiveEntry entry = entries.gtg(path);
        Stream stream = entries.gri(entry);
        byte[] buffer = new byte[(int)entry.gxd()];
        stream.Read(buffer, 0, (int)entry.gxd());
        sheet.anic.ardo(buffer);
        context.ahfz.adws.Add(Path.GetFileName(path));
    }

    /// <summary>
    /// Reads color specs from the anif target, then loads the binary each spec names through the
    /// part's relationship table into arfk().nfc. Each file name read is recorded in adws.
    /// </summary>
    private void ReadSheetColors(Context sheet)
    {
        int key = 4;
        string path = sheet.anio(sheet.anif);
        if (path == null)
        {
            return;
        }
        path = ValueConverter4.advu(path);
        XmlTextReader reader = OpenReader(entries, path);
        SheetReader sheetReader = new SheetReader();
        ArrayList specs = sheetReader.aloi(reader);
        reader.Close();
        string relationsPath = CellsColor.b("", key) + Path.GetFileName(path) + CellsColor.b("", key);
        // No specs or no relationship part ends the method without error; a relationship part that
        // exists but is empty throws MissingPart.
        if (specs == null)
        {
            return;
        }
        if (entries.grj(relationsPath, true) == -1)
        {
            return;
        }
        reader = OpenReader(entries, relationsPath);
        Hashtable relations = RelationsReader.aqfl(reader);
        reader.Close();
        if (relations == null || relations.Count == 0)
        {
            throw new FormulaException3(ErrorCode.MissingPart, relationsPath + CellsColor.b("", key));
        }
        for (int index = 0; index < specs.Count; index++)
        {
            CellColorSpec spec = (CellColorSpec)specs[index];
            // Specs without an anir id are skipped; an id that is not in the table throws
            // MissingPart with that id in the message.
            if (spec.anir == null)
            {
                continue;
            }
            if (!relations.ContainsKey(spec.anir))
            {
                throw new FormulaException3(ErrorCode.MissingPart, relationsPath + CellsColor.b("", key) + spec.anir);
            }
            Cell5 cell = (Cell5)relations[spec.anir];
            string imagePath = ValueConverter4.advu(cell.lwu);
            ArchiveEntry entry = entries.gtg(imagePath);
            Stream stream = entries.gri(entry);
            byte[] buffer = new byte[(int)entry.gxd()];
            stream.Read(buffer, 0, (int)entry.gxd());
            ColorItem item = sheet.anic.arfk().nfc(spec.ColorName, buffer);
            // WriteTo fills the new ColorItem from the spec, using a value from the sheet
            // collection.
            spec.WriteTo(item, context.ahgx().fgt());
            context.ahfz.adws.Add(Path.GetFileName(imagePath));
        }
    }

    /// <summary>
    /// Reads the relationships first, then the relations part, drawing, shared strings and the
    /// optional binary part. Unlike ReadWorksheet, images are read only when anii is set.
    /// </summary>
    private void ReadChartsheet(Context sheet, string fileName)
    {
        this.ReadSheetRelationships(sheet, ChannelMode.Chartsheet, fileName);
        context.ahhw();
        this.ReadSheetRelationsPart(sheet, fileName);
        context.ahhw();
        this.ReadDrawing(sheet);
        context.ahhw();
        ReadSharedStrings(sheet);
        if (sheet.anih != null)
        {
            ReadSheetBinaryPart(sheet);
        }
        if (sheet.anii != null)
        {
            ReadSheetImages(sheet);
        }
    }

    /// <summary>
    /// Reads the worksheet part itself, using the shared chart loader, and records the part path in
    /// arcr.xyg.
    /// </summary>
    private void ReadSheetStyles(Context sheet, string fileName)
    {
        int key = 18;
        string path = CellsColor.b("", key) + fileName;
        StyleSheetReader4 styleReader = new StyleSheetReader4(registry, sheet);
        XmlTextReader reader = OpenReader(entries, path);
        // The loader must be set before ReadStyleElement reads the part.
        styleReader.Context = chartLoader;
        styleReader.ReadStyleElement(reader);
        reader.Close();
        sheet.anic.arcr.xyg = path;
    }

    /// <summary>
    /// Each mode chooses its own path shape; any mode other than Worksheet or Chartsheet throws
    /// UnsupportedFormat.
    /// </summary>
    private void ReadSheetRelationships(Context sheet, ChannelMode mode, string fileName)
    {
        int key = 4;
        string path = null;
        if (mode == ChannelMode.Worksheet)
        {
            path = CellsColor.b("", key) + fileName + CellsColor.b("", key);
        }
        else if (mode == ChannelMode.Chartsheet)
        {
            path = CellsColor.b("", key) + fileName + CellsColor.b("", key);
        }
        else
        {
            throw new FormulaException3(ErrorCode.UnsupportedFormat, CellsColor.b("", key));
        }
        // When the part is absent, anid keeps its earlier value and anin is not called.
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        XmlTextReader reader = OpenReader(entries, path);
        sheet.anid = RelationsReader.aqfl(reader);
        reader.Close();
        // Runs right after anid is set, passing arcr.xyr.
        sheet.anin(sheet.anic.arcr.xyr);
    }

    /// <summary>
    /// Same pattern as ReadEmbeddedPackage: find the relation, keep the file name only, and load
    /// the part into a ConnectionWriter when it exists.
    /// </summary>
    private void ReadConnections()
    {
        int key = 19;
        Cell5 cell = RelationsReader.aqfl(registry.GetNames(), CellsColor.b("", key));
        if (cell == null)
        {
            return;
        }
        string path = CellsColor.b("", key) + Path.GetFileName(cell.lwu);
        if (entries.grj(path, true) == -1)
        {
            return;
        }
        ArchiveEntry entry = entries.gtg(path);
        Stream stream = entries.gri(entry);
        XmlDocument document = XmlHelper.LoadFromStream(stream);
        stream.Close();
        ConnectionWriter writer = new ConnectionWriter(registry, path);
        writer.LoadDocument(document);
    }

    /// <summary>
    /// When TryReadTheme reports success, nothing else happens. Otherwise the relation labels are
    /// appended to adwt.anhp, and matching archive entries are added to adwv as in
    /// ReadCustomXmlParts.
    /// </summary>
    private void ReadThemeParts()
    {
        int key = 4;
        bool themeRead = TryReadTheme();
        if (themeRead)
        {
            return;
        }
        Hashtable names = registry.GetNames();
        ArrayList labels = RelationsReader.aqfn(names, CellsColor.b("", key));
        if (labels.Count != 0)
        {
            // ReadWorkbookRelationships has already passed this list to LoadLabels, so labels
            // added here come after that call.
            context.ahfz.adwt.anhp.AddRange(labels);
        }
        IEnumerator enumerator = entries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
            if (entry.gym())
            {
                continue;
            }
            string entryName = entry.gxx();
            string partName = ValueConverter4.adva(entryName);
            if (entryName.EndsWith(CellsColor.b("", key)))
            {
                continue;
            }
            if (entryName.EndsWith(CellsColor.b("", key)))
            {
                continue;
            }
            if (!partName.Equals(CellsColor.b("", key)))
            {
                continue;
            }
            ResultSet result = new ResultSet();
            result.Label = entryName;
            result.Name = partName;
            string relationsPath = ValueConverter4.advb(entryName);
            if (entries.grj(relationsPath, true) != -1)
            {
                XmlTextReader reader = OpenReader(entries, relationsPath);
                result.Items = RelationsReader.aqfk(reader);
                reader.Close();
            }
            context.ahfz.adwv.Add(result);
        }
    }

    /// <summary>
    /// Tries each existing related part with StyleSheetReader2.agoe, and retries the same part with
    /// ThemeReader when that fails.
    /// </summary>
    private bool TryReadTheme()
    {
        int key = 0;
        bool result = false;
        Hashtable names = registry.GetNames();
        ArrayList cells = RelationsReader.aqfn(names, CellsColor.b("", key));
        if (cells.Count == 0)
        {
            return false;
        }
        XmlTextReader reader = null;
        new ResultSet();
        StyleSheetReader2 styleReader = new StyleSheetReader2(registry);
        for (int index = 0; index < cells.Count; index++)
        {
            Cell5 cell = (Cell5)cells[index];
            string path = CellsColor.b("", key) + Path.GetFileName(cell.lwu);
            if (entries.grj(path, true) == -1)
            {
                continue;
            }
            reader = OpenReader(entries, path);
            styleReader = new StyleSheetReader2(registry);
            // The result is overwritten on every existing target, so only the last part read
            // decides the return value. Example: the first succeeds and the second fails both
            // readers, and false is returned. With no targets present, false is returned.
            result = styleReader.agoe(reader, cells.Count);
            reader.Close();
            if (!result)
            {
                reader = OpenReader(entries, path);
                ThemeReader themeReader = new ThemeReader(registry);
                result = themeReader.axaj(reader);
                reader.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Every pending item must name a relation in the name table, or MissingPart is thrown with the
    /// id. Each item's part is then read by a SheetPartBuilder, which gets its indexes before awzl
    /// runs.
    /// </summary>
    private void ReadParsedItems()
    {
        int key = 11;
        Hashtable names = registry.GetNames();
        ArrayList items = registry.pending;
        for (int index = 0; index < items.Count; index++)
        {
            ParsedItem item = (ParsedItem)items[index];
            if (!names.ContainsKey(item.adwg))
            {
                throw new FormulaException3(ErrorCode.MissingPart, CellsColor.b("", key) + item.adwg + CellsColor.b("", key));
            }
            Cell5 cell = (Cell5)names[item.adwg];
            string fileName = Path.GetFileName(cell.lwu);
            SheetPartBuilder builder = new SheetPartBuilder(registry, cell.lwu, item.adwe, entries, fileName);
            // Indexes are read before the part is opened so that they can be attached once awzm
            // has read the part.
            Hashtable indexes = this.ReadIndexes(fileName);
            string path = CellsColor.b("", key) + fileName;
            XmlTextReader reader = OpenReader(entries, path);
            builder.awzm(reader);
            // awzk must return the object filled by awzm, and gjd must be set before awzl runs.
            builder.awzk().gjd = indexes;
            builder.awzl();
        }
    }

    /// <summary>
    /// When the relationship part is absent, registry.Indexes is returned as it stands, which can
    /// be a table left by an earlier call.
    /// </summary>
    private Hashtable ReadIndexes(string fileName)
    {
        int key = 3;
        string path = CellsColor.b("", key) + fileName + CellsColor.b("", key);
        if (entries.grj(path, true) != -1)
        {
            XmlTextReader reader = OpenReader(entries, path);
            Hashtable relations = RelationsReader.aqfl(reader);
            registry.Indexes = relations;
            reader.Close();
        }
        return registry.Indexes;
    }

    /// <summary>
    /// Returns early when anid is null or empty. Otherwise it replaces arcb with a new
    /// RowCollection4 before reading any related part, so arcb starts empty even when no relation
    /// matches.
    /// </summary>
    private void ReadSheetColumns(Context sheet)
    {
        int key = 8;
        if (sheet.anid == null)
        {
            return;
        }
        if (sheet.anid.Count == 0)
        {
            return;
        }
        sheet.anic.arcb = new RowCollection4(sheet.anic);
        ArrayList cells = RelationsReader.aqfn(sheet.anid, CellsColor.b("", key));
        for (int index = 0; index < cells.Count; index++)
        {
            Cell5 cell = (Cell5)cells[index];
            string path = CellsColor.b("", key) + Path.GetFileName(cell.lwu);
            XmlTextReader reader = OpenReader(entries, path);
            // A part that will not open is skipped instead of stopping the sheet.
            if (reader == null)
            {
                continue;
            }
            ColumnsWriter writer = new ColumnsWriter(registry, sheet, cell.lwu);
            writer.ankz(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Loads the anie target with its optional relationship table through SharedStringsLoader and
    /// stores the result in arcr.xyx.
    /// </summary>
    private void ReadSharedStrings(Context sheet)
    {
        int key = 5;
        string path = sheet.anio(sheet.anie);
        if (path == null)
        {
            return;
        }
        // The relationship path is built from the target's file name before advu normalizes the
        // part path.
        string relationsPath = CellsColor.b("", key) + Path.GetFileName(path) + CellsColor.b("", key);
        path = ValueConverter4.advu(path);
        Hashtable relations = null;
        if (entries.grj(relationsPath, true) != -1)
        {
            XmlTextReader reader = OpenReader(entries, relationsPath);
            relations = RelationsReader.aqfl(reader);
            reader.Close();
        }
        SharedStringsLoader loader = new SharedStringsLoader(sheet, relations, entries, path);
        loader.awys();
        sheet.anic.arcr.xyx = loader.awyy();
        // The normalized path is recorded through adxa, as ReadDrawing does.
        context.ahfz.adxa(path);
    }

    /// <summary>
    /// anin() gives the part path directly; null means there is nothing to read.
    /// </summary>
    private void ReadSheetExtras(Context sheet)
    {
        string path = sheet.anin();
        if (path == null)
        {
            return;
        }
        XmlTextReader reader = OpenReader(entries, path);
        spr5107 extrasReader = new spr5107(registry, sheet);
        extrasReader.agok(reader);
        reader.Close();
    }

    /// <summary>
    /// Chartsheet counterpart of ReadSheetStyles: reads the part through RelationWriter and records
    /// its path in arcr.xyg.
    /// </summary>
    private void ReadSheetRelationsPart(Context sheet, string fileName)
    {
        int key = 9;
        string path = CellsColor.b("", key) + fileName;
        RelationWriter writer = new RelationWriter(registry, sheet);
        XmlTextReader reader = OpenReader(entries, path);
        writer.rqh(reader);
        reader.Close();
        sheet.anic.arcr.xyg = path;
    }

    /// <summary>
    /// Loads the anig target with whitespace kept, imports its child elements through StyleReader,
    /// and passes any found to arfz().atez.
    /// </summary>
    private void ReadDrawing(Context sheet)
    {
        int key = 16;
        string path = sheet.anio(sheet.anig);
        if (path == null)
        {
            return;
        }
        string relationsPath = CellsColor.b("", key) + Path.GetFileName(path) + CellsColor.b("", key);
        path = ValueConverter4.advu(path);
        Hashtable relations = null;
        // A false second argument is passed to grj here, unlike most lookups in this class; the
        // relations stay null when the part is absent.
        if (entries.grj(relationsPath, false) != -1)
        {
            XmlTextReader reader = OpenReader(entries, relationsPath);
            relations = RelationsReader.aqfl(reader);
            reader.Close();
        }
        ArchiveEntry entry = entries.gtg(path);
        Stream stream = entries.gri(entry);
        XmlDocument document = XmlHelper.LoadFromStreamPreserveWhitespace(stream);
        stream.Close();
        StyleReader styleReader = new StyleReader(sheet, document, relations, entries);
        styleReader.ImportChildElements();
        if (styleReader.GetChildNodes().Count > 0)
        {
            sheet.anic.arfz().atez(styleReader.GetChildNodes());
        }
        context.ahfz.adxa(path);
    }

    /// <summary>
    /// Loads one shape on demand for existing settings without a loader instance. It returns null
    /// when the context has no ahfz or no adwk.
    /// </summary>
    internal static BorderSettings LoadShape(BorderSettings settings)
    {
        int key = 12;
        EntryList entryList = null;
        EvaluationContext evaluationContext = settings.fne().fev();
        if (evaluationContext.ahfz == null)
        {
            return null;
        }
        if (evaluationContext.ahfz.adwk == null)
        {
            return null;
        }
        // awut runs before awur is read, so the entry list is taken after that call.
        evaluationContext.ahfz.adwk.awut();
        entryList = evaluationContext.ahfz.adwk.awur;
        // flb is the shape's part path; the relationship path is built from its file name before
        // advu normalizes it.
        string path = settings.flb;
        XmlTextReader reader = null;
        string relationsPath = CellsColor.b("", key) + Path.GetFileName(path) + CellsColor.b("", key);
        path = ValueConverter4.advu(path);
        Hashtable relations = null;
        if (entryList.grj(relationsPath, false) != -1)
        {
            reader = OpenReader(entryList, relationsPath);
            relations = RelationsReader.aqfl(reader);
            reader.Close();
        }
        ArchiveEntry entry = entryList.gtg(path);
        Stream stream = entryList.gri(entry);
        XmlDocument document = XmlHelper.LoadFromStreamPreserveWhitespace(stream);
        stream.Close();
        WorkbookContext workbook = settings.fnf();
        // A new registry and sheet context are built around the settings' workbook so the
        // StyleReader can run outside a full load.
        LookupRegistry lookupRegistry = new LookupRegistry(evaluationContext);
        Context sheet = new Context(lookupRegistry, workbook);
        StyleReader styleReader = new StyleReader(sheet, document, relations, entryList);
        CellBuffer buffer = new CellBuffer(workbook.ardr(), workbook, new PivotCacheBuffer(workbook.ardr(), NullValueRef.None), workbook, -1);
        // The buffer must be set before CreateShape is called.
        styleReader.ayws = buffer;
        BorderSettings shape = styleReader.CreateShape(settings);
        return shape;
    }

    /// <summary>
    /// Static so LoadShape can use it. Callers treat a null result as a part that cannot be opened,
    /// which is how the fallback paths and skips work.
    /// </summary>
    internal static XmlTextReader OpenReader(EntryList entryList, string path)
    {
        return ColorParser.aywd(entryList, path);
    }
}
