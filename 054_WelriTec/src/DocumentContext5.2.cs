/*
 * Loads a binary document from a compound file into a WelriTec.Document and then answers section,
 * run, character, shape and bookmark lookups for the rest of the loader. LoadDocument has to run
 * first: it builds the shared string table and the section, character and row codecs, reads
 * shapes, styles, lists and settings, and then hands control to DocumentConverter. The lookup
 * methods below reuse those codecs, the shape table and the lazily created style dictionaries, and
 * rowFormatter and shapeTable stay null until LoadDocument has assigned them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Windows.Forms;

internal partial class DocumentContext5 : DocumentLoaderBase
{
    /// <summary>
    /// The target document, which is filled in by LoadDocument and is also handed to the
    /// DocumentBuilder created in the constructor.
    /// </summary>
    private readonly WelriTec.Document document;

    private readonly IDocumentWriter context;

    private TableRowFormatter rowFormatter;

    /// <summary>
    /// Assigned in LoadDocument. AddShape takes entries out of it later.
    /// </summary>
    private ShapeTable shapeTable;

    /// <summary>
    /// Changed only through SetLoading and read only through IsLoading.
    /// </summary>
    private bool isLoading;

    private readonly DocumentLoadOptions loadOptions;

    /// <summary>
    /// Shared by style sheet reading, list reading and character format decoding. StyleIndexByName
    /// creates it on first access, so it is never null for those callers.
    /// </summary>
    private Dictionary<string, int> styleIndexByName;

    private Dictionary<int, string> nameByStyleIndex;

    internal DocumentContext5(CompoundFile2 compoundFile, string name, WelriTec.Document document, DocumentLoadOptions loadOptions) : base(compoundFile, name)
    {
        this.document = document;
        // The builder is given this instance as well as the document and the options.
        context = new DocumentBuilder(document, loadOptions, this);
        this.loadOptions = loadOptions;
    }

    /// <summary>
    /// Uses a new default DocumentLoadOptions when the caller supplies none.
    /// </summary>
    internal DocumentContext5(CompoundFile2 compoundFile, string name, WelriTec.Document document) : this(compoundFile, name, document, new DocumentLoadOptions())
    {
    }

    internal void LoadDocument()
    {
        spr9002.ogi(document.FontInfoList, tfc(), tfa(), tey());
        // Every reader below that resolves strings gets this one table, so it has to exist before
        // the codecs are built.
        StringTable stringTable = new StringTable(tfc(), tfa());
        xkt = new SectionPropertyHandler(stringTable);
        xku = new CharacterPropertyCodec(document.FontInfoList, stringTable);
        rowFormatter = new TableRowFormatter(tfb(), stringTable, tfc().qzi, this);
        shapeTable = new ShapeTable(document);
        // The background check that follows depends on the shape table having been read here.
        shapeTable.ReadShapes(tfa(), tfc().rbp.odz.StartPosition, tfc().rbp.odz.EndPosition, tey());

        // The current shape becomes the document background only when it passes ShapeObject.rh.
        if (ShapeObject.rh(shapeTable.GetCurrentShape()))
        {
            document.Background = new WelriTec.Background(document, (WelriTec.Fields.Shape.ShapeBase)shapeTable.GetCurrentShape());
        }

        StyleSheetSerializer styleSheet = new StyleSheetSerializer(document.FontInfoList, stringTable, document.Styles);
        // The same style-name dictionary is passed to list reading right after, so styles are read
        // before lists.
        styleSheet.ReadStyleSheet(tfa(), tfc(), StyleIndexByName());
        spr5270 listReader = new spr5270(document.FontInfoList, stringTable, document.ListStyles, document.ListOverrides);
        listReader.adqk(tfc(), tfa(), StyleIndexByName(), NameByStyleIndex());
        document.Frame = spr7500.ahje(tfc(), tfa(), document.ListStyles);
        spr13402.qbr(tfa(), tfc().rbp.odg, document);

        if (tfc().rbp.ofx())
        {
            // Read only when tfc().rbp.ofx() is true.
            document.RouteSlip = new spr1889(tfc(), tfa(), document.Settings.ViewMode);
        }

        spr76 rangeTable = new spr76();
        // The range table is filled here before tabReader and tfp() use it.
        rangeTable.hwa(tfa(), tfc().rbp.oev.StartPosition, tfc().rbp.oev.EndPosition);
        belsarel077 tabReader = new belsarel077();
        tabReader.xkm(tfa(), tfc(), rangeTable, document.Settings.tabSettings);
        tfp().abxl(rangeTable, document.FileName);
        DocumentPropertyWriter propertyWriter = new DocumentPropertyWriter();
        propertyWriter.StoreProperties(tex().Root(), document.BuiltinDocumentProperties, document.CustomDocumentProperties);
        ReadWatermarkText();
        ReadAssociatedStrings();
        ReadSelectionStart();
        // The stream is positioned by hand before each raw read, and ReadBytes takes the range's
        // EndPosition as its byte count.
        tfa().BaseStream.Position = (long)tfc().rbp.odu.StartPosition;
        document.DropdownStrings = tfa().ReadBytes(tfc().rbp.odu.EndPosition);
        tfa().BaseStream.Position = (long)tfc().rbp.ocz.StartPosition;
        spr13558 blockReader = new spr13558();
        blockReader.qbz(tfa(), tfc().rbp.ocz.EndPosition, document);
        spr3822.djj(tfc(), tfa(), document);
        // Both lookups below use the name produced from this same key.
        int key = 3;
        document.CompObj = tex().Root().aewr(WelriTec.BookmarkStart.b("", key));
        document.VbaMacros = tex().Root().aewq(WelriTec.BookmarkStart.b("", key));
        DocumentConverter converter = new DocumentConverter(this);
        // Conversion runs only after all the tables, styles, lists and settings above have been
        // loaded.
        converter.ExportDocument();

        // Footnote settings are recomputed from the sections only when tfc().qzi is 217 or less.
        if (tfc().qzi <= 217)
        {
            UpdateFootnoteSettings();
        }

        CustomXmlSerializer.SaveParts(tex(), document.CustomXmlParts);
    }

    /// <summary>
    /// Copies a background shape's fill onto the document background. Picture fills set the color,
    /// the image bytes and the type. Solid fills set only the color and the type. Any other fill
    /// type leaves the background as it was.
    /// </summary>
    private void ApplyBackgroundFill(ShapeObject shape)
    {
        if (shape.Fill.FillType == FillKind.Picture)
        {
            document.Background.Color = shape.Fill.ColorInternal;
            document.Background.ImageBytes = shape.Fill.ImageBytes;
            document.Background.Type = WelriTec.Documents.BackgroundType.Picture;
            return;
        }

        if (shape.Fill.FillType == FillKind.Solid)
        {
            document.Background.Color = shape.Fill.ColorInternal;
            document.Background.Type = WelriTec.Documents.BackgroundType.Color;
        }
    }

    /// <summary>
    /// Passes the section format of every section to the footnote settings in document order, and
    /// disposes the enumerator the way foreach would.
    /// </summary>
    private void UpdateFootnoteSettings()
    {
        System.Collections.IEnumerator enumerator = document.Sections.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                WelriTec.Section current = (WelriTec.Section)enumerator.Current;
                document.Settings.footnoteSettings.dbj((WelriTec.Formatting.FormatBase)current.SectPr);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private void ReadWatermarkText()
    {
        // An empty range means there is no watermark text. Otherwise the bytes are decoded as
        // UTF-16 little-endian text.
        if (tfc().rbs.Settings.EndPosition == 0)
        {
            return;
        }
        tfa().BaseStream.Position = (long)tfc().rbs.Settings.StartPosition;
        byte[] bytes = tfa().ReadBytes(tfc().rbs.Settings.EndPosition);
        document.Settings.watermarkText = System.Text.Encoding.Unicode.GetString(bytes);
    }

    private void ReadAssociatedStrings()
    {
        // When the odh range is nonempty, the attached-template entry is always stored, while the
        // password entry is applied only when tfc().qzu is set.
        if (tfc().rbp.odh.EndPosition == 0)
        {
            return;
        }

        System.Collections.Specialized.StringCollection strings = new System.Collections.Specialized.StringCollection();
        StringCollectionIO.pyz(tfa(), tfc().rbp.odh, strings);
        var settings = document.Settings;
        settings.zel = GetString(strings, spr4624.AttachedTemplate);

        if (!tfc().qzu)
        {
            return;
        }

        string password = GetString(strings, spr4624.Sti);
        document.Protect(WelriTec.ProtectionType.NoProtection, password);
    }

    /// <summary>
    /// Returns the string at the enum's numeric value, or an empty string when that value is
    /// negative or past the end. With 3 strings, index 2 gives strings[2] and index 3 gives "".
    /// </summary>
    private string GetString(System.Collections.Specialized.StringCollection strings, spr4624 kind)
    {
        int index = (int)kind;
        if (index < 0)
        {
            return "";
        }
        if (index <= strings.Count - 1)
        {
            return strings[index];
        }
        return "";
    }

    /// <summary>
    /// Stores only how many strings the ofq range holds, not what they contain.
    /// </summary>
    private void ReadSelectionStart()
    {
        if (tfc().rbp.ofq.EndPosition == 0)
        {
            return;
        }
        System.Collections.Specialized.StringCollection collections = new System.Collections.Specialized.StringCollection();
        StringCollectionIO.pyz(tfa(), tfc().rbp.ofq, collections);
        document.Settings.SelectionStart = collections.Count;
    }

    /// <summary>
    /// Finds the entry covering the position with dlq and returns null when there is none. The
    /// entry's own oca data is loaded first. Then the record found at next - 1, where next is dmb
    /// of the following entry, is loaded into the same properties object.
    /// </summary>
    internal SectionProperties FindFormattingRun(int position)
    {
        int index = tfk().dlq(position);
        if (index < 0)
        {
            return null;
        }

        spr1439 entry = tfk().abxp(index);
        SectionProperties properties = new SectionProperties(Document2());
        if (entry.oca != null)
        {
            xkt.LoadSection(entry.oca.jsd(), properties);
        }

        int next = tfk().dmb(index + 1);
        int recordIndex = tfd().tho(next - 1);
        // A result of -1 means no record covers that position, so only the entry's own properties
        // are returned.
        if (recordIndex != -1)
        {
            Record record = tfd().thp(recordIndex);
            xkt.LoadSection(record.ojc().jsd(), properties);
        }
        return properties;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPreviousRun()
    {
        if ((tfk().dlu() > 0))
        {
            spr1439 entry = tfk().abxp(tfk().dlu() - 1);
            return entry.oby == 1;
        }
        return false;
    }

    /// <summary>
    /// Locates the tfl entry for the position and feeds it, with the record's data, into
    /// rowFormatter. The three getters then read state set by that afcr call, so the afcr call has
    /// to come first.
    /// </summary>
    internal FormatBundle LoadRunFormat(int position, DataRecord record)
    {
        int index = tfl().dlz(position);
        rowFormatter.afcr(tfl().aack(index), record.jsd(), document);
        return new FormatBundle(rowFormatter.CurrentParagraphFormat(), rowFormatter.afcr(), rowFormatter.CurrentRowFormat());
    }

    /// <summary>
    /// The table value is decoded first and the record's data second, both into the same format and
    /// state. The return value is tfm().dmb for the following entry, so a position in entry 4
    /// returns dmb(5).
    /// </summary>
    internal int GetCharacterFormat(int position, DataRecord record, out WelriTec.Formatting.CharacterFormat format, out FormatState state)
    {
        int index = tfm().dlz(position);
        AttributeValue3 value = tfm().aacj(index);
        format = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)document);
        state = new FormatState();
        xku.Initialize(value.jsd(), format, state, StyleIndexByName());
        xku.Initialize(record.jsd(), format, state, StyleIndexByName());
        return tfm().dmb(index + 1);
    }

    /// <summary>
    /// Fetches the shape first and only then calls RemoveShape with the same id and kind.
    /// </summary>
    internal WelriTec.Fields.Shape.ShapeBase AddShape(int id, ShapeKind kind)
    {
        WelriTec.Fields.Shape.ShapeBase shape = shapeTable.GetShape(id, kind);
        shapeTable.RemoveShape(id, kind);
        return shape;
    }

    internal ShapeObject GetShapeObject(int id)
    {
        return ShapeBinaryWriter.aaek(shapeTable, tfb(), id);
    }

    /// <summary>
    /// Searches the storage named from key 14 for a child whose name, with leading underscores
    /// stripped, parses to id, so "__7" matches id 7. Names that parse to int.MinValue are skipped.
    /// Returns the first match, or null when the storage is missing or nothing matches.
    /// </summary>
    internal CustomProperties2 FindBookmarkEntry(int id)
    {
        IPackageItem storage = tex().Root().aewq(WelriTec.BookmarkStart.b("", 14));
        if (storage != null)
        {
            System.Collections.IDictionaryEnumerator enumerator = storage.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
                    string name = (string)entry.Key;
                    int index = ValueConverter2.ParseIntegerOrMin(name.TrimStart(new char[] { '_' }));

                    if (index != int.MinValue && id == index)
                    {
                        return new CustomProperties2(id, (IPackageItem)entry.Value);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Document Document2()
    {
        return document;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal IDocumentWriter Context2()
    {
        return context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLoading()
    {
        return isLoading;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLoading(bool value)
    {
        isLoading = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeTable ShapeStore()
    {
        return shapeTable;
    }

    /// <summary>
    /// Created on first access, so every caller shares one instance.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<string, int> StyleIndexByName()
    {
        if (styleIndexByName == null)
        {
            styleIndexByName = new Dictionary<string, int>();
        }
        return styleIndexByName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<int, string> NameByStyleIndex()
    {
        if (nameByStyleIndex == null)
        {
            nameByStyleIndex = new Dictionary<int, string>();
        }
        return nameByStyleIndex;
    }
}
