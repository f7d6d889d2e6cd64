/*
 * Builds a cell format from a cell-style XML element and, when the package has a theme part,
 * copies the same raw values into that theme's font set. Attributes are read first and then child
 * elements, so values stored from attributes are already present when a child's settings are
 * checked against them. Names are matched by comparing each local name with strings returned by
 * Decrypt, in else-if chains where the first match wins. ReadColorAttributes lets one child
 * element set the format's primary or secondary values from its own attributes.
 */
using System;
using System.Drawing;
using System.Xml;

internal partial class StyleReader
{
    private void ReadCellStyle2(XmlElement element, ParseContext2 context)
    {
        // Every Decrypt call in this method gets this key; ReadColorAttributes passes 11 instead.
        int key = 18;
        FontSet fontSet = null;
        // Without a theme part fontSet stays null, and every write to it is guarded, so the format
        // is still filled from the element.
        if (context.Workbook.Owner.Package.ThemePart != null)
        {
            fontSet = context.Workbook.Owner.Package.ThemePart.Theme.FontSet;
        }

        // All values from attributes and children are applied to this single format object.
        CellFormat5 format = context.Workbook.CreateCellFormat();
        foreach (XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.LocalName;
            string value = attribute.Value;
            // The raw text goes to the font set, while the format gets a converted value: first
            // parsed by ToInt32, then turned into a color by ToColor.
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.ColorValue = value;
                format.SetPrimary(ValueConverter4.ToColor(ValueConverter4.ToInt32(value)));
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.FlagValue = value;
                // Here the raw text is converted by ToFormatFlag instead of to a color.
                format.SetSecondary(ValueConverter4.ToFormatFlag(value));
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                // This value only goes to the font set; the mode check on a child element reads it
                // back later.
                if (fontSet != null)
                    fontSet.TypeValue = value;
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.ExtraValue = value;
            }
        }

        // Indexed loop over all child nodes; text, comments and other non-element nodes are
        // skipped before the name is compared.
        XmlNodeList children = element.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            if (!(children[i] is XmlElement))
                continue;
            XmlElement child = (XmlElement)children[i];
            string childName = child.LocalName;
            if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color1 = ColorParser.Parse(child);
                // Only the secondary value changes; the child's content is not read into the
                // format here.
                format.SetSecondary(false);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color2 = ColorParser.Parse(child);
                // The child is read again through a separate reader so that ColorFactory can put
                // extra properties into entries next to the color it returns.
                XmlTextReader reader = CreateReader(child);
                EntryCollection entries = new EntryCollection();
                ColorFormat color = ColorFactory.Read(reader, entries);
                format.SetPrimary(Color.FromArgb(color.ToRgb(aywr)));
                object alpha = entries.GetValue(PropertyKey.Alpha);
                // Alpha is divided by 100000 to give the tint, so an alpha of 50000 gives 0.5 and
                // 100000 gives 1.0.
                if (alpha != null)
                    format.SetTint((int)alpha / 100000d);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color3 = ColorParser.Parse(child);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color4 = ColorParser.Parse(child);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color5 = ColorParser.Parse(child);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color7 = ColorParser.Parse(child);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color8 = ColorParser.Parse(child);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color9 = ColorParser.Parse(child);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color10 = ColorParser.Parse(child);
                // The child's attributes are applied to the primary value.
                ReadColorAttributes(child, format, true);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color11 = ColorParser.Parse(child);
                // The same attribute handling, applied to the secondary value.
                ReadColorAttributes(child, format, false);
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color6 = ColorParser.Parse(child);
                // Three outcomes: the decoded special value picks a flag based on the font set,
                // any other text is parsed as a flag, and a missing attribute leaves the secondary
                // value unchanged.
                string mode = ValueConverter4.GetAttribute(child, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key));
                if (mode == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
                {
                    // TypeValue can only be set by the attribute loop above; with no theme, or
                    // with another type value, the Default flag is used.
                    if (fontSet != null && fontSet.TypeValue != null
                        && fontSet.TypeValue == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
                        format.SetSecondary(FormatFlag.Alternate);
                    else
                        format.SetSecondary(FormatFlag.Default);
                }
                else if (mode != null)
                {
                    format.SetSecondary(ValueConverter4.ParseFormatFlag(mode));
                }
            }
            else if (childName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (fontSet != null)
                    fontSet.Color12 = ColorParser.Parse(child);
            }
        }
    }

    /// <summary>
    /// Applies each recognised attribute of the element to the format's primary or secondary value,
    /// chosen by the primary argument, using one of three parsers; attributes that match no name
    /// are ignored.
    /// </summary>
    private void ReadColorAttributes(XmlElement element, CellFormat5 format, bool primary)
    {
        int key = 11;
        foreach (XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.LocalName;
            string value = attribute.Value;
            // The parser depends on which name matched, while the target (primary or secondary)
            // depends only on the caller's argument.
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (primary)
                    format.SetPrimary(ValueConverter4.ParseValueA(value));
                else
                    format.SetSecondary(ValueConverter4.ParseValueA(value));
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (primary)
                    format.SetPrimary(ValueConverter4.ParseValueB(value));
                else
                    format.SetSecondary(ValueConverter4.ParseValueB(value));
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decrypt("", key))
            {
                if (primary)
                    format.SetPrimary(ValueConverter4.ParseValueC(value));
                else
                    format.SetSecondary(ValueConverter4.ParseValueC(value));
            }
        }
    }
}
