/*
 * Reads an XML settings part from a record table and applies workbook-wide options and per-sheet
 * view settings (selection, zoom, split or frozen panes, lock state) to the owning workbook.
 * ReadSheetElement opens the part, checks the root element and one of its attributes, then hands
 * off to ReadWorkbook. ReadWorkbook sends children either to ReadOption or to ReadSheetList, which
 * in turn reaches ReadWorksheets and then ReadWorksheet for each sheet entry. All methods share
 * the single reader field, so ReadSheetElement must run first. Name-to-case tables are built on
 * first use and cached in static LookupTables fields.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetXmlReader2
{
  private WorkbookContext2 context;
  /// <summary>
  /// Taken from context.Owner in the constructor; every setting read here is applied to this
  /// workbook or its sheets.
  /// </summary>
  private Workbook2 workbook;
  /// <summary>
  /// Assigned only by ReadSheetElement. Each private reader expects it on a start element and
  /// leaves it past that element, which is how the callers' loops move forward.
  /// </summary>
  private XmlTextReader reader;

  internal SheetXmlReader2(WorkbookContext2 context)
  {
    this.context = context;
    this.workbook = this.context.Owner;
  }

  /// <summary>
  /// Returns with no changes when the record table has no matching part (IndexOf gives -1), when
  /// the root is empty or has another name, or when its identifying attribute is missing or has the
  /// wrong value.
  /// </summary>
  internal void ReadSheetElement(RecordTable6 A_0)
  {
    if (A_0.IndexOf(RecordTableEnumerator.b("", 9), true) == -1)
      return;
    this.reader = DocumentSaver.OpenXmlReader(A_0, RecordTableEnumerator.b("", 9));
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    // Advances three nodes from the reader's starting position to the expected root element. It
    // stops quietly if ValidateXmlReader rejects any of them.
    for (int count = 0; count < 3; count++)
    {
      this.reader.Read();
      if (!XmlElementSerializer.ValidateXmlReader(this.reader))
        return;
    }
    if (this.reader.LocalName.ToLower() != RecordTableEnumerator.b("", 9))
    {
      this.reader.Skip();
      return;
    }
    // If the attribute appears more than once, the last match wins. It stays null when the
    // attribute is absent.
    string str1 = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName == RecordTableEnumerator.b("", 9))
          str1 = this.reader.Value;
      }
      this.reader.MoveToElement();
    }
    if (str1 == null)
    {
      this.reader.Skip();
      return;
    }
    // Drops the first four characters of a prefixed value, so a prefixed and an unprefixed value
    // are compared the same way.
    if (str1.StartsWith(RecordTableEnumerator.b("", 9)))
      str1 = str1.Substring(4);
    if (str1 != RecordTableEnumerator.b("", 9))
    {
      this.reader.Skip();
      return;
    }
    this.ReadWorkbook();
  }

  /// <summary>
  /// Each branch consumes the current element, through ReadOption's ReadElementString or through
  /// Skip. That keeps the loop moving until ValidateXmlReader rejects a node.
  /// </summary>
  private void ReadWorkbook()
  {
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(this.reader))
    {
      string name = this.reader.LocalName;
      if (name == RecordTableEnumerator.b("", 7))
        this.ReadOption();
      else if (name == RecordTableEnumerator.b("", 7))
        this.ReadSheetList();
      else
        this.reader.Skip();
    }
  }

  /// <summary>
  /// Handles the list only when a flag attribute carries the expected value; otherwise the whole
  /// element is skipped. Inside it, one wrapper child is expected, and that wrapper's children go
  /// to ReadOption or ReadWorksheets.
  /// </summary>
  private void ReadSheetList()
  {
    bool flag = false;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName == RecordTableEnumerator.b("", 19))
          flag = this.reader.Value == RecordTableEnumerator.b("", 19);
      }
      this.reader.MoveToElement();
    }
    if (!flag || this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    if (!XmlElementSerializer.ValidateXmlReader(this.reader))
      return;
    if (this.reader.LocalName != RecordTableEnumerator.b("", 19))
    {
      this.reader.Skip();
      // After skipping an unexpected first child, this consumes the list's end tag.
      // XmlReader.ReadEndElement throws XmlException if the reader is not on an end tag.
      this.reader.ReadEndElement();
      return;
    }
    this.reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(this.reader))
    {
      string name = this.reader.LocalName;
      if (name == RecordTableEnumerator.b("", 19))
        this.ReadOption();
      else if (name == RecordTableEnumerator.b("", 19))
        this.ReadWorksheets();
      else
        this.reader.Skip();
    }
  }

  private void ReadWorksheets()
  {
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(this.reader))
    {
      if (this.reader.LocalName == RecordTableEnumerator.b("", 2))
        this.ReadWorksheet();
      else
        this.reader.Skip();
    }
  }

  /// <summary>
  /// Finds the target sheet through the name attribute with GetByName. It gathers option values
  /// into locals that start at defaults, then applies them all after the child loop ends.
  /// </summary>
  private void ReadWorksheet()
  {
    Worksheet2 sheet = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 19))
          sheet = this.workbook.Sheets().GetByName(this.reader.Value);
      }
      this.reader.MoveToElement();
    }
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    // Defaults used when an option is absent: activePane 2, zoom 100, pageBreakZoom 60. A
    // protection value of -1 means no protection option was read.
    string optionName = null;
    string optionValue = null;
    int activeColumn = 0;
    int activeRow = 0;
    int splitMode = 0;
    int freezeMode = 0;
    int splitColumns = 0;
    int splitRows = 0;
    int activePane = 2;
    int pageBreakView = 0;
    int zoom = 100;
    int pageBreakZoom = 60;
    int leftColumn = 0;
    int topRow = 0;
    int splitTopRow = 0;
    int firstRow = 0;
    int protection = -1;
    this.reader.Read();
    while (XmlElementSerializer.ValidateXmlReader(this.reader))
    {
      // An empty child ends the whole worksheet read at once, so none of the values collected so
      // far are applied.
      if (this.reader.IsEmptyElement)
      {
        this.reader.Skip();
        return;
      }
      if (this.reader.LocalName != RecordTableEnumerator.b("", 19))
      {
        this.reader.Skip();
        continue;
      }
      if (this.reader.HasAttributes)
      {
        while (this.reader.MoveToNextAttribute())
        {
          if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 19))
            optionName = this.reader.Value;
        }
        this.reader.MoveToElement();
      }
      // ReadElementString returns the element's text and moves past its end tag. optionName keeps
      // its earlier value when this child has no name attribute.
      optionValue = this.reader.ReadElementString();
      if (optionName == null)
        continue;
      // Capacity 15 matches the fifteen entries. The table is built once and reused for every
      // later worksheet.
      if (LookupTables.LookupTable112 == null)
      {
        Dictionary<string, int> keys = new Dictionary<string, int>(15);
        keys.Add(RecordTableEnumerator.b("", 19), 0);
        keys.Add(RecordTableEnumerator.b("", 19), 1);
        keys.Add(RecordTableEnumerator.b("", 19), 2);
        keys.Add(RecordTableEnumerator.b("", 19), 3);
        keys.Add(RecordTableEnumerator.b("", 19), 4);
        keys.Add(RecordTableEnumerator.b("", 19), 5);
        keys.Add(RecordTableEnumerator.b("", 19), 6);
        keys.Add(RecordTableEnumerator.b("", 19), 7);
        keys.Add(RecordTableEnumerator.b("", 19), 8);
        keys.Add(RecordTableEnumerator.b("", 19), 9);
        keys.Add(RecordTableEnumerator.b("", 19), 10);
        keys.Add(RecordTableEnumerator.b("", 19), 11);
        keys.Add(RecordTableEnumerator.b("", 19), 12);
        keys.Add(RecordTableEnumerator.b("", 19), 13);
        keys.Add(RecordTableEnumerator.b("", 19), 14);
        LookupTables.LookupTable112 = keys;
      }
      int index;
      // Unknown names are ignored. In the matched cases, int.Parse throws FormatException on
      // non-numeric text.
      if (!LookupTables.LookupTable112.TryGetValue(optionName, out index))
        continue;
      switch (index)
      {
        case 0:
          freezeMode = int.Parse(optionValue);
          break;
        case 1:
          splitMode = int.Parse(optionValue);
          break;
        case 2:
          activeColumn = int.Parse(optionValue);
          break;
        case 3:
          activeRow = int.Parse(optionValue);
          break;
        case 4:
          activePane = int.Parse(optionValue);
          break;
        case 5:
          splitRows = int.Parse(optionValue);
          break;
        case 6:
          splitColumns = int.Parse(optionValue);
          break;
        case 7:
          leftColumn = int.Parse(optionValue);
          break;
        case 8:
          topRow = int.Parse(optionValue);
          break;
        case 9:
          topRow = int.Parse(optionValue);
          break;
        case 10:
          firstRow = int.Parse(optionValue);
          break;
        case 11:
          pageBreakView = int.Parse(optionValue);
          break;
        case 12:
          zoom = int.Parse(optionValue);
          break;
        case 13:
          pageBreakZoom = zoom;
          break;
        case 14:
          protection = optionValue == RecordTableEnumerator.b("", 19) ? 1 : 0;
          break;
      }
    }
    // Lock state is changed only when a protection option was present: 1 locks, 0 unlocks.
    if (protection != -1)
      sheet.SetLocked(protection == 1);
    // Normal view uses zoom; page-break view also calls SetVerticalText(true) and uses
    // pageBreakZoom. For example, zoom 150 with pageBreakView 0 gives SetDirection(150).
    if (pageBreakView == 0)
    {
      sheet.SetDirection(zoom);
    }
    else
    {
      sheet.SetVerticalText(true);
      sheet.SetDirection(pageBreakZoom);
    }
    // With neither split nor freeze set, only the selected cell, first row and first column are
    // applied, and no pane layout is built.
    if (splitMode == 0 && freezeMode == 0)
    {
      sheet.SetFilter(FormatDetector.FormatCellAddress(activeRow, activeColumn));
      sheet.SetFirstRow(firstRow);
      sheet.SetFirstColumn(leftColumn);
      return;
    }
    // Either mode equal to 1 counts as frozen, and SetPrinting gets the opposite value. For
    // example, freezeMode 1 and splitMode 0 give SetPrinting(false).
    bool frozen = freezeMode == 1 || splitMode == 1;
    sheet.SetPrinting(!frozen);
    LineLayout layout = sheet.Cells();
    if (freezeMode != 0 && splitMode != 0)
    {
      // The frozen path scales counts by 15 and passes firstRow and topRow. For example, 3 columns
      // and 2 rows give SetBoundsFromTop(45, 30, firstRow, topRow). The other path passes the raw
      // counts and their offsets.
      if (frozen)
        layout.SetBoundsFromTop(splitColumns * 15, splitRows * 15, firstRow, topRow);
      else
        layout.SetBoundsFromLeft(splitColumns, splitRows, splitColumns - leftColumn, splitRows - splitTopRow);
      // Bounds are committed before the active pane is mapped to an alignment.
      layout.CommitRows();
      // Maps panes 0→3, 1→1, 2→2, 3→0; any other value leaves the alignment unchanged.
      switch (activePane)
      {
        case 0:
          layout.SetAlignment(3);
          break;
        case 1:
          layout.SetAlignment(1);
          break;
        case 2:
          layout.SetAlignment(2);
          break;
        case 3:
          layout.SetAlignment(0);
          break;
      }
    }
    else if (freezeMode != 0)
    {
      // Only a row split here. For example, unfrozen with splitRows 5 and splitTopRow at its
      // initial 0 gives SetBoundsFromLeft(0, 5, 0, 6).
      if (frozen)
        layout.SetBoundsFromTop(0, splitRows * 15, 0, topRow);
      else
        layout.SetBoundsFromLeft(0, splitRows, 0, splitRows - splitTopRow + 1);
      layout.CommitRows();
      // Only panes 0 and 2 are mapped in a row-only layout.
      switch (activePane)
      {
        case 0:
          layout.SetAlignment(3);
          break;
        case 2:
          layout.SetAlignment(2);
          break;
      }
    }
    else
    {
      // Only a column split here. For example, unfrozen with splitColumns 4 and leftColumn 1 gives
      // SetBoundsFromLeft(4, 0, 4, 0), since 4 - 1 + 1 is 4.
      if (frozen)
        layout.SetBoundsFromTop(splitColumns * 15, 0, firstRow, 0);
      else
        layout.SetBoundsFromLeft(splitColumns, 0, splitColumns - leftColumn + 1, 0);
      layout.CommitRows();
      // Only panes 2 and 3 are mapped in a column-only layout.
      switch (activePane)
      {
        case 2:
          layout.SetAlignment(3);
          break;
        case 3:
          layout.SetAlignment(1);
          break;
      }
    }
    // The selected cell is set after the pane layout is built.
    sheet.SetFilter(FormatDetector.FormatCellAddress(activeRow, activeColumn));
  }

  /// <summary>
  /// Applies one workbook-level option taken from a name attribute and the element's text. Names
  /// that map to indices 2 to 5 are consumed but have no case, so they change nothing.
  /// </summary>
  private void ReadOption()
  {
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    string optionName = null;
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 19))
          optionName = this.reader.Value;
      }
      this.reader.MoveToElement();
    }
    // Consumes the element here, before the name check, so the caller's loop still moves forward
    // when the name is missing or unknown.
    string value = this.reader.ReadElementString();
    if (optionName == null)
      return;
    if (LookupTables.LookupTable111 == null)
    {
      Dictionary<string, int> keys = new Dictionary<string, int>(14);
      keys.Add(RecordTableEnumerator.b("", 19), 0);
      keys.Add(RecordTableEnumerator.b("", 19), 1);
      keys.Add(RecordTableEnumerator.b("", 19), 2);
      keys.Add(RecordTableEnumerator.b("", 19), 3);
      keys.Add(RecordTableEnumerator.b("", 19), 4);
      keys.Add(RecordTableEnumerator.b("", 19), 5);
      keys.Add(RecordTableEnumerator.b("", 19), 6);
      keys.Add(RecordTableEnumerator.b("", 19), 7);
      keys.Add(RecordTableEnumerator.b("", 19), 8);
      keys.Add(RecordTableEnumerator.b("", 19), 9);
      keys.Add(RecordTableEnumerator.b("", 19), 10);
      keys.Add(RecordTableEnumerator.b("", 19), 11);
      keys.Add(RecordTableEnumerator.b("", 19), 12);
      keys.Add(RecordTableEnumerator.b("", 19), 13);
      LookupTables.LookupTable111 = keys;
    }
    int index;
    if (!LookupTables.LookupTable111.TryGetValue(optionName, out index))
      return;
    switch (index)
    {
      case 0:
        // Any value other than the constant deselects every sheet.
        if (value != RecordTableEnumerator.b("", 19))
        {
          for (int i = 0; i < this.workbook.Sheets().Count; i++)
            this.workbook.Sheets().GetAt(i).SetSelected(false);
        }
        break;
      case 1:
        {
          WorkbookOptions2 options = this.workbook.Document();
          // Picks CalcMode.Manual on a match and CalcMode.Automatic otherwise.
          options.Protection(value == RecordTableEnumerator.b("", 19) ? CalcMode.Manual : CalcMode.Automatic);
        }
        break;
      case 6:
        {
          // No change is made when no sheet has this name.
          Worksheet2 activeSheet = this.workbook.Sheets().GetByName(value);
          if (activeSheet != null)
            this.workbook.Sheets().SetActiveIndex(activeSheet.RowCount());
        }
        break;
      case 7:
        // Formulas are switched off only on an exact match; any other value leaves them unchanged.
        if (value == RecordTableEnumerator.b("", 19))
          this.workbook.Document().ShowFormulas(false);
        break;
      // A matching value turns gridlines off. Any other value must parse as an integer for
      // Padding.
      case 8:
        if (value == RecordTableEnumerator.b("", 19))
          this.workbook.Document().HasGridlines(false);
        else
          this.workbook.Document().Padding(int.Parse(value));
        break;
      case 9:
        {
          // The value is read as a 32-bit ARGB integer, and 0 leaves tab colors unchanged. For
          // example, -65536 (0xFFFF0000) gives opaque red on every sheet.
          int color = int.Parse(value);
          if (color != 0)
          {
            Color tabColor = Color.FromArgb(color);
            for (int i = 0; i < this.workbook.Sheets().Count; i++)
              this.workbook.Sheets().GetAt(i).SetTabColor(tabColor);
          }
        }
        break;
      case 10:
        // Headers are switched off when the value differs from the constant.
        if (value != RecordTableEnumerator.b("", 19))
          this.workbook.Document().ShowHeaders(false);
        break;
      case 11:
        // Cases 11 to 13 use the same rule: a value different from the constant clears that flag
        // on every sheet.
        if (value != RecordTableEnumerator.b("", 19))
        {
          for (int i = 0; i < this.workbook.Sheets().Count; i++)
            this.workbook.Sheets().GetAt(i).SetProtected(false);
        }
        break;
      case 12:
        if (value != RecordTableEnumerator.b("", 19))
        {
          for (int i = 0; i < this.workbook.Sheets().Count; i++)
            this.workbook.Sheets().GetAt(i).SetFrozen(false);
        }
        break;
      case 13:
        if (value != RecordTableEnumerator.b("", 19))
        {
          for (int i = 0; i < this.workbook.Sheets().Count; i++)
            this.workbook.Sheets().GetAt(i).SetLocked(false);
        }
        break;
    }
  }
}
