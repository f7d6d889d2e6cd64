internal partial class RtfDocumentReader : System.IDisposable
{
	/// <summary>
	/// Runs as a group closes: it pops one entry from each per-group stack that applies and, where
	/// a stack drops to empty, finishes the construct that stack tracked and clears its flags. Most
	/// pops check Count first, but ParagraphLevelStack, ValueStack, NameStack, TextStack,
	/// PendingTextStack, RowContextStack and PropertyBagStack are popped or peeked without a check,
	/// so each must hold an entry for this group or the call throws InvalidOperationException.
	/// </summary>
	private void ProcessRtfTokens ()
	{
		// The same fixed key is passed with an empty string to BookmarkStart.b for every name
		// comparison below; it never changes inside the method.
		int statement=14;
		if (groupKeys != null && groupKeys.Count > 0) {
			groupKeys.Pop();
		}
		if (InTableFlags != null && InTableFlags.Count > 0) {
			isInTextFrame=InTableFlags.Pop();
		}
		// The embedded object is completed only when its last LinkTargetStack entry is popped; the
		// paragraph then receives the object, a separator mark, the picture and an end mark, in
		// that order.
		if (isCharacterOpen && LinkTargetStack != null && LinkTargetStack.Count > 0) {
			LinkTargetStack.Pop();
			if (LinkTargetStack.Count==0) {
				isCharacterOpen = false;
				// If currentPicture is not a DocPicture, the as cast gives null, which is stored
				// in kfi and also passed to AddObject.
				currentOleObject.kfi = currentPicture as WelriTec.Fields.DocPicture;
				AddObject((WelriTec.Interface.IDocumentObject)currentOleObject);
				GetActiveParagraph().AppendFieldMark(WelriTec.Documents.FieldMarkType.FieldSeparator);
				AddObject((WelriTec.Interface.IDocumentObject)(currentPicture as WelriTec.Fields.DocPicture));
				GetActiveParagraph().AppendFieldMark(WelriTec.Documents.FieldMarkType.FieldEnd);
				currentOleObject = null;
				currentPicture = null;
			}
		}
		if (ShadingTableStack != null && ShadingTableStack.Count > 0) {
			ShadingTable = ShadingTableStack.Pop();
		}
		tokenizer.ᜀ (WelriTec.Documents.RtfTokenType.GroupEnd);
		if (IndentStack.Count > 0) {
			IndentStack.Pop();
		}
		// ParagraphLevelStack is popped without a count check, and the popped value is handed to
		// SetCodePage.
		pendingLevels = 0;
		SetCodePage (ParagraphLevelStack.Pop());
		// Table-block state ends only when FontStack empties; if isAtEnd is set, the saved list
		// paragraph and character formats are applied again, anchorParagraph is restored and
		// currentFormat becomes pendingFormat before the table type is reset to None.
		if (IsTableActive ( )) {
			FontStack.Pop();
			if (FontStack.Count==0) {
				hasPendingBreak = false;
				hasPendingBody = false;
				if (isAtEnd) {
					isAtEnd = false;
					CopyParagraphFormat(GetActiveParagraph().Format, listParagraphFormat);
					ApplyCharacterFormat(listCharacterFormat, currentFormat);
					RestoreParagraph(anchorParagraph);
					currentFormat=pendingFormat;
				}
				isFieldOpen = false;
				isGroupPending = false;
				SetTableType(WelriTec.Documents.RtfTableType.None);
			}
		}
		// ColorStack is popped when either flag is set, but an empty stack clears only hasEscape;
		// isInFootnote is cleared later, in the bookmark-name branch.
		if (hasEscape || isInFootnote) {
			if (ColorStack.Count > 0) {
				ColorStack.Pop();
			}
			if (ColorStack.Count==0) {
				hasEscape = false;
			}
		}
		// This test comes before the pop so that an empty TextStack clears the flag and the pop is
		// skipped, instead of throwing.
		if (isDocPropOpen && TextStack.Count==0) {
			isDocPropOpen = false;
		}
		if (isDocPropOpen) {
			TextStack.Pop();
		}
		// When ValueStack empties, the pending paragraph is appended and the row and cell
		// counters, shading table, cell state, paragraph format and character format are reset;
		// currentParagraph and currentBody are nulled afterwards.
		if (hasColumnBreak || hasSectionBreak) {
			ValueStack.Pop();
			if (ValueStack.Count==0) {
				hasColumnBreak = false;
				hasSectionBreak = false;
				AppendParagraph ();
				rowCellCount = 0;
				cellCount = 0;
				ShadingTable.Clear();
				SetCellState(new CellState());
				if (currentParagraph != null) {
					ResetParagraphFormat (currentParagraph.Format);
				}
				if (baseCharacterFormat != null) {
					currentFormat = baseCharacterFormat.Clone2();
				} else {
					currentFormat = new CharacterStyle2();
				}
				currentParagraph=null;
				currentBody=null;
			}
		}
		// currentBody is set to the current section's body each time the last NameStack entry
		// closes, whether or not a saved paragraph was restored.
		if (isInShape) {
			NameStack.Pop();
			if (NameStack.Count==0) {
				isInShape = false;
				if (ParagraphObjectStack.Count > 0) {
					AppendParagraph ();
					RestoreParagraph(ParagraphObjectStack.Pop());
					AddObject((WelriTec.Interface.IDocumentObject)pendingObject);
				}
				currentBody=GetCurrentSection ( ).Body;
			}
		}
		if (isFieldOpen2) {
			string pendingText = PendingTextStack.Pop();
			if (pendingText==WelriTec.BookmarkStart.b ("", statement)) {
				// Makes sure ParseState and FormatState each hold at least one text and format
				// pair before the state is linked into its parent.
				if (ParseState.ᜁ ( ).Count==0) {
					ParseState.ᜁ ( ).Add(accumulatedText);
					ParseState.ᜃ ( ).Add(currentFormat.Clone2());
				}
				if (FormatState.ᜀ ( ).Count==0) {
					FormatState.ᜀ ( ).Add(accumulatedText2);
					FormatState.ᜁ ( ).Add(currentFormat.Clone2());
				}
				// On the first close after a field opens, FormatState is attached to ParseState
				// exactly once and replaced by a new sprᰦ, then ParseState is folded into the
				// state popped from ParseStateStack.
				if (!isStateCommitted) {
					ParseState.ᜇ ( ).Add(FormatState);
					isStateCommitted = true;
					FormatState = new sprᰦ();
					if (PendingTextStack.Count > 0 && PendingTextStack.Peek()==WelriTec.BookmarkStart.b ("", statement) && ParseStateStack.Count > 0) {
						sprῇ parentState = ParseStateStack.Pop();
						parentState.ᜁ ( ).Add(ParseState);
						ParseState = parentState.ᜀ ( );
					}
					// With one state left, it takes ParseState as a child; for FieldTOC it is
					// pushed back so later groups still attach under it, otherwise it stays
					// popped.
					if (ParseStateStack.Count==1) {
						sprῇ fieldState = ParseStateStack.Pop();
						fieldState.ᜇ ( ).Add(ParseState);
						if (fieldState.ᜆ () == WelriTec.FieldType.FieldTOC) {
							ParseStateStack.Push(fieldState);
							ParseState = ParseState.ᜀ ( );
						} else {
							ParseState = fieldState.ᜀ ( );
						}
					}
				} else if (ParseStateStack.Count > 0) {
					sprῇ innerState = ParseStateStack.Pop();
					if (PendingTextStack.Count > 0 && ParseStateStack.Count > 0) {
						innerState.ᜇ ( ).Add(ParseState);
						ParseState = ParseStateStack.Pop();
						ParseState.ᜇ ( ).Add(innerState);
						ParseStateStack.Push(ParseState);
					}
					if (ParseStateStack.Count==0) {
						ParseState = innerState;
					} else {
						ParseState = innerState.ᜀ ( );
					}
				}
				if (PendingTextStack.Count > 0 && PendingTextStack.Peek()==WelriTec.BookmarkStart.b ("", statement)) {
					isFlagged = true;
				} else if (PendingTextStack.Count > 0 && PendingTextStack.Peek()==WelriTec.BookmarkStart.b ("", statement)) {
					isEscaped = true;
				}
				// The field is complete only when both stacks are empty: its children are
				// collected from the final ParseState and every field flag, including
				// isInTextFrame, is reset.
				if (ParseStateStack.Count==0 && PendingTextStack.Count==0) {
					CollectFieldChildren(ParseState);
					if (isPictureOpen) {
						isPictureOpen = false;
						formData = null;
					}
					isFieldOpen2 = false;
					isEscaped = false;
					isNestedField = false;
					isStateCommitted = false;
					isInTextFrame = false;
					FormatState.ᜂ ( );
				}
			} else {
				ProcessNameStack ( );
			}
		}
		// Peek rather than Pop keeps the bag available to the checks below; it is popped near the
		// end of the method.
		System.Collections.Generic.Dictionary<string,object> properties = PropertyBagStack.Peek();
		if (inListOverride && properties != null && properties.ContainsKey (WelriTec.BookmarkStart.b("", statement))) {
			ApplyListLevel ( );
			inListOverride = false;
		}
		// In the override table, the override at nextOverrideIndex - 1 is merged with the current
		// list level, so nextOverrideIndex must be at least 1 when this runs.
		if (isListOpen) {
			if (ListOverrideStack.Count > 0) {
				ListOverrideStack.Pop();
			}
			if (ListOverrideStack.Count==0) {
				if (GetTableType ( ) == WelriTec.Documents.RtfTableType.ListOverrideTable) {
					WelriTec.Documents.ListLevel overrideLevel = listContext.ᜃ ( ).ᜀ(nextOverrideIndex - 1).OverrideListLevel;
					CopyParagraphFormat(GetCurrentListLevel().ParagraphFormat, overrideLevel.ParagraphFormat);
					ApplyCharacterFormat(overrideLevel.CharacterFormat, currentFormat);
					CopyListLevel(GetCurrentListLevel(), overrideLevel);
					ResetParagraphFormat(GetCurrentListLevel().ParagraphFormat);
				} else {
					CopyParagraphFormat(GetActiveParagraph().Format, GetCurrentListLevel().ParagraphFormat);
					ApplyCharacterFormat(GetCurrentListLevel().CharacterFormat, currentFormat);
				}
				RestoreParagraph ((WelriTec.Documents.Paragraph)null);
				currentFormat=CreateFormatFromSource ();
				isListOpen = false;
			}
		}
		if (hasPendingBreak) {
			if (StyleStack.Count > 0) {
				StyleStack.Pop();
			}
			if (StyleStack.Count==0) {
				hasPendingBreak = false;
				hasPendingBody = false;
				tokenizer.ᜁ(false);
			}
		}
		// altKey must not be null here, or StartsWith throws.
		if (baseCharacterFormat != null && altKey.StartsWith(WelriTec.BookmarkStart.b("", statement))) {
			CopyCharacterFormat(baseCharacterFormat, currentFormat);
		}
		// Outside a field, the character format saved for this group is restored; inside a field,
		// currentFormat is kept.
		if (!isFieldOpen2) {
			currentFormat = RowContextStack.Pop();
		}
		if (currentTable != null && currentKey==WelriTec.BookmarkStart.b ("", statement)) {
			FlushParagraphItems(false);
		}
		if (isImageGroup) {
			if (ImagePathStack.Count > 0) {
				ImagePathStack.Pop();
			}
			if (ImagePathStack.Count==0) {
				isImageGroup = false;
			}
		}
		// The popped bookmark name picks the action: one name applies the pending attribute,
		// another pops an extra entry and restores the saved group shape, body, paragraph and
		// escape flag, and a third attaches currentShape to the popped group shape.
		if (isFormatLocked) {
			if (BookmarkNameStack.Count > 0) {
				string bookmarkName = BookmarkNameStack.Pop();
				if (bookmarkName==WelriTec.BookmarkStart.b ("", statement)) {
					ApplyAttribute(CurrentFontName, CurrentStyleName);
					isInFooter = false;
					isInHeader = false;
					CurrentFontName = string.Empty;
					CurrentStyleName = string.Empty;
				} else if (bookmarkName==WelriTec.BookmarkStart.b ("", statement)) {
					if (BookmarkNameStack.Count > 0) {
						BookmarkNameStack.Pop();
					}
					isInFootnote = false;
					if (GroupShapeStack.Count > 0) {
						currentGroupShape = GroupShapeStack.Pop() as GroupShape;
						currentGroupShape.__nd1f2cb680a51d3612e08c2e9 ( ).Add(currentShape);
					}
					if (SectionBodyStack.Count > 0) {
						currentBody=SectionBodyStack.Pop();
					}
					if (ParagraphStack.Count > 0) {
						currentParagraph = ParagraphStack.Pop();
					}
					if (BoolFlagStack.Count > 0) {
						hasEscape = BoolFlagStack.Pop();
					}
				} else if (bookmarkName==WelriTec.BookmarkStart.b ("", statement) && GroupShapeStack.Count > 0) {
					GroupShape groupShape = GroupShapeStack.Pop() as GroupShape;
					groupShape.__nd1f2cb680a51d3612e08c2e9 ( ).Add(currentShape);
					currentGroupShape=groupShape;
				}
				// Once the last name is gone, the shape is finished, and its layout is applied to
				// the last child of currentParagraph when that child is a picture;
				// currentParagraph must be non-null on that path.
				if (BookmarkNameStack.Count==0) {
					if (isHeaderContext && hasCaption) {
						ApplyBackground(currentShape);
					} else if (currentShape != null && ((currentShape.ជ ( ) && !currentShape.HasTextWrapping ( )) || hasPendingBody)) {
						WelriTec.Fields.DocPicture picture = currentParagraph.ChildObjects.LastItem as WelriTec.Fields.DocPicture;
						if (picture != null) {
							ApplyShapeSettings((ShapeCore)currentShape, imageLayout);
							ApplyPictureFormat((WelriTec.Interface.IPicture)picture, imageLayout);
						}
					}
					isShapeOpen = false;
					isFormatLocked = false;
					forceVisible = false;
					hasPendingBody = false;
					currentShape = null;
					currentGroupShape = null;
				}
			}
		} else if (forceVisible && HyperlinkStack.Count > 0 && HyperlinkStack.Pop()==WelriTec.BookmarkStart.b ("", statement)) {
			forceVisible = false;
		}
		if (isHeaderContext) {
			if (FieldInstructionStack.Count > 0) {
				FieldInstructionStack.Pop();
			}
			if (FieldInstructionStack.Count==0) {
				isHeaderContext = false;
			}
		}
		PropertyBagStack.Pop();
		// A matching group name restores the NumberedLists and NamedStyles collections saved on
		// their stacks.
		if (GroupNameStack != null && GroupNameStack.Count > 0) {
			string groupName = GroupNameStack.Pop();
			if (groupName==WelriTec.BookmarkStart.b ("", statement)) {
				if (NumberedListsStack.Count > 0) {
					NumberedLists = NumberedListsStack.Pop();
				}
				if (NamedStylesStack.Count > 0) {
					NamedStyles = NamedStylesStack.Pop();
				}
			}
		}
	}
}
