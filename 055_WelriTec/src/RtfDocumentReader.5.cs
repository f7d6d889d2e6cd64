/*
 * Handles the end of an RTF group. ProcessTokens2 unwinds the per-group stacks and restores what
 * the group start saved: the table flag, code page, character style, font table and the other
 * per-group state. It also marks the tokenizer's token as a group end. Several nested constructs
 * pair a flag with their own name stack, and when that stack drains to zero the construct is
 * finished: an OLE object is appended, a header or footer hands control back, a list level copies
 * its formats, or a shape joins its group. Pops without a Count check, such as codePages,
 * attributeStack and tables, need a matching push from each group start.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal partial class RtfDocumentReader:IDisposable
        {
            #region Private methods
            void ProcessTokens2()
            {
                // The guarded pops restore state saved for this group. Their Count checks mean a
                // group end with nothing saved keeps the current value instead of popping an empty
                // stack.
                if (conditionStack.Count > 0)
                {
                    isInTable = conditionStack.Pop();
                }
                // The popped value is discarded. Only the stack's depth matters here.
                if (groupStack != null && groupStack.Count > 0)
                {
                    groupStack.Pop();
                }
                if (inFieldStack != null && inFieldStack.Count > 0)
                {
                    isPictureData = inFieldStack.Pop();
                }
                // frameNames is consulted only while a hyperlink and a pending background are both
                // active. On a match with the marker string, the stack is set to null so later
                // group ends skip this block, and the last text read becomes the OLE object's
                // type.
                if (isHyperlink && isBackgroundPending && frameNames != null && frameNames.Count > 0)
                {
                    string frameName = frameNames.Pop();
                    if (frameName.Equals(ColumnCollection.b("", 17)))
                    {
                        isBackgroundPending = false;
                        frameNames = null;
                        if (currentOleObject != null)
                        {
                            currentOleObject.ObjectType = lastText;
                        }
                    }
                }
                // Popping the last fieldNameStack entry completes the OLE object. Its picture is
                // attached, and the object is appended. If a picture exists, it is also appended
                // between a field separator and a field end mark. Both references are then cleared
                // so the next object starts empty.
                if (isHyperlink && fieldNameStack != null && fieldNameStack.Count > 0)
                {
                    fieldNameStack.Pop();
                    if (fieldNameStack.Count == 0)
                    {
                        isHyperlink = false;
                        currentOleObject.SetOlePicture(picture as DocPicture);
                        AppendObject(currentOleObject);
                        if (picture != null)
                        {
                            GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldSeparator);
                            AppendObject(picture as DocPicture);
                            GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldEnd);
                        }
                        currentOleObject = null;
                        picture = null;
                    }
                }
                // Restores the font table that was in effect outside the closing group.
                if (fontTableStack != null && fontTableStack.Count > 0)
                {
                    fontTable = fontTableStack.Pop();
                }
                tokenizer.SetTokenType(RtfTokenType.GroupEnd);
                if (depthStack.Count > 0)
                {
                    depthStack.Pop();
                }
                // nestingDepth goes back to zero on every group end, whatever depthStack held.
                nestingDepth = 0;
                // Unguarded pop: this restores the enclosing group's code page and needs a code
                // page pushed for every opened group.
                SetCodePage(codePages.Pop());
                // When the last bookmarkNameStack entry is popped, any hidden-text mode ends. The
                // paragraph and character backups are applied, and currentParagraph switches back
                // to clonedParagraph before the table type is reset to None.
                if (CanEmitText())
                {
                    bookmarkNameStack.Pop();
                    if (bookmarkNameStack.Count == 0)
                    {
                        hasPendingLevel = false;
                        hasPicture = false;
                        if (isHidden)
                        {
                            isHidden = false;
                            CopyParagraphFormat(GetCurrentParagraph().Format, paragraphFormatBackup);
                            ApplyCharacterStyle(characterFormatBackup, characterStyle);
                            currentParagraph = clonedParagraph;
                        }
                        isGroupOpen = false;
                        isBinary = false;
                        SetTableType(RtfTableType.None);
                    }
                }
                // hasPendingList is cleared here once pendingNames is empty, but hasTextBox is
                // left as it is. It is cleared in the shape branch further down.
                if (hasPendingList || hasTextBox)
                {
                    if (pendingNames.Count > 0)
                    {
                        pendingNames.Pop();
                    }
                    if (pendingNames.Count == 0)
                    {
                        hasPendingList = false;
                    }
                }
                // The flag is cleared before the pop so an empty cellNames is never popped. With
                // Count 0 the flag drops and nothing is popped. With Count 1 the pop leaves 0, and
                // the flag stays set until the next group end clears it.
                if (hasRestartedList && cellNames.Count == 0)
                {
                    hasRestartedList = false;
                }
                if (hasRestartedList)
                {
                    cellNames.Pop();
                }
                // When listNameStack empties, the open paragraph is added to the body, the depth
                // counters are zeroed, and the font table and tab stops are reset. The paragraph's
                // format is applied, then paragraph and body are set to null so the next text
                // creates new ones.
                if (isFlagged || isClosed)
                {
                    listNameStack.Pop();
                    if (listNameStack.Count == 0)
                    {
                        isFlagged = false;
                        isClosed = false;
                        AddParagraphToBody();
                        blockDepth = 0;
                        elementDepth = 0;
                        fontTable.Clear();
                        SetTabStopInfo(new TabStopInfo());
                        if (currentParagraph != null)
                        {
                            ApplyParagraphFormat(currentParagraph.Format);
                        }
                        currentParagraph = null;
                        currentBody = null;
                    }
                }
                // Closing the last header or footer group puts back everything saved on entry.
                // This includes the paragraph, body, item indexes, stylesheet and paragraph-break
                // flags, and table, row and cell, so following text continues where it left off.
                if (isHeaderFooter)
                {
                    rowNames.Pop();
                    if (rowNames.Count == 0)
                    {
                        isHeaderFooter = false;
                        // AddParagraphToBody runs before currentBody is switched back, so the
                        // finishing paragraph lands in the header or footer body, not the main
                        // one.
                        if (paragraphs.Count > 0)
                        {
                            AddParagraphToBody();
                            currentParagraph = paragraphs.Pop();
                            footnote = null;
                        }
                        if (bodies.Count > 0)
                        {
                            currentBody = bodies.Pop();
                        }
                        else
                        {
                            // With no saved body, the reader falls back to the current section's
                            // body.
                            currentBody = GetCurrentSection().Body;
                        }
                        itemIndex = savedItemIndex;
                        lastItemIndex = savedLastItemIndex;
                        inStyleSheet = savedInStyleSheet;
                        pendingParagraphBreak = savedParagraphBreak;
                        // The table, row and cell pops have no Count check. They need entries
                        // pushed when the header or footer began.
                        currentTable = tables.Pop();
                        currentRow = rows.Pop();
                        currentCell = cells.Pop();
                        if (cellFormatsStack.Count > 0)
                        {
                            cellFormats = cellFormatsStack.Pop();
                        }
                    }
                }
                // While field codes are open, each group end pops a name. A match with the marker
                // closes one FieldCode level; any other name flushes the field result instead.
                if (isDocumentOpen)
                {
                    string bookmarkName = bookmarkNames.Pop();
                    if (bookmarkName == ColumnCollection.b("", 17))
                    {
                        // An empty node gets the pending text plus a clone of the current
                        // character style. Items and formats are filled in parallel, so index i of
                        // one matches index i of the other.
                        if (listInfo.GetItems().Count == 0)
                        {
                            listInfo.GetItems().Add(paragraphText);
                            listInfo.GetFormats().Add(characterStyle.Clone2());
                        }
                        if (blockBuffer.GetItems().Count == 0)
                        {
                            blockBuffer.GetItems().Add(bodyText);
                            blockBuffer.GetFormats().Add(characterStyle.Clone2());
                        }
                        // Once the buffer is attached, the previous node is popped. If more names
                        // and nodes remain, it is linked with the node below it, which is pushed
                        // back. listInfo then moves to the popped node's parent, or to the node
                        // itself when the stack is now empty and it is the root.
                        if (isBufferAttached)
                        {
                            if (listInfoStack.Count > 0)
                            {
                                FieldCode previousField = listInfoStack.Pop();
                                if (bookmarkNames.Count > 0 && listInfoStack.Count > 0)
                                {
                                    previousField.GetChildren().Add(listInfo);
                                    listInfo = listInfoStack.Pop();
                                    listInfo.GetChildren().Add(previousField);
                                    listInfoStack.Push(listInfo);
                                }
                                if (listInfoStack.Count != 0)
                                {
                                    listInfo = previousField.GetParent();
                                }
                                else
                                {
                                    listInfo = previousField;
                                }
                            }
                        }
                        else
                        {
                            // On the first close, the block buffer becomes a child of the current
                            // node. A fresh buffer then takes its place for any further content.
                            listInfo.GetChildren().Add(blockBuffer);
                            isBufferAttached = true;
                            blockBuffer = new BlockBuffer();
                            if (bookmarkNames.Count > 0 && bookmarkNames.Peek() == ColumnCollection.b("", 17) && listInfoStack.Count > 0)
                            {
                                FieldCode parentField = listInfoStack.Pop();
                                parentField.GetItems().Add(listInfo);
                                listInfo = parentField.GetParent();
                            }
                            // With exactly one node left, the current node is added to it. A TOC
                            // field is pushed back so later entries keep attaching to it; any
                            // other field type moves listInfo to its parent.
                            if (listInfoStack.Count == 1)
                            {
                                FieldCode fieldCode = listInfoStack.Pop();
                                fieldCode.GetChildren().Add(listInfo);
                                if (fieldCode.GetFieldType() == FieldType.FieldTOC)
                                {
                                    listInfoStack.Push(fieldCode);
                                    listInfo = listInfo.GetParent();
                                }
                                else
                                {
                                    listInfo = fieldCode.GetParent();
                                }
                            }
                        }
                        // When the next name still on the stack matches the marker, the footnote
                        // flag is set for the enclosing level.
                        if (bookmarkNames.Count > 0 && bookmarkNames.Peek() == ColumnCollection.b("", 17))
                        {
                            isFootnote = true;
                        }
                        else if (bookmarkNames.Count > 0 && bookmarkNames.Peek() == ColumnCollection.b("", 17))
                        {
                            isHeaderPart = true;
                        }
                        // When both the node stack and the name stack are empty, the field tree is
                        // complete. It is passed to CollectTocEntries, and every field-related
                        // flag and the block buffer are reset.
                        if (listInfoStack.Count == 0 && bookmarkNames.Count == 0)
                        {
                            CollectTocEntries(listInfo);
                            if (isShadeFill)
                            {
                                isShadeFill = false;
                                currentStyleRecord = null;
                            }
                            isDocumentOpen = false;
                            isHeaderPart = false;
                            isFieldPending = false;
                            isBufferAttached = false;
                            isPictureData = false;
                            blockBuffer.Reset();
                        }
                    }
                    else
                    {
                        FlushFieldResult();
                    }
                }
                // Peek comes before the matching Pop further down, so the check sees the
                // attributes of the group being closed.
                Dictionary<string, object> attributes = attributeStack.Peek();
                // A pending list level is applied at most once, when the closing group's
                // attributes contain the marker key.
                if (hasPendingLists && attributes != null && attributes.ContainsKey(ColumnCollection.b("", 17)))
                {
                    ApplyListLevel();
                    hasPendingLists = false;
                }
                // When the annotation's name stack empties, formats flow between the current
                // paragraph, the current list level and, inside the list override table, the
                // override's level. currentParagraph is then dropped.
                if (isAnnotation)
                {
                    if (listNameStack3.Count > 0)
                    {
                        listNameStack3.Pop();
                    }
                    if (listNameStack3.Count == 0)
                    {
                        if (GetTableType() == RtfTableType.ListOverrideTable)
                        {
                            // Override indexes are one-based here: listOverrideIndex 1 reads item
                            // 0.
                            ListLevel overrideLevel = document.GetListOverrides().GetItem(listOverrideIndex - 1).OverrideListLevel;
                            CopyParagraphFormat(GetCurrentListLevel().ParagraphFormat, overrideLevel.ParagraphFormat);
                            ApplyCharacterStyle(overrideLevel.CharacterFormat, characterStyle);
                            CopyListLevel(GetCurrentListLevel(), overrideLevel);
                            ApplyParagraphFormat(GetCurrentListLevel().ParagraphFormat);
                        }
                        else
                        {
                            CopyParagraphFormat(GetCurrentParagraph().Format, GetCurrentListLevel().ParagraphFormat);
                            ApplyCharacterStyle(GetCurrentListLevel().CharacterFormat, characterStyle);
                        }
                        currentParagraph = null;
                        isAnnotation = false;
                    }
                }
                // Once fieldNames empties, the pending level ends and the tokenizer stops ignoring
                // tokens.
                if (hasPendingLevel)
                {
                    if (fieldNames.Count > 0)
                    {
                        fieldNames.Pop();
                    }
                    if (fieldNames.Count == 0)
                    {
                        hasPendingLevel = false;
                        hasPicture = false;
                        tokenizer.SetIgnore(false);
                    }
                }
                // Inside a table, a group whose current style name matches the marker ends the
                // open paragraph, passing false to EndParagraph.
                if (currentTable != null && CurrentStyleName == ColumnCollection.b("", 17))
                {
                    EndParagraph(false);
                }
                if (isNameGroup)
                {
                    if (nameStack.Count > 0)
                    {
                        nameStack.Pop();
                    }
                    if (nameStack.Count == 0)
                    {
                        isNameGroup = false;
                    }
                }
                // Shape groups pop headerNames, and the popped name selects a case. The first case
                // applies the collected attribute text, and the second closes a text box inside a
                // group shape. The third attaches the shape to its parent group.
                if (hasPendingSpacing)
                {
                    if (headerNames.Count > 0)
                    {
                        string headerName = headerNames.Pop();
                        if (headerName == ColumnCollection.b("", 17))
                        {
                            ApplyAttribute(bulletText, fieldResultText);
                            isColorTable = false;
                            isSectionBreak = false;
                            bulletText = string.Empty;
                            fieldResultText = string.Empty;
                        }
                        else if (headerName == ColumnCollection.b("", 17))
                        {
                            if (headerNames.Count > 0)
                            {
                                headerNames.Pop();
                            }
                            hasTextBox = false;
                            if (shapeStack.Count > 0)
                            {
                                // The two attributes are set from the ratios scaled by NumLevel,
                                // minus the shape's own position. For ratioX 200, NumLevel 2 and
                                // Left 30 the value is 70. Both use the current frameOffset, so
                                // they must be set before frameOffset is replaced.
                                shape.SetShapeAttribute(4131, ratioX / frameOffset.NumLevel - shape.Left);
                                shape.SetShapeAttribute(4132, ratioY / frameOffset.NumLevel - shape.Top);
                                frameOffset = shapeStack.Pop() as GroupShapeItem;
                                frameOffset.ChildObjects.Add(shape);
                            }
                            // Restores the body, paragraph and list flag that were current before
                            // the text box began.
                            if (bodyStack2.Count > 0)
                            {
                                currentBody = bodyStack2.Pop();
                            }
                            if (paragraphStack.Count > 0)
                            {
                                currentParagraph = paragraphStack.Pop();
                            }
                            if (boolStack.Count > 0)
                            {
                                hasPendingList = boolStack.Pop();
                            }
                        }
                        else if (headerName == ColumnCollection.b("", 17) && shapeStack.Count > 0)
                        {
                            GroupShapeItem groupShape = shapeStack.Pop() as GroupShapeItem;
                            groupShape.ChildObjects.Add(shape);
                            frameOffset = groupShape;
                        }
                        // When headerNames empties, the shape is finished. In a header with a
                        // shape attribute it becomes the background. Otherwise, for an image
                        // without bytes, or when a picture is flagged, the last picture in the
                        // paragraph takes position and properties from currentPicture. All shape
                        // state is then cleared.
                        if (headerNames.Count == 0)
                        {
                            if (isHeader && hasShapeAttribute)
                            {
                                ApplyShapeBackground(shape);
                            }
                            else if (shape != null && ((shape.IsImage && !shape.HasImageBytes) || hasPicture))
                            {
                                DocPicture lastPicture = currentParagraph.ChildObjects.LastItem as DocPicture;
                                if (lastPicture != null)
                                {
                                    CopyShapePosition((ShapeBase)shape, currentPicture);
                                    ApplyPictureProperties((IPicture)lastPicture, currentPicture);
                                }
                            }
                            inShape = false;
                            hasPendingSpacing = false;
                            isInfoBlock = false;
                            hasPicture = false;
                            shape = null;
                            frameOffset = null;
                        }
                    }
                }
                else if (isInfoBlock && footerNames.Count > 0 && footerNames.Pop() == ColumnCollection.b("", 17))
                {
                    isInfoBlock = false;
                }
                // isHeader drops once listNameStack2 has been emptied.
                if (isHeader)
                {
                    if (listNameStack2.Count > 0)
                    {
                        listNameStack2.Pop();
                    }
                    if (listNameStack2.Count == 0)
                    {
                        isHeader = false;
                    }
                }
                // Unguarded pop matching the earlier Peek: every group must have pushed an
                // attribute entry.
                attributeStack.Pop();
                // While field codes are open, the character style is not restored, so formatting
                // carries across field groups. If isDocumentOpen was just cleared above, the pop
                // still happens for this group.
                if (!isDocumentOpen)
                {
                    characterStyle = groupStateStack.Pop();
                }
                if (fontNames.Count > 0)
                {
                    // A marker match with pending groups restores savedState. Failing that, when
                    // the next name matches, a capture is requested and nothing is saved yet, a
                    // new format is built from characterStyle once and needsStateCapture is
                    // cleared.
                    string fontName = fontNames.Pop();
                    if (fontName == ColumnCollection.b("", 17) && pendingGroups.Count > 0)
                    {
                        savedState = pendingGroups.Pop();
                    }
                    else if (fontNames.Count > 0 && fontNames.Peek() == ColumnCollection.b("", 17) && needsStateCapture && savedState == null)
                    {
                        needsStateCapture = false;
                        savedState = BuildCharacterFormat();
                        CopyCharacterState(characterStyle, savedState);
                    }
                }
                // A marker match restores the list entries and style entries saved when the group
                // opened, each only if its stack has an entry.
                if (fontNameStack != null && fontNameStack.Count > 0)
                {
                    string fontStackName = fontNameStack.Pop();
                    if (fontStackName == ColumnCollection.b("", 17))
                    {
                        if (listEntriesStack.Count > 0)
                        {
                            listEntries = listEntriesStack.Pop();
                        }
                        if (fontsStack.Count > 0)
                        {
                            styleEntries = fontsStack.Pop();
                        }
                    }
                }
            }
            #endregion
        }
