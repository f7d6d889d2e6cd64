/*
 * Applies the attributes of an HTML table element to the table on top of this converter's table
 * stack, changing its row format, preferred width, alignment, direction and the passed-in border
 * settings. An alignment value may first come from the parent node, and then each attribute of the
 * node is routed through a lazily built name-to-index dictionary to its own handler. Border colour
 * is settled only after the loop, because its effect depends on whether a border attribute set a
 * width. The style attribute is held back and handed to ApplyStyleAttribute last, together with
 * the node's text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    private void ApplyCellAttributes(XmlNode node, CellStyleContext context, BorderFormat border)
    {
        // When the stack is empty there is no table to change, so the method returns before
        // reading any attribute.
        Table table = null;
        if (this.tableStack.Count > 0)
            table = this.tableStack.Peek();
        else
            table = null;
        if (table == null)
            return;

        // format is the same object as table.TableFormat, so changes made through either name land
        // on the one table.
        RowFormat format = table.TableFormat;
        XmlAttribute styleAttribute = null;
        bool hasBorder = false;
        Color borderColor = Color.Empty;
        string value = string.Empty;

        // The parent's name is compared as it is, without lower-casing, and its attribute is used
        // only when this node is its sole child; with more children, value stays empty and this
        // block does nothing.
        if (node.ParentNode.Name == BookmarkStart.Decrypt("\u048cÙǿɳѵě\u06ef", 19))
        {
            if (node.ParentNode.ChildNodes.Count == 1)
            {
                value = this.GetAttributeValue(node.ParentNode, BookmarkStart.Decrypt("\u0480½É÷Ï\u06ef", 19));
            }
            if (!string.IsNullOrEmpty(value))
            {
                string alignment = value.ToLower();
                if (alignment == BookmarkStart.Decrypt("\u0485½É÷Ï\u06ef", 19))
                {
                    table.TableFormat.HorizontalAlignment = RowAlignment.Center;
                }
                else if (alignment == BookmarkStart.Decrypt("\u0488½É÷Ï\u06ef", 19))
                {
                    table.TableFormat.HorizontalAlignment = RowAlignment.Right;
                }
                else if (alignment == BookmarkStart.Decrypt("\u0481½É÷Ï\u06ef", 19))
                {
                    table.TableFormat.HorizontalAlignment = RowAlignment.Left;
                }
                // Any recognised or unrecognised alignment value from the parent also turns
                // floating off for the table.
                table.TableFormat.SetFloating(false);
            }
        }

        foreach (XmlAttribute attribute in node.Attributes)
        {
            string name = attribute.Name.ToLower();
            // The dictionary is static and built once, on the first attribute seen while it is
            // null; later calls reuse it.
            if (LookupTables.TableAttributeIndex == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(11);
                indexes.Add(BookmarkStart.Decrypt("\u048bÙǿɳѵě\u06ef", 19), 0);
                indexes.Add(BookmarkStart.Decrypt("\u0482½É÷Ï\u06ef", 19), 1);
                indexes.Add(BookmarkStart.Decrypt("\u0485½É÷Ï\u06ef", 19), 2);
                indexes.Add(BookmarkStart.Decrypt("\u0484½É÷Ï\u06ef", 19), 3);
                indexes.Add(BookmarkStart.Decrypt("\u047fÙǿɳѵě\u06ef", 19), 4);
                indexes.Add(BookmarkStart.Decrypt("\u048dÙǿɳѵě\u06ef", 19), 5);
                indexes.Add(BookmarkStart.Decrypt("\u0487½É÷Ï\u06ef", 19), 6);
                indexes.Add(BookmarkStart.Decrypt("\u0483½É÷Ï\u06ef", 19), 7);
                indexes.Add(BookmarkStart.Decrypt("\u0480½É÷Ï\u06ef", 19), 8);
                indexes.Add(BookmarkStart.Decrypt("\u048aÙǿɳѵě\u06ef", 19), 9);
                indexes.Add(BookmarkStart.Decrypt("\u0486½É÷Ï\u06ef", 19), 10);
                LookupTables.TableAttributeIndex = indexes;
            }
            int index;
            // Names absent from the dictionary are skipped with no effect.
            if (!LookupTables.TableAttributeIndex.TryGetValue(name, out index))
                continue;

            switch (index)
            {
                case 0:
                    border.ParseBorder(attribute.Name, attribute.Value);
                    hasBorder = true;
                    // A border width of zero clears the border entirely and marks the width as -1,
                    // which the colour step below tests for; a non-zero width with no style gets
                    // Outset on every side.
                    if (border.DefaultWidth == 0f)
                    {
                        border.DefaultWidth = -1f;
                        border.DefaultStyle = BorderStyle.None;
                        border.Color = Color.Empty;
                    }
                    else if (border.DefaultStyle == BorderStyle.None)
                    {
                        border.DefaultStyle = BorderStyle.Outset;
                        border.BottomStyle = BorderStyle.Outset;
                        border.TopStyle = BorderStyle.Outset;
                        border.RightStyle = BorderStyle.Outset;
                        border.LeftStyle = BorderStyle.Outset;
                    }
                    break;
                case 1:
                    borderColor = ColorParser.ParseColor(attribute.Value);
                    break;
                case 2:
                    // Padding and cell spacing take NormalizeLength's result through
                    // Convert.ToSingle, which throws FormatException on text it cannot parse.
                    format.Paddings.All = Convert.ToSingle(NormalizeLength(attribute.Value));
                    break;
                case 3:
                    format.CellSpacingEx = Convert.ToSingle(NormalizeLength(attribute.Value));
                    break;
                case 4:
                    styleAttribute = attribute;
                    break;
                case 5:
                    this.ApplyRowBackColor(format, attribute.Value);
                    break;
                case 6:
                // Two attribute names share this handler; the back colour goes both to the row
                // format and to the current style.
                case 7:
                    format.BackColor = ColorParser.ParseColor(attribute.Value);
                    CurrentStyle().SetBackColor(format.BackColor);
                    break;
                case 8:
                    {
                        string alignment = attribute.Value.ToLower();
                        if (alignment == BookmarkStart.Decrypt("\u0485½É÷Ï\u06ef", 19))
                        {
                            table.TableFormat.HorizontalAlignment = RowAlignment.Center;
                        }
                        else if (alignment == BookmarkStart.Decrypt("\u0488½É÷Ï\u06ef", 19))
                        {
                            table.TableFormat.HorizontalAlignment = RowAlignment.Right;
                        }
                        else if (alignment == BookmarkStart.Decrypt("\u0481½É÷Ï\u06ef", 19))
                        {
                            table.TableFormat.HorizontalAlignment = RowAlignment.Left;
                        }
                        break;
                    }
                case 9:
                    if (attribute.Value.ToLower() == BookmarkStart.Decrypt("\u048fÙǿɳѵě\u06ef", 19))
                    {
                        table.TableFormat.IsAutoResized = true;
                        // An auto width is stored as width type Auto with value 0 and lets the
                        // table resize itself.
                        table.PreferredTableWidth.SetWidthType(ImageKind.Auto);
                        table.PreferredTableWidth.SetValue(0f);
                    }
                    else if (attribute.Value.Contains(BookmarkStart.Decrypt("\u0481½É÷Ï\u06ef", 19)))
                    {
                        table.PreferredTableWidth.SetWidthType(ImageKind.Percent);
                        // The marker text is removed and the rest parsed, so a value such as 50
                        // plus the marker stores a percent width of 50; NormalizeTableWidth then
                        // adjusts it.
                        table.PreferredTableWidth.SetValue(Convert.ToSingle(attribute.Value.Replace(BookmarkStart.Decrypt("\u0481½É÷Ï\u06ef", 19), string.Empty)));
                        table.TableFormat.IsAutoResized = false;
                        this.NormalizeTableWidth(table);
                    }
                    else
                    {
                        context.TableWidth = Convert.ToSingle(NormalizeLength(attribute.Value));
                        table.PreferredTableWidth.SetWidthType(ImageKind.Point);
                        // Point widths are stored in twentieths of a point: if NormalizeLength
                        // yields 300, context.TableWidth gets 300 and the preferred width gets
                        // 6000.
                        table.PreferredTableWidth.SetValue(Convert.ToSingle(NormalizeLength(attribute.Value)) * 20f);
                        table.TableFormat.IsAutoResized = false;
                    }
                    break;
                case 10:
                    {
                        string direction = attribute.Value.ToLower();
                        if (direction == BookmarkStart.Decrypt("\u048fÙǿɳѵě\u06ef", 19))
                        {
                            // The first value turns Bidi on and hides the current style, the
                            // second turns both off; any other value leaves them unchanged.
                            table.TableFormat.Bidi = true;
                            CurrentStyle().SetHidden(true);
                        }
                        else if (direction == BookmarkStart.Decrypt("\u048eÙǿɳѵě\u06ef", 19))
                        {
                            table.TableFormat.Bidi = false;
                            CurrentStyle().SetHidden(false);
                        }
                        break;
                    }
            }
        }

        // A colour only matters if one was parsed. With a border width still set, the style
        // becomes Single; if the width is -1 and no border attribute appeared, the row borders get
        // width 3 and Single instead, while a border attribute of zero width leaves the style as
        // it is.
        if (!borderColor.IsEmpty)
        {
            border.Color = borderColor;
            if (border.DefaultWidth != -1f)
            {
                border.DefaultStyle = BorderStyle.Single;
            }
            else if (!hasBorder)
            {
                format.Borders.LineWidth = 3f;
                format.Borders.BorderType = BorderStyle.Single;
            }
        }

        // The style attribute is applied after the loop, so ApplyStyleAttribute sees the border
        // and context as the other attributes left them; styleAttribute may be null when the node
        // has none.
        value = nodeConverter.GetText(node);
        this.ApplyStyleAttribute(styleAttribute, value, border, context);
    }
}
