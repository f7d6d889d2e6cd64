// Written from its callers (RtfDocumentReader.ParseTokens, group end): the group-end handler,
// translated from the out twin RtfReader.5 RunStateMachine through the member map of the two group-start routines
// (RtfReader.4 BeginGroup <-> RtfDocumentReader.ProcessToken PushParagraphState) and of the two field blocks (RtfReader.2 <-> RtfDocumentReader.LoadDocument).
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader
{
	// State the group end restores and the twin declares; no built piece sets it yet (the control-word handler is missing).
	// The shape group being read ({\shpgrp}): a group shape of the reader's shape model (twin: shapeGroup).
	private GroupShape group;
	private bool hasFieldResult;
	private bool inFieldCode;
	private bool isFieldPending;
	private bool isCollectingText;
	private bool isEscaped;
	// The table position saved when a footnote/comment body starts (twin cellDepth, rowDepth, isCellOpen, isRowOpen).
	private int savedItemIndex2;
	private int savedNestingLevel;
	private bool savedIsInField;
	private bool savedIsCellPending;

	/// <summary>
	/// The end of a group ('}'): pops what PushParagraphState pushed and closes what the group opened (bookmark and
	/// permission names, font/OLE/list groups, tables, footnotes, fields, list levels, shapes).
	/// </summary>
	private void ReadRtfDocument()
	{
		int Id = 17;

		if (escapeStack.Count > 0)
		{
			hasBorderSettings = escapeStack.Pop();
		}
		hasCustomBorders = false;
		isRestartPending = false;
		if (paragraphFormatStack.Count > 0)
		{
			baseFormat = paragraphFormatStack.Pop();
		}

		if (formatStack != null && formatStack.Count > 0)
		{
			formatStack.Pop();
			if (bookmarkNames == null)
			{
				bookmarkNames = new Dictionary<int, string>();
			}
			if (formatStack.Count > 0)
			{
				string name = currentText2.EndsWith(BookmarkStart.b("", Id))
					? currentText2.Substring(0, currentText2.Length - 1)
					: currentText2;
				bookmarkNames.Add(bookmarkNames.Count, name);
				currentText2 = string.Empty;
			}
		}

		if (flagStack2.Count > 0)
		{
			flagStack2.Pop();
		}

		if (inListLevel)
		{
			inListLevel = false;
			if (flagStack2.Count == 0 || !flagStack2.Peek())
			{
				if (!string.IsNullOrEmpty(pendingComment))
				{
					AddDocumentObject(new BookmarkStart(document, pendingComment));
				}
			}
			pendingComment = null;
		}
		else if (inBookmark)
		{
			inBookmark = false;
			if (flagStack2.Count == 0 || !flagStack2.Peek())
			{
				if (!string.IsNullOrEmpty(pendingComment))
				{
					AddDocumentObject(new BookmarkEnd(document, pendingComment));
				}
			}
			pendingComment = null;
		}

		if (inShape)
		{
			inShape = false;
			if (!string.IsNullOrEmpty(pendingNotes))
			{
				AddDocumentObject(new PermissionStart(document, pendingNotes));
			}
			pendingNotes = null;
		}
		if (inStyleBlock)
		{
			inStyleBlock = false;
			if (!string.IsNullOrEmpty(pendingNotes))
			{
				AddDocumentObject(new PermissionEnd(document, pendingNotes));
			}
			pendingNotes = null;
		}

		if (fontNameStack2 != null && fontNameStack2.Count > 0)
		{
			fontNameStack2.Pop();
		}
		if (nestedFlags != null && nestedFlags.Count > 0)
		{
			skipFlush = nestedFlags.Pop();
		}

		if (inSection2 && languageStack != null && languageStack.Count > 0)
		{
			string frameName = languageStack.Pop();
			if (frameName.Equals(BookmarkStart.b("", Id)))
			{
				inSection2 = false;
				if (fontTable != null)
				{
					fontTable.SetRawText(currentLanguage);
				}
				currentLanguage = string.Empty;
			}
		}

		if (controlStack.Count > 0)
		{
			currentFormat = controlStack.Pop();
		}

		if (inBorder && inSpacing && themeStack != null && themeStack.Count > 0)
		{
			string oleName = themeStack.Pop();
			if (oleName.Equals(BookmarkStart.b("", Id)))
			{
				inSpacing = false;
				themeStack = null;
				if (currentOleObject != null)
				{
					currentOleObject.ProgId = currentFontName;
					currentFontName = string.Empty;
				}
			}
		}

		if (inBorder && colorNameStack2 != null && colorNameStack2.Count > 0)
		{
			colorNameStack2.Pop();
			if (colorNameStack2.Count == 0)
			{
				inBorder = false;
				currentOleObject.SetOlePicture(picture as DocPicture);
				AddDocumentObject(currentOleObject);
				if (picture != null)
				{
					AddDocumentObject(new FieldMark(document, FieldMarkType.FieldSeparator));
					AddDocumentObject(picture as DocPicture);
					AddDocumentObject(new FieldMark(document, FieldMarkType.FieldEnd));
				}
				currentOleObject = null;
				picture = null;
			}
		}

		if (listLevelStack != null && listLevelStack.Count > 0)
		{
			activeEntries = listLevelStack.Pop();
			pendingListLevel = activeEntries.Count;
		}

		tokenizer.TokenType = RtfTokenType.GroupEnd;
		if (depthStack.Count > 0)
		{
			depthStack.Pop();
		}
		currentDepth = 0;
		SetCodePage(codePageStack.Pop());

		if (CanContinue())
		{
			bookmarkStack.Pop();
			if (bookmarkStack.Count == 0)
			{
				hasPendingBreak = false;
				hasEndMark = false;
				if (inField)
				{
					inField = false;
					CopyParagraphFormat(wgl().Format, clonedFormat);
					ApplyCharacterFormat(characterFormat, currentContext);
					currentParagraph = clonedParagraph;
				}
				inTable = false;
				hasPendingState = false;
				EnterState(ShapeKind.NeedGetNextToken);
			}
		}

		if (inParagraph || inRow)
		{
			if (fieldStack.Count > 0)
			{
				fieldStack.Pop();
			}
			if (fieldStack.Count == 0)
			{
				inParagraph = false;
			}
		}

		if (isDeferred && attributeNameStack.Count == 0)
		{
			isDeferred = false;
		}
		if (isDeferred)
		{
			attributeNameStack.Pop();
		}

		if (inTable2 || inDrawing)
		{
			commentStack.Pop();
			if (commentStack.Count == 0)
			{
				inTable2 = false;
				inDrawing = false;
				if (currentTable != null && !isInField)
				{
					PopTableStack(0);
					hasPendingText = false;
				}
				AddCurrentParagraph();
				pendingListLevel = 0;
				pendingListId = 0;
				activeEntries.Clear();
				SetDefaultParagraphFormat(new DefaultParagraphFormat());
				if (currentParagraph != null)
				{
					FormatParagraph(currentParagraph.Format);
				}
				currentParagraph = null;
				currentBody = null;
			}
		}

		if (hasTrailingBreak && ReadNextToken() == ShapeKind.NeedGetNextToken)
		{
			string linkName = bookmarkStack.Pop();
			if (linkName == BookmarkStart.b("", Id))
			{
				hasTrailingBreak = false;
				ClearHeaderFooters(currentSection);
			}
		}

		if (inNumbering)
		{
			contentStack.Pop();
			if (contentStack.Count == 0)
			{
				inNumbering = false;
				if (paragraphScope.Count > 0)
				{
					AddCurrentParagraph();
					currentParagraph = paragraphScope.Pop();
					AddDocumentObject(currentFootnote);
				}
				if (bodyScopeStack.Count > 0)
				{
					currentBody = bodyScopeStack.Pop();
				}
				else
				{
					currentBody = wgo().Body;
				}
				itemIndex2 = savedItemIndex2;
				nestingLevel = savedNestingLevel;
				isInField = savedIsInField;
				isCellPending = savedIsCellPending;
				currentTable = tableScopeStack.Pop() as Table;
				currentRow = rowStack.Pop();
				currentCell = cellStack.Pop();
				if (cellMapStack.Count > 0)
				{
					cellFormats = cellMapStack.Pop();
				}
			}
		}

		if (inHyperlink)
		{
			string code = valueStack.Pop();
			if (code == BookmarkStart.b("", Id))
			{
				if (fontTable.GetEntries().Count == 0)
				{
					fontTable.GetEntries().Add(pendingFieldCode);
					fontTable.GetFormats().Add(currentContext.Clone());
				}
				if (colorTable.GetEntries().Count == 0)
				{
					colorTable.GetEntries().Add(pendingHeaderText);
					colorTable.GetFormats().Add(currentContext.Clone());
				}

				if (hasFieldResult)
				{
					if (fontStack.Count > 0)
					{
						DocElement2 child = fontStack.Pop();
						if (valueStack.Count > 0 && fontStack.Count > 0)
						{
							child.GetChildren().Add(fontTable);
							fontTable = fontStack.Pop();
							fontTable.GetChildren().Add(child);
							fontStack.Push(fontTable);
						}
						if (fontStack.Count != 0)
						{
							fontTable = child.Clone();
						}
						else
						{
							fontTable = child;
						}
					}
				}
				else
				{
					fontTable.GetChildren().Add(colorTable);
					hasFieldResult = true;
					colorTable = new FieldResult();
					if (valueStack.Count > 0 && valueStack.Peek() == BookmarkStart.b("", Id) && fontStack.Count > 0)
					{
						DocElement2 parent = fontStack.Pop();
						parent.GetEntries().Add(fontTable);
						fontTable = parent.Clone();
					}
					if (fontStack.Count == 1)
					{
						DocElement2 root = fontStack.Pop();
						root.GetChildren().Add(fontTable);
						if (root.GetFieldType() == FieldType.FieldTOC)
						{
							fontStack.Push(root);
							fontTable = fontTable.Clone();
						}
						else
						{
							fontTable = root.Clone();
						}
					}
				}

				if (valueStack.Count > 0 && valueStack.Peek() == BookmarkStart.b("", Id))
				{
					inList = true;
				}
				else if (valueStack.Count > 0 && valueStack.Peek() == BookmarkStart.b("", Id))
				{
					inPicture = true;
				}

				if (fontStack.Count == 0)
				{
					if (valueStack.Count == 0)
					{
						CollectFieldChildren(fontTable);
						if (inSection)
						{
							inSection = false;
							listFormat = null;
						}
						inHyperlink = false;
						inPicture = false;
						inFieldCode = false;
						hasFieldResult = false;
						skipFlush = false;
						colorTable.GetEntries().Clear();
						colorTable.GetFormats().Clear();
						pendingFieldCode = string.Empty;
						pendingHeaderText = string.Empty;
					}
					else
					{
						inFieldCode = false;
					}
				}
			}
			else
			{
				CloseElement();
			}
		}

		Dictionary<string, object> properties = attributeStack.Peek();
		if (hasOpenList && properties != null && properties.ContainsKey(BookmarkStart.b("", Id)))
		{
			ApplyListNumbering();
			hasOpenList = false;
		}

		if (hasPushedLevel)
		{
			if (levelNames.Count > 0)
			{
				levelNames.Pop();
			}
			if (levelNames.Count == 0)
			{
				if (wgv() == ShapeKind.ListOverride)
				{
					ListLevel level = currentListOverride.GetLevels().GetLevel(itemIndex - 1).OverrideListLevel;
					CopyParagraphFormat(wgq().ParagraphFormat, level.ParagraphFormat);
					ApplyCharacterFormat(level.CharacterFormat, currentContext);
					CopyListLevel(wgq(), level);
					FormatParagraph(wgq().ParagraphFormat);
				}
				else
				{
					CopyParagraphFormat(wgl().Format, wgq().ParagraphFormat);
					ApplyCharacterFormat(wgq().CharacterFormat, currentContext);
				}
				currentParagraph = null;
				hasPushedLevel = false;
			}
		}

		if (hasPendingBreak)
		{
			if (borderStack.Count > 0)
			{
				borderStack.Pop();
			}
			if (borderStack.Count == 0)
			{
				hasPendingBreak = false;
				hasEndMark = false;
				tokenizer.Finished = false;
			}
		}

		if (currentTable != null && currentName == BookmarkStart.b("", Id))
		{
			ApplyParagraphFormat(false);
		}

		if (isFieldPending)
		{
			if (fieldNames.Count > 0)
			{
				fieldNames.Pop();
			}
			if (fieldNames.Count == 0)
			{
				isFieldPending = false;
			}
		}

		if (hasOverride)
		{
			if (hyperlinkTargets.Count > 0)
			{
				string shapeName = hyperlinkTargets.Pop();
				if (shapeName == BookmarkStart.b("", Id))
				{
					ApplyProperty(lastFontName, lastColorName);
					inTextBox = false;
					hasPendingShape = false;
					lastFontName = string.Empty;
					lastColorName = string.Empty;
				}
				else if (shapeName == BookmarkStart.b("", Id))
				{
					if (hyperlinkTargets.Count > 0)
					{
						hyperlinkTargets.Pop();
					}
					inRow = false;
					if (shapeStack.Count > 0)
					{
						currentShape.SetAttribute(4131, scaleX / group.NumLevel - currentShape.Left);
						currentShape.SetAttribute(4132, scaleY / group.NumLevel - currentShape.Top);
						group = shapeStack.Pop() as GroupShape;
						group.ChildObjects.Add(currentShape);
					}
					if (bodyScope.Count > 0)
					{
						currentBody = bodyScope.Pop();
					}
					if (paragraphStack.Count > 0)
					{
						currentParagraph = paragraphStack.Pop() as Paragraph;
					}
					if (flagStack.Count > 0)
					{
						inParagraph = flagStack.Pop();
					}
					if (listLevelStack.Count > 0 && currentTextBox != null)
					{
						activeEntries = listLevelStack.Pop();
						pendingListLevel = activeEntries.Count;
					}
				}
				else if (shapeName == BookmarkStart.b("", Id) && shapeStack.Count > 0)
				{
					GroupShape outerGroup = shapeStack.Pop() as GroupShape;
					outerGroup.ChildObjects.Add(currentShape);
					group = outerGroup;
				}

				if (hyperlinkTargets.Count == 0)
				{
					if (isFloating)
					{
						ApplyBackground(currentShape);
					}
					else if (currentShape != null && ((currentShape.IsImage && !currentShape.HasImageBytes) || hasEndMark))
					{
						DocPicture docPicture = currentParagraph.ChildObjects.LastItem as DocPicture;
						if (docPicture != null)
						{
							CopyShapeProperties(currentShape, layout);
							ApplyLayout(docPicture, layout);
						}
					}
					isCollectingText = false;
					hasOverride = false;
					flagSet = false;
					hasEndMark = false;
					currentShape = null;
					group = null;
				}
			}
		}
		else if (flagSet)
		{
			if (labelStack.Count > 0 && labelStack.Pop() == BookmarkStart.b("", Id))
			{
				flagSet = false;
			}
		}

		if (isFloating)
		{
			if (colorNameStack.Count > 0)
			{
				colorNameStack.Pop();
			}
			if (colorNameStack.Count == 0)
			{
				isFloating = false;
			}
		}
		attributeStack.Pop();
		if (!inHyperlink)
		{
			currentContext = contextStack.Pop();
		}

		if (stateNameStack.Count > 0)
		{
			string instruction = stateNameStack.Pop();
			if (instruction == BookmarkStart.b("", Id) && sectionStack.Count > 0)
			{
				savedContext = sectionStack.Pop();
			}
			else if (stateNameStack.Count > 0 && stateNameStack.Peek() == BookmarkStart.b("", Id) && isEscaped && savedContext == null)
			{
				isEscaped = false;
				savedContext = CreateBreakFormatSource();
				CopyFormat(currentContext, savedContext);
			}
		}

		if (fontNameStack != null && fontNameStack.Count > 0)
		{
			string tableName = fontNameStack.Pop();
			if (tableName == BookmarkStart.b("", Id))
			{
				if (listOverrideScopes.Count > 0)
				{
					borderSpecs = listOverrideScopes.Pop();
				}
				if (savedStyles.Count > 0)
				{
					currentStyles = savedStyles.Pop();
				}
			}
		}
	}

	/// <summary>
	/// The target of a hyperlink field from its \datafield text (hex digits of the hyperlink object the group end
	/// keeps, DocElement2.GetRawText): the ASCII text after the object's 44-byte header, less the 68 bytes of header
	/// and trailer; other field types give nothing. (Twins RtfReader.11 / ListFormatter.10 ExtractFieldResult.)
	/// </summary>
	private string GetFieldResultText(string data, FieldType fieldType)
	{
		string result = string.Empty;
		if (!string.IsNullOrEmpty(data))
		{
			if (data.Contains(BookmarkStart.b("'\\", 11)))
			{
				data = data.Substring(0, data.LastIndexOf(BookmarkStart.b("'\\", 11)) + 48);
			}
			byte[] buffer = new byte[data.Length / 2];
			for (int i = 0; i < buffer.Length; i++)
			{
				buffer[i] = System.Convert.ToByte(data.Substring(i * 2, 2), 16);
			}
			if (fieldType == FieldType.FieldHyperlink)
			{
				int headerLength = 68;
				if (buffer.Length > headerLength)
				{
					int count = buffer.Length - headerLength;
					byte[] text = new byte[count];
					System.Array.Copy(buffer, 44, text, 0, count);
					result = System.Text.Encoding.ASCII.GetString(text, 0, count).Replace(BookmarkStart.b("'\\", 11), string.Empty);
				}
			}
		}
		return result;
	}
}

/// <summary>
/// The field group's \datafield text (RtfDocumentReader group end) and its copy (the twin RtfReader.5 takes the next
/// group from it). Same names as the out ListFormatter field block's DocElement2 (Clone, rawText): drop one of the two if that block comes into the build.
/// </summary>
internal partial class DocElement2
{
	private string rawText;

	public void SetRawText(string text) { rawText = text; }
	public string GetRawText() { return rawText; }
	public DocElement2 Clone() { return (DocElement2)MemberwiseClone(); }
}
