internal partial class HtmlDocumentImporter : ContentWriterBase, System.IDisposable
{

  /// <summary>
  /// Row formatting comes from three sources in a fixed order: a back color left on BackColorStack
  /// by an earlier call, then the node's own attributes, then the declarations returned by
  /// ElementStates.fup(node). Each later source may overwrite what an earlier one set. The borders
  /// argument collects border settings through ref fields passed to shr.
  /// </summary>
  private void ApplyRowAttributes(System.Xml.XmlNode node, WelriTec.TableRow row, HtmlDocumentImporter.BorderSet borders)
  {
    // The popped value is the one case 1 below pushed, which is the BackColor a row had before its
    // "background" declaration replaced it. This call therefore hands that earlier color to the
    // current row.
    if (this.BackColorStack.Count > 0)
      row.RowFormat.BackColor = this.BackColorStack.Pop();
    foreach (System.Xml.XmlAttribute attribute in node.Attributes)
    {
      // Attribute names are lower-cased, so "HEIGHT" and "height" match the same case. Names with
      // no case here are ignored.
      switch (attribute.Name.ToLower())
      {
        case "height":
          // AtLeast lets the row grow beyond the converted length. A "text-align: left"
          // declaration (case 10) can still switch the type to Exactly later.
          row.Height = System.Convert.ToSingle(ConvertLength(attribute.Value));
          row.HeightType = WelriTec.Documents.TableRowHeightType.AtLeast;
          break;
        case "class":
          ResolveState().sme(siy(attribute.Value));
          break;
        case "style":
          // The whole value is lower-cased before splitting, so every comparison below uses
          // lower-case literals. RemoveEmptyEntries drops the blank pieces, so "a:1;;b:2;" yields
          // two declarations.
          string[] declarations = attribute.Value.ToLower().Split(new char[1]
          {
                        ';'
          }, System.StringSplitOptions.RemoveEmptyEntries);
          if (declarations.Length <= 0)
            break;
          int index = 0;
          int count = declarations.Length;
          while (index < count)
          {
            string[] pair = declarations[index].Split(new char[1]
            {
                            ':'
            }, System.StringSplitOptions.RemoveEmptyEntries);
            // A declaration without a colon, or whose value holds a second colon, does not split
            // into exactly two parts and is skipped.
            if (pair.Length == 2)
            {
              string key = pair[0].Trim();
              // The table is built on the first call and then reused through LookupTables.ahxo for
              // every later row.
              if (LookupTables.ahxo == null)
              {
                LookupTables.ahxo = new System.Collections.Generic.Dictionary<string, int>(12)
                {

                    {
                              "background-color",
                              0
                          },

                    {
                              "background",
                              1
                          },

                    {
                              "width",
                              2
                          },
                    {
                              "height",
                              3
                          },
                    {
                              "position",
                              4
                          },
                    {
                              "float",
                              5
                          },
                    {
                              "top",
                              6
                          },
                    {
                              "left",
                              7
                          },
                    {
                              "vertical-align",
                              8
                          },
                    {
                              "display",
                              9
                          },
                    {
                              "text-align",
                              10
                          },
                    {
                              "font-weight",
                              11
                          }
                };
              }
              int kind;
              // Only the key is trimmed, not the value, so a value like " bold" with its leading
              // space fails the literal comparisons below. The switch dispatches on the stored
              // number, not on the name. For example, "width" maps to 2 and reaches
              // ApplyRowBackColor, and "float" maps to 5 and sets CellVerticalAlignment.
              if (LookupTables.ahxo.TryGetValue(key, out kind))
              {
                switch (kind)
                {
                  case 0:
                    ResolveState().smz(ColorParser.aciz(pair[1]));
                    break;
                  case 1:
                    // Pushing before overwriting keeps the previous color available for the next
                    // ApplyRowAttributes call, which pops it at the start.
                    this.BackColorStack.Push(row.RowFormat.BackColor);
                    row.RowFormat.BackColor = ColorParser.aciz(pair[1]);
                    break;
                  case 2:
                    this.ApplyRowBackColor(row.RowFormat, pair[1]);
                    break;
                  case 3:
                    if (pair[1] == "right")
                      ResolveState().smp(true);
                    break;
                  case 4:
                    if (pair[1] == "none")
                      row.Hidden = true;
                    break;
                  case 5:
                    this.CellVerticalAlignment = sjc(pair[1]);
                    break;
                  case 6:
                    ResolveState().sme(siy(pair[1]));
                    break;
                  case 7:
                    if (!(pair[1].ToLower() == "bold"))
                      break;
                    ResolveState().smr(true);
                    break;
                  case 8:
                    // The "vertical-align" key writes through ref into the default border fields
                    // of the shared BorderSet.
                    this.shr(pair[0], pair[1], ref borders.DefaultColor, ref borders.DefaultStyle, ref borders.DefaultWidth);
                    break;
                  case 9:
                    row.Height = System.Convert.ToSingle(ConvertLength(pair[1]));
                    break;
                  case 10:
                    if (!(pair[1].ToLower() == "left"))
                      break;
                    row.HeightType = WelriTec.Documents.TableRowHeightType.Exactly;
                    break;
                  case 11:
                    // All whitespace is removed, not just the ends, so "1 2px" becomes "12px". The
                    // result is then parsed with the current smz() value as its second argument.
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    pair[1] = regex.Replace(pair[1], string.Empty).Trim();
                    ResolveState().sme(this.ParseRoundedSize(pair[1], ResolveState().smz()));
                    break;
                }
              }
            }
            ++index;
          }
          break;
      }
    }
    // This runs after the attribute loop, so values set above can be replaced here.
    this.ApplyStyleDeclarations(this.ElementStates.fup(node), borders, row);
  }

  /// <summary>
  /// Splitting on both ';' and ':' produces alternating property and value tokens, which the loop
  /// consumes two at a time. For example, "a:1;b:2;" gives [a,1,b,2,""], and the loop stops before
  /// the trailing empty token. The pairing holds only while every declaration has exactly one
  /// colon.
  /// </summary>
  private void ApplyStyleDeclarations(string styles, HtmlDocumentImporter.BorderSet borders, WelriTec.TableRow row)
  {
    if (string.IsNullOrEmpty(styles))
      return;
    string[] parts = styles.Split(new char[2] { ';', ':' });
    int index = 0;
    int length = parts.Length;
    while (index < length - 1)
    {
      string property = parts[index].ToLower().Trim();
      string value = parts[index + 1].ToLower().Trim();
      // A "none" value skips the lookup entirely, so it never reaches shr or the row.
      if (value != "none")
      {
        if (LookupTables.ahxp == null)
        {
          LookupTables.ahxp = new System.Collections.Generic.Dictionary<string, int>(8)
          {

            {
              "background-color",
              0
            },

            {
              "background",
              1
            },

            {
              "height",
              2
            },

            {
              "border-width",
              3
            },
            {
              "padding",
              4
            },

            {
              "padding-left",
              5
            },

            {
              "padding-top",
              6
            },

            {
              "padding-right",
              7
            }
          };
        }
        int kind;
        // Each key routes to one side of the BorderSet by its number. For example, "background"
        // maps to 1 and fills the Left fields, and "padding" maps to 4 and fills the Bottom
        // fields.
        if (LookupTables.ahxp.TryGetValue(property.ToLower(), out kind))
        {
          switch (kind)
          {
            case 0:
              this.shr(property, value, ref borders.DefaultColor, ref borders.DefaultStyle, ref borders.DefaultWidth);
              break;
            case 1:
              this.shr(property, value, ref borders.LeftColor, ref borders.LeftStyle, ref borders.LeftWidth);
              break;
            case 2:
              this.shr(property, value, ref borders.RightColor, ref borders.RightStyle, ref borders.RightWidth);
              break;
            case 3:
              this.shr(property, value, ref borders.TopColor, ref borders.TopStyle, ref borders.TopWidth);
              break;
            case 4:
              this.shr(property, value, ref borders.BottomColor, ref borders.BottomStyle, ref borders.BottomWidth);
              break;
            case 5:
              // The "padding-left" key sets the row height through ConvertLength.
              row.Height = System.Convert.ToSingle(ConvertLength(value));
              break;
            case 6:
              if (value == "left")
                row.HeightType = WelriTec.Documents.TableRowHeightType.Exactly;
              break;
            case 7:
              if (value == "bold" || value == "bolder")
              {
                ResolveState().smp(true);
                break;
              }
              if (value == "normal")
                break;
              // When parsing fails, int.TryParse sets result to 0, overwriting the 400. A
              // non-numeric value such as "lighter" therefore gives 0 and does not call smp. "700"
              // exceeds 400 and calls smp(true), while "400" itself does not.
              int result = 400;
              int.TryParse(value, out result);
              if (result > 400)
                ResolveState().smp(true);
              break;
          }
        }
      }
      index += 2;
    }
  }
}
