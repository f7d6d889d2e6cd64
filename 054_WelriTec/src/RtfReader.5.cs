/*
 * Unwinds the reader's per-group parsing state when an RTF group closes, restoring values saved at
 * group start and finishing constructs whose nesting count has dropped to zero. The single method
 * works through a long series of independent checks. Each one pops the stack that mirrors the
 * group depth of one construct, such as a bookmark, permission range, OLE object, table, footnote,
 * shape, field or list level. When that stack empties, the method emits the finished item into the
 * current paragraph or body and clears the related flags. Several stacks (code page, property,
 * cell state) are popped unconditionally, so every group opening must have pushed exactly one
 * entry onto each of them.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Runs once per closing group. The checks are ordered so that saved-flag and formatting stacks
    /// are restored before the constructs that read them are completed. The property stack is only
    /// peeked near the end and popped afterwards, so it stays available to the list-level check.
    /// </summary>
    private void RunStateMachine()
    {
        // The same key is passed to every BookmarkStart.b lookup in this method.
        int Id = 17;

        if (escapeFlagStack.Count > 0)
        {
            // Restores the defaults flag that was in force in the enclosing group.
            applyDefaults = escapeFlagStack.Pop();
        }
        applyOutline = false;
        isFirstRun = false;
        isVerticalMerge = false;
        if (paragraphFormatStack.Count > 0)
        {
            paragraphFormat = paragraphFormatStack.Pop();
        }

        // The font-name dictionary is created lazily. A name is recorded only when another entry
        // is still on boolStack after this pop, that is, while still inside the enclosing table
        // group.
        if (boolStack != null && boolStack.Count > 0)
        {
            boolStack.Pop();
            if (fontNames == null)
            {
                fontNames = new Dictionary<int, string>();
            }
            if (boolStack.Count > 0)
            {
                // When the collected text ends with the marker, its final character is dropped
                // before the name is stored.
                string name = pendingText.EndsWith(BookmarkStart.b("", Id))
                    ? pendingText.Substring(0, pendingText.Length - 1)
                    : pendingText;
                // Keys are assigned sequentially from the current count (0, 1, 2, …), so each new
                // name gets the next free index.
                fontNames.Add(fontNames.Count, name);
                pendingText = string.Empty;
            }
        }

        if (savedFlagStack.Count > 0)
        {
            // This pop happens before the checks below, so Peek there sees the enclosing group's
            // flag, not this group's.
            savedFlagStack.Pop();
        }

        // Bookmark start and bookmark end collection are exclusive here: only one of the two can
        // be finished per call. In both cases the name is appended only when no enclosing flag is
        // set, and an empty name appends nothing.
        if (isCellMerged)
        {
            isCellMerged = false;
            if (savedFlagStack.Count == 0 || !savedFlagStack.Peek())
            {
                if (!string.IsNullOrEmpty(collectedRawText))
                {
                    GetOrCreateParagraph().AppendBookmarkStart(collectedRawText);
                }
            }
            // Cleared even when nothing was appended, so text from this group cannot leak into the
            // next bookmark.
            collectedRawText = null;
        }
        else if (isCollectingField)
        {
            isCollectingField = false;
            if (savedFlagStack.Count == 0 || !savedFlagStack.Peek())
            {
                if (!string.IsNullOrEmpty(collectedRawText))
                {
                    GetOrCreateParagraph().AppendBookmarkEnd(collectedRawText);
                }
            }
            collectedRawText = null;
        }

        // Unlike the bookmark pair above, the permission start and permission end checks are
        // independent, so both can run in one call. The first one to run clears borderValue for
        // the second.
        if (isFirstCell)
        {
            isFirstCell = false;
            if (!string.IsNullOrEmpty(borderValue))
            {
                GetOrCreateParagraph().AppendPermStart(borderValue);
            }
            borderValue = null;
        }
        if (isCollectingAlt)
        {
            isCollectingAlt = false;
            if (!string.IsNullOrEmpty(borderValue))
            {
                GetOrCreateParagraph().AppendPermEnd(borderValue);
            }
            borderValue = null;
        }

        if (encodedTextStack != null && encodedTextStack.Count > 0)
        {
            encodedTextStack.Pop();
        }
        if (flagStack != null && flagStack.Count > 0)
        {
            inParagraphGroup = flagStack.Pop();
        }

        // The frame's accumulated text is handed to charProps only when the popped name matches
        // the marker. Otherwise the frame stays open and text keeps accumulating.
        if (inFrame && fontTableStack != null && fontTableStack.Count > 0)
        {
            string frameName = fontTableStack.Pop();
            if (frameName.Equals(BookmarkStart.b("", Id)))
            {
                inFrame = false;
                if (charProps != null)
                {
                    charProps.ᜀ(accumulatedText);
                }
                accumulatedText = string.Empty;
            }
        }

        if (lineBreakStack.Count > 0)
        {
            lineBreakClear = lineBreakStack.Pop();
        }

        // When the matching group closes, OLE collection ends, the stack is dropped, and the
        // collected source name becomes the OLE object's type.
        if (isFirstParagraph2 && isOleData && borderNameStack != null && borderNameStack.Count > 0)
        {
            string oleName = borderNameStack.Pop();
            if (oleName.Equals(BookmarkStart.b("", Id)))
            {
                isOleData = false;
                borderNameStack = null;
                if (currentOleObject != null)
                {
                    currentOleObject.ObjectType = currentSourceName;
                    currentSourceName = string.Empty;
                }
            }
        }

        // When the last OLE nesting level closes, the object is appended. If a picture was read,
        // it is wrapped between a field separator and a field end so that it acts as the displayed
        // result.
        if (isFirstParagraph2 && listLevelStack != null && listLevelStack.Count > 0)
        {
            listLevelStack.Pop();
            if (listLevelStack.Count == 0)
            {
                isFirstParagraph2 = false;
                currentOleObject.SetOlePicture(picture as DocPicture);
                AppendItem(currentOleObject);
                if (picture != null)
                {
                    GetOrCreateParagraph().AppendFieldMark(FieldMarkType.FieldSeparator);
                    AppendItem(picture as DocPicture);
                    GetOrCreateParagraph().AppendFieldMark(FieldMarkType.FieldEnd);
                }
                currentOleObject = null;
                picture = null;
            }
        }

        if (cellBordersStack != null && cellBordersStack.Count > 0)
        {
            cellBorders = cellBordersStack.Pop();
            // The index continues after the borders already restored, so the next border added
            // gets the next slot.
            borderIndex = cellBorders.Count;
        }

        tokenizer.ᜀ(RtfTokenType.GroupEnd);
        if (idx.Count > 0)
        {
            idx.Pop();
        }
        // The per-group field counter restarts at zero for the enclosing group.
        fieldIndex = 0;
        // Restores the enclosing group's text encoding. This pop has no count check.
        SetEncoding(codePageStack.Pop());

        // Inside a table-type destination, the name stack tracks its depth. Reaching zero leaves
        // the destination, restores the paragraph saved when a list item was being read, and
        // resets the table type to None.
        if (InTableContext())
        {
            pendingNames.Pop();
            if (pendingNames.Count == 0)
            {
                hasPendingGroup = false;
                isFloating = false;
                if (inListItem)
                {
                    inListItem = false;
                    CopyParagraphFormat(GetOrCreateParagraph().Format, newParagraphFormat);
                    ApplyCharacterFormat(characterFormat, paragraphState);
                    currentParagraph = clonedParagraph;
                }
                inFieldResult = false;
                inDrawing = false;
                SetTableType(RtfTableType.None);
            }
        }

        // Skipping ends once the color-name depth reaches zero. It is also cleared if the stack
        // was already empty.
        if (isSkipping || isNoteRef)
        {
            if (colorNameStack.Count > 0)
            {
                colorNameStack.Pop();
            }
            if (colorNameStack.Count == 0)
            {
                isSkipping = false;
            }
        }

        // The flag is cleared first when the stack is empty, so the pop below never runs on an
        // empty stack.
        if (isImageTypeSet && bookmarkStack2.Count == 0)
        {
            isImageTypeSet = false;
        }
        if (isImageTypeSet)
        {
            bookmarkStack2.Pop();
        }

        // When the last column or row-break group closes, any open table outside a header is
        // ended. The paragraph is attached, and the border, item and shading state is reset so
        // that the next content starts fresh.
        if (hasColumnLayout || hasRowBreak)
        {
            fieldStack.Pop();
            if (fieldStack.Count == 0)
            {
                hasColumnLayout = false;
                hasRowBreak = false;
                if (currentTable != null && !inHeader)
                {
                    EndTable(0);
                    isPendingSectionBreak = false;
                }
                AttachParagraph();
                borderIndex = 0;
                itemIndex2 = 0;
                cellBorders.Clear();
                SetCurrentShading(new CellBorderInfo());
                if (currentParagraph != null)
                {
                    ᜁ(currentParagraph.Format);
                }
                currentParagraph = null;
                currentBody = null;
            }
        }

        // Only outside table destinations: the header/footer group ends when the popped name
        // matches the marker.
        if (inHyperlink && GetTableType() == RtfTableType.None)
        {
            string linkName = pendingNames.Pop();
            if (linkName == BookmarkStart.b("", Id))
            {
                inHyperlink = false;
                ClearHeaderFooters(currentSection as Section);
            }
        }

        // Leaving a footnote restores everything saved on entry: the paragraph, the body (falling
        // back to the section body), the cell and row depths, the header and column flags, and the
        // enclosing table, row and cell. The table, row and cell pops are unconditional.
        if (inPicture)
        {
            footnoteTextStack.Pop();
            if (footnoteTextStack.Count == 0)
            {
                inPicture = false;
                if (currentParagraphStack.Count > 0)
                {
                    AttachParagraph();
                    currentParagraph = currentParagraphStack.Pop();
                    currentFootnote = null;
                }
                if (footnoteBodyStack.Count > 0)
                {
                    currentBody = footnoteBodyStack.Pop();
                }
                else
                {
                    currentBody = GetOrCreateSection().Body;
                }
                itemIndex = cellDepth;
                lastItemIndex = rowDepth;
                inHeader = isCellOpen;
                isColumnPending = isRowOpen;
                currentTable = nestedTableStack.Pop();
                currentRow = rowStack.Pop();
                currentCell = cellStack.Pop();
                if (cellFormatMapStack.Count > 0)
                {
                    cellFormats = cellFormatMapStack.Pop();
                }
            }
        }

        // The field-group nesting is resolved only when the popped code matches the marker. Any
        // other code closes the current field group directly.
        if (ignoreGroup)
        {
            string code = ansiCodeStack.Pop();
            if (code == BookmarkStart.b("", Id))
            {
                // The bookmark name and the image extension are each stored with a clone of the
                // paragraph state only once, when their lists are still empty.
                if (charProps.ᜂ().Count == 0)
                {
                    charProps.ᜂ().Add(collectedBookmark);
                    charProps.ᜄ().Add(paragraphState.Clone2());
                }
                if (fontInfo.ᜀ().Count == 0)
                {
                    fontInfo.ᜀ().Add(imageExtension);
                    fontInfo.ᜁ().Add(paragraphState.Clone2());
                }

                // The first close at this level records fontInfo and sets isCharPending. A later
                // close pops the enclosing FieldGroup instead and, while both stacks are still
                // non-empty, links the popped group and its parent to each other.
                if (isCharPending)
                {
                    if (charPropsStack.Count > 0)
                    {
                        FieldGroup child = charPropsStack.Pop();
                        if (ansiCodeStack.Count > 0 && charPropsStack.Count > 0)
                        {
                            child.ᜋ().Add(charProps);
                            charProps = charPropsStack.Pop();
                            charProps.ᜋ().Add(child);
                            charPropsStack.Push(charProps);
                        }
                        if (charPropsStack.Count != 0)
                        {
                            charProps = child.ᜈ();
                        }
                        else
                        {
                            charProps = child;
                        }
                    }
                }
                else
                {
                    charProps.ᜋ().Add(fontInfo);
                    isCharPending = true;
                    fontInfo = new ValueGroup();
                    if (ansiCodeStack.Count > 0 && ansiCodeStack.Peek() == BookmarkStart.b("", Id) && charPropsStack.Count > 0)
                    {
                        FieldGroup parent = charPropsStack.Pop();
                        parent.ᜂ().Add(charProps);
                        charProps = parent.ᜈ();
                    }
                    // With exactly one group left, this is the root. A TOC root is pushed back, so
                    // the TOC field stays open for the entries that follow it.
                    if (charPropsStack.Count == 1)
                    {
                        FieldGroup root = charPropsStack.Pop();
                        root.ᜋ().Add(charProps);
                        if (root.ᜊ() == FieldType.FieldTOC)
                        {
                            charPropsStack.Push(root);
                            charProps = charProps.ᜈ();
                        }
                        else
                        {
                            charProps = root.ᜈ();
                        }
                    }
                }

                if (ansiCodeStack.Count > 0 && ansiCodeStack.Peek() == BookmarkStart.b("", Id))
                {
                    isFontPending = true;
                }
                else if (ansiCodeStack.Count > 0 && ansiCodeStack.Peek() == BookmarkStart.b("", Id))
                {
                    hasFieldCode = true;
                }

                // Field collection is finalized only when both the group stack and the code stack
                // are empty. The children are collected, then every field-related flag and buffer
                // is reset for the next field.
                if (charPropsStack.Count == 0)
                {
                    if (ansiCodeStack.Count == 0)
                    {
                        CollectFieldChildren(charProps);
                        if (isInsideGroup)
                        {
                            isInsideGroup = false;
                            builder = null;
                        }
                        // Clearing this flag here means the paragraph-state pop further down also
                        // runs in this same call.
                        ignoreGroup = false;
                        hasFieldCode = false;
                        isPictureCropped = false;
                        isCharPending = false;
                        inParagraphGroup = false;
                        fontInfo.ᜂ();
                        collectedBookmark = string.Empty;
                        imageExtension = string.Empty;
                    }
                    else
                    {
                        isPictureCropped = false;
                    }
                }
            }
            else
            {
                CloseFieldGroup();
            }
        }

        // Peeked rather than popped, because the list-level parse below still needs this group's
        // properties. The pop happens after the shape and footnote checks.
        Dictionary<string, object> properties = propertyStack.Peek();
        if (inListBlock && properties != null && properties.ContainsKey(BookmarkStart.b("", Id)))
        {
            ParseListLevel();
            inListBlock = false;
        }

        if (bookmarkPushed)
        {
            if (bookmarkStack.Count > 0)
            {
                bookmarkStack.Pop();
            }
            if (bookmarkStack.Count == 0)
            {
                if (GetTableType() == RtfTableType.ListOverrideTable)
                {
                    // listIndex is used as a one-based count, so listIndex 1 reads the override at
                    // position 0. That override level's formats and properties are copied into the
                    // current list level.
                    ListLevel level = icf.ᜅ().ᜀ(listIndex - 1).OverrideListLevel;
                    CopyParagraphFormat(GetCurrentListLevel().ParagraphFormat, level.ParagraphFormat);
                    ApplyCharacterFormat(level.CharacterFormat, paragraphState);
                    CopyListLevel(GetCurrentListLevel(), level);
                    ᜁ(GetCurrentListLevel().ParagraphFormat);
                }
                else
                {
                    // Outside an override table, the formats collected in the temporary paragraph
                    // are moved into the current list level. The paragraph is then discarded.
                    CopyParagraphFormat(GetOrCreateParagraph().Format, GetCurrentListLevel().ParagraphFormat);
                    ApplyCharacterFormat(GetCurrentListLevel().CharacterFormat, paragraphState);
                }
                currentParagraph = null;
                bookmarkPushed = false;
            }
        }

        if (hasPendingGroup)
        {
            if (pendingValues.Count > 0)
            {
                pendingValues.Pop();
            }
            if (pendingValues.Count == 0)
            {
                hasPendingGroup = false;
                isFloating = false;
                // The tokenizer is told that the pending group has ended, together with the
                // floating flag.
                tokenizer.ᜁ(false);
            }
        }

        if (currentTable != null && bookmarkName == BookmarkStart.b("", Id))
        {
            ProcessItemsWithFormat(false);
        }

        if (isFieldPending)
        {
            if (fieldCodeStack.Count > 0)
            {
                fieldCodeStack.Pop();
            }
            if (fieldCodeStack.Count == 0)
            {
                isFieldPending = false;
            }
        }

        if (isHidden)
        {
            if (commentStack.Count > 0)
            {
                // The popped shape name decides the outcome. One match applies the collected
                // attribute text. Another ends a grouped shape and restores the body, paragraph,
                // skip flag and borders. A third only adds the shape to its parent group.
                string shapeName = commentStack.Pop();
                if (shapeName == BookmarkStart.b("", Id))
                {
                    ApplyShapeAttribute(listOverrideText, fieldResultText);
                    isHeaderRow = false;
                    isInShape = false;
                    listOverrideText = string.Empty;
                    fieldResultText = string.Empty;
                }
                else if (shapeName == BookmarkStart.b("", Id))
                {
                    if (commentStack.Count > 0)
                    {
                        commentStack.Pop();
                    }
                    isNoteRef = false;
                    if (shapeStack.Count > 0)
                    {
                        // Child coordinates are made relative: the accumulated offset is divided
                        // by the group's level count, then the shape's own position is subtracted.
                        // For example, 600 / 2 - 100 gives 200.
                        currentShape.SetShapeAttribute(4131, shapeLeft / shapeGroup.NumLevel - currentShape.Left);
                        currentShape.SetShapeAttribute(4132, heightValue / shapeGroup.NumLevel - currentShape.Top);
                        shapeGroup = shapeStack.Pop() as ShapeGroup;
                        shapeGroup.ChildObjects.Add(currentShape);
                    }
                    if (bodyStack.Count > 0)
                    {
                        currentBody = bodyStack.Pop();
                    }
                    if (paragraphStack.Count > 0)
                    {
                        currentParagraph = paragraphStack.Pop();
                    }
                    if (boolStack2.Count > 0)
                    {
                        isSkipping = boolStack2.Pop();
                    }
                    if (cellBordersStack.Count > 0 && currentTextBox != null)
                    {
                        cellBorders = cellBordersStack.Pop();
                        borderIndex = cellBorders.Count;
                    }
                }
                else if (shapeName == BookmarkStart.b("", Id) && shapeStack.Count > 0)
                {
                    ShapeGroup group = shapeStack.Pop() as ShapeGroup;
                    group.ChildObjects.Add(currentShape);
                    shapeGroup = group;
                }

                // Once the outermost shape group closes, either the background is applied or, for
                // an image without bytes or a floating shape, layout is applied to the paragraph's
                // last picture. All shape state is then cleared.
                if (commentStack.Count == 0)
                {
                    if (inFootnoteBody)
                    {
                        ApplyShapeBackground(currentShape);
                    }
                    else if (currentShape != null && ((currentShape.IsImage && !currentShape.HasImageBytes) || isFloating))
                    {
                        DocPicture docPicture = currentParagraph.ChildObjects.LastItem as DocPicture;
                        if (docPicture != null)
                        {
                            ApplyShapeOptions(currentShape, layout);
                            ApplyLayout(docPicture, layout);
                        }
                    }
                    isCollectingText = false;
                    isHidden = false;
                    hasNestedGroup = false;
                    isFloating = false;
                    currentShape = null;
                    shapeGroup = null;
                }
            }
        }
        else if (hasNestedGroup)
        {
            // Pops one entry per closing group. The nested-group flag clears only when the popped
            // entry matches the marker.
            if (hyperlinkStack.Count > 0 && hyperlinkStack.Pop() == BookmarkStart.b("", Id))
            {
                hasNestedGroup = false;
            }
        }

        if (inFootnoteBody)
        {
            if (bookmarkStack3.Count > 0)
            {
                bookmarkStack3.Pop();
            }
            if (bookmarkStack3.Count == 0)
            {
                inFootnoteBody = false;
            }
        }
        propertyStack.Pop();
        if (!ignoreGroup)
        {
            // Paragraph state is restored only when no field group is still being ignored.
            paragraphState = cellStateStack.Pop();
        }

        if (fieldInstructions.Count > 0)
        {
            string instruction = fieldInstructions.Pop();
            // One marker restores the saved clone. Another, when escaping is set and no clone
            // exists yet, creates a fresh format state and fills it from the current paragraph
            // state.
            if (instruction == BookmarkStart.b("", Id) && rowStateStack.Count > 0)
            {
                clonedSource = rowStateStack.Pop();
            }
            else if (fieldInstructions.Count > 0 && fieldInstructions.Peek() == BookmarkStart.b("", Id) && isEscaped && clonedSource == null)
            {
                isEscaped = false;
                clonedSource = CreateFormatState();
                ᜀ(paragraphState, clonedSource);
            }
        }

        if (fontNameStack != null && fontNameStack.Count > 0)
        {
            string tableName = fontNameStack.Pop();
            // When the matching table group closes, the cell-info and element maps saved when it
            // opened are restored.
            if (tableName == BookmarkStart.b("", Id))
            {
                if (cellInfoStack.Count > 0)
                {
                    cellInfoByIndex = cellInfoStack.Pop();
                }
                if (elementsStack.Count > 0)
                {
                    elementsByName = elementsStack.Pop();
                }
            }
        }
    }
}
