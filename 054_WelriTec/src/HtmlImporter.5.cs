/*
 * Converts a parsed HTML node tree into document paragraphs, headings, tables, images, hyperlinks,
 * line breaks and list items. WriteNode looks up each node's lowercase name in a lazily built
 * table and dispatches to a case; recursive helpers send children back through it. Formatting
 * state lives on instance stacks (ElementStack, ElementQueue, PendingFlags, ElementBackupStack,
 * FlagBackupStack, TableStack, BodyStack, ListFlagStack). These must be pushed and popped in
 * matched pairs: ApplyParagraphFormat with CloseFrame, OpenFrame with PopFrame, SaveBodyState with
 * RestoreBodyState. ConvertSpecialText rewrites matching inner markup before it is dispatched
 * again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// Shared by every instance. It maps a lowercase node name to the case number used by the
    /// switch in WriteNode and is filled on the first call.
    /// </summary>
    private static Dictionary<string, int> nodeNameIndex;

    /// <summary>
    /// Called when node is visited.
    /// </summary>
    /// <param name="xmlNode"></param>
    private void WriteNode(XmlNode xmlNode)
    {
        // Lowercasing makes the lookup ignore case, assuming the table keys are lowercase.
        string nodeName = xmlNode.Name.ToLower();
        // Passed as the second argument to every ClipboardData.b call in this method, while
        // ConvertSpecialText uses 8.
        int cs = 6;

        if (nodeNameIndex == null)
        {
            // The 21 entries map to the values 0 through 20, one for each switch case. A repeated
            // key would make the collection initializer throw ArgumentException.
            nodeNameIndex = new Dictionary<string, int>(21)
                                {
                                    { ClipboardData.b("wGCkjZii", cs), 0 },
                                    { ClipboardData.b("u2z9fBds6yUY", cs), 1 },
                                    { ClipboardData.b("a2NiuTKuXgL1oC5K", cs), 2 },
                                    { ClipboardData.b("FAg4v2Jti9WMMJvS", cs), 3 },
                                    { ClipboardData.b("2J7sNaT6NNu8hYy9", cs), 4 },
                                    { ClipboardData.b("TJEeZOtlq8ve40PB", cs), 5 },
                                    { ClipboardData.b("qyPVLXI5cURFVEUK", cs), 6 },
                                    { ClipboardData.b("LcMQMNXe8LkXigmK", cs), 7 },
                                    { ClipboardData.b("Cnc3MT48N1bURelP", cs), 8 },
                                    { ClipboardData.b("uIuTeespY1MUYJNk", cs), 9 },
                                    { ClipboardData.b("yZEKzDkFpzSoQqyi", cs), 10 },
                                    { ClipboardData.b("SBjvBYljen6pABpj", cs), 11 },
                                    { ClipboardData.b("pry8jp26rMEUMJOu", cs), 12 },
                                    { ClipboardData.b("frm7XU9Qq423DhMq", cs), 13 },
                                    { ClipboardData.b("cNrzFNypw2br2RaZ", cs), 14 },
                                    { ClipboardData.b("9goQZHOPxUppcQiR", cs), 15 },
                                    { ClipboardData.b("WotfjQVeDtDOvKmf", cs), 16 },
                                    { ClipboardData.b("5UoVH9COdYeRoRuQ", cs), 17 },
                                    { ClipboardData.b("nWpVFk8kxfqrfJ1b", cs), 18 },
                                    { ClipboardData.b("ZLOJCUSnAsQQM10a", cs), 19 },
                                    { ClipboardData.b("pvAYV3xTgfVFuIQS", cs), 20 },
                                };
        }

        int index;
        // Names missing from the table take the same path as the default case.
        if (!nodeNameIndex.TryGetValue(nodeName, out index))
        {
            ConvertElement(xmlNode);
            return;
        }

        switch (index)
        {
            case 0:
            case 1:
                // Cases 0 and 1 add no formatting of their own and only convert the children.
                ConvertChildNodes(xmlNode.ChildNodes);
                break;
            case 2:
                {
                    string pattern = ClipboardData.b("WxD0dCqv", cs);
                    string innerXml = xmlNode.InnerXml;
                    if (Regex.IsMatch(innerXml, pattern))
                    {
                        // A shallow clone keeps the rewrite off the source tree. Each child of the
                        // rewritten copy goes back through WriteNode, and the rest of case 2 is
                        // skipped.
                        XmlNode node = xmlNode.CloneNode(false);
                        node.InnerXml = ConvertSpecialText(innerXml);
                        foreach (XmlNode childNode in node.ChildNodes)
                            WriteNode(childNode);
                        break;
                    }

                    string parentName = xmlNode.ParentNode != null ? xmlNode.ParentNode.Name.ToLower() : string.Empty;
                    // The flag from ParseNodeFlag is handed to EndElement at the end of the case,
                    // so the two calls stay paired on every branch.
                    bool oldValue = ParseNodeFlag(xmlNode);
                    if (parentName == ClipboardData.b("", cs))
                    {
                        ConvertBlock(xmlNode);
                    }
                    else if (parentName == ClipboardData.b("", cs))
                    {
                        ApplyElementFormatting(xmlNode);
                        ConvertChildNodes(xmlNode.ChildNodes);
                    }
                    else
                    {
                        StartParagraph();
                        ConvertBlock(xmlNode);
                    }

                    // Gives the paragraph's break mark the character format of the element being
                    // closed.
                    if (currentParagraph != null)
                        ApplyCharacterFormat(GetCurrentElement(), currentParagraph.BreakCharacterFormat);

                    EndElement(oldValue);
                    // Dropping the reference stops later sibling content from being added to this
                    // paragraph through it.
                    currentParagraph = null;
                    break;
                }
            case 3:
            case 4:
            case 5:
            case 6:
                {
                    // Cases 3 to 6 use the same ParseNodeFlag/EndElement pairing around a full
                    // subtree conversion.
                    bool flag = ParseNodeFlag(xmlNode);
                    ConvertNodeTree(xmlNode);
                    EndElement(flag);
                    currentParagraph = null;
                    break;
                }
            case 7:
                // ApplyParagraphFormat pushes onto PendingFlags and CloseFrame pops it, so the two
                // calls must bracket the children.
                ApplyParagraphFormat(xmlNode);
                ConvertChildNodes(xmlNode.ChildNodes);
                CloseFrame();
                break;
            case 8:
                // OpenFrame pushes onto FlagBackupStack and ElementBackupStack, and PopFrame
                // undoes both after the children.
                OpenFrame(xmlNode);
                ConvertChildNodes(xmlNode.ChildNodes);
                PopFrame();
                break;
            case 9:
                {
                    // Cases 9 to 14 apply bold headings at 24, 18, 15, 12, 9 and 6.5 points for
                    // Heading1 to Heading6.
                    FormatSnapshot h1 = ResolveFormat(xmlNode);
                    ApplyHeadingStyle(h1, 24.0f, BuiltinStyle.Heading1, xmlNode, true, false);
                    break;
                }
            case 10:
                {
                    FormatSnapshot h2 = ResolveFormat(xmlNode);
                    ApplyHeadingStyle(h2, 18.0f, BuiltinStyle.Heading2, xmlNode, true, false);
                    break;
                }
            case 11:
                {
                    FormatSnapshot h3 = ResolveFormat(xmlNode);
                    ApplyHeadingStyle(h3, 15.0f, BuiltinStyle.Heading3, xmlNode, true, false);
                    break;
                }
            case 12:
                {
                    FormatSnapshot h4 = ResolveFormat(xmlNode);
                    ApplyHeadingStyle(h4, 12.0f, BuiltinStyle.Heading4, xmlNode, true, false);
                    break;
                }
            case 13:
                {
                    FormatSnapshot h5 = ResolveFormat(xmlNode);
                    ApplyHeadingStyle(h5, 9.0f, BuiltinStyle.Heading5, xmlNode, true, false);
                    break;
                }
            case 14:
                {
                    FormatSnapshot h6 = ResolveFormat(xmlNode);
                    ApplyHeadingStyle(h6, 6.5f, BuiltinStyle.Heading6, xmlNode, true, false);
                    break;
                }
            case 15:
                {
                    FormatSnapshot h7 = ResolveFormat(xmlNode);
                    // Case 15 differs from the other headings: 12 points, Heading7, and not bold.
                    ApplyHeadingStyle(h7, 12.0f, BuiltinStyle.Heading7, xmlNode, false, false);
                    break;
                }
            case 16:
                // Saving the current table, body regions and flag lets a table nested inside
                // another return to the outer one after ImportTable.
                SaveBodyState();
                ImportTable(xmlNode);
                RestoreBodyState();
                break;
            case 17:
                ResolveFormat(xmlNode);
                // The ResolveFormat call before the import is balanced by EndElement(true) after
                // it.
                ImportImageNode(xmlNode);
                EndElement(true);
                break;
            case 18:
                {
                    FormatSnapshot anchor = ResolveFormat(xmlNode);
                    // The resolved format is marked with the Hyperlink built-in style before the
                    // link's content is imported.
                    anchor.BuiltinStyleId = BuiltinStyle.Hyperlink;
                    ImportHyperlink(xmlNode);
                    EndElement(true);
                    break;
                }
            case 19:
                // End of line.
                ResolveFormat(xmlNode);
                // Adds a line break to the current paragraph, or to a new one if none is open,
                // without closing that paragraph.
                GetOrCreateParagraph().AppendBreak(BreakType.LineBreak);
                break;
            case 20:
                // List nesting depth is counted by indentLevel between these two calls.
                EnterListItem(xmlNode);
                ConvertChildNodes(xmlNode.ChildNodes);
                ExitListItem();
                break;
            default:
                ConvertElement(xmlNode);
                break;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="html"></param>
    /// <returns></returns>
    private string ConvertSpecialText(string html)
    {
        // Counts matches of two patterns in the markup and gives up unless there is at least one
        // match of the first and both counts are equal. It then builds a list of opening and
        // closing positions, sorts it, and copies the markup in pieces, inserting a marker at each
        // opening and another at each closing.
        string tableRowPattern = ClipboardData.b("0BEvSWwRco", 8);
        string tableDefinitionPattern = ClipboardData.b("4pDvVQweqn", 8);
        MatchCollection mc = Regex.Matches(html, tableRowPattern);
        MatchCollection tddf = Regex.Matches(html, tableDefinitionPattern);
        if (mc.Count <= 0 || mc.Count != tddf.Count)
        {
            return html;
        }

        List<MatchSpan> indexList = new List<MatchSpan>();
        // Example: length 100, definition matches at 10 and 60, row matches at 40 and 80, each 5
        // and 8 long. The loops give opening 0, closing 10, closing 60, opening 40, opening 80 and
        // closing 100.
        for (int i = 0; i < tddf.Count; i++)
        {
            Match match = tddf[i];
            if (i != 0)
            {
                indexList.Add(new MatchSpan { Index = match.Index, Length = match.Length, IsOpening = false });
            }
            else if (match.Index != 0)
            {
                indexList.Add(new MatchSpan { Index = 0, Length = 0, IsOpening = true });
                indexList.Add(new MatchSpan { Index = match.Index, Length = match.Length, IsOpening = false });
            }
        }
        for (int i = 0; i < mc.Count; i++)
        {
            Match match = mc[i];
            if (i < mc.Count - 1)
            {
                indexList.Add(new MatchSpan { Index = match.Index, Length = match.Length, IsOpening = true });
            }
            else if (match.Index + match.Length < html.Length)
            {
                indexList.Add(new MatchSpan { Index = match.Index, Length = match.Length, IsOpening = true });
                indexList.Add(new MatchSpan { Index = html.Length, Length = 0, IsOpening = false });
            }
        }
        // The walk needs the spans in ascending Index order; otherwise the Substring lengths below
        // would go negative and throw.
        indexList.Sort();

        StringBuilder result = new StringBuilder();
        int stra = 0;
        foreach (MatchSpan kv in indexList)
        {
            if (kv.Index == 0 && kv.IsOpening)
            {
                result.Append(ClipboardData.b("", 8));
            }
            else if (kv.IsOpening)
            {
                // Text is copied up to the end of the match, so the matched markup stays before
                // the marker. In the example, stra moves 0, 10, 48, 60, 88, 100.
                result.Append(html.Substring(stra, kv.Index + kv.Length - stra));
                result.Append(ClipboardData.b("", 8));
                stra = kv.Index + kv.Length;
            }
            else
            {
                result.Append(html.Substring(stra, kv.Index - stra));
                result.Append(ClipboardData.b("GtAWDdDt3Z", 8));
                stra = kv.Index;
            }
        }
        // Copies any text left after the last span unchanged.
        if (stra < html.Length)
            result.Append(html.Substring(stra, html.Length - stra));
        return result.ToString();
    }

    /// <summary>
    /// Sets bold, underline, size and built-in style on the resolved format, converts the whole
    /// subtree, then ends the element and drops the current paragraph.
    /// </summary>
    private void ApplyHeadingStyle(FormatSnapshot pf, float fontSize, BuiltinStyle style, XmlNode element, bool bold, bool underline)
    {
        pf.Bold(bold);
        pf.Underline(underline);

        // A size of zero or less leaves the inherited font size as it is.
        if (fontSize > 0.0f)
            pf.FontSize(fontSize);

        pf.BuiltinStyleId = style;

        ConvertNodeTree(element);
        EndElement(true);
        currentParagraph = null;
    }

    private void EnterListItem(XmlNode el)
    {
        // IsPreformatted stays set for as long as any list level is open.
        IsPreformatted = true;
        indentLevel++;
        ApplyParagraphFormat(el);
    }

    /// <summary>
    /// 
    /// </summary>
    private void ExitListItem()
    {
        indentLevel--;
        // Only leaving the outermost level clears IsPreformatted. CloseFrame then undoes the
        // ApplyParagraphFormat call made in EnterListItem.
        if (indentLevel == 0)
            IsPreformatted = false;

        CloseFrame();
    }

    private void ApplyParagraphFormat(XmlNode el)
    {
        // When a block is already pending, a copy of its format (or null) is queued so CloseFrame
        // can restore it. A paragraph that already has items is dropped so the nested block starts
        // a new one.
        if (HasPendingText)
        {
            FormatSnapshot savedFormat = PendingElement != null ? PendingElement.Duplicate() : null;
            ElementQueue.Push(savedFormat);

            if (currentParagraph != null && currentParagraph.Items.Count > 0)
                currentParagraph = null;
        }

        HasPendingText = true;

        // Apply text direction
        string attrVal = GetAttributeValue(el, ClipboardData.b("8qomNLG3Tp", 8)).ToLower();
        // Falls back to Left when the attribute value does not parse.
        HorizontalAlignment textDir = ParseAlignment(attrVal, HorizontalAlignment.Left);

        bool loadAllAttributes = false;
        bool isVisible = false;
        // When this returns true, PendingElement is replaced by the top of ElementStack, and
        // CloseFrame later pops ElementStack because the same flag is pushed onto PendingFlags.
        loadAllAttributes = ApplyXmlNodeStyle(el, ref isVisible);

        if (loadAllAttributes)
        {
            if (PendingElement != null)
            {
                // The indents are read from the old pending format before it is replaced, then
                // written onto the new one.
                short firstLineIndent = PendingElement.FirstLineIndent();
                short leftIndent = PendingElement.LeftIndent();
                PendingElement = ElementStack.Peek();
                PendingElement.RightIndent(firstLineIndent);
                PendingElement.Justification(leftIndent);
            }
            else
            {
                PendingElement = ElementStack.Peek();
            }

            if (isVisible)
            {
                PendingElement.IsVisible = true;
                IsItalicActive = false;
            }
            else
            {
                PendingElement.IsVisible = false;
            }
        }

        PendingFlags.Push(loadAllAttributes);

        if (PendingElement != null)
        {
            // The parsed alignment is applied only when HasValue(10) is false, so a value already
            // on the format is kept.
            if (!PendingElement.HasValue(10))
                PendingElement.SetAlignment(textDir);
            return;
        }

        // With no pending format and Left alignment, no snapshot is created at all.
        if (textDir == HorizontalAlignment.Left)
            return;

        PendingElement = new FormatSnapshot();
        if (!PendingElement.HasValue(10))
            PendingElement.SetAlignment(textDir);
    }

    /// <summary>
    /// 
    /// </summary>
    private void CloseFrame()
    {
        // If the pending format is visible and a paragraph is open, that paragraph gets
        // PageBreakAfter before the state is restored.
        if (PendingElement != null && PendingElement.IsVisible && currentParagraph != null)
        {
            GetOrCreateParagraph().Format.PageBreakAfter = true;
            IsItalicActive = false;
        }

        // Restore current format.
        PendingElement = ElementQueue.Count > 0 ? ElementQueue.Pop() : null;
        // HasPendingText stays true only while saved outer formats remain queued.
        HasPendingText = ElementQueue.Count > 0;

        // Remove last format from the stack.
        if (PendingFlags.Pop())
        {
            ElementStack.Pop();
        }

        currentParagraph = null;
    }

    private void OpenFrame(XmlNode el)
    {
        // When a frame is already open, a copy of its format is saved so PopFrame can restore the
        // outer frame.
        if (IsInParagraph)
        {
            FormatSnapshot savedFormat = LastElement != null ? LastElement.Duplicate() : null;
            ElementBackupStack.Push(savedFormat);
        }

        IsInParagraph = true;
        bool loadAllAttributes = ParseNodeFlag(el);
        if (loadAllAttributes)
        {
            // A duplicate is taken so that changes made by ApplySecondaryFormat do not alter the
            // entry on ElementStack.
            LastElement = ElementStack.Peek().Duplicate();
            ApplySecondaryFormat();
        }

        FlagBackupStack.Push(loadAllAttributes);
    }

    private void PopFrame()
    {
        // IsInParagraph stays true only while outer frames are still saved.
        LastElement = ElementBackupStack.Count > 0 ? ElementBackupStack.Pop() : null;
        IsInParagraph = ElementBackupStack.Count > 0;
        FlagBackupStack.Pop();
        currentParagraph = null;
    }

    private void RestoreBodyState()
    {
        // Each Pop throws InvalidOperationException on an empty stack, so this must follow a
        // matching SaveBodyState.
        currentTable = TableStack.Pop();
        BodyRegions = BodyStack.Pop();
        IsStrikethroughActive = ListFlagStack.Pop();
        currentParagraph = null;
    }

    private void SaveBodyState()
    {
        // The three stacks grow together, one entry each per nested table.
        BodyStack.Push(BodyRegions);
        TableStack.Push(currentTable);
        ListFlagStack.Push(IsStrikethroughActive);
    }
}
