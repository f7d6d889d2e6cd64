/*
 * Writes one style from the document model as an XML style element through the shared xmlWriter
 * field. It picks a type value from the style's type code and runtime class, then writes an
 * identifier, flags, name, and base, link and next references. The identifier comes from a reverse
 * lookup in the document's StyleNameIds map when the name is present there, and otherwise from the
 * style's own id. It then writes marker elements and the formatting body. Paragraph styles get a
 * paragraph-properties element with optional list-level data, then run properties. Conditional
 * format sets go through WriteStyleDefinition, and any other style gets run properties only.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// A table style whose name equals any of the fixed names tested below returns before anything
    /// is written, so no element appears for it.
    /// </summary>
    private void WriteStyle(Style style, Document document)
    {
        string name = style.Name;
        string baseName = string.Empty;
        string styleType = string.Empty;
        // Table and list type codes decide the type value by code alone. Every other code falls
        // through to a check on the runtime class, where anything neither a ConditionalFormatSet
        // nor a ParagraphStyle takes the last value.
        WordStyleType typeCode = style.TypeCode;

        switch (typeCode)
        {
            case WordStyleType.TableStyle:
                if (name == BookmarkStart.b("bûªkĥÅ5y", 1))
                {
                    return;
                }
                if (name == BookmarkStart.b("bûªkĥÅ5y", 1))
                {
                    return;
                }
                if (name == BookmarkStart.b("bûªkĥÅ5y", 1))
                {
                    return;
                }
                if (name == BookmarkStart.b("bûªkĥÅ5y", 1))
                {
                    return;
                }
                styleType = BookmarkStart.b("bûªkĥÅ5y", 1);
                break;
            case WordStyleType.ListStyle:
                styleType = BookmarkStart.b("bûªkĥÅ5y", 1);
                break;
            default:
                if (style is ConditionalFormatSet)
                {
                    styleType = BookmarkStart.b("bûªkĥÅ5y", 1);
                }
                else if (style is ParagraphStyle)
                {
                    styleType = BookmarkStart.b("bûªkĥÅ5y", 1);
                }
                else
                {
                    styleType = BookmarkStart.b("bûªkĥÅ5y", 1);
                }
                break;
        }

        // This element stays open until the WriteEndElement at the end of the method, so every
        // attribute and child written below nests inside it.
        xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
        xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), styleType);
        string styleId = style.StyleId;
        Dictionary<string, string> styleNameIds = document.StyleNameIds;

        // StyleNameIds maps id to name, so the loop scans the keys for one whose value equals this
        // name. ContainsValue has already proved such a key exists, so the loop always writes an
        // id before breaking. For example, an entry {"X1": "Heading"} with name "Heading" writes
        // "X1".
        if (styleNameIds.ContainsValue(name))
        {
            foreach (string key in styleNameIds.Keys)
            {
                if (styleNameIds[key] == name)
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), key);
                    break;
                }
            }
        }
        else
        {
            // With no map entry, the style's own id is used instead: one specific id is swapped
            // for another, then every occurrence of a fixed substring is removed before writing.
            if (styleId == BookmarkStart.b("bûªkĥÅ5y", 1))
            {
                styleId = BookmarkStart.b("bûªkĥÅ5y", 1);
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), styleId.Replace(BookmarkStart.b("bûªkĥÅ5y", 1), string.Empty));
        }

        // IsCustomStyle is checked first, so a style that is both custom and default gets only the
        // custom attribute.
        if (style.IsCustomStyle)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
        }
        else if (IsDefaultStyle(style))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
        xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), name);
        xmlWriter.WriteEndElement();

        // The base reference uses the same rule as the id: a reverse lookup in the map when the
        // base name is present, and otherwise a substitution plus substring removal on the base
        // name itself.
        if (style.BaseStyle != null)
        {
            baseName = style.BaseStyle.Name;
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            Dictionary<string, string> baseStyleNameIds = document.StyleNameIds;
            if (styleNameIds.ContainsValue(baseName))
            {
                foreach (string key in baseStyleNameIds.Keys)
                {
                    if (styleNameIds[key] == baseName)
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), key);
                        break;
                    }
                }
            }
            else
            {
                if (baseName == BookmarkStart.b("bûªkĥÅ5y", 1))
                {
                    baseName = BookmarkStart.b("bûªkĥÅ5y", 1);
                }
                xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), baseName.Replace(BookmarkStart.b("bûªkĥÅ5y", 1), string.Empty));
            }
            xmlWriter.WriteEndElement();
        }

        // Link and next references are written only when non-empty, and each has the same fixed
        // substring stripped as the id.
        if (!string.IsNullOrEmpty(style.LinkStyle))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), style.LinkStyle.Replace(BookmarkStart.b("bûªkĥÅ5y", 1), string.Empty));
            xmlWriter.WriteEndElement();
        }

        if (!string.IsNullOrEmpty(style.NextStyle))
        {
            string nextStyle = style.NextStyle.Replace(BookmarkStart.b("bûªkĥÅ5y", 1), string.Empty);
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            xmlWriter.WriteAttributeString(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1), nextStyle);
            xmlWriter.WriteEndElement();
        }

        // These markers are empty elements, so their presence alone carries the flag and nothing
        // is written when a flag is false.
        if (style.IsSemiHidden)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            xmlWriter.WriteEndElement();
        }

        if (style.UnhideWhenUsed)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            xmlWriter.WriteEndElement();
        }

        if (style.IsPrimaryStyle)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            xmlWriter.WriteEndElement();
        }

        if (style is ParagraphStyle)
        {
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 1), BookmarkStart.b("bûªkĥÅ5y", 1));
            // A ListIndex of zero or more takes priority. Next come a current list style or the
            // empty-list flag; an empty list writes id 0 and level -1 without resolving an
            // override. Last, a positive level number, or a non-default format holding key 0,
            // writes id -1 with that level. If none of these match, no level element is written.
            if (paragraphStyle.ListIndex >= 0)
            {
                WriteLevelElement(paragraphStyle.ListIndex, paragraphStyle.ListLevel);
            }
            else if (paragraphStyle.ListFormat.CurrentListStyle != null || paragraphStyle.ListFormat.IsEmptyList)
            {
                int listId = 0;
                int levelNumber = -1;
                if (!paragraphStyle.ListFormat.IsEmptyList)
                {
                    listId = ResolveListOverride(paragraphStyle.ListFormat);
                    levelNumber = paragraphStyle.ListFormat.ListLevelNumber;
                }
                WriteLevelElement(listId, levelNumber);
            }
            else if (paragraphStyle.ListFormat.ListLevelNumber > 0
                || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey(0)))
            {
                WriteLevelElement(-1, paragraphStyle.ListFormat.ListLevelNumber);
            }
            // Paragraph properties go inside the element opened just above. That element is closed
            // before the run properties, so the run properties become its sibling rather than its
            // child.
            WriteParagraphProperties(paragraphStyle.ParagraphFormat, null);
            xmlWriter.WriteEndElement();
            WriteRunProperties(style.CharacterFormat);
        }
        else if (style is ConditionalFormatSet)
        {
            // A conditional format set writes its own groups, so the generic run-properties call
            // is skipped for it.
            WriteStyleDefinition(style as ConditionalFormatSet);
        }
        else
        {
            WriteRunProperties(style.CharacterFormat);
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Each property group is written only when it is not default, so an all-default set writes
    /// nothing except its conditional formats.
    /// </summary>
    private void WriteStyleDefinition(ConditionalFormatSet formatSet)
    {
        if (!formatSet.GetParagraphFormat().IsDefault)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("bûªkĥÅ5y", 0), BookmarkStart.b("bûªkĥÅ5y", 0));
            // Same list-level choice as for paragraph styles, minus the ListIndex and HasKey
            // cases: a list style or empty list first, then a positive level number with id -1.
            if (formatSet.GetListFormat().CurrentListStyle != null || formatSet.GetListFormat().IsEmptyList)
            {
                int listId = 0;
                int levelNumber = -1;
                if (!formatSet.GetListFormat().IsEmptyList)
                {
                    listId = ResolveListOverride(formatSet.GetListFormat());
                    levelNumber = formatSet.GetListFormat().ListLevelNumber;
                }
                WriteLevelElement(listId, levelNumber);
            }
            else if (formatSet.GetListFormat().ListLevelNumber > 0)
            {
                WriteLevelElement(-1, formatSet.GetListFormat().ListLevelNumber);
            }
            WriteParagraphProperties(formatSet.GetParagraphFormat(), null);
            xmlWriter.WriteEndElement();
        }

        if (!formatSet.CharacterFormat.IsDefault)
        {
            WriteRunProperties(formatSet.CharacterFormat);
        }

        if (!formatSet.GetTableProperties().IsDefault)
        {
            WriteTableProperties(formatSet.GetTableProperties());
        }

        if (!formatSet.GetRowProperties().IsDefault)
        {
            WriteRowProperties(formatSet.GetRowProperties());
        }

        if (!formatSet.GetCellProperties().IsDefault)
        {
            WriteRowProperties(formatSet.GetCellProperties());
        }

        // Conditional formats come last, one call per key/value entry, in the enumeration order of
        // the returned collection.
        foreach (var entry in formatSet.GetConditionalFormats())
        {
            WriteConditionalFormat(entry.Key, entry.Value);
        }
    }
}
