/*
 * Serializes one form field's settings to XML through the class's shared xmlWriter. It first
 * writes a flat run of optional child elements for the common properties, then one nested element
 * with the settings specific to text-input or check-box fields. Every element and attribute name,
 * and several fixed attribute values, come from BookmarkStart.b with the same key, so the method
 * only decides which pieces appear and in what order. The writer must already be inside the
 * caller's enclosing element, and each element started here is closed before returning, leaving
 * the nesting depth unchanged.
 */
using WelriTec;
using WelriTec.Fields;
using System;

internal partial class sprố : IDisposable
{
    /// <summary>
    /// Writes in a fixed order: macros, help text, status-bar help, disabled flag,
    /// calculate-on-exit, name, then the type block, so reordering the calls changes the element
    /// order in the output. Field types other than the two handled in the switch produce only the
    /// common elements.
    /// </summary>
    private void WriteFormField(FormField formField)
    {
        // Passed unchanged to every BookmarkStart.b lookup in this method.
        int key = 10;
        TextFormField textFormField;
        CheckBoxFormField checkBoxFormField;
        string text;

        // A null or empty macro string writes nothing, so the element is left out rather than
        // written with an empty value.
        if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.MacroOnStart);
            xmlWriter.WriteEndElement();
        }

        // Same rule as the start macro: null or empty skips the element.
        if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.MacroOnEnd);
            xmlWriter.WriteEndElement();
        }

        // Only an empty string skips this element.
        if (formField.Help != "")
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // Bit 0x80 of Params picks which of two fixed attribute values precedes the help text.
            // For Params = 0x180 this bit and the 0x100 bit tested below are both set, so both
            // help elements take their first variant.
            if ((formField.Params & 0x80) == 128)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            else
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.Help);
            xmlWriter.WriteEndElement();
        }

        if (formField.StatusBarHelp != "")
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // Same scheme as the help element, but tested on bit 0x100.
            if ((formField.Params & 0x100) == 256)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            else
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.StatusBarHelp);
            xmlWriter.WriteEndElement();
        }

        // Written only when the field is disabled, so an enabled field adds no element.
        if (!formField.Enabled)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        // An empty element whose presence alone carries the flag.
        if (formField.CalculateOnExit)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (formField.Name != "")
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.Name);
            xmlWriter.WriteEndElement();
        }

        FieldType type = formField.Type;
        switch (type)
        {
            case FieldType.FieldFormTextInput:
                textFormField = formField as TextFormField;
                // Outer element for the text settings; it stays open across the nested elements
                // and is closed at the end of this case.
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                // A maximum length of zero or less leaves this element out.
                if (textFormField.MaximumLength > 0)
                {
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textFormField.MaximumLength.ToString());
                    xmlWriter.WriteEndElement();
                }

                // A TextFieldType outside these three writes no type element, and the default-text
                // and format elements still follow.
                switch (textFormField.TextFieldType)
                {
                    case TextFormFieldType.RegularText:
                        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                        xmlWriter.WriteEndElement();
                        break;
                    case TextFormFieldType.NumberText:
                        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                        xmlWriter.WriteEndElement();
                        break;
                    case TextFormFieldType.DateText:
                        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                        xmlWriter.WriteEndElement();
                        break;
                }

                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textFormField.DefaultText);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                // Number and date fields write StringFormat, while regular text writes the
                // ToString() text of TextFormat, so the same element takes its value from a
                // different property depending on the field type.
                if (textFormField.TextFieldType != TextFormFieldType.RegularText)
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textFormField.StringFormat);
                }
                else
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textFormField.TextFormat.ToString());
                }
                xmlWriter.WriteEndElement();
                // Closes the outer text-settings element before returning.
                xmlWriter.WriteEndElement();
                return;

            case FieldType.FieldFormCheckBox:
                checkBoxFormField = formField as CheckBoxFormField;
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                // A fixed size writes the value doubled, so a CheckBoxSize of 10 is written as
                // "20"; automatic sizing writes an empty element instead.
                if (checkBoxFormField.SizeType != CheckBoxSizeType.Auto)
                {
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (checkBoxFormField.CheckBoxSize * 2).ToString());
                    xmlWriter.WriteEndElement();
                }
                else
                {
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                // The default state is always written, as one of two fixed values.
                if (checkBoxFormField.DefaultCheckBoxValue)
                {
                    text = BookmarkStart.b("", key);
                }
                else
                {
                    text = BookmarkStart.b("", key);
                }
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), text);
                xmlWriter.WriteEndElement();

                // A checked box writes an empty element. An unchecked box whose default is checked
                // writes an element with an explicit attribute value, so the unchecked state is
                // still recorded. Unchecked with an unchecked default writes nothing.
                if (checkBoxFormField.Checked)
                {
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteEndElement();
                }
                else if (checkBoxFormField.DefaultCheckBoxValue)
                {
                    xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                    xmlWriter.WriteEndElement();
                }
                // Closes the outer check-box element before returning.
                xmlWriter.WriteEndElement();
                return;
        }
    }
}
