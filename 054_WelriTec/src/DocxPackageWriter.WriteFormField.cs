/*
 * Writes form fields and text boxes as nested markup through the writer field. Each element name
 * is also used as the key into namespaceMap. Every vcr call in these methods is matched by a later
 * parameterless vcq, so the calls nest like open and close pairs and each method leaves the
 * nesting depth as it found it. WriteFormField writes the properties that every form field shares,
 * then a block specific to text inputs or check boxes. Text boxes go through WriteTextBox, which
 * either calls ExportShape directly or goes through WriteRotatedTextBox. WriteTextBoxContent
 * builds the inline content of a box, including its body regions and wrapping.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes each shared property as its own element pair, and only when that property is set,
    /// then branches on Type. The order of the steps fixes the order of the elements in the output,
    /// and any Type other than text input or check box gets only the shared properties.
    /// </summary>
    private void WriteFormField(FormField formField)
    {
        // A macro name is skipped when it is null or has zero length; the same test applies to the
        // end macro below.
        if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0)
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], formField.MacroOnStart);
            this.writer.vcq();
        }
        if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0)
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], formField.MacroOnEnd);
            this.writer.vcq();
        }
        if (formField.Help != "")
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            // Bit 0x80 of Params chooses which of two constant values comes before the help text.
            // For example, Params 0x180 takes the first branch here and also in the status bar
            // block, while 0x100 alone takes the second branch here.
            if ((formField.Params & 0x80) == 0x80)
            {
                this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃桞桇哈ܖ漦湦欣", 6));
            }
            else
            {
                this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃桞桇哈ܖ漦湦欭", 6));
            }
            this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], formField.Help);
            this.writer.vcq();
        }
        if (formField.StatusBarHelp != "")
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            // The status bar text uses bit 0x100 in the same way, independently of bit 0x80.
            if ((formField.Params & 0x100) == 0x100)
            {
                this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃桞桇哈ܖ漦湦欣", 6));
            }
            else
            {
                this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃桞桇哈ܖ漦湦欭", 6));
            }
            this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], formField.StatusBarHelp);
            this.writer.vcq();
        }
        // Only a disabled field writes this element; an enabled field writes nothing here.
        if (!formField.Enabled)
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("蜂䇮", 6));
            this.writer.vcq();
        }
        // The flag is marked by an element pair that carries no value.
        if (formField.CalculateOnExit)
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            this.writer.vcq();
        }
        if (formField.Name != "")
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
            this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], formField.Name);
            this.writer.vcq();
        }
        switch (formField.Type)
        {
            case FieldType.FieldFormTextInput:
                // Assumes that a text-input Type always comes with a TextFormField instance.
                TextFormField textField = formField as TextFormField;
                // Opens the container for all text-input settings; it is closed by the second of
                // the two closing calls at the end of this case.
                this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                // A maximum length of zero or less writes no limit element.
                if (textField.MaximumLength > 0)
                {
                    this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                    this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], textField.MaximumLength.ToString());
                    this.writer.vcq();
                }
                // Each of the six listed text types writes one element with a constant value; any
                // other value writes nothing.
                switch (textField.TextFieldType)
                {
                    case TextFormFieldType.RegularText:
                        this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                        this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃杌洅桓淡", 6));
                        this.writer.vcq();
                        break;

                    case TextFormFieldType.NumberText:
                        this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                        this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃杌洅桓淢涼汑桚渶橺欿", 6));
                        this.writer.vcq();
                        break;

                    case TextFormFieldType.DateText:
                        this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                        this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃杌洅桓淫洏汅桋渼", 6));
                        this.writer.vcq();
                        break;

                    case TextFormFieldType.CurrentDate:
                        this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                        this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃杌洅桓淡洏汅", 6));
                        this.writer.vcq();
                        break;

                    case TextFormFieldType.CurrentTime:
                        this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                        this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃杌洅桓淡汏桔洌桖", 6));
                        this.writer.vcq();
                        break;

                    case TextFormFieldType.Calculation:
                        this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                        this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("蜂䇮", 6));
                        this.writer.vcq();
                        break;
                }
                // The default text is always written, whatever the text type.
                this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], textField.DefaultText);
                this.writer.vcq();
                // The format element is always opened and closed, but it holds a value only in the
                // two cases below.
                this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                // Non-regular types write StringFormat. Regular text writes the TextFormat enum
                // name, and only when it is not None, so regular text with None leaves the element
                // empty.
                if (textField.TextFieldType != TextFormFieldType.RegularText)
                {
                    this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], textField.StringFormat);
                }
                else if (textField.TextFormat != TextFormat.None)
                {
                    this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], textField.TextFormat.ToString());
                }
                this.writer.vcq();
                this.writer.vcq();
                break;

            case FieldType.FieldFormCheckBox:
                // Assumes that a check-box Type always comes with a CheckBoxFormField instance.
                CheckBoxFormField checkBox = formField as CheckBoxFormField;
                this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                // A fixed size is written as CheckBoxSize doubled, so a size of 10 becomes "20";
                // Auto writes an empty element pair instead.
                if (checkBox.SizeType != CheckBoxSizeType.Auto)
                {
                    this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                    this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], (checkBox.CheckBoxSize * 2).ToString());
                    this.writer.vcq();
                }
                else
                {
                    this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                    this.writer.vcq();
                }
                this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                // The default state picks one of two constant values for this element.
                string str = checkBox.DefaultCheckBoxValue ? ColumnCollection.b("屃桞桇哈ܕ漗湚欜銥", 6) : ColumnCollection.b("屃桞桇哈ܕ漗湚欜銙", 6);
                this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], str);
                this.writer.vcq();
                // Checked takes precedence. A checked box writes an empty element, an unchecked
                // box with a true default writes the element with a constant value, and an
                // unchecked box with a false default writes nothing.
                if (checkBox.Checked)
                {
                    this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                    this.writer.vcq();
                }
                else if (checkBox.DefaultCheckBoxValue)
                {
                    this.writer.vcr(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)]);
                    this.writer.vcq(ColumnCollection.b("蜂䇮", 6), this.namespaceMap[ColumnCollection.b("蜂䇮", 6)], ColumnCollection.b("屃桞桇哈ܑ漭湽欳", 6));
                    this.writer.vcq();
                }
                this.writer.vcq();
                break;
        }
    }

    /// <summary>
    /// Writes each text box in collection order by passing it to WriteTextBox.
    /// </summary>
    private void WriteTextBoxes(TextBoxItemCollection textBoxes)
    {
        foreach (TextBox textBox in textBoxes)
        {
            this.WriteTextBox(textBox);
        }
    }

    /// <summary>
    /// Only a rotation of exactly zero counts as unrotated and calls ExportShape directly. Any
    /// other value goes through WriteRotatedTextBox, which also calls ExportShape, inside extra
    /// wrapping elements.
    /// </summary>
    private void WriteTextBox(TextBox textBox)
    {
        if (textBox.Format.Rotation != 0f)
        {
            this.WriteRotatedTextBox(textBox);
            return;
        }
        this.ExportShape(textBox);
    }

    /// <summary>
    /// writeRun decides whether the content is wrapped in an outer element that carries the box's
    /// character format. The matching close at the end is guarded by the same flag, so the nesting
    /// stays balanced either way.
    /// </summary>
    private void WriteTextBoxContent(TextBox textBox, bool writeRun)
    {
        if (writeRun)
        {
            this.writer.vcr(ColumnCollection.b("蜂䇮", 9), this.namespaceMap[ColumnCollection.b("蜂䇮", 9)]);
            this.WriteCharacterFormat(textBox.CharacterFormat);
        }
        this.writer.vcr(ColumnCollection.b("蜂䇮", 9), this.namespaceMap[ColumnCollection.b("蜂䇮", 9)]);
        this.writer.vcr(ColumnCollection.b("蜂䇮", 9), this.namespaceMap[ColumnCollection.b("蜂䇮", 9)]);
        // The shape type id is formatted into a string and passed to vco under a constant name.
        this.writer.vco(ColumnCollection.b("蜂䇮", 9), string.Format(ColumnCollection.b("蜂䇮", 9), textBox.Format.ShapeTypeId));
        this.WriteTextBoxStyle(textBox.Format);
        this.WriteFillFormat(textBox);
        this.writer.vcr(ColumnCollection.b("蜂䇮", 9), this.namespaceMap[ColumnCollection.b("蜂䇮", 9)]);
        // Collects optional style fragments so they can be written as one combined value.
        StringBuilder builder = new StringBuilder();
        if (textBox.Format.IsFitShapeToText)
        {
            builder.Append(ColumnCollection.b("蜂䇮", 9));
        }
        // Only the four listed directions add a fragment; any other direction adds none.
        switch (textBox.Format.LayoutFlowAlt)
        {
            case TextDirection.LeftToRight:
                builder.Append(ColumnCollection.b("蜂䇮", 9));
                break;

            case TextDirection.TopToBottomRotated:
                builder.Append(ColumnCollection.b("蜂䇮", 9));
                break;

            case TextDirection.RightToLeft:
                builder.Append(ColumnCollection.b("蜂䇮", 9));
                break;

            case TextDirection.RightToLeftRotated:
                builder.Append(ColumnCollection.b("蜂䇮", 9));
                break;
        }
        // If the box is not fit-to-text and its flow is none of the four cases, nothing was
        // appended and the value is skipped.
        if (!string.IsNullOrEmpty(builder.ToString()))
        {
            this.writer.vco(ColumnCollection.b("蜂䇮", 9), builder.ToString());
        }
        // Margins are written only when the shape does not resize to fit its text.
        if (!textBox.Format.IsFitShapeToText)
        {
            this.WriteTextBoxMargins(textBox);
        }
        this.writer.vcr(ColumnCollection.b("蜂䇮", 9), this.namespaceMap[ColumnCollection.b("蜂䇮", 9)]);
        // Body items are written in order, with false as the second argument to WriteBodyRegion.
        for (int i = 0; i < textBox.Body.Items.Count; i++)
        {
            this.WriteBodyRegion(textBox.Body.Items[i], false);
        }
        this.writer.vcq();
        this.writer.vcq();
        // Wrapping is written after the two innermost elements are closed. Its output therefore
        // lands inside the second element this method opens, next to the element that holds the
        // style and the body.
        this.WriteTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);
        this.writer.vcq();
        this.writer.vcq();
        if (writeRun)
        {
            this.writer.vcq();
        }
    }

    /// <summary>
    /// Writes a run with the box's character format, then an element that holds a constant value
    /// and the output of WriteTextBoxDrawing, then a sibling element that holds the ExportShape
    /// output, so a rotated box carries both forms.
    /// </summary>
    private void WriteRotatedTextBox(TextBox textBox)
    {
        // The same index is passed to every string lookup in this method.
        int index = 0x10;
        this.writer.vcr(ColumnCollection.b("蜂䇮", index), this.namespaceMap[ColumnCollection.b("蜂䇮", index)]);
        this.WriteCharacterFormat(textBox.CharacterFormat);
        this.writer.vcr(ColumnCollection.b("蜂䇮", index), this.namespaceMap[ColumnCollection.b("蜂䇮", index)]);
        this.writer.vcr(ColumnCollection.b("蜂䇮", index), this.namespaceMap[ColumnCollection.b("蜂䇮", index)]);
        this.writer.vco(ColumnCollection.b("蜂䇮", index), ColumnCollection.b("屃按杈洐沐滊滖楮欮", index));
        this.WriteTextBoxDrawing(textBox);
        // Closes the drawing's element before the sibling for the shape is opened. The three
        // closes after ExportShape end that sibling, then the element opened second, then the run.
        this.writer.vcq();
        this.writer.vcr(ColumnCollection.b("蜂䇮", index), this.namespaceMap[ColumnCollection.b("蜂䇮", index)]);
        this.ExportShape(textBox);
        this.writer.vcq();
        this.writer.vcq();
        this.writer.vcq();
    }
}
