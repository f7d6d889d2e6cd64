internal partial class DocumentTextExporter2 : ExporterBase, System.IDisposable {
    /// <summary>
    /// Returns true for a null or empty name, or when the name contains any listed fragment.
    /// Matching is by substring, not equality, so a name such as "WelriTec.Documents.TableCell"
    /// also matches the Table fragment. The final paragraph check is simply the last test and
    /// carries no extra priority.
    /// </summary>
    private bool ShouldSkipText(string typeName) {
        if(string.IsNullOrEmpty(typeName)) {
            return true;
        } else if(typeName.Contains("WelriTec.Documents.Table")) {
            return true;
        } else if(typeName.Contains("WelriTec.Field.CheckBoxFormField")) {
            return true;
        } else if(typeName.Contains("WelriTec.Documents.WTextBox")) {
            return true;
        } else if(typeName.Contains("WelriTec.Documents.Shape")) {
            return true;
        } else if(typeName.Contains("WelriTec.Documents.BookmarkStart")) {
            return true;
        } else if(typeName.Contains("WelriTec.BookmarkStart")) {
            return true;
        } else if(typeName.Contains("System.String")) {
            return true;
        }
        return typeName.Contains("WelriTec.Documents.Paragraph");
    }
    private string GetWatermarkText() {
        // The watermark is read from the shared document field on each call.
        WelriTec.WatermarkBase watermark = document.Watermark;
        if(watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark) {
            return string.Empty;
        }
        using(TextBuffer builder = new TextBuffer()){
            string content;
            // The choice of formatter depends on the Type value, not on the object's runtime
            // class. Any type other than TextWatermark and NoWatermark goes to the picture path,
            // so Type must agree with the instance for the `as` cast to yield an object.
            if(watermark.Type == WelriTec.Documents.WatermarkType.TextWatermark) {
                content = this.FormatTextWatermark(watermark as WelriTec.TextWatermark);
            } else {
                content = this.FormatPictureWatermark(watermark as WelriTec.PictureWatermark);
            }
            // The same formatted content is written three times. Each copy follows a bracketed tag
            // built from the newLine field and ends with Environment.NewLine.
            builder.Append("<" + newLine + ">");
            builder.Append(content);
            builder.Append("");
            builder.Append(System.Environment.NewLine);
            builder.Append("</" + newLine + ">");
            builder.Append(content);
            builder.Append("");
            builder.Append(System.Environment.NewLine);
            // Unlike the first two blocks, this tag is preceded by a literal "\r\n", whatever
            // Environment.NewLine is on the platform.
            builder.Append("\r\n</" + newLine + ">");
            builder.Append(content);
            builder.Append("");
            builder.Append(System.Environment.NewLine);
            // ToString is evaluated before the using block disposes the buffer, so the returned
            // string is complete.
            return builder.ToString();
        }
    }
    private string FormatPictureWatermark(WelriTec.PictureWatermark watermark) {
        using(TextBuffer builder = new TextBuffer()){
            builder.Append("<" + newLine + ">");
            builder.Append("<" + newLine + ">" + newLine + "");
            builder.Append(newLine + "");
            builder.Append(newLine + "");
            builder.Append(newLine + "");
            builder.Append(newLine + "");
            // Picture dimensions are scaled by 20 before being written; for example, a width of
            // 100 becomes 2000.
            builder.Append(watermark.WordPicture.Width * 20f);
            builder.Append(newLine + "");
            builder.Append(watermark.WordPicture.Height * 20f);
            builder.Append(System.Environment.NewLine);
            builder.Append(ComposeLabeledValue("", ""));
            // The second entry carries the serialized picture, so its length grows with the image
            // data.
            builder.Append(ComposeLabeledValue("", SerializePicture(watermark.WordPicture)));
            builder.Append(FormatTrailer());
            builder.Append("");
            return builder.ToString();
        }
    }
    private string FormatTextWatermark(WelriTec.TextWatermark watermark) {
        using(TextBuffer builder = new TextBuffer()){
            builder.Append("<" + newLine + ">");
            builder.Append("<" + newLine + ">" + newLine + "");
            builder.Append(newLine + "");
            builder.Append(newLine + "");
            builder.Append(newLine + "");
            // Text watermark size is written in pixels as-is, with no scaling, unlike the ×20
            // applied on the picture path.
            builder.Append(watermark.ShapeWidthInPixels);
            builder.Append(newLine + "");
            builder.Append(watermark.ShapeHeightInPixels);
            builder.Append(newLine + "");
            builder.Append(System.Environment.NewLine);
            builder.Append(ComposeLabeledValue("", ""));
            // Diagonal layout adds one extra labeled entry. Other layouts add nothing here.
            if(watermark.Layout == WelriTec.WatermarkLayout.Diagonal) {
                builder.Append(ComposeLabeledValue("", ""));
            }
            // Every occurrence of the newLine field's string is removed from the watermark text
            // before it is written. The font name receives the same treatment below.
            string text = watermark.Text.Replace(newLine + "", string.Empty);
            builder.Append(ComposeLabeledValue("", text));
            // Font size is multiplied by 65536 and rounded to the nearest integer: 12 becomes
            // 786432 and 10.5 becomes 688128. The product fits an int only for sizes below 32768.
            int fontSize = (int)System.Math.Round((double)(watermark.FontSize * 65536f));
            builder.Append(ComposeLabeledValue("", fontSize.ToString()));
            string fontName = watermark.FontName.Replace(newLine + "", string.Empty);
            builder.Append(ComposeLabeledValue("", fontName));
            builder.Append(ComposeLabeledValue("", this.ColorToHex(watermark.Color)));
            // Semitransparent watermarks get one additional entry; opaque ones get none.
            if(watermark.Semitransparent) {
                builder.Append(ComposeLabeledValue("", ""));
            }
            // Both watermark formatters end with this shared trailer, so their closing entries
            // stay identical.
            builder.Append(FormatTrailer());
            builder.Append("");
            return builder.ToString();
        }
    }
    private string FormatTrailer() {
        // The trailer is five ComposeLabeledValue results concatenated in a fixed order.
        using(TextBuffer builder = new TextBuffer()){
            builder.Append(ComposeLabeledValue("", ""));
            builder.Append(ComposeLabeledValue("", ""));
            builder.Append(ComposeLabeledValue("", ""));
            builder.Append(ComposeLabeledValue("", ""));
            builder.Append(ComposeLabeledValue("", ""));
            return builder.ToString();
        }
    }
    private string FormatFormField(WelriTec.Fields.TextFormField field) {
        // The field is pushed onto the stack returned by ObjectStack() before anything is built.
        // Nothing in this method pops it.
        ObjectStack().Push(field);
        using(TextBuffer builder = new TextBuffer()){
            builder.Append("<" + newLine + ">");
            if(field.IsLocked) {
                builder.Append(newLine + "");
            }
            builder.Append("<" + newLine + ">" + newLine + "");
            builder.Append(CharacterFormatToRtf(field.CharacterFormat));
            builder.Append("");
            builder.Append(this.FieldTypeToName(field.Type));
            builder.Append("");
            builder.Append("<" + newLine + ">" + newLine + "");
            builder.Append("<" + newLine + ">");
            // Exactly one of three branches runs: RegularText, NumberText, or any other text field
            // type.
            if(field.TextFieldType == WelriTec.TextFormFieldType.RegularText) {
                builder.Append(newLine + "");
            } else if(field.TextFieldType == WelriTec.TextFormFieldType.NumberText) {
                builder.Append(newLine + "");
            } else {
                builder.Append(newLine + "");
            }
            if(field.CalculateOnExit) {
                builder.Append(newLine + "");
            }
            // A MaximumLength of zero writes nothing. Any other value is appended as its decimal
            // number.
            if(field.MaximumLength != 0) {
                builder.Append(newLine + "" + field.MaximumLength);
            }
            builder.Append(newLine + "");
            // Name and default text are written only when they are non-null and non-empty, each
            // after its own bracketed tag.
            if(!string.IsNullOrEmpty(field.Name)) {
                builder.Append("<" + newLine + ">");
                builder.Append(field.Name + "");
            }
            if(!string.IsNullOrEmpty(field.DefaultText)) {
                builder.Append("<" + newLine + ">");
                builder.Append(field.DefaultText + "");
            }
            // For any format other than None, the opening tag and closing append are always
            // written. A value not matched by the switch adds nothing between them.
            if(field.TextFormat != WelriTec.Documents.TextFormat.None) {
                builder.Append("<" + newLine + ">");
                switch(field.TextFormat) {
                    case WelriTec.Documents.TextFormat.Uppercase:
                        builder.Append("");
                        break;
                    case WelriTec.Documents.TextFormat.Lowercase:
                        builder.Append("");
                        break;
                    case WelriTec.Documents.TextFormat.FirstCapital:
                        builder.Append("");
                        break;
                    case WelriTec.Documents.TextFormat.Titlecase:
                        builder.Append("");
                        break;
                }
                builder.Append("");
            }
            builder.Append("");
            return builder.ToString();
        }
    }
}
