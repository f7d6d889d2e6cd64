/*
 * Restores the parser's per-group state when an RTF group closes, one feature at a time: fonts,
 * bookmarks, permissions, embedded objects, fields, list text, table snapshots, shapes and scopes.
 * Each feature keeps its own stack and pops one entry per closed group, and the popped name is
 * compared with a marker string from BookmarkStart.b to decide whether that feature's construct
 * ends here. When a stack empties, the gathered objects are committed to the current paragraph or
 * body and the related flags are cleared. The steps must run in this order because later blocks
 * read stacks and flags that earlier blocks have just popped or reset.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ListFormatter : IDisposable
{
	/// <summary>
	/// Restores the parser state when an RTF group closes.
	/// </summary>
	private void ParseRtfContent()
	{
		// The guard lets a group close with nothing saved and keep the current border-spacing
		// value.
		if (this.skipStack.Count > 0)
			this.hasBorderSpacing = this.skipStack.Pop();
		// These pending flags are reset on every group close rather than restored from a saved
		// value.
		this.hasBorderStyle = false;
		this.isPendingBreak = false;
		this.isPendingColumnBreak = false;
		if (this.paragraphFormats.Count > 0)
			this.baseParagraphFormat = this.paragraphFormats.Pop();

		//恢复字体名称
		if (this.groupStack != null && this.groupStack.Count > 0)
		{
			// Only the remaining count matters: if an enclosing group still exists, bufferedTail
			// becomes the next font name, with the last character dropped when the buffer ends
			// with the marker.
			this.groupStack.Pop();
			if (this.fontNames == null)
				this.fontNames = new Dictionary<int, string>();
			if (this.groupStack.Count > 0)
			{
				string fontName;
				if (this.bufferedTail.EndsWith(BookmarkStart.b("", 10)))
					fontName = this.bufferedTail.Substring(0, this.bufferedTail.Length - 1);
				else
					fontName = this.bufferedTail;
				// Keys follow insertion order (0, 1, 2, …), so Add cannot hit a duplicate key
				// unless entries are removed from fontNames elsewhere.
				this.fontNames.Add(this.fontNames.Count, fontName);
				// The buffer is emptied so the next group's text does not run into this font name.
				this.bufferedTail = string.Empty;
			}
		}

		// Popping first makes the Peek calls below read the enclosing group's flag, and a true
		// value there suppresses the bookmark.
		if (this.flagStack2.Count > 0)
			this.flagStack2.Pop();

		//书签的开始和结束
		if (this.hasTable)
		{
			// Because of the else-if, only one of bookmark start or bookmark end is emitted per
			// close; footerText is cleared either way so the name cannot carry over.
			this.hasTable = false;
			if (this.flagStack2.Count == 0 || !this.flagStack2.Peek())
			{
				if (!string.IsNullOrEmpty(this.footerText))
					this.GetCurrentParagraph().AppendBookmarkStart(this.footerText);
			}
			this.footerText = null;
		}
		else if (this.hasOpenSection)
		{
			this.hasOpenSection = false;
			if (this.flagStack2.Count == 0 || !this.flagStack2.Peek())
			{
				if (!string.IsNullOrEmpty(this.footerText))
					this.GetCurrentParagraph().AppendBookmarkEnd(this.footerText);
			}
			this.footerText = null;
		}

		//权限的开始和结束
		if (this.isCaption)
		{
			// Permission start and end are checked separately, and headerText is set to null after
			// either one.
			this.isCaption = false;
			if (!string.IsNullOrEmpty(this.headerText))
				this.GetCurrentParagraph().AppendPermStart(this.headerText);
			this.headerText = null;
		}
		if (this.inHeader)
		{
			this.inHeader = false;
			if (!string.IsNullOrEmpty(this.headerText))
				this.GetCurrentParagraph().AppendPermEnd(this.headerText);
			this.headerText = null;
		}

		if (this.groupStack3 != null && this.groupStack3.Count > 0)
			this.groupStack3.Pop();
		if (this.NestedFlags != null && this.NestedFlags.Count > 0)
			this.IsNested = this.NestedFlags.Pop();

		// When the popped name matches, the comment text is passed to fieldValues.wnf if that
		// object exists, and the buffer is emptied in both cases.
		if (this.inComment && this.borderNames != null && this.borderNames.Count > 0)
		{
			string borderName = this.borderNames.Pop();
			if (borderName.Equals(BookmarkStart.b("", 10)))
			{
				this.inComment = false;
				if (this.fieldValues != null)
					this.fieldValues.wnf(this.accumulatedText2);
				this.accumulatedText2 = string.Empty;
			}
		}

		if (this.listStack.Count > 0)
			this.currentList = this.listStack.Pop();

		//嵌入对象
		if (this.inTab && this.inEmbeddedObject && this.shapeNames2 != null && this.shapeNames2.Count > 0)
		{
			// On the marker, the embedded-object data ends; setting shapeNames2 to null stops this
			// block until the list is created again, and the style name becomes the object's type.
			string shapeName = this.shapeNames2.Pop();
			if (shapeName.Equals(BookmarkStart.b("", 10)))
			{
				this.inEmbeddedObject = false;
				this.shapeNames2 = null;
				if (this.oleObject != null)
				{
					this.oleObject.ObjectType = this.currentStyleName;
					this.currentStyleName = string.Empty;
				}
			}
		}
		if (this.inTab && this.nameHistory != null && this.nameHistory.Count > 0)
		{
			// When nameHistory runs empty, the OLE object is committed; this assumes oleObject is
			// set. A picture, if there is one, is written as the field result between a separator
			// mark and an end mark.
			this.nameHistory.Pop();
			if (this.nameHistory.Count == 0)
			{
				this.inTab = false;
				this.oleObject.SetOlePicture(this.picture as DocPicture);
				this.AppendItem(this.oleObject);
				if (this.picture != null)
				{
					this.GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldSeparator);
					this.AppendItem(this.picture as DocPicture);
					this.GetCurrentParagraph().AppendFieldMark(FieldMarkType.FieldEnd);
				}
				this.oleObject = null;
				this.picture = null;
			}
		}

		if (this.savedStyleStack != null && this.savedStyleStack.Count > 0)
		{
			// listLevel follows the restored context count, so two saved contexts give level 2.
			this.paragraphContexts = this.savedStyleStack.Pop();
			this.listLevel = this.paragraphContexts.Count;
		}

		this.tokenizer.TokenType = RtfTokenType.GroupEnd;
		if (this.groupDepthStack.Count > 0)
			this.groupDepthStack.Pop();
		// The depth is reset to 0 whatever groupDepthStack held.
		this.currentDepth = 0;
		// indentStack is popped without a check, so every group close needs a matching entry, or
		// Stack.Pop throws InvalidOperationException.
		this.SetCodePage(this.indentStack.Pop());

		if (this.ShouldSkipGroup())
		{
			this.ParseTrail.Pop();
			// An empty trail ends the skipped destination; a pending list paragraph copies its
			// format into listParagraphFormat and hands control back to clonedParagraph.
			if (this.ParseTrail.Count == 0)
			{
				this.hasPendingEntry = false;
				this.hasPendingBreak = false;
				if (this.inList)
				{
					this.inList = false;
					this.CopyParagraphFormat(this.GetCurrentParagraph().Format, this.listParagraphFormat);
					this.ApplyCharacterFormat(this.characterFormat, this.activeBlock);
					this.currentParagraph = this.clonedParagraph;
				}
				this.IsInlineMode = false;
				this.PendingParagraphBreak = false;
				this.SetFormFieldState(FormFieldState.Default);
			}
		}

		if (this.hasBookmarks || this.inBorder)
		{
			if (this.fieldNames.Count > 0)
				this.fieldNames.Pop();
			if (this.fieldNames.Count == 0)
				this.hasBookmarks = false;
		}

		// isSkipping is cleared only when keywordStack is already empty; otherwise one entry is
		// popped and the flag stays set until a later close finds the stack empty.
		if (this.isSkipping && this.keywordStack.Count == 0)
			this.isSkipping = false;
		if (this.isSkipping)
			this.keywordStack.Pop();

		//列表文本结束
		if (this.isFieldResult || this.isListText)
		{
			// This pop is unguarded. When the stack empties, any table not marked inTable is
			// closed at level 0, the paragraph is committed, and the list and import state is
			// reset.
			this.levelTextStack.Pop();
			if (this.levelTextStack.Count == 0)
			{
				this.isFieldResult = false;
				this.isListText = false;
				if (this.currentTable != null && !this.inTable)
				{
					this.EndTableLevel(0);
					this.isParagraphPending = false;
				}
				this.AddParagraphToBody();
				this.listLevel = 0;
				this.listIndex2 = 0;
				this.paragraphContexts.Clear();
				this.SetImportContext(new ImportContext());
				if (this.currentParagraph != null)
					this.ResetParagraphFormat(this.currentParagraph.Format);
				this.currentParagraph = null;
				this.currentBody = null;
			}
		}

		if (this.HasDeferredEnd && this.GetFormFieldState() == FormFieldState.Default)
		{
			// A second reader of ParseTrail runs here, after the skip block, and only while the
			// form-field state is Default.
			string trailName = this.ParseTrail.Pop();
			if (trailName == BookmarkStart.b("", 10))
			{
				this.HasDeferredEnd = false;
				this.ClearHeadersFooters(this.section as Section);
			}
		}

		//恢复表格状态
		if (this.inPageBreak)
		{
			// When textNames empties, the table snapshot saved earlier is restored; tableQueue,
			// rowStack and cellStack are popped without checks, so they must hold matching
			// entries.
			this.textNames.Pop();
			if (this.textNames.Count == 0)
			{
				this.inPageBreak = false;
				if (this.paragraphQueue.Count > 0)
				{
					this.AddParagraphToBody();
					this.currentParagraph = this.paragraphQueue.Pop();
					this.pendingParagraph = null;
				}
				if (this.bodyQueue.Count > 0)
					this.currentBody = this.bodyQueue.Pop();
				else
					this.currentBody = this.GetCurrentSection().Body;
				this.columnIndex2 = this.savedColumnIndex2;
				this.savedIndex = this.savedIndexBackup;
				this.inTable = this.savedInTable;
				this.rowPending = this.savedRowPending;
				this.currentTable = this.tableQueue.Pop();
				this.currentRow = this.rowStack.Pop();
				this.currentCell = this.cellStack.Pop();
				if (this.cellFormatMapStack.Count > 0)
					this.cellFormats = this.cellFormatMapStack.Pop();
			}
		}

		//字段结束
		if (this.inTable2)
		{
			string bookmarkName = this.bookmarkNames2.Pop();
			if (bookmarkName == BookmarkStart.b("", 10))
			{
				// Empty code or result lists get the pending text and a format snapshot, so each
				// field keeps at least one entry.
				if (this.fieldValues.GetEntries().Count == 0)
				{
					this.fieldValues.GetEntries().Add(this.pendingText);
					this.fieldValues.GetFormats().Add(this.activeBlock.wiz());
				}
				if (this.fieldState.GetEntries().Count == 0)
				{
					this.fieldState.GetEntries().Add(this.accumulatedText);
					this.fieldState.GetFormats().Add(this.activeBlock.wiz());
				}
				if (this.hasFieldResult)
				{
					// Already in the result part: the child block is popped, and when both stacks
					// are still non-empty it is linked into its parent, which is pushed back as
					// the new top.
					if (this.groupStates.Count > 0)
					{
						DocElement2 childBlock = this.groupStates.Pop();
						if (this.bookmarkNames2.Count > 0 && this.groupStates.Count > 0)
						{
							childBlock.wng().Add(this.fieldValues);
							this.fieldValues = this.groupStates.Pop();
							this.fieldValues.wng().Add(childBlock);
							this.groupStates.Push(this.fieldValues);
						}
						if (this.groupStates.Count != 0)
							this.fieldValues = childBlock.wnm();
						else
							this.fieldValues = childBlock;
					}
				}
				else
				{
					// The first marker close turns the field code into a result: fieldState is
					// attached and a fresh FieldResult begins.
					this.fieldValues.wng().Add(this.fieldState);
					this.hasFieldResult = true;
					this.fieldState = new FieldResult();
					if (this.bookmarkNames2.Count > 0 && this.bookmarkNames2.Peek() == BookmarkStart.b("", 10) && this.groupStates.Count > 0)
					{
						DocElement2 outerBlock = this.groupStates.Pop();
						outerBlock.GetEntries().Add(this.fieldValues);
						this.fieldValues = outerBlock.wnm();
					}
					if (this.groupStates.Count == 1)
					{
						DocElement2 parentBlock = this.groupStates.Pop();
						parentBlock.wng().Add(this.fieldValues);
						// A TOC parent is pushed back so that the entries which follow stay nested
						// under it.
						if (parentBlock.wni() == FieldType.FieldTOC)
						{
							this.groupStates.Push(parentBlock);
							this.fieldValues = this.fieldValues.wnm();
						}
						else
							this.fieldValues = parentBlock.wnm();
					}
				}

				if (this.bookmarkNames2.Count > 0 && this.bookmarkNames2.Peek() == BookmarkStart.b("", 10))
					this.inBookmark = true;
				else if (this.bookmarkNames2.Count > 0 && this.bookmarkNames2.Peek() == BookmarkStart.b("", 10))
					this.inHyperlink = true;

				// With both stacks empty, the outermost field is complete: its children are
				// collected and all field flags and text buffers are reset.
				if (this.groupStates.Count == 0 && this.bookmarkNames2.Count == 0)
				{
					this.CollectFieldChildren(this.fieldValues);
					if (this.inTextBox)
					{
						this.inTextBox = false;
						this.fieldContext = null;
					}
					this.inTable2 = false;
					this.inHyperlink = false;
					this.inFieldCode = false;
					this.hasFieldResult = false;
					this.IsNested = false;
					this.fieldState.Reset();
					this.pendingText = string.Empty;
					this.accumulatedText = string.Empty;
				}
				else if (this.groupStates.Count == 0)
				{
					this.inFieldCode = false;
				}
			}
			else
			{
				// Group names that do not match the marker are handed to CloseGroup.
				this.CloseGroup();
			}
		}

		// This is a Peek, and the pop comes later, so the blocks in between still see the closing
		// group's property bag.
		Dictionary<string, object> propertyBag = this.propertyBagStack.Peek();
		if (this.isCollectingLists && propertyBag != null && propertyBag.ContainsKey(BookmarkStart.b("", 10)))
		{
			this.ParseListLevelText();
			this.isCollectingLists = false;
		}

		if (this.isNested)
		{
			if (this.bookmarkStack.Count > 0)
				this.bookmarkStack.Pop();
			if (this.bookmarkStack.Count == 0)
			{
				if (this.GetFormFieldState() == FormFieldState.ListText)
				{
					// listIndex is one-based here: listIndex 3 reads override entry 2, which takes
					// the current level's formats before the current level is reset.
					ListLevel overrideLevel = this.document.mzj().aafb(this.listIndex - 1).OverrideListLevel;
					this.CopyParagraphFormat(this.GetCurrentListLevel().ParagraphFormat, overrideLevel.ParagraphFormat);
					this.ApplyCharacterFormat(overrideLevel.CharacterFormat, this.activeBlock);
					this.CopyListLevel(this.GetCurrentListLevel(), overrideLevel);
					this.ResetParagraphFormat(this.GetCurrentListLevel().ParagraphFormat);
				}
				else
				{
					this.CopyParagraphFormat(this.GetCurrentParagraph().Format, this.GetCurrentListLevel().ParagraphFormat);
					this.ApplyCharacterFormat(this.GetCurrentListLevel().CharacterFormat, this.activeBlock);
				}
				this.currentParagraph = null;
				this.isNested = false;
			}
		}

		if (this.hasPendingEntry)
		{
			if (this.headerNames.Count > 0)
				this.headerNames.Pop();
			if (this.headerNames.Count == 0)
			{
				this.hasPendingEntry = false;
				this.hasPendingBreak = false;
				// Clearing the entry also turns the tokenizer mode off through nmo(false).
				this.tokenizer.nmo(false);
			}
		}

		if (this.currentTable != null && this.currentKey == BookmarkStart.b("", 10))
			this.RestartParagraph(false);

		if (this.inTableStyle)
		{
			if (this.tableStyleNames.Count > 0)
				this.tableStyleNames.Pop();
			if (this.tableStyleNames.Count == 0)
				this.inTableStyle = false;
		}

		//图形结束
		if (this.inPicture)
		{
			if (this.bookmarkNames3.Count > 0)
			{
				string shapeOption = this.bookmarkNames3.Pop();
				if (shapeOption == BookmarkStart.b("", 10))
				{
					this.ApplyShapeOption(this.altText, this.captionText);
					this.inStyle = false;
					this.hasPendingLayout = false;
					this.altText = string.Empty;
					this.captionText = string.Empty;
				}
				else if (shapeOption == BookmarkStart.b("", 10))
				{
					if (this.bookmarkNames3.Count > 0)
						this.bookmarkNames3.Pop();
					this.inBorder = false;
					if (this.shapeStack.Count > 0)
					{
						// The child's offset is stored relative to the group. For example,
						// pendingLeft 200 with NumLevel 2 and Left 30 gives 200/2 − 30 = 70; the
						// child is then added to the group popped from shapeStack.
						this.shape.__n5feceb66ffc86f38d952786c(4131, this.pendingLeft / this.parentGroup.NumLevel - this.shape.Left);
						this.shape.__n5feceb66ffc86f38d952786c(4132, this.pendingTop / this.parentGroup.NumLevel - this.shape.Top);
						this.parentGroup = this.shapeStack.Pop() as ShapeGroup;
						this.parentGroup.ChildObjects.Add(this.shape);
					}
					// Closing a child shape restores the body, paragraph and bookmark flag that
					// were saved when the shape opened.
					if (this.bodyStack2.Count > 0)
						this.currentBody = this.bodyStack2.Pop();
					if (this.paragraphStack.Count > 0)
						this.currentParagraph = this.paragraphStack.Pop();
					if (this.flagStack.Count > 0)
						this.hasBookmarks = this.flagStack.Pop();
					if (this.savedStyleStack.Count > 0 && this.innerTextBox != null)
					{
						this.paragraphContexts = this.savedStyleStack.Pop();
						this.listLevel = this.paragraphContexts.Count;
					}
				}
				else if (shapeOption == BookmarkStart.b("", 10) && this.shapeStack.Count > 0)
				{
					// The as-cast gives null if the popped object is not a ShapeGroup, and the Add
					// call then throws.
					ShapeGroup group = this.shapeStack.Pop() as ShapeGroup;
					group.ChildObjects.Add(this.shape);
					this.parentGroup = group;
				}

				if (this.bookmarkNames3.Count == 0)
				{
					// When the option stack empties, the shape is finished; a picture shape
					// without image bytes copies its layout onto the last DocPicture in the
					// paragraph.
					if (this.isFloating)
					{
						this.ApplyShapeBackground(this.shape);
					}
					else if (this.shape != null && ((this.shape.IsImage && !this.shape.HasImageBytes) || this.hasPendingBreak))
					{
						DocPicture lastPicture = this.currentParagraph.ChildObjects.LastItem as DocPicture;
						if (lastPicture != null)
						{
							this.CopyShapeLayout(this.shape, this.listState);
							this.ApplyPictureOptions(lastPicture, this.listState);
						}
					}
					this.inShape = false;
					this.inPicture = false;
					this.IsSuppressed = false;
					this.hasPendingBreak = false;
					this.shape = null;
					this.parentGroup = null;
				}
			}
		}
		else if (this.IsSuppressed && this.shapeNames.Count > 0)
		{
			// Suppression ends only when the popped shape name matches the marker.
			if (this.shapeNames.Pop() == BookmarkStart.b("", 10))
				this.IsSuppressed = false;
		}

		if (this.isFloating)
		{
			if (this.annotationNames.Count > 0)
				this.annotationNames.Pop();
			if (this.annotationNames.Count == 0)
				this.isFloating = false;
		}

		// activeBlock is restored only outside a field, so character formatting set inside a field
		// carries across its inner groups.
		this.propertyBagStack.Pop();
		if (!this.inTable2)
			this.activeBlock = this.blockStack.Pop();

		//列表级别模板
		if (this.bookmarkNames.Count > 0)
		{
			string bookmarkKey = this.bookmarkNames.Pop();
			// On the marker, the saved list-level template is restored; otherwise a missing
			// template may be created from the active formatting.
			if (bookmarkKey == BookmarkStart.b("", 10) && this.groupStack2.Count > 0)
			{
				this.listLevelTemplate = this.groupStack2.Pop();
			}
			else if (this.bookmarkNames.Count > 0 && this.bookmarkNames.Peek() == BookmarkStart.b("", 10) && this.needsListTemplate && this.listLevelTemplate == null)
			{
				this.needsListTemplate = false;
				this.listLevelTemplate = this.CreateFormatState();
				this.CopyFormatSnapshot(this.activeBlock, this.listLevelTemplate);
			}
		}

		if (this.ScopeNames != null && this.ScopeNames.Count > 0)
		{
			string scopeName = this.ScopeNames.Pop();
			if (scopeName == BookmarkStart.b("", 10))
			{
				// On the marker, both scope maps go back to the values saved when the scope
				// opened.
				if (this.SavedIndexedScopes.Count > 0)
					this.IndexedScopes = this.SavedIndexedScopes.Pop();
				if (this.SavedNamedScopes.Count > 0)
					this.NamedScopes = this.SavedNamedScopes.Pop();
			}
		}
	}
}
