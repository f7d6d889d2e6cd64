internal partial class ParagraphLayouter : RendererBase, System.IDisposable {
    /// <summary>
    /// Measures a range by one of two paths. When byx() is true, ResolveRunFormat builds a run and
    /// GetRunMetrics reads it. Otherwise ResolveRunFont builds a System.Drawing.Font and
    /// GetFontMetrics reads it. The bounds rectangle is a local value that the resolvers may
    /// change, and it is thrown away here; only the metrics are returned.
    /// </summary>
    internal FontMetrics MeasureRange(WelriTec.Fields.TextRange range, bool keepSize) {
        System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
        if (byx()) {
            __ndf9c5f253ebabc29df565b46 run = ResolveRunFormat(range, range.CharacterFormat, ref bounds, keepSize);
            return GetRunMetrics(run);
        }
        System.Drawing.Font font = ResolveRunFont(range, range.CharacterFormat, ref bounds, keepSize);
        return GetFontMetrics(font);
    }
    internal FontMetrics MeasureRange2(WelriTec.Fields.TextRange range) {
        // Always passes keepSize as false, so the resolvers are free to shrink sub- and
        // superscript text.
        return MeasureRange(range, false);
    }
    /// <summary>
    /// Same two-way split as MeasureRange. On the run path the symbol's format goes through
    /// GetAsciiFormat; otherwise the format's own Font is used directly.
    /// </summary>
    internal FontMetrics MeasureSymbol(WelriTec.Fields.Symbol symbol) {
        if (byx()) {
            return GetRunMetrics(GetAsciiFormat(symbol.CharacterFormat));
        }
        return GetFontMetrics(symbol.CharacterFormat.Font);
    }
    internal FontMetrics MeasureShape(global::ShapeObject shape) {
        if (byx()) {
            return GetRunMetrics(GetAsciiFormat(shape.CharacterFormat));
        }
        return GetFontMetrics(GetFont(shape.CharacterFormat));
    }
    /// <summary>
    /// Measures the paragraph-break mark using BreakCharacterFormat rather than the format of any
    /// text range.
    /// </summary>
    internal FontMetrics MeasureParagraph(WelriTec.Documents.Paragraph paragraph) {
        if (byx()) {
            return GetRunMetrics(GetAsciiFormat(paragraph.BreakCharacterFormat));
        }
        return GetFontMetrics(GetFont(paragraph.BreakCharacterFormat));
    }
    /// <summary>
    /// Returns the stored entry if ᜆ() already has this font as a key. Otherwise it builds a
    /// CachedFont from the font's name, size and style and takes its values from that. It also adds
    /// an entry under the font's FontFamily to ᜇ() when none exists, so a family is set up once, by
    /// the first font of that family seen here.
    /// </summary>
    internal FontMetrics GetFontMetrics(System.Drawing.Font font) {
        if (ᜆ().ContainsKey(font)) {
            return ᜆ()[font];
        }
        FontMetrics metrics = default(FontMetrics);
        CachedFont cached = new CachedFont(font.Name, font.Size, font.Style);
        if (!ᜇ().ContainsKey(font.FontFamily)) {
            FamilyMetrics family = default(FamilyMetrics);
            family.ᜁ(cached.IsFixedPitch);
            family.ᜀ(cached.Measurer.ᜄ().ᜀ());
            ᜇ().Add(font.FontFamily, family);
        }
        // Six values are copied into the new FontMetrics before it is stored. These are wide
        // spacing, narrow spacing, line height, point size, fixed pitch and leading.
        if (!ᜆ().ContainsKey(font)) {
            metrics.ᜆ((double)cached.WideSpacing);
            metrics.ᜁ((double)cached.NarrowSpacing);
            metrics.ᜄ((double)cached.LineHeight);
            metrics.ᜀ((double)font.Size);
            metrics.ᜀ(cached.IsFixedPitch);
            metrics.ᜇ((double)cached.Leading);
            ᜆ().Add(font, metrics);
        }
        return metrics;
    }
    /// <summary>
    /// Reads ascent and descent from GetFontMetrics, so a font is looked up or added in ᜆ() before
    /// either value is returned.
    /// </summary>
    internal float GetFontAscent2(System.Drawing.Font font) {
        return (float)GetFontMetrics(font).ᜎ();
    }
    internal float GetFontDescent2(System.Drawing.Font font) {
        return (float)GetFontMetrics(font).ᜂ();
    }
    /// <summary>
    /// Returns a default FamilyMetrics for a null font without touching either dictionary. If the
    /// family is not yet in ᜇ(), this also stores the font's own metrics in ᜆ(), so a later
    /// GetFontMetrics call for the same font finds them.
    /// </summary>
    private FamilyMetrics GetFamilyMetrics(System.Drawing.Font font) {
        FamilyMetrics family = default(FamilyMetrics);
        if (font == null) {
            return family;
        }
        if (ᜇ().ContainsKey(font.FontFamily)) {
            family = ᜇ()[font.FontFamily];
            return family;
        }
        CachedFont cached = new CachedFont(font.Name, font.Size, font.Style);
        family.ᜁ(cached.Measurer.ᜄ().ᜃ());
        family.ᜀ(cached.Measurer.ᜄ().ᜀ());
        ᜇ().Add(font.FontFamily, family);
        if (!ᜆ().ContainsKey(font)) {
            FontMetrics metrics = default(FontMetrics);
            metrics.ᜆ((double)cached.WideSpacing);
            metrics.ᜁ((double)cached.NarrowSpacing);
            metrics.ᜄ((double)cached.LineHeight);
            metrics.ᜀ((double)font.Size);
            metrics.ᜀ(cached.IsFixedPitch);
            metrics.ᜇ((double)cached.Leading);
            ᜆ().Add(font, metrics);
        }
        return family;
    }
    private float GetRunHeight(__ndf9c5f253ebabc29df565b46 run) {
        return (float)GetRunMetrics(run).ᜇ();
    }
    private float GetRunBaseline(__ndf9c5f253ebabc29df565b46 run) {
        return (float)GetRunMetrics(run).ᜈ();
    }
    internal float GetRunAscent(__ndf9c5f253ebabc29df565b46 run) {
        return (float)GetRunMetrics(run).ᜎ();
    }
    /// <summary>
    /// Run counterpart of GetFontMetrics. Entries are stored in ᜄ() keyed by the run object, and
    /// the six values are read from the run's own getters instead of from a CachedFont.
    /// </summary>
    internal FontMetrics GetRunMetrics(__ndf9c5f253ebabc29df565b46 run) {
        if (ᜄ().ContainsKey(run)) {
            return ᜄ()[run];
        }
        FontMetrics metrics = default(FontMetrics);
        metrics.ᜆ((double)run.ᜃ());
        metrics.ᜁ((double)run.__n01485efd6a05ab365aec7ee8());
        metrics.ᜄ((double)run.ᜏ());
        metrics.ᜀ((double)run.ᜑ());
        metrics.ᜀ(run.ᜊ().__n7e6de8310002e8a3b1672ab1());
        metrics.ᜇ((double)run.ᜋ());
        if (!ᜄ().ContainsKey(run)) {
            ᜄ().Add(run, metrics);
        }
        return metrics;
    }
    internal float GetRunDescent(__ndf9c5f253ebabc29df565b46 run) {
        return (float)GetRunMetrics(run).ᜂ();
    }
    /// <summary>
    /// The constructor copies GenericTypographic, so the flag changes below affect only this new
    /// instance. MeasureTrailingSpaces makes trailing blanks count toward measured widths. A null
    /// format or a format without Bidi leaves the direction left-to-right.
    /// </summary>
    private System.Drawing.StringFormat BuildStringFormat(WelriTec.Formatting.CharacterFormat format) {
        System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
        stringFormat.Trimming = System.Drawing.StringTrimming.Word;
        if (format != null && format.Bidi) {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        return stringFormat;
    }
    private System.Drawing.StringFormat GetDefaultStringFormat() {
        return BuildStringFormat((WelriTec.Formatting.CharacterFormat)null);
    }
    /// <summary>
    /// Returns a new brush each call; the caller owns it and disposes it.
    /// </summary>
    private System.Drawing.SolidBrush CreateBrush(System.Drawing.Color color) {
        return new System.Drawing.SolidBrush(color);
    }
    /// <summary>
    /// Chooses the draw colour in two stages. Text in a hyperlink or TOC context takes the
    /// paragraph style's colour, or black if there is no style. Other text takes its own colour
    /// unless that colour is empty or has alpha at or below zero. When no colour was found, the
    /// second stage starts from black and may switch to opaque white.
    /// </summary>
    private System.Drawing.Color ResolveTextColor(WelriTec.Formatting.CharacterFormat format) {
        System.Drawing.Color color = System.Drawing.Color.Black;
        bool useContrast = false;
        if (IsInHyperlinkField(CurrentRange)) {
            System.Drawing.Color styleColor;
            if (CurrentParagraph != null && CurrentParagraph.ParaStyle != null) {
                styleColor = CurrentParagraph.ParaStyle.CharacterFormat.TextColor;
            } else {
                styleColor = System.Drawing.Color.Black;
            }
            color = styleColor;
            useContrast = color == System.Drawing.Color.Empty;
        } else if (format.TextColor.IsEmpty || format.TextColor.A <= 0) {
            useContrast = true;
        } else {
            color = format.TextColor;
        }
        // The contrast stage needs the owning paragraph, so without a current range or owner the
        // colour chosen so far is returned unchanged.
        if (!useContrast || CurrentRange == null || CurrentRange.OwnerParagraph == null) {
            return color;
        }
        WelriTec.Documents.Paragraph paragraph = CurrentRange.OwnerParagraph;
        color = System.Drawing.Color.Black;
        // For cell text, white is chosen when Measurer.ᜀ returns true for the cell back colour, or
        // for the fore colour of a texture that passes the name test. The text-box fill colour is
        // checked only when the texture branch fails and the cell has no back colour.
        if (paragraph.IsInCell) {
            WelriTec.Formatting.CellFormat cellFormat = (paragraph.OwnerTextBody as WelriTec.TableCell).CellFormat;
            if (!cellFormat.BackColor.IsEmpty && Measurer.ᜀ(cellFormat.BackColor)) {
                color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            }
            if (cellFormat.TextureStyle != WelriTec.TextureStyle.TextureNone
                && !cellFormat.TextureStyle.ToString().Contains(WelriTec.BookmarkStart.b("", 11))
                && !cellFormat.ForeColor.IsEmpty
                && Measurer.ᜀ(cellFormat.ForeColor)) {
                color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            } else if (cellFormat.BackColor.IsEmpty) {
                sprḧ textBoxBody = paragraph.Owner.Owner.Owner as sprḧ;
                if (textBoxBody != null && Measurer.ᜀ(textBoxBody.TextBox.Format.FillColor)) {
                    color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                }
            }
        }
        // Checked last, so a paragraph back colour for which Measurer.ᜀ is true gives white
        // whatever the cell checks decided.
        if (!paragraph.Format.BackColor.IsEmpty && Measurer.ᜀ(paragraph.Format.BackColor)) {
            color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
        }
        return color;
    }
    /// <summary>
    /// Leaves the font untouched if there is no document or fontName has no entry in the
    /// substitution table. It is also left untouched when the font already carries that name.
    /// Otherwise the substitute name is resolved with the same size and style.
    /// </summary>
    private void SubstituteFont(WelriTec.Formatting.CharacterFormat format, string fontName, ref System.Drawing.Font font) {
        if (format.Document == null) {
            return;
        }
        if (!format.Document.FontSubstitutionTable.ContainsKey(fontName)) {
            return;
        }
        if (fontName != font.Name) {
            font = ResolveFont(format.Document.FontSubstitutionTable[fontName], font.Size, font.Style, format);
        }
    }
    /// <summary>
    /// First looks at the paragraph's first child. A TableOfContent, or a hyperlink field whose
    /// bookmark name starts with the fixed prefix, returns true.
    /// </summary>
    internal bool IsInHyperlinkField(WelriTec.Fields.TextRange range) {
        if (range == null || range.OwnerParagraph == null) {
            return false;
        }
        WelriTec.Documents.Paragraph paragraph = range.OwnerParagraph;
        object first = paragraph.ChildObjects.FirstItem;
        if (first != null) {
            if (first is WelriTec.Fields.TableOfContent) {
                return true;
            }
            WelriTec.Fields.Field firstField = first as WelriTec.Fields.Field;
            if (firstField != null && firstField.Type == WelriTec.FieldType.FieldHyperlink) {
                string bookmarkName = new WelriTec.Hyperlink(firstField).BookmarkName;
                if (bookmarkName != null && bookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 9))) {
                    return true;
                }
            }
        }
        // Only TOC paragraphs go on to scan the children that come before the range. If IndexOf
        // returns zero or less, the loop does not run and the result is false.
        if (!paragraph.IsTOCPara) {
            return false;
        }
        int rangeIndex = paragraph.ChildObjects.IndexOf(range);
        for (int i = 0; i < rangeIndex; i++) {
            object child = paragraph.ChildObjects[i];
            if (child is WelriTec.Fields.TableOfContent) {
                return true;
            }
            WelriTec.Fields.Field field = child as WelriTec.Fields.Field;
            if (field == null || field.Type != WelriTec.FieldType.FieldHyperlink) {
                continue;
            }
            string name = new WelriTec.Hyperlink(field).BookmarkName;
            if (name != null && name.StartsWith(WelriTec.BookmarkStart.b("", 9))) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the point size to draw with and may move bounds.Y. A superscript rises by a tenth of
    /// the character width, and a subscript drops by height minus height/1.5. For example, with a
    /// height of 15 the drop is 15 − 10 = 5. Both cases divide the size by 1.5, so 12 pt becomes 8
    /// pt; any other script value keeps the size and position.
    /// </summary>
    internal float MeasureFontSize(WelriTec.Fields.TextRange range, WelriTec.Formatting.CharacterFormat format, ref System.Drawing.RectangleF bounds) {
        float size = format.Font.SizeInPoints;
        float top = bounds.Top;
        switch (format.SubSuperScript) {
        case WelriTec.Documents.SubSuperScript.SuperScript:
            bounds.Y = (float)(top - GetCharacterWidth(range) * 0.1f);
            size /= 1.5f;
            break;
        case WelriTec.Documents.SubSuperScript.SubScript:
            int height = format.Font.Height;
            bounds.Y = (float)(top + (height - height / 1.5f));
            size /= 1.5f;
            break;
        }
        return size;
    }
    internal float AdjustScriptPosition(WelriTec.Documents.SubSuperScript script, System.Drawing.Font font, ref System.Drawing.RectangleF bounds) {
        // Passes keepSize as false, so sub- and superscript text is shrunk by 1.5.
        return AdjustScriptPosition(script, font, ref bounds, false);
    }
    /// <summary>
    /// For a superscript, bounds.Y moves up by the original ascent minus the ascent of a font at
    /// the new size. With ascents of 10 and 6.7 the text rises 3.3, which keeps the tops of both
    /// aligned. For a subscript it moves down by the ᜈ() value of the new-size font's metrics.
    /// keepSize only skips the size division; the shift is still applied.
    /// </summary>
    internal float AdjustScriptPosition(WelriTec.Documents.SubSuperScript script, System.Drawing.Font font, ref System.Drawing.RectangleF bounds, bool keepSize) {
        float size = font.SizeInPoints;
        float top = bounds.Top;
        switch (script) {
        case WelriTec.Documents.SubSuperScript.SuperScript:
            float ascent = GetFontAscent2(font);
            if (!keepSize) {
                size /= 1.5f;
            }
            // The new-size font exists only to be measured and is disposed at the end of the using
            // block.
            using (System.Drawing.Font scaledFont = new System.Drawing.Font(font.Name, size, font.Style)) {
                float scaledAscent = GetFontAscent2(scaledFont);
                bounds.Y = (float)(top - (ascent - scaledAscent));
            }
            break;
        case WelriTec.Documents.SubSuperScript.SubScript:
            if (!keepSize) {
                size /= 1.5f;
            }
            using (System.Drawing.Font scaledFont = new System.Drawing.Font(font.Name, size, font.Style)) {
                FontMetrics metrics = GetFontMetrics(scaledFont);
                double offset = metrics.ᜈ();
                bounds.Y = (float)(top + offset);
            }
            break;
        }
        return size;
    }
    internal float AdjustScriptPosition(WelriTec.Documents.SubSuperScript script, __ndf9c5f253ebabc29df565b46 run, ref System.Drawing.RectangleF bounds) {
        return AdjustScriptPosition(script, run, ref bounds, false);
    }
    /// <summary>
    /// Same shifts as the Font overload, worked through runs from CreateFontRun using the run's ᜀ()
    /// and ᜂ() values. Here the starting size is run.ᜑ() instead of SizeInPoints.
    /// </summary>
    internal float AdjustScriptPosition(WelriTec.Documents.SubSuperScript script, __ndf9c5f253ebabc29df565b46 run, ref System.Drawing.RectangleF bounds, bool keepSize) {
        float size = run.ᜑ();
        float top = bounds.Top;
        switch (script) {
        case WelriTec.Documents.SubSuperScript.SuperScript:
            float ascent = GetRunAscent(run);
            if (!keepSize) {
                size /= 1.5f;
            }
            __ndf9c5f253ebabc29df565b46 scaledRun = CreateFontRun(run.ᜀ(), size, run.ᜂ());
            float scaledAscent = GetRunAscent(scaledRun);
            bounds.Y = (float)(top - (ascent - scaledAscent));
            break;
        case WelriTec.Documents.SubSuperScript.SubScript:
            if (!keepSize) {
                size /= 1.5f;
            }
            __ndf9c5f253ebabc29df565b46 subRun = CreateFontRun(run.ᜀ(), size, run.ᜂ());
            FontMetrics metrics = GetRunMetrics(subRun);
            double offset = metrics.ᜈ();
            bounds.Y = (float)(top + offset);
            break;
        }
        return size;
    }
}
