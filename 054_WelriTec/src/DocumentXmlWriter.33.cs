/*
 * Writes a form field's settings as "w"-prefixed XML child elements through the shared xmlWriter.
 * Common settings (entry and exit macros, help and status text, disabled state, calculate-on-exit,
 * name) are written only when set. After them comes one block for text inputs or check boxes;
 * other field types get only the common elements. Each element it opens it also closes, so its
 * output lands inside whatever element the caller already has open.
 */
using System; 
using WelriTec; 
using WelriTec.Fields; 

internal partial class DocumentXmlWriter : IDisposable
{

    private void WriteFormField(FormField formField)
    {
        TextFormField textField;
        CheckBoxFormField checkBox;
        FieldType fieldType;

        // Null and empty macro strings are both skipped, so no empty entryMacro element is
        // written.
        if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0)
        {
            xmlWriter.WriteStartElement("w", "entryMacro", null);
            xmlWriter.WriteAttributeString("w", "val", null, formField.MacroOnStart);
            xmlWriter.WriteEndElement();
        }

        if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0)
        {
            xmlWriter.WriteStartElement("w", "exitMacro", null);
            xmlWriter.WriteAttributeString("w", "val", null, formField.MacroOnEnd);
            xmlWriter.WriteEndElement();
        }

        // Unlike the macro checks, this tests only against the empty string.
        if (formField.Help != "")
        {
            // Bit 128 of Params picks the help type: Params 128 gives "Text", Params 0 gives
            // "AutoText".
            if ((formField.Params & 128) == 128)
            {
                xmlWriter.WriteStartElement("w", "helpText", null);
                xmlWriter.WriteAttributeString("w", "type", null, "Text");
                xmlWriter.WriteAttributeString("w", "val", null, formField.Help);
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("w", "helpText", null);
                xmlWriter.WriteAttributeString("w", "type", null, "AutoText");
                xmlWriter.WriteAttributeString("w", "val", null, formField.Help);
                xmlWriter.WriteEndElement();
            }
        }

        if (formField.StatusBarHelp != "")
        {
            // Bit 256 decides the status-text type on its own, apart from bit 128; Params 384 sets
            // both to "Text".
            if ((formField.Params & 256) == 256)
            {
                xmlWriter.WriteStartElement("w", "statusText", null);
                xmlWriter.WriteAttributeString("w", "type", null, "Text");
                xmlWriter.WriteAttributeString("w", "val", null, formField.StatusBarHelp);
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("w", "statusText", null);
                xmlWriter.WriteAttributeString("w", "type", null, "AutoText");
                xmlWriter.WriteAttributeString("w", "val", null, formField.StatusBarHelp);
                xmlWriter.WriteEndElement();
            }
        }

        // The enabled element appears only for a disabled field, with val "0"; an enabled field
        // writes nothing.
        if (!formField.Enabled)
        {
            xmlWriter.WriteStartElement("w", "enabled", null);
            xmlWriter.WriteAttributeString("w", "val", null, "0");
            xmlWriter.WriteEndElement();
        }

        if (formField.CalculateOnExit)
        {
            // The flag is carried by the empty element's presence alone, with no val attribute.
            xmlWriter.WriteStartElement("w", "calcOnExit", null);
            xmlWriter.WriteEndElement();
        }

        if (formField.Name != "")
        {
            xmlWriter.WriteStartElement("w", "name", null);
            xmlWriter.WriteAttributeString("w", "val", null, formField.Name);
            xmlWriter.WriteEndElement();
        }

        fieldType = formField.Type;

        switch (fieldType)
        {
            case WelriTec.FieldType.FieldFormTextInput:
                // Type must agree with the object's class, or the as-cast gives null and reading
                // MaximumLength throws NullReferenceException.
                textField = formField as TextFormField;
                xmlWriter.WriteStartElement("w", "textInput", null);

                // A maximum length of zero or less writes no maxLength element.
                if (textField.MaximumLength > 0)
                {
                    xmlWriter.WriteStartElement("w", "maxLength", null);
                    xmlWriter.WriteAttributeString("w", "val", null, textField.MaximumLength.ToString());
                    xmlWriter.WriteEndElement();
                }

                TextFormFieldType textType = textField.TextFieldType;

                // A text type outside these three cases writes no type element.
                switch (textType)
                {
                    case WelriTec.TextFormFieldType.RegularText:
                        xmlWriter.WriteStartElement("w", "type", null);
                        xmlWriter.WriteAttributeString("w", "val", null, "regular");
                        xmlWriter.WriteEndElement();
                        break;

                    case WelriTec.TextFormFieldType.NumberText:
                        xmlWriter.WriteStartElement("w", "type", null);
                        xmlWriter.WriteAttributeString("w", "val", null, "number");
                        xmlWriter.WriteEndElement();
                        break;

                    case WelriTec.TextFormFieldType.DateText:
                        xmlWriter.WriteStartElement("w", "type", null);
                        xmlWriter.WriteAttributeString("w", "val", null, "date");
                        xmlWriter.WriteEndElement();
                        break;
                    default:
                        break;
                }

                // The default element is always written, even when DefaultText is empty.
                xmlWriter.WriteStartElement("w", "default", null);
                xmlWriter.WriteAttributeString("w", "val", null, textField.DefaultText);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("w", "format", null);
                // Number and date fields write StringFormat; a regular field writes its TextFormat
                // value converted with ToString.
                if (textField.TextFieldType != WelriTec.TextFormFieldType.RegularText)
                {
                    xmlWriter.WriteAttributeString("w", "val", null, textField.StringFormat);
                }
                else
                {
                    xmlWriter.WriteAttributeString("w", "val", null, (textField.TextFormat).ToString());
                }

                xmlWriter.WriteEndElement();
                // The second close ends the textInput element; the return leaves the method, since
                // nothing follows the switch.
                xmlWriter.WriteEndElement();
                return;

            case WelriTec.FieldType.FieldFormCheckBox:
                checkBox = formField as CheckBoxFormField;

                xmlWriter.WriteStartElement("w", "checkBox", null);

                // Auto sizing writes an empty sizeAuto; any other size type writes size with an
                // explicit value.
                if (checkBox.SizeType == WelriTec.CheckBoxSizeType.Auto)
                {
                    xmlWriter.WriteStartElement("w", "sizeAuto", null);
                    xmlWriter.WriteEndElement();
                }
                else
                {
                    xmlWriter.WriteStartElement("w", "size", null);
                    // The stored size is doubled, so a CheckBoxSize of 10 writes "20".
                    xmlWriter.WriteAttributeString("w", "val", null, (checkBox.CheckBoxSize * 2).ToString());
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteStartElement("w", "default", null);
                if (checkBox.DefaultCheckBoxValue)
                {
                    xmlWriter.WriteAttributeString("w", "val", null, "1");
                }
                else
                {
                    xmlWriter.WriteAttributeString("w", "val", null, "0");
                }
                xmlWriter.WriteEndElement();

                // Checked writes an empty checked element. Unchecked with a true default writes
                // checked with val "0". Unchecked with a false default writes nothing, since the
                // state matches the default.
                if (checkBox.Checked)
                {
                    xmlWriter.WriteStartElement("w", "checked", null);
                    xmlWriter.WriteEndElement();
                }
                else if (checkBox.DefaultCheckBoxValue)
                {
                    xmlWriter.WriteStartElement("w", "checked", null);
                    xmlWriter.WriteAttributeString("w", "val", null, "0");
                    xmlWriter.WriteEndElement();
                }

                // Closes the checkBox element opened above.
                xmlWriter.WriteEndElement();
                break;

            // Other field types get no type-specific block.
            default:
                break;
        }
    }
}
