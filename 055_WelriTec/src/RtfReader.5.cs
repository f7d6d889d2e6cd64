/*
 * Undoes, at the close of an RTF group, the parser state that was saved when the group opened, and
 * finishes any construct whose group has just ended. Most modes follow one pattern: a flag marks
 * the mode, a stack gets one entry per nested group, and when that stack empties the flag is
 * cleared and the collected content is flushed into the document. The property bag, code page and
 * child frame stacks are popped on every call, so openings and closings must stay balanced. The
 * order of steps matters, because later blocks read state that earlier blocks restore.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfReader : IDisposable
{
	/// <summary>
	/// Handles one group end by popping each active mode's stack in a fixed sequence, then
	/// restoring the shared property bag, frame, style, colour and font state.
	/// </summary>
	private void ParseRtfDocument()
	{
		// Key passed to every ColumnCollection.b lookup below; each tag comparison in this method
		// uses it.
		const int stringKey = 14;

		if (this.PendingFlags.Count > 0)
		{
			this.hasAllBorders = this.PendingFlags.Pop();
		}
		if (this.hasTabStops)
		{
			this.hasTabStops = false;
		}
		if (this.ParagraphFormatStack.Count > 0)
		{
			this.currentParagraphFormat = this.ParagraphFormatStack.Pop();
		}
		if (this.DocumentPartStack != null && this.DocumentPartStack.Count > 0)
		{
			this.DocumentPartStack.Pop();
		}
		if (this.BoolStack != null && this.BoolStack.Count > 0)
		{
			this.IsFieldResult2 = this.BoolStack.Pop();
		}

		// The popped field code is compared with a marker tag; on a match, the collected
		// PendingFieldCode goes to GroupState.ᜀ and is cleared so the next code starts empty.
		if (this.IsFontTableOpen && this.FieldCodeStack != null && this.FieldCodeStack.Count > 0)
		{
			string fieldCode = this.FieldCodeStack.Pop();
			if (fieldCode.Equals(ColumnCollection.b("", stringKey)))
			{
				this.IsFontTableOpen = false;
				if (this.GroupState != null)
				{
					this.GroupState.ᜀ(this.PendingFieldCode);
				}
				this.PendingFieldCode = string.Empty;
			}
		}

		if (this.LineBreakClearStack.Count > 0)
		{
			this.CurrentLineBreakClear = this.LineBreakClearStack.Pop();
		}

		// Ends symbol text when the marker content is popped; ContentStack is set to null, so this
		// block stays inactive until something replaces it.
		if (this.IsRowDefined && this.IsSymbolText && this.ContentStack != null && this.ContentStack.Count > 0)
		{
			string content = this.ContentStack.Pop();
			if (content.Equals(ColumnCollection.b("", stringKey)))
			{
				this.IsSymbolText = false;
				this.ContentStack = null;
				if (this.currentOleObject != null)
				{
					this.currentOleObject.ObjectType = this.CurrentFieldCode;
				}
			}
		}

		// The embedded object ends when TextRunStack empties: the object is appended, then any
		// picture is wrapped between a separator and an end mark so that it becomes the field
		// result.
		if (this.IsRowDefined && this.TextRunStack != null && this.TextRunStack.Count > 0)
		{
			this.TextRunStack.Pop();
			if (this.TextRunStack.Count == 0)
			{
				this.IsRowDefined = false;
				this.currentOleObject.lcc = this.Picture as DocPicture;
				this.AppendItem(this.currentOleObject);
				if (this.Picture != null)
				{
					this.ᜯ().AppendFieldMark(FieldMarkType.FieldSeparator);
					this.AppendItem(this.Picture as DocPicture);
					this.ᜯ().AppendFieldMark(FieldMarkType.FieldEnd);
				}
				// Cleared so the next object group cannot reuse this object or picture.
				this.currentOleObject = null;
				this.Picture = null;
			}
		}

		if (this.FontDefinitionStack != null && this.FontDefinitionStack.Count > 0)
		{
			this.FontDefinitions = this.FontDefinitionStack.Pop();
		}

		this.Lexer.ᜀ(RtfTokenType.GroupEnd);
		if (this.DepthStack.Count > 0)
		{
			this.DepthStack.Pop();
		}
		// TextOffset is reset on every group end, so offsets never carry across groups.
		this.TextOffset = 0;
		// Popped without a count check, so each group end relies on a code page having been pushed
		// when the group opened.
		this.ᜄ(this.CodePageStack.Pop());

		// Leaving the last skipped-text group clears the field and break flags; only when
		// HasPendingBreak is set are the saved list paragraph and character formats applied and
		// the cloned paragraph made current.
		if (this.ShouldSkipText())
		{
			this.ListStack.Pop();
			if (this.ListStack.Count == 0)
			{
				this.IsFieldResult = false;
				this.hasPendingBreak = false;
				if (this.HasPendingBreak)
				{
					this.HasPendingBreak = false;
					this.ᜀ(this.ᜯ().Format, this.listParagraphFormat);
					this.ApplyCharacterFormat(this.listCharacterFormat, this.CurrentFrame);
					this.currentParagraph = this.clonedParagraph;
				}
				this.IsSectionBreak = false;
				this.IsParagraphMarked = false;
				this.ᜀ(RtfTableType.None);
			}
		}

		if (this.IsCollectingText || this.isCharFormatOpen)
		{
			if (this.CharacterStyleStack.Count > 0)
			{
				this.CharacterStyleStack.Pop();
			}
			if (this.CharacterStyleStack.Count == 0)
			{
				this.IsCollectingText = false;
			}
		}

		// The flag is cleared before the pop when ListNameStack is already empty, so the pop below
		// never runs on an empty stack.
		if (this.IsOptionalGroup && this.ListNameStack.Count == 0)
		{
			this.IsOptionalGroup = false;
		}
		if (this.IsOptionalGroup)
		{
			this.ListNameStack.Pop();
		}

		// When the last special or skipped group closes, the open paragraph is added to the body
		// first, and only then are the list, column, font and cell state reset and the paragraph
		// and body dropped.
		if (this.IsInSpecialGroup || this.IsDestinationSkipped)
		{
			this.SectionStyleStack.Pop();
			if (this.SectionStyleStack.Count == 0)
			{
				this.IsInSpecialGroup = false;
				this.IsDestinationSkipped = false;
				this.AddParagraphToBody();
				this.listLevel = 0;
				this.columnIndex = 0;
				this.FontDefinitions.Clear();
				this.ᜀ(new CellState());
				if (this.currentParagraph != null)
				{
					this.ResetParagraphFormat(this.currentParagraph.Format);
				}
				this.currentParagraph = null;
				this.currentBody = null;
			}
		}

		// Leaving the last level-text group restores the context saved when it began: the outer
		// paragraph, the body (falling back to ᜫ().Body), the counters saved in hpr, hpt, hps and
		// hpu, and the enclosing table, row and cell.
		if (this.IsLevelText)
		{
			this.LevelNameStack.Pop();
			if (this.LevelNameStack.Count == 0)
			{
				this.IsLevelText = false;
				if (this.OpenParagraphs.Count > 0)
				{
					this.AddParagraphToBody();
					this.currentParagraph = this.OpenParagraphs.Pop();
					this.hph = null;
				}
				if (this.BodyContextStack.Count > 0)
				{
					this.currentBody = this.BodyContextStack.Pop();
				}
				else
				{
					this.currentBody = this.ᜫ().Body;
				}
				this.itemCounter = this.hpr;
				this.lastItemIndex = this.hpt;
				this.isInitial = this.hps;
				this.isPendingTable = this.hpu;
				// These three stacks are popped without checks, so they must have been pushed
				// together when level text began.
				this.currentTable = this.OpenTables.Pop();
				this.currentRow = this.OpenRows.Pop();
				this.CurrentCell = this.OpenCells.Pop();
				if (this.SavedCellFormats.Count > 0)
				{
					this.CellFormats = this.SavedCellFormats.Pop();
				}
			}
		}

		// Builds the field tree: GroupStack holds the open FieldNode ancestors, FieldStack2 the
		// tags of open groups, and GroupState the node being filled.
		if (this.HasPendingTag)
		{
			string tag = this.FieldStack2.Pop();
			if (tag == ColumnCollection.b("", stringKey))
			{
				// Ensures the node has at least one text entry paired with the current frame;
				// ParserState receives the same treatment for its argument.
				if (this.GroupState.ᜂ().Count == 0)
				{
					this.GroupState.ᜂ().Add(this.PendingText);
					this.GroupState.ᜄ().Add(this.CurrentFrame.ᜀ());
				}
				if (this.ParserState.ᜀ().Count == 0)
				{
					this.ParserState.ᜀ().Add(this.FieldArgument);
					this.ParserState.ᜁ().Add(this.CurrentFrame.ᜀ());
				}

				// The ស flag separates a first marker close, which attaches ParserState and starts
				// a fresh FieldResult, from later closes, which fold the popped node back into its
				// parent.
				if (this.ស)
				{
					if (this.GroupStack.Count > 0)
					{
						FieldNode field = this.GroupStack.Pop();
						if (this.FieldStack2.Count > 0 && this.GroupStack.Count > 0)
						{
							field.ᜊ().Add(this.GroupState);
							this.GroupState = this.GroupStack.Pop();
							this.GroupState.ᜊ().Add(field);
							this.GroupStack.Push(this.GroupState);
						}
						if (this.GroupStack.Count != 0)
						{
							this.GroupState = field.ᜇ();
						}
						else
						{
							this.GroupState = field;
						}
					}
				}
				else
				{
					this.GroupState.ᜊ().Add(this.ParserState);
					this.ស = true;
					this.ParserState = new FieldResult();
					if (this.FieldStack2.Count > 0 && this.FieldStack2.Peek() == ColumnCollection.b("", stringKey) && this.GroupStack.Count > 0)
					{
						FieldNode parent = this.GroupStack.Pop();
						parent.ᜂ().Add(this.GroupState);
						this.GroupState = parent.ᜇ();
					}
					// When only the root is left it takes the current node; a TOC root is pushed
					// back, so it stays open for the entries that follow.
					if (this.GroupStack.Count == 1)
					{
						FieldNode root = this.GroupStack.Pop();
						root.ᜊ().Add(this.GroupState);
						if (root.ᜉ() == FieldType.FieldTOC)
						{
							this.GroupStack.Push(root);
							this.GroupState = this.GroupState.ᜇ();
						}
						else
						{
							this.GroupState = root.ᜇ();
						}
					}
				}

				if (this.FieldStack2.Count > 0 && this.FieldStack2.Peek() == ColumnCollection.b("", stringKey))
				{
					this.IsPaused = true;
				}
				else if (this.FieldStack2.Count > 0 && this.FieldStack2.Peek() == ColumnCollection.b("", stringKey))
				{
					this.IsTrimmed = true;
				}

				// Both stacks empty means the outermost field is complete: its paragraphs are
				// collected and every field flag is reset.
				if (this.GroupStack.Count == 0 && this.FieldStack2.Count == 0)
				{
					this.CollectParagraphs(this.GroupState);
					if (this.isDocumentOpen)
					{
						this.isDocumentOpen = false;
						this.Items = null;
					}
					this.HasPendingTag = false;
					this.IsTrimmed = false;
					this.ឦ = false;
					this.ស = false;
					this.IsFieldResult2 = false;
					this.ParserState.ᜂ();
				}
			}
			else
			{
				this.FlushFrame();
			}
		}

		// Peeked here and popped only after the shape and list blocks, so this check reads the bag
		// belonging to the closing group.
		Dictionary<string, object> properties = this.PropertyBagStack.Peek();
		if (this.hasPendingStyle && properties != null && properties.ContainsKey(ColumnCollection.b("", stringKey)))
		{
			this.BuildBulletText();
			this.hasPendingStyle = false;
		}

		if (this.IsInField)
		{
			if (this.BookmarkStack.Count > 0)
			{
				this.BookmarkStack.Pop();
			}
			if (this.BookmarkStack.Count == 0)
			{
				if (this.ᜱ() == RtfTableType.ListOverrideTable)
				{
					// overrideIndex is reduced by one before the lookup; for example,
					// overrideIndex 3 passes 2.
					ListLevel level = this.ᝑ.ᜃ().ᜀ(this.overrideIndex - 1).OverrideListLevel;
					this.ᜀ(this.ᜤ().ParagraphFormat, level.ParagraphFormat);
					this.ApplyCharacterFormat(level.CharacterFormat, this.CurrentFrame);
					this.ᜀ(this.ᜤ(), level);
					this.ResetParagraphFormat(this.ᜤ().ParagraphFormat);
				}
				else
				{
					this.ᜀ(this.ᜯ().Format, this.ᜤ().ParagraphFormat);
					this.ApplyCharacterFormat(this.ᜤ().CharacterFormat, this.CurrentFrame);
				}
				this.currentParagraph = null;
				this.IsInField = false;
			}
		}

		// When the last field-result style group closes, the lexer is called with false and both
		// break flags are cleared.
		if (this.IsFieldResult)
		{
			if (this.ParagraphStyleStack.Count > 0)
			{
				this.ParagraphStyleStack.Pop();
			}
			if (this.ParagraphStyleStack.Count == 0)
			{
				this.IsFieldResult = false;
				this.hasPendingBreak = false;
				this.Lexer.ᜁ(false);
			}
		}

		if (this.currentTable != null && this.TagName == ColumnCollection.b("", stringKey))
		{
			this.StartParagraph(false);
		}

		if (this.hny)
		{
			if (this.HyperlinkStack.Count > 0)
			{
				this.HyperlinkStack.Pop();
			}
			if (this.HyperlinkStack.Count == 0)
			{
				this.hny = false;
			}
		}

		if (this.IsFootnote)
		{
			if (this.AnnotationStack.Count > 0)
			{
				string name = this.AnnotationStack.Pop();
				if (name == ColumnCollection.b("", stringKey))
				{
					this.ApplyProperty(this.LastToken, this.hot);
					this.isFlowSuspended = false;
					this.isColorTable = false;
					this.LastToken = string.Empty;
					this.hot = string.Empty;
				}
				else if (name == ColumnCollection.b("", stringKey))
				{
					if (this.AnnotationStack.Count > 0)
					{
						this.AnnotationStack.Pop();
					}
					this.isCharFormatOpen = false;
					if (this.hol.Count > 0)
					{
						// Uses hob before it is replaced: for example, Width 2000, a ZOrderValue
						// of 2 and a left of 100 store 900.
						this.hoa.ᜀ(4131, (object)(this.Width / this.hob.ZOrderValue() - this.hoa.GetLeft()));
						this.hoa.ᜀ(4132, (object)(this.Height / this.hob.ZOrderValue() - this.hoa.GetTop()));
						// The child shape is then added to the parent group popped from hol, which
						// becomes the current group.
						this.hob = this.hol.Pop() as GroupShape;
						this.hob.GetItems().Add(this.hoa);
					}
					if (this.ContainerStack.Count > 0)
					{
						this.currentBody = this.ContainerStack.Pop();
					}
					if (this.ParagraphStack.Count > 0)
					{
						this.currentParagraph = this.ParagraphStack.Pop();
					}
					if (this.FlagStack.Count > 0)
					{
						this.IsCollectingText = this.FlagStack.Pop();
					}
				}
				else if (name == ColumnCollection.b("", stringKey))
				{
					if (this.hol.Count > 0)
					{
						GroupShape group = this.hol.Pop() as GroupShape;
						group.GetItems().Add(this.hoa);
						this.hob = group;
					}
				}

				// The shape is finished once AnnotationStack empties: an inline shape in the first
				// pass is appended as it stands; otherwise, an image without floating content, or
				// any shape when a break is pending, copies its layout onto the paragraph's last
				// picture, if there is one.
				if (this.AnnotationStack.Count == 0)
				{
					if (this.IsFirstPass && this.isInlineShape)
					{
						this.AppendItem(this.hoa);
					}
					else if (this.hoa != null)
					{
						if ((this.hoa.IsImage() && !this.hoa.HasFloatingContent()) || this.hasPendingBreak)
						{
							DocPicture picture = this.currentParagraph.ChildObjects.LastItem as DocPicture;
							if (picture != null)
							{
								this.CopyShapeLayout(this.hoa, this.PictureTarget);
								this.ᜀ(picture, this.PictureTarget);
							}
						}
					}
					this.hor = false;
					this.IsFootnote = false;
					this.IsDone = false;
					this.hasPendingBreak = false;
					this.hoa = null;
					this.hob = null;
				}
			}
		}
		else if (this.IsDone && this.NameStack.Count > 0 && this.NameStack.Pop() == ColumnCollection.b("", stringKey))
		{
			this.IsDone = false;
		}

		if (this.IsFirstPass)
		{
			if (this.ControlWordStack.Count > 0)
			{
				this.ControlWordStack.Pop();
			}
			if (this.ControlWordStack.Count == 0)
			{
				this.IsFirstPass = false;
			}
		}

		// The frame is restored only when no field tag is pending, so the field's frame survives
		// its inner group ends.
		this.PropertyBagStack.Pop();
		if (!this.HasPendingTag)
		{
			this.CurrentFrame = this.ChildStateStack.Pop();
		}

		// A matching style tag restores the saved format; otherwise, when the next tag matches and
		// the ថ flag is set, a source format is created once from the current frame.
		if (this.ParagraphStyleStack2.Count > 0)
		{
			string style = this.ParagraphStyleStack2.Pop();
			if (style == ColumnCollection.b("", stringKey) && this.FormatStateStack.Count > 0)
			{
				this.resolvedFormat = this.FormatStateStack.Pop();
			}
			else if (this.ParagraphStyleStack2.Count > 0 && this.ParagraphStyleStack2.Peek() == ColumnCollection.b("", stringKey) && this.ថ && this.resolvedFormat == null)
			{
				this.ថ = false;
				this.resolvedFormat = this.CreateSourceFormat();
				this.CopyFormatState(this.CurrentFrame, this.resolvedFormat);
			}
		}

		// Closing the matching group restores the colour and font tables that were saved when it
		// opened.
		if (this.FieldStack != null && this.FieldStack.Count > 0)
		{
			string field = this.FieldStack.Pop();
			if (field == ColumnCollection.b("", stringKey))
			{
				if (this.ColorsByIndexStack.Count > 0)
				{
					this.ColorsByIndex = this.ColorsByIndexStack.Pop();
				}
				if (this.FontTableStack.Count > 0)
				{
					this.FontTable = this.FontTableStack.Pop();
				}
			}
		}
	}
}
