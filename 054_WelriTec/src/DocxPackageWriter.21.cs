/*
 * Emits DOCX markup for legacy form fields, plus a caption-format lookup, through the shared
 * writer and the tagNames table. The drop-down, check-box and text-start writers share one shape.
 * Each pushes the field onto the stack from GetPendingFields and writes a run carrying
 * field.CharacterFormat. It adds the locked call when IsLocked, calls WriteFormField only when
 * HasFFData, and then writes a second run with the same character format. WriteTextFieldValue
 * writes the field's result text, updating TextRange.Text first, and then moves CurrentObject to
 * the field's End.
 */
using System;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Number, Roman and Alphabetic all produce the same Backslash-prefixed string; any other
    /// format value falls through to an empty string.
    /// </summary>
    private string GetCaptionName(CaptionNumberingFormat format)
    {
        switch (format)
        {
            case CaptionNumberingFormat.Number:
                return Backslash + "PAGEREF bkmk_615";
            case CaptionNumberingFormat.Roman:
                return Backslash + "PAGEREF bkmk_615";
            case CaptionNumberingFormat.Alphabetic:
                return Backslash + "PAGEREF bkmk_615";
        }
        return string.Empty;
    }

    private void WriteDropDownField(DropDownFormField field)
    {
        // The field is pushed before any markup, so it is already on the pending stack while its
        // start is written.
        GetPendingFields().Push(field);
        writer.aezt("bkmk_612", tagNames["bkmk_612"]);
        WriteRunProperties(field.CharacterFormat);
        writer.aezt("bkmk_612", tagNames["bkmk_612"]);
        writer.aezq("bkmk_611", "bkmk_611", tagNames["bkmk_611"], "bkmk_611");
        // Locked fields get a second call identical to the one just above.
        if (field.IsLocked)
        {
            writer.aezq("bkmk_611", "bkmk_611", tagNames["bkmk_611"], "bkmk_611");
        }
        // Without form-field data, the default value, the selected index and the item list are all
        // skipped; only the surrounding runs are written.
        if (field.HasFFData)
        {
            writer.aezt("bkmk_612", tagNames["bkmk_612"]);
            WriteFormField(field);
            writer.aezt("bkmk_612", tagNames["bkmk_612"]);
            writer.aezt("bkmk_612", tagNames["bkmk_612"]);
            writer.aezq("bkmk_611", "bkmk_611", tagNames["bkmk_611"], field.DefaultDropDownValue.ToString());
            writer.aezq();
            // Only a positive index is written; an index of 0 or below adds nothing here.
            if (field.DropDownSelectedIndex > 0)
            {
                writer.aezt("bkmk_612", tagNames["bkmk_612"]);
                writer.aezq("bkmk_611", "bkmk_611", tagNames["bkmk_611"], field.DropDownSelectedIndex.ToString());
                writer.aezq();
            }
            // One entry is written per item, in DropDownItems order, each carrying item.Text; an
            // empty list writes none.
            foreach (DropDownItem item in field.DropDownItems)
            {
                writer.aezt("bkmk_612", tagNames["bkmk_612"]);
                writer.aezp("bkmk_612", tagNames["bkmk_612"], item.Text);
                writer.aezq();
            }
            writer.aezq();
            writer.aezq();
        }
        writer.aezq();
        writer.aezq();
        writer.aezt("bkmk_612", tagNames["bkmk_612"]);
        WriteRunProperties(field.CharacterFormat);
        writer.aezt("bkmk_612", tagNames["bkmk_612"]);
        writer.aezt("bkmk_612");
        writer.aezq();
        writer.aezq();
    }

    private void WriteCheckBoxField(CheckBoxFormField field)
    {
        GetPendingFields().Push(field);
        writer.aezt("bkmk_613", tagNames["bkmk_613"]);
        WriteRunProperties(field.CharacterFormat);
        writer.aezt("bkmk_613", tagNames["bkmk_613"]);
        writer.aezq("bkmk_613", "bkmk_613", tagNames["bkmk_613"], "bkmk_613");
        if (field.IsLocked)
        {
            writer.aezq("bkmk_613", "bkmk_613", tagNames["bkmk_613"], "bkmk_613");
        }
        // This follows the same shape as the drop-down case, but the form-field block holds only
        // what WriteFormField writes.
        if (field.HasFFData)
        {
            writer.aezt("bkmk_613", tagNames["bkmk_613"]);
            WriteFormField(field);
            writer.aezq();
        }
        writer.aezq();
        writer.aezq();
        writer.aezt("bkmk_613", tagNames["bkmk_613"]);
        WriteRunProperties(field.CharacterFormat);
        writer.aezt("bkmk_613", tagNames["bkmk_613"]);
        writer.aezt("bkmk_613");
        writer.aezq();
        writer.aezq();
    }

    private void WriteTextFieldStart(TextFormField field)
    {
        GetPendingFields().Push(field);
        writer.aezt("bkmk_610", tagNames["bkmk_610"]);
        WriteRunProperties(field.CharacterFormat);
        writer.aezt("bkmk_610", tagNames["bkmk_610"]);
        writer.aezq("bkmk_610", "bkmk_610", tagNames["bkmk_610"], "bkmk_610");
        if (field.IsLocked)
        {
            writer.aezq("bkmk_610", "bkmk_610", tagNames["bkmk_610"], "bkmk_610");
        }
        if (field.HasFFData)
        {
            writer.aezt("bkmk_610", tagNames["bkmk_610"]);
            WriteFormField(field);
            writer.aezq();
        }
        writer.aezq();
        writer.aezq();
        writer.aezt("bkmk_610", tagNames["bkmk_610"]);
        WriteRunProperties(field.CharacterFormat);
        writer.aezt("bkmk_610", tagNames["bkmk_610"]);
        writer.aezt("bkmk_610");
        writer.aezq();
        writer.aezq();
    }

    private void WriteTextFieldValue(TextFormField field)
    {
        string text = string.Empty;
        bool usesDefaultText = false;
        // The default text is used when the range is empty or flagged as default text.
        // usesDefaultText becomes true even when DefaultText is empty, and in that case
        // TextRange.Text is left as it was.
        if (field.TextRange.Text.Length == 0 || field.IsDefaultText)
        {
            if (field.DefaultText.Length > 0)
            {
                // Only RegularText fields pass through FormField.afe with TextFormat; other types
                // copy DefaultText as is. Either way the result is written back into the model's
                // TextRange.
                if (field.TextFieldType == TextFormFieldType.RegularText)
                {
                    field.TextRange.Text = FormField.afe(field.TextFormat, field.DefaultText);
                }
                else
                {
                    field.TextRange.Text = field.DefaultText;
                }
            }
            usesDefaultText = true;
        }
        else if (field.TextFieldType == TextFormFieldType.RegularText)
        {
            // Non-default regular text is also rewritten in place through FormField.afe before
            // output.
            field.TextRange.Text = FormField.afe(field.TextFormat, field.TextRange.Text);
        }

        if (usesDefaultText)
        {
            text = field.TextRange.Text;
            int length = text.Length;
            // Each character gets its own run with field.CharacterFormat; a default of "Ab" yields
            // two runs, one for "A" and one for "b".
            for (int i = 0; i < length; i++)
            {
                writer.aezt("bkmk_610", tagNames["bkmk_610"]);
                WriteRunProperties(field.CharacterFormat);
                string character = text.Substring(i, 1);
                WriteTextWithBreaks(character, false);
                writer.aezq();
            }
        }
        else
        {
            // Non-default text is written as a single run using the range's own character format;
            // empty text still produces a run with properties only.
            writer.aezt("bkmk_610", tagNames["bkmk_610"]);
            WriteRunProperties(field.TextRange.CharacterFormat);
            if (field.TextRange.Text != string.Empty)
            {
                WriteTextWithBreaks(field.TextRange.Text, false);
            }
            writer.aezq();
        }
        // This is set in both branches, once the value has been written.
        CurrentObject = field.End;
    }
}
