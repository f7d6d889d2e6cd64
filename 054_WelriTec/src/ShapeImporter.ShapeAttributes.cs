/*
 * Reads shape style entries from a DocumentReader or from style text and writes them onto a
 * ShapeBase through numbered calls to __n5feceb66ffc86f38d952786c. Each reading loop maps an entry
 * name to a case index through a static dictionary in LookupTables. It then hands the value to a
 * helper that splits it on separators and converts the pieces into arrays or pairs.
 * ApplyShapeAttributes passes list values to ApplyPointPairs, ApplyIntegerList and ApplyInsetList,
 * and ApplyShapeProperties passes one entry's text to ApplyShapeStyleText. ApplyShapeEntries
 * collects one EdgeFlags per "pt" element through ReadShapeGeometry. Null or unknown names are
 * skipped, so those entries leave the shape unchanged.
 */
using System.Collections;
internal partial class ShapeImporter
{
    /// <summary>
    /// Applies the CSS style property values to the specified shape.
    /// </summary>
    /// <param name="shape">The shape to which the style properties will be applied.</param>
    /// <param name="reader">The style property values list.</param>
    private static void ApplyShapeAttributes(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
      // Each pass reads one entry, the value from jhn before the name from jhl, as every reader
      // loop here does; the loop ends when reader.jhw() returns false.
      while (reader.jhw())
      {
        string value = reader.jhn();
        string name = reader.jhl();
        // A null name is skipped before the lookup, since Dictionary.TryGetValue throws
        // ArgumentNullException on a null key.
        if (name == null)
          continue;
        // The table is built only on the first call and kept in the static LookupTables.aibp for
        // later calls; it uses the default comparer, so matching is case sensitive and "Height"
        // finds no entry.
        if (LookupTables.aibp == null)
          LookupTables.aibp = new System.Collections.Generic.Dictionary<string, int>(12)
          {
            {
              "height",
              0
            },
            {
              "width",
              1
            },
            {
              "left",
              2
            },
            {
              "top",
              3
            },
            {
              "position",
              4
            },
            {
              "rotation",
              5
            },
            {
              "A_0",
              6
            },
            {
              "z-index",
              7
            },
            {
              "visibility",
              8
            },
            {
              "cliptop",
              9
            },
            {
              "clipleft",
              10
            },
            {
              "clipright",
              11
            }
          };
        int num1;
        // Names missing from the table are ignored and set nothing on the shape.
        if (!LookupTables.aibp.TryGetValue(name, out num1))
          continue;
        // Cases 0 to 6 pass the raw value to SetBooleanAttribute, each with its own attribute
        // number; cases 7 and 8 parse here; cases 9 to 11 hand list values to the helpers below.
        switch (num1)
        {
          case 0:
            ShapeImporter.SetBooleanAttribute(shape, 507, value);
            continue;
          case 1:
            ShapeImporter.SetBooleanAttribute(shape, 383, value);
            continue;
          case 2:
            ShapeImporter.SetBooleanAttribute(shape, 380, value);
            continue;
          case 3:
            ShapeImporter.SetBooleanAttribute(shape, 378, value);
            continue;
          case 4:
            ShapeImporter.SetBooleanAttribute(shape, 379, value);
            continue;
          case 5:
            ShapeImporter.SetBooleanAttribute(shape, 382, value);
            continue;
          case 6:
            ShapeImporter.SetBooleanAttribute(shape, 381, value);
            continue;
          case 7:
            // Only the first two parsed numbers are used and a missing one becomes 0, so a single
            // number 4 stores 4 under 339 and 0 under 340, while a third number is ignored.
            int[] numArray = ShapeImporter.ParseRoundedInts(value);
            int num2 = numArray.Length > 0 ? numArray[0] : 0;
            int num3 = numArray.Length > 1 ? numArray[1] : 0;
            shape.__n5feceb66ffc86f38d952786c(339, num2);
            shape.__n5feceb66ffc86f38d952786c(340, num3);
            continue;
          case 8:
            // The value is converted by ShapeEnumConverter.ParseConnectionSiteType before it is
            // stored under 344.
            shape.__n5feceb66ffc86f38d952786c(344, ShapeEnumConverter.ParseConnectionSiteType(value));
            continue;
          case 9:
            ShapeImporter.ApplyPointPairs(shape, value);
            continue;
          case 10:
            ShapeImporter.ApplyIntegerList(shape, value);
            continue;
          case 11:
            ShapeImporter.ApplyInsetList(shape, value);
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Applies the list of coordinate pairs to the specified shape.
    /// </summary>
    /// <param name="shape">The shape to which the coordinates will be applied.</param>
    /// <param name="value">The coordinate list value.</param>
    private static void ApplyPointPairs(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
      // Integer division pairs the pieces and drops an odd last one, so five pieces give two
      // points and a single piece gives an empty array.
      string[] strArray1 = value.Split(ShapeImporter.PairSeparators);
      PathPoint2[] points = new PathPoint2[strArray1.Length / 2];
      for (int index = 0; index < strArray1.Length / 2; ++index)
      {
        // Point i takes pieces 2i and 2i+1, so pieces alternate first and second coordinate, each
        // read by SpecFormatter.ParseOffset.
        points[index] = new PathPoint2(SpecFormatter.ParseOffset(strArray1[2 * index]), SpecFormatter.ParseOffset(strArray1[2 * index + 1]));
      }
      // The array is passed under 337 even when it holds no points.
      shape.__n5feceb66ffc86f38d952786c(337, points);
    }

    /// <summary>
    /// Applies the comma separated list of integers to the specified shape.
    /// </summary>
    /// <param name="shape">The shape to which the list will be applied.</param>
    /// <param name="value">The attribute value.</param>
    private static void ApplyIntegerList(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
      // There is one entry per comma-separated piece, each converted by ParseIntOrZero, so "3,x,7"
      // yields a three-element array; the length always equals the piece count.
      string[] strArray = value.Split(new char[1]
      {
        ','
      });
      int[] numArray = new int[strArray.Length];
      for (int index = 0; index < strArray.Length; ++index)
        numArray[index] = ShapeImporter.ParseIntOrZero(strArray[index]);
      shape.__n5feceb66ffc86f38d952786c(338, numArray);
    }

    /// <summary>
    /// Adds the shape rectangular margins on the shape's properties.
    /// </summary>
    /// <param name="shape">The shape to which the style RECT values will be applied.</param>
    /// <param name="value">The value.</param>
    private static void ApplyInsetList(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
      // Semicolons separate groups and commas separate the four values inside a group, so
      // "1,2,3,4;5,6" yields two StoreGroup entries.
      string[] strArray1 = value.Split(new char[1]
      {
        ';'
      });
      StoreGroup[] rects = new StoreGroup[strArray1.Length];
      for (int index = 0; index < strArray1.Length; ++index)
      {
        string[] strArray2 = strArray1[index].Split(new char[1]
        {
          ','
        });
        StoreGroup rect = new StoreGroup();
        // A group without exactly four pieces keeps a freshly constructed StoreGroup, so in that
        // example the second entry has no bucket parsed, yet the array still has one entry per
        // group.
        if (strArray2.Length == 4)
        {
          // The four pieces go in order to HeadBucket, BodyBucket, TailBucket and FooterBucket,
          // each read by SpecFormatter.ParseOffset.
          rect.HeadBucket = SpecFormatter.ParseOffset(strArray2[0]);
          rect.BodyBucket = SpecFormatter.ParseOffset(strArray2[1]);
          rect.TailBucket = SpecFormatter.ParseOffset(strArray2[2]);
          rect.FooterBucket = SpecFormatter.ParseOffset(strArray2[3]);
        }
        rects[index] = rect;
      }
      shape.__n5feceb66ffc86f38d952786c(343, rects);
    }

    /// <summary>
    /// Applies the relative positioning attribute to the specified shape.
    /// </summary>
    /// <param name="shape">The shape.</param>
    /// <param name="reader">The style property values list.</param>
    private static void ApplyShapeProperties(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
      // 241 and 245 get true before any entry is read; the "position" and "procedure-alt-text"
      // entries later pass their own values for those same numbers, so these start values stay in
      // effect only when those entries are absent.
      shape.__n5feceb66ffc86f38d952786c(241, true);
      shape.__n5feceb66ffc86f38d952786c(245, true);
      while (reader.jhw())
      {
        string value = reader.jhn();
        string name = reader.jhl();
        if (name == null)
          continue;
        // Built once like aibp; here "left" is not a single value but style text that
        // ApplyShapeStyleText splits into its own items.
        if (LookupTables.aibq == null)
          LookupTables.aibq = new System.Collections.Generic.Dictionary<string, int>(7)
          {
            {
              "position",
              0
            },
            {
              "left",
              1
            },
            {
              "procedure-alt-text",
              2
            },
            {
              "top",
              3
            },
            {
              "width",
              4
            },
            {
              "height",
              5
            },
            {
              "z-index",
              6
            }
          };
        int num1;
        if (!LookupTables.aibq.TryGetValue(name, out num1))
          continue;
        switch (num1)
        {
          case 0:
            ShapeImporter.SetBooleanAttribute(shape, 241, value);
            continue;
          case 1:
            ShapeImporter.ApplyShapeStyleText(shape, value);
            continue;
          case 2:
            ShapeImporter.SetBooleanAttribute(shape, 245, value);
            continue;
          case 3:
            ShapeImporter.SetBooleanAttribute(shape, 246, value);
            continue;
          case 4:
            ShapeImporter.SetBooleanAttribute(shape, 247, value);
            continue;
          case 5:
            ShapeImporter.SetBooleanAttribute(shape, 249, value);
            continue;
          case 6:
            // The z-index value is stored under 192 as the raw string, unlike
            // ApplyShapeAttributes, which parses it into two numbers.
            shape.__n5feceb66ffc86f38d952786c(192, value);
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Applies the style text entries to the specified shape.
    /// </summary>
    /// <param name="shape">The shape to which the style entries will be applied.</param>
    /// <param name="text">The style text.</param>
    private static void ApplyShapeStyleText(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
      // ParseItemList yields NameValue items that are visited in order, so when a name occurs
      // twice the later item is applied last.
      NameValue[] items = ShapeImporter.ParseItemList(text);
      for (int index = 0; index < items.Length; ++index)
      {
        string value = items[index].GetValue();
        string name = items[index].GetName();
        if (name == null)
          continue;
        if (LookupTables.aibr == null)
          LookupTables.aibr = new System.Collections.Generic.Dictionary<string, int>(14)
          {
            {
              "",
              0
            },
            {
              "",
              1
            },
            {
              "",
              2
            },
            {
              "",
              3
            },
            {
              "",
              4
            },
            {
              "",
              5
            },
            {
              "",
              6
            },
            {
              "",
              7
            },
            {
              "",
              8
            },
            {
              "",
              9
            },
            {
              "",
              10
            },
            {
              "",
              11
            },
            {
              "",
              12
            },
            {
              "",
              13
            }
          };
        int num;
        if (!LookupTables.aibr.TryGetValue(name, out num))
          continue;
        switch (num)
        {
          case 0:
            // Trim removes every leading and trailing double or single quote in any mix, so "'x\""
            // becomes x before it is stored under 197.
            shape.__n5feceb66ffc86f38d952786c(197, value.Trim(new char[2]
            {
              '"',
              '\''
            }));
            continue;
          case 1:
            // 36.0 is the default handed to ParseDoubleOrDefault, and the resulting double goes
            // through UnitConverter.DoubleToFixed before it is stored under 195.
            shape.__n5feceb66ffc86f38d952786c(195, UnitConverter.DoubleToFixed(ShapeImporter.ParseDoubleOrDefault(value, 36.0)));
            continue;
          case 2:
            ShapeImporter.SetFlagByMatch(shape, 251, "", "", value);
            continue;
          case 3:
            ShapeImporter.SetFlagByMatch(shape, 250, "", "", value);
            continue;
          case 4:
            ShapeImporter.SetFlagByMatch(shape, 254, "", "", value);
            continue;
          case 5:
            // A null value sets neither 252 nor 255.
            if (value == null)
              continue;
            if (value == "")
              shape.__n5feceb66ffc86f38d952786c(252, true);
            else if (value == "")
              shape.__n5feceb66ffc86f38d952786c(255, true);
            continue;
          case 6:
            ShapeImporter.SetFlagByMatch(shape, 253, "", "", value);
            continue;
          case 7:
            // ShapeEnumConverter.ParseTextPathAlignment converts the value before it is stored
            // under 194.
            shape.__n5feceb66ffc86f38d952786c(194, ShapeEnumConverter.ParseTextPathAlignment(value));
            continue;
          case 8:
            ShapeImporter.SetFlagByMatch(shape, 244, "", "", value);
            continue;
          case 9:
            ShapeImporter.SetParsedAttribute(shape, 196, value);
            continue;
          case 10:
            ShapeImporter.SetBooleanAttribute(shape, 243, value);
            continue;
          case 11:
            ShapeImporter.SetBooleanAttribute(shape, 240, value);
            continue;
          case 12:
            ShapeImporter.SetBooleanAttribute(shape, 248, value);
            continue;
          case 13:
            ShapeImporter.SetBooleanAttribute(shape, 242, value);
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Applies the CSS style property values to the specified shape.
    /// </summary>
    /// <param name="shape">The shape to which the style properties will be applied.</param>
    /// <param name="reader">The style property values list.</param>
    private static void ApplyShapeEntries(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
      // The ArrayList gathers one EdgeFlags per "pt" element in reading order, and the loop runs
      // while reader.jht("pt") returns true.
      ArrayList list = new ArrayList();
      while (reader.jht("pt"))
      {
        string name = reader.jhl();
        // Only entries named "pt" go to ReadShapeGeometry; any other name is passed over by
        // calling jht with no argument.
        if (name == "pt")
          list.Add(ShapeImporter.ReadShapeGeometry(reader));
        else
          reader.jht();
      }
      // ToArray(typeof(EdgeFlags)) turns the list into a typed EdgeFlags[]; with no "pt" entries
      // the empty array is still stored under 341.
      EdgeFlags[] states = (EdgeFlags[]) list.ToArray(typeof (EdgeFlags));
      shape.__n5feceb66ffc86f38d952786c(341, states);
    }

    /// <summary>
    /// Gets the point, having parameter for the specified attribute value.
    /// </summary>
    /// <param name="reader">The style property values list.</param>
    /// <returns>Returns the specified point with various parameter.</returns>
    private static EdgeFlags ReadShapeGeometry(DocumentReader reader)
    {
      // LeftEdge and InsideEdge start at int.MinValue and RightEdge and OutsideEdge at
      // int.MaxValue, so a point without polar entries keeps the widest range; TopEdge and
      // BottomEdge get no start value here.
      EdgeFlags state = new EdgeFlags();
      state.LeftEdge = new TitledValue(int.MinValue);
      state.RightEdge = new TitledValue(int.MaxValue);
      state.InsideEdge = new TitledValue(int.MinValue);
      state.OutsideEdge = new TitledValue(int.MaxValue);
      while (reader.jhw())
      {
        string value = reader.jhn();
        string name = reader.jhl();
        if (name == null)
          continue;
        if (LookupTables.aibs == null)
          LookupTables.aibs = new System.Collections.Generic.Dictionary<string, int>(7)
          {
            {
              "from",
              0
            },
            {
              "cp1",
              1
            },
            {
              "cp2",
              2
            },
            {
              "to",
              3
            },
            {
              "from-polar",
              4
            },
            {
              "cp1-polar",
              5
            },
            {
              "cp2-polar",
              6
            }
          };
        int num;
        if (!LookupTables.aibs.TryGetValue(name, out num))
          continue;
        // Later entries overwrite earlier ones. cp2 and to write the same TopEdge and BottomEdge
        // pair, and from-polar and cp1-polar write the same LeftEdge and RightEdge pair, so when
        // both are present the one read last decides. cp1 only sets Selected and does not read its
        // value.
        PathPoint2 point;
        switch (num)
        {
          case 0:
            // Only "from" goes through ParseCoordinatePair, filling PrimaryOptions and
            // SecondaryOptions; every other pair goes through ParseRangePair.
            ShapeOffset offset = ShapeImporter.ParseCoordinatePair(value);
            state.PrimaryOptions = offset.GetFirst();
            state.SecondaryOptions = offset.GetSecond();
            continue;
          case 1:
            state.Selected = true;
            continue;
          case 2:
            state.Visible = true;
            point = ShapeImporter.ParseRangePair(value);
            state.TopEdge = point.GetFirst();
            state.BottomEdge = point.GetSecond();
            continue;
          case 3:
            state.Highlighted = true;
            point = ShapeImporter.ParseRangePair(value);
            state.TopEdge = point.GetFirst();
            state.BottomEdge = point.GetSecond();
            continue;
          case 4:
            state.Hidden = true;
            point = ShapeImporter.ParseRangePair(value);
            state.LeftEdge = point.GetFirst();
            state.RightEdge = point.GetSecond();
            continue;
          case 5:
            state.Locked = true;
            point = ShapeImporter.ParseRangePair(value);
            state.LeftEdge = point.GetFirst();
            state.RightEdge = point.GetSecond();
            continue;
          case 6:
            state.Locked = true;
            point = ShapeImporter.ParseRangePair(value);
            state.InsideEdge = point.GetFirst();
            state.OutsideEdge = point.GetSecond();
            continue;
          default:
            continue;
        }
      }
      return state;
    }

    /// <summary>
    /// Gets the offset parsed from the specified comma separated value.
    /// </summary>
    /// <param name="value">The attribute value.</param>
    /// <returns>Returns the converted value of the specified value.</returns>
    private static ShapeOffset ParseCoordinatePair(string value)
    {
      // The value needs at least one comma, since otherwise strArray[1] throws
      // IndexOutOfRangeException; pieces after the second are ignored, so "10,20,30" reads only
      // ParseTypedValue("10") and ParseTypedValue("20").
      string[] strArray = value.Split(new char[1]{ ',' });
      return new ShapeOffset(ShapeImporter.ParseTypedValue(strArray[0]), ShapeImporter.ParseTypedValue(strArray[1]));
    }

    /// <summary>
    /// Gets the point parsed from the specified comma separated value.
    /// </summary>
    /// <param name="value">The attribute value.</param>
    /// <returns>Returns the converted point from string value.</returns>
    private static PathPoint2 ParseRangePair(string value)
    {
      // Uses the same split rule and the same one-comma precondition as ParseCoordinatePair, but
      // reads each piece with ParseLength.
      string[] strArray = value.Split(new char[1]{ ',' });
      return new PathPoint2(ShapeImporter.ParseLength(strArray[0]), ShapeImporter.ParseLength(strArray[1]));
    }
}
