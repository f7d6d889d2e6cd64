/*
 * Imports HTML by walking parsed XML nodes and turning them into paragraphs, text ranges and
 * bookmarks in the target document, and by stripping repeated wrappers of a named tag out of raw
 * markup. ConvertNodes walks a node list: text nodes go to ConvertNode, elements to ImportNode,
 * and some whitespace is appended as text. ConvertNode uses IsBlockElement, HasLeadingBreak,
 * NormalizeText and TrimLeadingWhitespace to decide paragraph breaks, indentation and the final
 * string. The methods share importer state, including the list style stack, listLevel,
 * indentLevel, StyleFlagStack, currentState, pendingBreak and the active context.
 */
using System;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

 internal partial class HtmlDocumentImporter : IDisposable
    {
        #region Methods
        /// <summary>
        /// Repeatedly cuts the opening and closing markers of tagName out of text and returns what
        /// is left. Attributes from each removed opening are merged into attributes, and for one
        /// specific tag name the enclosed text is also gathered into innerContent. Each pass
        /// rebuilds the remaining text in strTemp and feeds it back into the next pass, so the loop
        /// ends only once no marker is left.
        /// </summary>
        private string ExtractSegment(string text, string tagName, ref string attributes, ref string innerContent)
        {
            string strCurrent = null;
            int intIndex = 0;
            int index = 0;
            string strTemp = string.Empty;
            // The markers are compared against lowercased text, so they can match only when
            // tagName is already lowercase.
            string strType = ColumnCollection.b("", 18) + tagName + ColumnCollection.b("", 18);
            string strEndType = ColumnCollection.b("", 18) + tagName + ColumnCollection.b("", 18);
            string typeEnd = ColumnCollection.b("", 18) + tagName;

            strCurrent = text;
            while (true)
            {
                // The text rebuilt by the previous pass becomes the input for this one.
                if (!string.IsNullOrEmpty(strTemp))
                {
                    strCurrent = strTemp;
                    strTemp = string.Empty;
                }
                // These two early returns give back the input unchanged when the opening markers
                // are absent or when the closing marker is absent.
                if (!strCurrent.ToLower().Contains(strType) && !strCurrent.ToLower().Contains(strEndType))
                {
                    return strCurrent;
                }
                if (!strCurrent.ToLower().Contains(typeEnd))
                {
                    return strCurrent;
                }

                // The first opening marker wins, and the second form is tried only if it is
                // missing. The index is the marker length minus one, so with a match at 10 and a
                // 4-character marker the cut falls at 13, on the marker's last character.
                intIndex = strCurrent.ToLower().IndexOf(strType);
                if (intIndex < 0)
                {
                    index = strEndType.Length - 1;
                    intIndex = strCurrent.ToLower().IndexOf(strEndType);
                }
                else
                {
                    index = strType.Length - 1;
                }

                if (intIndex >= 0)
                {
                    // Text before the marker is kept, and strCurrent resumes at intIndex + index,
                    // because the length of that prefix is just intIndex + index.
                    strTemp += strCurrent.Substring(0, intIndex);
                    strCurrent = strCurrent.Substring(strCurrent.Substring(0, intIndex + index).Length);
                    // The first set of attributes is taken verbatim up to the delimiter. If the
                    // delimiter is missing, IndexOf gives -1 and Substring throws.
                    if (string.IsNullOrEmpty(attributes))
                    {
                        attributes = strCurrent.Substring(0, strCurrent.IndexOf(ColumnCollection.b("", 18))).Trim();
                    }
                    else
                    {
                        string strQuery = strCurrent.Substring(0, strCurrent.IndexOf(ColumnCollection.b("", 18)));
                        XmlDocument doc = new XmlDocument();
                        // Later attribute sets are parsed by wrapping them in a throwaway element.
                        // LoadXml throws XmlException if the attribute text is not well-formed
                        // XML.
                        doc.LoadXml(ColumnCollection.b("", 18) + tagName + ColumnCollection.b("", 18) + strQuery + ColumnCollection.b("", 18) + tagName + ColumnCollection.b("", 18));
                        foreach (XmlAttribute att in doc.ChildNodes[0].Attributes)
                        {
                            // The check is a case-insensitive substring test on the whole
                            // accumulated string, so a name that appears anywhere inside it, even
                            // inside a value, is skipped.
                            if (attributes.ToLower().Contains(att.Name.ToLower()))
                            {
                                continue;
                            }

                            attributes = attributes + ColumnCollection.b("", 18) + att.Name + ColumnCollection.b("", 18) + att.Value + ColumnCollection.b("", 18);
                        }
                    }
                    // Skips past the delimiter that ends the opening marker.
                    strCurrent = strCurrent.Substring(strCurrent.IndexOf(ColumnCollection.b("", 18)) + 1);
                }

                // Text up to the closing marker goes to innerContent only for the one tag name
                // checked below, and otherwise back into the rebuilt text.
                intIndex = strCurrent.ToLower().IndexOf(typeEnd);
                if (intIndex >= 0)
                {
                    if (tagName == ColumnCollection.b("", 18))
                    {
                        innerContent = innerContent + strCurrent.Substring(0, intIndex);
                    }
                    else
                    {
                        strTemp += strCurrent.Substring(0, intIndex);
                    }
                    // Drops the closing marker, then everything up to and including the next
                    // delimiter character.
                    strCurrent = strCurrent.Substring(strCurrent.Substring(0, intIndex + typeEnd.Length).Length);
                    strCurrent = strCurrent.Substring(strCurrent.IndexOf(ColumnCollection.b("", 18)) + 1);
                }
                strTemp += strCurrent;

                // Returns only when the rebuilt text holds no opening or closing marker at all.
                if (!strTemp.ToLower().Contains(strType)
                    && !strTemp.ToLower().Contains(strEndType)
                    && !strTemp.ToLower().Contains(typeEnd))
                {
                    return strTemp;
                }
            }
        }
   
        /// <summary>
        /// Dispatches each child by node type. prev records every child, including whitespace and
        /// other node types, so ConvertNode sees the immediately preceding sibling.
        /// </summary>
        private void ConvertNodes(XmlNodeList nodes)
        {
            string strTemp = null;
            XmlNode prev = null;
            WelriTec.Interface.ITextRange text;
            foreach (XmlNode child in nodes)
            {
                if (child.NodeType == XmlNodeType.Text)
                {
                    ConvertNode(child, prev);
                }
                else if (child.NodeType == XmlNodeType.Element)
                {
                    ImportNode(child);
                    strTemp = child.OuterXml;
                    // The last five lowercased characters of the element's outer XML are matched
                    // against closing markers. A match ends one list level, but only while the
                    // list style stack is non-empty, so listLevel and the stack stay in step and a
                    // stray closing tag cannot pop an empty stack.
                    if (strTemp.Length >= 5)
                    {
                        string endT = strTemp.Substring(strTemp.Length - 5, 5).ToLower();
                        if (EnsureListStyleStack().Count > 0)
                        {
                            if (endT == ColumnCollection.b("", 5) || endT == ColumnCollection.b("", 5))
                            {
                                listLevel--;
                                EnsureListStyleStack().Pop();
                            }
                        }
                    }
                }
                else if (child.NodeType == XmlNodeType.Whitespace)
                {
                    // Only whitespace equal to one exact string is kept as formatted text, and all
                    // other whitespace is dropped.
                    if (child.Value == ColumnCollection.b("", 5))
                    {
                        text = GetOrCreateParagraph().AppendText(ColumnCollection.b("", 5));
                        ApplyCharacterFormat(text);
                    }
                }
                prev = child;
            }
        }

        /// <summary>
        /// Appends one text node to the current paragraph or to the active context. Before that it
        /// applies the pending paragraph breaks and indents, wraps the text in a bookmark when the
        /// parent carries the bookmark attribute, and normalizes the string.
        /// </summary>
        private void ConvertNode(XmlNode node, XmlNode previous)
        {
            string key = null;
            string value = null;
            // Inside a nested block, a matching parent starts a new paragraph indented 36 per
            // indentLevel, added to the existing indent, so level 2 adds 72.
            if (inNestedBlock)
            {
                if (node.ParentNode.LocalName.ToLower() == ColumnCollection.b("", 5)
                    || (node.ParentNode.LocalName.ToLower() == ColumnCollection.b("", 5) && HasLeadingBreak(node.ParentNode)))
                {
                    ApplyParagraphFormat2();
                    GetOrCreateParagraph().Format.LeftIndent += indentLevel * 36;
                }
            }

            if (IsBlockElement(previous))
            {
                ApplyParagraphFormat2();
            }

            // The bookmark name comes from the parent element, and a non-empty name brackets the
            // appended text with a bookmark start and end.
            key = this.GetAttributeValue(node.ParentNode, ColumnCollection.b("", 5));
            if (key != string.Empty)
            {
                GetOrCreateParagraph().AppendBookmarkStart(key);
            }

            value = node.InnerText;
            // Unless content is being skipped, line breaks become spaces and markupPattern matches
            // are replaced. NormalizeText runs in both cases.
            if (!SkipContent)
            {
                value = value.Replace('\n', ' ').Replace('\r', ' ');
                if (value != ColumnCollection.b("", 5))
                {
                    value = markupPattern.Replace(value, ColumnCollection.b("", 5));
                }
            }
            value = NormalizeText(value);

            if (currentState != null)
            {
                // Estimates the height the text needs. For example, 20 characters at font size 10
                // give a width of 200. Divided by a Columns() value of 150, that rounds up to 2
                // lines, so the height is 2 * 10 = 20. The spacing is only ever raised to this
                // value, never lowered, and the cast to short wraps above 32767.
                float strWidth = value.Length * currentState.FontSize();
                int lineCnt = (int)System.Math.Ceiling(strWidth / currentState.Columns());
                short sign = (short)(lineCnt * currentState.FontSize());
                if (ShouldFlush && currentState.ColumnSpacing() < sign)
                {
                    currentState.ColumnSpacing(sign);
                }
            }

            value = this.TrimLeadingWhitespace(value, GetOrCreateParagraph());

            // The indent is set to 36 per flag, so 2 flags give 72. This replaces the current
            // indent rather than adding to it, and it applies only one level deeper than the table
            // stack or right after one of two named siblings.
            if (StyleFlagStack.Count > 0)
            {
                if (StyleFlagStack.Count == TableStateStack.Count + 1
                    || (previous != null && (previous.Name == ColumnCollection.b("", 5) || previous.Name == ColumnCollection.b("", 5))))
                {
                    GetOrCreateParagraph().Format.LeftIndent = StyleFlagStack.Count * 36f;
                }
            }

            // With an active context the text goes into it, or into its ᜁ() object when a region
            // is active. Both paths return before the bookmark end step, so a bookmark started
            // above is not closed here.
            if (IsContextActive)
            {
                if (IsRegionActive)
                {
                    this.ActiveContext.ᜁ().Text = value;
                    ApplyCharacterFormat((ITextRange)this.ActiveContext.ᜁ());
                    return;
                }
                this.ActiveContext.Text = value;
                ApplyCharacterFormat((ITextRange)this.ActiveContext);
                GetOrCreateParagraph().Items.Add(this.ActiveContext);
                return;
            }

            // A first child of one parent type is appended directly. Other text may first trigger
            // a paragraph break and a paragraph style, depending on the parent name.
            if (node.ParentNode.LocalName == ColumnCollection.b("", 5) && node.PreviousSibling == null)
            {
                ITextRange range = GetOrCreateParagraph().AppendText(value);
                ApplyCharacterFormat(range);
            }
            else
            {
                if (node.ParentNode.LocalName == ColumnCollection.b("", 5) && pendingBreak)
                {
                    ApplyParagraphFormat2();
                    pendingBreak = true;
                }
                if (node.ParentNode.LocalName == ColumnCollection.b("", 5))
                {
                    ApplyParagraphStyle();
                }
                ITextRange tr = GetOrCreateParagraph().AppendText(value);
                ApplyCharacterFormat(tr);
            }

            if (key != string.Empty)
            {
                GetOrCreateParagraph().AppendBookmarkEnd(key);
            }
        }

        /// <summary>
        /// Replaces four markers in order, the first two with a non-breaking space and the last two
        /// with '&lt;' and '&gt;'.
        /// </summary>
        private string NormalizeText(string value)
        {
            value = value.Replace(ColumnCollection.b("", 3), ('\u00A0').ToString()).Replace(
                ColumnCollection.b("", 3), ('\u00A0').ToString()).Replace(
                ColumnCollection.b("", 3), ('<').ToString()).Replace(
                ColumnCollection.b("", 3), ('>').ToString());
            return value;
        }
        /// <summary>
        /// Returns true when the node's lowercased local name matches any of thirteen names. A null
        /// node, such as the first child having no previous sibling, returns false.
        /// </summary>
        private bool IsBlockElement(XmlNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            if (node.LocalName.ToLower() == ColumnCollection.b("", 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false unless the node's parent has the expected local name. Otherwise it returns
        /// true only when every earlier sibling's Name, compared case-sensitively, matches one of
        /// two names, so a node with no earlier siblings returns true.
        /// </summary>
        private bool HasLeadingBreak(XmlNode node)
        {
            if (node.ParentNode.LocalName.ToLower() != ColumnCollection.b("", 14))
            {
                return false;
            }
            while (node.PreviousSibling != null)
            {
                if (node.PreviousSibling.Name != ColumnCollection.b("", 14)
                    && node.PreviousSibling.Name != ColumnCollection.b("", 14))
                {
                    return false;
                }
                node = node.PreviousSibling;
            }
            return true;
        }

        /// <summary>
        /// Strips leading whitespace only from text that starts with the given prefix, and only at
        /// a line start: just after a Break, or in a paragraph that has no text yet. TrimStart with
        /// an empty array removes all leading white-space characters.
        /// </summary>
        private string TrimLeadingWhitespace(string text, Paragraph paragraph)
        {
            if (!text.StartsWith(ColumnCollection.b("", 5)))
            {
                return text;
            }
            if ((paragraph.ChildObjects.LastItem != null) && (paragraph.ChildObjects.LastItem.DocumentObjectType == DocumentObjectType.Break))
            {
                text = text.TrimStart(new char[0]);
                return text;
            }
            if ((paragraph.Text == null) || (paragraph.Text == ""))
            {
                text = text.TrimStart(new char[0]);
                return text;
            }
            return text;
        }
        #endregion
    }
