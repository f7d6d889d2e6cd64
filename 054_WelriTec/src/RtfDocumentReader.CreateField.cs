/*
 * Rebuilds RTF fields as runs of paragraph objects. CreateField inserts a field start, an optional
 * separator, a text run carrying the code and an end mark at a given position. BuildField then
 * places the element's remaining code items before the separator and its result items before the
 * end mark, recursing into nested elements. BuildIfField appends everything to the end of the
 * current paragraph instead and adds a separator only when result items exist. BuildField finds
 * the separator and end mark in GetCurrentParagraph's items, so CreateField's inserts must land in
 * that same paragraph.
 */
using System;

internal partial class RtfDocumentReader : System.IDisposable {
    /// <summary>
    /// Builds a field at insertIndex from a parsed element and returns it. Code items go between
    /// the field start and the separator, and result items go before the end mark.
    /// </summary>
    private WelriTec.Interface.IField BuildField(DocElement2 element, int insertIndex) {
        FieldResult result = null;
        int index, i, j;
        WelriTec.Interface.IField field;
        string fieldCode = string.Empty;
        bool skipFirst = false;
        WelriTec.Fields.TextRange textRange;
        int countBefore;
        // Only the first result item is looked at, and only when it is a FieldResult; any other
        // result leaves result null.
        if (element.GetResultItems().Count > 0)
            result = element.GetResultItems()[0] as FieldResult;
        // A leading string in the result becomes the field code given to CreateField, and
        // skipFirst keeps it from being inserted a second time below.
        if (result != null && result.GetItems()[0] is string) {
            skipFirst = true;
            fieldCode = result.GetItems()[0].ToString();
        }

        field = CreateField(fieldCode, element.GetFieldType(), insertIndex);
        ((WelriTec.Fields.Field)field).Code = element.GetCode();
        // Inserting at the separator's own index pushes the separator right, so the code items
        // land before it in their original order.
        index = GetCurrentParagraph().Items.IndexOf(((WelriTec.Fields.Field)field).Separator);
        // Code item 0 is skipped.
        for (i = 1; i < element.GetCodeItems().Count; i++) {
            if (!(element.GetCodeItems()[i] is string)) {
                if (!(element.GetCodeItems()[i] is DocElement2))
                    InsertDocumentObject(index, element.GetCodeItems()[i] as WelriTec.Interface.IDocumentObject);
                else {
                    countBefore = GetCurrentParagraph().Items.Count;
                    BuildField(element.GetCodeItems()[i] as DocElement2, index);
                    // The nested call inserts several objects at index. The -1 here plus the
                    // index++ below moves index past exactly those objects; for example, a count
                    // going from 10 to 14 gives +3, then +1.
                    index += GetCurrentParagraph().Items.Count - countBefore - 1;
                }
            }
            else {
                textRange = new WelriTec.Fields.TextRange(document);
                textRange.Text = element.GetCodeItems()[i].ToString();
                InsertDocumentObject(index, textRange);
            }

            index++;
        }

        // Result items are inserted just before the end mark, which is after the text run that
        // CreateField made from fieldCode.
        index = GetCurrentParagraph().Items.IndexOf(((WelriTec.Fields.Field)field).End);
        // With no FieldResult, the field keeps only its code items.
        if (result == null)
            return field;
        for (j = 0; j < result.GetItems().Count; j++) {
            if (skipFirst) {
                skipFirst = false;
                continue;
            }

            if (!(result.GetItems()[j] is string))
                InsertDocumentObject(index, result.GetItems()[j] as WelriTec.Interface.IDocumentObject);
            else {
                textRange = new WelriTec.Fields.TextRange(document);
                textRange.Text = result.GetItems()[j].ToString();
                InsertDocumentObject(index, textRange);
            }

            index++;
        }

        return field;
    }

    /// <summary>
    /// Builds an IF field by appending each piece to the current paragraph in order, with no index
    /// tracking: start, code items, separator, results, end.
    /// </summary>
    private WelriTec.Interface.IField BuildIfField(DocElement2 element) {
        FieldResult result;
        int index, j;
        WelriTec.Interface.IField field;
        int i;
        WelriTec.Fields.TextRange textRange;
        WelriTec.Fields.FieldMark separator;
        WelriTec.Fields.TextRange resultText;
        WelriTec.Fields.FieldMark end;
        field = new WelriTec.Fields.IfField(document);
        ((WelriTec.Fields.Field)field).Code = element.GetCode();
        ((WelriTec.Fields.Field)field).Type = element.GetFieldType();
        AddDocumentObject(field);
        for (i = 1; i < element.GetCodeItems().Count; i++) {
            if (!(element.GetCodeItems()[i] is string)) {
                if (!(element.GetCodeItems()[i] is DocElement2))
                    AddDocumentObject(element.GetCodeItems()[i] as WelriTec.Interface.IDocumentObject);
                else {
                    // Passing the item count as the index makes the nested field append at the
                    // paragraph's end.
                    BuildField(element.GetCodeItems()[i] as DocElement2, GetCurrentParagraph().Items.Count);
                }
            }
            else {
                textRange = new WelriTec.Fields.TextRange(document);
                textRange.Text = element.GetCodeItems()[i].ToString();
                AddDocumentObject(textRange);
            }
        }

        for (index = 0; index < element.GetResultItems().Count; index++) {
            // The separator is added once, before the first result item. An element with no result
            // items gets only a start and an end mark.
            if (index == 0) {
                separator = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
                AddDocumentObject(separator);
                ((WelriTec.Fields.Field)field).Separator = separator;
            }

            result = element.GetResultItems()[index] as FieldResult;
            // Result items that are not FieldResult are treated as nested elements and built at
            // the paragraph's end.
            if (result == null) {
                BuildField(element.GetResultItems()[index] as DocElement2, GetCurrentParagraph().Items.Count);
                continue;
            }

            for (j = 0; j < result.GetItems().Count; j++) {
                if (!(result.GetItems()[j] is string)) {
                    AddDocumentObject(result.GetItems()[j] as WelriTec.Interface.IDocumentObject);
                    continue;
                }

                resultText = new WelriTec.Fields.TextRange(document);
                resultText.Text = result.GetItems()[j].ToString();
                AddDocumentObject(resultText);
            }
        }

        end = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
        AddDocumentObject(end);
        ((WelriTec.Fields.Field)field).End = end;
        return field;
    }

    /// <summary>
    /// Creates a field of the class matching fieldType, fills its value, and inserts its marks in
    /// sequence starting at index. A null fieldCode throws; an empty one is accepted.
    /// </summary>
    private WelriTec.Interface.IField CreateField(string fieldCode, WelriTec.FieldType fieldType, int index) {
        WelriTec.Fields.TextRange textRange;
        WelriTec.Interface.IField field;
        WelriTec.Fields.MergeField mergeField;
        WelriTec.Fields.FieldMark separator, end;
        int decodeKey = 16;
        field = null;
        if (fieldCode == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.DecodeString("'\x1450", decodeKey));

        if (fieldType == WelriTec.FieldType.FieldMergeField) {
            mergeField = new WelriTec.Fields.MergeField(document);
            mergeField.FieldName = fieldCode;
            field = mergeField;
        }
        else if (fieldType == WelriTec.FieldType.FieldSequence) {
            field = new WelriTec.Fields.SequenceField(document);
        }
        else {
            field = new WelriTec.Fields.Field(document);
        }

        field.Type = fieldType;
        if (field.Type == WelriTec.FieldType.FieldFormula) {
            // Formula fields have three substrings removed from the code before it is stored and
            // shown.
            fieldCode = fieldCode.Replace(WelriTec.BookmarkStart.DecodeString("'\x1444", decodeKey), string.Empty);
            fieldCode = fieldCode.Replace(WelriTec.BookmarkStart.DecodeString("'\x1446", decodeKey), string.Empty);
            fieldCode = fieldCode.Replace(WelriTec.BookmarkStart.DecodeString("'\x1448", decodeKey), string.Empty);
        }

        // The code is stored as-is when it has no space or the field is an index field; otherwise
        // it is wrapped between two decoded strings.
        if (fieldCode.IndexOf(' ') == -1 || field.Type == WelriTec.FieldType.FieldIndex)
            ((WelriTec.Fields.Field)field).m_fieldValue = fieldCode;
        else
            ((WelriTec.Fields.Field)field).m_fieldValue = WelriTec.BookmarkStart.DecodeString("'\x144a", decodeKey) + fieldCode + WelriTec.BookmarkStart.DecodeString("'\x144c", decodeKey);

        if (fieldType == WelriTec.FieldType.FieldDocVariable)
            ((WelriTec.Fields.Field)field).FormattingString = WelriTec.BookmarkStart.DecodeString("'\x144e", decodeKey);

        // Each insert uses index++ so that every later mark follows the one before it.
        InsertDocumentObject(index++, field);
        if (field.Type != WelriTec.FieldType.FieldMergeField && field.Type != WelriTec.FieldType.FieldNext) {
            separator = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
            InsertDocumentObject(index++, separator);
            ((WelriTec.Fields.Field)field).Separator = separator;
        }

        // Merge and next fields stop after the start mark (merge fields also get no separator), so
        // they get no text run and no end mark.
        if (fieldType == WelriTec.FieldType.FieldMergeField || fieldType == WelriTec.FieldType.FieldNext)
            return field;

        // Sequence fields get a separator and an end mark but no text run between them.
        if (fieldType != WelriTec.FieldType.FieldSequence) {
            textRange = new WelriTec.Fields.TextRange(document);
            textRange.Text = fieldCode;
            InsertDocumentObject(index++, textRange);
            if (fieldType == WelriTec.FieldType.FieldHyperlink) {
                textRange.CharacterFormat.SetTextColor(System.Drawing.Color.Blue);
                textRange.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
            }
        }

        // For example, a plain field created at index 3 ends up as start 3, separator 4, text 5,
        // end 6.
        end = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
        InsertDocumentObject(index++, end);
        ((WelriTec.Fields.Field)field).End = end;
        return field;
    }
}
