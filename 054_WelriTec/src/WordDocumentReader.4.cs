/*
 * Reads the core and application property parts of a package into the document's
 * BuiltinDocumentProperties, and reads paragraph list settings into list formats. The two property
 * readers share one pattern: advance to the first element, check its name, push a namespace, walk
 * the children until a node with the root's local name or end of input, then pop the namespace.
 * ReadParagraphFormat picks the list format that belongs to the format's owner and hands it to
 * ReadListFormat. For paragraph styles it then records a style name on the matching list level,
 * and FindListStyle supplies a list style inherited through base styles.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordDocumentReader : IDisposable
{
    /// <summary>
    /// Expects the reader at or before the root element. Any other root name raises XmlException,
    /// with the name found appended to the message.
    /// </summary>
    private void ReadCoreProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("曲䨰厲咴厶", -449802206));
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != WelriTec.BookmarkStart.b("卵䒷塹嬻崽䶿溁䚃汅휇面飉ꑋꃍ", -562775258))
            throw new XmlException(WelriTec.BookmarkStart.b("唏嘑哓厾䡥⼷㵹㑕䩿", 412314833) + reader.LocalName);
        // An empty root returns before PushNamespace, so no PopNamespace is owed. Every path past
        // this point must reach the PopNamespace at the end to keep pushes and pops paired.
        if (reader.IsEmptyElement)
            return;
        string rootName = reader.LocalName;
        PushNamespace(reader, WelriTec.BookmarkStart.b("", 3));
        BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
        reader.Read();
        SkipWhitespaceNodes(reader);
        // Stops at the first node, start or end, whose local name equals the root's, or at end of
        // input. Non-element nodes are skipped one by one, and unmatched elements are skipped
        // together with their whole subtree.
        while (reader.LocalName != rootName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            // Names are tested in order, so when two tests compare equal the first branch wins.
            // Dates go through DateTime.Parse with the current culture, and text it cannot read
            // throws FormatException out of the whole read.
            if (name == WelriTec.BookmarkStart.b("", 3))
                properties.Category = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.CreateDate = DateTime.Parse(ReadElementText3(reader));
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.Author = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.Comments = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.Keywords = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.LastAuthor = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.LastPrinted = DateTime.Parse(ReadElementText3(reader));
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.LastSaveDate = DateTime.Parse(ReadElementText3(reader));
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.Subject = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.Title = ReadElementText3(reader);
            else if (name == WelriTec.BookmarkStart.b("", 3))
                properties.RevisionNumber = ReadElementText3(reader);
            else
                reader.Skip();
        }
        // Balances the PushNamespace above.
        PopNamespace();
    }

    /// <summary>
    /// Has the same shape as ReadCoreProperties, but there is no whitespace skip before the loop;
    /// whitespace nodes fall into the non-element branch instead.
    /// </summary>
    private void ReadAppProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("曲䨰厲咴厶", -449802206));
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 8))
            throw new XmlException(WelriTec.BookmarkStart.b("唏嘑哓厾䡥⼷㵹㑕䩿", 412314833) + reader.LocalName);
        if (reader.IsEmptyElement)
            return;
        string rootName = reader.LocalName;
        PushNamespace(reader, WelriTec.BookmarkStart.b("卵䒷塹嬻崽䶿溁䚃汅휇面飉ꑋꃍ", -562775258));
        BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
        reader.Read();
        while (reader.LocalName != rootName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string value;
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 8))
            {
                properties.Template = ReadElementText3(reader);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                // A substring is removed before the text is parsed as a float. The result is
                // rounded to whole minutes with Math.Round, which rounds halves to even, so 12.6
                // gives 13 minutes and 2.5 gives 2.
                value = ReadElementText3(reader).Replace(WelriTec.BookmarkStart.b("卵䒷塹嬻崽䶿溁䚃汅휇面飉ꑋꃍ", -562775258), string.Empty);
                properties.TotalEditingTime = TimeSpan.FromMinutes(Math.Round((double)XmlConvert.ToSingle(value)));
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                // Counts parse with NumberStyles.Integer and the invariant culture, so " 42 " and
                // "-3" are accepted but "1,234" throws FormatException. Page, word and character
                // counts go to the SummaryDocumentProperties view together with their PIDSI
                // identifiers rather than through named properties.
                value = ReadElementText3(reader);
                ((SummaryDocumentProperties)properties).ᜀ(PIDSI.Pagecount, (object)int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture));
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                value = ReadElementText3(reader);
                ((SummaryDocumentProperties)properties).ᜀ(PIDSI.Wordcount, (object)int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture));
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                value = ReadElementText3(reader);
                ((SummaryDocumentProperties)properties).ᜀ(PIDSI.Charcount, (object)int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture));
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                value = ReadElementText3(reader);
                // The count with spaces and DocSecurity below use named properties and the same
                // invariant integer parsing.
                properties.CharCountWithSpace = int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                properties.ApplicationName = ReadElementText3(reader);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                value = ReadElementText3(reader);
                properties.DocSecurity = int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                value = ReadElementText3(reader);
                // Line and paragraph counts are passed with PIDDSI identifiers on the properties
                // object itself, without the cast used for the PIDSI counts.
                properties.ᜀ(PIDDSI.LineCount, (object)int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture));
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                value = ReadElementText3(reader);
                properties.ᜀ(PIDDSI.ParCount, (object)int.Parse(value, NumberStyles.Integer, (IFormatProvider)CultureInfo.InvariantCulture));
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                properties.Company = ReadElementText3(reader);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                properties.Manager = ReadElementText3(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        PopNamespace();
    }

    /// <summary>
    /// Acts only on a ParagraphFormat that has an owner. The owner's type decides which list format
    /// receives the list settings read from the current element.
    /// </summary>
    private void ReadParagraphFormat(XmlReader reader, WelriTec.Formatting.FormatBase format)
    {
        WelriTec.Formatting.ParagraphFormat paragraphFormat = format as WelriTec.Formatting.ParagraphFormat;
        if (paragraphFormat.OwnerBase == null)
            return;
        bool isStyle = false;
        WelriTec.Formatting.ListFormat listFormat = null;
        if (paragraphFormat.OwnerBase is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph paragraph = paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph;
            // When the owner's format is marked changed, the list format comes from its
            // FormatRevision instead of the live ListFormat, so the settings read here land on the
            // revision side.
            if (!paragraph.Format.IsChangedFormat)
                listFormat = paragraph.ListFormat;
            else
                listFormat = paragraph.ListFormat.FormatRevision.ᜀ() as WelriTec.Formatting.ListFormat;
        }
        else if (paragraphFormat.OwnerBase is WelriTec.Documents.ParagraphStyle)
        {
            WelriTec.Documents.ParagraphStyle ownerStyle = paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle;
            if (!ownerStyle.ParagraphFormat.IsChangedFormat)
                listFormat = ownerStyle.ListFormat;
            else
                listFormat = ownerStyle.ListFormat.FormatRevision.ᜀ() as WelriTec.Formatting.ListFormat;
            // Only paragraph-style owners go on past ReadListFormat to record style names on list
            // levels.
            isStyle = true;
        }
        else if (paragraphFormat.OwnerBase is TableStyle2)
        {
            // Table style owners supply their list format through their own call and stop after
            // ReadListFormat.
            listFormat = (paragraphFormat.OwnerBase as TableStyle2).ᜌ();
        }
        // Consumes the current element and everything inside it.
        ReadListFormat(reader, listFormat);
        if (!isStyle)
            return;
        string paraStyleName = null;
        WelriTec.Documents.ParagraphStyle style = paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle;
        // With a current list level, the style id is kept only when it is a key of StyleNameIds,
        // otherwise it stays null. It is written to the level only when the list format has an
        // owning paragraph.
        if (listFormat.CurrentListLevel != null)
        {
            string styleId = style.StyleId;
            foreach (string key in StyleNameIds().Keys)
            {
                if (key.Equals(styleId))
                {
                    paraStyleName = styleId;
                    break;
                }
            }
            if (listFormat.OwnerParagraph != null)
                listFormat.CurrentListLevel.ParaStyleName = paraStyleName;
        }
        else if (style != null && listFormat.ListLevelNumber > 0)
        {
            // With no current level but a level number above zero, the list style is looked up
            // through the base styles. The count check keeps the index in range: for example,
            // level 3 needs at least 4 levels.
            WelriTec.Documents.ListStyle listStyle = FindListStyle(style);
            if (listStyle != null && listStyle.Levels.Count > listFormat.ListLevelNumber)
            {
                paraStyleName = style.StyleId.Replace(WelriTec.BookmarkStart.b("卵䒷塹嬻崽䶿溁䚃汅휇面飉ꑋꃍ", -562775258), string.Empty);
                listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = paraStyleName;
            }
        }
    }

    /// <summary>
    /// Starts at the style's BaseStyle, not at the style itself, and returns the first
    /// CurrentListStyle found going up the chain, or null when none has one.
    /// </summary>
    private WelriTec.Documents.ListStyle FindListStyle(WelriTec.Documents.ParagraphStyle style)
    {
        WelriTec.Documents.ParagraphStyle baseStyle = style.BaseStyle;
        while (baseStyle != null)
        {
            if (baseStyle.ListFormat.CurrentListStyle != null)
                return baseStyle.ListFormat.CurrentListStyle;
            baseStyle = baseStyle.BaseStyle;
        }
        return null;
    }

    /// <summary>
    /// Reads until a node whose local name matches the starting element's. Each node is visited
    /// with Read, so child elements are examined in document order rather than skipped as subtrees.
    /// </summary>
    private void ReadListFormat(XmlReader reader, WelriTec.Formatting.ListFormat listFormat)
    {
        string rootName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != rootName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    string levelValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
                    if (!string.IsNullOrEmpty(levelValue))
                    {
                        // Levels above 8 are clamped, so 12 becomes 8 and 3 stays 3.
                        int level = int.Parse(levelValue);
                        if (level > 8)
                            level = 8;
                        listFormat.ListLevelNumber = level;
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 17))
                {
                    string listId = reader.GetAttribute(WelriTec.BookmarkStart.b("卵䒷塹嬻崽䶿溁䚃汅휇面飉ꑋꃍ", -562775258), attributeNames[WelriTec.BookmarkStart.b("卵䒷塹嬻崽䶿溁䚃汅휇面飉ꑋꃍ", -562775258)]);
                    if (!string.IsNullOrEmpty(listId))
                    {
                        // A list id equal to the compared value marks the list empty. Otherwise
                        // the id must be a key of ListStyleNames before any style is applied.
                        if (listId == WelriTec.BookmarkStart.b("", 17))
                        {
                            listFormat.IsEmptyList = true;
                        }
                        else if (ListStyleNames().ContainsKey(listId))
                        {
                            string styleName = ListStyleNames()[listId];
                            WelriTec.Documents.ListStyle listStyle = document.ListStyles.FindByName(styleName);
                            // If the found style's base list style name is a key in colorNames,
                            // that entry gives another id. The style name for that id then
                            // replaces the first, so the base list style is the one applied.
                            if (colorNames != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty && colorNames.ContainsKey(listStyle.BaseListStyleName))
                            {
                                string baseId = colorNames[listStyle.BaseListStyleName];
                                if (ListStyleNames().ContainsKey(baseId))
                                    styleName = ListStyleNames()[baseId];
                            }
                            if (styleName != null)
                                listFormat.ApplyStyle(styleName);
                            // The LFO style name is taken from StyleMap on its own, whichever
                            // style was applied above.
                            if (StyleMap().ContainsKey(listId))
                                listFormat.LFOStyleName = StyleMap()[listId];
                        }
                    }
                }
            }
            // Every node, element or not, moves the reader on by exactly one Read.
            reader.Read();
        }
    }
}
