internal partial class SheetExporter {
  internal Workbook2 Workbook;

  internal System.Collections.ArrayList ColumnGroups;

  internal System.Collections.ArrayList RowGroups;

  internal System.Collections.ArrayList Merges;

  internal System.Collections.ArrayList Rows;

  internal System.Collections.ArrayList Formulas;

  internal System.Collections.ArrayList Pages;

  /// <summary>
  /// One entry per format record, filled by ResolveCellTypes in record order; Unset marks a record
  /// whose tag matched no row position.
  /// </summary>
  internal ErrorClass[] CellKinds;

  internal System.Collections.Hashtable Registry;

  /// <summary>
  /// Sized once from the sheet count in the constructor, filled by Build and written back to the
  /// sheets by WriteNamedRanges.
  /// </summary>
  private string[] sheetNames;

  /// <summary>
  /// Maps a named range's position to its text as it was before AppendIndexToCaptions added the
  /// index suffix, so WriteNamedRanges can restore it.
  /// </summary>
  internal System.Collections.Hashtable NameByIndex;

  internal System.Collections.ArrayList Pending;

  private TextEncoder encoder;

  internal SheetExporter(Workbook2 workbook) {
    this.Workbook = workbook;
    this.ColumnGroups = new System.Collections.ArrayList();
    this.Formulas = new System.Collections.ArrayList();
    this.Merges = new System.Collections.ArrayList();
    this.Rows = new System.Collections.ArrayList();
    this.Formulas = new System.Collections.ArrayList();
    this.Pages = new System.Collections.ArrayList();
    this.RowGroups = new System.Collections.ArrayList();
    this.Registry = new System.Collections.Hashtable();
    this.sheetNames = new string[this.Workbook.Sheets().Count];
    this.NameByIndex = new System.Collections.Hashtable();
    this.Pending = new System.Collections.ArrayList();
    // One encoder serves both Evaluate methods, so any option change made for a single call has to
    // be undone before returning.
    this.encoder = new TextEncoder(this.Workbook.Sheets());
  }

  /// <summary>
  /// Returns null when the formula or its data is missing; otherwise encodes the data with options
  /// switched off and then switches them back on, leaving the shared encoder as the other calls
  /// expect it.
  /// </summary>
  public string EvaluateFormula(WorkbookContext context, FormulaBase formula) {
    bool flag = formula == null || formula.Data == null;
    string text;
    if (flag) {
      text = null;
    } else {
      this.encoder.SetOptions(false);
      text = this.encoder.Encode(-1, formula.Data, 0, 0, true);
      this.encoder.SetOptions(true);
    }
    return text;
  }

  /// <summary>
  /// Takes one of three paths: a cell without raw data yields its record's name; data that kkk(1,
  /// ...) accepts is read as a row and column of another cell, whose handle data is encoded
  /// relative to this cell, or null if that cell has no handle; any other data is encoded directly
  /// at this cell's row and column.
  /// </summary>
  public string EvaluateCell(Cell cell) {
    byte[] array = cell.RawData();
    bool flag = array == null;
    string text;
    if (flag) {
      text = cell.GetRecord().Name;
    } else {
      bool flag2 = this.Workbook.Sheets().rhn().kkk(1, array);
      if (flag2) {
        int num;
        int num2;
        this.Workbook.Sheets().rhn().kkk(array, out num, out num2);
        Cell target = cell.Context().CellAt(num, num2);
        bool flag3 = target.Handle() == null;
        if (flag3) {
          text = null;
        } else {
          text = this.encoder.Encode(-1, -1, target.Handle().abqy(), cell.Row(), cell.Column(), !target.Handle().abqx());
        }
      } else {
        text = this.encoder.Encode(-1, array, cell.Row(), cell.Column(), false);
      }
    }
    return text;
  }

  /// <summary>
  /// Must run after Build, because sheetNames is only filled there; it puts back each sheet name
  /// and each caption saved in NameByIndex, undoing the suffixes from AppendIndexToCaptions.
  /// </summary>
  internal void WriteNamedRanges() {
    int num = 0;
    for (;;)
    {
      bool flag2 = num >= this.sheetNames.Length;
      if (flag2)
      {
        break;
      }
      this.Workbook.Sheets().rgm(num).SetName(this.sheetNames[num]);
      num++;
    }
    foreach (int index in this.NameByIndex.Keys)
    {
      this.Workbook.Sheets().rft().GetItem(index).Caption((string)this.NameByIndex[index]);
    }
  }

  internal void Build() {
    // By the casts below, items[0] is the font list, items[1] the format records and items[2] the
    // content items.
    object[] items = SpreadsheetHelpers.SerializeState(this.Workbook);
    for (int i = 0; i < this.Workbook.Sheets().Count; i++) {
      Worksheet2 worksheet = this.Workbook.Sheets().rgm(i);
      this.sheetNames[i] = worksheet.SheetName();
      SheetCacheBuilder builder = new SheetCacheBuilder(this, worksheet);
      builder.BuildCaches(this);
      this.Pages.Add(builder);
    }
    // The order matters: ResolveCellTypes reads the Rows that AppendRows fills.
    this.AppendIndexToCaptions();
    this.AppendRows((System.Collections.ArrayList)items[2]);
    this.RegisterFormats((System.Collections.ArrayList)items[0]);
    this.ResolveCellTypes((CellFormatRecords)items[1]);
  }

  /// <summary>
  /// For each named range with a nonzero Index, saves its text in NameByIndex under its position
  /// and sets the caption to the text, a separator string and the index, so a range with text T and
  /// Index 3 becomes T, separator, 3.
  /// </summary>
  private void AppendIndexToCaptions() {
    NamedRangeCollection ranges = this.Workbook.Sheets().rft();
    int num = 0;
    while (num < ranges.Count) {
      CellRecord record = ranges.GetItem(num);
      bool flag = record.Index() != 0;
      if (flag) {
        this.NameByIndex.Add(num, record.Text());
        record.Caption(record.Text() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + record.Index());
      }
      num++;
    }
  }

  /// <summary>
  /// Adds a parser marked Normal whose Source is a fixed prefix string plus the index, holding one
  /// Text group with a single two-string part.
  /// </summary>
  private void AddPlaceholderRow(int index) {
    FormulaParser2 value = new FormulaParser2();
    this.Rows.Add(value);
    value.Source = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + index;
    value.State = ErrorClass.Normal;
    ItemGroup value2 = new ItemGroup(ShapeKind6.Text, null);
    value.Tokens.Add(value2);
    value2.Parts.Add(new string[]
                         {
      MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
      MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                         });
  }

  internal void AppendRows(System.Collections.ArrayList items) {
    // Row 0 is always a placeholder, so Rows is never empty after this call.
    this.AddPlaceholderRow(0);
    for (int i = 0; i < items.Count; i++) {
      ContentItem item = (ContentItem)items[i];
      int num = item.Index;
      string text = item.Text;
      // An empty text with a positive index falls back to a label from StyleBuilders; if it is
      // still empty, a positive index gives a parser built from the code alone and a zero or
      // negative index adds nothing.
      bool flag = SpreadsheetHelpers.IsEmpty(text) && num > 0;
      if (flag) {
        text = StyleBuilders.GetLabelText(num);
      }
      bool flag2 = SpreadsheetHelpers.IsEmpty(text);
      if (flag2) {
        bool flag3 = num > 0;
        if (flag3) {
          FormulaParser2 spr = new FormulaParser2();
          spr.InitializeFromCode(num);
          this.Rows.Add(spr);
        }
      } else {
        // Text containing the marker string becomes a placeholder row instead of being parsed.
        bool flag4 = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) != -1;
        if (flag4) {
          this.AddPlaceholderRow(num);
        } else {
          // A list with several parts gives one parser per part: with num 5 and three parts the
          // keys are marker 5 marker 0, marker 5 marker 1 and marker 5, only the first two get the
          // extra marker pair, and the last one receives AddAddressRows(3).
          string[] array = SpreadsheetHelpers.SplitQuotedList(text);
          bool flag5 = array.Length > 1;
          if (flag5) {
            FormulaParser2 spr = null;
            for (int j = 0; j < array.Length; j++) {
              string text3;
              bool flag6 = j == array.Length - 1;
              if (flag6) {
                text3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + num;
              } else {
                text3 = string.Concat(new object[]
                                      {
                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15),
                  num,
                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15),
                  j
                                      });
              }
              spr = new FormulaParser2();
              spr.ParseExpression(text3, num, array[j]);
              if (!flag6) {
                spr.Items.Add(new string[]
                              {
                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15),
                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)
                              });
              }
              this.Rows.Add(spr);
            }
            spr.AddAddressRows(array.Length);
          } else {
            FormulaParser2 spr = new FormulaParser2();
            spr.ParseExpression(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + num, num, text);
            this.Rows.Add(spr);
          }
        }
      }
    }
  }

  /// <summary>
  /// Keeps one SessionInfo per distinct font: each font is compared by IsSameSession against every
  /// group so far and added only when none matches, so the first font of each matching set wins.
  /// </summary>
  internal void RegisterFormats(System.Collections.ArrayList fonts) {
    for (int i = 0; i < fonts.Count; i++) {
      FontInfo2 font = (FontInfo2)fonts[i];
      bool flag2 = false;
      for (int j = 0; j < this.ColumnGroups.Count; j++) {
        bool flag3 = ((SessionInfo)this.ColumnGroups[j]).IsSameSession(font);
        if (flag3) {
          flag2 = true;
          break;
        }
      }
      bool flag4 = !flag2;
      if (flag4) {
        this.ColumnGroups.Add(new SessionInfo(font));
      }
    }
  }

  internal void ResolveCellTypes(CellFormatRecords records) {
    System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
    // Walks Rows from the end so a built row can consume the run of rows just before it that share
    // its Position.
    int i = this.Rows.Count - 1;
    while (i >= 0) {
      FormulaParser2 spr = (FormulaParser2)this.Rows[i];
      bool built = spr.IsBuilt;
      if (!built) {
        hashtable[spr.Position] = spr.State;
        i--;
      } else {
        int key = spr.Position;
        i--;
        // Each row of that run overwrites the entry, so the earliest of the run decides; a Grouped
        // or Shared parent turns a built row in state Override or Unset into Normal, e.g. Shared
        // then built Override at position 7 stores Normal for 7.
        while (i >= 0) {
          FormulaParser2 previous = (FormulaParser2)this.Rows[i];
          if (previous.Position != key) {
            break;
          }
          ErrorClass parentState = previous.State;
          bool flag = parentState == ErrorClass.Grouped || parentState == ErrorClass.Shared;
          if (flag) {
            ErrorClass state = spr.State;
            bool flag2 = state == ErrorClass.Override || state == ErrorClass.Unset;
            if (flag2) {
              hashtable[spr.Position] = ErrorClass.Normal;
            } else {
              hashtable[spr.Position] = previous.State;
            }
          } else {
            hashtable[spr.Position] = previous.State;
          }
          i--;
        }
      }
    }
    // Each record gets a RecordCursor in Formulas and a kind looked up by its TagId; a tag never
    // seen among row positions stays Unset.
    this.CellKinds = new ErrorClass[records.Count];
    for (int j = 0; j < records.Count; j++) {
      CellFormat7 format = records.yqz(j);
      this.Formulas.Add(new RecordCursor(format, j));
      object value = hashtable[format.TagId()];
      bool flag3 = value == null;
      if (flag3) {
        this.CellKinds[j] = ErrorClass.Unset;
      } else {
        this.CellKinds[j] = (ErrorClass)value;
      }
    }
  }
}
