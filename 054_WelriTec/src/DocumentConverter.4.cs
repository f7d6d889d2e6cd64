/*
 * Unwinds converter state when a group ends. ConvertContent pops the per-group stacks pushed
 * elsewhere, which restores saved formats, flags, the code page, builders and property bags. It
 * also finishes any construct whose own depth stack has just emptied. Such constructs include
 * bookmarks and permissions appended to the current paragraph, OLE objects emitted with their
 * pictures, tables and inline bodies closed, field trees assembled from nested FieldNode contexts,
 * and shapes reattached to their groups. Many blocks compare a popped entry with the result of
 * BookmarkStart.b called with key 3, and the order matters because later blocks read state that
 * earlier blocks restore or leave in place.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;

internal partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// Each call must pair with the pushes made when the group opened. LevelStack, PropertyBagStack
    /// and several others are popped without a count check, so each of them needs a matching entry.
    /// </summary>
    private void ConvertContent()
    {
        // key is the only second argument passed to BookmarkStart.b throughout the method, and
        // each comparison below matches against the result of that call.
        int key = 3;

        // Each group-scoped value is restored only if its stack has an entry, so a group that
        // pushed nothing leaves the current value unchanged.
        if (ProtectionStack.Count > 0)
        {
            applyOutline = ProtectionStack.Pop();
        }
        if (applyInside)
        {
            applyInside = false;
        }
        // Break requests are cleared at every group end, whether or not the group that closed set
        // them.
        isBreakPending = false;
        isPageBreakPending = false;
        if (ParagraphFormatStack.Count > 0)
        {
            defaultFormat = ParagraphFormatStack.Pop();
        }

        // After popping one level, the text gathered in CurrentText is stored only while an outer
        // level remains. If the text ends with the matched suffix, its last character is removed
        // first.
        if (flagStack != null && flagStack.Count > 0)
        {
            flagStack.Pop();
            if (FontNames == null)
            {
                FontNames = new Dictionary<int, string>();
            }
            if (flagStack.Count > 0)
            {
                string name;
                if (CurrentText.EndsWith(BookmarkStart.b("", key)))
                {
                    name = CurrentText.Substring(0, CurrentText.Length - 1);
                }
                else
                {
                    name = CurrentText;
                }
                // Keys are taken from the current count, so a dictionary holding 2 entries gets
                // the new name under key 2.
                FontNames.Add(FontNames.Count, name);
                CurrentText = string.Empty;
            }
        }

        // HiddenStack is popped before the bookmark checks, so those checks see the hidden flag of
        // the enclosing group rather than the group that just closed.
        if (HiddenStack.Count > 0)
        {
            HiddenStack.Pop();
        }

        // At most one of bookmark start or bookmark end is emitted per call. Both paths clear
        // PendingFieldResult, even when hidden text suppresses the append.
        if (isPendingParagraph)
        {
            isPendingParagraph = false;
            if ((HiddenStack.Count == 0 || !HiddenStack.Peek()) && !string.IsNullOrEmpty(PendingFieldResult))
            {
                GetCurrentParagraph().AppendBookmarkStart(PendingFieldResult);
            }
            PendingFieldResult = null;
        }
        else if (isInBookmark)
        {
            isInBookmark = false;
            if ((HiddenStack.Count == 0 || !HiddenStack.Peek()) && !string.IsNullOrEmpty(PendingFieldResult))
            {
                GetCurrentParagraph().AppendBookmarkEnd(PendingFieldResult);
            }
            PendingFieldResult = null;
        }

        // Permission start and end are checked independently but share PendingFieldCode. When both
        // flags are set, only the start receives the code, because the code is nulled before the
        // end check.
        if (isPendingList)
        {
            isPendingList = false;
            if (!string.IsNullOrEmpty(PendingFieldCode))
            {
                GetCurrentParagraph().AppendPermStart(PendingFieldCode);
            }
            PendingFieldCode = null;
        }
        if (isPendingBreak)
        {
            isPendingBreak = false;
            if (!string.IsNullOrEmpty(PendingFieldCode))
            {
                GetCurrentParagraph().AppendPermEnd(PendingFieldCode);
            }
            PendingFieldCode = null;
        }

        if (textStack != null && textStack.Count > 0)
        {
            textStack.Pop();
        }
        if (NestedFlags != null && NestedFlags.Count > 0)
        {
            IsNested = NestedFlags.Pop();
        }

        // When the popped unit name matches, the text collected in CurrentUnit is handed to the
        // parser context, if one exists, and then reset.
        if (isNoBreak && UnitStack != null && UnitStack.Count > 0)
        {
            string unit = UnitStack.Pop();
            if (unit.Equals(BookmarkStart.b("", key)))
            {
                isNoBreak = false;
                if (CurrentParserContext != null)
                {
                    CurrentParserContext.SetUnit(CurrentUnit);
                }
                CurrentUnit = string.Empty;
            }
        }

        if (DrawingStack.Count > 0)
        {
            breakKind = DrawingStack.Pop();
        }

        // Once the matching entry is popped, footerStack is set to null, so this block is skipped
        // on later calls while it stays null. LastValue becomes the OLE object's type.
        if (isCompleted && isDefaultFont && footerStack != null && footerStack.Count > 0)
        {
            string footer = footerStack.Pop();
            if (footer.Equals(BookmarkStart.b("", key)))
            {
                isDefaultFont = false;
                footerStack = null;
                if (oleObject != null)
                {
                    oleObject.ObjectType = LastValue;
                    LastValue = string.Empty;
                }
            }
        }

        // When ValueStack empties, the OLE object is appended with its picture. The picture then
        // goes between a field separator and a field end, which gives the object field its
        // displayed result.
        if (isCompleted && ValueStack != null && ValueStack.Count > 0)
        {
            ValueStack.Pop();
            if (ValueStack.Count == 0)
            {
                isCompleted = false;
                oleObject.SetOlePicture(currentPicture as DocPicture);
                AppendItem(oleObject);
                if (currentPicture != null)
                {
                    GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldSeparator);
                    AppendItem(currentPicture as DocPicture);
                    GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldEnd);
                }
                oleObject = null;
                currentPicture = null;
            }
        }

        // columnCount is kept equal to the number of entries in the restored ColorTable.
        if (ColorTableStack != null && ColorTableStack.Count > 0)
        {
            ColorTable = ColorTableStack.Pop();
            columnCount = ColorTable.Count;
        }

        Lexer.Update(RtfTokenType.GroupEnd);
        if (IndentStack.Count > 0)
        {
            IndentStack.Pop();
        }
        // charOffset restarts for the outer group, and the code page is restored from LevelStack.
        charOffset = 0;
        SetCodePage(LevelStack.Pop());

        // StyleNameStack tracks the depth of the pending-text destination. At zero, the deferred
        // paragraph and run formats are applied, savedParagraph becomes current again, and parsing
        // returns to Normal.
        if (IsTextPending())
        {
            StyleNameStack.Pop();
            if (StyleNameStack.Count == 0)
            {
                hasPendingText = false;
                hasDeferredAnchor = false;
                if (hasPendingRun)
                {
                    hasPendingRun = false;
                    CopyParagraphFormat(GetCurrentParagraph().Format, newParagraphFormat);
                    ApplyRunFormat(characterFormat, CurrentBuilder);
                    currentParagraph = savedParagraph;
                }
                IsInlineMode = false;
                IsBulletMode = false;
                SetState(ParseState.Normal);
            }
        }

        // ListNameStack is popped only when it has entries, but hasPendingParagraph is cleared
        // whenever the stack is empty, so a close with nothing to pop still ends the mode.
        if (hasPendingParagraph || isInTextbox)
        {
            if (ListNameStack.Count > 0)
            {
                ListNameStack.Pop();
            }
            if (ListNameStack.Count == 0)
            {
                hasPendingParagraph = false;
            }
        }

        // If KeywordStack is already empty, the flag is dropped instead of popping, which keeps
        // the Pop below from running on an empty stack.
        if (isPendingSection2 && KeywordStack.Count == 0)
        {
            isPendingSection2 = false;
        }
        if (isPendingSection2)
        {
            KeywordStack.Pop();
        }

        // When ShadingNameStack empties, the table is closed unless the content is a footnote.
        // Pending text is then flushed, column tracking and ColorTable are cleared, the cell style
        // is reset, and the paragraph and body are released so the next content starts fresh.
        if (isInColumns || hasPendingBreak)
        {
            ShadingNameStack.Pop();
            if (ShadingNameStack.Count == 0)
            {
                isInColumns = false;
                hasPendingBreak = false;
                if (currentTable != null && !isFootnote)
                {
                    CloseTable(0);
                    isDocumentEnded = false;
                }
                FlushPendingText();
                columnCount = 0;
                columnIndex = 0;
                ColorTable.Clear();
                ApplyCellStyle(new CellStyleState());
                if (currentParagraph != null)
                {
                    ResetParagraph(currentParagraph.Format);
                }
                currentParagraph = null;
                currentBody = null;
            }
        }

        // In Normal state StyleNameStack is popped here as well. A matching entry ends table mode
        // and applies the headers to the current section.
        if (IsTableMode && GetState() == ParseState.Normal)
        {
            string styleName = StyleNameStack.Pop();
            if (styleName == BookmarkStart.b("", key))
            {
                IsTableMode = false;
                ApplySectionHeaders(currentSection as Section);
            }
        }

        // When the inline depth reaches zero, the saved containers are restored: the paragraph,
        // the body (falling back to the section body), the table flags and index, and the table,
        // row and cell. The table, row and cell stacks are popped unconditionally, so they must
        // have been pushed together.
        if (isInline)
        {
            FontStack.Pop();
            if (FontStack.Count == 0)
            {
                isInline = false;
                if (PendingParagraphStack.Count > 0)
                {
                    FlushPendingText();
                    currentParagraph = PendingParagraphStack.Pop();
                    inlinePlaceholder = null;
                }
                if (SavedBodies.Count > 0)
                {
                    currentBody = SavedBodies.Pop();
                }
                else
                {
                    currentBody = GetCurrentSection().Body;
                }
                isInTable = savedIsInTable;
                currentIndex = savedIndex;
                isFootnote = savedIsFootnote;
                isRowOpen = savedIsRowOpen;
                currentTable = TableInterfaceStack.Pop();
                currentRow = RowStack.Pop();
                CurrentCell = CellStack.Pop();
                if (CellFormatHistory.Count > 0)
                {
                    cellFormats = CellFormatHistory.Pop();
                }
            }
        }

        // hasCellSpacing marks field parsing. While it is set, CurrentBuilder is not popped at the
        // end of this method.
        if (hasCellSpacing)
        {
            string language = LanguageStack.Pop();
            if (language == BookmarkStart.b("", key))
            {
                // An empty context receives the pending code text together with
                // CurrentBuilder.Clone(), which keeps code parts and their formats at matching
                // indexes. The image context gets the same treatment for its text.
                if (CurrentParserContext.GetCodeParts().Count == 0)
                {
                    CurrentParserContext.GetCodeParts().Add(pendingPictureData);
                    CurrentParserContext.GetCodeFormats().Add(CurrentBuilder.Clone());
                }
                if (CurrentImageContext.GetTexts().Count == 0)
                {
                    CurrentImageContext.GetTexts().Add(textBuffer);
                    CurrentImageContext.GetFormats().Add(CurrentBuilder.Clone());
                }

                // The image group is attached to the parser context once, then replaced by a fresh
                // FieldGroup. isGroupAdded keeps a later close from attaching it again.
                if (!isGroupAdded)
                {
                    CurrentParserContext.GetChildren().Add(CurrentImageContext);
                    isGroupAdded = true;
                    CurrentImageContext = new FieldGroup();
                    if (LanguageStack.Count > 0 && LanguageStack.Peek() == BookmarkStart.b("", key) && ParserContextStack.Count > 0)
                    {
                        FieldNode parent = ParserContextStack.Pop();
                        parent.GetCodeParts().Add(CurrentParserContext);
                        CurrentParserContext = parent.CreateChild();
                    }
                    // When one context is left on the stack, that root takes the current context
                    // as a child. A TOC root stays pushed and the next child nests under the
                    // current context, while other field types start a sibling from the root.
                    if (ParserContextStack.Count == 1)
                    {
                        FieldNode root = ParserContextStack.Pop();
                        root.GetChildren().Add(CurrentParserContext);
                        if (root.GetFieldType() == FieldType.FieldTOC)
                        {
                            ParserContextStack.Push(root);
                            CurrentParserContext = CurrentParserContext.CreateChild();
                        }
                        else
                        {
                            CurrentParserContext = root.CreateChild();
                        }
                    }
                }
                else if (ParserContextStack.Count > 0)
                {
                    // In the nested case, the popped node is reparented under the next outer
                    // context, which is pushed back, so the stack depth drops by exactly one.
                    FieldNode node = ParserContextStack.Pop();
                    if (LanguageStack.Count > 0 && ParserContextStack.Count > 0)
                    {
                        node.GetChildren().Add(CurrentParserContext);
                        CurrentParserContext = ParserContextStack.Pop();
                        CurrentParserContext.GetChildren().Add(node);
                        ParserContextStack.Push(CurrentParserContext);
                    }
                    if (ParserContextStack.Count == 0)
                    {
                        CurrentParserContext = node;
                    }
                    else
                    {
                        CurrentParserContext = node.CreateChild();
                    }
                }

                if (LanguageStack.Count > 0 && LanguageStack.Peek() == BookmarkStart.b("", key))
                {
                    hasLayout = true;
                }
                else if (LanguageStack.Count > 0 && LanguageStack.Peek() == BookmarkStart.b("", key))
                {
                    hasCaption = true;
                }

                // Once no contexts remain and LanguageStack is empty, the field tree is collected
                // and every field flag and buffer is reset. If LanguageStack still has entries,
                // only hasFieldGroup is cleared.
                if (ParserContextStack.Count == 0)
                {
                    if (LanguageStack.Count == 0)
                    {
                        CollectFieldChildren(CurrentParserContext);
                        if (isPendingSection)
                        {
                            isPendingSection = false;
                            formFieldSource = null;
                        }
                        hasCellSpacing = false;
                        hasCaption = false;
                        hasFieldGroup = false;
                        isGroupAdded = false;
                        IsNested = false;
                        CurrentImageContext.Clear();
                        pendingPictureData = string.Empty;
                        textBuffer = string.Empty;
                    }
                    else
                    {
                        hasFieldGroup = false;
                    }
                }
            }
            else
            {
                // A popped language entry that does not match closes an element instead of
                // completing a field level.
                CloseElement();
            }
        }

        // Peek reads the property bag of the closing group before it is popped near the end of the
        // method, so list numbering uses properties set inside this group.
        Dictionary<string, object> properties = PropertyBagStack.Peek();
        if (isInList && properties != null && properties.ContainsKey(BookmarkStart.b("", key)))
        {
            ApplyListNumbering();
            isInList = false;
        }

        // In ListOverride state, the override at index pendingIndex - 1 is read, so pendingIndex
        // counts from one: a pendingIndex of 1 reads item 0. After either path, currentParagraph
        // is released.
        if (isHyperlink)
        {
            if (levelStack.Count > 0)
            {
                levelStack.Pop();
            }
            if (levelStack.Count == 0)
            {
                if (GetState() == ParseState.ListOverride)
                {
                    ListLevel level = listSource.GetOverrideStyles().GetItem(pendingIndex - 1).OverrideListLevel;
                    CopyParagraphFormat(GetCurrentListLevel().ParagraphFormat, level.ParagraphFormat);
                    ApplyRunFormat(level.CharacterFormat, CurrentBuilder);
                    CopyListLevel(GetCurrentListLevel(), level);
                    ResetParagraph(GetCurrentListLevel().ParagraphFormat);
                }
                else
                {
                    CopyParagraphFormat(GetCurrentParagraph().Format, GetCurrentListLevel().ParagraphFormat);
                    ApplyRunFormat(GetCurrentListLevel().CharacterFormat, CurrentBuilder);
                }
                currentParagraph = null;
                isHyperlink = false;
            }
        }

        // Lexer.Update(false) runs when FontNameStack is found empty, whether or not an entry was
        // removed in this call.
        if (hasPendingText)
        {
            if (FontNameStack.Count > 0)
            {
                FontNameStack.Pop();
            }
            if (FontNameStack.Count == 0)
            {
                hasPendingText = false;
                hasDeferredAnchor = false;
                Lexer.Update(false);
            }
        }

        if (currentTable != null && currentBookmark == BookmarkStart.b("", key))
        {
            ConvertParagraphItems(false);
        }

        if (isInListOverride)
        {
            if (ListOverrideStack.Count > 0)
            {
                ListOverrideStack.Pop();
            }
            if (ListOverrideStack.Count == 0)
            {
                isInListOverride = false;
            }
        }

        // Each matching shape entry either applies the pending property and clears it, closes a
        // textbox and restores the enclosing body, paragraph and flags, or attaches the shape to
        // its parent group.
        if (isFieldOpen)
        {
            if (ShapeNameStack.Count > 0)
            {
                string shapeName = ShapeNameStack.Pop();
                if (shapeName == BookmarkStart.b("", key))
                {
                    ApplyProperty(PendingText, PendingDestination);
                    isLocked = false;
                    isPendingStyle = false;
                    PendingText = string.Empty;
                    PendingDestination = string.Empty;
                }
                else if (shapeName == BookmarkStart.b("", key))
                {
                    if (ShapeNameStack.Count > 0)
                    {
                        ShapeNameStack.Pop();
                    }
                    isInTextbox = false;
                    if (ShapeStack.Count > 0)
                    {
                        // Each attribute gets the accumulated scale divided by group.NumLevel,
                        // minus the shape's own position. For example, scaleX 300 with NumLevel 3
                        // and Left 40 gives 60.
                        currentShape.SetShapeAttribute(4131, scaleX / group.NumLevel - currentShape.Left);
                        currentShape.SetShapeAttribute(4132, scaleY / group.NumLevel - currentShape.Top);
                        group = ShapeStack.Pop() as ShapeGroup;
                        group.ChildObjects.Add(currentShape);
                    }
                    if (BodyContextStack.Count > 0)
                    {
                        currentBody = BodyContextStack.Pop();
                    }
                    if (ParagraphStack.Count > 0)
                    {
                        currentParagraph = ParagraphStack.Pop();
                    }
                    if (FlagStack.Count > 0)
                    {
                        hasPendingParagraph = FlagStack.Pop();
                    }
                    if (ColorTableStack.Count > 0 && innerTextBox != null)
                    {
                        ColorTable = ColorTableStack.Pop();
                        columnCount = ColorTable.Count;
                    }
                }
                else if (shapeName == BookmarkStart.b("", key) && ShapeStack.Count > 0)
                {
                    ShapeGroup parentGroup = ShapeStack.Pop() as ShapeGroup;
                    parentGroup.ChildObjects.Add(currentShape);
                    group = parentGroup;
                }

                // When the shape depth reaches zero, an image shape without bytes, or one with a
                // deferred anchor, copies its layout onto the last picture in the paragraph. All
                // shape state is then cleared.
                if (ShapeNameStack.Count == 0)
                {
                    if (hasTabStops)
                    {
                        ApplyBackground(currentShape);
                    }
                    else if (currentShape != null && ((currentShape.IsImage && !currentShape.HasImageBytes) || hasDeferredAnchor))
                    {
                        DocPicture picture = currentParagraph.ChildObjects.LastItem as DocPicture;
                        if (picture != null)
                        {
                            CopyShapeLayout(currentShape, paragraphTarget);
                            ApplyLayout(picture, paragraphTarget);
                        }
                    }
                    isShapeOpen = false;
                    isFieldOpen = false;
                    IsSkipping = false;
                    hasDeferredAnchor = false;
                    currentShape = null;
                    group = null;
                }
            }
        }
        else if (IsSkipping)
        {
            // While skipping, only a matching TextStack entry ends the skip. A non-matching pop is
            // simply discarded.
            if (TextStack.Count > 0 && TextStack.Pop() == BookmarkStart.b("", key))
            {
                IsSkipping = false;
            }
        }

        if (hasTabStops)
        {
            if (HeaderStack.Count > 0)
            {
                HeaderStack.Pop();
            }
            if (HeaderStack.Count == 0)
            {
                hasTabStops = false;
            }
        }

        // This pop pairs with the Peek above. CurrentBuilder is restored from BuilderStack only
        // when no field is being parsed.
        PropertyBagStack.Pop();
        if (!hasCellSpacing)
        {
            CurrentBuilder = BuilderStack.Pop();
        }

        // A matching entry restores savedListState from BuilderHistory. Otherwise, if the next
        // entry matches and a saved state is needed but absent, one state is created from the
        // current builder, and needsSavedState keeps this from happening a second time.
        if (ParagraphStyleStack.Count > 0)
        {
            string paragraphStyle = ParagraphStyleStack.Pop();
            if (paragraphStyle == BookmarkStart.b("", key) && BuilderHistory.Count > 0)
            {
                savedListState = BuilderHistory.Pop();
            }
            else if (ParagraphStyleStack.Count > 0 && ParagraphStyleStack.Peek() == BookmarkStart.b("", key) && needsSavedState && savedListState == null)
            {
                needsSavedState = false;
                savedListState = CreateBreakFormat();
                CopyCellState(CurrentBuilder, savedListState);
            }
        }

        // A matching group name restores the list table and named styles that were active outside
        // the group, each only when its stack has an entry.
        if (GroupNames != null && GroupNames.Count > 0)
        {
            string groupName = GroupNames.Pop();
            if (groupName == BookmarkStart.b("", key))
            {
                if (NumberedListStack.Count > 0)
                {
                    ListTable = NumberedListStack.Pop();
                }
                if (NamedStyleStack.Count > 0)
                {
                    NamedStyles = NamedStyleStack.Pop();
                }
            }
        }
    }
}
