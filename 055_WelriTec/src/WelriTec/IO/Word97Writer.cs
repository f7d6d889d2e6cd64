/*
 * Writes merge fields, field marks and pictures as nested elements through the shared nzz writer,
 * using names and namespaces taken from the padded _separator string and looked up in odc.
 * WriteMergeField builds a merge field's code as one string, which WriteMergeFieldForHeaderFooter
 * writes out as a single element, while WriteMergeFieldText and WriteMergeFieldNotInDefault write
 * the field's result text. WriteFieldMark relies on the field stack and obi: each FieldEnd mark
 * pops both, so start and end marks must arrive in matching order. IsPlainHyperlinkCode and
 * IsPlainRPR are checks that decide whether content is kept as it is or skipped.
 */
using System;
using System.Linq;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec.IO
{
    internal partial class Word97Writer : IDisposable
    {
        #region Methods
        /// <summary>
        /// Builds the code of the merge field.
        /// </summary>
        /// <param name="mergeField">The merge field.</param>
        private string WriteMergeField(MergeField mergeField)
        {
            // The code is built by plain concatenation, for example FieldName "Name" with only
            // TextBefore "Dear " gives padded EMPTYPARANAME, "Name", padded separator, nzt, padded
            // _wordSpaceEmpty, "Dear ", then FormattingString.
            StringBuilder plainText = new StringBuilder();
            plainText.Append(ColumnCollection.EMPTYPARANAME.PadLeft(_leftLen));
            if (mergeField.Prefix != string.Empty)
            {
                // Prefix is passed to AppendFormat as the format string, so any brace in it is
                // parsed as a format item rather than copied as text.
                plainText.AppendFormat(mergeField.Prefix);
                plainText.Append(ColumnCollection.EMPTYPARANAME.PadLeft(_leftLen));
            }
            plainText.Append(mergeField.FieldName);

            // TextBefore and TextAfter are tested against string.Empty, while the two format
            // strings below are tested with IsNullOrEmpty.
            if (mergeField.TextBefore != string.Empty)
            {
                plainText.Append(_separator.PadLeft(_leftLen) + nzt + _wordSpaceEmpty.PadLeft(_leftLen));
                plainText.Append(mergeField.TextBefore);
            }

            if (mergeField.TextAfter != string.Empty)
            {
                plainText.Append(_separator.PadLeft(_leftLen) + nzt + _wordSpaceEmpty.PadLeft(_leftLen));
                plainText.Append(mergeField.TextAfter);
            }

            // Each format is wrapped in nzu on both sides, so a DateFormat of d gives nzu + d +
            // nzu after the separator group.
            if (!string.IsNullOrEmpty(mergeField.DateFormat))
            {
                plainText.Append(_separator.PadLeft(_leftLen) + nzt + _wordSpaceEmpty.PadLeft(_leftLen));
                plainText.Append(nzu + mergeField.DateFormat + nzu);
            }

            if (!string.IsNullOrEmpty(mergeField.NumberFormat))
            {
                plainText.Append(_separator.PadLeft(_leftLen) + nzt + _wordSpaceEmpty.PadLeft(_leftLen));
                plainText.Append(nzu + mergeField.NumberFormat + nzu);
            }

            // Only a non-default TextFormat adds a group; a value that GetFlowChar does not map
            // still adds the separator group, followed by an empty string.
            if (mergeField.TextFormat != default(TextFormat))
            {
                plainText.Append(_separator.PadLeft(_leftLen) + nzt + _wordSpaceEmpty.PadLeft(_leftLen));
                plainText.Append(GetFlowChar(mergeField.TextFormat));
            }

            // FormattingString always goes last, after every optional part.
            plainText.Append(mergeField.FormattingString);
            return plainText.ToString();
        }

        /// <summary>
        /// Writes the merge field.
        /// </summary>
        /// <param name="mergeField">The merge field.</param>
        private void WriteMergeFieldForHeaderFooter(MergeField mergeField)
        {
            // The whole code built by WriteMergeField becomes the string content of one element,
            // with no character format written first.
            nzz.WriteElementString(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)], WriteMergeField(mergeField));
        }

        /// <summary>
        /// Gets the flow char.
        /// </summary>
        /// <param name="textFormat">The text format.</param>
        /// <returns></returns>
        private string GetFlowChar(TextFormat textFormat)
        {
            // Maps four case options to a keyword wrapped in nzu, for example Uppercase gives nzu
            // + "Upper" + nzu; any other value returns the empty result.
            string result = string.Empty;

            switch (textFormat)
            {
                case TextFormat.Uppercase:
                    result = nzu + "Upper" + nzu;
                    break;
                case TextFormat.Lowercase:
                    result = nzu + "Lower" + nzu;
                    break;
                case TextFormat.FirstCapital:
                    result = nzu + "First" + nzu;
                    break;
                case TextFormat.Titlecase:
                    result = nzu + "Caps" + nzu;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes the text of the merge field with the text before and after it.
        /// </summary>
        /// <param name="mergefield">The merge field.</param>
        private void WriteMergeFieldText(MergeField mergefield)
        {
            // An empty or null Text ends the method before anything is opened, so TextBefore and
            // TextAfter are not written on their own either.
            if (string.IsNullOrEmpty(mergefield.Text))
            {
                return;
            }

            // The outer element holds the character format first, then up to three children in the
            // order before, text, after, and is closed only after all of them.
            nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
            WriteCharacterFormat(mergefield.CharacterFormat);

            // Each optional child is opened, given the same attribute, filled and closed before
            // the next starts, so the nesting stays balanced.
            if (!string.IsNullOrEmpty(mergefield.TextBefore))
            {
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                nzz.WriteAttributeString(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen));
                nzz.WriteString(mergefield.TextBefore);
                nzz.WriteEndElement();
            }

            nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
            nzz.WriteAttributeString(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen));
            nzz.WriteString(mergefield.Text);
            nzz.WriteEndElement();

            if (!string.IsNullOrEmpty(mergefield.TextAfter))
            {
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                nzz.WriteAttributeString(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen));
                nzz.WriteString(mergefield.TextAfter);
                nzz.WriteEndElement();
            }

            nzz.WriteEndElement();
        }

        /// <summary>
        /// Writes the merge field not in default
        /// </summary>
        /// <param name="mergefield">The merge field.</param>
        private void WriteMergeFieldNotInDefault(MergeField mergefield)
        {
            // Nothing is written when Text is null or empty, whatever TextBefore and TextAfter
            // hold.
            if (string.IsNullOrEmpty(mergefield.Text))
            {
                return;
            }

            // The prepared text is only searched for ControlChars.Marker; the original Text, not
            // the prepared one, is what gets written.
            string text = PrepareText(mergefield.Text);
            int index = text.IndexOf(ControlChars.Marker);
            if (index == -1)
            {
                // Without a marker, the three parts are joined, passed through ReverseText and
                // written as one run that carries the delete-revision flag of the field's
                // character format.
                string fullText = string.Concat(mergefield.TextBefore, mergefield.Text, mergefield.TextAfter);
                fullText = mergefield.ReverseText(fullText);
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                WriteCharacterFormat(mergefield.CharacterFormat);
                WriteText(fullText, mergefield.CharacterFormat.IsDeleteRevision);
                nzz.WriteEndElement();
                return;
            }

            // This branch changes the field itself: Text is replaced by GetText(), and TextAfter
            // is moved into Text below, so these changes remain on the object after the call.
            mergefield.Text = mergefield.GetText();
            if (!string.IsNullOrEmpty(mergefield.TextBefore))
            {
                // TextBefore gets its own run with the field's character format, written before
                // the rest of the field.
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                WriteCharacterFormat(mergefield.CharacterFormat);
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                nzz.WriteAttributeString(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen));
                nzz.WriteString(mergefield.TextBefore);
                nzz.WriteEndElement();
                nzz.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(mergefield.TextAfter))
            {
                // TextAfter is folded into Text and then cleared, so
                // WriteParagraphBaseNotInDefault writes it once, as part of the text.
                mergefield.Text += mergefield.TextAfter;
                mergefield.TextAfter = string.Empty;
            }
            WriteParagraphBaseNotInDefault(mergefield);
        }

        /// <summary>
        /// Writes the field mark.
        /// </summary>
        /// <param name="fieldMark">The field mark.</param>
        private void WriteFieldMark(FieldMark fieldMark)
        {
            // The mark belongs to the nearest Field found at the same paragraph level, which may
            // be null.
            Field newField = GetLastParaItemFromSameParaLevel(fieldMark) as Field;

            bool writeMark = true;
            // For the seven listed field types no mark is written, except a hyperlink whose
            // IsInSamePara is false; for example FieldDatabase, or a hyperlink in the same
            // paragraph, suppresses the mark.
            if (newField != null &&
                (newField.Type == FieldType.FieldDatabase ||
                newField.Type == FieldType.FieldNext ||
                newField.Type == FieldType.FieldSkipIf ||
                newField.Type == FieldType.FieldShape ||
                newField.Type == FieldType.FieldHyperlink ||
                newField.Type == FieldType.FieldFileName ||
                newField.Type == FieldType.FieldIncludePicture))
            {
                writeMark = newField.Type == FieldType.FieldHyperlink && !newField.IsInSamePara;
            }

            if (writeMark)
            {
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);

                // A mark with default formatting takes on the field's format, first through
                // ImportContainer and then CopyFormatting.
                if (fieldMark.CharacterFormat.IsDefault && newField != null)
                {
                    // fieldmark sometimes don't have bold,italic,underline
                    fieldMark.CharacterFormat.ImportContainer(newField.CharacterFormat);
                    fieldMark.CharacterFormat.CopyFormatting(newField.CharacterFormat);
                }

                // The format actually written is the current field's when one is on the stack, and
                // the mark's own only when none is.
                CharacterFormat characterFormat;
                if (GetCurrentField() != null)
                {
                    characterFormat = GetCurrentField().CharacterFormat;
                }
                else
                {
                    characterFormat = fieldMark.CharacterFormat;
                }
                WriteCharacterFormat(characterFormat);

                nzz.WriteStartElement(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                string fieldCharType;
                if (fieldMark.Type == default(FieldMarkType))
                {
                    fieldCharType = _separator.PadLeft(_leftLen);
                }
                else
                {
                    fieldCharType = _separator.PadLeft(_leftLen);
                }
                nzz.WriteAttributeString(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)], fieldCharType);
                nzz.WriteEndElement();
                nzz.WriteEndElement();

                // A text form field's default value is written only after a mark of the default
                // type, only when the detected document format is not RTF, and only when its range
                // has fewer than three items or exactly three with default text.
                if (newField != null && newField.Type == FieldType.FieldFormTextInput && fieldMark.Type == default(FieldMarkType))
                {
                    TextFormField formField = newField as TextFormField;

                    if (formField != null && GetCurrentField().Document.DetectedFormatType != FileFormat.Rtf)
                    {
                        if (formField.Range.Count < 3 || (formField.Range.Count == 3 && formField.IsDefaultText))
                        {
                            WriteFormFieldDefaultValue(formField);
                        }
                    }
                }
            }

            // The pops happen for every FieldEnd mark, also when writeMark is false, which keeps
            // obi and the field stack in step with the field nesting.
            if (fieldMark.Type == FieldMarkType.FieldEnd)
            {
                // obi is popped only when it exists and is non-empty, and the field stack only
                // when GetCurrentField returns a field.
                if (obi != null && obi.Count > 0)
                {
                    obi.Pop();
                }

                if (GetCurrentField() != null)
                {
                    GetFieldStack().Pop();
                }
            }
        }

        /// <summary>
        /// Checks whether the hyperlink field around the item keeps its code unchanged.
        /// </summary>
        /// <param name="paragraphBase">The paragraph item.</param>
        /// <returns></returns>
        private bool IsPlainHyperlinkCode(ParagraphBase paragraphBase)
        {
            // Walks outward through enclosing fields: if the nearest field is a hyperlink in the
            // same paragraph its Code is compared with BuildCode(); otherwise the search starts
            // again from that field, and it ends with false once no field is found.
            Field field = GetLastParaItemFromSameParaLevel(paragraphBase) as Field;
            if (field == null)
            {
                return false;
            }

            if (field.Type == FieldType.FieldHyperlink && field.IsInSamePara)
            {
                return field.Code == field.BuildCode();
            }

            return IsPlainHyperlinkCode(field);
        }

        /// <summary>
        /// Writes the picture.
        /// </summary>
        /// <param name="docPicture">The doc picture.</param>
        private void WritePicture(DocPicture docPicture)
        {
            // A picture is skipped when it is marked to skip, has no image, sits in a paragraph
            // that IsPlainRPR accepts, or has a width or height that is not above zero.
            if (docPicture.SkipDocxItem || !docPicture.HasImage)
            {
                return;
            }
            // Writing the tests as not greater than zero also rejects NaN sizes.
            if (IsPlainRPR(docPicture) || !(docPicture.Width > 0f) || !(docPicture.Height > 0f))
            {
                return;
            }

            nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
            WriteCharacterFormat(docPicture.CharacterFormat);

            // A shape picture adds two nested elements around the drawing; the first end below
            // closes the inner one, and a new sibling then holds the shape data.
            if (docPicture.IsShape)
            {
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                nzz.WriteAttributeString(_separator.PadLeft(_leftLen), _separator.PadLeft(_leftLen));
            }

            WriteDrawing(docPicture);

            if (docPicture.IsShape)
            {
                nzz.WriteEndElement();
                nzz.WriteStartElement(_separator.PadLeft(_leftLen), odc[_separator.PadLeft(_leftLen)]);
                WritePictureShape(docPicture);
                nzz.WriteEndElement();
                // This end closes the first shape element, and the end after it closes the run
                // opened at the start, so the output stays balanced in both branches.
                nzz.WriteEndElement();
            }

            nzz.WriteEndElement();
        }

        /// <summary>
        /// Checks whether the paragraph holding the picture has the bookmark start.
        /// </summary>
        /// <param name="docPicture">The doc picture.</param>
        /// <returns></returns>
        private bool IsPlainRPR(DocPicture docPicture)
        {
            // Only Paragraph and SDTInlineContent owners are searched; any other owner gives
            // false.
            ParagraphItemCollection items = null;
            if (docPicture.Owner is Paragraph)
            {
                items = (docPicture.Owner as Paragraph).Items;
            }
            else if (docPicture.Owner is SDTInlineContent)
            {
                items = (docPicture.Owner as SDTInlineContent).Items;
            }
            if (items != null)
            {
                // The first BookmarkStart whose Name equals the padded separator ends the scan
                // with true, wherever it sits among the items.
                foreach (ParagraphBase paragraph in items)
                {
                    BookmarkStart bookmark = paragraph as BookmarkStart;
                    if (bookmark != null)
                    {
                        if (bookmark.Name == _separator.PadLeft(_leftLen))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
