/*
 * Handles the closing brace of an RTF group by popping the per-group parser state that was pushed
 * when the group opened. When a destination's own stack drains, its mode flag is cleared and
 * anything built inside it, such as an OLE picture, a field tree, a list level or a shape, is
 * committed to the document. The method is one long run of independent checks over shared fields,
 * so their order matters. The character format is restored before the table, header and shape
 * steps run, and PropertyStack is peeked well before it is popped near the end.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// Runs once per group end. GroupDepthStack and PropertyStack are popped without a count check,
    /// and so is FormatStack outside footnote groups, so each must hold the entry pushed by the
    /// matching group start.
    /// </summary>
    private void ProcessTokens()
    {
        if (groupStack != null && groupStack.Count > 0)
        {
            groupStack.Pop();
        }
        if (BoolStack != null && BoolStack.Count > 0)
        {
            IsInFieldResult = BoolStack.Pop();
        }
        // ExtraStack counts nested picture groups. The OLE object is assembled only when the
        // outermost one closes and the count reaches zero.
        if (IsInPicture && ExtraStack != null && ExtraStack.Count > 0)
        {
            ExtraStack.Pop();
            if (ExtraStack.Count == 0)
            {
                IsInPicture = false;
                CurrentOleObject.PictureItem = currentPicture as DocPicture;
                // The order is fixed: OLE object, field separator, picture, field end. This places
                // the picture between the separator and the end mark as the field's displayed
                // result.
                AddItem((IDocumentObject)CurrentOleObject);
                GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldSeparator);
                AddItem(currentPicture as DocPicture);
                GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldEnd);
                CurrentOleObject = null;
                currentPicture = null;
            }
        }
        if (BorderStyleStack != null && BorderStyleStack.Count > 0)
        {
            BorderStyles = BorderStyleStack.Pop();
        }
        Reader.SetState(RtfTokenType.GroupEnd);
        if (IndexStack.Count > 0)
        {
            IndexStack.Pop();
        }
        // The prefix length is reset on every group end, not only for the group that set it.
        prefixLength = 0;
        RestoreGroupDepth(GroupDepthStack.Pop());
        if (HasOpenGroup())
        {
            FontNameStack.Pop();
            // When the last font-name level closes, every per-destination flag tied to it is reset
            // together, including the table type.
            if (FontNameStack.Count == 0)
            {
                IsTextGroup = false;
                IsBackgroundSet = false;
                if (IsInSection)
                {
                    IsInSection = false;
                    // The current paragraph's format is copied into levelParagraphFormat before
                    // SetCurrentParagraph swaps the paragraph out. Otherwise the level formatting
                    // gathered inside the group would be lost.
                    CopyParagraphFormat(GetCurrentParagraph().Format, levelParagraphFormat);
                    ApplyCharacterFormat(levelCharacterFormat, CurrentFormat);
                    SetCurrentParagraph(listParagraph);
                    CurrentFormat = savedListState;
                }
                IsInInfoGroup = false;
                IsInStyle = false;
                SetTableType(RtfTableType.None);
            }
        }
        if (IsInParagraph || IsInCaption)
        {
            if (ListNameStack.Count > 0)
            {
                ListNameStack.Pop();
            }
            if (ListNameStack.Count == 0)
            {
                IsInParagraph = false;
            }
        }
        // When the flag is set but the stack is already empty, the flag is cleared and nothing is
        // popped. For example, a count of 1 pops to 0 on this close, and the flag only clears on
        // the next closing brace.
        if (inPictureDataGroup && ControlWordStack.Count == 0)
        {
            inPictureDataGroup = false;
        }
        if (inPictureDataGroup)
        {
            ControlWordStack.Pop();
        }
        if (hasColumns || inFootnoteGroup)
        {
            // Popped without a count check, so column and footnote groups rely on having pushed an
            // entry when they opened.
            ParagraphStyleStack.Pop();
            if (ParagraphStyleStack.Count == 0)
            {
                hasColumns = false;
                inFootnoteGroup = false;
                // After the paragraph is added, the span counters, borders and paragraph
                // properties are reset. Body and paragraph are then set to null so the next text
                // starts a new paragraph.
                AddCurrentParagraph();
                rowSpanCount = 0;
                cellSpanCount = 0;
                BorderStyles.Clear();
                SetParagraphProps(new ParagraphProps());
                if (currentParagraph != null)
                {
                    ApplyParagraphFormat(currentParagraph.Format);
                }
                if (savedParagraphState != null)
                {
                    CurrentFormat = savedParagraphState.Clone2();
                }
                else
                {
                    CurrentFormat = new CharacterProperties();
                }
                currentParagraph = null;
                currentBody = null;
            }
        }
        if (IsInListLevel)
        {
            ColorNameStack.Pop();
            // When the list-level group fully closes, the paragraph saved on ParagraphStackAlt is
            // reinstated and pendingItem is added to it. Body output then returns to the current
            // section.
            if (ColorNameStack.Count == 0)
            {
                IsInListLevel = false;
                if (ParagraphStackAlt.Count > 0)
                {
                    AddCurrentParagraph();
                    SetCurrentParagraph(ParagraphStackAlt.Pop());
                    AddItem((IDocumentObject)pendingItem);
                }
                currentBody = GetCurrentSection().Body;
            }
        }
        if (IsInFootnote)
        {
            // The popped name selects between finishing a field state here and BuildFieldResults
            // in the else branch.
            string groupName = TextStack.Pop();
            if (groupName == "")
            {
                // These steps ensure the state has at least one value/format pair before it is
                // linked or collected. The field state gets the pending run text and FieldParser
                // gets the body text, each with a snapshot of the current format.
                if (CurrentFieldState.Values().Count == 0)
                {
                    CurrentFieldState.Values().Add(PendingRunText);
                    CurrentFieldState.Entries().Add(CurrentFormat.Clone2());
                }
                if (FieldParser.Texts().Count == 0)
                {
                    FieldParser.Texts().Add(BodyText);
                    FieldParser.Formats().Add(CurrentFormat.Clone2());
                }
                // The first close attaches FieldParser to the current state's pending values and
                // replaces it with a fresh context. Closes after that unwind FieldStateStack
                // instead.
                if (fieldParserAdded)
                {
                    if (FieldStateStack.Count > 0)
                    {
                        FieldResult previous = FieldStateStack.Pop();
                        // While nesting remains, the previous and current states are linked in
                        // both directions and the outer state is pushed back. Current then
                        // continues as a clone of previous, or as previous itself once the stack
                        // is empty.
                        if (TextStack.Count > 0 && FieldStateStack.Count > 0)
                        {
                            previous.PendingValues().Add(CurrentFieldState);
                            CurrentFieldState = FieldStateStack.Pop();
                            CurrentFieldState.PendingValues().Add(previous);
                            FieldStateStack.Push(CurrentFieldState);
                        }
                        if (FieldStateStack.Count != 0)
                        {
                            CurrentFieldState = previous.Clone();
                        }
                        else
                        {
                            CurrentFieldState = previous;
                        }
                    }
                }
                else
                {
                    CurrentFieldState.PendingValues().Add(FieldParser);
                    fieldParserAdded = true;
                    FieldParser = new FieldContext();
                    if (TextStack.Count > 0 && TextStack.Peek() == "" && FieldStateStack.Count > 0)
                    {
                        FieldResult parent = FieldStateStack.Pop();
                        parent.Values().Add(CurrentFieldState);
                        CurrentFieldState = parent.Clone();
                    }
                    // With exactly one outer state left, the current state is attached to its
                    // pending values. A TOC outer stays on the stack and work continues on a clone
                    // of the current state; any other kind is popped, and its clone becomes
                    // current.
                    if (FieldStateStack.Count == 1)
                    {
                        FieldResult outer = FieldStateStack.Pop();
                        outer.PendingValues().Add(CurrentFieldState);
                        if (outer.FieldKind() == FieldType.FieldTOC)
                        {
                            FieldStateStack.Push(outer);
                            CurrentFieldState = CurrentFieldState.Clone();
                        }
                        else
                        {
                            CurrentFieldState = outer.Clone();
                        }
                    }
                }
                if (TextStack.Count > 0 && TextStack.Peek() == "")
                {
                    IsInHeader = true;
                }
                else if (TextStack.Count > 0 && TextStack.Peek() == "")
                {
                    IsInComment = true;
                }
                // The whole field tree is collected only when both FieldStateStack and TextStack
                // are empty. At that point every field-related flag is reset and the fresh
                // FieldParser is cleared.
                if (FieldStateStack.Count == 0 && TextStack.Count == 0)
                {
                    CollectFieldResults(CurrentFieldState);
                    if (IsInShape)
                    {
                        IsInShape = false;
                        TextSink = null;
                    }
                    IsInFootnote = false;
                    IsInComment = false;
                    isInFieldCode = false;
                    fieldParserAdded = false;
                    IsInFieldResult = false;
                    FieldParser.Reset();
                }
            }
            else
            {
                BuildFieldResults();
            }
        }
        // The closing group's properties are read here while still on top of the stack. They are
        // popped further down, after the shape and info-group steps.
        Dictionary<string, object> properties = PropertyStack.Peek();
        if (hasPendingToken && properties != null && properties.ContainsKey(""))
        {
            ApplyListLevel();
            hasPendingToken = false;
        }
        if (inListGroup)
        {
            if (PendingTextStack.Count > 0)
            {
                PendingTextStack.Pop();
            }
            if (PendingTextStack.Count == 0)
            {
                // listOverrideIndex is one-based: a value of 1 reads entry 0. The current level's
                // paragraph format goes into the override level before CopyLevel. It is then
                // re-applied to the current level's format.
                if (GetTableType() == RtfTableType.ListOverrideTable)
                {
                    ListLevel level = document.GetListOverrides().GetByIndex(listOverrideIndex - 1).OverrideListLevel;
                    CopyParagraphFormat(GetCurrentLevel().ParagraphFormat, level.ParagraphFormat);
                    ApplyCharacterFormat(level.CharacterFormat, CurrentFormat);
                    CopyLevel(GetCurrentLevel(), level);
                    ApplyParagraphFormat(GetCurrentLevel().ParagraphFormat);
                }
                else
                {
                    CopyParagraphFormat(GetCurrentParagraph().Format, GetCurrentLevel().ParagraphFormat);
                    ApplyCharacterFormat(GetCurrentLevel().CharacterFormat, CurrentFormat);
                }
                // Clearing the paragraph and starting fresh character properties keeps list-table
                // formatting from carrying into body text.
                SetCurrentParagraph((Paragraph)null);
                CurrentFormat = CreateProperties();
                inListGroup = false;
            }
        }
        if (IsTextGroup)
        {
            if (ColorStack.Count > 0)
            {
                ColorStack.Pop();
            }
            if (ColorStack.Count == 0)
            {
                IsTextGroup = false;
                IsBackgroundSet = false;
                Reader.SetState(false);
            }
        }
        // This runs before FormatStack is popped, so it works on the format that was in effect
        // inside the closing group.
        if (savedParagraphState != null && TargetName.StartsWith("{\\*\\picprop"))
        {
            CopyTextFormat(savedParagraphState, CurrentFormat);
        }
        if (!IsInFootnote)
        {
            // Outside footnote groups, the character format reverts to the one pushed when the
            // group opened. Inside them, CurrentFormat carries over and FormatStack is left
            // untouched.
            CurrentFormat = FormatStack.Pop();
        }
        // Table paragraphs are applied after the format restore above, so they see the outer
        // group's character format.
        if (currentTable != null && CurrentKeyword2 == "")
        {
            ApplyParagraphs(false);
        }
        if (inHeaderGroup)
        {
            if (HeaderTextStack.Count > 0)
            {
                HeaderTextStack.Pop();
            }
            if (HeaderTextStack.Count == 0)
            {
                inHeaderGroup = false;
            }
        }
        if (IsInTableCell)
        {
            if (FooterTextStack.Count > 0)
            {
                string groupKeyword = FooterTextStack.Pop();
                if (groupKeyword == "")
                {
                    // After the shape property is applied, the name and value buffers are emptied
                    // so the next property starts from blank strings.
                    ApplyShapeProperty(CurrentText, AccumulatedText);
                    IsInNumbering = false;
                    IsInRowProps = false;
                    CurrentText = string.Empty;
                    AccumulatedText = string.Empty;
                }
                else if (groupKeyword == "\\qr")
                {
                    // This keyword accounts for two FooterTextStack entries, so a second one is
                    // popped here. The outer group shape, body, paragraph and paragraph flag are
                    // then restored from their own stacks, each only if present.
                    if (FooterTextStack.Count > 0)
                    {
                        FooterTextStack.Pop();
                    }
                    IsInCaption = false;
                    if (GroupShapeStack.Count > 0)
                    {
                        currentGroupShape = GroupShapeStack.Pop() as GroupShape;
                        currentGroupShape.ChildShapes().Add(currentShape);
                    }
                    if (BodyStackAlt.Count > 0)
                    {
                        currentBody = BodyStackAlt.Pop();
                    }
                    if (ParagraphStack.Count > 0)
                    {
                        currentParagraph = ParagraphStack.Pop();
                    }
                    if (FlagStack.Count > 0)
                    {
                        IsInParagraph = FlagStack.Pop();
                    }
                }
                else if (groupKeyword == "" && GroupShapeStack.Count > 0)
                {
                    GroupShape group = GroupShapeStack.Pop() as GroupShape;
                    group.ChildShapes().Add(currentShape);
                    currentGroupShape = group;
                }
                // Shape state is committed and reset only once every nested shape group has
                // closed.
                if (FooterTextStack.Count == 0)
                {
                    if (inInfoGroup && insertAsShape)
                    {
                        ApplyBackground(currentShape);
                    }
                    else if (currentShape != null)
                    {
                        if ((currentShape.IsPicture() && !currentShape.IsInline()) || IsBackgroundSet)
                        {
                            // Anchor and picture formatting apply only when the paragraph's last
                            // child is a DocPicture. Otherwise the shape is dropped without
                            // effect.
                            DocPicture picture = currentParagraph.ChildObjects.LastItem as DocPicture;
                            if (picture != null)
                            {
                                ApplyShapeInfo((ShapeObject2)currentShape, currentAnchor);
                                ApplyPictureFormat(picture, currentAnchor);
                            }
                        }
                    }
                    isInShapeGroup = false;
                    IsInTableCell = false;
                    IsIgnoringGroup = false;
                    IsBackgroundSet = false;
                    currentShape = null;
                    currentGroupShape = null;
                }
            }
        }
        else if (IsIgnoringGroup && NameStack.Count > 0 && NameStack.Pop() == "")
        {
            // The ignore flag is lifted only by the NameStack entry matching this comparison;
            // other popped names leave it set.
            IsIgnoringGroup = false;
        }
        if (inInfoGroup)
        {
            if (FieldCodeStack.Count > 0)
            {
                FieldCodeStack.Pop();
            }
            if (FieldCodeStack.Count == 0)
            {
                inInfoGroup = false;
            }
        }
        // This pairs with the Peek above; every group end removes exactly one property entry.
        PropertyStack.Pop();
        if (GroupKeywordStack != null && GroupKeywordStack.Count > 0)
        {
            string keyword = GroupKeywordStack.Pop();
            // The color and font tables saved when the group opened are put back. Tables replaced
            // inside the group therefore do not outlast it.
            if (keyword == "")
            {
                if (ColorTableStack.Count > 0)
                {
                    ColorsByIndex = ColorTableStack.Pop();
                }
                if (FontTableStack.Count > 0)
                {
                    FontsByName = FontTableStack.Pop();
                }
            }
        }
    }
}
