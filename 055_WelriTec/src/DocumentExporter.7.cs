/*
 * Turns document fields, breaks and list formatting into writer output. Field codes are built as
 * plain strings. Breaks go out as page or column chunks. List formatting goes through a
 * per-exporter cache: `hot` holds the last custom list style name written, and `bookmarks` maps
 * custom style names to built `Element2` entries. `StringTable.Instance.PrimaryStrings` records
 * the name of every list style that has been converted. `ResetListState` empties all three, so
 * later list lookups start building entries again.
 */
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Formatting;

internal sealed partial class DocumentExporter
{
    /// <summary>
    /// Joins the field-code name, the hyperlink parts, the previous value, the field's own value
    /// and the current value, with no separators. For example, a non-hyperlink field with
    /// prevFldValue "", Value "a" and curFldValue "b" yields the name followed by "ab". Value is
    /// skipped when it equals prevFldValue.
    /// </summary>
    private string BuildFieldString(WelriTec.Fields.Field field, string prevFldValue, string prevHyperlink, string curFldValue)
    {
        string text = string.Empty + FieldCodeNames.GetName(field.Type) + string.Empty;
        // Expression fields contribute no name, so their string starts empty and holds only the
        // values appended below.
        if (field.Type == FieldType.FieldExpression)
        {
            text = "";
        }
        if (field.Type == FieldType.FieldHyperlink && curFldValue.Length != 0)
        {
            // With a local reference, the field value, the current value and the reference all go
            // after the name. Otherwise only the current value does.
            if (field.LocalReference != null && field.LocalReference != string.Empty)
            {
                text = text + string.Empty + field.Value;
                text = text + string.Empty + curFldValue;
                text = text + string.Empty + field.LocalReference;
            }
            else
            {
                text = text + string.Empty + curFldValue;
            }
        }
        if (prevFldValue.Length != 0)
        {
            text = text + string.Empty + prevFldValue;
        }
        if (field.Value != null && field.Value.Length != 0 && prevFldValue != field.Value)
        {
            text = text + string.Empty + field.Value;
        }
        // Hyperlinks already placed curFldValue above, so it is appended here only for other field
        // types.
        if (field.Type != FieldType.FieldHyperlink && curFldValue.Length != 0)
        {
            text = text + string.Empty + curFldValue;
        }
        if (text == null)
        {
            text = string.Empty;
        }
        return text;
    }

    /// <summary>
    /// Copies the current node's paragraph properties onto the paragraph after prevTmpPara, if
    /// there is one, before writing the break. Break types other than page and column write no
    /// chunk.
    /// </summary>
    private void InsertBreak(Paragraph prevTmpPara, BreakType brk)
    {
        Paragraph paragraph = prevTmpPara.NextSibling as Paragraph;
        if (paragraph != null)
        {
            ParagraphFormatter.Apply(this.CurrentNode().ParagraphProperties, paragraph.Format, prevTmpPara);
        }
        if (brk == BreakType.PageBreak)
        {
            ((WordWriterBase)this.chunkWriter).WriteChunk(WordChunkType.PageBreak);
            return;
        }
        if (brk == BreakType.ColumnBreak)
        {
            ((WordWriterBase)this.chunkWriter).WriteChunk(WordChunkType.ColumnBreak);
        }
    }

    /// <summary>
    /// A NoList type, or a format without key 1, removes list formatting. Otherwise a style is
    /// applied only when a custom style name is set.
    /// </summary>
    private void ApplyList(ListFormat listFormat, ContentWriter writer)
    {
        if (listFormat.ListType == ListType.NoList || !listFormat.HasKey(1))
        {
            this.RemoveList(listFormat, writer);
            return;
        }
        if (listFormat.CustomStyleName != string.Empty)
        {
            this.ApplyListStyle(listFormat, writer);
        }
    }

    /// <summary>
    /// A removed list clears the list properties, and an empty list marks the paragraph as having
    /// no list. Any other state leaves the writer unchanged.
    /// </summary>
    private void RemoveList(ListFormat listFormat, ContentWriter writer)
    {
        if (listFormat.IsListRemoved)
        {
            writer.ParagraphProperties.ClearList();
            return;
        }
        if (listFormat.IsEmptyList)
        {
            writer.ParagraphProperties.SetNoList();
        }
    }

    /// <summary>
    /// Picks one of three paths. Built-in styles clear the list. A repeat of the last style, or a
    /// style already in the string table, reuses the cached entry unless numbering restarts.
    /// Anything else builds a new entry.
    /// </summary>
    private void ApplyListStyle(ListFormat listFormat, ContentWriter writer)
    {
        bool isBuiltInStyle = listFormat.CurrentListStyle.IsBuiltInStyle;
        if (isBuiltInStyle)
        {
            writer.ParagraphProperties.ClearList();
            return;
        }
        if (this.hot == listFormat.CustomStyleName && !listFormat.IsRestartNumbering)
        {
            this.ApplyCachedStyle(writer, listFormat);
            this.hot = listFormat.CustomStyleName;
            return;
        }
        string name = listFormat.CurrentListStyle.Name;
        if (!listFormat.IsRestartNumbering && StringTable.Instance.ContainsValue(name))
        {
            this.ApplyCachedStyle(writer, listFormat);
            return;
        }
        this.CreateOrReuseStyle(writer, listFormat, isBuiltInStyle);
    }

    /// <summary>
    /// Looks up the entry under CustomStyleName, so that name must already be in bookmarks from an
    /// earlier CreateOrReuseStyle.
    /// </summary>
    private void ApplyCachedStyle(ContentWriter writer, ListFormat listFormat)
    {
        Element2 listEntry = this.bookmarks[listFormat.CustomStyleName];
        writer.ListWriter.WriteList(listEntry, listFormat, writer.Styles);
        this.hot = listFormat.CustomStyleName;
    }

    /// <summary>
    /// Stops silently when the document has no list style with the custom name. Otherwise it
    /// replaces or adds the cached entry under that name, writes it with the extra true flag and
    /// marks it as the last style used.
    /// </summary>
    private void CreateOrReuseStyle(ContentWriter writer, ListFormat listFormat, bool isBuiltInStyle)
    {
        ListStyle listStyle = this.document.ListStyles.FindByName(listFormat.CustomStyleName);
        if (listStyle == null)
        {
            return;
        }
        Element2 listEntry = this.CreateListStyleEntry(listStyle, writer.Styles, listFormat);
        if (this.bookmarks.ContainsKey(listFormat.CustomStyleName))
        {
            this.bookmarks[listFormat.CustomStyleName] = listEntry;
        }
        else
        {
            this.bookmarks.Add(listFormat.CustomStyleName, listEntry);
        }
        if (isBuiltInStyle)
        {
            int listId = writer.ListWriter.ListIds[listFormat.CustomStyleName];
            this.SetListLevel(listId, writer);
        }
        writer.ListWriter.WriteList(listEntry, listFormat, writer.Styles, true);
        this.hot = listFormat.CustomStyleName;
        // Clearing the restart flag lets the next paragraph with this style take the cached path
        // in ApplyListStyle instead of building again.
        listFormat.IsRestartNumbering = false;
    }

    /// <summary>
    /// Overwrites the list id on the writer's current style list level only when it differs and is
    /// not -1. For example, a current id of 3 with listId 5 becomes 5, while a current id of -1
    /// stays -1.
    /// </summary>
    private void SetListLevel(int listId, ContentWriter writer)
    {
        int styleIndex = writer.StyleIndex;
        ListLevelHolder levelHolder = writer.Styles.GetListLevel(styleIndex);
        short currentListId = levelHolder.Properties.ListId;
        if (currentListId != listId && currentListId != -1)
        {
            levelHolder.Properties.ListId = (short)listId;
        }
    }

    /// <summary>
    /// Uses hashSeed as the entry's id and as its key in the string table, then increments it, so
    /// each converted style gets a distinct id.
    /// </summary>
    private Element2 CreateListStyleEntry(ListStyle listStyle, StyleCollection3 styles, ListFormat listFormat)
    {
        Element2 listEntry = new Element2(this.hashSeed, listStyle.IsHybrid, listStyle.IsSimple);
        StringTable.Instance.PrimaryStrings.Add(this.hashSeed, listStyle.Name);
        ListStyleConverter.Convert(listStyle, listEntry, styles);
        this.hashSeed++;
        return listEntry;
    }

    /// <summary>
    /// Writes the list id into the paragraph style's sprm 17931, adding that sprm first if it is
    /// missing. A style whose name is already in the string table reuses the id from ListIds.
    /// Otherwise the style is converted, cached and written, and the number returned by WriteList
    /// is stored instead.
    /// </summary>
    private void ApplyParagraphListFormat(ContentWriter writer, ParagraphStyle paraStyle)
    {
        if (paraStyle.ListFormat.ListType == ListType.NoList)
        {
            return;
        }
        if (paraStyle.ListFormat.CurrentListStyle == null)
        {
            return;
        }
        string name = paraStyle.ListFormat.CurrentListStyle.Name;
        if (StringTable.Instance.ContainsValue(name))
        {
            short listId = writer.ListWriter.ListIds[name];
            if (paraStyle.ParagraphFormat.Sprms.Find(17931) == null)
            {
                paraStyle.ParagraphFormat.Sprms.Add(new SprmEntry(17931));
            }
            paraStyle.ParagraphFormat.Sprms.Find(17931).UpdateWordSpaValue(listId);
            return;
        }
        ListStyle currentListStyle = paraStyle.ListFormat.CurrentListStyle;
        ListFormat listFormat = paraStyle.ListFormat;
        Element2 listEntry = this.CreateListStyleEntry(currentListStyle, writer.Styles, listFormat);
        this.bookmarks.Add(listFormat.CustomStyleName, listEntry);
        int num = writer.ListWriter.WriteList(listEntry, listFormat, writer.Styles, false);
        if (paraStyle.ParagraphFormat.Sprms.Find(17931) == null)
        {
            paraStyle.ParagraphFormat.Sprms.Add(new SprmEntry(17931));
        }
        paraStyle.ParagraphFormat.Sprms.Find(17931).UpdateWordSpaValue((short)num);
    }

    private void ResetListState()
    {
        this.hot = null;
        StringTable.Instance.PrimaryStrings.Clear();
        if (this.bookmarks != null && this.bookmarks.Count > 0)
        {
            this.bookmarks.Clear();
        }
    }
}
