internal partial class BytecodeCompiler : BaseCodec, System.IDisposable {
    private void ParseDocument() {
        CharSegment link = default(CharSegment);
        short delay = -1;
        byte index = 0;
        byte gain = 0;
        int elapsed = 0;
        short pitch = 0;
        short volume = 0;
        ItemStatus status = Tokens.Timer;
        ItemStatus closed;
        switch (status) {
        case ItemStatus.FontTable:
            if (Tokens.GetTile() != ItemStatus.FontTable) {
                if (Tokens.Volume >= 0) {
                    // Only the lower bound is checked here, so Tokens.Volume must also be below
                    // the length of Fonts. The name is parsed from the text gathered in encoder,
                    // and encoder is cleared so that text is not carried into the next font entry.
                    Fonts[Tokens.Volume].Name = CharCodes.Parse(encoder);
                    encoder.Clear();
                }
            } else if (Tokens.Volume >= 0) {
                Tokens.SetSize(Tokens.Volume);
            }
            break;
        case ItemStatus.ColorTable:
            // ColorTable and StyleSheet share the same rule: secondaryBuffer is cleared only when
            // GetTile returns a different kind and GetSize is not negative.
            if (Tokens.GetTile() != ItemStatus.ColorTable && Tokens.GetSize() >= 0) {
                secondaryBuffer.Clear();
            }
            break;
        case ItemStatus.StyleSheet:
            if (Tokens.GetTile() != ItemStatus.StyleSheet && Tokens.GetSize() >= 0) {
                secondaryBuffer.Clear();
            }
            break;
        case ItemStatus.Field:
            if (Tokens.GetTile() != ItemStatus.Field) {
                // Resetting atEnd here lets a later Picture open its own Image instead of reusing
                // one that a field instruction opened.
                atEnd = false;
                // Anchor is tested before Symbol, so an Anchor sitting on a Symbol closes both. A
                // Symbol sitting on an Anchor closes only the Symbol.
                if (LastElement().GetKey() == CalendarType.Anchor) {
                    CloseElement();
                }
                if (LastElement().GetKey() == CalendarType.Symbol) {
                    CloseElement();
                }
            }
            break;
        case ItemStatus.FieldInstruction:
            // Instructions are handled only when GetTile reports a Field. Three parses are tried
            // in turn: the isLocal form becomes an Anchor, a plain link becomes an Image, and a
            // format, character and size become a Symbol.
            if (Tokens.GetTile() == ItemStatus.Field) {
                bool isLocal;
                if (!CharCodes.Parse(ref encoder, out isLocal, out link)) {
                    if (CharCodes.Parse(ref encoder, out link)) {
                        if (Finished) {
                            ReadStyleRun();
                        }
                        link.TrimEnd();
                        OpenElement(CalendarType.Image, true);
                        // Key 49 is the same key the Picture case uses for its source text.
                        CurrentElement().WriteSegment(ScanMode.Normal, 49, link);
                        IsPending = false;
                        // Setting atEnd stops the Picture case from opening a second Image inside
                        // this field.
                        atEnd = true;
                    } else {
                        BodyFormat format;
                        char symbol;
                        short size;
                        if (CharCodes.Parse(ref encoder, out format, out symbol, out size)) {
                            OpenElement(CalendarType.Symbol, false);
                            // The symbol is stored as a one-character string under key 50, and the
                            // font name for its format is stored under key 22.
                            CurrentElement().WriteText(ScanMode.Normal, 50, new string(symbol, 1));
                            CurrentElement().WriteText(ScanMode.Normal, 22, GetSymbolFontName(format));
                            IsPending = false;
                            encoder.Clear();
                            // The encoder is already cleared, so this break skips the Clear call
                            // that follows.
                            break;
                        }
                    }
                    encoder.Clear();
                    // Leaves the switch; the pop after the switch removes this group's level.
                    break;
                }
                // Reached only when the first Parse succeeds; link is then the target it
                // produced.
                if (Finished) {
                    ReadStyleRun();
                } else {
                    if (LastElement().GetKey() == CalendarType.Anchor) {
                        CloseElement();
                    }
                    if (LastElement().GetKey() == CalendarType.Symbol) {
                        CloseElement();
                    }
                }
                link.TrimEnd();
                OpenElement(CalendarType.Anchor, false);
                CurrentElement().WriteSegment(ScanMode.Normal, 46, link);
                IsPending = false;
                encoder.Clear();
            }
            break;
        case ItemStatus.Text:
        case ItemStatus.TextGroup:
            // These values are captured while the group is still on Tokens. After the pop they can
            // be written onto the level below.
            delay = Tokens.Delay;
            index = Tokens.Index;
            gain = Tokens.Gain;
            elapsed = Tokens.Elapsed;
            pitch = Tokens.Pitch;
            volume = Tokens.Volume;
            break;
        case ItemStatus.Picture:
            if (Tokens.GetTile() != ItemStatus.Picture) {
                if (!atEnd) {
                    if (Finished) {
                        ReadStyleRun();
                    }
                    OpenElement(CalendarType.Image, true);
                    // An Image opened here has only the literal prefix as its key-49 value, unlike
                    // the field case, which writes the parsed link.
                    CurrentElement().WriteText(ScanMode.Normal, 49, "rtfimage://");
                    IsPending = false;
                }
                // The values are attached to whichever Image is on top, whether this case or a
                // field instruction opened it. A zero colorIndex or leftMargin is not written.
                if (CurrentElement().GetKey() == CalendarType.Image) {
                    if (colorIndex != 0) {
                        CurrentElement().WriteStream(ScanMode.Normal, 36, new Operand(ImportanceScore.Fixed, colorIndex));
                    }
                    if (leftMargin != 0) {
                        CurrentElement().WriteStream(ScanMode.Normal, 37, new Operand(ImportanceScore.Fixed, leftMargin));
                    }
                }
            }
            // Both values go back to 100 on every Picture close, including when the GetTile check
            // fails.
            horizontalScale = 100;
            imageHeight = 100;
            break;
        case ItemStatus.Bookmark:
            if (Tokens.GetTile() != ItemStatus.Bookmark) {
                CharSegment name = encoder.Segment();
                name.TrimEnd();
                // A name that is empty after trimming adds nothing. Otherwise an Anchor is opened
                // and closed at once, holding only key 48.
                if (name.Length() != 0) {
                    OpenElement(CalendarType.Anchor, false);
                    CurrentElement().WriteSegment(ScanMode.Normal, 48, name);
                    CloseElement();
                    IsPending = false;
                }
                encoder.Clear();
            }
            break;
        }
        // This is read before Pop so that it describes the group being left, not the one beneath.
        closed = Tokens.Timer;
        Tokens.Pop();
        // Values are restored only when a Text group closes into a level that is not Text. Closing
        // a TextGroup, or a Text inside a Text, leaves the popped-to values as they are.
        if (closed == ItemStatus.Text && Tokens.Timer != ItemStatus.Text) {
            Tokens.Delay = delay;
            Tokens.Index = index;
            Tokens.Gain = gain;
            Tokens.Elapsed = elapsed;
            Tokens.Pitch = pitch;
            Tokens.Volume = volume;
        }
    }
    /// <summary>
    /// Exactly four formats map to names. Any other value returns the empty string, which the
    /// Symbol case still writes under key 22.
    /// </summary>
    public string GetSymbolFontName(BodyFormat format) {
        string name = string.Empty;
        switch (format) {
        case BodyFormat.Unicode:
            name = "Unicode";
            break;
        case BodyFormat.Symbol:
            name = "Symbol";
            break;
        case BodyFormat.Wingdings:
            name = "Wingdings";
            break;
        case BodyFormat.OtherSymbol:
            name = "OtherSymbol";
            break;
        }
        return name;
    }
    /// <summary>
    /// Any pending style run is flushed first. With nested=false and no elements, one break is
    /// added. With nested=true and one element or fewer, nothing changes.
    /// </summary>
    private void CloseParagraph(bool nested) {
        if (Finished) {
            ReadStyleRun();
        }
        int count = ElementCount;
        if (count <= (nested ? 1 : 0)) {
            if (!nested) {
                AddBreaks(1);
                IsPending = false;
            }
            return;
        }
        // A non-nested close with several elements recurses once as nested. When that call
        // returns, this call still goes on to the Paragraph, ListItem and MarkLastSegment steps
        // below, applied to whatever the nested call left on top.
        if (!nested && ElementCount != 1) {
            CloseParagraph(true);
        } else if (CurrentPosition.Code == -1) {
            if (LastElement().GetKey() == CalendarType.Anchor) {
                CloseElement();
            }
            if (LastElement().GetKey() == CalendarType.Symbol) {
                CloseElement();
            }
            if (LastElement().GetKey() == CalendarType.Span) {
                CloseElement();
            }
        } else {
            ResetPosition();
        }
        if (LastElement().GetKey() == CalendarType.Paragraph) {
            MatchCandidate();
        }
        if (LastElement().GetKey() == CalendarType.ListItem) {
            AdvanceElement();
        }
        MarkLastSegment();
        // Every close and read method here starts by flushing through ReadStyleRun when Finished
        // is set, so this flag makes the next one flush first.
        Finished = true;
    }
    /// <summary>
    /// Each close depends on the one before it. Division is reached only if the elements above it
    /// were closed in the order Anchor, Symbol, Span.
    /// </summary>
    private void ReadPictureData() {
        if (Finished) {
            ReadStyleRun();
        }
        if (LastElement().GetKey() == CalendarType.Anchor) {
            CloseElement();
        }
        if (LastElement().GetKey() == CalendarType.Symbol) {
            CloseElement();
        }
        if (LastElement().GetKey() == CalendarType.Span) {
            CloseElement();
        }
        if (LastElement().GetKey() == CalendarType.Division) {
            CloseElement();
        }
        Finished = true;
    }
    private void CloseSection(bool nested) {
        if (Finished) {
            // The flush is skipped only when all three hold: expectedLength equals ElementCount, a
            // ListItem is on top, and its span's first child is not root.
            if (expectedLength != ElementCount
                || LastElement().GetKey() != CalendarType.ListItem
                || LastElement().GetSpan().FirstChild().IsRoot()) {
                ReadStyleRun();
            }
        }
        int count = ElementCount;
        if (count <= (nested ? 1 : 0)) {
            // Unlike CloseParagraph, an empty stack here closes the remaining elements instead of
            // adding a break.
            ReadPictureData();
            return;
        }
        if (!nested && ElementCount != 1) {
            CloseParagraph(true);
        } else if (CurrentPosition.Code == -1) {
            if (LastElement().GetKey() == CalendarType.Anchor) {
                CloseElement();
            }
            if (LastElement().GetKey() == CalendarType.Symbol) {
                CloseElement();
            }
            if (LastElement().GetKey() == CalendarType.Span) {
                CloseElement();
            }
        } else {
            ResetPosition();
        }
        // Compared with CloseParagraph, a Paragraph is also advanced past, MarkLastSegment runs
        // only when a List is on top, and the result is emitted before Finished is set.
        if (LastElement().GetKey() == CalendarType.Paragraph) {
            MatchCandidate();
            AdvanceElement();
        }
        if (LastElement().GetKey() == CalendarType.List) {
            MarkLastSegment();
        }
        this.Emit(false);
        Finished = true;
    }
    private bool TryReadObject() {
        // The result mirrors TryRun, and Commit(false) runs only when TryRun succeeds.
        if (objectReader.TryRun()) {
            Commit(false);
            return true;
        }
        return false;
    }
}
