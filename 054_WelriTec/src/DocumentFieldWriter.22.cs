/*
 * Writes form fields into the document's XML output. Drop-down, check-box and text fields each get
 * an opening sequence that pushes the field onto the active field stack, nests character
 * properties and any form-field data, then writes a separate element holding the field character
 * text. WriteTextFieldValue then writes the field's displayed text, choosing between the default
 * text and the current text. It moves currentObject to the field's end. All output goes through
 * the shared writer and namespaceMap lookups, so each start call must be matched by an EndElement
 * in nesting order.
 */
using System;
using WelriTec.Documents;
using System.Drawing.Imaging;
using WelriTec.Collections;
using WelriTec.ApiAdapter;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable
{
    private void WriteDropDownField(DropDownFormField dropDown)
    {
        // The field is pushed here and not popped in this method, so it stays on the active stack
        // after the opening markup.
        this.EnsureActiveFieldStack().Push(dropDown);
        this.writer.StartElementInNamespace("BookmarkStart", this.namespaceMap["BookmarkStart"]);
        this.WriteCharacterProperties(dropDown.CharacterFormat);
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.writer.WriteFullAttribute("BookmarkStart", "BookmarkStart", this.namespaceMap["BookmarkStart"], "BookmarkStart");

        // The locked attribute lands on the properties element opened just above, so it must be
        // written before the form-field data starts any child element.
        if (dropDown.IsLocked)
        {
            this.writer.WriteFullAttribute("w:val", "w:enShow", this.namespaceMap["w:val"], "0");
        }

        if (dropDown.HasFFData)
        {
            this.writer.StartElementInNamespace("w:default", this.namespaceMap["w:default"]);
            this.WriteFormField((FormField)dropDown);
            this.writer.StartElementInNamespace("w:ffData", this.namespaceMap["w:ffData"]);

            this.writer.StartElementInNamespace("w:result", this.namespaceMap["w:result"]);
            this.writer.WriteFullAttribute("w:val", "w:default", this.namespaceMap["w:val"], dropDown.DefaultDropDownValue.ToString());
            this.writer.EndElement();

            // Index zero writes no second result. For example, an index of 2 emits a result
            // element with the value "2" after the default one.
            if (dropDown.DropDownSelectedIndex > 0)
            {
                this.writer.StartElementInNamespace("w:result", this.namespaceMap["w:result"]);
                this.writer.WriteFullAttribute("w:val", "w:result", this.namespaceMap["w:val"], dropDown.DropDownSelectedIndex.ToString());
                this.writer.EndElement();
            }

            // Each item becomes its own element carrying the item text as an encoded attribute, in
            // list order; an empty list writes none.
            foreach (DropDownItem dropDownItem in dropDown.DropDownItems)
            {
                this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
                this.writer.WriteEncodedAttribute("wx:fName", this.namespaceMap["wx:fName"], dropDownItem.Text);
                this.writer.EndElement();
            }
            // These close the ffData and default elements opened in this block, leaving the two
            // outer elements for the closes below.
            this.writer.EndElement();
            this.writer.EndElement();
        }

        this.writer.EndElement();
        this.writer.EndElement();
        // Once the outer pair is closed, a second pair repeats the character properties and holds
        // the field character text.
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.WriteCharacterProperties(dropDown.CharacterFormat);
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.writer.AddText("w:fldChar");
        this.writer.EndElement();
        this.writer.EndElement();
    }

    private void WriteCheckBoxField(CheckBoxFormField checkBox)
    {
        this.EnsureActiveFieldStack().Push(checkBox);
        this.writer.StartElementInNamespace("BookmarkStart", this.namespaceMap["BookmarkStart"]);
        this.WriteCharacterProperties(checkBox.CharacterFormat);
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.writer.WriteFullAttribute("BookmarkStart", "BookmarkStart", this.namespaceMap["BookmarkStart"], "BookmarkStart");

        if (checkBox.IsLocked)
        {
            this.writer.WriteFullAttribute("w:ffData", "BookmarkStart", this.namespaceMap["w:ffData"], "BookmarkStart");
        }

        // Form-field data gets its own wrapping element only when present; without it the outer
        // elements close directly.
        if (checkBox.HasFFData)
        {
            this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
            this.WriteFormField((FormField)checkBox);
            this.writer.EndElement();
        }

        this.writer.EndElement();
        this.writer.EndElement();
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.WriteCharacterProperties(checkBox.CharacterFormat);
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.writer.AddText("w:fldChar");
        this.writer.EndElement();
        this.writer.EndElement();
    }

    private void WriteTextFieldShell(TextFormField textField)
    {
        this.EnsureActiveFieldStack().Push(textField);
        this.writer.StartElementInNamespace("BookmarkStart", this.namespaceMap["BookmarkStart"]);
        this.WriteCharacterProperties(textField.CharacterFormat);
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.writer.WriteFullAttribute("BookmarkStart", "BookmarkStart", this.namespaceMap["BookmarkStart"], "BookmarkStart");

        if (textField.IsLocked)
        {
            this.writer.WriteFullAttribute("w:ffData", "BookmarkStart", this.namespaceMap["w:ffData"], "BookmarkStart");
        }

        if (textField.HasFFData)
        {
            this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
            this.WriteFormField((FormField)textField);
            this.writer.EndElement();
        }

        this.writer.EndElement();
        this.writer.EndElement();
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.WriteCharacterProperties(textField.CharacterFormat);
        this.writer.StartElementInNamespace("w:rPr", this.namespaceMap["w:rPr"]);
        this.writer.AddText("w:fldChar");
        this.writer.EndElement();
        this.writer.EndElement();
    }

    private void WriteTextFieldValue(TextFormField textField)
    {
        int fieldtextCount = 0;
        int i = 0;
        string filedText = string.Empty;
        bool isDefault = false;

        // An empty range, or one flagged as default text, falls back to the default text, and
        // regular text is first passed through the field's text format. The range text is
        // overwritten in place, so the field object itself is changed.
        if (textField.TextRange.Text.Length == 0 || textField.IsDefaultText)
        {
            if (textField.DefaultText.Length > 0)
            {
                if (textField.TextFieldType == TextFormFieldType.RegularText)
                {
                    textField.TextRange.Text = FormField.GetFormFieldString(textField.TextFormat, textField.DefaultText);
                }
                else
                {
                    textField.TextRange.Text = textField.DefaultText;
                }
            }
            // isDefault is set even when the default text is empty; then the loop below writes no
            // runs.
            isDefault = true;
        }
        else if (textField.TextFieldType == TextFormFieldType.RegularText)
        {
            textField.TextRange.Text = FormField.GetFormFieldString(textField.TextFormat, textField.TextRange.Text);
        }

        if (isDefault)
        {
            filedText = textField.TextRange.Text;
            fieldtextCount = filedText.Length;
            // Default text is written one character per run, each using the field's own character
            // format. For example, "abc" gives three runs holding "a", "b" and "c".
            for (i = 0; i < fieldtextCount; i++)
            {
                this.writer.StartElementInNamespace("w:r", this.namespaceMap["w:r"]);
                this.WriteCharacterProperties(textField.CharacterFormat);
                string cc = filedText.Substring(i, 1);
                this.WriteRunText(cc, false);
                this.writer.EndElement();
            }
        }
        else
        {
            // Current text goes into a single run with the range's character format; an empty
            // string still yields the run and its properties, but no text.
            this.writer.StartElementInNamespace("w:r", this.namespaceMap["w:r"]);
            this.WriteCharacterProperties(textField.TextRange.CharacterFormat);
            if (textField.TextRange.Text != string.Empty)
            {
                this.WriteRunText(textField.TextRange.Text, false);
            }
            this.writer.EndElement();
        }

        // The caller's next step starts from the field's end mark rather than from the text just
        // written.
        this.currentObject = textField.End;
    }
}
