/*
 * Builds exported text for list labels, watermarks and text form fields. Each part is assembled in
 * OutputBuffer or TextBuffer objects from marker strings that WelriTec.BookmarkStart.b returns for
 * the key "1B" and a per-method index, joined by separator. List numbering keeps per-style,
 * per-level counters in the dictionary from NestedCounters(), so successive calls continue a list
 * rather than restarting it. BuildWatermark picks a converter by watermark type, and both
 * converters finish with BuildTrailer; WriteFormField pushes onto ObjectStack() and may hand on to
 * WriteTextFormField.
 */
using System;
using System.Collections.Generic;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable {
    /// <summary>
    /// Returns the next number for the list's style and level, keyed first by CustomStyleName and
    /// then by ListLevelNumber. On first use it returns the level's StartAt and stores StartAt + 1;
    /// later calls return the stored value and increment it. For example, with StartAt 1 the calls
    /// yield 1, 2, 3.
    /// </summary>
    private int NextListNumber(WelriTec.Formatting.ListFormat A_0) {
        Dictionary<int, int> counters;
        // A known style may still lack a counter for this level, so the level is checked
        // separately before reading.
        if (NestedCounters().ContainsKey(A_0.CustomStyleName)) {
            counters = NestedCounters()[A_0.CustomStyleName];
            if (counters.ContainsKey(A_0.ListLevelNumber)) {
                int number = counters[A_0.ListLevelNumber];
                counters[A_0.ListLevelNumber] = number + 1;
                return number;
            } else {
                // The level's start value is read from the current list style only when no counter
                // exists yet; after that the stored counter is used.
                WelriTec.Documents.ListLevel level = A_0.CurrentListStyle.Levels[A_0.ListLevelNumber];
                counters.Add(A_0.ListLevelNumber, level.StartAt + 1);
                return level.StartAt;
            }
        } else {
            // First use of a style creates its level dictionary and seeds this level in the same
            // step, so the branch above finds it next time.
            Dictionary<int, int> newCounters = new Dictionary<int, int>();
            NestedCounters().Add(A_0.CustomStyleName, newCounters);
            WelriTec.Documents.ListLevel firstLevel = A_0.CurrentListStyle.Levels[A_0.ListLevelNumber];
            newCounters.Add(A_0.ListLevelNumber, firstLevel.StartAt + 1);
            return firstLevel.StartAt;
        }
    }
    /// <summary>
    /// Produces a letter label between the level's NumberPrefix and NumberSufix, taking its value
    /// from NextListNumber, which advances the shared counter on every call.
    /// </summary>
    private OutputBuffer BuildListLabel(WelriTec.Formatting.ListFormat A_0) {
        int offset;
        OutputBuffer label;
        // The offset is one below the character code of 'a' (97) or 'A' (65), so number 1 maps to
        // the first letter. Any pattern other than LowLetter gets upper case.
        if (A_0.CurrentListLevel.PatternType == WelriTec.Documents.ListPatternType.LowLetter) {
            offset = 96;
        } else {
            offset = 64;
        }
        label = new OutputBuffer();
        label.aesp(A_0.CurrentListLevel.NumberPrefix);
        int number = NextListNumber(A_0);
        int repeat = 1;
        // Values above 26 wrap around the alphabet and repeat the letter once per extra cycle. For
        // example, 28 becomes number 2 with repeat 2, which gives "bb" in lower case; 26 stays
        // "z".
        while (number > 26) {
            number = number - 26;
            repeat++;
        }
        // With number 3 and offset 64, code 67 gives 'C'.
        int code = number + offset;
        char letter = (char)code;
        string text = letter.ToString();
        int i = 0;
        while (i < repeat) {
            label.aesp(text);
            i++;
        }
        label.aesp(A_0.CurrentListLevel.NumberSufix);
        return label;
    }
    /// <summary>
    /// Replaces every occurrence of Bullet in the caller's string, which is updated through ref,
    /// with separator followed by the marker for index 9. Returns whether any replacement happened.
    /// </summary>
    private bool ReplacePlaceholder(ref string A_0) {
        string key = "1B";
        int index = 9;
        string original = A_0;
        A_0 = A_0.Replace(Bullet, separator + WelriTec.BookmarkStart.b(key, index));
        // String == compares values, so an unchanged result, meaning Bullet was absent, yields
        // false.
        if (original == A_0) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// A null or empty string counts as having markers and returns true. Otherwise the method
    /// returns true only when the string contains the marker for key "1B" and index 8.
    /// </summary>
    private bool HasMarkers(string A_0) {
        string key = "1B";
        int index = 8;
        if (string.IsNullOrEmpty(A_0)) {
            return true;
        }
        if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else if (A_0.Contains(WelriTec.BookmarkStart.b(key, index))) {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// Reads the document's watermark, converts it once, then emits the converted content three
    /// times. Each copy is framed by the same index-3 markers and ends with a newline.
    /// </summary>
    private OutputBuffer BuildWatermark() {
        string content;
        OutputBuffer buffer = new OutputBuffer();
        WelriTec.WatermarkBase watermark = document.Watermark;
        // The cast with as matches the case label, so each converter receives the watermark's
        // concrete type.
        switch (watermark.Type) {
        case WelriTec.Documents.WatermarkType.TextWatermark:
            content = ConvertTextWatermark(watermark as WelriTec.TextWatermark);
            break;
        case WelriTec.Documents.WatermarkType.PictureWatermark:
            content = ConvertPictureWatermark(watermark as WelriTec.PictureWatermark);
            break;
        // Watermark types other than text and picture produce an empty buffer with none of the
        // framing below.
        default:
            return buffer.aesp(string.Empty);
        }
        // The same index is used for every marker in this method, so each repeated block is
        // identical.
        const int index = 3;
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(content);
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(Environment.NewLine);
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(content);
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(Environment.NewLine);
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(content);
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(Environment.NewLine);
        return buffer;
    }
    /// <summary>
    /// Writes the picture watermark header with the picture's width and height, each multiplied by
    /// 20, then the picture data from BuildPictureContent wrapped by WrapInGroup, the shared
    /// BuildTrailer groups, and a closing marker.
    /// </summary>
    private string ConvertPictureWatermark(WelriTec.PictureWatermark A_0) {
        OutputBuffer buffer;
        const int index = 3;
        buffer = new OutputBuffer();
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        // Width 100 is written as 2000 and height 50 as 1000.
        buffer.aesp(A_0.WordPicture.Width * 20f);
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(A_0.WordPicture.Height * 20f);
        buffer.aesp(Environment.NewLine);
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        // The picture content is nested inside a group, unlike the plain key–value groups from
        // BuildRtfGroup.
        buffer.aesp(WrapInGroup(WelriTec.BookmarkStart.b("1B", index), BuildPictureContent(A_0.WordPicture)));
        buffer.aesp(BuildTrailer());
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index));
        return buffer.ToString();
    }
    /// <summary>
    /// Writes the text watermark header with the shape's pixel size, then one group per property:
    /// text, scaled font size, font name, colour from ColorToCss and the optional flags. It ends
    /// with BuildTrailer and a closing marker.
    /// </summary>
    private string ConvertTextWatermark(WelriTec.TextWatermark A_0) {
        OutputBuffer buffer;
        const int index = 19;
        buffer = new OutputBuffer();
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(A_0.ShapeWidthInPixels);
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(A_0.ShapeHeightInPixels);
        buffer.aesp(separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesp(Environment.NewLine);
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        // The extra group is written only for the Diagonal layout; any other layout omits it.
        if (A_0.Layout == WelriTec.Documents.WatermarkLayout.Diagonal) {
            buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        }
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), A_0.Text));
        // The font size is multiplied by 65536 and rounded; size 36 gives 2359296 and 10.5 gives
        // 688128.
        int fontSize = (int)Math.Round((double)(A_0.FontSize * 65536));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), fontSize.ToString()));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), A_0.FontName));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), ColorToCss(A_0.Color)));
        // This group is emitted only when the watermark is semitransparent, so opaque watermarks
        // have one group fewer.
        if (A_0.Semitransparent) {
            buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        }
        buffer.aesp(BuildTrailer());
        buffer.aesp(WelriTec.BookmarkStart.b("1B", index));
        return buffer.ToString();
    }
    /// <summary>
    /// Returns five fixed groups built from index-7 markers. Both watermark converters append this
    /// block just before their closing marker.
    /// </summary>
    private OutputBuffer BuildTrailer() {
        OutputBuffer buffer;
        const int index = 7;
        buffer = new OutputBuffer();
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        buffer.aesp(BuildRtfGroup(WelriTec.BookmarkStart.b("1B", index), WelriTec.BookmarkStart.b("1B", index)));
        return buffer;
    }
    /// <summary>
    /// Emits the field header, an optional lock marker, the character format from
    /// WriteCharacterFormat and the keyword from GetFieldKeyword. It then appends the text field
    /// data unless the next sibling node is a Field.
    /// </summary>
    private TextBuffer WriteFormField(WelriTec.Fields.TextFormField A_0) {
        TextBuffer buffer;
        const int index = 6;
        // The field is pushed onto the shared object stack before any output is built. The push is
        // not undone here, so another part of the exporter must pop it.
        ObjectStack().Push(A_0);
        buffer = new TextBuffer();
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        if (A_0.IsLocked) {
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
        }
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesl(WriteCharacterFormat(A_0.CharacterFormat));
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
        buffer.aesl(GetFieldKeyword(A_0.Type));
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
        // When a Field node follows, WriteTextFormField is not called from here at all.
        if (!(A_0.NextSibling is WelriTec.Fields.Field)) {
            buffer.aesl(WriteTextFormField(A_0));
        }
        return buffer;
    }
    /// <summary>
    /// Writes the text form field's settings in a fixed order: type, calculate-on-exit flag,
    /// maximum length, name, default text and then the format. The format group contains either
    /// TextFormat or StringFormat.
    /// </summary>
    private TextBuffer WriteTextFormField(WelriTec.Fields.TextFormField A_0) {
        TextBuffer buffer;
        const int index = 4;
        buffer = new TextBuffer();
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
        WelriTec.TextFormFieldType fieldType = A_0.TextFieldType;
        // Only the six listed types add a type marker; any other value adds nothing.
        switch (fieldType) {
        case WelriTec.TextFormFieldType.RegularText:
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
            break;
        case WelriTec.TextFormFieldType.NumberText:
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
            break;
        case WelriTec.TextFormFieldType.DateText:
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
            break;
        case WelriTec.TextFormFieldType.CurrentDate:
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
            break;
        case WelriTec.TextFormFieldType.CurrentTime:
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
            break;
        case WelriTec.TextFormFieldType.Calculation:
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
            break;
        }
        if (A_0.CalculateOnExit) {
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
        }
        // Zero is treated as having no limit and writes nothing; 20 is appended as the decimal
        // text "20" directly after the marker.
        if (A_0.MaximumLength != 0) {
            buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index) + A_0.MaximumLength.ToString());
        }
        buffer.aesl(separator + WelriTec.BookmarkStart.b("1B", index));
        // Name and default text are passed through aerp before output, and each is skipped when
        // null or empty.
        if (!string.IsNullOrEmpty(A_0.Name)) {
            buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
            buffer.aesl(aerp(A_0.Name) + WelriTec.BookmarkStart.b("1B", index));
        }
        if (!string.IsNullOrEmpty(A_0.DefaultText)) {
            buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
            buffer.aesl(aerp(A_0.DefaultText) + WelriTec.BookmarkStart.b("1B", index));
        }
        // A TextFormat other than None takes precedence, so StringFormat is written only when
        // TextFormat is None.
        if (A_0.TextFormat != WelriTec.Documents.TextFormat.None) {
            buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
            WelriTec.Documents.TextFormat textFormat = A_0.TextFormat;
            switch (textFormat) {
            case WelriTec.Documents.TextFormat.Uppercase:
                buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
                break;
            case WelriTec.Documents.TextFormat.Lowercase:
                buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
                break;
            case WelriTec.Documents.TextFormat.FirstCapital:
                buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
                break;
            case WelriTec.Documents.TextFormat.Titlecase:
                buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
                break;
            }
            buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
        } else if (!string.IsNullOrEmpty(A_0.StringFormat)) {
            buffer.aesl(WelriTec.BookmarkStart.b("1B", index) + separator + WelriTec.BookmarkStart.b("1B", index));
            buffer.aesl(aerp(A_0.StringFormat));
            buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
        }
        // This closing marker is added on every path, including when no optional part was written.
        buffer.aesl(WelriTec.BookmarkStart.b("1B", index));
        return buffer;
    }
}
