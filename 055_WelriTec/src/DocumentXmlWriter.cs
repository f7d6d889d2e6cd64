/*
 * Walks form fields and text boxes and drives a nested sequence of calls on the shared nzz field.
 * Within each method, every opening ᜃ call is matched by a later parameterless ᜁ call, so each
 * method leaves the nesting balanced. Each name passed to nzz comes from ColumnCollection.b, and
 * its companion argument is looked up in odc with another ColumnCollection.b result.
 * WriteFormField writes the common field properties first, then a type-specific group for text
 * inputs and check boxes. Text boxes pass through WriteTextBoxes and WriteTextBox, which sends
 * rotated boxes to WriteRotatedTextBox and all others to ᜂ.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Optional properties are written only when set, in a fixed order: start macro, end macro,
    /// help, status bar help, a disabled group, calculate-on-exit, name, then the type-specific
    /// group. Field types other than text input and check box return after the name.
    /// </summary>
    void WriteFormField(FormField formField)
    {
        // Every ColumnCollection.b call in this method passes this same key; the text box methods
        // use their own values.
        int key = 15;

        // A null macro and an empty macro are both skipped, so a zero-length macro produces no
        // group at all.
        if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0)
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], formField.MacroOnStart);
            nzz.ᜁ();
        }

        if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0)
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], formField.MacroOnEnd);
            nzz.ᜁ();
        }

        // Help is compared only with the empty string, so empty help writes nothing. When help is
        // present, a constant chosen by a Params bit is written before the help text inside the
        // same group.
        if (formField.Help != "")
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // Bit 128 of Params chooses between the two constants. For example, Params = 130 has
            // the bit set and takes the first branch, while Params = 2 takes the second.
            if ((formField.Params & 128) == 128)
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            }
            else
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            }
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], formField.Help);
            nzz.ᜁ();
        }

        if (formField.StatusBarHelp != "")
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // Same pattern as the help block, keyed on bit 256 instead. Params = 384 sets both 128
            // and 256, so both blocks take their first branches.
            if ((formField.Params & 256) == 256)
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            }
            else
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            }
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], formField.StatusBarHelp);
            nzz.ᜁ();
        }

        // Only a disabled field gets this group; an enabled field writes nothing here.
        if (!formField.Enabled)
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            nzz.ᜁ();
        }

        // Calculate-on-exit is a group with no value call, so the group's presence alone carries
        // the flag.
        if (formField.CalculateOnExit)
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.ᜁ();
        }

        if (formField.Name != "")
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], formField.Name);
            nzz.ᜁ();
        }

        FieldType fieldType = formField.Type;
        switch (fieldType)
        {
            case FieldType.FieldFormTextInput:
                {
                    // The as-cast assumes Type agrees with the runtime class, so
                    // FieldFormTextInput is expected only on TextFormField instances.
                    TextFormField textFormField = formField as TextFormField;
                    // This group stays open for the whole case and is closed by the second of the
                    // two final ᜁ calls.
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);

                    // A MaximumLength of zero or below omits the limit. For example, 0 writes
                    // nothing, while 50 writes "50".
                    if (textFormField.MaximumLength > 0)
                    {
                        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                        nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], textFormField.MaximumLength.ToString());
                        nzz.ᜁ();
                    }

                    TextFormFieldType textFormFieldType = textFormField.TextFieldType;
                    // Each of the six listed text field types writes one group carrying its own
                    // constant; any other TextFieldType writes no type group.
                    switch (textFormFieldType)
                    {
                        case TextFormFieldType.RegularText:
                            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                            nzz.ᜁ();
                            break;
                        case TextFormFieldType.NumberText:
                            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                            nzz.ᜁ();
                            break;
                        case TextFormFieldType.DateText:
                            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                            nzz.ᜁ();
                            break;
                        case TextFormFieldType.CurrentDate:
                            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                            nzz.ᜁ();
                            break;
                        case TextFormFieldType.CurrentTime:
                            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                            nzz.ᜁ();
                            break;
                        case TextFormFieldType.Calculation:
                            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                            nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                            nzz.ᜁ();
                            break;
                    }

                    // The default text is written for every text input, even when it is empty.
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], textFormField.DefaultText);
                    nzz.ᜁ();
                    // This format group is always opened. Inside it, non-regular types write
                    // StringFormat, and regular text writes the TextFormat enum name unless it is
                    // None; regular text with None leaves the group without a value.
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);

                    if (textFormField.TextFieldType != TextFormFieldType.RegularText)
                    {
                        nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], textFormField.StringFormat);
                    }
                    else if (textFormField.TextFormat != TextFormat.None)
                    {
                        nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], textFormField.TextFormat.ToString());
                    }

                    nzz.ᜁ();
                    nzz.ᜁ();
                    return;
                }
            case FieldType.FieldFormCheckBox:
                {
                    // As with text inputs, this relies on FieldFormCheckBox being set only on
                    // CheckBoxFormField instances.
                    CheckBoxFormField checkBoxFormField = formField as CheckBoxFormField;
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);

                    // An explicit size is written as CheckBoxSize doubled, so a size of 10 is
                    // written as "20". Auto sizing writes a valueless group instead.
                    if (checkBoxFormField.SizeType != CheckBoxSizeType.Auto)
                    {
                        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                        ws ws = nzz;
                        string s = ColumnCollection.b("", key);
                        string v = odc[ColumnCollection.b("", key)];
                        ws.ᜁ(s, v, (checkBoxFormField.CheckBoxSize * 2).ToString());
                        nzz.ᜁ();
                    }
                    else
                    {
                        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                        nzz.ᜁ();
                    }

                    // DefaultCheckBoxValue selects one of two constants, so this group gets a
                    // value whether the default is true or false.
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                    string fieldWithType;
                    if (checkBoxFormField.DefaultCheckBoxValue)
                        fieldWithType = ColumnCollection.b("", key);
                    else
                        fieldWithType = ColumnCollection.b("", key);
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], fieldWithType);
                    nzz.ᜁ();

                    // Checked takes precedence over the default. A checked box writes a valueless
                    // group, and an unchecked box with a true default writes a group with a
                    // constant. An unchecked box with a false default writes nothing here.
                    if (checkBoxFormField.Checked)
                    {
                        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                        nzz.ᜁ();
                    }
                    else if (checkBoxFormField.DefaultCheckBoxValue)
                    {
                        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                        nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                        nzz.ᜁ();
                    }

                    // Closes the check box group opened at the start of this case.
                    nzz.ᜁ();
                    return;
                }
            default:
                return;
        }
    }


    /// <summary>
    /// Boxes are written in the collection's enumeration order, each through the single-argument
    /// WriteTextBox, so rotation is checked box by box.
    /// </summary>
    void WriteTextBoxes(TextBoxItemCollection textBoxes)
    {
        foreach (TextBox item in textBoxes)
        {
            WriteTextBox(item);
        }
    }

    void WriteTextBox(TextBox textBox)
    {
        // Rotation is compared exactly with zero, so any nonzero value, such as 0.5 or -90, takes
        // the rotated path. The early return keeps that box from also reaching ᜂ below.
        if (textBox.Format.Rotation != 0f)
        {
            WriteRotatedTextBox(textBox);
            return;
        }
        // The explicit cast fixes the argument's static type as ShapeObject for overload
        // resolution of ᜂ.
        ᜂ((ShapeObject)textBox);
    }

    /// <summary>
    /// When writeRun is true, the whole box is wrapped in one extra outer group that first receives
    /// the character format, and that group is closed last.
    /// </summary>
    void WriteTextBox(TextBox textBox, bool writeRun)
    {
        int key = 14;

        if (writeRun)
        {
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            ᜊ(textBox.CharacterFormat);
        }

        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        // ShapeTypeId is formatted into a constant template by string.Format and passed as the
        // value.
        nzz.ᜂ(ColumnCollection.b("", key), string.Format(ColumnCollection.b("", key), textBox.Format.ShapeTypeId));
        ᜁ(textBox.Format);
        ᜂ(textBox);
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);

        // The builder collects at most the fit-to-text constant plus one layout-flow constant,
        // appended in that order.
        StringBuilder sb = new StringBuilder();
        if (textBox.Format.IsFitShapeToText)
        {
            sb.Append(ColumnCollection.b("", key));
        }

        // Only these four directions add a constant; any other LayoutFlowAlt value appends
        // nothing.
        if (textBox.Format.LayoutFlowAlt == TextDirection.LeftToRight)
        {
            sb.Append(ColumnCollection.b("", key));
        }
        else if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
        {
            sb.Append(ColumnCollection.b("", key));
        }
        else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeft)
        {
            sb.Append(ColumnCollection.b("", key));
        }
        else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeftRotated)
        {
            sb.Append(ColumnCollection.b("", key));
        }

        // Nothing is written when the builder is empty, for example for a box that does not fit
        // shape to text and uses a direction outside the four above.
        if (!string.IsNullOrEmpty(sb.ToString()))
        {
            nzz.ᜂ(ColumnCollection.b("", key), sb.ToString());
        }

        // ᜀ(textBox) is called only when the shape does not fit its text.
        if (!textBox.Format.IsFitShapeToText)
        {
            ᜀ(textBox);
        }

        // Body items are written in index order with false as the second argument, inside the
        // innermost group, which the next ᜁ closes.
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        for (int i = 0; i < textBox.Body.Items.Count; i++)
        {
            ᜀ(textBox.Body.Items[i], false);
        }
        nzz.ᜁ();
        nzz.ᜁ();
        // Wrapping style and type are written after the two inner groups close, so they sit beside
        // those groups at the level opened by the second ᜃ call above.
        ᜀ(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);
        nzz.ᜁ();
        nzz.ᜁ();

        // This close pairs with the run group, which is opened at the start only when writeRun is
        // true.
        if (writeRun)
        {
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// Unlike the non-rotated path, a rotated box always gets the outer group with its character
    /// format. ᜃ(textBox) fills the first inner group and ᜂ((ShapeObject)textBox) fills a second,
    /// sibling group; both are closed before the two outer groups.
    /// </summary>
    void WriteRotatedTextBox(TextBox textBox)
    {
        // Every ColumnCollection.b call in this method passes this key.
        int key = 16;

        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        ᜊ(textBox.CharacterFormat);
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
        ᜃ(textBox);
        nzz.ᜁ();
        nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
        ᜂ((ShapeObject)textBox);
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
    }
}
