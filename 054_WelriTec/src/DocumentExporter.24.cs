/*
 * Writes form fields and text boxes as nested XML elements through the shared writer, looking up
 * each element's namespace in namespaceMap. WriteFormField writes one optional child element for
 * each set form-field property, then a type-specific block for text-input or check-box fields.
 * Text boxes go from WriteTextBoxItems through WriteTextBox2, which sends rotated boxes to
 * WriteRotatedTextBox and the rest to WriteShape. WriteShapeText builds a shape element whose
 * style, background, inset options, margins, body regions and wrapping come from the box's format
 * and body. Each WriteStartElement here is closed by a WriteEndElement in the same method, so the
 * writer's nesting depth is the same on return as on entry.
 */
using System;
using System.Collections;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocumentExporter : IDisposable {
    /// <summary>
    /// Writes the common form-field settings first, each only when it differs from its empty or
    /// default state, then a nested block specific to the field's type.
    /// </summary>
    private void WriteFormField(FormField formField) {
        TextFormField textFormField;
        CheckBoxFormField checkBoxFormField;
        string text;
        // Macro elements are skipped when the macro string is null or has zero length, so a field
        // with no macros writes nothing here.
        if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0) {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], formField.MacroOnStart);
            this.writer.WriteEndElement();
        }
        if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0) {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], formField.MacroOnEnd);
            this.writer.WriteEndElement();
        }
        // The first attribute of the help element depends on whether bit 128 of Params is set; the
        // help text itself follows as a second attribute.
        if (formField.Help != "") {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            if ((formField.Params & 128) == 128) {
                this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "_HLM_6");
            } else {
                this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "_HLM_6");
            }
            this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], formField.Help);
            this.writer.WriteEndElement();
        }
        if (formField.StatusBarHelp != "") {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            // Same pattern as the help element above, but tested against bit 256 of Params.
            if ((formField.Params & 256) == 256) {
                this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "Enter");
            } else {
                this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "_HLM_6");
            }
            this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], formField.StatusBarHelp);
            this.writer.WriteEndElement();
        }
        // Written only for disabled fields, so an enabled field leaves no trace in the output.
        if (!formField.Enabled) {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "Disable");
            this.writer.WriteEndElement();
        }
        // An empty element whose presence alone records that the field recalculates on exit.
        if (formField.CalculateOnExit) {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            this.writer.WriteEndElement();
        }
        if (formField.Name != "") {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], formField.Name);
            this.writer.WriteEndElement();
        }
        // Only text-input and check-box fields get a type block; any other type returns here after
        // the common elements, with every element already closed.
        FieldType type = formField.Type;
        switch (type) {
            case FieldType.FieldFormTextInput:
                // The as-cast relies on Type matching the runtime class; if they disagree,
                // textFormField is null and the next member access throws.
                textFormField = (formField as TextFormField);
                this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                // A MaximumLength of zero or less writes no length element, which leaves the
                // length unlimited.
                if (textFormField.MaximumLength > 0) {
                    this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                    this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], textFormField.MaximumLength.ToString());
                    this.writer.WriteEndElement();
                }
                // Each known text type writes one element with its own attribute value; a
                // TextFieldType not listed here writes no element.
                switch (textFormField.TextFieldType) {
                    case TextFormFieldType.RegularText:
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "Text");
                        this.writer.WriteEndElement();
                        break;
                    case TextFormFieldType.NumberText:
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "Number");
                        this.writer.WriteEndElement();
                        break;
                    case TextFormFieldType.DateText:
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "Date");
                        this.writer.WriteEndElement();
                        break;
                    case TextFormFieldType.CurrentDate:
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "CurrentDate");
                        this.writer.WriteEndElement();
                        break;
                    case TextFormFieldType.CurrentTime:
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "CurrentTime");
                        this.writer.WriteEndElement();
                        break;
                    case TextFormFieldType.Calculation:
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "Calculation");
                        this.writer.WriteEndElement();
                        break;
                }
                // The default text is always written, even when it is empty.
                this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], textFormField.DefaultText);
                this.writer.WriteEndElement();
                // This element is always written, but its attribute varies: non-regular types such
                // as Number or Date use StringFormat, regular text uses the TextFormat name, and
                // regular text with TextFormat.None gets an element with no attribute.
                this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                if (textFormField.TextFieldType != TextFormFieldType.RegularText) {
                    this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], textFormField.StringFormat);
                } else if (textFormField.TextFormat != TextFormat.None) {
                    this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], textFormField.TextFormat.ToString());
                }
                this.writer.WriteEndElement();
                // Closes the text-input block opened before the length element.
                this.writer.WriteEndElement();
                break;
            case FieldType.FieldFormCheckBox:
                {
                    checkBoxFormField = (formField as CheckBoxFormField);
                    this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                    // Auto sizing writes an empty element; a fixed size is written doubled, so a
                    // CheckBoxSize of 10 is written as "20".
                    if (checkBoxFormField.SizeType == CheckBoxSizeType.Auto) {
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteEndElement();
                    } else {
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], (checkBoxFormField.CheckBoxSize * 2).ToString());
                        this.writer.WriteEndElement();
                    }
                    this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                    // The default value is written as an attribute whether it is true or false,
                    // with the string picked by DefaultCheckBoxValue.
                    if (checkBoxFormField.DefaultCheckBoxValue) {
                        text = "_HLM_6";
                    } else {
                        text = "_HLM_6";
                    }
                    this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], text);
                    this.writer.WriteEndElement();
                    // A checked box writes an empty element. An unchecked box with a true default
                    // writes an element with an attribute. An unchecked box with a false default
                    // writes nothing.
                    if (checkBoxFormField.Checked) {
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteEndElement();
                    } else if (checkBoxFormField.DefaultCheckBoxValue) {
                        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
                        this.writer.WriteAttributeString("_HLM_6", this.namespaceMap["_HLM_6"], "_HLM_6");
                        this.writer.WriteEndElement();
                    }
                    this.writer.WriteEndElement();
                }
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Walks the collection by hand with the same try/finally disposal that foreach would generate,
    /// so the enumerator is disposed even if writing a box throws.
    /// </summary>
    private void WriteTextBoxItems(TextBoxItemCollection items) {
        IEnumerator enumerator = items.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                // The explicit cast throws InvalidCastException if the collection holds anything
                // other than a TextBox.
                TextBox textBox = (TextBox)enumerator.Current;
                this.WriteTextBox2(textBox);
            }
            return;
        } finally {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
    }

    private void WriteTextBox2(TextBox textBox) {
        // Any nonzero rotation, positive or negative, takes the rotated path; only an exact 0 goes
        // straight to WriteShape.
        if (textBox.Format.Rotation != 0f) {
            this.WriteRotatedTextBox(textBox);
            return;
        }
        this.WriteShape(textBox);
    }

    /// <summary>
    /// When writeRun is true, the whole shape is wrapped in an extra run element carrying the box's
    /// character format, and that element is closed at the very end.
    /// </summary>
    private void WriteShapeText(TextBox textBox, bool writeRun) {
        if (writeRun) {
            this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
            this.WriteCharacterFormat2(textBox.CharacterFormat);
        }
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        // The shape type id is formatted into the attribute value on the element just opened.
        this.writer.WriteAttributeString("_HLM_6", string.Format("_HLM_6", textBox.Format.ShapeTypeId));
        this.WriteStyle(textBox.Format);
        this.WriteBackground(textBox);
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        // Collects option fragments for fit-to-text and layout flow into one attribute value
        // instead of writing separate attributes.
        StringBuilder stringBuilder = new StringBuilder();
        int index = 0;
        if (textBox.Format.IsFitShapeToText) {
            stringBuilder.Append("_HLM_6");
        }
        // Only the four listed directions add a fragment; any other LayoutFlowAlt adds nothing.
        switch (textBox.Format.LayoutFlowAlt) {
            case TextDirection.LeftToRight:
                stringBuilder.Append("_HLM_6");
                break;
            case TextDirection.TopToBottomRotated:
                stringBuilder.Append("_HLM_6");
                break;
            case TextDirection.RightToLeft:
                stringBuilder.Append("_HLM_6");
                break;
            case TextDirection.RightToLeftRotated:
                stringBuilder.Append("_HLM_6");
                break;
        }
        // The attribute is skipped when nothing was appended, for example when fitting is off and
        // the layout flow is none of the four listed directions.
        if (!string.IsNullOrEmpty(stringBuilder.ToString())) {
            this.writer.WriteAttributeString("_HLM_6", stringBuilder.ToString());
        }
        // Internal margins are written only when the shape does not resize to fit its text.
        if (!textBox.Format.IsFitShapeToText) {
            this.WriteInternalMargins(textBox);
        }
        // Body regions are written in their stored order inside one container, each with false as
        // the second argument to WriteBodyRegion.
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        while (index < textBox.Body.Items.Count) {
            this.WriteBodyRegion(textBox.Body.Items[index], false);
            index++;
        }
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        // Wrapping is written after the text content and its container are closed, so it becomes a
        // sibling of them inside the shape element.
        this.ApplyTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        if (writeRun) {
            this.writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A rotated box is written as a run with its character format. The run holds a container: its
    /// first child takes WriteTextBox's output and its second child takes WriteShape's output.
    /// </summary>
    private void WriteRotatedTextBox(TextBox textBox) {
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        this.WriteCharacterFormat2(textBox.CharacterFormat);
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        // Sets an attribute on the first child element before WriteTextBox writes its content into
        // it.
        this.writer.WriteAttributeString("_HLM_6", "_HLM_6");
        this.WriteTextBox(textBox);
        this.writer.WriteEndElement();
        this.writer.WriteStartElement("_HLM_6", this.namespaceMap["_HLM_6"]);
        this.WriteShape(textBox);
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }
}
