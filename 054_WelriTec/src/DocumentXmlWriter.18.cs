internal partial class DocumentXmlWriter
    {

        /// <summary>
        /// Resolves one background color from five sources in a fixed order: the document default,
        /// the default paragraph style, the current paragraph style, the character style, then the
        /// run's own format. Each later source that qualifies overwrites markup, so the most
        /// specific one wins. A source qualifies only when one of keys 20, 9 or 332 is set on it.
        /// An empty string comes back when no source qualifies.
        /// </summary>
        private string BuildBackgroundMarkup(WelriTec.Formatting.CharacterFormat characterFormat)
        {
            WelriTec.Formatting.CharacterFormat defaultFormat, styleFormat, paragraphFormat, charStyleFormat;
            string markup = string.Empty;
            // The same key goes to both BookmarkStart.b calls that bracket the hex color in every
            // branch of this method.
            int key = 11;
            if (characterFormat.Document.DefCharFormat != null)
            {
                defaultFormat = characterFormat.Document.DefCharFormat;
                // The three keys gate the whole source: if none is set on this format, its colors
                // are ignored even when they hold a real value.
                if (defaultFormat.HasValue(20) || defaultFormat.HasValue(9) || defaultFormat.HasValue(332))
                {
                    // Highlight is preferred over text background, and White counts like Empty.
                    // For example, a White highlight with a Yellow background falls through and
                    // yields the Yellow hex.
                    if (defaultFormat.HighlightColor != System.Drawing.Color.Empty && defaultFormat.HighlightColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(defaultFormat.HighlightColor), WelriTec.BookmarkStart.b("", key));
                    }
                    else if (defaultFormat.TextBackgroundColor != System.Drawing.Color.Empty && defaultFormat.TextBackgroundColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(defaultFormat.TextBackgroundColor), WelriTec.BookmarkStart.b("", key));
                    }
                }
            }
            // A qualifying default paragraph style replaces whatever the document default
            // produced.
            if (DefaultParagraphStyle != null)
            {
                styleFormat = DefaultParagraphStyle.CharacterFormat;
                if (styleFormat.HasValue(20) || styleFormat.HasValue(9) || styleFormat.HasValue(332))
                {
                    if (styleFormat.HighlightColor != System.Drawing.Color.Empty && styleFormat.HighlightColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(styleFormat.HighlightColor), WelriTec.BookmarkStart.b("", key));
                    }
                    else if (styleFormat.TextBackgroundColor != System.Drawing.Color.Empty && styleFormat.TextBackgroundColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(styleFormat.TextBackgroundColor), WelriTec.BookmarkStart.b("", key));
                    }
                }
            }
            // Only the paragraph's own ParaStyle is read here; its BaseStyle chain is not walked.
            if (currentParagraph != null && currentParagraph.ParaStyle != null)
            {
                paragraphFormat = currentParagraph.ParaStyle.CharacterFormat;
                if (paragraphFormat.HasValue(20) || paragraphFormat.HasValue(9) || paragraphFormat.HasValue(332))
                {
                    if (paragraphFormat.HighlightColor != System.Drawing.Color.Empty && paragraphFormat.HighlightColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(paragraphFormat.HighlightColor), WelriTec.BookmarkStart.b("", key));
                    }
                    else if (paragraphFormat.TextBackgroundColor != System.Drawing.Color.Empty && paragraphFormat.TextBackgroundColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(paragraphFormat.TextBackgroundColor), WelriTec.BookmarkStart.b("", key));
                    }
                }
            }
            // A qualifying character style overrides both paragraph-level results.
            if (characterFormat.CharStyle != null)
            {
                charStyleFormat = characterFormat.CharStyle.CharacterFormat;
                if (charStyleFormat.HasValue(20) || charStyleFormat.HasValue(9) || charStyleFormat.HasValue(332))
                {
                    if (charStyleFormat.HighlightColor != System.Drawing.Color.Empty && charStyleFormat.HighlightColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(charStyleFormat.HighlightColor), WelriTec.BookmarkStart.b("", key));
                    }
                    else if (charStyleFormat.TextBackgroundColor != System.Drawing.Color.Empty && charStyleFormat.TextBackgroundColor != System.Drawing.Color.White)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(charStyleFormat.TextBackgroundColor), WelriTec.BookmarkStart.b("", key));
                    }
                }
            }
            // The run's own format is checked last, so a qualifying color here takes precedence
            // over every inherited one.
            if (characterFormat.HasValue(20) || characterFormat.HasValue(9) || characterFormat.HasValue(332))
            {
                if (characterFormat.HighlightColor != System.Drawing.Color.Empty && characterFormat.HighlightColor != System.Drawing.Color.White)
                {
                    markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(characterFormat.HighlightColor), WelriTec.BookmarkStart.b("", key));
                }
                else if (characterFormat.TextBackgroundColor != System.Drawing.Color.Empty && characterFormat.TextBackgroundColor != System.Drawing.Color.White)
                {
                    markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(characterFormat.TextBackgroundColor), WelriTec.BookmarkStart.b("", key));
                }
            }
            return markup;
        }

        /// <summary>
        /// Resolves the text color. A direct color set on the run returns at once. Otherwise the
        /// document default, the default paragraph style and the paragraph style chain overwrite
        /// markup in turn. A color found in the character style chain returns immediately. Keys 160
        /// or 89 gate each source, and an Empty TextColor never qualifies.
        /// </summary>
        private string BuildTextColorMarkup(WelriTec.Formatting.CharacterFormat characterFormat)
        {
            WelriTec.Formatting.CharacterFormat format;
            string markup = string.Empty;
            int key = 19;
            if (characterFormat.HasValue(160) || characterFormat.HasValue(89))
            {
                if (characterFormat.TextColor != System.Drawing.Color.Empty)
                {
                    return string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(characterFormat.TextColor), WelriTec.BookmarkStart.b("", key));
                }
                // When a key is set but TextColor is Empty, the auto color flag maps to black and
                // returns without consulting any style. If neither holds, resolution continues
                // through the inherited sources.
                if (characterFormat.IsSetAsAutoColor)
                {
                    return string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(System.Drawing.Color.Black), WelriTec.BookmarkStart.b("", key));
                }
            }
            // From here on the run has no usable direct color, so later sources overwrite earlier
            // ones.
            if (characterFormat.Document.DefCharFormat != null)
            {
                format = characterFormat.Document.DefCharFormat;
                if ((format.HasValue(160) || format.HasValue(89)) && format.TextColor != System.Drawing.Color.Empty)
                {
                    markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(format.TextColor), WelriTec.BookmarkStart.b("", key));
                }
            }
            if (DefaultParagraphStyle != null)
            {
                format = DefaultParagraphStyle.CharacterFormat;
                if ((format.HasValue(160) || format.HasValue(89)) && format.TextColor != System.Drawing.Color.Empty)
                {
                    markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(format.TextColor), WelriTec.BookmarkStart.b("", key));
                }
            }
            if (currentParagraph != null && currentParagraph.ParaStyle != null)
            {
                // Walks from the paragraph style up through BaseStyle and stops at the first style
                // with a qualifying color, so the nearest style beats its bases. If no style in
                // the chain qualifies, markup from the earlier sources stays.
                for (WelriTec.Documents.ParagraphStyle style = currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
                {
                    format = style.CharacterFormat;
                    if ((format.HasValue(160) || format.HasValue(89)) && format.TextColor != System.Drawing.Color.Empty)
                    {
                        markup = string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(format.TextColor), WelriTec.BookmarkStart.b("", key));
                        break;
                    }
                }
            }
            if (characterFormat.CharStyle != null)
            {
                // Follows lfv() until it yields null. The first qualifying style returns directly,
                // ending resolution ahead of any paragraph-level result.
                for (CharacterStyle2 charStyle = characterFormat.CharStyle; charStyle != null; charStyle = charStyle.lfv())
                {
                    format = charStyle.CharacterFormat;
                    if ((format.HasValue(160) || format.HasValue(89)) && format.TextColor != System.Drawing.Color.Empty)
                    {
                        return string.Concat(WelriTec.BookmarkStart.b("", key), ColorToHex(format.TextColor), WelriTec.BookmarkStart.b("", key));
                    }
                }
            }
            return markup;
        }

        /// <summary>
        /// Resolves character spacing with the same overwrite order but fewer sources: the document
        /// default, the current paragraph style, the character style, then the run. Key 150 gates
        /// each source. XmlConvert.ToString writes the float culture-independently, for example 1.5
        /// becomes "1.5".
        /// </summary>
        private string BuildSpacingMarkup(WelriTec.Formatting.CharacterFormat characterFormat)
        {
            string markup = string.Empty;
            int key = 3;
            if (characterFormat.Document.DefCharFormat != null && characterFormat.Document.DefCharFormat.HasValue(150))
            {
                markup = string.Concat(WelriTec.BookmarkStart.b("", key), System.Xml.XmlConvert.ToString(characterFormat.Document.DefCharFormat.CharacterSpacing), WelriTec.BookmarkStart.b("", key));
            }
            if (currentParagraph != null && currentParagraph.ParaStyle != null && currentParagraph.ParaStyle.CharacterFormat.HasValue(150))
            {
                markup = string.Concat(WelriTec.BookmarkStart.b("", key), System.Xml.XmlConvert.ToString(currentParagraph.ParaStyle.CharacterFormat.CharacterSpacing), WelriTec.BookmarkStart.b("", key));
            }
            if (characterFormat.CharStyle != null && characterFormat.CharStyle.CharacterFormat.HasValue(150))
            {
                markup = string.Concat(WelriTec.BookmarkStart.b("", key), System.Xml.XmlConvert.ToString(characterFormat.CharStyle.CharacterFormat.CharacterSpacing), WelriTec.BookmarkStart.b("", key));
            }
            // The run's own spacing overrides only when it is strictly positive. A set value of
            // zero or less keeps the inherited markup, for example inherited 2 and run -1 still
            // yield "2".
            if (characterFormat.HasValue(150) && characterFormat.CharacterSpacing > 0f)
            {
                markup = string.Concat(WelriTec.BookmarkStart.b("", key), System.Xml.XmlConvert.ToString(characterFormat.CharacterSpacing), WelriTec.BookmarkStart.b("", key));
            }
            return markup;
        }

        /// <summary>
        /// The output pieces appear in the order of the appends: font size, then inherited style,
        /// then character style markup.
        /// </summary>
        private string BuildRunProperties(WelriTec.Formatting.CharacterFormat characterFormat)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(BuildFontSizeMarkup(characterFormat));
            builder.Append(BuildInheritedStyle(characterFormat));
            builder.Append(BuildCharacterStyle(characterFormat));
            return builder.ToString();
        }

        /// <summary>
        /// Resolves the font size through the same kind of layering, each later source replacing
        /// the size when ResolveFontSize finds one. Markup is written only for a positive result.
        /// </summary>
        private string BuildFontSizeMarkup(WelriTec.Formatting.CharacterFormat characterFormat)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            float size = 0f;
            int key = 5;
            // A format owned by a ListLevel produces no size markup while a paragraph is being
            // written.
            if (characterFormat.OwnerBase is WelriTec.Documents.ListLevel && currentParagraph != null)
            {
                return builder.ToString();
            }
            if (characterFormat.Document.DefCharFormat != null)
            {
                size = ResolveFontSize(characterFormat.Document.DefCharFormat, size);
            }
            if (currentParagraph != null && currentParagraph.ParaStyle != null)
            {
                // savedSize holds the document default. The chain search starts from zero so that
                // the loop can tell when a style actually supplied a size.
                float savedSize = size;
                size = 0f;
                for (WelriTec.Documents.ParagraphStyle style = currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
                {
                    size = ResolveFontSize(style.CharacterFormat, size);
                    // The first style in the chain that yields a nonzero size wins. Its base
                    // styles are not consulted after that.
                    if (size != 0f)
                    {
                        break;
                    }
                }
                // If no style in the chain gave a size, the document default is restored. For
                // example, a default of 11 with a chain that supplies no size still yields 11.
                if (size == 0f)
                {
                    size = savedSize;
                }
            }
            else if (DefaultParagraphStyle != null)
            {
                // The default paragraph style is consulted only when there is no current paragraph
                // style.
                size = ResolveFontSize(DefaultParagraphStyle.CharacterFormat, size);
            }
            if (characterFormat.CharStyle != null)
            {
                size = ResolveFontSize(characterFormat.CharStyle.CharacterFormat, size);
            }
            // The run's own format is applied last, so its size overrides every inherited one.
            size = ResolveFontSize(characterFormat, size);
            // A size of zero, meaning no source supplied one, emits nothing.
            if (size > 0f)
            {
                builder.Append(string.Concat(WelriTec.BookmarkStart.b("", key), System.Xml.XmlConvert.ToString(size), WelriTec.BookmarkStart.b("", key)));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Walks the BaseFormat chain of the given format and stops at the first level where key
        /// 190 is set. If such a level exists and the format is neither subscript nor superscript,
        /// it returns the format's FontSize. Otherwise it returns the incoming size unchanged, so
        /// callers can chain calls as fallbacks. For example, an incoming 12 with superscript set
        /// stays 12.
        /// </summary>
        private float ResolveFontSize(WelriTec.Formatting.CharacterFormat characterFormat, float size)
        {
            bool found = false;
            WelriTec.Formatting.FormatBase current = characterFormat;
            while (current != null && !found)
            {
                // Setting found ends the loop, and current is still advanced once more. Only found
                // is used afterwards.
                found = current.HasValue(190);
                current = current.BaseFormat;
            }
            if (found && characterFormat.SubSuperScript == WelriTec.Documents.SubSuperScript.None)
            {
                size = characterFormat.FontSize;
            }
            return size;
        }
    }
