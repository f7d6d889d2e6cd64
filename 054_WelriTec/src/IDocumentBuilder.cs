/// <summary>
/// Callback contract for building a document step by step, from BeginDocument through sections,
/// paragraphs, text, tables, fields, shapes, bookmarks, hyperlinks, notes and comments. Most
/// content methods also take a CharacterFormat for the inserted run. Many members come in begin and
/// end pairs, such as StartTable and EndTable, StartRow and EndRow, StartCell and EndCell,
/// StartField and EndField, and InsertComment and EndComment; the interface itself does not enforce
/// their order.
/// </summary>
internal interface IDocumentBuilder
{
    void BeginDocument();

    void SetOrientation(bool value);

    void AppendSection(sprつ section);

    void InsertPageBreak();

    void InsertLineBreak();

    void InsertTab();

    void InsertHeaderFooter(WelriTec.Documents.HeaderFooterType headerFooterType);

    void EndParagraph();

    void SetStyle(TableStyleKind styleKind);

    void StartTable();

    void EndTable();

    void ApplyParagraphFormat(WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Formatting.CharacterFormat characterFormat);

    void AppendText(string text, WelriTec.Formatting.CharacterFormat characterFormat);

    void AppendChar(char ch, WelriTec.Formatting.CharacterFormat characterFormat);

    void AppendSymbol(sprに symbol, WelriTec.Formatting.CharacterFormat characterFormat);

    void AppendField(WelriTec.Formatting.CharacterFormat characterFormat, WelriTec.FieldType fieldType);

    void AppendObject(WelriTec.Formatting.CharacterFormat characterFormat, CharacterFormatExtra extra);

    void AppendFlagged(WelriTec.Formatting.CharacterFormat characterFormat, bool first, bool second);

    void InsertShape(WelriTec.Fields.Shape.ShapeBase shape);

    void InsertShapeObject(global::ShapeObject shape);

    void InsertFloatingShape(global::ShapeObject shape);

    /// <summary>
    /// InsertBookmarkEnd takes only the name, so the name is the only value it shares with this
    /// call.
    /// </summary>
    void InsertBookmark(string name, int id);

    void InsertBookmarkEnd(string name);

    /// <summary>
    /// As with bookmarks, the end call repeats the target but not the id.
    /// </summary>
    void InsertHyperlink(string target, int id);

    void InsertHyperlinkEnd(string target);

    void InsertFootnote(WelriTec.FootnoteType footnoteType, bool flag, string marker, WelriTec.Formatting.CharacterFormat characterFormat);

    void InsertEndnoteMarker();

    void InsertComment(int id, string author, string initials, System.DateTime date, WelriTec.Formatting.CharacterFormat characterFormat);

    void EndComment();

    void SetColumnCount(int count);

    void SetRowCount(int count);

    void StartRow();

    void EndRow();

    void StartCell();

    void ApplyRowFormat(WelriTec.Formatting.RowFormat rowFormat);

    void EndCell();

    void StartField();

    void EndField();

    void StartSection();

    /// <summary>
    /// The only member that returns a value; every other method here is void.
    /// </summary>
    WelriTec.FieldType GetFieldType();

    void AppendSpecial(spr㑢 item, WelriTec.Formatting.CharacterFormat characterFormat);
}
