/*
 * Serializes sequence fields and drop-down, check-box and text form fields through the shared
 * xmlWriter, taking every element name, attribute name and fixed text from BookmarkStart.b with a
 * key that stays the same within each method. The sequence path writes a nested wrapper carrying
 * an optional lock attribute, then hands the instruction text to WriteSequenceInstruction, which
 * builds it from the caption name and the two switch helpers. Each form-field writer pushes its
 * field onto the stack from GetPendingFieldStack, writes an element holding run properties, lock
 * state and optional form-field data, and then a second element with the same run properties and
 * fixed text.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Opens two nested elements and closes both before opening the third, so the instruction
    /// written by WriteSequenceInstruction is a sibling of the lock element, not its child.
    /// </summary>
    private void WriteSequenceField(SequenceField field)
    {
        int key = 6;

        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

        // The extra attribute is written only for locked fields; an unlocked field gets just the
        // one unconditional attribute.
        if (field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Must run between the start at the previous line and the end that follows, so the
        // instruction element nests inside this third element.
        this.WriteSequenceInstruction(field);
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Builds the whole instruction string before any XML is written, so the caption name and both
    /// switches reach the writer as one text node escaped by WriteString.
    /// </summary>
    private void WriteSequenceInstruction(SequenceField field)
    {
        StringBuilder builder;
        int key = 11;

        builder = new StringBuilder();
        builder.Append(BookmarkStart.b("", key));
        // CaptionName is concatenated as it stands; a null name adds nothing to the string, and
        // the trailing piece still follows.
        builder.Append(field.CaptionName + BookmarkStart.b("", key));
        // Each helper returns string.Empty for formats it does not list, but the piece appended
        // after it is still added. If neither format is listed, the text ends as the prefix, the
        // caption name and three trailing pieces with nothing between them.
        builder.Append(this.GetTextFormatSwitch2(field.TextFormat) + BookmarkStart.b("", key));
        builder.Append(this.GetNumberingFormatSwitch(field.NumberFormat) + BookmarkStart.b("", key));

        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Uses the four-argument overload with a null namespace, so only the prefix and local name
        // decide how the attribute is named.
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string) null, BookmarkStart.b("", key));
        this.xmlWriter.WriteString(builder.ToString());
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps only Uppercase, Lowercase, FirstCapital and Titlecase to a Separator-prefixed switch.
    /// Any other value, including an out-of-range enum, returns empty and leaves the instruction
    /// without a text-format switch.
    /// </summary>
    private string GetTextFormatSwitch2(TextFormat format)
    {
        switch (format)
        {
            case TextFormat.Uppercase:
                return this.Separator + BookmarkStart.b("", 10);
            case TextFormat.Lowercase:
                return this.Separator + BookmarkStart.b("", 10);
            case TextFormat.FirstCapital:
                return this.Separator + BookmarkStart.b("", 10);
            case TextFormat.Titlecase:
                return this.Separator + BookmarkStart.b("", 10);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only Number, Roman and Alphabetic produce a Separator-prefixed switch; every other
    /// CaptionNumberingFormat value returns an empty string.
    /// </summary>
    private string GetNumberingFormatSwitch(CaptionNumberingFormat format)
    {
        switch (format)
        {
            case CaptionNumberingFormat.Number:
                return this.Separator + BookmarkStart.b("", 17);
            case CaptionNumberingFormat.Roman:
                return this.Separator + BookmarkStart.b("", 17);
            case CaptionNumberingFormat.Alphabetic:
                return this.Separator + BookmarkStart.b("", 17);
            default:
                return string.Empty;
        }
    }

    private void WriteDropDownField(DropDownFormField field)
    {
        int key = 16;

        // The field is pushed before any output and is not popped here, so it is still on the
        // pending stack when this method returns.
        this.GetPendingFieldStack().Push(field);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

        if (field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        // Without form-field data, the element opened at the earlier start call carries only the
        // type and lock attributes.
        if (field.HasFFData)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            this.WriteFormField(field);
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The default value is written through ToString with no format, so it uses the current
            // culture's rules for whatever type DefaultDropDownValue has.
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), field.DefaultDropDownValue.ToString());
            this.xmlWriter.WriteEndElement();

            // The selected index is written only when it is above zero. An index of 0 (or a
            // negative one) writes nothing, and 2 writes the attribute value "2".
            if (field.DropDownSelectedIndex > 0)
            {
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), field.DropDownSelectedIndex.ToString());
                this.xmlWriter.WriteEndElement();
            }

            // Writes one element per item in collection order, using the three-argument overload,
            // so item.Text is the attribute value with no prefix.
            foreach (DropDownItem item in field.DropDownItems)
            {
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), item.Text);
                this.xmlWriter.WriteEndElement();
            }

            // These two ends close the list element and the form-field-data element, in reverse
            // order of opening.
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteEndElement();
        }

        // These close the lock element and the first outer element, leaving the writer at the
        // level where the second element with the same run properties starts.
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteString(BookmarkStart.b("", key));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Follows the same layout as the drop-down writer, but the form-field-data element holds only
    /// what WriteFormField writes.
    /// </summary>
    private void WriteCheckBoxField(CheckBoxFormField field)
    {
        int key = 15;

        this.GetPendingFieldStack().Push(field);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

        if (field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        if (field.HasFFData)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            this.WriteFormField(field);
            this.xmlWriter.WriteEndElement();
        }

        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteString(BookmarkStart.b("", key));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Shares the check-box layout, with a different key for BookmarkStart.b, so the names and
    /// fixed text come from that key.
    /// </summary>
    private void WriteTextField2(TextFormField field)
    {
        int key = 11;

        this.GetPendingFieldStack().Push(field);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

        if (field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        // When HasFFData is false, no form-field-data element is written, but the field has
        // already been pushed onto the pending stack.
        if (field.HasFFData)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            this.WriteFormField(field);
            this.xmlWriter.WriteEndElement();
        }

        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteString(BookmarkStart.b("", key));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }
}
