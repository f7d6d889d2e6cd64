/*
 * Reads shape attributes from a ShapeAttributeReader and stores each one on a ShapeBase through
 * SetShapeProperty under a numeric property id. WriteShapeOptions, WriteShapeFlags,
 * ApplyShapeTextOptions and ReadShapeBounds each turn an attribute or item name into a case index
 * and switch on it; names that are null or not in the table are skipped. Each lookup dictionary is
 * built on first use and kept in a LookupTables field, so later calls reuse it. Helpers split
 * list-valued strings into arrays of points, integers, quads or nested items before storage.
 * WriteShapeRecords walks child elements instead and collects one ShapeBounds per matching child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Collections;

internal partial class ShapeAttributeApplier
{
  /// <summary>
  /// Consumes every remaining attribute on the reader's current element; each recognised name
  /// writes at most a pair of properties, so later attributes with the same name overwrite earlier
  /// ones.
  /// </summary>
  private static void WriteShapeOptions(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
  {
    while (reader.MoveToNextAttribute())
    {
      string value = reader.GetValue();
      string name = reader.GetLocalName();
      if (name == null)
        continue;
      // The name table is built only once, on the first attribute seen by any call, and every
      // later call reuses the cached instance.
      if (LookupTables.ShapeOptionIndex == null)
      {
        Dictionary<string, int> table = new Dictionary<string, int>(12);
        table.Add(ColumnCollection.b("", 15), 0);
        table.Add(ColumnCollection.b("", 15), 1);
        table.Add(ColumnCollection.b("", 15), 2);
        table.Add(ColumnCollection.b("", 15), 3);
        table.Add(ColumnCollection.b("", 15), 4);
        table.Add(ColumnCollection.b("", 15), 5);
        table.Add(ColumnCollection.b("", 15), 6);
        table.Add(ColumnCollection.b("", 15), 7);
        table.Add(ColumnCollection.b("", 15), 8);
        table.Add(ColumnCollection.b("", 15), 9);
        table.Add(ColumnCollection.b("", 15), 10);
        table.Add(ColumnCollection.b("", 15), 11);
        LookupTables.ShapeOptionIndex = table;
      }
      int index;
      // Attributes with names outside the table are ignored rather than reported.
      if (!LookupTables.ShapeOptionIndex.TryGetValue(name, out index))
        continue;
      switch (index)
      {
        case 0:
          ApplyBoolFlag(shape, 507, value);
          break;
        case 1:
          ApplyBoolFlag(shape, 383, value);
          break;
        case 2:
          ApplyBoolFlag(shape, 380, value);
          break;
        case 3:
          ApplyBoolFlag(shape, 378, value);
          break;
        case 4:
          ApplyBoolFlag(shape, 379, value);
          break;
        case 5:
          ApplyBoolFlag(shape, 382, value);
          break;
        case 6:
          ApplyBoolFlag(shape, 381, value);
          break;
        case 7:
          // Missing entries default to zero, so "5" stores 5 under 339 and 0 under 340, and an
          // empty parse stores 0 under both.
          int[] numbers = ParseIntArray(value);
          int first = numbers.Length > 0 ? numbers[0] : 0;
          int second = numbers.Length > 1 ? numbers[1] : 0;
          shape.SetShapeProperty(339, (object) first);
          shape.SetShapeProperty(340, (object) second);
          break;
        case 8:
          shape.SetShapeProperty(344, (object) ValueConverter.ConvertOptionValue(value));
          break;
        case 9:
          ApplyShapeCoordinatePairs(shape, value);
          break;
        case 10:
          ApplyShapeIntegers(shape, value);
          break;
        case 11:
          ApplyShapeQuads(shape, value);
          break;
      }
    }
  }

  /// <summary>
  /// Splits the text on Delimiters and pairs the pieces in order as X then Y, parsing each with
  /// PathDataParser.ParseValue.
  /// </summary>
  private static void ApplyShapeCoordinatePairs(WelriTec.Fields.Shape.ShapeBase shape, string text)
  {
    string[] parts = text.Split(Delimiters);
    // Integer division drops an unpaired trailing piece, so five pieces give two points and the
    // fifth is ignored.
    PointValue[] points = new PointValue[parts.Length / 2];
    for (int i = 0; i < parts.Length / 2; ++i)
      points[i] = new PointValue(PathDataParser.ParseValue(parts[2 * i]), PathDataParser.ParseValue(parts[2 * i + 1]));
    shape.SetShapeProperty(337, (object) points);
  }

  /// <summary>
  /// Keeps one slot per comma-separated piece, so "1,,3" yields three values with the middle one
  /// from ParseIntOrDefault's fallback.
  /// </summary>
  private static void ApplyShapeIntegers(WelriTec.Fields.Shape.ShapeBase shape, string text)
  {
    string[] parts = text.Split(new char[1]{ ',' });
    int[] values = new int[parts.Length];
    for (int i = 0; i < parts.Length; ++i)
      values[i] = ParseIntOrDefault(parts[i]);
    shape.SetShapeProperty(338, (object) values);
  }

  /// <summary>
  /// Each semicolon-separated group becomes one Quad, so "1,2,3,4;5,6" produces two quads.
  /// </summary>
  private static void ApplyShapeQuads(WelriTec.Fields.Shape.ShapeBase shape, string text)
  {
    string[] parts = text.Split(new char[1]{ ';' });
    Quad[] quads = new Quad[parts.Length];
    for (int i = 0; i < quads.Length; ++i)
    {
      string[] fields = parts[i].Split(new char[1]{ ',' });
      Quad quad = new Quad();
      // Only a group with exactly four comma-separated fields is parsed; any other group keeps a
      // default Quad, so the array length always matches the group count.
      if (fields.Length == 4)
      {
        quad.Left = PathDataParser.ParseValue(fields[0]);
        quad.Top = PathDataParser.ParseValue(fields[1]);
        quad.Right = PathDataParser.ParseValue(fields[2]);
        quad.Bottom = PathDataParser.ParseValue(fields[3]);
      }
      quads[i] = quad;
    }
    shape.SetShapeProperty(343, (object) quads);
  }

  private static void WriteShapeFlags(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
  {
    // Both flags start as true before attributes are read, so they stay true unless a matching
    // attribute is passed to ApplyBoolFlag.
    shape.SetShapeProperty(241, (object) true);
    shape.SetShapeProperty(245, (object) true);
    while (reader.MoveToNextAttribute())
    {
      string value = reader.GetValue();
      string name = reader.GetLocalName();
      if (name == null)
        continue;
      if (LookupTables.ShapeFlagIndex == null)
      {
        Dictionary<string, int> table = new Dictionary<string, int>(7);
        table.Add(ColumnCollection.b("", 19), 0);
        table.Add(ColumnCollection.b("", 19), 1);
        table.Add(ColumnCollection.b("", 19), 2);
        table.Add(ColumnCollection.b("", 19), 3);
        table.Add(ColumnCollection.b("", 19), 4);
        table.Add(ColumnCollection.b("", 19), 5);
        table.Add(ColumnCollection.b("", 19), 6);
        LookupTables.ShapeFlagIndex = table;
      }
      int index;
      if (!LookupTables.ShapeFlagIndex.TryGetValue(name, out index))
        continue;
      switch (index)
      {
        case 0:
          ApplyBoolFlag(shape, 241, value);
          break;
        case 1:
          // This attribute's value holds a nested list of named items, which ApplyShapeTextOptions
          // parses and dispatches with its own table.
          ApplyShapeTextOptions(shape, value);
          break;
        case 2:
          ApplyBoolFlag(shape, 245, value);
          break;
        case 3:
          ApplyBoolFlag(shape, 246, value);
          break;
        case 4:
          ApplyBoolFlag(shape, 247, value);
          break;
        case 5:
          ApplyBoolFlag(shape, 249, value);
          break;
        case 6:
          shape.SetShapeProperty(192, (object) value);
          break;
      }
    }
  }

  private static void ApplyShapeTextOptions(WelriTec.Fields.Shape.ShapeBase shape, string text)
  {
    // The text is split into name/value items by ParseItemList, and each item goes through the
    // same lookup-and-switch pattern as the attribute loops.
    EntryItem[] items = ParseItemList(text);
    for (int i = 0; i < items.Length; ++i)
    {
      string value = items[i].GetValue();
      string name = items[i].GetName();
      if (name == null)
        continue;
      if (LookupTables.TextOptionIndex == null)
      {
        Dictionary<string, int> table = new Dictionary<string, int>(14);
        table.Add(ColumnCollection.b("", 12), 0);
        table.Add(ColumnCollection.b("", 12), 1);
        table.Add(ColumnCollection.b("", 12), 2);
        table.Add(ColumnCollection.b("", 12), 3);
        table.Add(ColumnCollection.b("", 12), 4);
        table.Add(ColumnCollection.b("", 12), 5);
        table.Add(ColumnCollection.b("", 12), 6);
        table.Add(ColumnCollection.b("", 12), 7);
        table.Add(ColumnCollection.b("", 12), 8);
        table.Add(ColumnCollection.b("", 12), 9);
        table.Add(ColumnCollection.b("", 12), 10);
        table.Add(ColumnCollection.b("", 12), 11);
        table.Add(ColumnCollection.b("", 12), 12);
        table.Add(ColumnCollection.b("", 12), 13);
        LookupTables.TextOptionIndex = table;
      }
      int index;
      if (!LookupTables.TextOptionIndex.TryGetValue(name, out index))
        continue;
      switch (index)
      {
        case 0:
          // Surrounding quote characters of either kind are stripped, so "\"abc\"" is stored as
          // abc.
          shape.SetShapeProperty(197, (object) value.Trim(new char[2]{ '"', '\'' }));
          break;
        case 1:
          // A value that ParseDoubleOrDefault cannot read falls back to 36 before
          // UnitConverter.ConvertPoints converts it.
          shape.SetShapeProperty(195, (object) UnitConverter.ConvertPoints(ParseDoubleOrDefault(value, 36d)));
          break;
        case 2:
          ApplyFlagByMatch(shape, 251, ColumnCollection.b("", 12), ColumnCollection.b("", 12), value);
          break;
        case 3:
          ApplyFlagByMatch(shape, 250, ColumnCollection.b("", 12), ColumnCollection.b("", 12), value);
          break;
        case 4:
          ApplyFlagByMatch(shape, 254, ColumnCollection.b("", 12), ColumnCollection.b("", 12), value);
          break;
        case 5:
          if (value == null)
            break;
          if (value == ColumnCollection.b("", 12))
            shape.SetShapeProperty(252, (object) true);
          else if (value == ColumnCollection.b("", 12))
            shape.SetShapeProperty(255, (object) true);
          break;
        case 6:
          ApplyFlagByMatch(shape, 253, ColumnCollection.b("", 12), ColumnCollection.b("", 12), value);
          break;
        case 7:
          shape.SetShapeProperty(194, (object) ValueConverter.ConvertTextValue(value));
          break;
        case 8:
          ApplyFlagByMatch(shape, 244, ColumnCollection.b("", 12), ColumnCollection.b("", 12), value);
          break;
        case 9:
          SetIntProperty(shape, 196, value);
          break;
        case 10:
          ApplyBoolFlag(shape, 243, value);
          break;
        case 11:
          ApplyBoolFlag(shape, 240, value);
          break;
        case 12:
          ApplyBoolFlag(shape, 248, value);
          break;
        case 13:
          ApplyBoolFlag(shape, 242, value);
          break;
      }
    }
  }

  private static void WriteShapeRecords(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
  {
    // ArrayList gathers a variable number of records until the reader has no further child; an
    // element with no children stores an empty array.
    ArrayList arrayList = new ArrayList();
    while (reader.ReadToNextChild(ColumnCollection.b("", 16)))
    {
      string name = reader.GetLocalName();
      // Children with the expected name become ShapeBounds records; any other child is skipped in
      // full so the next ReadToNextChild starts after it.
      if (name != null && name == ColumnCollection.b("", 16))
        arrayList.Add((object) ReadShapeBounds(reader));
      else
        reader.Skip();
    }
    // ToArray with the element type returns a typed ShapeBounds array, which is what makes the
    // cast valid.
    ShapeBounds[] records = (ShapeBounds[]) arrayList.ToArray(typeof (ShapeBounds));
    shape.SetShapeProperty(341, (object) records);
  }

  private static ShapeBounds ReadShapeBounds(ShapeAttributeReader reader)
  {
    ShapeBounds bounds = new ShapeBounds();
    // Ranges start at the full int span, so a record with no range attribute stays effectively
    // unbounded on that axis.
    bounds.XMinimum = new CoordinateValue(int.MinValue);
    bounds.XMaximum = new CoordinateValue(int.MaxValue);
    bounds.YMinimum = new CoordinateValue(int.MinValue);
    bounds.YMaximum = new CoordinateValue(int.MaxValue);
    while (reader.MoveToNextAttribute())
    {
      string value = reader.GetValue();
      string name = reader.GetLocalName();
      if (name == null)
        continue;
      if (LookupTables.BoundsIndex == null)
      {
        Dictionary<string, int> table = new Dictionary<string, int>(7);
        table.Add(ColumnCollection.b("", 4), 0);
        table.Add(ColumnCollection.b("", 4), 1);
        table.Add(ColumnCollection.b("", 4), 2);
        table.Add(ColumnCollection.b("", 4), 3);
        table.Add(ColumnCollection.b("", 4), 4);
        table.Add(ColumnCollection.b("", 4), 5);
        table.Add(ColumnCollection.b("", 4), 6);
        LookupTables.BoundsIndex = table;
      }
      int index;
      if (!LookupTables.BoundsIndex.TryGetValue(name, out index))
        continue;
      PointValue point;
      switch (index)
      {
        case 0:
          // The value must hold two comma-separated positions; ParseSizePair reads the first and
          // second field.
          SizePair pair = ParseSizePair(value);
          bounds.PositionX = pair.GetFirst();
          bounds.PositionY = pair.GetSecond();
          break;
        case 1:
          // Presence of the attribute alone sets the switch; its value is not read.
          bounds.IsSwitched = true;
          break;
        case 2:
          bounds.IsPolarSet = true;
          // Cases 2 and 3 both write the centre, so when both appear, the later attribute's centre
          // is kept and both flags stay set.
          point = ParseValuePair(value);
          bounds.CenterX = point.X;
          bounds.CenterY = point.Y;
          break;
        case 3:
          bounds.IsMapSet = true;
          point = ParseValuePair(value);
          bounds.CenterX = point.X;
          bounds.CenterY = point.Y;
          break;
        case 4:
          // Cases 4 and 5 write the same X range, and only their flags differ; case 6 sets the Y
          // range.
          bounds.IsXRangeSet = true;
          point = ParseValuePair(value);
          bounds.XMinimum = point.X;
          bounds.XMaximum = point.Y;
          break;
        case 5:
          bounds.IsRangeSet = true;
          point = ParseValuePair(value);
          bounds.XMinimum = point.X;
          bounds.XMaximum = point.Y;
          break;
        case 6:
          bounds.IsRangeSet = true;
          point = ParseValuePair(value);
          bounds.YMinimum = point.X;
          bounds.YMaximum = point.Y;
          break;
      }
    }
    return bounds;
  }

  private static SizePair ParseSizePair(string text)
  {
    // Expects at least one comma: text with a single field has no strArray[1], and indexing it
    // throws IndexOutOfRangeException. Fields after the second are ignored.
    string[] strArray = text.Split(new char[1]
    {
      ','
    });
    return new SizePair(ParseHandlePosition(strArray[0]), ParseHandlePosition(strArray[1]));
  }

  private static PointValue ParseValuePair(string text)
  {
    string[] strArray = text.Split(new char[1]
    {
      ','
    });
    // For "10,20" the first field becomes X and the second Y, each parsed by ParseOffsetValue; as
    // in ParseSizePair, a value with no comma throws.
    return new PointValue(ParseOffsetValue(strArray[0]), ParseOffsetValue(strArray[1]));
  }
}
