/*
 * Reads a stream of named elements from a document reader and turns them into document settings,
 * footnote or endnote options, label, text-pair and text-record nodes, and finally paragraph and
 * character styles. ProcessDocument drives the import: each top-level element goes first to
 * TryApplyDirective and, if that declines it, is dispatched through a name-to-index table to one
 * of the Read methods, each of which consumes child elements while reader.jhb() returns true. The
 * node-building readers add their results to the collection from context.wwg() through dgi, and
 * after the loop ImportStyles walks that same collection to create styles in the document from
 * context.wwd(). Every name table is built lazily in a LookupTables static field on first use and
 * reused by later calls.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class StyleImporter2
{
    /// <summary>
    /// The constructor is private and every member shown is static, so the class is only used
    /// through its static entry points.
    /// </summary>
    private StyleImporter2()
    {
    }

    /// <summary>
    /// Each element is either consumed by TryApplyDirective, passed over through the no-argument
    /// reader.jgy(), or dispatched by name; only after the whole stream is read do
    /// context.wwa(true, false) and ImportStyles run, so ImportStyles sees every node the readers
    /// added.
    /// </summary>
    internal static void ProcessDocument(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(BookmarkStart.b("", 2)))
        {
            // TryApplyDirective is asked first, so a name present in its table is handled there
            // even if the table below also holds it; this top-level path always passes false for
            // isRightToLeft.
            if (TryApplyDirective(context, false))
            {
                continue;
            }

            string text = reader.jgq();
            // An element without a name is passed to the no-argument reader.jgy() and the loop
            // goes on to the next one.
            if (text == null)
            {
                reader.jgy();
                continue;
            }

            // The table is created on the first call that reaches this point and kept in the
            // static field, so later documents reuse it; the capacity of 6 matches its six
            // entries, whose indices 0 to 5 are the switch cases below.
            if (LookupTables.ahxb == null)
            {
                LookupTables.ahxb = new Dictionary<string, int>(6)
                {
                    {
                        BookmarkStart.b("", 2),
                        0
                    },
                    {
                        BookmarkStart.b("", 2),
                        1
                    },
                    {
                        BookmarkStart.b("", 2),
                        2
                    },
                    {
                        BookmarkStart.b("", 2),
                        3
                    },
                    {
                        BookmarkStart.b("", 2),
                        4
                    },
                    {
                        BookmarkStart.b("", 2),
                        5
                    }
                };
            }

            int index;
            // A name not found in the table gets the same treatment as an unnamed element.
            if (!LookupTables.ahxb.TryGetValue(text, out index))
            {
                reader.jgy();
                continue;
            }

            // The index picks the reader, for example a name mapped to 3 runs ReadTextRecord; the
            // default branch cannot be reached from this table, whose only values are 0 to 5.
            switch (index)
            {
                case 0:
                    DocumentFormatter.ApplyNodeFormatting(context, false);
                    break;
                case 1:
                    ReadNoteOptions(context);
                    break;
                case 2:
                    ReadTextPair(context);
                    break;
                case 3:
                    ReadTextRecord(context);
                    break;
                case 4:
                    ReadLabels(context);
                    break;
                case 5:
                    ReadSettings(context);
                    break;
                default:
                    reader.jgy();
                    break;
            }
        }

        // Styles are imported last because ImportStyles reads the nodes that ReadLabels,
        // ReadTextPair and ReadTextRecord put into the collection during the loop.
        context.wwa(true, false);
        ImportStyles(context);
    }

    /// <summary>
    /// Installs a fresh AttributeOptions on the context, then, for each child whose name is in
    /// ahxc, reads one string with reader.jgs() and passes it to the matching setter on
    /// context.wxc(); unnamed or unknown children are skipped without their value being read.
    /// </summary>
    private static void ReadSettings(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        // The options object is replaced before any child is read, so a setting absent from this
        // element keeps whatever value a new AttributeOptions starts with rather than a value from
        // an earlier element.
        context.wwa(new AttributeOptions());
        while (reader.jhb())
        {
            string text = reader.jgq();
            if (text == null)
            {
                continue;
            }

            if (LookupTables.ahxc == null)
            {
                LookupTables.ahxc = new Dictionary<string, int>(10)
                {
                    {
                        BookmarkStart.b("", 17),
                        0
                    },
                    {
                        BookmarkStart.b("", 17),
                        1
                    },
                    {
                        BookmarkStart.b("", 17),
                        2
                    },
                    {
                        BookmarkStart.b("", 17),
                        3
                    },
                    {
                        BookmarkStart.b("", 17),
                        4
                    },
                    {
                        BookmarkStart.b("", 17),
                        5
                    },
                    {
                        BookmarkStart.b("", 17),
                        6
                    },
                    {
                        BookmarkStart.b("", 17),
                        7
                    },
                    {
                        BookmarkStart.b("", 17),
                        8
                    },
                    {
                        BookmarkStart.b("", 17),
                        9
                    }
                };
            }

            int index;
            if (!LookupTables.ahxc.TryGetValue(text, out index))
            {
                continue;
            }

            // Each of the ten indices routes the string value to a different setter on the object
            // from context.wxc(); a repeated name calls the same setter again with the later
            // value.
            switch (index)
            {
                case 0:
                    context.wxc().ahei(reader.jgs());
                    break;
                case 1:
                    context.wxc().ahek(reader.jgs());
                    break;
                case 2:
                    context.wxc().ahej(reader.jgs());
                    break;
                case 3:
                    context.wxc().ahen(reader.jgs());
                    break;
                case 4:
                    context.wxc().aheo(reader.jgs());
                    break;
                case 5:
                    context.wxc().ahel(reader.jgs());
                    break;
                case 6:
                    context.wxc().ahep(reader.jgs());
                    break;
                case 7:
                    context.wxc().aheq(reader.jgs());
                    break;
                case 8:
                    context.wxc().aheh(reader.jgs());
                    break;
                case 9:
                    context.wxc().ahem(reader.jgs());
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one LabelSet from the element's children, assigning one text property per recognised
    /// name; a name that occurs twice leaves the later value, since each match simply assigns.
    /// </summary>
    private static void ReadLabels(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        LabelSet labels = new LabelSet();
        while (reader.jhb())
        {
            // DocumentContext4.wwa gets the first chance at each child with the LabelSet as
            // target; when it returns true the child is treated as handled and the name lookup is
            // skipped.
            if (DocumentContext4.wwa(reader, (ContainerNode)labels))
            {
                continue;
            }

            string text = reader.jgq();
            if (text == null)
            {
                continue;
            }

            if (LookupTables.ahxd == null)
            {
                LookupTables.ahxd = new Dictionary<string, int>(9)
                {
                    {
                        BookmarkStart.b("", 2),
                        0
                    },
                    {
                        BookmarkStart.b("", 2),
                        1
                    },
                    {
                        BookmarkStart.b("", 2),
                        2
                    },
                    {
                        BookmarkStart.b("", 2),
                        3
                    },
                    {
                        BookmarkStart.b("", 2),
                        4
                    },
                    {
                        BookmarkStart.b("", 2),
                        5
                    },
                    {
                        BookmarkStart.b("", 2),
                        6
                    },
                    {
                        BookmarkStart.b("", 2),
                        7
                    },
                    {
                        BookmarkStart.b("", 2),
                        8
                    }
                };
            }

            int index;
            if (!LookupTables.ahxd.TryGetValue(text, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                    labels.HeaderText = reader.jgs();
                    break;
                case 1:
                    labels.FooterText = reader.jgs();
                    break;
                case 2:
                    labels.TitleText = reader.jgs();
                    break;
                case 3:
                    labels.NoteText = reader.jgs();
                    break;
                case 4:
                    labels.CaptionText = reader.jgs();
                    break;
                case 5:
                    labels.PrefixText = reader.jgs();
                    break;
                case 6:
                    labels.SuffixText = reader.jgs();
                    break;
                case 7:
                    labels.SeparatorText = reader.jgs();
                    break;
                case 8:
                    labels.EmptyText = reader.jgs();
                    break;
            }
        }

        // The LabelSet is added once all children are consumed, so an element with no recognised
        // children still adds a LabelSet whose text properties were never assigned.
        context.wwg().dgi((ContainerNode)labels, false, false);
    }

    /// <summary>
    /// Returns true when the current element's name is in ahxe and false for a null or unknown
    /// name, leaving that element for the caller; indices 0 to 4 forward to formatting helpers with
    /// the caller's isRightToLeft, and indices 5 to 9 are accepted without any work.
    /// </summary>
    internal static bool TryApplyDirective(DocumentContext4 context, bool isRightToLeft)
    {
        DocumentStreamReader reader = context.wwf();
        string text = reader.jgq();
        if (text == null)
        {
            return false;
        }

        if (LookupTables.ahxe == null)
        {
            LookupTables.ahxe = new Dictionary<string, int>(10)
            {
                {
                    BookmarkStart.b("", 2),
                    0
                },
                {
                    BookmarkStart.b("", 2),
                    1
                },
                {
                    BookmarkStart.b("", 2),
                    2
                },
                {
                    BookmarkStart.b("", 2),
                    3
                },
                {
                    BookmarkStart.b("", 2),
                    4
                },
                {
                    BookmarkStart.b("", 2),
                    5
                },
                {
                    BookmarkStart.b("", 2),
                    6
                },
                {
                    BookmarkStart.b("", 2),
                    7
                },
                {
                    BookmarkStart.b("", 2),
                    8
                },
                {
                    BookmarkStart.b("", 2),
                    9
                }
            };
        }

        int index;
        if (!LookupTables.ahxe.TryGetValue(text, out index))
        {
            return false;
        }

        switch (index)
        {
            case 0:
                DocumentFormatter.ApplyNodeFormatting(context, isRightToLeft);
                return true;
            case 1:
                ListStyleApplier2.ApplyCharacterFormats(context, isRightToLeft);
                return true;
            case 2:
                ListStyleApplier2.CreateListStyle(context);
                return true;
            // Indices 3 and 4 share one handler, so either name leads to the same LocaleFormatter
            // call.
            case 3:
            case 4:
                LocaleFormatter.ApplyFormatting(context, isRightToLeft);
                return true;
            // Returning true for these five names makes ProcessDocument treat them as consumed and
            // move on without dispatching them.
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return true;
        }

        // Only reached for an index outside 0 to 9, which the table above never yields.
        return false;
    }

    /// <summary>
    /// Same child-reading pattern as ReadLabels, but names are matched by a chain of string
    /// comparisons instead of a table; only the first comparison that matches assigns, so one child
    /// sets at most one property.
    /// </summary>
    private static void ReadTextRecord(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        TextRecord2 record = new TextRecord2();
        while (reader.jhb())
        {
            if (DocumentContext4.wwa(reader, (ContainerNode)record))
            {
                continue;
            }

            string text = reader.jgq();
            if (text == null)
            {
                continue;
            }

            if (text == BookmarkStart.b("", 13))
            {
                record.FirstValue = reader.jgs();
            }
            else if (text == BookmarkStart.b("", 13))
            {
                record.SecondValue = reader.jgs();
            }
            else if (text == BookmarkStart.b("", 13))
            {
                record.ThirdValue = reader.jgs();
            }
            else if (text == BookmarkStart.b("", 13))
            {
                record.FourthValue = reader.jgs();
            }
            else if (text == BookmarkStart.b("", 13))
            {
                record.FifthValue = reader.jgs();
            }
            else if (text == BookmarkStart.b("", 13))
            {
                record.SixthValue = reader.jgs();
            }
        }

        context.wwg().dgi((ContainerNode)record, false, false);
    }

    /// <summary>
    /// Two-property form of the same pattern: DocumentContext4.wwa is tried first, then the name
    /// chooses FirstText or SecondText, and the finished TextPair is added to the collection.
    /// </summary>
    private static void ReadTextPair(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        TextPair pair = new TextPair();
        while (reader.jhb())
        {
            if (DocumentContext4.wwa(reader, (ContainerNode)pair))
            {
                continue;
            }

            string text = reader.jgq();
            if (text == null)
            {
                continue;
            }

            if (text == BookmarkStart.b("", 1))
            {
                pair.FirstText = reader.jgs();
            }
            else if (text == BookmarkStart.b("", 1))
            {
                pair.SecondText = reader.jgs();
            }
        }

        context.wwg().dgi((ContainerNode)pair, false, false);
    }

    /// <summary>
    /// Reads an attribute with an empty-string fallback and returns without touching any options
    /// when it is empty; otherwise it selects the endnote or footnote options of the document,
    /// resets them with azm(FootnoteNumberFormat.None) and azl(0), calls reader.jha(), and then
    /// applies the recognised children.
    /// </summary>
    private static void ReadNoteOptions(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        string noteType = reader.jgr(BookmarkStart.b("", 19), "");
        if (noteType == "")
        {
            return;
        }

        // Only an exact match selects endnotes; any other non-empty value falls through to the
        // footnote options.
        bool isEndnote = noteType == BookmarkStart.b("", 19);
        FootEndnoteOptions options = isEndnote ? context.wwd().EndnoteOptions : context.wwd().FootnoteOptions;
        // The reset happens before the children are read, so a setting missing from the element is
        // left at these values rather than at what the document held before.
        options.azm(FootnoteNumberFormat.None);
        options.azl(0);
        reader.jha();
        while (reader.jhb())
        {
            string text = reader.jgq();
            if (text == null)
            {
                continue;
            }

            if (LookupTables.ahxf == null)
            {
                LookupTables.ahxf = new Dictionary<string, int>(13)
                {
                    {
                        BookmarkStart.b("", 19),
                        0
                    },
                    {
                        BookmarkStart.b("", 19),
                        1
                    },
                    {
                        BookmarkStart.b("", 19),
                        2
                    },
                    {
                        BookmarkStart.b("", 19),
                        3
                    },
                    {
                        BookmarkStart.b("", 19),
                        4
                    },
                    {
                        BookmarkStart.b("", 19),
                        5
                    },
                    {
                        BookmarkStart.b("", 19),
                        6
                    },
                    {
                        BookmarkStart.b("", 19),
                        7
                    },
                    {
                        BookmarkStart.b("", 19),
                        8
                    },
                    {
                        BookmarkStart.b("", 19),
                        9
                    },
                    {
                        BookmarkStart.b("", 19),
                        10
                    },
                    {
                        BookmarkStart.b("", 19),
                        11
                    },
                    {
                        BookmarkStart.b("", 19),
                        12
                    }
                };
            }

            int index;
            if (!LookupTables.ahxf.TryGetValue(text, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                    // Indices 0 and 1 both import a referenced style and differ only in the last
                    // flag passed.
                    ImportReferencedStyle(context, reader.jgs(), isEndnote, false);
                    break;
                case 1:
                    ImportReferencedStyle(context, reader.jgs(), isEndnote, true);
                    break;
                case 2:
                    // The stored value is one more than the integer read, so a value of 0 in the
                    // stream is stored as 1.
                    options.azl(reader.jgt() + 1);
                    break;
                case 3:
                    // Each of the three parse helpers turns the string value into a value for azm.
                    options.azm(CharacterCodes.NameToFootnotePosition(reader.jgs()));
                    break;
                case 4:
                    options.azm(CharacterCodes.ParseFootnoteFormat(reader.jgs()));
                    break;
                case 5:
                    options.azm(CharacterCodes.ParseFootnoteRestartRule(reader.jgs()));
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing for a name without text; otherwise it resolves the name through
    /// UnitConverter4.nui and the collection's dgi, builds a character style with Style.iwm named
    /// after the reference's dgr(), and copies the reference's run formatting into it when nqq() is
    /// not null.
    /// </summary>
    private static void ImportReferencedStyle(DocumentContext4 context, string styleName, bool isEndnote, bool isSecondary)
    {
        if (!SupportUtils.HasText(styleName))
        {
            return;
        }

        // The cast throws InvalidCastException if dgi returns a node of another type; a null
        // result gets through the cast and fails at the first member access below.
        CharacterStyleRef reference = (CharacterStyleRef)context.wwg().dgi(UnitConverter4.nui(styleName), (string)null, false, false);
        Style style = (Style)Style.iwm(StyleType.CharacterStyle, context.wwd());
        style.Name = reference.dgr();
        if (reference.nqq() != null)
        {
            reference.nqq().dbw(style.RunPr);
        }
    }

    /// <summary>
    /// Visits the collection by index up to dgj() and considers only TextBase nodes; PrimaryText
    /// decides between paragraph-style and character-style import, and uli(context) runs once after
    /// the whole pass.
    /// </summary>
    private static void ImportStyles(DocumentContext4 context)
    {
        for (int i = 0; i < context.wwg().dgj(); i++)
        {
            TextBase text = context.wwg().dgh(i) as TextBase;
            if (text == null)
            {
                continue;
            }

            if (text.PrimaryText == BookmarkStart.b("", 14))
            {
                ImportParagraphStyle(context, text);
            }

            if (text.PrimaryText == BookmarkStart.b("", 14))
            {
                // A character style is imported when the node has no name or when Styles.cjq(name,
                // false) returns null for that name.
                if (!SupportUtils.HasText(text.dgr()) || context.wwd().Styles.cjq(text.dgr(), false) == null)
                {
                    ImportCharacterStyle(context, text);
                }
            }
        }

        uli(context);
    }

    /// <summary>
    /// Skips nodes whose name appears in any list template's levels and nodes without a name;
    /// otherwise it creates a character style through CreateStyle, copies the node's run formatting
    /// into it with dbw when nqq() is not null, and adds it with Styles.cjq.
    /// </summary>
    private static void ImportCharacterStyle(DocumentContext4 context, TextBase text)
    {
        if (IsUsedByListTemplate(context, text))
        {
            return;
        }

        // The cast comes before the name check, so a TextBase of another kind throws
        // InvalidCastException here even when it has no name.
        CharacterStyleRef reference = (CharacterStyleRef)text;
        if (!SupportUtils.HasText(text.dgr()))
        {
            return;
        }

        Style style = CreateStyle(StyleType.CharacterStyle, text.dgr().ToString(), context.wwd());
        if (reference.nqq() != null)
        {
            reference.nqq().dbw(style.RunPr);
        }

        context.wwd().Styles.cjq(style, (string[])null);
    }

    /// <summary>
    /// Scans the whole collection on every call, so the time ImportStyles spends grows with the
    /// collection size multiplied by the number of character-style candidates.
    /// </summary>
    private static bool IsUsedByListTemplate(DocumentContext4 context, TextBase text)
    {
        for (int i = 0; i < context.wwg().dgj(); i++)
        {
            ListTemplate template = context.wwg().dgh(i) as ListTemplate;
            if (template != null && template.Levels.Contains(text.dgr()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a ParagraphStyle for ParagraphStyle and a CharacterStyle2 for every other type; owner
    /// must be a Document, or the casts throw.
    /// </summary>
    private static Style CreateStyle(StyleType type, string name, DocumentObject owner)
    {
        Style style;
        if (type == StyleType.ParagraphStyle)
        {
            style = new ParagraphStyle((Document)owner, false);
        }
        else
        {
            style = new CharacterStyle2((Document)owner);
        }

        // Only the name converted by CharacterCodes.zwo is used to look up properties to copy,
        // while iwg receives the name as given.
        string styleName = CharacterCodes.zwo(name);
        StyleCopier.CopyStyleProperties(styleName, ((Document)owner).Styles, false, style);
        style.iwg(name);
        return style;
    }

    /// <summary>
    /// A node without a name sets the document's default run and paragraph formatting, each
    /// replaced with a new object before copying; a named node becomes a paragraph style unless one
    /// with the converted name already exists, and its base style, if any, is imported recursively
    /// before being linked.
    /// </summary>
    private static void ImportParagraphStyle(DocumentContext4 context, TextBase text)
    {
        if (!SupportUtils.HasText(text.dgr()))
        {
            BoundsBase defaults = (BoundsBase)text;
            if (defaults.nqq() != null)
            {
                // A new CharacterFormat is created first so the defaults come only from this node
                // and not from earlier defaults.
                context.wwd().DefCharFormat = new CharacterFormat(context.wwd());
                defaults.nqq().dbw(context.wwd().DefCharFormat);
            }

            if (defaults.nqr() != null)
            {
                context.wwd().DefParaFormat = new ParagraphFormat(context.wwd());
                defaults.nqr().dbw(context.wwd().DefParaFormat);
            }

            return;
        }

        string name = CharacterCodes.zwo(text.dgr());
        // This check also stops the recursion below when a base-style chain reaches a name that is
        // already present.
        if (context.wwd().Styles.FindByName(name) != null)
        {
            return;
        }

        Style style = CreateStyle(StyleType.ParagraphStyle, text.dgr(), context.wwd());
        BoundsBase source = (BoundsBase)text;
        if (source.nqq() != null)
        {
            source.nqq().CopyPropertiesTo(style.RunPr);
        }

        // Paragraph properties are copied only when the new style has a ParaPr to receive them.
        if (source.nqr() != null && style.ParaPr != null)
        {
            source.nqr().CopyPropertiesTo(style.ParaPr);
        }

        // An nrl() value of -1 means nothing is set; any other value is stored as a byte under
        // that attribute key.
        if (source.nrl() != -1)
        {
            style.ParaPr.SetAttr(1280, (byte)source.nrl());
        }

        // The Normal style is marked QuickFormat, becomes the document's default paragraph style
        // and gets a fixed name and identifier before being added; every other style is added as
        // built.
        if (style.StyleIdentifier != BuiltinStyle.Normal)
        {
            context.wwd().Styles.cjq(style, (string[])null);
        }
        else
        {
            style.QuickFormat = true;
            context.wwd().Styles.DefaultParaStyle = style as ParagraphStyle;
            style.Name = BookmarkStart.b("", 7);
            style.StyleId = BookmarkStart.b("", 7);
            context.wwd().Styles.cjq(style, (string[])null);
        }

        if (text.TertiaryText == null)
        {
            return;
        }

        // The base name is kept before the lookup so ApplyBaseStyle receives the text as read, and
        // the base node is imported first so its style is present when the link is made.
        string baseStyleName = text.TertiaryText;
        TextBase baseText = (TextBase)context.wwg().dgi(text.TertiaryText, BookmarkStart.b("", 7), context.wwm(), false);
        ImportParagraphStyle(context, baseText);
        style.ApplyBaseStyle(baseStyleName);
    }
}
