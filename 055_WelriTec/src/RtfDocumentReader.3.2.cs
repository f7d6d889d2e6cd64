internal partial class RtfDocumentReader : System.IDisposable
{
	/// <summary>
	/// True when ᜮ() returns a table type other than None, or when any one of isAtEnd, isFieldOpen
	/// or isGroupPending is set.
	/// </summary>
	private bool IsTableActive()
	{
		return ᜮ() != WelriTec.Documents.RtfTableType.None || isAtEnd || isFieldOpen || isGroupPending;
	}

	/// <summary>
	/// Pushes per-group state on entering a group. groupKeys, ShadingTableStack, IndentStack,
	/// ParagraphLevelStack and PropertyBagStack get an entry on every call, and the other stacks
	/// get one only when their guarding condition holds.
	/// </summary>
	private void ResetStacks()
	{
		int key = 13;

		// groupKeys and LinkTargetStack are created on first use here.
		if (groupKeys == null)
		{
			groupKeys = new System.Collections.Generic.Stack<string>();
		}
		groupKeys.Push(WelriTec.BookmarkStart.b("", key));
		ShadingTableStack.Push(ShadingTable);

		// Pushes only when GroupNameStack already holds entries, so an empty stack stays empty.
		if (GroupNameStack != null && GroupNameStack.Count > 0)
		{
			GroupNameStack.Push(WelriTec.BookmarkStart.b("", key));
		}

		if (LinkTargetStack == null)
		{
			LinkTargetStack = new System.Collections.Generic.Stack<string>();
		}
		if (isCharacterOpen)
		{
			LinkTargetStack.Push(WelriTec.BookmarkStart.b("", key));
		}

		tokenizer.ᜀ(WelriTec.Documents.RtfTokenType.GroupStart);
		IndentStack.Push(CurrentSectionIndex);
		// Saves the current code page, or 0 when no encoding is set.
		ParagraphLevelStack.Push(codePageEncoding != null ? codePageEncoding.CodePage : 0);

		if (IsTableActive())
		{
			FontStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (hasPendingBreak)
		{
			StyleStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (isDocPropOpen)
		{
			TextStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (hasEscape)
		{
			ColorStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (hasColumnBreak || hasSectionBreak)
		{
			ValueStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (isInShape)
		{
			NameStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (isFieldOpen2)
		{
			PendingTextStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (isListOpen)
		{
			ListOverrideStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (isFormatLocked)
		{
			BookmarkNameStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (forceVisible)
		{
			HyperlinkStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		if (isHeaderContext)
		{
			FieldInstructionStack.Push(WelriTec.BookmarkStart.b("", key));
		}
		// Exactly one of PendingTextStack and RowContextStack gets an entry, chosen by
		// isFieldOpen2.
		if (!isFieldOpen2)
		{
			RowContextStack.Push(currentFormat.Clone2());
		}

		// Each group starts with a new, empty property dictionary.
		PropertyBagStack.Push(new System.Collections.Generic.Dictionary<string, object>());
	}
}
