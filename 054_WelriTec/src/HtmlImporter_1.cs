/*
 * Translates HTML table and row markup into table formatting in the document model. ParseRowStyle
 * splits an inline style string into name/value pairs. It sends each known name either to
 * ParseCellStyle, which fills one side's color, style and width in a BorderSettings, or to the row
 * height. ApplyTableAttributes works on the table at the top of tableStack and walks the element's
 * attributes to set padding, spacing, background, alignment and preferred width. It then hands the
 * resolved style text to ApplyStyleAttribute and finally writes the gathered borders into the row
 * format. Both methods build their name-to-index dictionaries on first use and keep them in static
 * fields of LookupTables.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;
using System.Xml;
using System.Drawing;
using WelriTec.Documents;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    /// <summary>
    /// Does nothing when style is null or empty, and skips unknown names and empty values.
    /// </summary>
    private void ParseRowStyle(string style, HtmlImporter.BorderSettings borders, TableRow row)
    {
        if (string.IsNullOrEmpty(style))
            return;

        // Splitting on both separators gives alternating names and values, so
        // "height:12pt;width:50" becomes four parts read as pairs at 0 and 2. A trailing ";" adds
        // one empty part, which the count - 1 bound skips.
        string[] parts = style.Split(new char[] { ';', ':' });
        int count = parts.Length;
        for (int i = 0; i < count - 1; i += 2)
        {
            string name = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            if (value == "")
                continue;

            // Built on the first call and reused by later calls. Names are looked up after
            // lower-casing and trimming.
            if (LookupTables.afwf == null)
            {
                Dictionary<string, int> tmp = new Dictionary<string, int>(7);
                tmp.Add("align",0);
                tmp.Add("color",1);
                tmp.Add("hspace",2);
                tmp.Add("noshade",3);
                tmp.Add("size",4);
                tmp.Add("height",5);
                tmp.Add("width",6);
                LookupTables.afwf = tmp;
            }
            int num = 0;
            if (!LookupTables.afwf.TryGetValue(name, out num))
                continue;

            switch (num)
            {
                case 0:
                    // Each border case passes a different side's fields by ref, so ParseCellStyle
                    // writes straight into the BorderSettings the caller passed in.
                    this.ParseCellStyle(name, value, ref borders.AllColor, ref borders.AllStyle, ref borders.AllWidth);
                    break;
                case 1:
                    this.ParseCellStyle(name, value, ref borders.LeftColor, ref borders.LeftStyle, ref borders.LeftWidth);
                    break;
                case 2:
                    this.ParseCellStyle(name, value, ref borders.RightColor, ref borders.RightStyle, ref borders.RightWidth);
                    break;
                case 3:
                    this.ParseCellStyle(name, value, ref borders.TopColor, ref borders.TopStyle, ref borders.TopWidth);
                    break;
                case 4:
                    this.ParseCellStyle(name, value, ref borders.BottomColor, ref borders.BottomStyle, ref borders.BottomWidth);
                    break;
                case 5:
                    row.Height = Convert.ToSingle(NormalizeMeasure(value));
                    break;
                case 6:
                    if (value == "")
                    {
                        row.HeightType = TableRowHeightType.Exactly;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Needs a table already pushed on tableStack. With an empty stack or a null top entry it
    /// returns without touching borders or bitTables.
    /// </summary>
    private void ApplyTableAttributes(System.Xml.XmlNode node, HtmlImporter.BitTables bitTables, HtmlImporter.BorderSettings borders)
    {
        Table stackTable = null;
        if (this.tableStack.Count > 0)
            stackTable = this.tableStack.Peek();
        if (stackTable == null)
            return;

        RowFormat newFormat = stackTable.TableFormat;
        XmlAttribute styleAttribute = null;
        bool hasBorder = false;
        Color borderColor = Color.Empty;
        // Attribute names are lower-cased before lookup, so BORDER and border take the same case.
        foreach (XmlAttribute attr in node.Attributes)
        {
            int num = 0;
            if (LookupTables.afwg == null)
            {
                Dictionary<string, int> tmp = new Dictionary<string, int>(11);
                tmp.Add("border",0);
                tmp.Add("bordercolor",1);
                tmp.Add("cellpadding",2);
                tmp.Add("cellspacing",3);
                tmp.Add("height",4);
                tmp.Add("valign",5);
                tmp.Add("background",6);
                tmp.Add("bgcolor",7);
                tmp.Add("align",8);
                tmp.Add("width",9);
                tmp.Add("direction",10);
                LookupTables.afwg = tmp;
            }
            if (LookupTables.afwg.TryGetValue(attr.Name.ToLower(), out num))
            {
                switch (num)
                {
                    case 0:
                        borders.ParseBorders(attr.Name, attr.Value);
                        hasBorder = true;
                        // A zero width after parsing marks all sides with the -1 sentinel, no
                        // style and an empty color, and the bordercolor step below checks for that
                        // sentinel. A nonzero width with no parsed style becomes Outset.
                        if (borders.AllWidth == 0f)
                        {
                            borders.AllWidth = -1f;
                            borders.AllStyle = BorderStyle.None;
                            borders.AllColor = Color.Empty;
                        }
                        else if (borders.AllStyle == BorderStyle.None)
                        {
                            borders.AllStyle = BorderStyle.Outset;
                        }
                        break;
                    case 1:
                        borderColor = ColorParser.ewr(attr.Value);
                        break;
                    case 2:
                        newFormat.Paddings.All = Convert.ToSingle(NormalizeMeasure(attr.Value));
                        break;
                    case 3:
                        newFormat.CellSpacingEx = Convert.ToSingle(NormalizeMeasure(attr.Value));
                        break;
                    case 4:
                        // Only remembered here. It is passed to ApplyStyleAttribute after the
                        // loop, together with the style text.
                        styleAttribute = attr;
                        break;
                    case 5:
                        this.ApplyRowShading(newFormat, attr.Value);
                        break;
                    // background and bgcolor share one path: the color from ColorParser.ewr
                    // becomes the format's BackColor and the current element's highlight color.
                    case 6:
                    case 7:
                        newFormat.BackColor = ColorParser.ewr(attr.Value);
                        this.GetOrCreateCurrentElement().SetHighlightColor(newFormat.BackColor);
                        break;
                    case 8:
                        // Any value other than center, right or left leaves the alignment
                        // unchanged.
                        if (attr.Value.ToLower() == "center")
                        {
                            stackTable.TableFormat.HorizontalAlignment = RowAlignment.Center;
                        }
                        else if (attr.Value.ToLower() == "right")
                        {
                            stackTable.TableFormat.HorizontalAlignment = RowAlignment.Right;
                        }
                        else if (attr.Value.ToLower() == "left")
                        {
                            stackTable.TableFormat.HorizontalAlignment = RowAlignment.Left;
                        }
                        break;
                    case 9:
                        // An empty width makes the table auto-sized with a zero preferred width.
                        if (attr.Value.ToLower() == "")
                        {
                            stackTable.TableFormat.IsAutoResized = true;
                            stackTable.PreferredTableWidth.aewq(FtsWidth.Auto);
                            stackTable.PreferredTableWidth.aewq(0f);
                        }
                        else if (attr.Value.Contains("%"))
                        {
                            stackTable.PreferredTableWidth.aewq(FtsWidth.Percentage);
                            stackTable.PreferredTableWidth.aewq(Convert.ToSingle(attr.Value.Replace("%", string.Empty)));
                            stackTable.TableFormat.IsAutoResized = false;
                            this.ApplyTableWidth(stackTable);
                        }
                        else
                        {
                            // Any other value is treated as a measure. It becomes
                            // bitTables.MaxWidth and, multiplied by 20, the Point-typed preferred
                            // width, so a normalized 300 gives 6000.
                            bitTables.MaxWidth = Convert.ToSingle(NormalizeMeasure(attr.Value));
                            stackTable.PreferredTableWidth.aewq(FtsWidth.Point);
                            stackTable.PreferredTableWidth.aewq(Convert.ToSingle(NormalizeMeasure(attr.Value)) * 20f);
                            stackTable.TableFormat.IsAutoResized = false;
                        }
                        break;
                    case 10:
                        if (attr.Value.ToLower() == "")
                        {
                            stackTable.TableFormat.Bidi = true;
                            this.GetOrCreateCurrentElement().SetIsHidden(true);
                        }
                        else if (attr.Value.ToLower() == "")
                        {
                            stackTable.TableFormat.Bidi = false;
                            this.GetOrCreateCurrentElement().SetIsHidden(false);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        // Runs after the loop so the outcome of the border attribute is known whatever order the
        // attributes come in.
        if (!borderColor.IsEmpty)
        {
            borders.AllColor = borderColor;
            // With a real width the color gets the Single style. With the -1 sentinel, and only
            // when no border attribute was seen, the format itself gets a Single border of width
            // 3.
            if (borders.AllWidth != -1f)
            {
                borders.AllStyle = BorderStyle.Single;
            }
            else if (!hasBorder)
            {
                newFormat.Borders.LineWidth = 3f;
                newFormat.Borders.BorderType = BorderStyle.Single;
            }
        }
        // The style text from styleResolver.mxh is handled after all plain attributes, together
        // with the saved height attribute.
        string text = this.styleResolver.mxh(node);
        this.ApplyStyleAttribute(styleAttribute, text, borders, bitTables);
        // Runs last so the borders collected from both the attributes and the style reach the row
        // format.
        borders.ApplyRowBorders(newFormat);
    }
}
