/*
 * Gathers a worksheet's drawable cells for export and records an id-keyed list of FileLocation
 * entries for the images, links, notes and nested parts those cells refer to. SheetExporter's
 * constructor copies the sheet's existing entries, then runs CollectCells, which filters the cells
 * and calls AddEntry, RegisterCellData and AddPart as it goes. AddPart builds an ExportPart, whose
 * constructor builds another SheetExporter for that sheet, so collection nests once per chart. The
 * shared Book.zit counter numbers the parts, and SequenceNumber hands out indexes that stay above
 * every EndIndex already collected.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetExporter
{
    internal string PartName;
    /// <summary>
    /// Left null when no cell is collected; ExportPart checks this to decide whether to keep the
    /// exporter.
    /// </summary>
    internal string PartKey;
    internal Workbook4 Book;
    internal SheetPartWriter Owner;
    /// <summary>
    /// When null, GetSheetContext falls back to Owner.Source.juw() instead.
    /// </summary>
    internal Worksheet2 CurrentSheet;
    internal Hashtable ValueMap;
    internal CellStyle9[] Cells;

    /// <summary>
    /// Cells without Bounds, or whose EndIndex is -1, get the current SequenceNumber, which then
    /// advances; e.g. with SequenceNumber 8 the call returns 8 and leaves 9. Other cells keep their
    /// own EndIndex.
    /// </summary>
    internal int GetOrAssignIndex(CellStyle9 cell)
    {
        if (cell.Bounds == null || cell.Bounds.EndIndex == -1)
        {
            int v = SequenceNumber;
            SequenceNumber = v + 1;
            return v;
        }
        return cell.Bounds.EndIndex;
    }

    /// <summary>
    /// Holds FileLocation objects; GetNextEntryId scans it, so entries copied from the sheet also
    /// affect the ids of new entries.
    /// </summary>
    internal ArrayList Entries = new ArrayList();
    /// <summary>
    /// Keyed by image path or by ImageIndex, so each distinct picture source gets a single entry
    /// however many pictures use it.
    /// </summary>
    internal Hashtable LinkCache = new Hashtable();
    /// <summary>
    /// Maps each registered CellData2 object to the entry id that RegisterCellData created for it.
    /// </summary>
    internal Hashtable ClassNames = new Hashtable();
    internal ArrayList Parts = new ArrayList();
    internal int SequenceNumber = 1;
    internal ArrayList Images = new ArrayList();

    internal SheetExporter(ExportPart part)
    {
        Book = part.Book;
        CurrentSheet = part.Sheet;
        // Field initializers run before this body, so Entries already exists when the sheet's
        // entries are copied into it.
        AddSheetEntries(CurrentSheet.prn());
        Cells = CollectCells();
        // PartKey is set only when at least one cell survives filtering, and ExportPart relies on
        // that.
        if (Cells != null && Cells.Length > 0)
        {
            PartKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                 + CellTokenMapper.ToInvariantString(Book.zjp())
                 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        }
    }

    private void AddSheetEntries(SheetContext2 context)
    {
        if (context == null)
            return;
        ArrayList list = context.tov();
        if (list != null && list.Count > 0)
        {
            Entries.AddRange((ICollection)list);
        }
    }

    /// <summary>
    /// Returns null for null or empty data. Otherwise it decodes the bytes with Image.FromStream,
    /// which throws on data that is not an image, and derives the extension from the decoded
    /// format.
    /// </summary>
    internal string RegisterImage(byte[] data)
    {
        if (data == null)
            return null;
        if (data.Length != 0)
        {
            ImageEntry entry = new ImageEntry();
            entry.Data = data;
            Image img = Image.FromStream(new MemoryStream(data));
            entry.Extension = CellTokenMapper.aknf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1),
                Book.zjr(),
                img.RawFormat);
            Images.Add(entry);
            entry.Url = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + entry.Extension,
                null);
            return entry.Url;
        }
        return null;
    }

    private SheetContext2 GetSheetContext()
    {
        if (CurrentSheet != null)
            return CurrentSheet.prn();
        return Owner.Source.juw();
    }

    /// <summary>
    /// Returns null when the context is null or has no cells. Otherwise it sizes a buffer to the
    /// context count and trims it to the kept cells, e.g. 10 cells with 4 kept give a 4-element
    /// array.
    /// </summary>
    private CellStyle9[] CollectCells()
    {
        SheetContext2 context = GetSheetContext();
        if (context == null)
            return null;
        if (context.Count == 0)
            return null;

        int count = context.Count;
        CellStyle9[] collected = new CellStyle9[count];
        int index = 0;
        foreach (CellStyle9 cell in context)
        {
            // Cells whose Bounds carry a Name are skipped before any entry is made for them.
            if (cell.Bounds != null && cell.Bounds.Name != null)
                continue;

            if (cell.Source() == RecordKind.Picture)
            {
                Picture2 picture = (Picture2)cell;
                if (picture.Label() != null && picture.Label().Length > 0)
                    continue;
                // Link entries are made only for pictures without a Bounds Path, through one of
                // three branches: printed pictures keyed by path, index 0, or an index found in
                // Book.zip.
                if (cell.Bounds == null || cell.Bounds.Path == null)
                {
                    if (picture.IsPrinted())
                    {
                        if (!LinkCache.ContainsKey(picture.ImagePath()))
                        {
                            string face = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15),
                                picture.ImagePath(),
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                            LinkCache.Add(picture.ImagePath(), face);
                        }
                    }
                    else if (picture.ImageIndex() == 0)
                    {
                        if (!LinkCache.ContainsKey(picture.ImageIndex()))
                        {
                            string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
                            string face = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), target, null);
                            LinkCache.Add(picture.ImageIndex(), face);
                        }
                    }
                    else
                    {
                        // A picture whose nonzero index is missing from Book.zip is dropped
                        // entirely: it is not collected and its note is not registered.
                        if (!Book.zip.ContainsKey(picture.ImageIndex()))
                            continue;
                        if (!LinkCache.ContainsKey(picture.ImageIndex()))
                        {
                            string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)
                                     + (string)Book.zip[picture.ImageIndex()];
                            string face = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), target, null);
                            LinkCache.Add(picture.ImageIndex(), face);
                        }
                    }
                }
                RegisterCellData(picture.GetNote());
            }
            else if (cell.Source() == RecordKind.Chart)
            {
                // A chart's source sheet becomes its own ExportPart, so this may recurse into
                // another full collection.
                Worksheet2 chartSheet = ((SharedFormulaRecord2)cell).SourceFormula();
                AddPart(chartSheet);
            }

            if (cell.GetNote() != null)
                RegisterCellData(cell.GetNote());

            // Cells with a parent view still have their notes registered above but are not
            // returned.
            if (cell.HasParentView())
                continue;

            if (CellTokenMapper.aknf(cell)
                || cell.Source() == RecordKind.Picture
                || cell.Source() == RecordKind.Chart
                || cell.Source() == RecordKind.TextBox
                || cell.Source() == RecordKind.Group
                || cell.Source() == RecordKind.Comment
                || cell.Source() == RecordKind.Button
                || cell.Source() == RecordKind.CheckBox)
            {
                collected[index++] = cell;
                // Raising SequenceNumber here keeps indexes that GetOrAssignIndex hands out later
                // from colliding with collected EndIndex values.
                UpdateSequenceNumber(cell);
            }
        }

        CellStyle9[] result = new CellStyle9[index];
        System.Array.Copy(collected, result, index);
        return result;
    }

    /// <summary>
    /// Moves SequenceNumber past the cell's EndIndex when it is not already above it, e.g. EndIndex
    /// 7 with SequenceNumber 3 gives 8; an EndIndex below SequenceNumber changes nothing.
    /// </summary>
    private void UpdateSequenceNumber(CellStyle9 cell)
    {
        if (cell.Bounds == null)
            return;
        if (cell.Bounds.EndIndex < SequenceNumber)
            return;
        SequenceNumber = cell.Bounds.EndIndex + 1;
    }

    private void AddPart(Worksheet2 sheet)
    {
        ExportPart part = new ExportPart(Book, sheet);
        // The counter is incremented before it is read, so the first part gets the workbook's
        // previous value plus one.
        Book.zit++;
        part.Index = Book.zit;
        string face = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                    + CellTokenMapper.ToInvariantString(part.Index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        part.PartUrl = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), face, null);
        Parts.Add(part);
    }

    private void RegisterCellData(CellData2 data)
    {
        if (data == null)
            return;

        string face = null;
        // Kinds 0 and 1 build an entry from the note's address and pass a mode; any other kind
        // uses a prefixed address and a null mode.
        int kind = data.GetKind(Book.zik.acym());
        if (kind == 0 || kind == 1)
        {
            string text = data.GetAddress().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            if (kind == 1 && text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)) != -1)
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + text;
            face = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), text,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        else
        {
            string category = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + data.GetAddress();
            face = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), category, null);
        }
        ClassNames[data] = face;
    }

    /// <summary>
    /// The returned id is also the entry's prefix, so callers keep it as the handle for the entry.
    /// </summary>
    internal string AddEntry(string kind, string target, string mode)
    {
        string id = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + GetNextEntryId();
        FileLocation location = new FileLocation(id, kind, target, mode);
        Entries.Add(location);
        return id;
    }

    /// <summary>
    /// Starts from the entry count and takes the largest number found after the first three
    /// characters of any prefix, then adds one. For example, 3 entries numbered 1, 2 and 5 give 6.
    /// Prefixes that throw while parsing are skipped.
    /// </summary>
    private int GetNextEntryId()
    {
        int max = Entries.Count;
        foreach (FileLocation location in Entries)
        {
            try
            {
                int id = CellTokenMapper.ParseInt32(location.prefix.Substring(3));
                if (id > max)
                    max = id;
            }
            catch
            {
                continue;
            }
        }
        return max + 1;
    }
}

internal class ExportPart
{
    internal Worksheet2 Sheet;
    internal string PartUrl;
    /// <summary>
    /// Set to null by the constructor when the sheet yields no exportable cells.
    /// </summary>
    internal SheetExporter Exporter;
    internal Workbook4 Book;
    /// <summary>
    /// Stays -1 until AddPart assigns the workbook counter value.
    /// </summary>
    internal int Index = -1;
    internal ArrayList Images = new ArrayList();
    internal ArrayList Entries = new ArrayList();

    internal ExportPart(Workbook4 book, Worksheet2 sheet)
    {
        Book = book;
        Sheet = sheet;
        // Building the exporter runs the whole CollectCells pass for this sheet, including any
        // nested parts.
        Exporter = new SheetExporter(this);
        if (Exporter.PartKey == null)
        {
            Exporter = null;
            return;
        }
        // The part's name entry goes into this part's own Entries list, not the exporter's.
        Exporter.PartName = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2),
                         MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                         + Exporter.PartKey, null);
    }

    /// <summary>
    /// Same flow as SheetExporter.RegisterImage, but the entry is recorded in this part's Images
    /// and Entries.
    /// </summary>
    internal string RegisterImage(byte[] data)
    {
        if (data == null)
            return null;
        if (data.Length != 0)
        {
            ImageEntry entry = new ImageEntry();
            entry.Data = data;
            Image img = Image.FromStream(new MemoryStream(data));
            entry.Extension = CellTokenMapper.aknf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2),
                Book.zjr(),
                img.RawFormat);
            Images.Add(entry);
            entry.Url = AddEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + entry.Extension, null);
            return entry.Url;
        }
        return null;
    }

    /// <summary>
    /// Ids here are the entry count plus one, e.g. 2 existing entries give a suffix of 3. This only
    /// stays unique because entries are never removed.
    /// </summary>
    private string AddEntry(string kind, string target, string mode)
    {
        string id = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + (Entries.Count + 1).ToString();
        FileLocation location = new FileLocation(id, kind, target, mode);
        Entries.Add(location);
        return id;
    }
}

// registered image wrapper
internal class ImageEntry
{
    internal byte[] Data;
    /// <summary>
    /// Built by CellTokenMapper.aknf from the decoded image's RawFormat.
    /// </summary>
    internal string Extension;
    /// <summary>
    /// The id that AddEntry returned for this image, also returned to the caller of RegisterImage.
    /// </summary>
    internal string Url;
    internal object Tag;
}
