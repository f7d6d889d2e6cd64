/*
 * Serializes the book held by a Workbook4 into one XML document written through an XmlTextWriter.
 * WriteDocument opens a standalone document and a root element, picks one of two root attributes
 * by CellTokenMapper.IsReady, then calls the section writers in a fixed order before closing the
 * root and flushing. Several sections return without writing when their source data is absent.
 * Every section reads the same two fields: the book through _size, and the per-sheet writers,
 * cache table and reference ids through _sheets. Sheets are referred to in the output by
 * SheetPartWriter.SheetIndex minus one, found by matching the model's sheet index against each
 * part's Source.Index().
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

using SheetStreamWriterImpl = System.Xml.XmlTextWriter;

internal partial class SheetXmlWriter6
{
    /// <summary>
    /// Book whose model, names, sheets and settings feed every section; set from the Workbook4's
    /// _workBook in the constructor, so both fields describe the same book.
    /// </summary>
    Workbook3 _size;
    /// <summary>
    /// Supplies the SheetPartWriter list, the cache table, the external reference ids and
    /// HasExternalReferences.
    /// </summary>
    Workbook4 _sheets;

    /// <summary>
    /// Both fields are set here before any write; a null sheets argument throws a
    /// NullReferenceException on the _workBook access.
    /// </summary>
    internal SheetXmlWriter6(Workbook4 sheets)
    {
        _sheets = sheets;
        this._size = sheets._workBook;
    }

    /// <summary>
    /// Writes the whole document and flushes the writer but never closes it, so the caller keeps
    /// ownership of the writer and its stream.
    /// </summary>
    internal void WriteDocument(SheetStreamWriterImpl writer)
    {
        int a = 14;

        // Passing true marks the XML declaration as standalone.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("\x113A", a));
        // Exactly one of two root attributes is written, each paired with its own cached value
        // from CellTokenMapper.
        if (!CellTokenMapper.IsReady)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("\x1144", a), CellTokenMapper.CachedValue2);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("\x114E", a), CellTokenMapper.CachedValue1);
        }
        // Uses the overload taking prefix, local name, namespace URI and value, with a null
        // namespace URI.
        writer.WriteAttributeString(RecordTableEnumerator.b("\x1164", a), RecordTableEnumerator.b("", a), null, RecordTableEnumerator.b("\x130B", a));

        // The order of these calls is the order of the child elements in the output, so moving a
        // call moves its element.
        WriteFileVersion(writer);
        WriteFileSharing(writer);
        WriteWorkbookProperties(writer);
        WriteWorkbookProtection(writer);
        WriteBookViews(writer);
        WriteSheets(writer);
        WriteExternalReferences(writer);
        WriteDefinedNames(writer);
        WriteCalculationProperties(writer);
        WriteCategory(writer);
        WriteCacheEntries(writer);
        WriteExtensionList(writer);

        // The root element is closed before the document end; Flush pushes buffered output to the
        // underlying stream.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Emits an element only when the book model reports the file as shared; otherwise the section
    /// is absent.
    /// </summary>
    private void WriteFileSharing(SheetStreamWriterImpl writer)
    {
        int n = 11;

        if (!_size.BookModel().IsFileShared())
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        // The attribute added for a read-only recommendation carries a fixed value.
        if (_size.BookModel().IsReadOnlyRecommended())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        // A null user name is replaced by a fixed fallback, so this attribute is present on every
        // element written here.
        string userName = _size.Book().UserName();
        if (userName == null)
        {
            userName = RecordTableEnumerator.b("", n);
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), userName);
        // The reservation password is cast to int and written in the form produced by
        // NumberFormatter3.ToHexString.
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), NumberFormatter3.ToHexString((int)_size.BookModel().ReservationPassword()));
        writer.WriteEndElement();
    }

    private void WriteExtensionList(SheetStreamWriterImpl writer)
    {
        int n = 14;

        // With no active sheet, notifier or stored result text, nothing is written.
        if (_size.ActiveSheet == null || _size.ActiveSheet.Notifier == null || _size.ActiveSheet.Notifier.ResultText == null)
            return;

        // The stored text is parsed into a document so attribute values can be edited before it is
        // written back out.
        XmlDocument document = XmlHelper2.ParseXml(_size.ActiveSheet.Notifier.ResultText);
        // Selects elements by local name and namespace URI.
        XmlNodeList nodes = document.GetElementsByTagName(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        foreach (XmlNode node in nodes)
        {
            XmlElement element = (XmlElement)node;
            // Elements without the attribute in the namespace from CellTokenMapper.CachedValue3
            // are left unchanged.
            XmlAttribute attribute = XmlHelper2.GetAttributeNs(element, RecordTableEnumerator.b("", n), CellTokenMapper.CachedValue3);
            if (attribute == null)
                continue;
            // The first DefinedNames entry whose FullName equals the attribute value replaces it
            // with that entry's Drive; with no match the value is kept. For example, a value equal
            // to one entry's FullName becomes that entry's Drive.
            foreach (FilePathInfo location in _size.ActiveSheet.Notifier.DefinedNames)
            {
                if (location.FullName == attribute.Value)
                {
                    attribute.Value = location.Drive;
                    break;
                }
            }
        }
        // Only the first child returned by XmlHelper2.GetFirstChild is serialized; WriteRaw skips
        // escaping, so the fragment reaches the output exactly as OuterXml renders it.
        writer.WriteRaw(XmlHelper2.GetFirstChild(document).OuterXml);
    }

    /// <summary>
    /// Writes the notifier's FormulaText verbatim as raw markup, unescaped; a missing active sheet,
    /// notifier or text writes nothing.
    /// </summary>
    private void WriteCategory(SheetStreamWriterImpl writer)
    {
        if (_size.ActiveSheet == null || _size.ActiveSheet.Notifier == null)
            return;
        if (_size.ActiveSheet.Notifier.FormulaText != null)
        {
            writer.WriteRaw(_size.ActiveSheet.Notifier.FormulaText);
        }
    }

    /// <summary>
    /// Always writes one element; most attributes appear only when a model setting departs from its
    /// default.
    /// </summary>
    private void WriteCalculationProperties(SheetStreamWriterImpl writer)
    {
        int n = 3;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        // The calc id attribute is written only when the model does not use the default id.
        if (!_size.BookModel().UsesDefaultCalcId())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), _size.BookModel().CalcId());
        }
        // A non-Normal mode writes its name via CellTokenMapper.GetModeName; Normal writes a fixed
        // attribute only when the default calc id is in use. For example, Normal with a
        // non-default calc id writes no mode attribute at all.
        if (_size.BookModel().CalcMode() != SheetViewType.Normal)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.GetModeName(_size.BookModel().CalcMode()));
        }
        else if (_size.BookModel().UsesDefaultCalcId())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (_size.BookModel().FullCalcOnLoad())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        // Custom mode without calc-on-save adds two fixed attributes together.
        if (_size.BookModel().CalcMode() == SheetViewType.Custom && !_size.BookModel().CalcOnSave())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        // Iteration adds a fixed flag plus count and delta; the delta uses the invariant culture,
        // so 0.001 is written with a period whatever the thread culture.
        if (_size.BookModel().IsIterative())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
            int count = _size.BookModel().IterateCount();
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), count.ToString());
            double delta = _size.BookModel().IterateDelta();
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), delta.ToString(CultureInfo.InvariantCulture));
        }
        // A fixed attribute marks reduced precision.
        if (_size.BookModel().IsPrecisionReduced())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child per SheetPartWriter in list order inside a container element; lastId is
    /// carried across the loop so generated ids keep rising from sheet to sheet.
    /// </summary>
    private void WriteSheets(SheetStreamWriterImpl writer)
    {
        int n = 17;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        int lastId = 0;
        for (int i = 0; i < _sheets.SheetParts.Count; i++)
        {
            SheetPartWriter part = (SheetPartWriter)_sheets.SheetParts[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", n));
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), part.Source.Name());
            // Uses a stored id when the sheet has one, otherwise the next free number; see
            // GetSheetId.
            string sheetId = GetSheetId(ref lastId, part.Source);
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), sheetId);
            // Visible sheets omit the state attribute; hidden sheets get one value, and very
            // hidden sheets get a second value that replaces it.
            if (!part.Source.IsVisible())
            {
                string state = RecordTableEnumerator.b("", n);
                if (part.Source.IsVeryHidden())
                {
                    state = RecordTableEnumerator.b("", n);
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", n), state);
            }
            // PendingLabel supplies the value of the last attribute on each sheet element, written
            // with a null namespace URI.
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), null, part.PendingLabel);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A sheet with properties that hold detail items or a non-null SheetId returns its stored id;
    /// otherwise lastId advances to the next free number. For example, with stored ids "1" and "3"
    /// elsewhere and two sheets lacking ids, the generated ids are 2 and then 4.
    /// </summary>
    private string GetSheetId(ref int lastId, SheetContext sheet)
    {
        if (sheet.Properties != null && (sheet.Properties.Details.Items.Count > 0 || sheet.Properties.SheetId != null))
        {
            return sheet.Properties.SheetId;
        }
        lastId = NextSheetId(lastId);
        return CellTokenMapper.ToInvariantString(lastId);
    }

    /// <summary>
    /// Starts one past lastId and steps by one until IsSheetIdUsed reports the number free.
    /// </summary>
    private int NextSheetId(int lastId)
    {
        int id = lastId + 1;
        while (IsSheetIdUsed(id))
        {
            id++;
        }
        return id;
    }

    /// <summary>
    /// Compares the invariant string of id against every sheet's stored id, using the same
    /// stored-id test as GetSheetId. With no active sheet every id counts as free, so generated ids
    /// simply run 1, 2, 3.
    /// </summary>
    private bool IsSheetIdUsed(int id)
    {
        if (_size.ActiveSheet == null)
            return false;
        foreach (SheetContext sheet in _size.Book())
        {
            if (sheet.Properties != null
                && (sheet.Properties.Details.Items.Count > 0 || sheet.Properties.SheetId != null)
                && sheet.Properties.SheetId == CellTokenMapper.ToInvariantString(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes one view element nested in a container. Flags appear only when they depart from the
    /// shown, scrollable, tabbed state; window position and size are written every time.
    /// </summary>
    private void WriteBookViews(SheetStreamWriterImpl writer)
    {
        int n = 0;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        if (_size.BookModel().IsHidden())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (_size.BookModel().IsMinimized())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (!_size.BookModel().ShowHorizontalScroll())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (!_size.BookModel().ShowVerticalScroll())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (!_size.BookModel().ShowSheetTabs())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(_size.BookModel().WindowLeft()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(_size.BookModel().WindowTop()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(_size.BookModel().WindowWidth()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(_size.BookModel().WindowHeight()));
        // A tab ratio of 600 is omitted; any other value is written.
        if (_size.BookModel().TabRatio() != 600)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(_size.BookModel().TabRatio()));
        }
        // The model's first visible tab is translated to an output position by finding the part
        // whose Source.Index() equals it and writing SheetIndex - 1. For example, tab 4 held by
        // the part with SheetIndex 3 is written as 2; with no matching part nothing is written.
        if (_size.Book().FirstVisibleTab() != 0)
        {
            for (int i = 0; i < _sheets.SheetParts.Count; i++)
            {
                SheetPartWriter part = (SheetPartWriter)_sheets.SheetParts[i];
                if (part.Source.Index() == _size.Book().FirstVisibleTab())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(part.SheetIndex - 1));
                    break;
                }
            }
        }
        // The active tab goes through the same index translation; a negative active tab writes
        // nothing.
        if (_size.Book().ActiveTab() >= 0)
        {
            for (int j = 0; j < _sheets.SheetParts.Count; j++)
            {
                SheetPartWriter part = (SheetPartWriter)_sheets.SheetParts[j];
                if (part.Source.Index() == _size.Book().ActiveTab())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(part.SheetIndex - 1));
                }
            }
        }
        // Closes the view element and then its container.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element whose two attributes take the given strings as values.
    /// </summary>
    private void WriteCacheEntry(SheetStreamWriterImpl writer, string title, string author)
    {
        int n = 5;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), title);
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), author);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the active sheet's CellLinks entries, then the cache table entries, inside one
    /// container. The section is skipped when there are no links and no cache table at all, so an
    /// empty table still produces an empty container.
    /// </summary>
    private void WriteCacheEntries(SheetStreamWriterImpl writer)
    {
        int n = 4;

        bool hasItems = _size.ActiveSheet != null && _size.ActiveSheet.Notifier.CellLinks.Count != 0;
        if (!hasItems && _sheets.CacheTable == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        if (_size.ActiveSheet != null)
        {
            ArrayList items = _size.ActiveSheet.Notifier.CellLinks;
            for (int i = 0; i < items.Count; i++)
            {
                LookupEntry item = (LookupEntry)items[i];
                WriteCacheEntry(writer, item.Name, item.Value);
            }
        }
        Hashtable caches = _sheets.CacheTable;
        if (caches != null)
        {
            // Hashtable key order is not defined, so the order of these entries can vary between
            // runs; tables flagged Copied are skipped.
            foreach (ArrayTable table in caches.Keys)
            {
                if (table.Copied)
                    continue;
                SheetProperties properties = (SheetProperties)caches[table];
                WriteCacheEntry(writer, properties.Title, properties.Author);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Without a version record, a fixed raw fragment is written instead of an element; otherwise
    /// each non-null field becomes an attribute in the order shown.
    /// </summary>
    private void WriteFileVersion(SheetStreamWriterImpl writer)
    {
        int n = 12;

        DefinedName version = _size.BookModel().FileVersion();
        if (version == null)
        {
            string raw = RecordTableEnumerator.b("", n);
            writer.WriteRaw(raw);
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        if (version.AppName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), version.AppName);
        }
        if (version.LastEdited != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), version.LastEdited);
        }
        if (version.LowestEdited != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), version.LowestEdited);
        }
        if (version.BuildNumber != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), version.BuildNumber);
        }
        if (version.CodeName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), version.CodeName);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Emitted only when the structure or the windows are locked. A zero hash counts as no password
    /// and is left out; a non-zero hash is cast to int and formatted by
    /// NumberFormatter3.ToPasswordHash.
    /// </summary>
    private void WriteWorkbookProtection(SheetStreamWriterImpl writer)
    {
        int n = 17;

        if (!_size.Book().IsStructureLocked() && !_size.Book().IsWindowLocked())
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        if (_size.Book().PasswordHash() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), NumberFormatter3.ToPasswordHash((int)_size.Book().PasswordHash()));
        }
        if (_size.Book().IsStructureLocked())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (_size.Book().IsWindowLocked())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Collects the book's code name and four optional strings from the active sheet's notifier,
    /// then writes each non-null string and each set flag as attributes of one element.
    /// </summary>
    private void WriteWorkbookProperties(SheetStreamWriterImpl writer)
    {
        int n = 9;

        string sourcePath = null;
        string codeName = _size.Book().CodeName();
        string currentName = null;
        string prefix = null;
        string suffix = null;
        if (_size.ActiveSheet != null)
        {
            ReferenceUpdater profile = _size.ActiveSheet.Notifier;
            // The local names do not follow the notifier fields: sourcePath holds PrefixText,
            // currentName SuffixText, prefix SecondText and suffix ThirdText. Without an active
            // sheet all four stay null and are left out.
            sourcePath = profile.PrefixText;
            currentName = profile.SuffixText;
            prefix = profile.SecondText;
            suffix = profile.ThirdText;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        if (_size.BookModel().IsDate1904())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (prefix != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), prefix);
        }
        if (codeName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), codeName);
        }
        if (currentName != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), currentName);
        }
        if (_size.Book().CreateBackup())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (_size.Book().CheckCompatibility())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (suffix != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), suffix);
        }
        // The PrefixText value is written only while the palette is unmodified.
        if (sourcePath != null && !_size.IsPaletteModified())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), sourcePath);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a container only when _sheets reports external references. References with a null or
    /// blank workbook name are skipped, and of the rest only the External, Default and Linked kinds
    /// get a child.
    /// </summary>
    private void WriteExternalReferences(SheetStreamWriterImpl writer)
    {
        int n = 4;

        RangeList references = _size.Book().ExternalReferences();
        if (!_sheets.HasExternalReferences())
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        for (int i = 0; i < references.Count; i++)
        {
            ExternalReference2 reference = references[i];
            string workbookName = reference.WorkbookName;
            if (workbookName == null || workbookName.Trim().Length == 0)
                continue;
            if (reference.Kind() == CellValueKind3.External
                || reference.Kind() == CellValueKind3.Default
                || reference.Kind() == CellValueKind3.Linked)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", n));
                // The id is looked up with the reference object itself as the key; a Hashtable
                // returns null for a key it does not hold.
                string id = (string)_sheets.ReferenceIds[reference];
                writer.WriteAttributeString(RecordTableEnumerator.b("", n), null, id);
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the book's names, then the active sheet's resolved links, all as defined names inside
    /// one container element.
    /// </summary>
    private void WriteDefinedNames(SheetStreamWriterImpl writer)
    {
        int n = 15;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        foreach (NameRecord name in _size.Book().Names())
        {
            if (name.State() == VisibilityState3.Removed)
                continue;
            // Drops the formula's first character, so formulas of length 0 or 1 leave nothing and
            // are skipped. For example, a three-character formula keeps its last two characters.
            string formula = name.RefersTo();
            if (formula == null || formula.Length <= 1)
                continue;
            formula = formula.Substring(1);
            // One exact formula value is swapped for a fixed replacement before the prefix test
            // below.
            if (formula.Equals(RecordTableEnumerator.b("", n)))
            {
                formula = RecordTableEnumerator.b("", n);
            }
            // Normal-state names whose remaining formula starts with a fixed prefix are left out;
            // names in other states keep them.
            if (name.State() == VisibilityState3.Normal && formula.StartsWith(RecordTableEnumerator.b("", n)))
                continue;

            // -1 means no sheet scope and suppresses the scope attribute. A non-zero SheetScope is
            // one-based: scope 3 matches the part whose Source.Index() is 2, and that part's
            // SheetIndex - 1 is written. With no matching part it stays -1.
            int localSheetId = -1;
            if (name.SheetScope() != 0)
            {
                for (int i = 0; i < _sheets.SheetParts.Count; i++)
                {
                    SheetPartWriter part = (SheetPartWriter)_sheets.SheetParts[i];
                    if (name.SheetScope() - 1 == part.Source.Index())
                    {
                        localSheetId = part.SheetIndex - 1;
                        break;
                    }
                }
            }

            // Three names are compared case-insensitively and replaced by fixed spellings; all
            // other names pass through unchanged.
            string nameText = name.Name;
            if (string.Compare(nameText, RecordTableEnumerator.b("", n), true) == 0)
            {
                nameText = RecordTableEnumerator.b("", n);
            }
            else if (string.Compare(nameText, RecordTableEnumerator.b("", n), true) == 0)
            {
                nameText = RecordTableEnumerator.b("", n);
            }
            else if (string.Compare(nameText, RecordTableEnumerator.b("", n), true) == 0)
            {
                nameText = RecordTableEnumerator.b("", n);
            }

            // Menu and help text come from Extra when it exists; the comment is passed in both
            // cases.
            if (name.Extra != null)
            {
                WriteDefinedName(writer, nameText, localSheetId, formula, name.IsHidden(), name.Extra.MenuText, name.Extra.HelpText, name.Comment);
            }
            else
            {
                WriteDefinedName(writer, nameText, localSheetId, formula, name.IsHidden(), null, null, name.Comment);
            }
        }
        // Resolved links are appended after the book's names so both share the container closed
        // below.
        WriteLabelNames(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each resolved link becomes a defined name that is never hidden and has no comment. Its sheet
    /// is matched with == against each part's Source; a null or unmatched sheet leaves the name
    /// unscoped.
    /// </summary>
    private void WriteLabelNames(SheetStreamWriterImpl writer)
    {
        if (_size.ActiveSheet == null)
            return;
        if (_size.ActiveSheet.Notifier.ResolvedLinks.Count == 0)
            return;

        ArrayList labels = _size.ActiveSheet.Notifier.ResolvedLinks;
        for (int i = 0; i < labels.Count; i++)
        {
            int localSheetId = -1;
            ExternalReference reference = (ExternalReference)labels[i];
            if (reference.Sheet != null)
            {
                for (int j = 0; j < _sheets.SheetParts.Count; j++)
                {
                    SheetPartWriter part = (SheetPartWriter)_sheets.SheetParts[j];
                    if (reference.Sheet == part.Source)
                    {
                        localSheetId = part.SheetIndex - 1;
                        break;
                    }
                }
            }
            WriteDefinedName(writer, reference.Name, localSheetId, reference.Formula, false, reference.MenuText, reference.HelpText, null);
        }
    }

    /// <summary>
    /// Shared by both name sources: writes the name, then the optional attributes, then the formula
    /// as element text. WriteString escapes characters such as &lt; and &amp;, so the formula can
    /// be passed as plain text.
    /// </summary>
    private void WriteDefinedName(SheetStreamWriterImpl writer, string name, int localSheetId, string formula, bool hidden, string menuText, string helpText, string comment)
    {
        int n = 18;

        writer.WriteStartElement(RecordTableEnumerator.b("", n));
        writer.WriteAttributeString(RecordTableEnumerator.b("", n), name);
        // -1 is the caller's marker for no sheet scope; zero and above are output positions.
        if (localSheetId != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), CellTokenMapper.ToInvariantString(localSheetId));
        }
        if (hidden)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), RecordTableEnumerator.b("", n));
        }
        if (menuText != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), menuText);
        }
        if (helpText != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), helpText);
        }
        if (comment != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", n), comment);
        }
        writer.WriteString(formula);
        writer.WriteEndElement();
    }
}
