/*
 * Converts a stream of parsed markup events into formatted text written through a writer.
 * Process() pulls one event from the source, which notifies this instance as its listener. End
 * closes the output, text is written by one of three text writers, a reference may switch the
 * writer's encoding, and tags change block, list, link and skip state. Lines are emitted lazily:
 * blockOpen and breakPending record whether a line is open or a break is owed, and FormatState
 * tracks collapsed whitespace between runs. Only a non-embedded instance writes the header,
 * flushes, resets and disposes the writer.
 */
using System;

/// <summary>
/// The CharBufferSink members are implemented explicitly, so IsComplete and SetInput reach them
/// through a cast to the interface.
/// </summary>
internal class WordMarkupConverter : ParseResult, CharBufferSink, IDisposable
{
    /// <summary>
    /// Set by EnsureBlock the first time a line is opened; until then no owed break is written and
    /// whitespace creates no pending space.
    /// </summary>
    private bool hasOutput;
    private bool isEmbedded;
    /// <summary>
    /// Set once the End event has been handled; after that Process() returns at once.
    /// </summary>
    private bool finished;
    /// <summary>
    /// True only between a start tag 65 and the next tag; a start tag 81 seen then does not close
    /// the line, so its text stays on the marker's line.
    /// </summary>
    private bool inListItem;
    /// <summary>
    /// Image size gathered from attributes across calls; reset to 0 after each image, and a parsed
    /// 0 is stored as 1.
    /// </summary>
    private int imageHeight;
    private int imageWidth;
    private ResourceBase header;
    private bool inLink;
    /// <summary>
    /// While true, text events are dropped; set and cleared by start and end tags 31, 74, 75, 91,
    /// 97 and 108.
    /// </summary>
    private bool ignoreText;
    private bool preformatted;
    /// <summary>
    /// True while a line holds content and has not yet been ended with a line break.
    /// </summary>
    private bool blockOpen;
    /// <summary>
    /// Next number for items of an outermost list opened by tag 78; nested levels are counted in
    /// listDepth.
    /// </summary>
    private int listCounter;
    private int listDepth;
    private bool orderedList;
    /// <summary>
    /// Whether the next end tag 81 requests a break after the paragraph; the class check in
    /// HandleAttributes can turn it off.
    /// </summary>
    private bool breakAfterParagraph;
    protected bool isPlainTarget;
    private FormatState state;
    private ConnectionOptions2 writer;
    private bool linksEnabled;
    private bool imagesEnabled;
    private SourceNode source;
    /// <summary>
    /// Reused buffer for attribute values that must be copied before parsing.
    /// </summary>
    private CharBuffer scratch;
    /// <summary>
    /// Format passed with every write; set from a style attribute on tag 42 and restored to Unicode
    /// by its end tag or by Reset.
    /// </summary>
    private BodyFormat format;
    private Codec codec;
    private bool plainSpaces;
    /// <summary>
    /// Created at the first link, so it is non-null whenever inLink is true.
    /// </summary>
    private TextBuffer linkText;
    /// <summary>
    /// Accumulates an href or src value over several calls until the codec reports the tag
    /// complete.
    /// </summary>
    private CharBuffer attributeValue;
    /// <summary>
    /// A line break owed before the next line; EnsureBlock writes it, or drops it if nothing has
    /// been output yet.
    /// </summary>
    private bool breakPending;

    /// <summary>
    /// The preformatted argument is applied only when embedded, because the non-embedded path
    /// returns before reaching it.
    /// </summary>
    internal WordMarkupConverter(SourceNode source, ConnectionOptions2 writer, ResourceBase header, bool isEmbedded, bool preformatted, bool plainSpaces)
    {
        breakAfterParagraph = true;
        linksEnabled = true;
        imagesEnabled = true;
        isPlainTarget = source is Tokenizer;
        this.plainSpaces = plainSpaces;
        this.isEmbedded = isEmbedded;
        this.writer = writer;
        this.source = source;
        this.source.SetListener(this);
        if (!isEmbedded)
        {
            this.header = header;
            // The writer is emptied before the header's opening part so output starts with that
            // part alone.
            this.writer.Discard();
            if (this.header != null && this.header.HasHost())
            {
                this.header.WriteTo(true, this.writer);
            }
            return;
        }
        this.preformatted = preformatted;
    }

    /// <summary>
    /// Without captured link text the pending tag is cleared, so an empty link leaves nothing in
    /// the output; otherwise a line is opened first so the tag lands inside it.
    /// </summary>
    private void EndLink()
    {
        if (linkText.IsEmpty())
        {
            writer.ClearTag();
        }
        else
        {
            if (!blockOpen)
            {
                EnsureBlock();
            }
            writer.WriteOpenTag();
        }
        inLink = false;
        linkText.Clear();
    }

    /// <summary>
    /// Writes a break even if no line is open and clears breakPending, so the next EnsureBlock adds
    /// no second break.
    /// </summary>
    private void BreakParagraph()
    {
        writer.WriteLineBreak();
        blockOpen = false;
        breakPending = false;
    }

    /// <summary>
    /// Ends an open link first so its tag is written before the line ends. The break itself is
    /// deferred: addBreak is OR-ed into breakPending, so a break already owed is never cancelled
    /// here. Example: CloseBlock(true) followed by text makes EnsureBlock write one break after the
    /// line break written here, giving an empty line.
    /// </summary>
    private void CloseBlock(bool addBreak)
    {
        if (inLink)
        {
            EndLink();
        }
        if (blockOpen)
        {
            writer.WriteLineBreak();
            blockOpen = false;
        }
        breakPending = breakPending || addBreak;
    }

    /// <summary>
    /// Flushes the writer only while unfinished, so callers polling an unfinished converter push
    /// out what is buffered.
    /// </summary>
    public override bool IsComplete()
    {
        if (!finished)
        {
            ((CharBufferSink)this).Flush();
        }
        return finished;
    }

    /// <summary>
    /// Process drops ids up to 7 before calling this, so 0 does not reach it from there.
    /// </summary>
    private static Grammar.MarkupNode LookupNode(byte tagId)
    {
        if (tagId == 0)
        {
            return null;
        }
        return Grammar.Nodes[tagId];
    }

    /// <summary>
    /// The source is fed according to its type, and then all conversion state is reset, so every
    /// call starts a new document.
    /// </summary>
    public void SetInput(string text, bool isComplete)
    {
        if (isPlainTarget)
        {
            ((Tokenizer)source).WriteText(text, isComplete);
        }
        else
        {
            ((BufferedReader)source).Load(text, isComplete);
        }
        ((CharBufferSink)this).Reset();
    }

    /// <summary>
    /// Clears CurrentChar in every case, so text after a tag is never joined to the text before it.
    /// A pending space is written as one column only for a Space kind; IsBreakPending then stops
    /// the following whitespace adding another. The space stays pending only for Inline, and a
    /// Block kind drops it.
    /// </summary>
    private void ApplyLeading(Grammar.CharKind kind)
    {
        state.CurrentChar = '\0';
        if (!state.IsSpacePending)
        {
            return;
        }
        if (kind == Grammar.CharKind.Space)
        {
            if (!blockOpen)
            {
                EnsureBlock();
            }
            writer.ReflowLine(1);
            state.IsBreakPending = true;
        }
        state.IsSpacePending = kind == Grammar.CharKind.Inline;
    }

    /// <summary>
    /// Preformatted whitespace is written literally, so the spacing rules do not apply there.
    /// </summary>
    private void OpenSpacing(Grammar.MarkupNode node)
    {
        if (!preformatted)
        {
            ApplyLeading(node.Spacing.OpenBefore());
        }
    }

    private void CloseSpacing(Grammar.MarkupNode node)
    {
        if (!preformatted)
        {
            ApplyLeading(node.Spacing.CloseBefore());
        }
    }

    /// <summary>
    /// An embedded instance does not manage the writer and so always allows a reset.
    /// </summary>
    bool CharBufferSink.CanReset()
    {
        if (!isEmbedded)
        {
            return ((CharBufferSink)writer).CanReset();
        }
        return true;
    }

    void CharBufferSink.Flush()
    {
        if (!isEmbedded)
        {
            ((CharBufferSink)writer).Flush();
        }
    }

    /// <summary>
    /// Clears every state flag and, when not embedded, re-emits the header's opening part as the
    /// constructor does; the list, link and preformatted state is also dropped.
    /// </summary>
    void CharBufferSink.Reset()
    {
        if (!isEmbedded)
        {
            ((CharBufferSink)writer).Reset();
        }
        finished = false;
        state.IsSpacePending = false;
        state.IsBreakPending = false;
        state.IsBoldPending = false;
        state.CurrentChar = '\0';
        blockOpen = false;
        breakPending = false;
        breakAfterParagraph = true;
        hasOutput = false;
        inListItem = false;
        ignoreText = false;
        preformatted = false;
        inLink = false;
        if (linkText != null)
        {
            linkText.Clear();
        }
        listDepth = 0;
        listCounter = 0;
        orderedList = false;
        if (!isEmbedded)
        {
            writer.Discard();
            if (header != null && header.HasHost())
            {
                header.WriteTo(true, writer);
            }
        }
        format = BodyFormat.Unicode;
    }

    /// <summary>
    /// Writes a collapsed space still pending before the count spaces. CurrentChar is set to a
    /// no-break space, so a following single line break is checked against that character.
    /// </summary>
    private void WriteNonBreakingSpaces(int count)
    {
        if (!blockOpen)
        {
            EnsureBlock();
        }
        if (state.IsSpacePending)
        {
            state.IsSpacePending = false;
            writer.ReflowLine(1);
        }
        if (plainSpaces)
        {
            writer.ReflowLine(count);
        }
        else
        {
            writer.AddSpaces(count);
        }
        state.IsBreakPending = false;
        state.CurrentChar = '\u00A0';
        state.IsBoldPending = false;
    }

    /// <summary>
    /// A pending space is skipped only when a previous character exists, the whitespace was one
    /// line break, and CharClassifier accepts the pair of that character and this run's first
    /// character; otherwise one column is written. An end-of-input cursor is written as one code
    /// point from RawValue. Its last character is kept for the next check.
    /// </summary>
    private void WriteRun(TextCursor cursor)
    {
        if (!blockOpen)
        {
            EnsureBlock();
        }
        if (state.IsSpacePending)
        {
            state.IsSpacePending = false;
            if (state.CurrentChar == '\0' || !state.IsBoldPending || !CharClassifier.IsSurrogatePairSeparator(state.CurrentChar, cursor.Current()))
            {
                writer.ReflowLine(1);
            }
        }
        if (cursor.IsEndOfInput())
        {
            writer.WriteCodePoint(cursor.RawValue(), format);
        }
        else
        {
            writer.WriteChars(cursor.Buffer(), cursor.Offset(), cursor.Length(), format);
        }
        state.IsBreakPending = false;
        state.CurrentChar = cursor.Last();
        state.IsBoldPending = false;
    }

    /// <summary>
    /// Whitespace makes a space pending only after some output and when no break is owed, so
    /// whitespace at the start of a line collapses away.
    /// </summary>
    private void HandleWhitespace(bool singleLineBreak)
    {
        if (!state.IsBreakPending && hasOutput)
        {
            state.IsSpacePending = true;
        }
        // A single line break after a character is noted once in IsBoldPending, keeping
        // CurrentChar for WriteRun. Any other whitespace clears CurrentChar, so the space is
        // written.
        if (state.CurrentChar != '\0')
        {
            if (singleLineBreak && !state.IsBoldPending)
            {
                state.IsBoldPending = true;
                return;
            }
            state.CurrentChar = '\0';
        }
    }

    /// <summary>
    /// Collapses whitespace: each run of adjacent whitespace cursors is handled as one, no-break
    /// spaces keep their length, and other cursors are written as runs. Every branch advances the
    /// enumerator, so the loop always makes progress.
    /// </summary>
    private void WriteText()
    {
        TextNodeReader.NodeEnumerator nodes = codec.Nodes;
        nodes.MoveNextChecked(true);
        while (nodes.HasCurrent)
        {
            TextCursor cursor = nodes.View;
            if (cursor.IsSmall())
            {
                int weight = 0;
                TextCursor next;
                do
                {
                    TextCursor current = nodes.View;
                    // A newline weighs 1 and other whitespace 2, so the total is 1 only for a lone
                    // newline; for example newline plus space gives 3.
                    weight += current.Payload() == FlagMask.NewLine ? 1 : 2;
                    if (!nodes.MoveNextChecked(true))
                    {
                        break;
                    }
                    next = nodes.View;
                }
                while (next.Payload() <= FlagMask.LastWhitespace);
                HandleWhitespace(weight == 1);
            }
            else if (cursor.Payload() != FlagMask.Nbsp)
            {
                WriteRun(cursor);
                nodes.MoveNextChecked(true);
            }
            else
            {
                WriteNonBreakingSpaces(cursor.ComputeLength());
                nodes.MoveNextChecked(true);
            }
        }
    }

    private void WriteString(string text)
    {
        if (!blockOpen)
        {
            EnsureBlock();
        }
        writer.WriteText(text, format);
    }

    /// <summary>
    /// Case numbers are tag ids from Grammar; only ids 35, 70, 78 and 112 change list depth.
    /// </summary>
    private void HandleEndTag(Grammar.MarkupNode node)
    {
        byte tag = node.TagId;
        switch (tag)
        {
            case 8:
                if (inLink)
                {
                    EndLink();
                }
                break;
            case 23:
            case 80:
                BreakParagraph();
                break;
            case 31:
            case 74:
            case 75:
            case 91:
            case 97:
            case 108:
                ignoreText = false;
                break;
            case 32:
            case 38:
            case 57:
            case 58:
                break;
            case 35:
            case 70:
            case 78:
            case 112:
                // Depth does not go below zero, and a break is requested only when the outermost
                // list closes.
                if (listDepth != 0)
                {
                    listDepth--;
                }
                CloseBlock(listDepth == 0);
                break;
            case 42:
                format = BodyFormat.Unicode;
                break;
            // Writes a row of underscores on a line of its own, closing before and after; the
            // start tag does the same.
            case 53:
                CloseBlock(false);
                WriteString("________________________________");
                CloseBlock(false);
                break;
            case 67:
            case 83:
            case 84:
            case 115:
                CloseBlock(true);
                preformatted = false;
                break;
            // Requests a break unless the paragraph's class turned it off, then re-arms the
            // default for the next paragraph.
            case 81:
                CloseBlock(breakAfterParagraph);
                breakAfterParagraph = true;
                break;
            case 103:
            case 106:
                // Marks a line open without calling EnsureBlock, so the following text continues
                // without an owed break being written first.
                blockOpen = true;
                break;
            default:
                if (node.IsBlock)
                {
                    CloseBlock(false);
                }
                break;
        }
        // Any end tag clears the list-item marker.
        inListItem = false;
    }

    private void Process(SyncState syncState)
    {
        // The codec is fetched anew for each event, so every handler reads this event's data.
        codec = source.Flush();
        switch (syncState)
        {
            case SyncState.End:
                if (blockOpen)
                {
                    writer.WriteLineBreak();
                    blockOpen = false;
                }
                // Any owed break is written only before the header's closing part; without a
                // header it is dropped.
                if (!isEmbedded)
                {
                    if (header != null && header.HasHost())
                    {
                        if (breakPending)
                        {
                            writer.WriteLineBreak();
                            breakPending = false;
                        }
                        header.WriteTo(false, writer);
                    }
                    writer.EndLine();
                    writer.WriteBufferedText();
                }
                finished = true;
                return;
            case SyncState.Text:
                if (ignoreText)
                {
                    return;
                }
                // Link text is captured before the text is written, so EndLink can see whether the
                // link had any text.
                if (inLink && linkText.IsCapturing())
                {
                    TextNodeReader.TextCursorReader reader = codec.Reader;
                    reader.WriteTo(linkText);
                }
                // Preformatted text wins over the source type; only a Tokenizer source uses the
                // plain writer.
                if (preformatted)
                {
                    WritePreformattedText();
                }
                else if (isPlainTarget)
                {
                    WritePlainText();
                }
                else
                {
                    WriteText();
                }
                return;
            case SyncState.Reference:
                if (writer.HasEncoding)
                {
                    int depth = codec.Depth;
                    writer.Encoding = CharsetResolver.GetEncoding(depth);
                }
                return;
            case SyncState.Tag:
                // Tag ids up to 7 are ignored here.
                if (codec.TagId() <= 7)
                {
                    return;
                }
                Grammar.MarkupNode node = LookupNode(codec.TagId());
                // A Tokenizer source skips the spacing hooks, and its text writer does not
                // collapse whitespace.
                if (isPlainTarget)
                {
                    if (codec.IsEndTag())
                    {
                        if (codec.IsRecognized())
                        {
                            HandleEndTag(node);
                        }
                    }
                    else
                    {
                        if (codec.IsRecognized())
                        {
                            HandleStartTag(node);
                        }
                        // Attributes are handled even for unrecognized tags, and always after the
                        // start tag, so HandleStartTag has already ended an earlier link when a
                        // new href is read.
                        HandleAttributes(node);
                    }
                }
                else
                {
                    if (codec.IsEndTag())
                    {
                        if (codec.IsRecognized())
                        {
                            // The spacing hooks surround the tag handler, so a pending space is
                            // written or dropped before the line closes.
                            CloseSpacing(node);
                            HandleEndTag(node);
                            AfterClose(node);
                        }
                    }
                    else
                    {
                        if (codec.IsRecognized())
                        {
                            OpenSpacing(node);
                            HandleStartTag(node);
                            AfterOpen(node);
                        }
                        HandleAttributes(node);
                    }
                }
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Writes text without collapsing it and does not touch FormatState, so a space pending from
    /// earlier text is not written here. A line is opened once before the loop.
    /// </summary>
    private void WritePreformattedText()
    {
        if (!blockOpen)
        {
            EnsureBlock();
        }
        TextNodeReader.CharEnumerator characters = codec.Characters;
        TextNodeReader.CharEnumerator enumerator = characters.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TextCursor cursor = enumerator.View;
            // A text piece is written and the loop moves on; the payload switch below runs only for
            // whitespace cursors. A cursor that is neither a line break nor a tab ends with spaces.
            if (!cursor.IsSmall())
            {
                if (cursor.Payload() == FlagMask.Nbsp)
                {
                    if (plainSpaces)
                    {
                        writer.ReflowLine(cursor.ComputeLength());
                    }
                    else
                    {
                        writer.AddSpaces(cursor.ComputeLength());
                    }
                }
                else if (cursor.IsEndOfInput())
                {
                    writer.WriteCodePoint(cursor.RawValue(), format);
                }
                else
                {
                    writer.WriteChars(cursor.Buffer(), cursor.Offset(), cursor.Length(), format);
                }
                continue;
            }
            FlagMask kind = cursor.Payload();
            if (kind == FlagMask.NewLine)
            {
                writer.WriteLineBreak();
            }
            else if (kind == FlagMask.Tabulation)
            {
                writer.AlignTo(cursor.ComputeLength());
            }
            else if (plainSpaces)
            {
                writer.ReflowLine(cursor.ComputeLength());
            }
            else
            {
                writer.AddSpaces(cursor.ComputeLength());
            }
        }
    }

    /// <summary>
    /// A value split across parts is copied into scratch, up to 4096 characters, before parsing; a
    /// contiguous value is parsed in place.
    /// </summary>
    private Operand ParseLength(AttrCursor attribute)
    {
        Codec.AttributeHandle value = attribute.Parts();
        if (!value.IsContiguous())
        {
            scratch.Clear();
            scratch.AppendFrom(attribute, 4096);
            return AlignmentTable.Parse(scratch.Segment, AlignmentTable.NameOptions.Length);
        }
        Codec.AttributeHandle parts = attribute.Parts();
        return AlignmentTable.Parse(parts.Segment(), AlignmentTable.NameOptions.Length);
    }

    private void HandleAttributes(Grammar.MarkupNode node)
    {
        byte tag = node.TagId;
        switch (tag)
        {
            case 8:
            {
                if (!linksEnabled)
                {
                    return;
                }
                Codec.NodeHandle handle = codec.Attributes();
                Codec.NodeHandle attributes = handle.Children();
                while (attributes.MoveNext())
                {
                    AttrCursor attribute = attributes.Current();
                    if (attribute.Payload() == ContentType2.Href)
                    {
                        // Only the first href is read. The value may arrive over several calls, so
                        // it keeps accumulating until the codec reports the tag complete.
                        attributeValue.AppendFrom(attribute, 4096);
                        break;
                    }
                }
                if (!codec.IsComplete())
                {
                    return;
                }
                CharSegment url = attributeValue.Segment;
                url.TrimEnd();
                // Empty values and values starting with '#', '?' or ';' are discarded and start no
                // link.
                if (url.Length == 0 || url[0] == '#' || url[0] == '?' || url[0] == ';')
                {
                    attributeValue.Clear();
                    return;
                }
                if (!blockOpen)
                {
                    EnsureBlock();
                }
                string href = url.ToString();
                // Spaces are percent-encoded; for example "a b.html " is trimmed to "a b.html" and
                // becomes "a%20b.html".
                if (href.IndexOf(' ') != -1)
                {
                    href = href.Replace(" ", "%20");
                }
                writer.SetTag(href);
                inLink = true;
                if (linkText == null)
                {
                    linkText = new TextBuffer();
                }
                linkText.Start(href);
                attributeValue.Clear();
                return;
            }
            case 42:
            {
                Codec.NodeHandle handle = codec.Attributes();
                Codec.NodeHandle attributes = handle.Children();
                while (attributes.MoveNext())
                {
                    AttrCursor attribute = attributes.Current();
                    // Only the first style attribute is used, and its characters are fed to
                    // AttributeSet until it reports complete.
                    if (attribute.Payload() != ContentType2.Style)
                    {
                        continue;
                    }
                    scratch.Clear();
                    scratch.AppendFrom(attribute, 4096);
                    AttributeSet style = default(AttributeSet);
                    for (int index = 0; index < scratch.Length; index++)
                    {
                        if (style.IsComplete())
                        {
                            break;
                        }
                        style.Add(scratch.Chars[index]);
                    }
                    format = style.Result();
                    return;
                }
                return;
            }
            case 57:
            case 58:
            {
                if (!imagesEnabled)
                {
                    return;
                }
                Codec.NodeHandle handle = codec.Attributes();
                Codec.NodeHandle attributes = handle.Children();
                while (attributes.MoveNext())
                {
                    AttrCursor attribute = attributes.Current();
                    if (attribute.Payload() == ContentType2.Src)
                    {
                        attributeValue.AppendFrom(attribute, 4096);
                    }
                    else if (attribute.Payload() == ContentType2.Height)
                    {
                        Operand height = ParseLength(attribute);
                        // A parsed 0 is stored as 1, so a stored 0 only remains when no value was
                        // parsed.
                        if (height.HasValue())
                        {
                            imageHeight = height.ToInt32();
                            if (imageHeight == 0)
                            {
                                imageHeight = 1;
                            }
                        }
                    }
                    else if (attribute.Payload() == ContentType2.Width)
                    {
                        Operand width = ParseLength(attribute);
                        if (width.HasValue())
                        {
                            imageWidth = width.ToInt32();
                            if (imageWidth == 0)
                            {
                                imageWidth = 1;
                            }
                        }
                    }
                }
                if (!codec.IsComplete())
                {
                    return;
                }
                CharSegment sourceSegment = attributeValue.Segment;
                sourceSegment.TrimEnd();
                // An image is written only when src is non-empty after trimming. The size is reset
                // in every case, so it cannot carry over to the next image.
                if (sourceSegment.Length != 0)
                {
                    if (!blockOpen)
                    {
                        EnsureBlock();
                    }
                    string src = sourceSegment.ToString();
                    if (src.IndexOf(' ') != -1)
                    {
                        src = src.Replace(" ", "%20");
                    }
                    writer.WriteTagValue(src, null, imageWidth, imageHeight);
                }
                attributeValue.Clear();
                imageHeight = 0;
                imageWidth = 0;
                return;
            }
            case 81:
            {
                Codec.NodeHandle attributes = codec.Attributes();
                // This runs after HandleStartTag has already requested a break; a class value
                // matching "msonormal" cancels that break and the one at the paragraph's end.
                if (!attributes.Find(ContentType2.Class))
                {
                    return;
                }
                Codec.NodeHandle current = codec.Attributes();
                AttrCursor attribute = current.Current();
                Codec.AttributeHandle value = attribute.Parts();
                if (!value.Matches("msonormal"))
                {
                    return;
                }
                breakPending = false;
                breakAfterParagraph = false;
                return;
            }
        }
    }

    /// <summary>
    /// Used for a Tokenizer source. Every whitespace cursor becomes exactly one column whatever its
    /// length, while no-break spaces keep their length.
    /// </summary>
    private void WritePlainText()
    {
        if (!blockOpen)
        {
            EnsureBlock();
        }
        TextNodeReader.CharEnumerator characters = codec.Characters;
        TextNodeReader.CharEnumerator enumerator = characters.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TextCursor cursor = enumerator.View;
            if (cursor.IsSmall())
            {
                writer.ReflowLine(1);
            }
            else if (cursor.Payload() == FlagMask.Nbsp)
            {
                if (plainSpaces)
                {
                    writer.ReflowLine(cursor.ComputeLength());
                }
                else
                {
                    writer.AddSpaces(cursor.ComputeLength());
                }
            }
            else if (cursor.IsEndOfInput())
            {
                writer.WriteCodePoint(cursor.RawValue(), format);
            }
            else
            {
                writer.WriteChars(cursor.Buffer(), cursor.Offset(), cursor.Length(), format);
            }
        }
    }

    private void HandleStartTag(Grammar.MarkupNode node)
    {
        byte tag = node.TagId;
        switch (tag)
        {
            // A start tag 8 while a link is open ends that link before the new href is read.
            case 8:
                if (inLink)
                {
                    EndLink();
                }
                break;
            case 23:
            case 80:
                BreakParagraph();
                break;
            case 31:
            case 74:
            case 75:
            case 91:
            case 97:
            case 108:
                ignoreText = true;
                break;
            case 32:
            // These tags break only an open line, so consecutive ones add no empty lines.
            case 38:
                if (blockOpen)
                {
                    BreakParagraph();
                }
                break;
            case 35:
            case 70:
            case 78:
            case 112:
                // Counting stops at depth 10, and only the outermost list sets the counter to 1
                // and decides numbering from tag 78.
                CloseBlock(listDepth == 0);
                if (listDepth < 10)
                {
                    listDepth++;
                    if (listDepth == 1)
                    {
                        listCounter = 1;
                        orderedList = codec.TagId() == 78;
                    }
                }
                breakAfterParagraph = false;
                break;
            case 37:
                CloseBlock(true);
                break;
            case 42:
            case 57:
            case 58:
                break;
            case 53:
                CloseBlock(false);
                WriteString("________________________________");
                CloseBlock(false);
                break;
            // Writes an item marker: one space, three more per nesting level beyond the first,
            // then a star and three columns, or the number and a dot at the top level of a
            // numbered list. Example: counter 7 gives " 7." plus 2 columns, counter 12 gives "
            // 12." plus 1, so text starts in the same column for one or two digits.
            case 65:
                CloseBlock(false);
                WriteString(" ");
                for (int level = 0; level < listDepth - 1; level++)
                {
                    WriteString("   ");
                }
                if (listDepth > 1 || !orderedList)
                {
                    WriteString("*");
                    writer.ReflowLine(3);
                }
                else
                {
                    string number = listCounter.ToString();
                    WriteString(number);
                    WriteString(".");
                    writer.ReflowLine(number.Length == 1 ? 2 : 1);
                    listCounter++;
                }
                break;
            case 67:
            case 83:
            case 84:
            case 115:
                CloseBlock(true);
                preformatted = true;
                break;
            case 81:
                // Directly after an item marker the paragraph stays on the marker's line instead
                // of breaking.
                if (!inListItem)
                {
                    CloseBlock(true);
                }
                breakAfterParagraph = true;
                break;
            case 103:
            case 106:
                if (blockOpen)
                {
                    // Within an open line these tags move the writer with AlignTo(1); otherwise
                    // they write nothing.
                    writer.AlignTo(1);
                }
                break;
            default:
                if (node.IsBlock)
                {
                    CloseBlock(false);
                }
                break;
        }
        // True only after a start tag 65; any other start tag clears it.
        inListItem = node.TagId == 65;
    }

    /// <summary>
    /// A Block kind drops the pending space and sets IsBreakPending, so whitespace after the tag
    /// creates no space. A Space kind clears IsBreakPending so whitespace can create one again.
    /// Inline changes nothing.
    /// </summary>
    private void ApplyTrailing(Grammar.CharKind kind)
    {
        if (kind == Grammar.CharKind.Block)
        {
            state.IsSpacePending = false;
            state.IsBreakPending = true;
            return;
        }
        if (kind == Grammar.CharKind.Space)
        {
            state.IsBreakPending = false;
        }
    }

    private void AfterOpen(Grammar.MarkupNode node)
    {
        if (!preformatted)
        {
            ApplyTrailing(node.Spacing.OpenAfter());
        }
    }

    private void AfterClose(Grammar.MarkupNode node)
    {
        if (!preformatted)
        {
            ApplyTrailing(node.Spacing.CloseAfter());
        }
    }

    /// <summary>
    /// Handles at most one event per call; None is ignored.
    /// </summary>
    public override void Process()
    {
        if (finished)
        {
            return;
        }
        SyncState syncState = source.ReadResult();
        if (syncState != SyncState.None)
        {
            Process(syncState);
        }
    }

    private void EnsureBlock()
    {
        // An owed break is written only after earlier output, so the document never starts with an
        // empty line.
        if (breakPending)
        {
            if (hasOutput)
            {
                writer.WriteLineBreak();
            }
            breakPending = false;
        }
        blockOpen = true;
        hasOutput = true;
    }

    void IDisposable.Dispose()
    {
        if (source != null)
        {
            ((IDisposable)source).Dispose();
        }
        // The writer is disposed only when not embedded, matching the header and flush handling.
        // The fields are nulled after disposal.
        if (!isEmbedded && writer != null)
        {
            ((IDisposable)writer).Dispose();
        }
        IDisposable disposableCodec = codec as IDisposable;
        if (disposableCodec != null)
        {
            disposableCodec.Dispose();
        }
        source = null;
        writer = null;
        codec = null;
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Whitespace state between text runs: the last character written, or '\0'; whether a single
    /// line break followed it; whether a collapsed space is owed; and whether whitespace must be
    /// swallowed.
    /// </summary>
    private struct FormatState
    {
        public char CurrentChar;
        public bool IsBoldPending;
        public bool IsSpacePending;
        public bool IsBreakPending;
    }
}
