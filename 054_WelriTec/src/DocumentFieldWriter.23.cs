/*
 * Serializes form fields and text boxes as XML through a shared writer, with element namespaces
 * looked up by the prefixes "w" and "v" in namespaceMap. WriteFormField first writes optional
 * property elements in a fixed order, then a type-specific block for text inputs or check boxes.
 * Text boxes reach output through WriteTextBoxItems, which passes each item to WriteTextBox2. That
 * method sends rotated boxes to WriteRotatedTextBox and all others to ExportShape. Every
 * StartElementInNamespace call is matched by an EndElement in reverse order, so the nesting of
 * run, picture, shape and textbox elements stays balanced.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Each optional element below is written only when its property is non-empty, set or disabled,
    /// so default properties produce no element. The output order follows the order of the checks.
    /// </summary>
    private void WriteFormField(FormField field)
    {
        // A null macro and a zero-length macro are treated the same: neither writes an element.
        if (field.MacroOnStart != null && field.MacroOnStart.Length > 0)
        {
            writer.StartElementInNamespace("entryMacro", namespaceMap["w"]);
            {
                writer.WriteEncodedAttribute("val", namespaceMap["w"],
                field.MacroOnStart);
            }
            writer.EndElement();
        }
        if (field.MacroOnEnd != null && field.MacroOnEnd.Length > 0)
        {
            writer.StartElementInNamespace("exitMacro", namespaceMap["w"]);
            {
                writer.WriteEncodedAttribute("val", namespaceMap["w"],
                field.MacroOnEnd);
            }
            writer.EndElement();
        }
        if (field.Help != string.Empty)
        {
            writer.StartElementInNamespace("helpText", namespaceMap["w"]);
            {
                // Bit 128 of Params picks the help type: set gives "text", clear gives "autoText".
                // For Params = 384, 384 & 128 = 128, so the type is "text".
                if ((field.Params & 128) == 128)
                    writer.WriteEncodedAttribute("type", namespaceMap["w"], "text");
                else
                    writer.WriteEncodedAttribute("type", namespaceMap["w"], "autoText");
                writer.WriteEncodedAttribute("val", namespaceMap["w"],
                    field.Help);
            }
            writer.EndElement();
        }
        if (field.StatusBarHelp != string.Empty)
        {
            writer.StartElementInNamespace("statusText", namespaceMap["w"]);
            {
                // Bit 256 does the same for the status text. Params = 384 has it set and gives
                // "text", while Params = 128 gives "autoText" here.
                if ((field.Params & 256) == 256)
                    writer.WriteEncodedAttribute("type", namespaceMap["w"], "text");
                else
                    writer.WriteEncodedAttribute("type", namespaceMap["w"], "autoText");
                writer.WriteEncodedAttribute("val", namespaceMap["w"],
                    field.StatusBarHelp);
            }
            writer.EndElement();
        }
        // Only a disabled field gets an element, with val "0"; an enabled field writes nothing.
        if (!field.Enabled)
        {
            writer.StartElementInNamespace("enabled", namespaceMap["w"]);
            {
                writer.WriteEncodedAttribute("val", namespaceMap["w"], "0");
            }
            writer.EndElement();
        }
        //write CalculateOnExit
        if (field.CalculateOnExit)
        {
            // An empty element with no attribute marks the flag as on.
            writer.StartElementInNamespace("calcOnExit", namespaceMap["w"]);
            writer.EndElement();
        }
        if (field.Name != string.Empty)
        {
            writer.StartElementInNamespace("name", namespaceMap["w"]);
            {
                writer.WriteEncodedAttribute("val", namespaceMap["w"],
                field.Name);
            }
            writer.EndElement();
        }

        // Field types other than text input and check box match no case and get no type block.
        switch (field.Type)
        {
            case FieldType.FieldFormTextInput:
                TextFormField textField = field as TextFormField;
                writer.StartElementInNamespace("textInput", namespaceMap["w"]);

                // A MaximumLength of zero or less writes no maxLength element.
                if (textField.MaximumLength > 0)
                {
                    writer.StartElementInNamespace("maxLength", namespaceMap["w"]);
                    {
                        writer.WriteEncodedAttribute("val", namespaceMap["w"],
                        textField.MaximumLength.ToString());
                    }
                    writer.EndElement();
                }

                // Each of the six TextFieldType cases maps to one type value. Any other value
                // writes no type element.
                switch (textField.TextFieldType)
                {
                    case TextFormFieldType.RegularText:
                        writer.StartElementInNamespace("type", namespaceMap["w"]);
                        {
                            writer.WriteEncodedAttribute("val", namespaceMap["w"],
                        "regular");
                        }
                        writer.EndElement();
                        break;

                    case TextFormFieldType.NumberText:
                        writer.StartElementInNamespace("type", namespaceMap["w"]);
                        {
                            writer.WriteEncodedAttribute("val", namespaceMap["w"],
                            "number");
                        }
                        writer.EndElement();
                        break;

                    case TextFormFieldType.DateText:
                        writer.StartElementInNamespace("type", namespaceMap["w"]);
                        {
                            writer.WriteEncodedAttribute("val", namespaceMap["w"],
                            "date");
                        }
                        writer.EndElement();
                        break;

                    case TextFormFieldType.CurrentDate:
                        writer.StartElementInNamespace("type", namespaceMap["w"]);
                        {
                            writer.WriteEncodedAttribute("val", namespaceMap["w"],
                            "currentDate");
                        }
                        writer.EndElement();
                        break;

                    case TextFormFieldType.CurrentTime:
                        writer.StartElementInNamespace("type", namespaceMap["w"]);
                        {
                            writer.WriteEncodedAttribute("val", namespaceMap["w"],
                            "currentTime");
                        }
                        writer.EndElement();
                        break;

                    case TextFormFieldType.Calculation:
                        writer.StartElementInNamespace("type", namespaceMap["w"]);
                        {
                            writer.WriteEncodedAttribute("val", namespaceMap["w"],
                            "calculated");
                        }
                        writer.EndElement();
                        break;
                }

                //write DefaultText
                writer.StartElementInNamespace("default", namespaceMap["w"]);
                {
                    // The default element is written for every text input, even when DefaultText
                    // is empty.
                    writer.WriteEncodedAttribute("val", namespaceMap["w"],
                    textField.DefaultText);
                }
                writer.EndElement();

                writer.StartElementInNamespace("format", namespaceMap["w"]);
                // Non-regular types (number, date, current date or time, calculated) take their
                // format string from StringFormat. Regular text uses the TextFormat enum name.
                // When regular text has TextFormat.None, the format element is still written, but
                // with no val attribute.
                if (textField.TextFieldType != TextFormFieldType.RegularText)
                {
                    writer.WriteEncodedAttribute("val", namespaceMap["w"], textField.StringFormat);
                }
                else if (textField.TextFormat != TextFormat.None)
                {
                    writer.WriteEncodedAttribute("val", namespaceMap["w"], textField.TextFormat.ToString());
                }
                writer.EndElement();

                // Closes the textInput element opened at the start of this case.
                writer.EndElement();
                break;

            case FieldType.FieldFormCheckBox:
                CheckBoxFormField checkField = field as CheckBoxFormField;

                writer.StartElementInNamespace("checkBox", namespaceMap["w"]);

                // Exactly writes an explicit size of twice CheckBoxSize; for example, CheckBoxSize
                // 10 gives val "20". Every other SizeType writes an empty sizeAuto element.
                if (checkField.SizeType == CheckBoxSizeType.Exactly)
                {
                    writer.StartElementInNamespace("size", namespaceMap["w"]);
                    {
                        writer.WriteEncodedAttribute("val", namespaceMap["w"],
                            (checkField.CheckBoxSize * 2).ToString());
                    }
                    writer.EndElement();
                }
                else
                {
                    writer.StartElementInNamespace("sizeAuto", namespaceMap["w"]);
                    writer.EndElement();
                }
                //write DefaultCheckBoxValue
                writer.StartElementInNamespace("default", namespaceMap["w"]);
                {
                    string val;
                    // The default is written as "1" or "0" on every check box, so it is always
                    // present for the checked logic below.
                    if (checkField.DefaultCheckBoxValue)
                        val = "1";
                    else
                        val = "0";
                    writer.WriteEncodedAttribute("val", namespaceMap["w"],
                    val);
                }
                writer.EndElement();

                //write Checked
                if (checkField.Checked)
                {
                    // A checked box writes a bare element. An unchecked box whose default is on
                    // writes val "0", so the current state overrides the default. When both are
                    // off nothing is written, because the default already says unchecked.
                    writer.StartElementInNamespace("checked", namespaceMap["w"]);
                    writer.EndElement();
                }
                else if (checkField.DefaultCheckBoxValue)
                {
                    writer.StartElementInNamespace("checked", namespaceMap["w"]);
                    {
                        writer.WriteEncodedAttribute("val", namespaceMap["w"], "0");
                    }
                    writer.EndElement();
                }

                // Closes the checkBox element opened at the start of this case.
                writer.EndElement();
                break;
        }
    }

    private void WriteTextBoxItems(TextBoxItemCollection textBoxes)
    {
        // Items are visited in collection order, and each is cast to TextBox before dispatch.
        for (int i = 0; i < textBoxes.Count; i++)
        {
            WriteTextBox2(textBoxes[i] as TextBox);
        }
    }

    private void WriteTextBox2(TextBox textBox)
    {
        // Any nonzero rotation, negative included, takes the rotated path, which wraps the box in
        // its own run and shapetype. A rotation of zero goes straight to ExportShape.
        if (textBox.Format.Rotation != 0)
        {
            WriteRotatedTextBox(textBox);
        }
        else
        {
            ExportShape(textBox);
        }
    }

    private void WriteTextBoxContent(TextBox textBox, bool writeRun)
    {
        // With writeRun true, the picture sits in a run that carries the text box's character
        // formatting. With false, only pict and its contents are written, so the caller supplies
        // any enclosing run.
        if (writeRun)
        {
            writer.StartElementInNamespace("r", namespaceMap["w"]);
            WriteCharacterProperties(textBox.CharacterFormat);
        }

        writer.StartElementInNamespace("pict", namespaceMap["w"]);
        writer.StartElementInNamespace("shape", namespaceMap["v"]);

        // The shape id is built from ShapeTypeId; for example, 5 gives "_x0000_s5".
        writer.WriteQualifiedAttribute("id", string.Format("_x0000_s{0}", textBox.Format.ShapeTypeId));

        // Styles and fill are written while v:shape is open, before its textbox child begins.
        WriteStyles(textBox.Format);
        WriteFill(textBox);

        writer.StartElementInNamespace("textbox", namespaceMap["v"]);

        // Style fragments collect here. Fit-to-text comes first, then at most one layout-flow
        // entry chosen from LayoutFlowAlt; for example, TopToBottomRotated adds
        // "layout-flow:vertical-ideographic;". Any other direction adds no layout-flow entry.
        StringBuilder sbStyle = new StringBuilder();
        if (textBox.Format.IsFitShapeToText)
            sbStyle.Append("mso-fit-shape-to-text:t;");

        if (textBox.Format.LayoutFlowAlt == TextDirection.LeftToRight)
            sbStyle.Append("layout-flow:horizontal;");
        else if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
            sbStyle.Append("layout-flow:vertical-ideographic;");
        else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeft)
            sbStyle.Append("layout-flow:vertical;");
        else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeftRotated)
            sbStyle.Append("layout-flow:horizontal-ideographic;");

        // The style attribute is left out entirely when neither fit-to-text nor a mapped layout
        // flow applies.
        if (!string.IsNullOrEmpty(sbStyle.ToString()))
            writer.WriteQualifiedAttribute("style", sbStyle.ToString());

        // WriteTextBox3 runs only when the shape is not fitted to its text.
        if (!textBox.Format.IsFitShapeToText)
            WriteTextBox3(textBox);

        writer.StartElementInNamespace("txbxContent", namespaceMap["w"]);

        int j = 0;
        // Body items are written in order inside txbxContent, and the same false argument is
        // passed to WriteBodyRegion for each one.
        while (j < textBox.Body.Items.Count)
        {
            WriteBodyRegion(textBox.Body.Items[j], false);
            j++;
        }

        // These two closes end txbxContent and then v:textbox. Wrapping is written after them, so
        // it lands inside v:shape rather than inside the textbox.
        writer.EndElement();
        writer.EndElement();

        ApplyTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);

        writer.EndElement();//v:shape
        writer.EndElement();

        // The run is closed only when it was opened above, which keeps the element stack balanced
        // for both values of writeRun.
        if (writeRun)
            writer.EndElement();
    }

    private void WriteRotatedTextBox(TextBox textBox)
    {
        // The rotated form always writes its own run with character properties. Inside it come a
        // shapetype with a fixed id, holding the WriteTextBox output, and then a separate v:shape
        // whose content comes from ExportShape.
        writer.StartElementInNamespace("r", namespaceMap["w"]);
        WriteCharacterProperties(textBox.CharacterFormat);
        writer.StartElementInNamespace("pict", namespaceMap["w"]);
        writer.StartElementInNamespace("shapetype", namespaceMap["v"]);
        writer.WriteQualifiedAttribute("id", "_x0000_t202");
        WriteTextBox(textBox);
        writer.EndElement();
        writer.StartElementInNamespace("shape", namespaceMap["v"]);
        ExportShape(textBox);
        // The closing order is shape, then pict, then run, the reverse of the order they were
        // opened.
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
    }
}
