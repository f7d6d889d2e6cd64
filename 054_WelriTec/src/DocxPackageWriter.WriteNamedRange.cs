/*
 * Writes XML for a named-range part, footnote or endnote bodies, sequence (caption) fields, and
 * dropdown, checkbox and text form fields, all through the shared writer field, with every
 * namespace URI looked up in the namespaceMap field. WriteNamedRange reassigns namespaceMap from
 * the map returned by adit.DocxNameSpace.GetDocumentNameSpaces(), and every later lookup that
 * reads the field sees that assignment. The three form-field writers push their field onto the
 * stack from EnsurePendingFields() before writing any markup. WriteTextFieldValue may rewrite the
 * field's TextRange.Text before emitting it, and it stores field.End in fieldEnd, so both changes
 * outlive the call.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Formatting;

internal partial class DocxPackageWriter:IDisposable
{
    /// <summary>
    /// Writes an outer element whose local name is partType, then two children whose local name is
    /// itemName, each holding a chain of three nested empty elements; every child is closed here,
    /// but the outer element started first is still open when the method returns.
    /// </summary>
    private void WriteNamedRange(string partType, string itemName)
    {
        // Every namespaceMap lookup below, and in any later call that reads the field, resolves
        // against this newly assigned map.
        namespaceMap = adit.DocxNameSpace.GetDocumentNameSpaces()[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)];
        writer.WriteStartElement(ColumnCollection.b("衏ᐱङ", 0), partType, namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        // Each of these calls passes null as the namespace argument and a URI from namespaceMap as
        // the value, so the outer start tag carries namespace URIs as attribute values; they must
        // precede the first child element, because attributes can only be added while the start
        // tag is still open.
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑", 0), ColumnCollection.b("衏ᐱङ", 0), null, namespaceMap[ColumnCollection.b("衏ᐱङ", 0)]);
        // First itemName child; its two attributes use the three-argument overload (local name,
        // namespace, value).
        writer.WriteStartElement(ColumnCollection.b("衏ᐱङ", 0), itemName, namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)], ColumnCollection.b("禑", 0));
        writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)], ColumnCollection.b("禑", 0));
        // Three nested empty elements; the four WriteEndElement calls close them innermost first
        // and then close the itemName child itself.
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Second itemName child with the same attribute and nesting shape as the first; removing
        // one of the four closing calls below would leave it open around whatever the caller
        // writes next.
        writer.WriteStartElement(ColumnCollection.b("衏ᐱङ", 0), itemName, namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)], ColumnCollection.b("禑", 0));
        writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)], ColumnCollection.b("禑", 0));
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 0), namespaceMap[ColumnCollection.b("斐ᔨड़⨪€㐮⍰⸲ⶴ?う", 0)]);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Wraps all body regions of one footnote in a single element that carries id as its attribute;
    /// isEndnote only chooses which start-element call opens that wrapper.
    /// </summary>
    private void WriteFootnoteBodies(Footnote footnote, bool isEndnote, int id)
    {
        if (isEndnote)
        {
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 1), namespaceMap[ColumnCollection.b("沚阞礠܂", 1)]);
        }
        else
        {
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 1), namespaceMap[ColumnCollection.b("沚阞礠܂", 1)]);
        }
        // The id attribute has to be written before the first region, because region content
        // closes the start tag.
        writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 1), namespaceMap[ColumnCollection.b("沚阞礠܂", 1)], id.ToString());
        // Regions are written in Items order through WriteBodyRegion with false; an empty Items
        // still yields the wrapper with its id.
        foreach (BodyRegion region in footnote.TextBody.Items)
        {
            WriteBodyRegion(region, false);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an element holding one inner element with an attribute, adding a second attribute
    /// when the field is locked, then a sibling element whose content is the instruction text from
    /// WriteCaptionField.
    /// </summary>
    private void WriteSequenceField(SequenceField field)
    {
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 17), ColumnCollection.b("禑ᔓण", 17), namespaceMap[ColumnCollection.b("禑ᔓण", 17)]);
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 17), ColumnCollection.b("禑ᔓण", 17), namespaceMap[ColumnCollection.b("禑ᔓण", 17)]);
        writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 17), ColumnCollection.b("禑ᔓण", 17), namespaceMap[ColumnCollection.b("禑ᔓण", 17)], ColumnCollection.b("禑ᔓण", 17));

        // The lock attribute must be added before the closing call below, while the inner start
        // tag is still open.
        if (field.IsLocked)
        {
            writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 17), ColumnCollection.b("禑ᔓण", 17), namespaceMap[ColumnCollection.b("禑ᔓण", 17)], ColumnCollection.b("禑ᔓण", 17));
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 17), ColumnCollection.b("禑ᔓण", 17), namespaceMap[ColumnCollection.b("禑ᔓण", 17)]);
        WriteCaptionField(field);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the instruction text from a leading fragment, CaptionName, the case switch and the
    /// numbering switch, with each of the last three followed by the same separator fragment, then
    /// writes it as the text of one element that has one attribute.
    /// </summary>
    private void WriteCaptionField(SequenceField field)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(ColumnCollection.b("禑ᔓण", 4));
        // Concatenating a null CaptionName yields just the separator; when both switch helpers
        // return empty, the text is lead + CaptionName + separator three times in a row.
        builder.Append(field.CaptionName + ColumnCollection.b("禑ᔓण", 4));
        builder.Append(GetCaseSwitch2(field.TextFormat) + ColumnCollection.b("禑ᔓण", 4));
        builder.Append(GetNumberingSwitch(field.NumberFormat) + ColumnCollection.b("禑ᔓण", 4));
        writer.WriteStartElement(ColumnCollection.b("禑ᔓण", 4), ColumnCollection.b("禑ᔓण", 4), namespaceMap[ColumnCollection.b("禑ᔓण", 4)]);
        writer.WriteAttributeString(ColumnCollection.b("禑ᔓण", 4), ColumnCollection.b("禑ᔓण", 4), null, ColumnCollection.b("禑ᔓण", 4));
        writer.WriteString(builder.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns BackSlashString plus a fragment for the four listed TextFormat values and an empty
    /// string for any other value, so that part of the caption text is left empty.
    /// </summary>
    private string GetCaseSwitch2(TextFormat captionFormat)
    {
        switch (captionFormat)
        {
            case TextFormat.Uppercase:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 16);
            case TextFormat.Lowercase:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 16);
            case TextFormat.FirstCapital:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 16);
            case TextFormat.Titlecase:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 16);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns BackSlashString plus a fragment for Roman, Alphabetic and Number, and an empty
    /// string for any other format.
    /// </summary>
    private string GetNumberingSwitch(CaptionNumberingFormat captionFormat)
    {
        switch (captionFormat)
        {
            case CaptionNumberingFormat.Roman:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 15);
            case CaptionNumberingFormat.Alphabetic:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 15);
            case CaptionNumberingFormat.Number:
                return BackSlashString + ColumnCollection.b("沚阞礠܂", 15);
        }

        return string.Empty;
    }

    /// <summary>
    /// The field is pushed onto the pending stack before any markup is written. The method then
    /// writes a run-level element with the character format and an inner element carrying the
    /// attributes and the optional form-field data, followed by a second element that repeats the
    /// character format and holds fixed text.
    /// </summary>
    private void WriteDropDownField(DropDownFormField field)
    {
        EnsurePendingFields().Push(field);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
        WriteCharacterFormat(field.CharacterFormat);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
        writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 15), ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)], ColumnCollection.b("沚阞礠܂", 15));
        if (field.IsLocked)
        {
            writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 15), ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)], ColumnCollection.b("沚阞礠܂", 15));
        }
        // Without FF data, only the attribute or attributes appear on the inner element.
        if (field.HasFFData)
        {
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
            // Shared form-field data goes first, inside the element opened just above, ahead of
            // the dropdown-specific children.
            WriteFormField(field);
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
            writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 15), ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)], field.DefaultDropDownValue.ToString());
            writer.WriteEndElement();

            // The selected index is written only when it is greater than zero: an index of 2
            // produces an element whose attribute value is "2", while 0 or a negative value
            // produces no element.
            if (field.DropDownSelectedIndex > 0)
            {
                writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
                writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 15), ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)], field.DropDownSelectedIndex.ToString());
                writer.WriteEndElement();
            }

            // One element per item in collection order, with item.Text as the attribute value; an
            // empty collection writes none.
            foreach (DropDownItem item in field.DropDownItems)
            {
                writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
                writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)], item.Text);
                writer.WriteEndElement();
            }
            // These two calls close the elements opened before and after WriteFormField; the next
            // two close the inner and outer elements opened at the top.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Second element: the character format is written again because it belongs to this new
        // element.
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
        WriteCharacterFormat(field.CharacterFormat);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 15), namespaceMap[ColumnCollection.b("沚阞礠܂", 15)]);
        writer.WriteString(ColumnCollection.b("沚阞礠܂", 15));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same layout as the dropdown writer, except that the data element holds only what
    /// WriteFormField writes.
    /// </summary>
    private void WriteCheckBoxField(CheckBoxFormField field)
    {
        EnsurePendingFields().Push(field);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)]);
        WriteCharacterFormat(field.CharacterFormat);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)]);
        writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 6), ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)], ColumnCollection.b("沚阞礠܂", 6));
        if (field.IsLocked)
        {
            writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 6), ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)], ColumnCollection.b("沚阞礠܂", 6));
        }
        if (field.HasFFData)
        {
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)]);
            WriteFormField(field);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)]);
        WriteCharacterFormat(field.CharacterFormat);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 6), namespaceMap[ColumnCollection.b("沚阞礠܂", 6)]);
        writer.WriteString(ColumnCollection.b("沚阞礠܂", 6));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same layout as the checkbox writer, for a text form field.
    /// </summary>
    private void WriteTextFormField(TextFormField field)
    {
        EnsurePendingFields().Push(field);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)]);
        WriteCharacterFormat(field.CharacterFormat);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)]);
        writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 16), ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)], ColumnCollection.b("沚阞礠܂", 16));
        if (field.IsLocked)
        {
            writer.WriteAttributeString(ColumnCollection.b("沚阞礠܂", 16), ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)], ColumnCollection.b("沚阞礠܂", 16));
        }
        if (field.HasFFData)
        {
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)]);
            WriteFormField(field);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)]);
        WriteCharacterFormat(field.CharacterFormat);
        writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 16), namespaceMap[ColumnCollection.b("沚阞礠܂", 16)]);
        writer.WriteString(ColumnCollection.b("沚阞礠܂", 16));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Chooses the text to emit, writing it back into field.TextRange.Text on the way, then writes
    /// it either one character per element or as a single element.
    /// </summary>
    private void WriteTextFieldValue(TextFormField field)
    {
        int length;
        string text;
        bool bEmpty;
        text = string.Empty;
        bEmpty = false;
        // Empty range text, or text flagged as default, is replaced by DefaultText when that is
        // non-empty: RegularText fields pass it through FormFieldConverter.ApplyTextFormat, other
        // types copy it unchanged. bEmpty becomes true even when DefaultText is empty.
        if (field.TextRange.Text.Length == 0 || field.IsDefaultText)
        {
            if (field.DefaultText.Length > 0)
            {
                if (field.TextFieldType != TextFormFieldType.RegularText)
                {
                    field.TextRange.Text = field.DefaultText;
                }
                else
                {
                    field.TextRange.Text = FormFieldConverter.ApplyTextFormat(field.TextFormat, field.DefaultText);
                }
            }
            bEmpty = true;
        }
        else if (field.TextFieldType == TextFormFieldType.RegularText)
        {
            // A regular field with its own text is reformatted in place; other field types keep
            // their text as it is.
            field.TextRange.Text = FormFieldConverter.ApplyTextFormat(field.TextFormat, field.TextRange.Text);
        }
        // On the default-text path each UTF-16 code unit gets its own element with
        // field.CharacterFormat: "abc" yields three elements holding "a", "b" and "c". When both
        // texts are empty, the loop runs zero times and nothing is written.
        if (bEmpty)
        {
            text = field.TextRange.Text;
            length = text.Length;
            for (int i = 0; i < length; i++)
            {
                writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 1), namespaceMap[ColumnCollection.b("沚阞礠܂", 1)]);
                WriteCharacterFormat(field.CharacterFormat);
                string s = text.Substring(i, 1);
                WriteTextSegment(s, false);
                writer.WriteEndElement();
            }
        }
        else
        {
            // The single element uses the range's own CharacterFormat rather than the field's, and
            // is written even when the check below skips the text.
            writer.WriteStartElement(ColumnCollection.b("沚阞礠܂", 1), namespaceMap[ColumnCollection.b("沚阞礠܂", 1)]);
            WriteCharacterFormat(field.TextRange.CharacterFormat);
            if (field.TextRange.Text != string.Empty)
            {
                WriteTextSegment(field.TextRange.Text, false);
            }
            writer.WriteEndElement();
        }
        // Set on both paths, so fieldEnd always holds this field's End after the call.
        fieldEnd = field.End;
    }
}
