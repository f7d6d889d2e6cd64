/*
 * Writes a field and the items after it as nested XML elements through the shared xmlWriter, and
 * each method here closes every element it opens before returning. WriteFieldRun writes a whole
 * field in a fixed order: a start part with character format and lock flag, the value plus
 * formatting string, WriteTrailerElement, the field's Text, then WriteSeparatorElement.
 * WriteFieldInstruction chooses between a nested form, which walks the following siblings through
 * WriteParagraphItem, and a flat form, which writes the cleaned field code. WriteParagraphItem
 * recurses along NextSibling until it reaches a null item or a FieldEnd mark.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable {
    /// <summary>
    /// The five groups below appear in the output in call order, so moving a call changes the
    /// structure of the written field.
    /// </summary>
    private void WriteFieldRun(Field A_0) {
        // i is the second argument to every ClipboardData.b call in this method, and the other
        // methods pass their own values (8, 6, 12, 7, 9).
        int i = 16;
        this.xmlWriter.WriteStartElement(ClipboardData.b("Ior", i), ClipboardData.b("uyvn", i));
        this.WriteCharacterFormat3(A_0.CharacterFormat);
        this.xmlWriter.WriteStartElement(ClipboardData.b("Uynp{", i), ClipboardData.b("J|u}", i));
        this.xmlWriter.WriteAttributeString(ClipboardData.b("Uftvkh", i), ClipboardData.b("p", i), ClipboardData.b("J|", i));
        // Only locked fields get this second attribute. An unlocked field keeps just the one
        // attribute above.
        if (A_0.IsLocked) {
            this.xmlWriter.WriteAttributeString(ClipboardData.b("Uftvkh", i), ClipboardData.b("p", i), ClipboardData.b("J|", i), ClipboardData.b("Vyof|", i));
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(ClipboardData.b("Wkuvk", i), ClipboardData.b("Ihs{os", i));
        this.xmlWriter.WriteStartElement(ClipboardData.b("LFWYp", i), ClipboardData.b("Uyvn", i));
        this.xmlWriter.WriteAttributeString(ClipboardData.b("Uytvwo", i), ClipboardData.b("s", i), ClipboardData.b("uxo{", i), ClipboardData.b("Uytvwo", i));
        // Value and FormattingString are joined straight after the fixed prefix with nothing
        // between them, so any spacing has to be inside FormattingString already.
        this.xmlWriter.WriteString(ClipboardData.b("xolsx", i) + A_0.Value + A_0.FormattingString);
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        // The trailer element sits between the value text and the Text content and divides the two
        // parts of the field.
        this.WriteTrailerElement();
        this.xmlWriter.WriteStartElement(ClipboardData.b("Wkuvk", i), ClipboardData.b("Ihs{os", i));
        this.xmlWriter.WriteStartElement(ClipboardData.b("Wnmzko", i), ClipboardData.b("K|{~", i));
        this.xmlWriter.WriteAttributeString(ClipboardData.b("\\tyx|l|", i), ClipboardData.b("p", i), ClipboardData.b("Jsoy", i));
        this.xmlWriter.WriteString(A_0.Text);
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        // The separator element is the last thing written for the field.
        this.WriteSeparatorElement();
    }
    /// <summary>
    /// Writes one fixed element with a single attribute and no content. It reads no state other
    /// than xmlWriter.
    /// </summary>
    private void WriteTrailerElement() {
        int i = 8;
        this.xmlWriter.WriteStartElement(ClipboardData.b("KW_[]R_XUe", i), ClipboardData.b("KW_[]R_XUe", i));
        this.xmlWriter.WriteStartElement(ClipboardData.b("RWNZ\\WR_^po", i), ClipboardData.b("klmTUXYZ", i));
        this.xmlWriter.WriteAttributeString(ClipboardData.b("KW_[]R_XUe^]XUe", i), ClipboardData.b("KishR", i), ClipboardData.b("{~oX{~o", i));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }
    private void WriteSeparatorElement() {
        int i = 6;
        this.xmlWriter.WriteStartElement(ClipboardData.b("Mejg_i", i), ClipboardData.b("HMUL", i));
        this.xmlWriter.WriteStartElement(ClipboardData.b("Wkuvk", i), ClipboardData.b("uyvn", i));
        this.xmlWriter.WriteAttributeString(ClipboardData.b("Uytvwo", i), ClipboardData.b("s", i), ClipboardData.b("uxo{", i));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Accepts null. Without a field it writes the same two elements but leaves out the character
    /// format and the lock attribute, which WriteNullField depends on.
    /// </summary>
    private void WriteFieldBegin(Field A_0) {
        int i = 12;
        this.xmlWriter.WriteStartElement(ClipboardData.b("Yd^^Zj", i), ClipboardData.b("NZ`acefb", i));
        if (A_0 != null) {
            this.WriteCharacterFormat3(A_0.CharacterFormat);
        }
        this.xmlWriter.WriteStartElement(ClipboardData.b("Ior", i), ClipboardData.b("uyvn", i));
        this.xmlWriter.WriteAttributeString(ClipboardData.b("Uftvkh", i), ClipboardData.b("p", i), ClipboardData.b("J|", i));
        // The null test is evaluated first, so IsLocked is never read on a null field.
        if (A_0 != null && A_0.IsLocked) {
            this.xmlWriter.WriteAttributeString(ClipboardData.b("Uftvkh", i), ClipboardData.b("p", i), ClipboardData.b("J|", i), ClipboardData.b("Uytvwo", i));
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }
    private void WriteNullField() {
        this.WriteFieldBegin((Field)null);
    }
    private void WriteFieldInstruction(Field A_0) {
        int i = 7;
        // Fields that ShouldWriteField rejects produce no output at all.
        if (!this.ShouldWriteField(A_0)) {
            return;
        }
        // When Code equals NestedFieldCode, the siblings up to the next FieldEnd mark are written
        // inside this one outer element by WriteParagraphItem.
        if (A_0.Code == A_0.NestedFieldCode) {
            this.xmlWriter.WriteStartElement(ClipboardData.b("lgb_", i), ClipboardData.b("lbhjomALpqromo", i));
            this.WriteField(A_0);
            this.xmlWriter.WriteAttributeString(ClipboardData.b("Rinh,NqoLhl,", i), ClipboardData.b("SdjU{vk", i), ClipboardData.b("Ufn", i));
            this.WriteParagraphItem(A_0.NextSibling as ParagraphBase);
            this.xmlWriter.WriteEndElement();
            return;
        }
        // The flat form starts with a begin part that carries no field data and then writes the
        // code text.
        this.WriteNullField();
        this.xmlWriter.WriteStartElement(ClipboardData.b("Nbnhr\\roorZ", i), ClipboardData.b("\\ekc]nm`{UehY", i));
        this.WriteCharacterFormat3(A_0.CharacterFormat);
        // A field marked as a deleted revision opens the same element name as the nested form. Any
        // other field opens a different element.
        if (A_0.CharacterFormat.IsDeleteRevision) {
            this.xmlWriter.WriteStartElement(ClipboardData.b("lgb_", i), ClipboardData.b("lbhjomALpqromo", i));
        } else {
            this.xmlWriter.WriteStartElement(ClipboardData.b("MVUR]_WRefc]TVU", i), ClipboardData.b("KYXW^`XWab`jXVQXX", i));
        }
        this.xmlWriter.WriteAttributeString(ClipboardData.b("]gqiNqoLhl,", i), ClipboardData.b("KZIK", i), ClipboardData.b("{oo~", i), ClipboardData.b("`ombj", i));
        this.xmlWriter.WriteString(this.CleanFieldText(A_0.Code));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Walks the sibling chain that starts at A_0 by recursion, one call per item, so a long chain
    /// uses one stack frame per sibling.
    /// </summary>
    private void WriteParagraphItem(ParagraphBase A_0) {
        int i = 9;
        // nestedCount is reset on every call, so reaching a FieldEnd mark here always ends the
        // walk after the mark is written.
        int nestedCount = 0;
        if (A_0 == null) {
            return;
        }
        // Example: for the siblings Field, TextRange, FieldEnd, TextRange, the walk writes the
        // field via WriteField2, then the text run, then the end mark, and stops without writing
        // the last TextRange.
        if (A_0 is Field) {
            nestedCount++;
            this.WriteField2(A_0 as Field);
        } else if (A_0 is FieldMark) {
            this.WriteFieldMark(A_0 as FieldMark);
            if ((A_0 as FieldMark).Type == FieldMarkType.FieldEnd && nestedCount == 0) {
                return;
            }
        } else if (A_0 is TextRange) {
            TextRange textRange = A_0 as TextRange;
            this.xmlWriter.WriteStartElement(ClipboardData.b("RVNZ\\WRa", i), ClipboardData.b("XUNUQRSTU", i), ClipboardData.b("OPOMSQORST", i));
            this.WriteCharacterFormat3(textRange.CharacterFormat);
            // The text is passed together with the run's IsDeleteRevision flag.
            this.WriteTextWithBreaks(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
            this.xmlWriter.WriteEndElement();
        }
        // Items of any other type write nothing but do not stop the walk.
        this.WriteParagraphItem(A_0.NextSibling as ParagraphBase);
    }
}
