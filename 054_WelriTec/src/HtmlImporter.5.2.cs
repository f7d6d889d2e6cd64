/*
 * Turns parsed HTML nodes into document paragraphs and formatting by looking up each element's
 * lowercased name in a table of kind numbers and switching on that number. ImportElement is the
 * hub. Containers go back through ProcessChildNodes. Block elements go through
 * ApplyParagraphFormat and ImportBlockContent. Headings go to ApplyParagraphStyle with a point
 * size and a built-in style, and marked content goes to ImportMarkedContent. Formatting state
 * lives on shared stacks (ElementStack, SavedElements, VisibilityStates, HiddenStates) and in
 * currentContext and currentParagraph; many branches record ElementStack.Count before importing
 * children and pop or restore only when the count afterwards matches what they expect.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    /// <summary>
    /// Filled by ImportElement on its first call and then shared by every instance; maps a
    /// lowercased element name to a case number of ImportElement's switch.
    /// </summary>
    private static Dictionary<string, int> elementKinds;

    /// <summary>
    /// Appends a new paragraph to bodyRegions and makes it currentParagraph. It then layers
    /// formatting onto it: the section's div id, then ApplyParagraphFormat2 and
    /// ApplyParagraphStyle. Only while a list item is open and currentContext is set does it also
    /// copy selected values from currentContext.
    /// </summary>
    private void ApplyParagraphFormat()
    {
        ParagraphFormat newParaStyle = null;
        currentParagraph = new Paragraph(bodyRegions.Document);
        bodyRegions.Add(currentParagraph);

        if (CurrentSection() != null)
        {
            // The div id is copied only when no paragraph state or no list state is pushed, or
            // when the top list state is true.
            if (ParagraphStates.Count == 0 || ListStates.Count == 0 || ListStates.Peek())
            {
                currentParagraph.Format.DivId = CurrentSection().GetDivId();
            }
        }

        ApplyParagraphFormat2();
        ApplyParagraphStyle();

        // Outside an open list item, or with no element context, the paragraph keeps only the
        // formatting applied above.
        if (!IsListItemOpen || currentContext == null)
        {
            return;
        }

        newParaStyle = currentParagraph.Format;

        // Each flag number guards one property, so only values currentContext carries overwrite
        // the paragraph format; the rest keep what the earlier steps set.
        if (currentContext.HasFlag(7))
        {
            newParaStyle.BackColor = currentContext.GetHighlightColor();
        }

        if (currentContext.HasFlag(12))
        {
            newParaStyle.LeftIndent = currentContext.GetLeftMargin();
        }

        // Text indent is added to the left indent already present. With flags 12 and 25 both set,
        // a left margin of 36 and a text indent of 18 give 54; with flag 25 alone, 18 is added to
        // whatever indent the earlier steps left.
        if (currentContext.HasFlag(25))
        {
            newParaStyle.LeftIndent += currentContext.GetTextIndent();
        }

        if (currentContext.HasFlag(27))
        {
            newParaStyle.IsBidi = currentContext.GetIsHidden();
        }

        if (currentContext.HasFlag(10))
        {
            newParaStyle.HorizontalAlignment = currentContext.GetAlignment();
        }
    }

    /// <summary>
    /// Applies node formatting, imports the children, and retries the formatting only if the first
    /// attempt returned false, so the second try sees the state left by the children.
    /// ApplyParagraphStyle runs last on whatever paragraph is current after the children.
    /// </summary>
    private void ImportBlockContent(XmlNode xmlNode)
    {
        bool applied = this.TryApplyNodeFormatting(xmlNode);
        this.ProcessChildNodes(xmlNode.ChildNodes);
        if (!applied)
        {
            this.TryApplyNodeFormatting(xmlNode);
        }
        this.ApplyParagraphStyle();
    }

    /// <summary>
    /// Returns true when the lowercased parent name matches and every earlier sibling carries the
    /// compared name too; a node with no previous sibling therefore counts. If the parent does not
    /// match, the final comparison repeats the failed test and yields false.
    /// </summary>
    private bool IsLeadingRun(XmlNode xmlNode)
    {
        if (xmlNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 2))
        {
            // Walks backwards through the siblings. Their names are compared without lowercasing,
            // unlike the parent's, so the first sibling whose exact name differs ends the walk
            // with false.
            while (xmlNode.PreviousSibling != null)
            {
                if (xmlNode.PreviousSibling.Name != ColumnCollection.b("", 2))
                {
                    return false;
                }
                xmlNode = xmlNode.PreviousSibling;
            }
            return true;
        }

        return xmlNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 2);
    }

    /// <summary>
    /// Handles one node by its kind number. Branches that fully handle the node return; any name
    /// missing from the table, and kinds 34 and 36 when their conditions fail, reach
    /// ApplyElementFormat at the end.
    /// </summary>
    private void ImportElement(XmlNode xmlNode)
    {
        string nodeName = xmlNode.Name.ToLower();
        int depth = 0;
        int kind;

        if (nodeName != null)
        {
            // The capacity of 37 matches the kind numbers 0 through 36 added below, one per entry.
            if (elementKinds == null)
            {
                Dictionary<string, int> kinds = new Dictionary<string, int>(37);
                kinds.Add(ColumnCollection.b("", 6), 0);
                kinds.Add(ColumnCollection.b("", 6), 1);
                kinds.Add(ColumnCollection.b("", 6), 2);
                kinds.Add(ColumnCollection.b("", 6), 3);
                kinds.Add(ColumnCollection.b("", 6), 4);
                kinds.Add(ColumnCollection.b("", 6), 5);
                kinds.Add(ColumnCollection.b("", 6), 6);
                kinds.Add(ColumnCollection.b("", 6), 7);
                kinds.Add(ColumnCollection.b("", 6), 8);
                kinds.Add(ColumnCollection.b("", 6), 9);
                kinds.Add(ColumnCollection.b("", 6), 10);
                kinds.Add(ColumnCollection.b("", 6), 11);
                kinds.Add(ColumnCollection.b("", 6), 12);
                kinds.Add(ColumnCollection.b("", 6), 13);
                kinds.Add(ColumnCollection.b("", 6), 14);
                kinds.Add(ColumnCollection.b("", 6), 15);
                kinds.Add(ColumnCollection.b("", 6), 16);
                kinds.Add(ColumnCollection.b("", 6), 17);
                kinds.Add(ColumnCollection.b("", 6), 18);
                kinds.Add(ColumnCollection.b("", 6), 19);
                kinds.Add(ColumnCollection.b("", 6), 20);
                kinds.Add(ColumnCollection.b("", 6), 21);
                kinds.Add(ColumnCollection.b("", 6), 22);
                kinds.Add(ColumnCollection.b("", 6), 23);
                kinds.Add(ColumnCollection.b("", 6), 24);
                kinds.Add(ColumnCollection.b("", 6), 25);
                kinds.Add(ColumnCollection.b("", 6), 26);
                kinds.Add(ColumnCollection.b("", 6), 27);
                kinds.Add(ColumnCollection.b("", 6), 28);
                kinds.Add(ColumnCollection.b("", 6), 29);
                kinds.Add(ColumnCollection.b("", 6), 30);
                kinds.Add(ColumnCollection.b("", 6), 31);
                kinds.Add(ColumnCollection.b("", 6), 32);
                kinds.Add(ColumnCollection.b("", 6), 33);
                kinds.Add(ColumnCollection.b("", 6), 34);
                kinds.Add(ColumnCollection.b("", 6), 35);
                kinds.Add(ColumnCollection.b("", 6), 36);
                elementKinds = kinds;
            }

            // A name with no entry skips the switch entirely and goes straight to
            // ApplyElementFormat.
            if (elementKinds.TryGetValue(nodeName, out kind))
            {
                ElementContext context;
                switch (kind)
                {
                    // Kinds 0 and 1 add no formatting of their own; only their children are
                    // imported.
                    case 0:
                    case 1:
                        this.ProcessChildNodes(xmlNode.ChildNodes);
                        return;

                    // Kind 2 has two paths. If the inner XML matches the pattern, a marked copy is
                    // imported child by child inside a pushed style. Otherwise the attributes set
                    // alignment and IsHidden, a paragraph is started as the parent name requires,
                    // and spacing and break-character formatting are finalized before the style is
                    // popped.
                    case 2:
                        {
                            string pattern = ColumnCollection.b("", 6);
                            string innerXml = xmlNode.InnerXml;
                            RegisterRowNode(xmlNode);
                            // depth is the stack size before this element's entry; a count of
                            // depth + 1 afterwards means exactly one entry, this element's, is
                            // still on the stack.
                            depth = ElementStack.Count;

                            if (Regex.IsMatch(innerXml, pattern))
                            {
                                // CloneNode(false) copies the element and its attributes but no
                                // children, so the marked inner XML becomes its only content.
                                XmlNode markedNode = xmlNode.CloneNode(false);
                                markedNode.InnerXml = InsertMatchMarkers(innerXml);
                                PushStyle();
                                ElementContext savedContext = currentContext;
                                SavedElements.Push(GetOrCreateCurrentElement());
                                foreach (XmlNode childNode in markedNode.ChildNodes)
                                {
                                    ImportElement(childNode);
                                }

                                // If the children left any other count than depth + 1, the pop is
                                // skipped. currentContext then comes from the top of
                                // SavedElements, or null when it is empty, and the entry saved
                                // here stays in place.
                                if (depth + 1 != ElementStack.Count)
                                {
                                    currentContext = SavedElements.Count > 0 ? SavedElements.Peek() : null;
                                    return;
                                }

                                this.PopStyle(true);
                                SavedElements.Pop();
                                currentContext = savedContext;
                                return;
                            }

                            ElementContext previousContext = currentContext;
                            // currentParagraph is kept only while the top of VisibilityStates is
                            // true, which is the value kinds 3 to 6 push around ProcessParagraph;
                            // otherwise it is cleared.
                            if (VisibilityStates.Count == 0 || !VisibilityStates.Peek())
                            {
                                currentParagraph = null;
                            }

                            // The parent name is read up front for the branch choice below; a node
                            // with no parent gets an empty name.
                            string parentNodeName = xmlNode.ParentNode != null ? xmlNode.ParentNode.Name.ToLower() : string.Empty;
                            bool converted = ConvertXmlValue(xmlNode);

                            // Only two attribute names are acted on. The first sets alignment. The
                            // second sets IsHidden to true or false by its lowercased value, and
                            // any other value leaves the setting unchanged.
                            foreach (XmlAttribute attribute in xmlNode.Attributes)
                            {
                                string attributeName = attribute.LocalName.ToLower();
                                if (attributeName == null)
                                {
                                    continue;
                                }

                                if (attributeName == ColumnCollection.b("", 6))
                                {
                                    GetOrCreateCurrentElement().SetAlignment(ParseHorizontalAlignment(attribute.Value));
                                }
                                else if (attributeName == ColumnCollection.b("", 6))
                                {
                                    if (attribute.Value.ToLower() == ColumnCollection.b("", 6))
                                    {
                                        GetOrCreateCurrentElement().SetIsHidden(true);
                                    }
                                    else if (attribute.Value.ToLower() == ColumnCollection.b("", 6))
                                    {
                                        GetOrCreateCurrentElement().SetIsHidden(false);
                                    }
                                }
                            }

                            // A style entry is pushed here only when ConvertXmlValue returned
                            // false, with empty borders and cleared cell and row keys; the depth +
                            // 1 check below expects one entry for this element whichever path ran.
                            if (!converted)
                            {
                                PushStyle();
                                GetOrCreateCurrentElement().Borders = new BorderSettings(null);
                                GetOrCreateCurrentElement().ResetCellKeys();
                                GetOrCreateCurrentElement().ResetRowKeys();
                            }

                            // A clone of the current element, with its cell and row keys cleared,
                            // is saved; the early return below restores currentContext from this
                            // saved entry.
                            SavedElements.Push(GetOrCreateCurrentElement().Clone());
                            SavedElements.Peek().ResetCellKeys();
                            SavedElements.Peek().ResetRowKeys();

                            // The parent name picks how the block starts. Under the first compared
                            // parent, block content is imported without creating a paragraph here.
                            // Under the second, only node formatting and children are imported,
                            // with no ApplyParagraphStyle. Any other parent gets a new paragraph
                            // first.
                            if (parentNodeName == ColumnCollection.b("", 6))
                            {
                                ImportBlockContent(xmlNode);
                            }
                            else if (parentNodeName == ColumnCollection.b("", 6))
                            {
                                TryApplyNodeFormatting(xmlNode);
                                this.ProcessChildNodes(xmlNode.ChildNodes);
                            }
                            else
                            {
                                ApplyParagraphFormat();
                                ImportBlockContent(xmlNode);
                            }

                            if (depth + 1 != ElementStack.Count)
                            {
                                currentContext = SavedElements.Count > 0 ? SavedElements.Peek() : null;
                                return;
                            }

                            // When the element lacks flag 11, the paragraph's spacing before is
                            // set to auto; the next check does the same for spacing after with
                            // flag 13.
                            if (!GetOrCreateCurrentElement().HasFlag(11) && currentParagraph != null)
                            {
                                currentParagraph.Format.IsSpacingBeforeAuto = true;
                            }

                            if (!GetOrCreateCurrentElement().HasFlag(13) && currentParagraph != null)
                            {
                                currentParagraph.Format.IsSpacingAfterAuto = true;
                            }

                            if (currentParagraph != null)
                            {
                                // The element's character properties are copied onto the
                                // paragraph's break character format as well as its content.
                                this.CopyCharacterProperties(GetOrCreateCurrentElement(), currentParagraph.BreakCharacterFormat);
                            }

                            // The pushed style and saved element are popped and the prior context
                            // restored, so the next sibling sees the state from before this
                            // element; currentParagraph is cleared.
                            this.PopStyle(true);
                            SavedElements.Pop();
                            currentContext = previousContext;
                            currentParagraph = null;
                            return;
                        }

                    // Kinds 3 to 6 push true on VisibilityStates around ProcessParagraph, so kind
                    // 2 children keep the current paragraph. PopStyle gets true only when
                    // ConvertXmlValue succeeded and the stack is back at its recorded size.
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        {
                            bool converted = ConvertXmlValue(xmlNode);
                            depth = ElementStack.Count;
                            VisibilityStates.Push(true);
                            ProcessParagraph(xmlNode);
                            this.PopStyle(converted && depth == ElementStack.Count);
                            VisibilityStates.Pop();
                            currentParagraph = null;
                            return;
                        }

                    case 7:
                        // currentParagraph is cleared only when it already holds child objects; an
                        // empty paragraph stays current for this node's content.
                        if (currentParagraph != null && currentParagraph.ChildObjects.Count > 0)
                        {
                            currentParagraph = null;
                        }
                        ProcessNode(xmlNode);
                        this.ProcessChildNodes(xmlNode.ChildNodes);
                        EndParagraphContext();
                        return;

                    case 8:
                        RegisterRowNode(xmlNode);
                        currentParagraph = null;
                        ProcessElementContext(xmlNode);
                        depth = ElementStack.Count;
                        this.ProcessChildNodes(xmlNode.ChildNodes);
                        // After the children, if the top of HiddenStates is true and the stack
                        // size is unchanged, RestoreContext runs and HiddenStates is left alone.
                        // In every other case its top is popped.
                        if (HiddenStates.Peek() && depth == ElementStack.Count)
                        {
                            RestoreContext();
                            return;
                        }
                        HiddenStates.Pop();
                        return;

                    // Kinds 9 to 15 map to Heading1 through Heading7 with sizes 24, 18, 15, 12, 9,
                    // 6.5 and 12. Kind 15 alone passes false as the fifth argument.
                    case 9:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 24f, BuiltinStyle.Heading1, xmlNode, true, false);
                        return;

                    case 10:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 18f, BuiltinStyle.Heading2, xmlNode, true, false);
                        return;

                    case 11:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 15f, BuiltinStyle.Heading3, xmlNode, true, false);
                        return;

                    case 12:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 12f, BuiltinStyle.Heading4, xmlNode, true, false);
                        return;

                    case 13:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 9f, BuiltinStyle.Heading5, xmlNode, true, false);
                        return;

                    case 14:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 6.5f, BuiltinStyle.Heading6, xmlNode, true, false);
                        return;

                    case 15:
                        context = ParseStyleNode(xmlNode);
                        this.ApplyParagraphStyle(context, 12f, BuiltinStyle.Heading7, xmlNode, false, false);
                        return;

                    case 16:
                        // Open fields are ended before the table state is saved and the node
                        // converted.
                        if (fieldStack.Count > 0)
                        {
                            for (int i = 0; i < fieldStack.Count; i++)
                            {
                                EndField();
                            }
                        }
                        SaveTableState();
                        ConvertNode(xmlNode);
                        return;

                    // Kinds 17 to 25 each pass the node to a single handler and return without
                    // further formatting.
                    case 17:
                        ProcessRowNode(xmlNode);
                        return;

                    case 18:
                    case 19:
                        ProcessCellNode(xmlNode);
                        return;

                    case 20:
                    case 21:
                    case 22:
                        ProcessNestedTable(xmlNode);
                        return;

                    case 23:
                        CollectRowAttributes(xmlNode);
                        return;

                    case 24:
                        ReadTableAttributes(xmlNode);
                        return;

                    case 25:
                        ImportCaption(xmlNode);
                        return;

                    case 26:
                        context = ParseStyleNode(xmlNode);
                        InsertImage(xmlNode);
                        // PopStyle gets true whatever the stack size, unlike kind 27, which passes
                        // whether the size is unchanged after ConvertHyperlink.
                        this.PopStyle(true);
                        return;

                    case 27:
                        context = ParseStyleNode(xmlNode);
                        depth = ElementStack.Count;
                        ConvertHyperlink(xmlNode);
                        this.PopStyle(depth == ElementStack.Count);
                        return;

                    case 28:
                        ProcessBreakElement(xmlNode);
                        return;

                    case 29:
                        BeginTableRow(xmlNode);
                        this.ProcessChildNodes(xmlNode.ChildNodes);
                        FinishTableRow();
                        return;

                    case 30:
                        // IsSkippingContent and a DocumentWrapper in ResourceCatalog hold only
                        // while the children are imported. Afterwards one ElementStack entry is
                        // popped if any remain, and both are reset.
                        IsSkippingContent = true;
                        ResourceCatalog = new DocumentWrapper(bodyRegions.Document);
                        ParseStyleNode(xmlNode);
                        this.ProcessChildNodes(xmlNode.ChildNodes);
                        if (ElementStack.Count > 0)
                        {
                            ElementStack.Pop();
                        }
                        IsSkippingContent = false;
                        ResourceCatalog = null;
                        return;

                    // Kind 31 imports nothing: neither the node nor its children, and
                    // ApplyElementFormat is not reached.
                    case 31:
                        return;

                    case 32:
                        // mid is true only while the children are imported; an entry is popped
                        // only when the stack is nonempty and its size is unchanged.
                        mid = true;
                        ParseStyleNode(xmlNode);
                        depth = ElementStack.Count;
                        this.ProcessChildNodes(xmlNode.ChildNodes);
                        if (ElementStack.Count > 0 && depth == ElementStack.Count)
                        {
                            ElementStack.Pop();
                        }
                        mid = false;
                        return;

                    // Kinds 33 and 35 always import as marked content, locked or archived
                    // respectively. Kinds 34 and 36 do so only when HTMLTrackChanges is on and
                    // IsInlineWithText holds; otherwise they break out to ApplyElementFormat.
                    case 33:
                        this.ImportMarkedContent(xmlNode, true);
                        return;

                    case 34:
                        if (bodyRegions.Document.HTMLTrackChanges && IsInlineWithText(xmlNode))
                        {
                            this.ImportMarkedContent(xmlNode, true);
                            return;
                        }
                        break;

                    case 35:
                        this.ImportMarkedContent(xmlNode, false);
                        return;

                    case 36:
                        if (bodyRegions.Document.HTMLTrackChanges && IsInlineWithText(xmlNode))
                        {
                            this.ImportMarkedContent(xmlNode, false);
                            return;
                        }
                        break;
                }
            }
        }

        ApplyElementFormat(xmlNode);
    }

    /// <summary>
    /// Sets exactly one of IsLocked and IsArchived on the current element, clearing the other, then
    /// imports the children. The depth is taken after ParseStyleNode, so the pop happens only when
    /// the children left the stack size unchanged.
    /// </summary>
    private void ImportMarkedContent(XmlNode xmlNode, bool isLocked)
    {
        ParseStyleNode(xmlNode);
        if (isLocked)
        {
            GetOrCreateCurrentElement().SetIsLocked(true);
            GetOrCreateCurrentElement().SetIsArchived(false);
        }
        else
        {
            GetOrCreateCurrentElement().SetIsArchived(true);
            GetOrCreateCurrentElement().SetIsLocked(false);
        }

        int depth = ElementStack.Count;
        this.ProcessChildNodes(xmlNode.ChildNodes);
        if (ElementStack.Count > 0 && depth == ElementStack.Count)
        {
            ElementStack.Pop();
        }
    }

    /// <summary>
    /// Returns true when the lowercased parent name matches any of three compared values. Failing
    /// that, it returns true when the nearest matching sibling before the node is a text node, or
    /// else the nearest matching sibling after it.
    /// </summary>
    private bool IsInlineWithText(XmlNode xmlNode)
    {
        if (xmlNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 16))
        {
            return true;
        }

        if (xmlNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 16))
        {
            return true;
        }

        if (xmlNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 16))
        {
            return true;
        }

        // The previous sibling is checked first; FindNextMatchingSibling is called only when that
        // check fails.
        XmlNode previousNode = FindPreviousMatchingSibling(xmlNode);
        if (previousNode != null && previousNode.NodeType == XmlNodeType.Text)
        {
            return true;
        }

        XmlNode nextNode = this.FindNextMatchingSibling(xmlNode);
        return nextNode != null && nextNode.NodeType == XmlNodeType.Text;
    }
}
