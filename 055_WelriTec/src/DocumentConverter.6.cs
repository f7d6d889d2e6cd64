/*
 * Writes fields, breaks and list formatting into a binary word-format output. BuildFieldCode joins
 * a field's parts with the string from BookmarkStart.b. WriteBreak writes the next paragraph's
 * format before a page or column chunk. For lists, WriteListFormat goes to ResetListState or
 * ApplyListStyle. ApplyListStyle reuses a cached ListDefinition from styleEntries or builds one
 * through CreateListDefinition, which takes the next hashSeed. bookmarkPrefix holds the custom
 * list style name last applied, and ClearState resets it, the registry's style names and the
 * cache.
 */
using System;
using System.Text;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Convert word field to text.
    /// </summary>
    /// <param name="field">Field.</param>
    /// <param name="fieldValue">FieldValue.</param>
    /// <param name="localReference">local reference.</param>
    /// <param name="pageNumber">page number.</param>
    /// <returns>The converted text.</returns>
    private string BuildFieldCode(Field field, string fieldValue, string localReference, string pageNumber)
    {
        string sb = "";

        sb += BookmarkStart.b("", 12) + FieldTypeNames.GetName(field.Type) + BookmarkStart.b("", 12);
        // Expression fields drop the type name, so their output starts empty.
        if (field.Type == FieldType.FieldExpression)
            sb = "";
        // For a hyperlink with a page number, a null or empty LocalReference gives only the page
        // number; otherwise value, page number and reference follow in that order.
        if (field.Type == FieldType.FieldHyperlink && pageNumber.Length != 0)
        {
            if (field.LocalReference == null)
                sb += BookmarkStart.b("", 12) + pageNumber;
            else if (field.LocalReference != string.Empty)
            {
                sb += BookmarkStart.b("", 12) + field.Value;
                sb += BookmarkStart.b("", 12) + pageNumber;
                sb += BookmarkStart.b("", 12) + field.LocalReference;
            }
            else
                sb += BookmarkStart.b("", 12) + pageNumber;
        }

        if (fieldValue.Length != 0)
            sb += BookmarkStart.b("", 12) + fieldValue;
        // Value is added only when it differs from fieldValue; if both are "x", "x" appears once.
        if (field.Value != null && field.Value.Length != 0 && fieldValue != field.Value)
            sb += BookmarkStart.b("", 12) + field.Value;
        // Non-hyperlink fields put the page number last, since hyperlinks placed it above.
        if (field.Type != FieldType.FieldHyperlink && pageNumber.Length != 0)
            sb += BookmarkStart.b("", 12) + pageNumber;
        return sb;
    }

    private void WriteBreak(Paragraph owner, BreakType breakType)
    {
        // The next sibling paragraph's format is written before the chunk; other break types write
        // only that format.
        Paragraph paragraph = owner.NextSibling as Paragraph;
        if (paragraph != null)
            FormatWriter.WriteParagraphFormat(GetActiveWriter().GetParagraphProperties(), paragraph.Format, owner);
        if (breakType == BreakType.PageBreak)
            ((WordChunkWriter) binaryWriter).WriteChunk(WelriTec.Core.WordChunkType.PageBreak);
        else if (breakType == BreakType.ColumnBreak)
            ((WordChunkWriter) binaryWriter).WriteChunk(WelriTec.Core.WordChunkType.ColumnBreak);
    }

    private void WriteListFormat(ListFormat listFormat, WriterState writer)
    {
        // A NoList format only clears or removes the list; otherwise a non-empty custom style name
        // is needed before anything is written.
        if (listFormat.ListType == ListType.NoList)
        {
            ResetListState(listFormat, writer);
        }
        else if (listFormat.CustomStyleName != string.Empty)
            ApplyListStyle(listFormat, writer);
    }

    private void ResetListState(ListFormat listFormat, WriterState writer)
    {
        if (listFormat.IsListRemoved)
            writer.GetParagraphProperties().RemoveList();
        else if (listFormat.IsEmptyList)
        {
            writer.GetParagraphProperties().ClearList();
        }
    }

    private void ApplyListStyle(ListFormat listFormat, WriterState writer)
    {
        bool flag = listFormat.CurrentListStyle.IsBuiltInStyle;
        // A built-in style removes the list and stops, so the call at the end always passes false.
        if (flag)
        {
            writer.GetParagraphProperties().RemoveList();
            return;
        }
        // Same style as last time without a restart reuses the cached definition.
        if (bookmarkPrefix == listFormat.CustomStyleName && !listFormat.IsRestartNumbering)
        {
            ApplyNamedStyle(writer, listFormat);
            bookmarkPrefix = listFormat.CustomStyleName;
            return;
        }
        string str = listFormat.CurrentListStyle.Name;
        // A style name the registry already knows is applied from the cache rather than rebuilt.
        if (!listFormat.IsRestartNumbering && ListRegistry.GetInstance().ContainsStyle(str))
        {
            ApplyNamedStyle(writer, listFormat);
            return;
        }
        EnsureListStyle(writer, listFormat, flag);
    }

    private void ApplyNamedStyle(WriterState writer, ListFormat listFormat)
    {
        // Expects styleEntries to already hold a definition under the custom style name.
        ListDefinition definition = styleEntries[listFormat.CustomStyleName];
        writer.GetListWriter().AddList(definition, listFormat, writer.GetStyleSheet());
        bookmarkPrefix = listFormat.CustomStyleName;
    }

    private void EnsureListStyle(WriterState writer, ListFormat listFormat, bool isBuiltIn)
    {
        // An unknown style name writes nothing.
        ListStyle listStyle = document.ListStyles.FindByName(listFormat.CustomStyleName);
        if (listStyle == null)
            return;

        ListDefinition definition = CreateListDefinition(listStyle, writer.GetStyleSheet(), listFormat);
        // Replacing an existing entry lets a restarted list take the new definition.
        if (styleEntries.ContainsKey(listFormat.CustomStyleName))
            styleEntries[listFormat.CustomStyleName] = definition;
        else
            styleEntries.Add(listFormat.CustomStyleName, definition);

        if (isBuiltIn)
        {
            int num = writer.GetListWriter().GetListIndexes()[listFormat.CustomStyleName];
            ApplyListLevel(num, writer);
        }
        else
        {
            // Recording the name and clearing the restart flag lets the next paragraph with this
            // style take the reuse path in ApplyListStyle.
            writer.GetListWriter().AddList(definition, listFormat, writer.GetStyleSheet(), true);
            bookmarkPrefix = listFormat.CustomStyleName;
            listFormat.IsRestartNumbering = false;
        }
    }

    private void ApplyListLevel(int listIndex, WriterState writer)
    {
        int index = writer.GetCurrentStyleIndex();
        StyleEntry entry = writer.GetStyleSheet().GetStyle(index);
        short num = entry.GetListProperties().GetListId();
        // The list id changes only when it differs from listIndex and is not -1.
        if (num != listIndex && num != (short) -1)
            entry.GetListProperties().SetListId((short) listIndex);
    }

    private ListDefinition CreateListDefinition(ListStyle listStyle, StyleSheet styleSheet, ListFormat listFormat)
    {
        // hashSeed is the definition's id and the registry key for its name, then increments; with
        // hashSeed 5 the name is stored under 5 and hashSeed becomes 6.
        ListDefinition definition = new ListDefinition(hashSeed, listStyle.IsHybrid, listStyle.IsSimple);
        ListRegistry.GetInstance().GetStyleNames().Add(hashSeed, listStyle.Name);
        ListStyleConverter.Convert(listStyle, definition, styleSheet);
        ++hashSeed;
        return definition;
    }

    private void ApplyParagraphList(WriterState writer, ParagraphStyle style)
    {
        if (style.ListFormat.ListType == ListType.NoList)
            return;
        if (style.ListFormat.CurrentListStyle == null)
            return;

        string str = style.ListFormat.CurrentListStyle.Name;
        // A known style sets property 17931 to its existing list index, creating the property
        // first if absent.
        if (ListRegistry.GetInstance().ContainsStyle(str))
        {
            short num1 = writer.GetListWriter().GetListIndexes()[str];
            if (style.ParagraphFormat.Sprms.GetProperty(17931) == null)
                style.ParagraphFormat.Sprms.Add(new SprmEntry(17931));
            style.ParagraphFormat.Sprms.GetProperty(17931).SetValue(num1);
            return;
        }

        ListStyle currentListStyle = style.ListFormat.CurrentListStyle;
        ListFormat listFormat = style.ListFormat;
        ListDefinition definition = CreateListDefinition(currentListStyle, writer.GetStyleSheet(), listFormat);
        styleEntries.Add(listFormat.CustomStyleName, definition);
        // A new definition is added to the cache and writer, and the returned index is stored in
        // property 17931 as a short.
        int num2 = writer.GetListWriter().AddList(definition, listFormat, writer.GetStyleSheet(), false);
        if (style.ParagraphFormat.Sprms.GetProperty(17931) == null)
            style.ParagraphFormat.Sprms.Add(new SprmEntry(17931));
        style.ParagraphFormat.Sprms.GetProperty(17931).SetValue((short) num2);
    }

    private void ClearState()
    {
        bookmarkPrefix = (string) null;
        ListRegistry.GetInstance().GetStyleNames().Clear();
        // A null or empty cache needs no clearing.
        if (styleEntries == null || styleEntries.Count <= 0)
            return;
        styleEntries.Clear();
    }
}
