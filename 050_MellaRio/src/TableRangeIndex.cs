/*
 * Adds built-in table styling to cells that lie inside a worksheet's list objects. Build sorts the
 * sheet's tables by first row and stores each table's first and last rows in one flat array. It
 * also triggers a one-time load of style definitions from an XML resource into a static dictionary
 * that every instance shares. ResolveCellStyle binary-searches that array for a cell's row and
 * checks the table's column span. It then merges the style properties for the row's sections and
 * fills in the font, fill and border settings that the cell format leaves unset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using MellaRio;
using MellaRio.Converter;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class TableRangeIndex
{
  /// <summary>
  /// Null until the first Build that finds tables calls LoadStyles; after that it is shared by all
  /// instances.
  /// </summary>
  private static Dictionary<TableBuiltInStyles, TableStyleDefinition> tableStyles;
  /// <summary>
  /// Each format is combined with a section name by string.Format to form a section key. Their
  /// order decides which properties win in Merge.
  /// </summary>
  private static string[] sectionKeyFormats;
  /// <summary>
  /// Maps the four outer edges to the names that are inserted into the border property keys in
  /// ResolveCellStyle.
  /// </summary>
  private static Dictionary<BordersLineType, string> borderKeys;
  private static object syncRoot;
  private Worksheet worksheet;
  private List<IListObject> tables;
  /// <summary>
  /// Interleaved rows: entry 2i is table i's first row and entry 2i+1 is its last row, so the array
  /// is ascending only while the tables do not overlap in rows.
  /// </summary>
  private int[] rowBounds;

  static TableRangeIndex()
  {
    tableStyles = (Dictionary<TableBuiltInStyles, TableStyleDefinition>) null;
    sectionKeyFormats = new string[3]
    {
      SheetFinishedEventHandler.b("", 11),
      SheetFinishedEventHandler.b("", 11),
      SheetFinishedEventHandler.b("", 11)
    };
    borderKeys = (Dictionary<BordersLineType, string>) null;
    syncRoot = new object();
    Dictionary<BordersLineType, string> dictionary = new Dictionary<BordersLineType, string>();
    dictionary.Add(BordersLineType.EdgeLeft, SheetFinishedEventHandler.b("", 11));
    dictionary.Add(BordersLineType.EdgeTop, SheetFinishedEventHandler.b("", 11));
    dictionary.Add(BordersLineType.EdgeRight, SheetFinishedEventHandler.b("", 11));
    dictionary.Add(BordersLineType.EdgeBottom, SheetFinishedEventHandler.b("", 11));
    TableRangeIndex.borderKeys = dictionary;
  }

  private TableRangeIndex()
  {
  }

  public static TableRangeIndex Build(Worksheet sheet)
  {
    TableRangeIndex index = new TableRangeIndex();
    index.worksheet = sheet;
    // A null sheet, or one with no list objects, leaves tables null, and ResolveCellStyle then
    // returns every format unchanged.
    if (sheet != null && ((XlsWorksheet) sheet).ListObjects != null && ((ICollection<IListObject>) ((XlsWorksheet) sheet).ListObjects).Count != 0)
    {
      index.tables = new List<IListObject>((IEnumerable<IListObject>) ((XlsWorksheet) sheet).ListObjects);
      // Sorting by first row makes rowBounds ascending, which Array.BinarySearch requires.
      index.tables.Sort(new Comparison<IListObject>(TableRangeIndex.CompareByRow));
      index.rowBounds = new int[index.tables.Count * 2];
      for (int i = 0; i < index.tables.Count; ++i)
      {
        index.rowBounds[i * 2] = index.tables[i].Location.Row;
        index.rowBounds[i * 2 + 1] = index.tables[i].Location.LastRow;
      }
      // Styles are loaded only when some table exists, so ResolveCellStyle never reads the
      // dictionary while it is null.
      TableRangeIndex.LoadStyles(sheet);
    }
    return index;
  }

  private static void LoadStyles(Worksheet sheet)
  {
    // Double-checked locking: the outer test skips the lock once the styles are loaded, and the
    // inner test stops a thread that waited on the lock from loading them again.
    if (TableRangeIndex.tableStyles == null)
    {
      lock (TableRangeIndex.syncRoot)
      {
        if (TableRangeIndex.tableStyles == null)
        {
          Dictionary<TableBuiltInStyles, TableStyleDefinition> styles = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
          try
          {
            // The resource is read from the assembly that defines the sheet's runtime type.
            Assembly assembly = sheet.GetType().Assembly;
            using (Stream manifestResourceStream = assembly.GetManifestResourceStream(SheetFinishedEventHandler.b("", 10)))
            {
              XmlDocument xml = new XmlDocument();
              xml.Load(manifestResourceStream);
              foreach (XmlNode styleNode in xml.DocumentElement.SelectNodes(SheetFinishedEventHandler.b("", 10)))
              {
                XmlElement styleElement = styleNode as XmlElement;
                string attribute = styleElement.GetAttribute(SheetFinishedEventHandler.b("", 10));
                // Enum.Parse throws on a name that is not a TableBuiltInStyles member, and the
                // empty catch below then stops loading at that style.
                TableBuiltInStyles key = (TableBuiltInStyles) Enum.Parse(typeof (TableBuiltInStyles), attribute);
                Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
                foreach (XmlNode sectionNode in styleElement.SelectNodes(SheetFinishedEventHandler.b("", 10)))
                {
                  XmlElement sectionElement = sectionNode as XmlElement;
                  string elementType = sectionElement.GetAttribute(SheetFinishedEventHandler.b("", 10));
                  Dictionary<string, string> values = new Dictionary<string, string>();
                  foreach (XmlNode valueNode in sectionElement.SelectNodes(SheetFinishedEventHandler.b("", 10)))
                  {
                    XmlElement valueElement = valueNode as XmlElement;
                    // If a property name repeats within a section, the last value is kept.
                    values[valueElement.GetAttribute(SheetFinishedEventHandler.b("", 10))] = valueElement.SelectSingleNode(SheetFinishedEventHandler.b("", 10)).Value;
                  }
                  sections[elementType] = values;
                }
                TableStyleDefinition definition = new TableStyleDefinition();
                definition.SetStyle(key);
                definition.SetSections(sections);
                styles[key] = definition;
              }
            }
          }
          catch (Exception)
          {
          }
          // Assigned even after an exception, so styles read before the failure are kept and
          // loading is not attempted again.
          TableRangeIndex.tableStyles = styles;
        }
      }
    }
  }

  public CellFormat ResolveCellStyle(XlsRange range, CellFormat format)
  {
    if (this.tables == null)
      return format;
    // Example with bounds [3,7,10,12]: row 5 is not found, its insertion point is 1, which is odd,
    // so it lies inside table 0. Row 8 gives insertion point 2, which is even, so it lies between
    // tables. Row 10 is found at index 2, which maps to table 1.
    int position = Array.BinarySearch<int>(this.rowBounds, range.Row);
    if (position < 0)
    {
      position = ~position;
      if (position % 2 == 0)
        return format;
    }
    // An exact hit on a first row or a last row maps to that table as well.
    position /= 2;
    IListObject table = this.tables[position];
    if (table.BuiltInTableStyle == TableBuiltInStyles.None)
      return format;
    if (table.Location.Column > range.Column || table.Location.LastColumn < range.Column)
      return format;
    // Tables being non-null means LoadStyles has run, but a style exists here only if the resource
    // defined it.
    TableStyleDefinition definition = TableRangeIndex.tableStyles[table.BuiltInTableStyle];
    CellFormat result = new StyleWrapper(format);
    Dictionary<string, string> properties = new Dictionary<string, string>();
    int rowOffset = range.Row - table.Location.Row;
    List<string> sectionNames = new List<string>();
    // The table's first row uses one section name. Other rows alternate between two names by the
    // parity of their offset, so offset 3 takes the else branch. The table's last row also adds
    // one more name.
    if (rowOffset == 0)
    {
      sectionNames.Add(SheetFinishedEventHandler.b("", 0));
    }
    else
    {
      if (rowOffset % 2 != 1)
        sectionNames.Add(SheetFinishedEventHandler.b("", 0));
      else
        sectionNames.Add(SheetFinishedEventHandler.b("", 0));
      if (range.Row == table.Location.LastRow)
        sectionNames.Add(SheetFinishedEventHandler.b("", 0));
    }
    // Properties from later section names and later key formats overwrite earlier ones in Merge.
    foreach (string sectionName in sectionNames)
    {
      foreach (string keyFormat in TableRangeIndex.sectionKeyFormats)
      {
        string key = string.Format(keyFormat, (object) sectionName);
        if (definition.GetSections().ContainsKey(key))
          this.Merge<string, string>(properties, definition.GetSections()[key]);
      }
    }
    IFont defaultFont = range.Workbook.GetExtendedFormats().GetFormat(range.Workbook.DefaultXFIndex).GetFont();
    // The color is applied only when the cell still uses the default font or its color, so an
    // explicit font color is kept.
    if ((result.GetFont() == defaultFont || result.GetFont().Color == defaultFont.Color) && properties.ContainsKey(SheetFinishedEventHandler.b("", 0)))
      result.GetFont().Color = ColorTranslator.FromHtml(properties[SheetFinishedEventHandler.b("", 0)]);
    if (properties.ContainsKey(SheetFinishedEventHandler.b("", 0)) && properties[SheetFinishedEventHandler.b("", 0)] == SheetFinishedEventHandler.b("", 0))
      result.GetFont().IsBold = true;
    // The style's fill is applied only when the format has no fill pattern of its own.
    if (result.GetFillPattern() == ExcelPatternType.None && properties.ContainsKey(SheetFinishedEventHandler.b("", 0)))
    {
      result.SetFillPattern(ExcelPatternType.Solid);
      result.SetFillColor(ColorTranslator.FromHtml(properties[SheetFinishedEventHandler.b("", 0)]));
    }
    foreach (KeyValuePair<BordersLineType, string> keyValuePair in TableRangeIndex.borderKeys)
    {
      // Edges that already have a line style are left as they are.
      if (result.GetBorders()[keyValuePair.Key].LineStyle != LineStyleType.None)
        continue;
      string key = string.Format(SheetFinishedEventHandler.b("", 0), (object) keyValuePair.Value);
      if (!properties.ContainsKey(key))
        continue;
      string styleKey = string.Format(SheetFinishedEventHandler.b("", 0), (object) keyValuePair.Value);
      string colorKey = string.Format(SheetFinishedEventHandler.b("", 0), (object) keyValuePair.Value);
      // The matching value gives a thin line, and any other value gives a medium one.
      if (properties[styleKey] == SheetFinishedEventHandler.b("", 0))
        result.GetBorders()[keyValuePair.Key].LineStyle = LineStyleType.Thin;
      else
        result.GetBorders()[keyValuePair.Key].LineStyle = LineStyleType.Medium;
      result.GetBorders()[keyValuePair.Key].Color = ColorTranslator.FromHtml(properties[colorKey]);
    }
    return result;
  }

  /// <summary>
  /// Copies every source entry into target, replacing the values of keys that are already present.
  /// </summary>
  private void Merge<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
  {
    foreach (KeyValuePair<TKey, TValue> keyValuePair in source)
      target[keyValuePair.Key] = keyValuePair.Value;
  }

  /// <summary>
  /// Orders tables by ascending first row, giving a negative result when first starts above second.
  /// </summary>
  private static int CompareByRow(IListObject first, IListObject second)
  {
    return first.Location.Row - second.Location.Row;
  }
}
