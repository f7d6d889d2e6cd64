internal partial class PathDataParser
{
    #region Methods

    internal void RenderTextContent(ContentNode node, ContentStream2 stream, System.Drawing.SizeF pageSize)
    {
        try
        {
            ArcOptions state;
            state = this.ParseTextState(node.Parent, null, pageSize);
            state = this.ParseTextState(node, state, pageSize);
            // The parent's settings are parsed first and passed as the base for the node's own, so
            // the node's values override the parent's. The anchor is then applied before any
            // branch, so even the early WriteElement paths receive the shifted cursorX.
            this.ApplyTextAnchor(node, state);

            // This branch is taken only when the node has this property and state.xiw is one of
            // FontNames.kiw; it ends the method after WriteElement, so no glyph run is built for
            // such nodes.
            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)) && FontNames.kiw.Contains(state.xiw))
            {
                // fontTable acts as a cache keyed by state.xiw: the record is built the first time
                // a key is seen and reused afterwards.
                if (!fontTable.ContainsKey(state.xiw))
                {
                    ActionRecord record;
                    AppearanceData appearance;
                    System.Collections.Hashtable fonts;
                    record = new ActionRecord();
                    appearance = new AppearanceData();
                    // state.xiw selects which table of the appearance data supplies the entries;
                    // any other value returns without writing anything and without adding a
                    // fontTable entry.
                    if (state.xiw == LanvoDex.Actions.PdfNamedAction.b("", 4))
                    {
                        fonts = appearance.vup();
                    }
                    else if (state.xiw == LanvoDex.Actions.PdfNamedAction.b("", 4))
                    {
                        fonts = appearance.vuq();
                    }
                    else if (state.xiw == LanvoDex.Actions.PdfNamedAction.b("", 4))
                    {
                        fonts = appearance.vur();
                    }
                    else
                    {
                        return;
                    }

                    record.pgt = state.xiw;
                    record.pgu = appearance.kiz.ToString();
                    foreach (System.Collections.DictionaryEntry entry in fonts)
                    {
                        // When several entries share the same key text, only the first one's value
                        // is kept.
                        if (record.pgo.ContainsKey(entry.Key.ToString()) == false)
                            record.pgo.Add(entry.Key.ToString(), ((FontRecord2)entry.Value).xle);
                    }
                    fontTable.Add(state.xiw, record);
                }

                this.WriteElement(node, stream, pageSize, state.xiw, state, cursorX, lineHeight);
                return;
            }

            // For each fontTable key, the node's property is split on a separator with empty
            // pieces dropped; the first key found among those pieces is written through
            // WriteElement and ends the method.
            foreach (System.Collections.DictionaryEntry entry in fontTable)
            {
                string fontKey;
                fontKey = entry.Key.ToString();
                if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                {
                    System.Collections.ArrayList names;
                    names = new System.Collections.ArrayList(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 4) }, System.StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(fontKey))
                    {
                        this.WriteElement(node, stream, pageSize, fontKey, state, cursorX, lineHeight);
                        return;
                    }
                }
            }

            string text;
            float x;
            float y;
            text = node.Label.Trim();
            x = this.cursorX;
            y = this.lineHeight;

            // The parent's colour is applied first and the node's own colour second, so a colour
            // on the node wins.
            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                state.xjf = ParseColor(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString());
            }

            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                state.xjf = ParseColor(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString());
            }

            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                // With this setting the text is upper-cased and the size state.xiz is divided by
                // 1.3 and made non-negative; for example 13 becomes 10.
                if (node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                {
                    text = text.ToUpper();
                    state.xiz = System.Math.Abs((float)state.xiz / 1.3f);
                }
            }

            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                float length;
                float width;
                // The text is only ever widened, never squeezed: xjc gets the extra space per gap
                // between characters. For example, a length of 120 against a measured width of 100
                // for five characters gives (120 - 100) / 4 = 5. A one-character text divides by
                // zero here, but CreateGlyphRun ignores xjc for texts that are not longer than one
                // character.
                length = this.ParseLength(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 4), node);
                width = MeasureTextWidth(text, state);
                if (length > width)
                {
                    state.xjc = (length - width) / (text.Length - 1);
                }
            }

            // Font keys listed in defaultNames go through WriteSegmentEntry instead of a glyph
            // run.
            foreach (string name in defaultNames)
            {
                if (state.xiw == name)
                {
                    this.WriteSegmentEntry(node, stream, text, x, y, state, pageSize);
                    return;
                }
            }

            GlyphRun glyphRun;
            glyphRun = this.CreateGlyphRun(state, text, x, y);
            // Read as an affine matrix, these six values negate y and shift it by the page height,
            // so y = 0 lands at the page height.
            glyphRun.hzh(new Matrix3(1f, 0f, 0f, -1f, 0f, pageSize.Height));
            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                Matrix3 transform;
                transform = MatrixConverter.ufi(this.ParseTransformValues(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), pageSize));
                // MatrixOrder.Append makes the node's own transform apply after the page flip.
                glyphRun.__nd4735e3a265e16eee03f5971().ahbz(transform, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            stream.hxz((ContentElement)glyphRun);
            // The cursor moves past this text so the next run starts where it ends. The width
            // comes from MeasureTextWidth, which measures in the regular style of the fallback
            // font.
            this.cursorX = this.cursorX + MeasureTextWidth(text, state);
        }
        catch (System.Exception)
        { }
    }

    internal void RenderPositionedText(ContentNode node, ContentStream2 stream, System.Drawing.SizeF pageSize)
    {
        try
        {
            ArcOptions state;
            string text;
            float x;
            float y;
            state = this.ParseTextState(node.Parent, null, pageSize);
            state = this.ParseTextState(node, state, pageSize);
            text = node.Label.Trim();

            // The first property sets cursorX to an absolute position and the second adds an
            // offset to it; lineHeight is handled the same way below. Absolute values must be read
            // before offsets, or the offset would be overwritten.
            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                this.cursorX = this.ParseLength(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), node);
            }
            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                this.cursorX = this.cursorX + this.ParseLength(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), node);
            }
            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                this.lineHeight = this.ParseLength(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), node);
            }
            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                this.lineHeight = this.lineHeight + this.ParseLength(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), node);
            }

            // The anchor is applied after the new position is set, so alignment is measured from
            // that position.
            this.ApplyTextAnchor(node, state);
            x = this.cursorX;
            y = this.lineHeight;

            foreach (System.Collections.DictionaryEntry entry in this.fontTable)
            {
                string fontKey;
                fontKey = entry.Key.ToString();
                if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                {
                    System.Collections.ArrayList names;
                    names = new System.Collections.ArrayList(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 12) }, System.StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(fontKey))
                    {
                        this.WriteElement(node, stream, pageSize, fontKey, state, this.cursorX, this.lineHeight);
                        return;
                    }
                }
            }

            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                if (node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 12)))
                {
                    text = text.ToUpper();
                    state.xiz = System.Math.Abs((float)state.xiz / 1.3f);
                }
            }

            // Unlike RenderTextContent, xjc is taken directly from the parsed length here, and no
            // fontTable entry is built and no defaultNames check is made.
            if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                state.xjc = this.ParseLength(node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 12), node);
            }

            GlyphRun glyphRun;
            glyphRun = this.CreateGlyphRun(state, text, x, y);
            glyphRun.hzh(new Matrix3(1f, 0f, 0f, -1f, 0f, pageSize.Height));
            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                Matrix3 transform;
                transform = MatrixConverter.ufi(this.ParseTransformValues(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), pageSize));
                glyphRun.__nd4735e3a265e16eee03f5971().ahbz(transform, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            stream.hxz((ContentElement)glyphRun);
            this.cursorX = this.cursorX + MeasureTextWidth(text, state);
        }
        catch (System.Exception)
        { }
    }

    private void ApplyTextAnchor(ContentNode node, ArcOptions state)
    {
        // One value subtracts half the measured width, centring the text on the previous cursorX;
        // the other subtracts the whole width, so the text ends there. With a width of 40 and
        // cursorX at 100, the results are 80 and 60.
        if (node.Parent.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 18)))
        {
            if (node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                float halfWidth;
                halfWidth = MeasureTextWidth(node.Label.Trim(), state);
                this.cursorX = this.cursorX - halfWidth / 2f;
            }

            if (node.Parent.Properties[LanvoDex.Actions.PdfNamedAction.b("", 18)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                float width;
                width = MeasureTextWidth(node.Label.Trim(), state);
                this.cursorX = this.cursorX - width;
            }
        }
    }

    /// <summary>
    /// Measurement ignores bold and italic and always uses the fallback font in the regular style.
    /// It returns 0 on any exception, so a failed measurement leaves anchoring and stretching with
    /// no effect and the cursor does not advance.
    /// </summary>
    private static float MeasureTextWidth(string text, ArcOptions state)
    {
        float functionReturnValue;

        try
        {
            FontInstance font;
            font = CreateFallbackFont(state, System.Drawing.FontStyle.Regular);
            // When the fallback font is null, a second factory call with a fixed font name and the
            // same size is used instead.
            if (font == null)
            {
                font = FontFactory.umq().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 14), state.xiz, System.Drawing.FontStyle.Regular);
            }
            System.Drawing.SizeF size;
            size = font.whp(text);
            functionReturnValue = size.Width;
        }
        catch (System.Exception)
        {
            functionReturnValue = 0f;
        }
        return functionReturnValue;
    }

    private GlyphRun CreateGlyphRun(ArcOptions state, string text, float x, float y)
    {
        System.Drawing.FontStyle style;
        style = System.Drawing.FontStyle.Regular;
        // Flags xja and xjb add italic and bold to the style.
        if (state.xja)
        {
            style = style | System.Drawing.FontStyle.Italic;
        }
        if (state.xjb)
        {
            style = style | System.Drawing.FontStyle.Bold;
        }

        FontInstance font;
        // Font bytes in fontCache under state.xiw are loaded again on every call; keys without
        // bytes use the fallback font in the requested style.
        if (fontCache.ContainsKey(state.xiw))
        {
            FontFile fontFile;
            FontLoader loader;
            fontFile = new FontDataReader((byte[])fontCache[state.xiw]);
            loader = new FontLoader();
            font = new FontInstance(state.xiz, style, loader.akgi(fontFile, state.xiw));
        }
        else
        {
            font = CreateFallbackFont(state, style);
        }

        System.Drawing.SizeF size;
        GlyphRun glyphRun;
        size = font.whp(text);
        // The same colour state.xjf is passed for both colour arguments.
        glyphRun = new GlyphRun(font, ArgbColor.ydm(state.xjf), ArgbColor.ydm(state.xjf), new System.Drawing.PointF(x, y), text, size, 0f);

        // When xjc is set and the text has more than one character, the method returns from this
        // branch, so xjd is never applied. If xjc equals the measured width, no per-character
        // layout is done.
        if (!state.xjc.Equals(0f) && text.Length > 1)
        {
            float width;
            width = font.whp(text).Width;
            if (!state.xjc.Equals(width))
            {
                float spacing;
                // Here xjc is treated as a target width. For example, a width of 100, an xjc of
                // 120 and five characters give a spacing of -5, so each of the five advances grows
                // by 5.
                spacing = (width - state.xjc) / (text.Length - 1);
                TextLayoutBuilder.LayoutCursor cursor;
                cursor = new TextLayoutBuilder.LayoutCursor();
                for (int index = 0; index < text.Length; index++)
                {
                    char ch;
                    float advance;
                    ch = text[index];
                    advance = font.whg().uii((int)ch, font.who());
                    cursor.iau((TextLayoutBuilder.LayoutHandler)null, advance - spacing, 0f, 0f);
                }
                glyphRun.hzh(cursor.iaw());
            }
            return glyphRun;
        }

        // Without xjc, xjd is added to every character's advance, including the last one.
        if (!state.xjd.Equals(0f) && text.Length > 1)
        {
            TextLayoutBuilder.LayoutCursor cursor;
            cursor = new TextLayoutBuilder.LayoutCursor();
            for (int index = 0; index < text.Length; index++)
            {
                char ch;
                float advance;
                ch = text[index];
                advance = font.whg().uii((int)ch, font.who());
                cursor.iau((TextLayoutBuilder.LayoutHandler)null, advance + state.xjd, 0f, 0f);
            }
            glyphRun.hzh(cursor.iaw());
        }

        return glyphRun;
    }

    private static FontInstance CreateFallbackFont(ArcOptions state, System.Drawing.FontStyle style)
    {
        return FontFactory.umq().__n5feceb66ffc86f38d952786c(state.xiw, state.xiz, style);
    }

    #endregion
}
