/*
 * Builds a document tree from HTML tokens using the container and text methods inherited from
 * RtfParserBase. ProcessPending reads one token id from tokenStream and hands it to HandleToken.
 * HandleToken sends text to the normal, preformatted or style sheet path, and sends tags to
 * OpenElement, ProcessStartTag or CloseElement. The text inside element 97 is collected into rli
 * and parsed when that element closes; ProcessStyleSheet stores each rule's property slot in
 * styleIndices, keyed by tag, class and id in styleIndexByKey, and ApplyStoredStyle looks those
 * keys up as later elements open. The section flags and style tables persist between tokens until
 * ResetState clears them.
 */
using System;
using System.Collections.Generic;
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO.Html;

/// <summary>
/// Reads an HTML stream into a tree of document nodes, applying element defaults,
/// presentational attributes, inline styles and style sheet rules.
/// </summary>
internal class HtmlDocumentReader : RtfParserBase, ByteSource, IDisposable
{
    // The parser of the attribute whose value is currently being collected.
    //
    private AttributeNameRef attributeParser;

    // The property the collected attribute value is stored into.
    //
    private ushort attributePropertyId;

    /// <summary>
    /// Set only by the constructor that builds the reader over an existing book.
    /// </summary>
    protected bool baseInitialized;

    // Parses style attributes and style sheets.
    //
    private CssParser cssParser;

    /// <summary>
    /// Set when the end-of-file token is handled; while it is set, ProcessPending reads no more
    /// tokens. ResetState clears it.
    /// </summary>
    internal bool reachedEnd;

    /// <summary>
    /// True from the opening of element 31, 91 or 116 until one of them closes; text tokens are
    /// dropped meanwhile. It is a flag, not a counter, so the first close of a nested pair clears
    /// it.
    /// </summary>
    internal bool insideHiddenSection;

    /// <summary>
    /// Counts open elements 37, 78 and 112; only the outermost one sets properties 30 and 31.
    /// </summary>
    internal int nestingDepth;

    /// <summary>
    /// True inside elements 67, 83, 84 and 115, where text goes through WritePreformattedText
    /// instead of WriteNormalText.
    /// </summary>
    internal bool inStyleSection;

    /// <summary>
    /// True inside element 97; text and id-2 tag tokens are appended to rli instead of the
    /// document, and the collected text is parsed as a style sheet when the element closes.
    /// </summary>
    internal bool preserveWhitespace;

    /// <summary>
    /// Scratch space that WriteTextData fills for text items flagged by bpz; its length caps how
    /// many chars bqa copies.
    /// </summary>
    internal char[] textBuffer = new char[2];

    // The HTML input the tokens are read from.
    //
    private HtmlTokenSource htmlSource;

    /// <summary>
    /// Supplies token ids and the current token, and receives this reader as its ByteSource in both
    /// constructors.
    /// </summary>
    internal ContentWriter3 tokenStream;

    // Collects attribute and property values that arrive in several pieces.
    //
    private CharBuffer valueBuffer;

    // Maps a tag, class or id to the style sheet rule stored for it.
    //
    private Dictionary<ElementKey, int> styleIndexByKey;

    /// <summary>
    /// Per stored rule, the index of the slot holding its properties, or 0 when the rule produced
    /// no properties; the values in styleIndexByKey index into this array.
    /// </summary>
    private int[] styleIndices;

    /// <summary>
    /// Number of rules stored so far, capped at 128; ResetState sets it to 0 but keeps the array
    /// for reuse.
    /// </summary>
    private int styleCount;

    /// <summary>
    /// Set by an OverlappedClose token and cleared by OverlappedReopen; end tags close the entry
    /// this many places below the top of the open stack.
    /// </summary>
    internal int overlapLevel;

    /// <summary>
    /// The token being handled, fetched again at the start of each HandleToken call.
    /// </summary>
    internal HtmlPartCatalog currentToken;

    /// <summary>
    /// When true, non-breaking space runs are written with iwc, the same call used for spaces,
    /// instead of iwa.
    /// </summary>
    internal bool convertRuns;

    // Create a reader that loads the document from an HTML source.
    //
    internal HtmlDocumentReader(ContentWriter3 tokenStream, HtmlTokenSource source, bool convertRuns)
    {
        this.tokenStream = tokenStream;
        // Hands this reader to the token stream as its ByteSource; the explicit ByteSource members
        // below forward to htmlSource.
        this.tokenStream.__n5feceb66ffc86f38d952786c((ByteSource)this);
        htmlSource = source;
        htmlSource.__n5feceb66ffc86f38d952786c(iwt(), DataFormat.Html, null);
        this.convertRuns = convertRuns;
        // Runs after both the token stream and the source are set up.
        iwl();
    }

    // Create a reader that loads the document into an existing book.
    //
    internal HtmlDocumentReader(ContentWriter3 tokenStream, Book book, bool convertRuns) : base(book)
    {
        // No htmlSource is set here, so the explicit ByteSource read members return false or do
        // nothing; content comes in through ParseFragment instead.
        this.tokenStream = tokenStream;
        this.tokenStream.__n5feceb66ffc86f38d952786c((ByteSource)this);
        this.convertRuns = convertRuns;
        baseInitialized = true;
    }

    /// <summary>
    /// Runs one step of the base class's __n6b86b273ff34fce19d6b804e, then reports whether end of
    /// file has been handled.
    /// </summary>
    internal bool AdvanceAndCheckEnd()
    {
        __n6b86b273ff34fce19d6b804e();
        return reachedEnd;
    }

    // Apply the style sheet rule stored for the given key to the current container.
    //
    private void ApplyStoredStyle(ElementKey key)
    {
        // Returns without effect when no style sheet has been parsed, when no rule matches the
        // key, or when the matching rule's slot was empty (stored as 0).
        int index;
        if (styleIndexByKey == null || !styleIndexByKey.TryGetValue(key, out index) || styleIndices[index] == 0)
        {
            return;
        }
        ContainerNode container = iwp();
        // The precedence is 9 minus the key's specificity, so more specific keys get smaller
        // numbers: a tag-only key (1) gives 8, a class alone (2) gives 7, and an id with a tag
        // (4+1) gives 4.
        container.hyk(9 - key.GetSpecificity(), styleIndices[index]);
    }

    // Move a node that may not stand inside a table or table row out of it.
    //
    private static void RelocateNode(MimeNode node, MimeNode anchor)
    {
        // Rows and cells belong inside tables and rows, so they stay where they are.
        MetaContainerType type = node.MetaType();
        if (type == MetaContainerType.TableRow || type == MetaContainerType.TableCell)
        {
            return;
        }
        // A node opened inside a row is placed relative to the row's parent; a node opened
        // directly inside a table is placed relative to the table itself.
        MimeNode target = anchor.MetaType() == MetaContainerType.TableRow ? anchor.Parent() : anchor;
        MimeNode parent = target.Parent();
        MimeNode next = target.Next();
        node.Detach();
        // An encoded target, or a missing next sibling under an encoded parent, makes the node a
        // child of the parent. Otherwise the node is placed through the following sibling, or
        // attached after the parent when there is no following sibling.
        if (target.IsEncoded() || (next.IsNull() && parent.IsEncoded()))
        {
            parent.AddChild(node);
        }
        else if (!next.IsNull())
        {
            next.MoveTo(node);
        }
        else
        {
            parent.AttachAfter(node);
        }
        node.MarkHidden();
    }

    public override bool HasPendingContent()
    {
        // Advances one step first; content is pending only once the end is reached and iwr() is
        // still false.
        __n6b86b273ff34fce19d6b804e();
        if (reachedEnd)
        {
            return !iwr();
        }
        return false;
    }

    private bool TryFinishSource()
    {
        // When the source reports completion, iwo(false) runs and true is returned.
        if (htmlSource.__n7902699be42c8a8e46fbbb45())
        {
            iwo(false);
            return true;
        }
        return false;
    }

    private static ElementRules.ElementRule GetElementRule(byte elementId)
    {
        // Id 0 gives no rule; every other id indexes ElementRules.gqt directly. HandleToken only
        // calls this for ids above 7.
        if (elementId == 0)
        {
            return null;
        }
        return ElementRules.gqt[elementId];
    }

    private void ResetState()
    {
        reachedEnd = false;
        insideHiddenSection = false;
        inStyleSection = false;
        preserveWhitespace = false;
        nestingDepth = 0;
        overlapLevel = 0;
        styleCount = 0;
        // The dictionary is emptied so rules from a previous document or fragment no longer match.
        if (styleIndexByKey != null)
        {
            styleIndexByKey.Clear();
        }
        // rli and cssParser are created together, so checking rli is enough to reset both.
        if (rli != null)
        {
            rli.Reset();
            cssParser.luy();
        }
    }

    internal MimeNode ParseFragment(string html)
    {
        ((BodyWriter2)tokenStream).lnb(html, false);
        // Requires tokenStream to be a BodyWriter2. The result is taken before ResetState, so the
        // next fragment starts with no flags or style rules from this one.
        MimeNode result = iwm();
        ResetState();
        return result;
    }

    bool ByteSource.__n5feceb66ffc86f38d952786c()
    {
        if (htmlSource != null)
        {
            // Without an HTML source, as with the book constructor, this reports false.
            return ((ByteSource)htmlSource).__n5feceb66ffc86f38d952786c();
        }
        return false;
    }

    void ByteSource.__n6b86b273ff34fce19d6b804e()
    {
        if (htmlSource != null)
        {
            ((ByteSource)htmlSource).__n6b86b273ff34fce19d6b804e();
        }
    }

    void ByteSource.__nd4735e3a265e16eee03f5971()
    {
        ((ByteSource)htmlSource).__nd4735e3a265e16eee03f5971();
        // Forwards to the source first, then reinitializes base state and clears the reader's
        // flags and style rules so the next document starts fresh.
        ivv.hwj();
        iwl();
        ResetState();
    }

    private void WriteTextData(TextData text)
    {
        // Items flagged by bpz are expanded into textBuffer and written with the length hsq
        // derives from bqf; all other items are written straight from their own array, offset and
        // length.
        if (text.bpz())
        {
            text.bqa(textBuffer, 0, textBuffer.Length);
            iwb(textBuffer, 0, CharHelper.hsq(text.bqf()));
            return;
        }
        iwb(text.bqa(), text.bqb(), text.bqc());
    }

    /// <summary>
    /// These value parsers share one signature. Most ignore the reader and differ only in the
    /// LengthParser overload or the flags they pass; ParseWithContext and ParseWithFlags hand the
    /// reader on.
    /// </summary>
    internal static PropertyValue ParseLength(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value, false, false);
    }

    internal static PropertyValue ParseAbsoluteLength(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value, false, true);
    }

    internal static PropertyValue ParseUnitValue(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.eya(value);
    }

    internal static PropertyValue ParseWithContext(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.eyb(value, reader);
    }

    internal static PropertyValue ParseFontSize(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value, LengthParser.NumberParseFlags.FontSize);
    }

    internal static PropertyValue ParseInteger(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value, LengthParser.NumberParseFlags.Integer);
    }

    internal static PropertyValue ParseKeyword(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.eyc(value);
    }

    internal static PropertyValue ParseLengthValue(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value, LengthParser.NumberParseFlags.Length);
    }

    internal static PropertyValue ParseSpacing(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.eyd(value);
    }

    internal static PropertyValue ParseEnumValue(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.eyb(value);
    }

    internal static PropertyValue ParseWithFlags(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value, reader);
    }

    internal static PropertyValue ParseNumeric(CharSpan value, RtfParserBase reader)
    {
        return LengthParser.exz(value);
    }

    // Close the open element at the given index, leaving the special sections it started.
    //
    private void CloseElement(int index)
    {
        // Uses the element id of the open entry being closed to leave the special section that
        // element started.
        switch (ivl[index].iww)
        {
            case 31:
            case 91:
            case 116:
                insideHiddenSection = false;
                break;
            case 37:
            case 78:
            case 112:
                nestingDepth--;
                break;
            case 67:
            case 83:
            case 84:
            case 115:
                inStyleSection = false;
                break;
            // The collected style sheet is parsed before the entry is popped, so its rules are
            // stored before any later element opens.
            case 97:
                if (preserveWhitespace)
                {
                    ProcessStyleSheet();
                    preserveWhitespace = false;
                }
                break;
        }
        // Closing the top entry pops one with iwf. A deeper index passes the number of entries
        // above it to iwg: with ivm 5 and index 2, iwg(2) is called.
        if (index == ivm - 1)
        {
            iwf();
            return;
        }
        iwg(ivm - 1 - index);
    }

    internal void HandleToken(HtmlTokenId tokenId)
    {
        currentToken = tokenStream.__n6b86b273ff34fce19d6b804e();
        switch (tokenId)
        {
            case HtmlTokenId.EndOfFile:
                // iwe runs before the flag is set, so ProcessPending stops reading only after the
                // end has been handled.
                iwe();
                reachedEnd = true;
                return;

            case HtmlTokenId.Text:
                // Checked in this order: style sheet collection takes all text, then hidden
                // sections drop it, then the remaining text is written either preformatted or
                // normally.
                if (preserveWhitespace)
                {
                    CharHelper.TextRunWriter styleText = currentToken.hsz();
                    styleText.hut(rli);
                    return;
                }
                if (insideHiddenSection)
                {
                    return;
                }
                if (!inStyleSection)
                {
                    WriteNormalText();
                    return;
                }
                WritePreformattedText();
                return;

            case HtmlTokenId.EncodingChange:
                // The encoding is switched only when the source allows it; the token's code page
                // is mapped to an Encoding.
                if (htmlSource.__n2c624232cdd221771294dfbb())
                {
                    int codePage = currentToken.hsv();
                    htmlSource.__n5feceb66ffc86f38d952786c(CodePageInfo.GetEncoding(codePage));
                }
                return;

            case HtmlTokenId.Tag:
                // Ids up to 7 are not elements. Only id 2 is used, and only while a style sheet is
                // being collected, when its text is appended to rli.
                if (currentToken.lqw() <= 7)
                {
                    if (preserveWhitespace && currentToken.lqw() == 2)
                    {
                        CharHelper.TextRunWriter commentText = currentToken.hsz();
                        commentText.hut(rli);
                    }
                    return;
                }
                ElementRules.ElementRule rule = GetElementRule(currentToken.lqw());
                if (currentToken.lql())
                {
                    if (currentToken.lqm())
                    {
                        // Only tokens with lqm set close anything. With ivm 6 and overlapLevel 2,
                        // the entry at index 3 is closed, not the top one.
                        CloseElement(ivm - 1 - overlapLevel);
                    }
                    return;
                }
                if (currentToken.lqm())
                {
                    // Attributes are processed even when lqm is false and no element was opened
                    // for this token.
                    OpenElement(rule, currentToken.lqk());
                }
                ProcessStartTag(rule);
                return;

            case HtmlTokenId.OverlappedClose:
                overlapLevel = currentToken.hsv();
                return;

            case HtmlTokenId.OverlappedReopen:
                overlapLevel = 0;
                return;
        }
    }

    // Apply a presentational attribute of the current element.
    //
    private void ProcessAttribute(HtmlAttribute attribute)
    {
        // Values may arrive in pieces: nzw marks the first piece and nzx the last. On the first
        // piece the element's attribute table is searched for this attribute name.
        if (attribute.nzw())
        {
            // Cleared first so that pieces of an attribute with no matching rule are ignored
            // below.
            attributeParser = null;
            var attributeRules = HtmlElementTables.ElementRules[currentToken.lqw()].dpu();
            if (attributeRules != null)
            {
                for (int i = 0; i < attributeRules.Length; i++)
                {
                    if (attribute.oab() != attributeRules[i].huz())
                    {
                        continue;
                    }
                    attributeParser = attributeRules[i].hvb();
                    attributePropertyId = attributeRules[i].hva();
                    // A value that is complete in one piece is parsed directly and stored without
                    // touching valueBuffer.
                    if (attribute.nzx() && attribute.oag().lse())
                    {
                        PropertyValue value = attributeParser.Invoke(attribute.oag().lsf(), this);
                        // Values for which kkq is true are not stored.
                        if (!value.kkq())
                        {
                            ContainerNode container = iwp();
                            container.hyk(PropertyPrecedence.Attribute, attributePropertyId, value);
                        }
                        return;
                    }
                    // A matching attribute whose value is split keeps its parser and falls
                    // through, so this first piece is buffered.
                    break;
                }
            }
        }
        if (attributeParser == null)
        {
            return;
        }
        // Every piece is appended, with 4096 passed as the cap, until the last piece arrives; the
        // buffer is then parsed and reset.
        valueBuffer.AppendFrom(attribute, 4096);
        if (!attribute.nzx())
        {
            return;
        }
        PropertyValue bufferedValue = attributeParser.Invoke(valueBuffer.Span(), this);
        if (!bufferedValue.kkq())
        {
            ContainerNode target = iwp();
            target.hyk(PropertyPrecedence.Attribute, attributePropertyId, bufferedValue);
        }
        valueBuffer.Reset();
    }

    // Write text runs keeping spaces, tabs and line breaks.
    //
    private void WritePreformattedText()
    {
        CharHelper.TextRun runs = currentToken.hta();
        CharHelper.TextRun run = runs.huo();
        while (run.hup())
        {
            TextData text = run.hun();
            // Whitespace keeps its kind and count here: newlines become ivy(1), tabs iwd(count)
            // and other spaces iwc(count). WriteNormalText reduces each whitespace item to a
            // single space.
            if (text.bqk())
            {
                RunTextType type = text.bpv();
                if (type == RunTextType.NewLine)
                {
                    ivy(1);
                }
                else if (type == RunTextType.Tabulation)
                {
                    iwd(text.bqg());
                }
                else
                {
                    iwc(text.bqg());
                }
            }
            else if (text.bpv() != RunTextType.Nbsp)
            {
                WriteTextData(text);
            }
            else if (!convertRuns)
            {
                iwa(text.bqg());
            }
            else
            {
                iwc(text.bqg());
            }
        }
    }

    // Apply the attributes of a start tag.
    //
    private void ProcessStartTag(ElementRules.ElementRule rule)
    {
        // Attributes are read only for elements whose table entry has a nonzero dpr, the same
        // value OpenElement uses as the container type.
        if (HtmlElementTables.ElementRules[currentToken.lqw()].dpr() != 0)
        {
            currentToken.lqd().lrv();
            HtmlPartCatalog.AttributeList attributes = currentToken.lqd().lrw();
            while (attributes.lru())
            {
                HtmlAttribute attribute = attributes.lrs();
                HtmlNameIndex nameIndex = attribute.oab();
                // Attributes are handled in the order they appear, so a later one can override an
                // earlier one at the same precedence.
                if (nameIndex == HtmlNameIndex.Style)
                {
                    ProcessStyleAttribute(rule, attribute);
                }
                else if (nameIndex == HtmlNameIndex.Id)
                {
                    string id = attribute.oag().lsc(60);
                    // An id is looked up twice, first qualified by this tag and then for any tag;
                    // the key differs in specificity, so each lookup gets its own precedence.
                    ApplyStoredStyle(new ElementKey(currentToken.lqu(), null, id));
                    ApplyStoredStyle(new ElementKey(HtmlNameIndex.Unknown, null, id));
                }
                else if (nameIndex == HtmlNameIndex.Class)
                {
                    string className = attribute.oag().lsc(60);
                    // A class is passed in the second ElementKey position, matching how
                    // ProcessStyleSheet stores class selectors.
                    ApplyStoredStyle(new ElementKey(currentToken.lqu(), className, null));
                    ApplyStoredStyle(new ElementKey(HtmlNameIndex.Unknown, className, null));
                }
                else if (nameIndex != HtmlNameIndex.Unknown)
                {
                    ProcessAttribute(attribute);
                }
            }
        }
        // Tokens with lqo set and element id 23 add one line with ivy(1) after their attributes.
        if (currentToken.lqo() && currentToken.lqw() == 23)
        {
            ivy(1);
        }
    }

    // Parse the value of a style sheet or style attribute property.
    //
    private PropertyValue ParseMappedValue(EntryView entry)
    {
        // The entry's Flags value indexes ElementMappings to select the value parser.
        ElementNameRef parser = HtmlElementTables.ElementMappings[entry.Flags()].kjx();
        PropertyBlock.AnnotationView annotations = entry.Annotations();
        // A value held whole in the annotations is parsed in place; otherwise it is copied into
        // valueBuffer, capped at 4096, parsed, and the buffer reset.
        if (annotations.sxw())
        {
            return parser.Invoke(annotations.sxx(), this);
        }
        valueBuffer.AppendFrom(entry, 4096);
        PropertyValue value = parser.Invoke(valueBuffer.Span(), this);
        valueBuffer.Reset();
        return value;
    }

    // Apply the declarations of an inline style attribute.
    //
    private void ProcessStyleAttribute(ElementRules.ElementRule rule, HtmlAttribute attribute)
    {
        if (attribute.nzw())
        {
            // Whichever of this site or element 97 creates rli first decides its capacity: 32768
            // here, 524288 there.
            if (rli == null)
            {
                rli = new CharBuffer2(32768);
                cssParser = new CssParser(rli, 1024, false);
            }
            cssParser.lux(StyleParseType.StyleAttribute);
        }
        // Each piece of the attribute value is appended to rli; parsing waits until the last piece
        // has arrived.
        attribute.oag().lsg();
        attribute.oag().lsc(rli);
        if (!attribute.nzx())
        {
            return;
        }
        while (true)
        {
            byte state = cssParser.lux();
            // State 5 yields a declaration block and state 1 ends the input; other states just
            // keep the loop going.
            if (state == 5)
            {
                PropertyBlock.StyleValue declaration = cssParser.luz().swr();
                if (declaration.sxk() != 0)
                {
                    cssParser.luz().swr().sxo();
                    PropertyBlock.StyleValue values = cssParser.luz().swr().sxp();
                    while (values.sxn())
                    {
                        EntryView entry = values.sxl();
                        // Entries with Flags 0, or whose mapping has no parser, are skipped.
                        if (entry.Flags() == 0 || HtmlElementTables.ElementMappings[entry.Flags()].kjx() == null)
                        {
                            continue;
                        }
                        PropertyValue value = ParseMappedValue(entry);
                        if (value.kkq())
                        {
                            continue;
                        }
                        ushort propertyId = HtmlElementTables.ElementMappings[entry.Flags()].kjw();
                        // Property 25 is replaced by 18 when the element rule's gqx is false.
                        if (propertyId == 25 && !rule.gqx)
                        {
                            propertyId = 18;
                        }
                        ContainerNode container = iwp();
                        container.hyk(PropertyPrecedence.Inline, propertyId, value);
                    }
                }
            }
            else if (state == 1)
            {
                // Resetting rli and the parser here lets the next style attribute or style sheet
                // start on an empty buffer.
                rli.Reset();
                cssParser.luy();
                return;
            }
        }
    }

    // Parse the collected style sheet and store its rules by tag, class and id.
    //
    private void ProcessStyleSheet()
    {
        cssParser.lux(StyleParseType.StyleTag);
        while (true)
        {
            byte state = cssParser.lux();
            // Only state-6 rules that have both selectors and declarations are stored.
            if (state == 6 && cssParser.luz().sws().syp() != 0 && cssParser.luz().swr().sxk() != 0)
            {
                // One slot is allocated per rule and shared by all of its selectors; ruleStored
                // ensures the count rises only once for each rule.
                bool ruleStored = false;
                bool isNormalStyle = false;
                cssParser.luz().sws().syt();
                PropertyBlock.StyleDeclaration selectors = cssParser.luz().sws().syu();
                while (selectors.sys())
                {
                    SelectorCursor selector = selectors.syq();
                    // Only the last part of a compound selector is turned into a key.
                    if (!selector.IsLastInCompound())
                    {
                        continue;
                    }
                    ElementKey key = default(ElementKey);
                    bool hasKey = false;
                    // A matched selector with a known tag becomes a tag-only key; specificity 0
                    // becomes a class key and 2 becomes an id key, each qualified by the
                    // selector's name index.
                    if (!selector.IsNotMatched())
                    {
                        if (selector.NameIndex() != HtmlNameIndex.Unknown)
                        {
                            key = new ElementKey(selector.NameIndex(), null, null);
                            hasKey = true;
                        }
                    }
                    else if (selector.Specificity() == 0 || selector.Specificity() == 2)
                    {
                        string name = selector.Children().syd(60);
                        if (selector.Specificity() != 0)
                        {
                            key = new ElementKey(selector.NameIndex(), null, name);
                        }
                        else
                        {
                            key = new ElementKey(selector.NameIndex(), name, null);
                            // Remembers whether any class selector of this rule matches the name
                            // compared here, case-insensitively.
                            isNormalStyle = isNormalStyle || name.Equals("MsoNormal", StringComparison.OrdinalIgnoreCase);
                        }
                        hasKey = true;
                    }
                    if (!hasKey)
                    {
                        continue;
                    }
                    if (!ruleStored)
                    {
                        // Once 128 rules are stored, later rules get no keys. The array starts at
                        // 32 entries and doubles: 32, 64, 128.
                        if (styleCount >= 128)
                        {
                            continue;
                        }
                        if (styleIndices == null)
                        {
                            styleIndices = new int[32];
                        }
                        else if (styleCount == styleIndices.Length)
                        {
                            int[] grown = new int[styleCount * 2];
                            Array.Copy(styleIndices, 0, grown, 0, styleCount);
                            styleIndices = grown;
                        }
                        styleCount++;
                        ruleStored = true;
                    }
                    if (styleIndexByKey == null)
                    {
                        styleIndexByKey = new Dictionary<ElementKey, int>(new ElementKeyComparer());
                    }
                    // A key seen in an earlier rule is pointed at this rule, so the later rule
                    // wins.
                    if (styleIndexByKey.ContainsKey(key))
                    {
                        styleIndexByKey[key] = styleCount - 1;
                    }
                    else
                    {
                        styleIndexByKey.Add(key, styleCount - 1);
                    }
                }
                if (ruleStored)
                {
                    ValueSelector properties;
                    StoreSlot slot = ivz(false, out properties);
                    cssParser.luz().swr().sxo();
                    PropertyBlock.StyleValue values = cssParser.luz().swr().sxp();
                    while (values.sxn())
                    {
                        EntryView entry = values.sxl();
                        if (entry.Flags() == 0 || HtmlElementTables.ElementMappings[entry.Flags()].kjx() == null)
                        {
                            continue;
                        }
                        // For rules carrying the class named above, an entry with Flags 10 sets
                        // properties 30 and 31 to zero instead of its parsed value.
                        if (entry.Flags() == 10 && isNormalStyle)
                        {
                            properties.jjd(30, new PropertyValue(LengthUnits.None, 0));
                            properties.jjd(31, new PropertyValue(LengthUnits.None, 0));
                            continue;
                        }
                        PropertyValue value = ParseMappedValue(entry);
                        if (!value.kkq())
                        {
                            properties.jjd(HtmlElementTables.ElementMappings[entry.Flags()].kjw(), value);
                        }
                    }
                    properties.jjd();
                    // An empty slot is released and stored as 0, which ApplyStoredStyle treats as
                    // no rule.
                    if (!slot.IsEmpty())
                    {
                        styleIndices[styleCount - 1] = slot.Index();
                    }
                    else
                    {
                        slot.Release();
                        styleIndices[styleCount - 1] = 0;
                    }
                }
            }
            else if (state == 1)
            {
                rli.Reset();
                cssParser.luy();
                return;
            }
        }
    }

    // Write text runs collapsing spaces.
    //
    private void WriteNormalText()
    {
        CharHelper.TextRun runs = currentToken.hta();
        CharHelper.TextRun run = runs.huo();
        while (run.hup())
        {
            TextData text = run.hun();
            // Every whitespace item, whatever its length or kind, becomes a single space.
            if (text.bqk())
            {
                iwc(1);
            }
            else if (text.bpv() != RunTextType.Nbsp)
            {
                WriteTextData(text);
            }
            else if (!convertRuns)
            {
                iwa(text.bqg());
            }
            else
            {
                iwc(text.bqg());
            }
        }
    }

    // Open a container for the element and enter the special sections it starts.
    //
    private int OpenElement(ElementRules.ElementRule rule, bool isSelfClosing)
    {
        // The open depth before this element is returned; HandleToken does not use it.
        int depth = ivm;
        // Elements with a container type get one; other elements get an inline container only when
        // they are not self-closing, so self-closing untyped elements open nothing.
        if (HtmlElementTables.ElementRules[rule.gro].dpr() != 0)
        {
            base.ivz(HtmlElementTables.ElementRules[rule.gro].dpr(), isSelfClosing, null, iwj(HtmlElementTables.ElementRules[rule.gro].dpt()), rule.gro);
            // Tag-level rules are applied right after the container opens, before ProcessStartTag
            // applies class, id and inline styles.
            ApplyStoredStyle(new ElementKey(rule.gri, null, null));
        }
        else if (!isSelfClosing)
        {
            base.ivz(MetaContainerType.Inline, false, null, StoreSlot.Empty, rule.gro);
            ApplyStoredStyle(new ElementKey(rule.gri, null, null));
        }
        switch (rule.gro)
        {
            case 31:
            case 91:
            case 116:
                insideHiddenSection = true;
                break;
            case 37:
            case 78:
            case 112:
                // Only the outermost of these elements sets properties 30 and 31 to 14 points.
                if (nestingDepth == 0)
                {
                    ContainerNode first = iwp();
                    first.hyk(PropertyPrecedence.Inline, 30, new PropertyValue(LengthUnits.Points, 14));
                    ContainerNode second = iwp();
                    second.hyk(PropertyPrecedence.Inline, 31, new PropertyValue(LengthUnits.Points, 14));
                }
                nestingDepth++;
                break;
            case 67:
            case 83:
            case 84:
            case 115:
                inStyleSection = true;
                break;
            case 97:
                if (rli == null)
                {
                    rli = new CharBuffer2(524288);
                    cssParser = new CssParser(rli, 1024, false);
                }
                preserveWhitespace = true;
                break;
        }
        // The node just created is checked for placement. Nodes directly inside a table or row are
        // moved out, and title nodes are detached.
        ContainerNode current = iwp();
        MimeNode node = current.hyk();
        MimeNode parent = node.Parent();
        if (node.IsNull() || parent.IsNull())
        {
            return depth;
        }
        if (parent.MetaType() == MetaContainerType.Table || parent.MetaType() == MetaContainerType.TableRow)
        {
            RelocateNode(node, parent);
            return depth;
        }
        if (node.MetaType() == MetaContainerType.DocumentTitle)
        {
            node.Detach();
        }
        return depth;
    }

    public override void ProcessPending()
    {
        // Once iwr() is true, the only work left is to finish the source when it reports ready.
        if (iwr())
        {
            if (SourceReady)
            {
                TryFinishSource();
            }
            return;
        }
        if (reachedEnd)
        {
            return;
        }
        HtmlTokenId tokenId = tokenStream.__n5feceb66ffc86f38d952786c();
        // A token id of 0 means no token is available yet.
        if (tokenId != 0)
        {
            HandleToken(tokenId);
        }
    }

    void IDisposable.Dispose()
    {
        if (tokenStream != null)
        {
            ((IDisposable)tokenStream).Dispose();
        }
        // The current token is disposed only if it implements IDisposable.
        object token = currentToken;
        if (token is IDisposable)
        {
            ((IDisposable)token).Dispose();
        }
        tokenStream = null;
        currentToken = null;
        textBuffer = null;
        GC.SuppressFinalize(this);
    }

    private bool SourceReady
    {
        get
        {
            // Forwards to the source's own readiness check.
            return htmlSource.__n4e07408562bedb8b60ce05c1();
        }
    }

    // Identifies a style sheet rule by tag, class and id.
    //
    private struct ElementKey
    {
        /// <summary>
        /// The class name is held in TagName and the id in ValueName, matching how ProcessStartTag
        /// and ProcessStyleSheet build keys.
        /// </summary>
        internal HtmlNameIndex NameIndex;
        internal string TagName;
        internal string ValueName;

        internal ElementKey(HtmlNameIndex nameIndex, string tagName, string valueName)
        {
            NameIndex = nameIndex;
            // Empty names and "*" are stored as null, so a universal selector matches the same as
            // no name.
            TagName = tagName == null || tagName.Length == 0 || tagName.Equals("*") ? null : tagName;
            ValueName = string.IsNullOrEmpty(valueName) || valueName.Equals("*") ? null : valueName;
        }

        internal int GetSpecificity()
        {
            // One bit per part present: id 4, class 2, known tag 1. "p.note" gives 3 and "#main"
            // gives 4.
            return (ValueName != null ? 4 : 0) + (TagName == null ? 0 : 2) + (NameIndex == HtmlNameIndex.Unknown ? 0 : 1);
        }
    }

    // Compares style sheet keys, ignoring the case of class and id names.
    //
    private class ElementKeyComparer : IEqualityComparer<ElementKey>, IComparer<ElementKey>
    {
        /// <summary>
        /// Orders by specificity first, then compares only the parts that specificity shows are
        /// present: names ignoring case, tags by name index difference.
        /// </summary>
        public int Compare(ElementKey x, ElementKey y)
        {
            int specificity = x.GetSpecificity();
            if (specificity != y.GetSpecificity())
            {
                return specificity - y.GetSpecificity();
            }
            int result;
            switch (specificity)
            {
                case 1:
                    return x.NameIndex - y.NameIndex;
                case 2:
                    return string.Compare(x.TagName, y.TagName, StringComparison.OrdinalIgnoreCase);
                case 3:
                    result = string.Compare(x.TagName, y.TagName, StringComparison.OrdinalIgnoreCase);
                    return result != 0 ? result : x.NameIndex - y.NameIndex;
                case 4:
                    return string.Compare(x.ValueName, y.ValueName, StringComparison.OrdinalIgnoreCase);
                case 5:
                    result = string.Compare(x.ValueName, y.ValueName, StringComparison.OrdinalIgnoreCase);
                    return result != 0 ? result : x.NameIndex - y.NameIndex;
                case 6:
                    result = string.Compare(x.ValueName, y.ValueName, StringComparison.OrdinalIgnoreCase);
                    return result != 0 ? result : string.Compare(x.TagName, y.TagName, StringComparison.OrdinalIgnoreCase);
                case 7:
                    result = string.Compare(x.ValueName, y.ValueName, StringComparison.OrdinalIgnoreCase);
                    if (result != 0)
                    {
                        return result;
                    }
                    result = string.Compare(x.TagName, y.TagName, StringComparison.OrdinalIgnoreCase);
                    return result != 0 ? result : x.NameIndex - y.NameIndex;
                default:
                    return 0;
            }
        }

        public bool Equals(ElementKey x, ElementKey y)
        {
            // Equal exactly when Compare returns 0, so class and id names match regardless of
            // case.
            return Compare(x, y) == 0;
        }

        public int GetHashCode(ElementKey key)
        {
            int specificity = key.GetSpecificity();
            // Combines the low byte of the name index with case-insensitive hashes of the names
            // present, so keys that are equal under Compare get the same hash.
            return (byte)key.NameIndex
                ^ ((specificity & 4) == 0 ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(key.ValueName))
                ^ ((specificity & 2) == 0 ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(key.TagName));
        }
    }
}
