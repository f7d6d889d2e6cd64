/*
 * Converts parsed HTML nodes into document content by dispatching on each element's lowercased
 * name, and handles some tags, such as headings and horizontal rules, directly. Most branches wrap
 * child processing in formatting-state pushes and ExitContext calls. They compare StateStack.Count
 * before and after the children run to decide whether to unwind the state or to resync
 * currentState to the stack top. The shared currentParagraph field is cleared at block boundaries
 * so that the next content opens a new paragraph. InsertHorizontalRule adds a gray inline
 * rectangle shape in a paragraph of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    /// <summary>
    /// Recursive entry point: ProcessNodes and the li branch's child loop call back into this
    /// method for nested content, so state pushed here must be balanced before each branch ends.
    /// </summary>
    private void ConvertNode(XmlNode node)
    {
        // Lowercasing makes tag matching case-insensitive, so "LI" and "li" take the same branch.
        string text = node.Name.ToLower();
        int count = 0;
        CellStyleBuilder style;
        switch (text)
        {
            case "html":
            case "element01":
                ProcessNodes(node.ChildNodes);
                break;
            case "li":
                {
                    // Matches a heading tag (h plus one digit) closed by the same tag name through
                    // the \2 backreference, or a p element. For example, "<h2>Title</h2>" matches
                    // but "<h2>x</h3>" does not. Without RegexOptions.Singleline, .* does not
                    // cross line breaks.
                    string pattern = "(<([hH]\\d).*>.*</\\2>|<p.*>.*</p>)";
                    string htmlString = node.InnerXml;
                    RegisterAncestorNodes(node);
                    // The depth before any push; a depth of exactly count + 1 later means the
                    // children left the stack balanced.
                    count = StateStack.Count;
                    if (Regex.IsMatch(htmlString, pattern))
                    {
                        //There are some properties that apply to the content which are defined in block level elements<h1>~<h6>or<p>.
                        XmlNode xmlNode = node.CloneNode(false);
                        // CloneNode(false) copies only the li element itself, so its children come
                        // solely from the rewritten markup.
                        xmlNode.InnerXml = ReplaceMatchedSegments(htmlString);
                        EnterContext();
                        // Saved so that currentState can be restored once the pushed state is
                        // popped.
                        CellStyleBuilder tableFormatInfo2 = currentState;
                        stateStack.Push(ResolveState());
                        foreach (XmlNode child in xmlNode.ChildNodes)
                        {
                            ConvertNode(child);
                        }
                        // Only a balanced stack is unwound. Otherwise currentState is resynced to
                        // whatever state is now on top, or null when the stack is empty.
                        if (count + 1 == StateStack.Count)
                        {
                            ExitContext(true);
                            stateStack.Pop();
                            currentState = tableFormatInfo2;
                        }
                        else
                        {
                            currentState = ((stateStack.Count > 0) ? stateStack.Peek() : null);
                        }
                        break;
                    }

                    CellStyleBuilder tableFormatInfo = currentState;
                    // The current paragraph is kept when an enclosing element02–element05 pushed
                    // true on InlineFlagStack; otherwise the list item starts fresh.
                    if (InlineFlagStack.Count == 0 || !InlineFlagStack.Peek())
                    {
                        currentParagraph = null;
                    }
                    // A node with no parent keeps the empty name and falls through to the
                    // StartParagraph branch below.
                    string htmlText = string.Empty;
                    if (node.ParentNode != null)
                    {
                        htmlText = node.ParentNode.Name.ToLower();
                    }

                    bool flag = ReadFlag(node);
                    // An explicit enumerator disposed in finally, equivalent to a foreach loop
                    // over the attributes.
                    IEnumerator enumerator2 = node.Attributes.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            XmlAttribute attribute = (XmlAttribute)enumerator2.Current;
                            switch (attribute.LocalName.ToLower())
                            {
                                case "list-continue":
                                    ResolveState().ListOption(ParseBool(attribute.Value));
                                    break;
                                case "data-list":
                                    // "ol" sets the option to true and "ul" to false; any other
                                    // value leaves it unchanged.
                                    if (attribute.Value.ToLower() == "ol")
                                    {
                                        ResolveState().ListOption(true);
                                    }
                                    else if (attribute.Value.ToLower() == "ul")
                                    {
                                        ResolveState().ListOption(false);
                                    }

                                    break;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }

                    // When ReadFlag returns false, a new context is entered and its borders,
                    // inherited values and indents are cleared before the item is rendered.
                    if (!flag)
                    {
                        EnterContext();
                        ResolveState().Borders = new BorderSet(null);
                        ResolveState().ResetInherited();
                        ResolveState().ResetIndents();
                    }
                    // Children see a pushed clone whose inherited values and indents are reset,
                    // rather than the resolved state itself.
                    stateStack.Push(ResolveState().Clone());
                    stateStack.Peek().ResetInherited();
                    stateStack.Peek().ResetIndents();

                    // A parent01 parent renders the element directly, and a parent02 parent
                    // applies node formatting and then walks the children. Any other parent first
                    // starts a new paragraph.
                    if (htmlText == "parent01")
                    {
                        ProcessElement(node);
                    }
                    else if (htmlText == "parent02")
                    {
                        ApplyNodeFormatting(node);
                        ProcessNodes(node.ChildNodes);
                    }
                    else
                    {
                        StartParagraph();
                        ProcessElement(node);
                    }

                    // If the children left the stack unbalanced, currentState is resynced and the
                    // spacing and exit steps below are skipped.
                    if (count + 1 != StateStack.Count)
                    {
                        currentState = ((stateStack.Count > 0) ? stateStack.Peek() : null);
                        break;
                    }

                    // Auto spacing before and after is switched on only when the matching list
                    // option query returns false.
                    if (!ResolveState().ListOption(11) && currentParagraph != null)
                    {
                        currentParagraph.Format.BeforeAutoSpacing = true;
                    }

                    if (!ResolveState().ListOption(13) && currentParagraph != null)
                    {
                        currentParagraph.Format.AfterAutoSpacing = true;
                    }

                    if (currentParagraph != null)
                    {
                        // The paragraph break character gets the same character style, so the
                        // paragraph mark matches the item's text.
                        ApplyCharacterStyle(ResolveState(), currentParagraph.BreakCharacterFormat);
                    }

                    // Unwinds the context and restores the state saved before the item. Clearing
                    // currentParagraph makes the next sibling start a new paragraph.
                    ExitContext(true);
                    stateStack.Pop();
                    currentState = tableFormatInfo;
                    currentParagraph = null;
                    break;
                }
            case "element02":
            case "element03":
            case "element04":
            case "element05":
                {
                    bool flag = ReadFlag(node);
                    count = StateStack.Count;
                    // Pushing true keeps nested list items from discarding the shared paragraph
                    // while this element is processed.
                    InlineFlagStack.Push(true);
                    ProcessNode(node);
                    // The context is exited with true only when ReadFlag was true and the children
                    // left the depth unchanged.
                    ExitContext(flag && count == StateStack.Count);
                    InlineFlagStack.Pop();
                    currentParagraph = null;
                    break;
                }
            case "p":
                // An empty current paragraph is reused for the p element; one that already holds
                // content is dropped so that a new one is started.
                if (currentParagraph != null && currentParagraph.ChildObjects.Count > 0)
                {
                    currentParagraph = null;
                }

                ProcessElement2(node);
                ProcessNodes(node.ChildNodes);
                EndCurrentParagraph();
                break;
            case "element06":
                RegisterAncestorNodes(node);
                currentParagraph = null;
                BeginParagraph(node);
                count = StateStack.Count;
                ProcessNodes(node.ChildNodes);
                // When the top list flag is true and the depth is unchanged, the block is ended;
                // otherwise the flag is popped.
                if (ListFlagStack.Peek() && count == StateStack.Count)
                {
                    EndBlock();
                    break;
                }

                ListFlagStack.Pop();
                break;
            case "h1":
                style = ImportElement(node);
                // Heading font sizes fall from 24 for h1 through 18, 15, 12 and 9 to 6.5 for h6.
                // h7 uses 12 and passes false as the fifth argument.
                ApplyParagraphFormat(style, 24f, BuiltinStyle.Heading1, node, true, false);
                break;
            case "h2":
                style = ImportElement(node);
                ApplyParagraphFormat(style, 18f, BuiltinStyle.Heading2, node, true, false);
                break;
            case "h3":
                style = ImportElement(node);
                ApplyParagraphFormat(style, 15f, BuiltinStyle.Heading3, node, true, false);
                break;
            case "h4":
                style = ImportElement(node);
                ApplyParagraphFormat(style, 12f, BuiltinStyle.Heading4, node, true, false);
                break;
            case "h5":
                style = ImportElement(node);
                ApplyParagraphFormat(style, 9f, BuiltinStyle.Heading5, node, true, false);
                break;
            case "h6":
                style = ImportElement(node);
                ApplyParagraphFormat(style, 6.5f, BuiltinStyle.Heading6, node, true, false);
                break;
            case "h7":
                style = ImportElement(node);
                ApplyParagraphFormat(style, 12f, BuiltinStyle.Heading7, node, false, false);
                break;
            case "table":
                // Open hyperlink fields are ended before the table context is pushed. The loop
                // re-reads fieldStack.Count on each pass.
                if (fieldStack.Count > 0)
                {
                    for (int i = 0; i < fieldStack.Count; i++)
                    {
                        EndHyperlinkField();
                    }
                }

                PushTableContext();
                ProcessTableNode(node);
                break;
            case "tr":
                ProcessTableRow(node);
                break;
            case "th":
            case "td":
                ProcessTableCell(node);
                break;
            case "element07":
            case "element08":
            case "element09":
                ProcessInlineTable(node);
                break;
            case "element10":
                CollectChildAttributes(node);
                break;
            case "element11":
                CollectNodeAttributes(node);
                break;
            case "element12":
                ImportBlockElement(node);
                break;
            case "img":
                style = ImportElement(node);
                ImportImage(node);
                // Balances the context entered by ImportElement once the image has been added.
                ExitContext(true);
                break;
            case "a":
                style = ImportElement(node);
                count = StateStack.Count;
                ProcessHyperlink(node);
                // The context is exited with true only if the hyperlink's content left the stack
                // depth unchanged.
                ExitContext(count == StateStack.Count);
                break;
            case "element13":
                ConvertBreakElement(node);
                break;
            case "element14":
                EnterSuppressedElement(node);
                ProcessNodes(node.ChildNodes);
                ExitSuppressedElement();
                break;
            case "element15":
                // IsLinkOpen and a fresh StyleSheet stay in effect only while the children run,
                // and both are reset afterwards. One state is popped if the stack is not empty.
                IsLinkOpen = true;
                StyleSheet = new BlockProperties(bodyRegions.Document);
                ImportElement(node);
                ProcessNodes(node.ChildNodes);
                if (StateStack.Count > 0)
                {
                    StateStack.Pop();
                }

                IsLinkOpen = false;
                StyleSheet = null;
                break;
            case "element16":
                // Nothing is emitted and the children are not visited.
                break;
            case "element17":
                // IsScriptOpen is set only for the duration of the children. The state is popped
                // only when the depth is unchanged and the stack is not empty.
                IsScriptOpen = true;
                ImportElement(node);
                count = StateStack.Count;
                ProcessNodes(node.ChildNodes);
                if (StateStack.Count > 0 && count == StateStack.Count)
                {
                    StateStack.Pop();
                }

                IsScriptOpen = false;
                break;
            case "u":
                // u and s use the same helper, with true for u and false for s. ins and del follow
                // the same route only when HTML change tracking is on and IsRelevantTextNode
                // accepts the node.
                ProcessChildNodes(node, true);
                break;
            case "ins":
                if (bodyRegions.Document.HTMLTrackChanges && IsRelevantTextNode(node))
                {
                    ProcessChildNodes(node, true);
                    break;
                }

                ImportInlineElement(node);
                break;
            case "s":
                ProcessChildNodes(node, false);
                break;
            case "del":
                if (bodyRegions.Document.HTMLTrackChanges && IsRelevantTextNode(node))
                {
                    ProcessChildNodes(node, false);
                    break;
                }

                ImportInlineElement(node);
                break;
            case "textblock":
                {
                    string mode = string.Empty;
                    XmlElement element = node as XmlElement;

                    if (element != null)
                    {
                        mode = element.GetAttribute("attribute01");
                    }

                    // The node is imported as a comment only when custom comments are enabled and
                    // attribute01 equals "DoNotProcess"; otherwise it is imported as a normal
                    // inline element.
                    if (bodyRegions.Document.HTMLCustomComment && !string.IsNullOrEmpty(mode) && mode == "DoNotProcess")
                    {
                        ImportCommentElement(node);
                        break;
                    }

                    ImportInlineElement(node);
                    break;
                }
            case "element18":
                InsertHorizontalRule(node);
                break;
            default:
                ImportInlineElement(node);
                break;
        }
    }

    /// <summary>
    /// Builds a centered, gray-filled, unstroked inline rectangle marked as a standard horizontal
    /// rule, then lets ApplyHorizontalRule adjust it from the node.
    /// </summary>
    private void InsertHorizontalRule(XmlNode node)
    {
        CurrentShape = new ShapeObject(bodyRegions.Document, ShapeType.Rectangle);
        CurrentShape.HorizontalRule.ParagraphAlignment = ShapeHorizontalAlignment.Center;
        CurrentShape.HorizontalRule.FromWordArt = true;
        CurrentShape.HorizontalRule.IsStandardHR = true;
        CurrentShape.Stroke.On = false;
        CurrentShape.TextWrappingStyle = TextWrappingStyle.Inline;
        CurrentShape.FillColor = Color.Gray;
        ApplyHorizontalRule(CurrentShape, node);
        // If the current paragraph already has content, a new paragraph is started so that the
        // rule does not share a line with that content.
        if (GetOrCreateParagraph().ChildObjects.Count > 0)
        {
            StartParagraph();
        }

        GetOrCreateParagraph().AddFloatingItem(CurrentShape);
        // Both fields are cleared so that the following content opens a new paragraph and no later
        // code sees this shape as current.
        currentParagraph = null;
        CurrentShape = null;
    }
}
