/*
 * Builds the relationship list for one sheet while gathering the entries, images, embedded data
 * and name descriptors that the sheet's parts will need. The constructor runs a fixed sequence of
 * collection steps over Source. Each step that needs a relationship calls AddRelation,
 * CreateRelation or AddRelationWithMode, which append a FileLocation to Locations under an id
 * numbered by NextId. RegisterExistingLocations runs first so that ids already present in Source
 * are recorded in UsedIds and never handed out again. Some steps also append NameDescriptor
 * objects to Context.ziz. RemapRelationIds rewrites r:id attributes in stored XML using KeyMap and
 * the existing locations.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetPartWriter
{
    internal SheetContext Source;
    internal Workbook3 Formatter;
    internal int SheetIndex;
    internal int Variant;
    internal Workbook4 Context;
    internal ArrayList CellEntries;
    internal string SheetFileName;
    internal ArrayList Locations;
    /// <summary>
    /// Last number handed out by NextId. All three relation-creating methods share it, so numbers
    /// stay unique even across their different id prefixes.
    /// </summary>
    internal int IdCounter;
    /// <summary>
    /// Numbers parsed from ids registered through AddLocation; NextId skips any number listed here.
    /// </summary>
    private ArrayList UsedIds;
    internal string PendingLabel;
    internal SheetExporter StringTable;
    internal WorkbookNames Drawings;
    internal ArrayList LinkEntries;
    internal string ImagePath;
    internal string ImageRelationId;
    internal string ChartTarget;
    /// <summary>
    /// Maps each key of Source.jrn.avqk to the relation id created for it in AddEmbeddedParts;
    /// RemapRelationIds reads it.
    /// </summary>
    internal Hashtable KeyMap = new Hashtable();
    internal WorkbookNames Pictures = new WorkbookNames();
    internal ArrayList SharedEntries = new ArrayList();
    /// <summary>
    /// Target path to payload for embedded parts; Hashtable.Add throws if the same path is added
    /// twice.
    /// </summary>
    internal Hashtable PartMap = new Hashtable();
    internal ArrayList BinaryParts = new ArrayList();
    /// <summary>
    /// Relation id for each record that had no PartName of its own, keyed by the record object.
    /// </summary>
    internal Hashtable TableTargets = new Hashtable();

    /// <summary>
    /// The steps run in a set order and ids are numbered in that order, so reordering them changes
    /// which id each part receives. RegisterExistingLocations must come first so that UsedIds is
    /// filled before any call to NextId.
    /// </summary>
    internal SheetPartWriter(Workbook4 context, SheetContext source, int sheetIndex, int variant)
    {
        Context = context;
        Formatter = context.zik;
        Source = source;
        SheetIndex = sheetIndex;
        Variant = variant;
        Locations = new ArrayList();
        UsedIds = new ArrayList();
        RegisterExistingLocations();
        CollectCellEntries();
        AddExternalLinkPart();
        CollectSharedEntries();
        CollectLinks();
        CreateDrawings();
        WriteRecords();
        CreateStringTable();
        CollectPictures();
        AddBackgroundImage();
        AddEmbeddedParts();
        // Custom parts are added only when Source.jsw() returns ChartFlag.Enabled.
        if (Source.jsw() == ChartFlag.Enabled)
        {
            AddCustomParts();
        }
        RegisterSheetReferences();
    }

    /// <summary>
    /// Returns at once when there are no records. Records that already carry a PartName get no
    /// relation and no TableTargets entry.
    /// </summary>
    internal void WriteRecords()
    {
        RecordCollection4 records = Source.jtp();
        if (records == null || records.Count == 0)
            return;

        for (int index = 0; index < records.Count; index++)
        {
            CellContext record = records[index];
            if (record.PartName == null || record.PartName.Length <= 0)
            {
                // The target combines a fixed string with Context.zjt() and Context.zja.
                string target = string.Concat(RecordTableEnumerator.b("", 0), Context.zjt(), Context.zja);
                string relationId = AddRelation(RecordTableEnumerator.b("", 0), target);
                TableTargets[record] = relationId;
            }
        }
    }

    /// <summary>
    /// Scans the stored XML one character at a time and copies it to a new builder, replacing the
    /// value of each r:id attribute it finds.
    /// </summary>
    private void RemapRelationIds()
    {
        string xml = Source.jrn.avpu;
        int length = xml.Length;
        StringBuilder result = new StringBuilder(length);
        for (int index = 0; index < length; index++)
        {
            char current = xml[index];
            if (current == ' ' && xml[index + 1] == 'r' && xml[index + 2] == ':' && xml[index + 3] == 'i'
                && xml[index + 4] == 'd' && xml[index + 5] == '=')
            {
                StringBuilder oldId = new StringBuilder(3);
                // The value starts two characters after the '=', past the opening quote, and runs
                // up to the next quote. For the text r:id="rId3" with the space at index i, the
                // value "rId3" is read starting at i+7.
                int end = index + 7;
                while (end < length && xml[end] != '"')
                {
                    oldId.Append(xml[end]);
                    end++;
                }

                // KeyMap is tried first, then the existing locations. If neither knows the id, the
                // old value is written back unchanged.
                string newId = (string)KeyMap[oldId.ToString()];
                if (newId == null)
                    newId = LookupPrefix(oldId.ToString());

                if (newId == null)
                    result.Append(RecordTableEnumerator.b("", 4)).Append(oldId.ToString()).Append(RecordTableEnumerator.b("", 4));
                else
                    result.Append(RecordTableEnumerator.b("", 4)).Append(newId).Append(RecordTableEnumerator.b("", 4));

                // Moving index to the closing quote lets the loop increment step past it, so the
                // original attribute text is not copied again.
                index = end;
            }
            else
            {
                result.Append(current);
            }
        }
        Source.jrn.avpu = result.ToString();
    }

    /// <summary>
    /// Linear search of Source.jrn.avqb for a location whose root matches id. Because
    /// RegisterExistingLocations sets root to prefix, an existing id maps back to itself. Returns
    /// null when nothing matches.
    /// </summary>
    private string LookupPrefix(string id)
    {
        ArrayList locations = Source.jrn.avqb;
        for (int index = 0; index < locations.Count; index++)
        {
            FileLocation location = (FileLocation)locations[index];
            if (location.root == id)
                return location.prefix;
        }
        return null;
    }

    /// <summary>
    /// Each custom item becomes a BinaryPart with its own relation and a NameDescriptor in
    /// Context.ziz that points at the same file name.
    /// </summary>
    private void AddCustomParts()
    {
        if (Source.jvw() == null)
            return;

        int count = Source.jvw().Count;
        for (int index = 0; index < count; index++)
        {
            Tagged item = Source.jvv()[index];
            BinaryPart part = new BinaryPart();
            part.title = item.Text;
            part.fileName = string.Concat(RecordTableEnumerator.b("", 16), Context.zjs(), RecordTableEnumerator.b("", 16));
            // The relation id returned by AddRelation is stored in the part's contentType field.
            part.contentType = AddRelation(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16) + part.fileName);
            // Encoding.Unicode stores the label as UTF-16 little-endian bytes.
            part.data = Encoding.Unicode.GetBytes(item.Label);
            BinaryParts.Add(part);

            NameDescriptor descriptor = new NameDescriptor();
            descriptor.refersTo = RecordTableEnumerator.b("", 16);
            descriptor.scopeName = RecordTableEnumerator.b("", 16) + part.fileName;
            Context.ziz.Add(descriptor);
        }
    }

    /// <summary>
    /// Returns when the data is null or an ArrayList. Any other value must be a byte array, since
    /// the cast throws otherwise, and Image.FromStream throws if the bytes are not a readable
    /// image.
    /// </summary>
    private void AddBackgroundImage()
    {
        object data = Source.jvr();
        if (data == null || data is ArrayList)
            return;

        Image image = Image.FromStream(new MemoryStream((byte[])data));
        int imageIndex = Context.zjr();
        // Bitmaps get a name built by concatenation around the index from Context.zjr(). Every
        // other format is named by CellTokenMapper.aknf from its RawFormat.
        if (image.RawFormat.Equals(ImageFormat.Bmp))
            ImagePath = string.Concat(RecordTableEnumerator.b("", 7), imageIndex, RecordTableEnumerator.b("", 7));
        else
            ImagePath = CellTokenMapper.aknf(RecordTableEnumerator.b("", 7), imageIndex, image.RawFormat);

        ImageRelationId = AddRelation(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + ImagePath);
    }

    /// <summary>
    /// Each file name takes the current Context.zjk and then increments it, so names stay distinct
    /// across every call that shares Context.
    /// </summary>
    private void AddEmbeddedParts()
    {
        if (Context.zja == RecordTableEnumerator.b("", 7))
            return;

        byte[] data = Source.juh().txs();
        bool added = false;
        if (data != null && data.Length > 0)
        {
            string fileName = string.Concat(RecordTableEnumerator.b("", 7), Context.zjk++, RecordTableEnumerator.b("", 7));
            ChartTarget = AddRelation(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + fileName);
            added = true;
            PartMap.Add(RecordTableEnumerator.b("", 7) + fileName, data);
            // When Context.zjl is set, each added part gets its own descriptor, and the
            // default-descriptor check below is skipped.
            if (Context.zjl)
            {
                NameDescriptor descriptor = new NameDescriptor();
                descriptor.scopeName = RecordTableEnumerator.b("", 7) + fileName;
                descriptor.refersTo = RecordTableEnumerator.b("", 7);
                descriptor.isFlagged = false;
                Context.ziz.Add(descriptor);
            }
        }

        if (Source.jrn != null && Source.jrn.avqk != null && Source.jrn.avqk.Count > 0)
        {
            foreach (string key in Source.jrn.avqk.Keys)
            {
                string fileName = string.Concat(RecordTableEnumerator.b("", 7), Context.zjk++, RecordTableEnumerator.b("", 7));
                string relationId = AddRelation(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + fileName);
                KeyMap.Add(key, relationId);
                PartMap.Add(RecordTableEnumerator.b("", 7) + fileName, Source.jrn.avqk[key]);
                if (Context.zjl)
                {
                    NameDescriptor descriptor = new NameDescriptor();
                    descriptor.scopeName = RecordTableEnumerator.b("", 7) + fileName;
                    descriptor.refersTo = RecordTableEnumerator.b("", 7);
                    descriptor.isFlagged = false;
                    Context.ziz.Add(descriptor);
                }
            }
            // Set even if the loop above added nothing new for a key, because any non-empty avqk
            // counts as added.
            added = true;
        }

        if (!added || Context.zjl)
            return;

        // The default descriptor is added only once. The displayName comparison uses ToLower, so
        // it ignores case.
        for (int index = 0; index < Context.ziz.Count; index++)
        {
            NameDescriptor existing = (NameDescriptor)Context.ziz[index];
            if (existing.isFlagged
                && existing.refersTo == RecordTableEnumerator.b("", 7)
                && existing.displayName != null
                && existing.displayName.ToLower() == RecordTableEnumerator.b("", 7))
            {
                return;
            }
        }

        NameDescriptor defaultDescriptor = new NameDescriptor();
        defaultDescriptor.displayName = RecordTableEnumerator.b("", 7);
        defaultDescriptor.refersTo = RecordTableEnumerator.b("", 7);
        defaultDescriptor.isFlagged = true;
        Context.ziz.Add(defaultDescriptor);
    }

    /// <summary>
    /// Runs only when Source.jsp() is non-empty. The relation id is not kept; only SheetFileName is
    /// stored.
    /// </summary>
    private void AddExternalLinkPart()
    {
        if (!HasExternalLinks())
            return;

        // SheetIndex is formatted in invariant form so the file name does not depend on the
        // current culture.
        SheetFileName = RecordTableEnumerator.b("", 0) + CellTokenMapper.ToInvariantString(SheetIndex) + Context.zja;
        AddRelation(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0) + SheetFileName);
    }

    /// <summary>
    /// Pictures whose Label() is null are skipped. LinkEntries is created only when a picture
    /// qualifies, so it stays null when none do.
    /// </summary>
    private void CollectLinks()
    {
        for (int index = 0; index < Source.jto().Count; index++)
        {
            Picture2 picture = Source.jto()[index];
            if (picture.Label() == null)
                continue;

            if (LinkEntries == null)
                LinkEntries = new ArrayList();

            ExportOptions2 entry = new ExportOptions2();
            entry.nju = picture;
            // An ImageIndex of 0 means no lookup in Context.zip, and njx stays unset.
            if (picture.ImageIndex() != 0)
                entry.njx = (string)Context.zip[picture.ImageIndex()];
            LinkEntries.Add(entry);
        }
    }

    /// <summary>
    /// Every image source gets an entry, with or without a relation, so SharedEntries lines up
    /// index for index with Source.jtt().
    /// </summary>
    private void CollectSharedEntries()
    {
        int count = Source.jtt().Count;
        for (int index = 0; index < count; index++)
        {
            BinaryImageSource imageSource = Source.jtt()[index];
            CellContext3 entry = new CellContext3();
            entry.aeyp = imageSource;
            // When ahic() is true, no file name or relation is created.
            if (!imageSource.ahic())
            {
                if (imageSource.ahie())
                {
                    entry.aeys = Path.GetFileName(imageSource.ahiu());
                    entry.aeyr = AddRelation(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + entry.aeys);
                }
                else
                {
                    // A name is generated from Source.juy() and the loop index when ahir() is set
                    // or ahiu() is empty; otherwise ahiu() is used as the name.
                    if (imageSource.ahir() || imageSource.ahiu() == null || imageSource.ahiu() == "")
                    {
                        entry.aeys = string.Concat(new object[]
                        {
                            RecordTableEnumerator.b("", 7),
                            Source.juy(),
                            RecordTableEnumerator.b("", 7),
                            index,
                            RecordTableEnumerator.b("", 7)
                        });
                    }
                    else
                    {
                        entry.aeys = imageSource.ahiu();
                    }
                    entry.aeyr = AddRelation(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + entry.aeys);
                }
            }

            // An ahii() of -1 means no Context.zip lookup.
            if (imageSource.ahii() != -1)
                entry.aeyu = (string)Context.zip[imageSource.ahii()];

            SharedEntries.Add(entry);
        }
    }

    private void CreateDrawings()
    {
        // HasDrawings reads Drawings.pendingItems, so calling it before this runs throws on the
        // null field.
        Drawings = new WorkbookNames(this);
    }

    internal bool HasEntries()
    {
        return Source.jtt().Count > 0;
    }

    internal bool HasPendingLinks()
    {
        for (int index = 0; index < Source.jto().Count; index++)
        {
            if (Source.jto()[index].Label() != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each referenced sheet must be present in Context.zis. A missing key gives null, and unboxing
    /// null to int throws.
    /// </summary>
    private void RegisterSheetReferences()
    {
        if (Source.jqx == null || Source.jqx.Count == 0)
            return;

        for (int index = 0; index < Source.jqx.Count; index++)
        {
            Worksheet3 sheet = Source.jqx[index];
            int sheetNumber = (int)Context.zis[sheet];
            string target = string.Concat(RecordTableEnumerator.b("", 4), sheetNumber, RecordTableEnumerator.b("", 4));
            AddRelation(RecordTableEnumerator.b("", 4), target);
        }
    }

    /// <summary>
    /// Existing ids are kept as they are; their numbers go into UsedIds through AddLocation.
    /// Setting root to prefix prepares LookupPrefix, which matches on root.
    /// </summary>
    private void RegisterExistingLocations()
    {
        if (Source.jrn == null)
            return;

        ArrayList list = Source.jrn.avqb;
        for (int index = 0; index < list.Count; index++)
        {
            FileLocation location = (FileLocation)list[index];
            location.root = location.prefix;
            AddLocation(location.prefix, location.suffix, location.path);
        }

        list = Source.jrn.avpz;
        for (int index = 0; index < list.Count; index++)
        {
            ColumnSpan2 span = (ColumnSpan2)list[index];
            // Each span gets a fresh relation to its avqp target, and the new id is stored back in
            // avqq.
            span.avqq = AddRelation(RecordTableEnumerator.b("", 17), span.avqp);
        }
    }

    private void CreateStringTable()
    {
        StringTable = new SheetExporter(this);
        // A relation is added only when the exporter produced a PartKey.
        if (StringTable.PartKey != null)
        {
            StringTable.PartName = AddRelation(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8) + StringTable.PartKey);
        }
    }

    private void CollectPictures()
    {
        // When Context.ziq is null or empty, Pictures keeps its current instance and nothing is
        // added.
        if (Context.ziq == null || Context.ziq.Count == 0)
            return;

        Pictures = new WorkbookNames();
        SheetContext2 styles = Source.juh().tyz();
        if (styles == null || styles.Count == 0)
            return;

        foreach (CellStyle9 style in styles)
        {
            Picture2 picture = (Picture2)style;
            // Only image indices known to Context.ziq get a name, and only once each, because
            // lookupTable is checked before adding. Each style must be a Picture2, or the cast
            // throws.
            if (Context.ziq.ContainsKey(picture.ImageIndex()) && !Pictures.lookupTable.ContainsKey(picture.ImageIndex()))
            {
                string target = RecordTableEnumerator.b("", 9) + (string)Context.ziq[picture.ImageIndex()];
                string nameId = Pictures.AddName(RecordTableEnumerator.b("", 9), target);
                Pictures.lookupTable.Add(picture.ImageIndex(), nameId);
            }
        }

        // When no name was added, Pictures is reset to an empty instance and no relation is
        // created.
        if (Pictures.definedNames.Count == 0)
        {
            Pictures = new WorkbookNames();
            return;
        }

        Pictures.sourcePath = RecordTableEnumerator.b("", 9) + CellTokenMapper.ToInvariantString(Context.zjo()) + RecordTableEnumerator.b("", 9);
        string partPath = RecordTableEnumerator.b("", 9) + Pictures.sourcePath;
        Pictures.ownerName = AddRelation(RecordTableEnumerator.b("", 9), partPath);
    }

    internal bool HasExternalLinks()
    {
        if (Source.jsp() != null)
            return Source.jsp().Count > 0;
        return false;
    }

    internal bool HasDrawings()
    {
        return Drawings.pendingItems.Count > 0;
    }

    internal bool HasPrintSettings()
    {
        if (Source.jrn != null)
            return Source.jrn.avps != null;
        return false;
    }

    /// <summary>
    /// CellEntries stays null when there are no cells.
    /// </summary>
    private void CollectCellEntries()
    {
        if (Source.jub() == null || Source.jub().Count < 1)
            return;

        int count = Source.jub().Count;
        CellEntries = new ArrayList(count);
        for (int index = 0; index < count; index++)
        {
            CellData2 cell = Source.jub()[index];
            AttributeEntry entry = new AttributeEntry();
            entry.ssc = cell;
            entry.ssd = cell.GetKind(Formatter.acym());
            // Kinds 0 and 1 get a relation created with a mode. Kind 1 also gets a prefix when its
            // target contains a given string. Every other kind gets an entry with no relation id.
            if (entry.ssd == 0 || entry.ssd == 1)
            {
                string target = cell.GetAddress().Replace(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
                if (entry.ssd == 1 && target.IndexOf(RecordTableEnumerator.b("", 2)) != -1)
                    target = RecordTableEnumerator.b("", 2) + target;
                entry.ssb = AddRelationWithMode(RecordTableEnumerator.b("", 2), target, RecordTableEnumerator.b("", 2));
            }
            CellEntries.Add(entry);
        }
    }

    /// <summary>
    /// The numeric part is parsed from the fourth character onward, so an id such as rId12 yields
    /// 12. int.Parse throws if the rest is not digits, and Substring throws if the id has fewer
    /// than three characters.
    /// </summary>
    internal void AddLocation(string id, string type, string target)
    {
        int number = int.Parse(id.Substring(3, id.Length - 3));
        UsedIds.Add(number);
        FileLocation location = new FileLocation(id, type, target, null);
        Locations.Add(location);
    }

    internal string AddRelation(string type, string target)
    {
        string id = string.Concat(RecordTableEnumerator.b("", 9), NextId());
        FileLocation location = new FileLocation(id, type, target, null);
        Locations.Add(location);
        return id;
    }

    /// <summary>
    /// Works like AddRelation but returns the FileLocation itself, so the caller can change the
    /// entry after adding it.
    /// </summary>
    internal FileLocation CreateRelation(string type, string target)
    {
        string id = string.Concat(RecordTableEnumerator.b("", 9), NextId());
        FileLocation location = new FileLocation(id, type, target, null);
        Locations.Add(location);
        return location;
    }

    /// <summary>
    /// Uses its own id prefix and passes mode as the fourth FileLocation argument, but it shares
    /// the counter with the other methods.
    /// </summary>
    private string AddRelationWithMode(string type, string target, string mode)
    {
        string id = string.Concat(RecordTableEnumerator.b("", 11), NextId());
        FileLocation location = new FileLocation(id, type, target, mode);
        Locations.Add(location);
        return id;
    }

    /// <summary>
    /// Pre-increments the counter and skips reserved numbers. With UsedIds {1, 2, 4} and IdCounter
    /// 0, the first call returns 3 and the next returns 5.
    /// </summary>
    private int NextId()
    {
        int id = ++IdCounter;
        while (UsedIds.Contains(id))
        {
            id = ++IdCounter;
        }
        return id;
    }
}
