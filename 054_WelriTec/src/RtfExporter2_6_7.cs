/*
 * Builds the exporter's output text for shape attributes, merge fields, symbols and footnotes.
 * WriteShape walks the attribute ids held in ShapeAttributeTable's static fields and writes a
 * block for each one the shape has set. It hands path-segment and coordinate-pair arrays to
 * WriteShapeProperties and WriteShapeGuides, which return delimited number lists. The merge field,
 * symbol and footnote writers each fill a fresh ContentBuffer from separator text, key-based
 * strings and run properties, then append it to the buffer returned by ColorBuffer. WriteFootnote
 * also writes the note body through WriteBodyItems with nestingDepth cleared to zero and restored
 * afterwards.
 */
using System;
using System.Reflection;

internal partial class RtfExporter2 : RtfWriterBase, System.IDisposable
{
    /// <summary>
    /// Returns one builder holding a block for every attribute the shape has set, or an empty
    /// builder when none qualify.
    /// </summary>
    private RtfBuilder WriteShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        int key = 10;
        RtfBuilder result = new RtfBuilder();
        Type type = typeof(ShapeAttributeTable);
        // The attribute ids come from the static non-public fields of ShapeAttributeTable, so that
        // table alone decides which attributes are candidates.
        FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.NonPublic);
        for (int index = 0; index < fields.Length; index++)
        {
            FieldInfo fieldInfo = fields[index];
            // The value is unboxed as int, so every field read here must hold an int or this cast
            // throws.
            int attribute = (int)fieldInfo.GetValue(fieldInfo.FieldType);
            // Attributes the shape has not set produce no output.
            if (!shape.ShapePr.HasValue(attribute))
            {
                continue;
            }
            // The name check comes before the switch, so an id without an rtfShapeAttr name is
            // skipped even if it has a special case; the name itself labels the block only in the
            // default branch.
            string name = Enum.GetName(typeof(WelriTec.Core.DataStreamParser.Escher.rtfShapeAttr), attribute);
            if (name == null)
            {
                continue;
            }
            switch (attribute)
            {
                case 325:
                {
                    // Special cases read the stored value through __nd4735e3a265e16eee03f5971 with
                    // the same id and label their block with the key-10 string instead of the enum
                    // name.
                    CoordinatePair[] guides = (CoordinatePair[])shape.__nd4735e3a265e16eee03f5971(325);
                    result.AppendBuilder(this.AppendBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.WriteShapeGuides(guides)));
                    break;
                }
                case 326:
                {
                    // WriteShapeProperties reads segments[0], so an empty array stored under this
                    // id throws there.
                    PathSegment[] segments = (PathSegment[])shape.__nd4735e3a265e16eee03f5971(326);
                    result.AppendBuilder(this.AppendBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.WriteShapeProperties(segments)));
                    break;
                }
                case 384:
                {
                    // The integer value is written first; a second block with a picture follows
                    // only when attribute 4111 holds image bytes, and with null bytes just the
                    // first block appears.
                    int value = (int)shape.__nd4735e3a265e16eee03f5971(384);
                    result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), value.ToString()));
                    WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture((WelriTec.Interface.IDocument)this.document);
                    byte[] imageBytes = (byte[])shape.__nd4735e3a265e16eee03f5971(4111);
                    if (imageBytes != null)
                    {
                        picture.LoadImage(imageBytes);
                        result.AppendBuilder(this.AppendBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.WritePictureBlock(picture)));
                    }
                    break;
                }
                case 824:
                {
                    if (shape.Owner is WelriTec.Fields.ShapeGroup)
                    {
                        // The stored value must be a bool for this cast; BoolFlagCode turns it
                        // into the written text.
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.BoolFlagCode((bool)shape.__nd4735e3a265e16eee03f5971(824))));
                    }
                    else
                    {
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.BoolFlagCode((bool)shape.__nd4735e3a265e16eee03f5971(824))));
                    }
                    break;
                }
                case 825:
                {
                    if (shape.Owner is WelriTec.Fields.ShapeGroup)
                    {
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.BoolFlagCode((bool)shape.__nd4735e3a265e16eee03f5971(825))));
                    }
                    else
                    {
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.BoolFlagCode((bool)shape.__nd4735e3a265e16eee03f5971(825))));
                    }
                    break;
                }
                case 899:
                {
                    // This id is written in the same coordinate-pair list format as 325.
                    CoordinatePair[] vertices = (CoordinatePair[])shape.__nd4735e3a265e16eee03f5971(899);
                    result.AppendBuilder(this.AppendBlock(WelriTec.BookmarkStart.b(string.Empty, key), this.WriteShapeGuides(vertices)));
                    break;
                }
                case 4125:
                {
                    // The coordinate bounds under 4125 to 4128 are written only for NonPrimitive
                    // shapes; any other shape type gets no output for these ids.
                    if (shape.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive)
                    {
                        int left = shape.CoordOriginX;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), left.ToString()));
                    }
                    break;
                }
                case 4126:
                {
                    if (shape.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive)
                    {
                        int top = shape.CoordOriginY;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), top.ToString()));
                    }
                    break;
                }
                case 4127:
                {
                    if (shape.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive)
                    {
                        // The right edge is origin plus size, e.g. CoordOriginX 100 and
                        // CoordSizeWidth 500 write 600.
                        int right = shape.CoordOriginX + shape.CoordSizeWidth;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), right.ToString()));
                    }
                    break;
                }
                case 4128:
                {
                    if (shape.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive)
                    {
                        // The bottom edge likewise: CoordOriginY 50 and CoordSizeHeight 200 write
                        // 250.
                        int bottom = shape.CoordOriginY + shape.CoordSizeHeight;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), bottom.ToString()));
                    }
                    break;
                }
                case 4129:
                {
                    // The position bounds under 4129 to 4132 are written only when the shape's
                    // Owner is a ShapeGroup; shapes with any other owner get none.
                    if (shape.Owner is WelriTec.Fields.ShapeGroup)
                    {
                        double left = shape.Left;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), left.ToString()));
                    }
                    break;
                }
                case 4130:
                {
                    if (shape.Owner is WelriTec.Fields.ShapeGroup)
                    {
                        double top = shape.Top;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), top.ToString()));
                    }
                    break;
                }
                case 4131:
                {
                    if (shape.Owner is WelriTec.Fields.ShapeGroup)
                    {
                        // Left 72.5 and Width 100 give 172.5, formatted with double.ToString.
                        double right = shape.Left + shape.Width;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), right.ToString()));
                    }
                    break;
                }
                case 4132:
                {
                    if (shape.Owner is WelriTec.Fields.ShapeGroup)
                    {
                        double bottom = shape.Top + shape.Height;
                        result.AppendBuilder(this.BuildBlock(WelriTec.BookmarkStart.b(string.Empty, key), bottom.ToString()));
                    }
                    break;
                }
                default:
                {
                    // The default branch reads through dbf and formats by runtime type: bool,
                    // Color, float and long have their own branches, and anything else, null
                    // included, goes to the int unbox, which throws for it.
                    object value = shape.ShapePr.dbf(attribute);
                    if (value is bool)
                    {
                        result.AppendBuilder(this.BuildBlock(name, this.BoolFlagCode((bool)value)));
                    }
                    else if (value is System.Drawing.Color)
                    {
                        // Colors are written through ColorToHex under the attribute's enum name.
                        result.AppendBuilder(this.BuildBlock(name, this.ColorToHex((System.Drawing.Color)value)));
                    }
                    else if (value is float)
                    {
                        // Float values are multiplied by 12700, the number of EMUs in a point, so
                        // 2.5 is written as 31750.
                        float emus = (float)value * 12700f;
                        result.AppendBuilder(this.BuildBlock(name, emus.ToString()));
                    }
                    else if (value is long)
                    {
                        long longValue = (long)value;
                        result.AppendBuilder(this.BuildBlock(name, longValue.ToString()));
                    }
                    else
                    {
                        int intValue = (int)value;
                        result.AppendBuilder(this.BuildBlock(name, intValue.ToString()));
                    }
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Writes the first segment's qmz value, the segment count, then each segment's
    /// EncodePathSegment code, each followed by the key-17 string.
    /// </summary>
    private RtfBuilder WriteShapeProperties(PathSegment[] segments)
    {
        int key = 17;
        RtfBuilder result = new RtfBuilder();
        // The array must be non-empty, or indexing segments[0] throws before anything is written.
        int first = (int)segments[0].qmz();
        result.AppendText(first.ToString() + WelriTec.BookmarkStart.b(string.Empty, key));
        int count = segments.Length;
        result.AppendText(count.ToString() + WelriTec.BookmarkStart.b(string.Empty, key));
        foreach (PathSegment segment in segments)
        {
            int code = ShapePathSerializer.EncodePathSegment(segment);
            result.AppendText(code.ToString());
            result.AppendText(WelriTec.BookmarkStart.b(string.Empty, key));
        }
        // Removes one character from the end, which is the last character of the string appended
        // after the final code.
        result.RemoveRange(result.Length() - 1, 1);
        return result;
    }

    /// <summary>
    /// Writes the key-11 string, the pair count and the key-11 string again, then for each pair its
    /// yqp and yqq values, each wrapped in that string.
    /// </summary>
    private RtfBuilder WriteShapeGuides(CoordinatePair[] pairs)
    {
        int key = 11;
        RtfBuilder result = new RtfBuilder();
        string separatorText = WelriTec.BookmarkStart.b(string.Empty, key);
        int count = pairs.Length;
        result.AppendText(separatorText + count.ToString() + WelriTec.BookmarkStart.b(string.Empty, key));
        foreach (CoordinatePair pair in pairs)
        {
            result.AppendText(WelriTec.BookmarkStart.b(string.Empty, key));
            result.AppendText(pair.yqp().ToString());
            result.AppendText(WelriTec.BookmarkStart.b(string.Empty, key));
            result.AppendText(pair.yqq().ToString());
            result.AppendText(WelriTec.BookmarkStart.b(string.Empty, key));
        }
        // One character is cut from the end; with an empty array only the header is written, and
        // this still trims its last character.
        result.RemoveRange(result.Length() - 1, 1);
        return result;
    }

    private void WriteMergeField(WelriTec.Fields.MergeField field)
    {
        int key = 15;
        // A field already converted to text with non-null Text is written as a TextRange only, and
        // no field code is produced.
        if (field.ConvertedToText && field.Text != null)
        {
            this.ColorBuffer().Add2(this.WriteTextRange((WelriTec.Fields.TextRange)field));
            return;
        }
        // The field code is collected in its own buffer and reaches ColorBuffer in a single
        // AddRange at the end.
        ContentBuffer buffer = new ContentBuffer();
        buffer.AddText(string.Concat(WelriTec.BookmarkStart.b(string.Empty, key), this.separator, WelriTec.BookmarkStart.b(string.Empty, key)));
        // A locked field adds one more separator and key-15 string before the rest of the prefix.
        if (field.IsLocked)
        {
            buffer.AddText(string.Concat(this.separator, WelriTec.BookmarkStart.b(string.Empty, key)));
        }
        string[] array = new string[5];
        array[0] = WelriTec.BookmarkStart.b(string.Empty, key);
        array[1] = this.separator;
        array[2] = WelriTec.BookmarkStart.b(string.Empty, key);
        array[3] = this.separator;
        array[4] = WelriTec.BookmarkStart.b(string.Empty, key);
        buffer.AddText(string.Concat(array));
        buffer.Add2(this.BuildRunProperties(field.CharacterFormat));
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        // MapFieldType supplies the field-type text, and the field's Value follows, falling back
        // to FieldName when Value is null or empty.
        buffer.AddText(this.MapFieldType(field.Type));
        if (string.IsNullOrEmpty(field.Value))
        {
            buffer.AddText(field.FieldName);
        }
        else
        {
            buffer.AddText(field.Value);
        }
        string[] array2 = new string[5];
        array2[0] = WelriTec.BookmarkStart.b(string.Empty, key);
        array2[1] = this.separator;
        array2[2] = this.separator;
        array2[3] = WelriTec.BookmarkStart.b(string.Empty, key);
        // Every occurrence of the key-15 string is removed from FormattingString before it is
        // written, so FormattingString must not be null here.
        array2[4] = field.FormattingString.Replace(WelriTec.BookmarkStart.b(string.Empty, key), string.Empty);
        buffer.AddText(string.Concat(array2));
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        buffer.AddText(string.Concat(WelriTec.BookmarkStart.b(string.Empty, key), this.separator, WelriTec.BookmarkStart.b(string.Empty, key)));
        // string.Concat treats null parts as empty, so a missing TextBefore, Text or TextAfter
        // only shortens the result text, which is written with the field's CharacterFormat.
        string text = string.Concat(field.TextBefore, field.Text, field.TextAfter);
        buffer.Add2(this.WriteFormatStart(field.CharacterFormat, this.EscapeTextOrNull(text)));
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        this.ColorBuffer().AddRange(buffer);
    }

    /// <summary>
    /// Writes the symbol as field text: run properties, the CharacterCode number, the quoted font
    /// name, then the RegisterStyle(false, FontName) reference.
    /// </summary>
    private void WriteSymbol(WelriTec.Fields.Symbol symbol)
    {
        int key = 10;
        ContentBuffer buffer = new ContentBuffer();
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        buffer.Add2(this.BuildRunProperties(symbol.CharacterFormat));
        string[] array = new string[7];
        array[0] = WelriTec.BookmarkStart.b(string.Empty, key);
        array[1] = this.separator;
        array[2] = WelriTec.BookmarkStart.b(string.Empty, key);
        array[3] = this.separator;
        array[4] = WelriTec.BookmarkStart.b(string.Empty, key);
        array[5] = this.separator;
        array[6] = WelriTec.BookmarkStart.b(string.Empty, key);
        buffer.AddText(string.Concat(array));
        byte characterCode = symbol.CharacterCode;
        // CharacterCode is a byte, so it is written as a decimal number from 0 to 255.
        buffer.AddText(characterCode.ToString());
        object[] parts = new object[8];
        parts[0] = WelriTec.BookmarkStart.b(string.Empty, key);
        parts[1] = this.separator;
        parts[2] = this.separator;
        parts[3] = WelriTec.BookmarkStart.b(string.Empty, key);
        parts[4] = '"';
        parts[5] = symbol.FontName;
        parts[6] = '"';
        parts[7] = WelriTec.BookmarkStart.b(string.Empty, key);
        buffer.AddText(string.Concat(parts));
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key) + this.separator + WelriTec.BookmarkStart.b(string.Empty, key) + this.RegisterStyle(false, symbol.FontName));
        // The size part appears only when attribute 190 is set on the character format; it writes
        // FontSize doubled, so 10.5 becomes 21.
        if (symbol.CharacterFormat.HasValue(190))
        {
            buffer.AddText(this.separator + WelriTec.BookmarkStart.b(string.Empty, key));
            buffer.AddFloat(symbol.CharacterFormat.FontSize * 2f);
        }
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        this.ColorBuffer().AddRange(buffer);
    }

    private void WriteFootnote(WelriTec.Fields.Footnote footnote)
    {
        int key = 17;
        ContentBuffer buffer = new ContentBuffer();
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        // A custom marker is used when CustomMarker has text or CustomMarkerIsSymbol is set, and
        // the symbol flag wins even when CustomMarker also has text.
        if (!string.IsNullOrEmpty(footnote.CustomMarker) || footnote.CustomMarkerIsSymbol)
        {
            if (footnote.CustomMarkerIsSymbol)
            {
                buffer.Add2(this.BuildRunProperties(footnote.MarkerCharacterFormat));
                // The symbol marker is produced by a temporary FieldSymbol field whose value is
                // the SymbolCode number, written through WriteField with MarkerCharacterFormat run
                // properties before it.
                WelriTec.Fields.Field field = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)this.document);
                field.Type = WelriTec.FieldType.FieldSymbol;
                byte symbolCode = footnote.SymbolCode;
                field.m_fieldValue = symbolCode.ToString();
                field.m_formattingString = this.separator + this.separator + WelriTec.BookmarkStart.b(string.Empty, key);
                buffer.Add2(this.WriteField(field));
                buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key));
            }
            else
            {
                buffer.Add2(this.BuildRunProperties(footnote.MarkerCharacterFormat));
                buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key) + footnote.CustomMarker);
            }
        }
        else
        {
            // Without a custom marker, the footnote's own CharacterFormat is used, not
            // MarkerCharacterFormat.
            buffer.Add2(this.BuildRunProperties(footnote.CharacterFormat));
            buffer.AddText(this.separator + WelriTec.BookmarkStart.b(string.Empty, key));
        }
        buffer.AddText(WelriTec.BookmarkStart.b(string.Empty, key) + this.separator + WelriTec.BookmarkStart.b(string.Empty, key));
        // Endnotes get one extra separator and key-17 string that footnotes do not.
        if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote)
        {
            buffer.AddText(this.separator + WelriTec.BookmarkStart.b(string.Empty, key));
        }
        buffer.AddText(Environment.NewLine);
        this.ColorBuffer().AddRange(buffer);
        // nestingDepth is zero while the note body is written, whatever depth the note sits at,
        // and the outer value is put back afterwards.
        int depth = this.nestingDepth;
        this.nestingDepth = 0;
        this.WriteBodyItems(footnote.TextBody.Items);
        this.nestingDepth = depth;
        this.ColorBuffer().AddText(WelriTec.BookmarkStart.b(string.Empty, key));
        this.ColorBuffer().AddText(Environment.NewLine);
        // Only FootnoteType.Footnote selects the footnote options; every other type, Endnote
        // included, writes the endnote options.
        if (footnote.FootnoteType == WelriTec.FootnoteType.Footnote)
        {
            this.WriteFootnoteOptions();
        }
        else
        {
            this.WriteEndnoteOptions();
        }
    }
}
