/*
 * Tracks RTF formatting state across nested groups with copy-on-write records: the current group,
 * character and paragraph records each carry a share count that OpenGroup raises instead of
 * copying the record. A setter that changes a value first calls EnsureParagraphUnique or
 * EnsureFontUnique; if the record is shared, that pushes a copy holding one fewer share onto a
 * growable stack and leaves the current record with a count of 1. CloseGroup lowers each count
 * and, when one reaches zero, restores that record from its stack, so a group that changes nothing
 * costs no copy. Indexed accessors map indexes 0 to 3 onto the four slots of the border, list and
 * shade counters.
 */
using System;

internal partial class DocumentStyleApplier : RtfParserBase, IDisposable
{
	internal partial struct FormatState
	{
		/// <summary>
		/// Group-level record, shared across nested groups in the same way as the character and
		/// paragraph records.
		/// </summary>
		internal struct GroupState
		{
			/// <summary>
			/// Number of open groups sharing this record; Reset sets it to 1, OpenGroup adds one,
			/// and CloseGroup pops GroupStack when it falls to zero.
			/// </summary>
			internal short Level;

			internal RenvoNex.Implementation.IO.Rtf.RtfResultType ResultType;
		}

		/// <summary>
		/// Character formatting record that is shared between nested groups until one of them
		/// changes it.
		/// </summary>
		internal struct CharacterProps
		{
			/// <summary>
			/// Number of open groups sharing this record; above 1 means a change must first push a
			/// copy via PushFontState.
			/// </summary>
			internal short SharedCount;

			internal FontFlags Flags;

			internal short Size;

			internal short FontIndex;

			internal short Charset;

			internal int Background;

			internal int Foreground;
		}

		internal struct ParagraphProps
		{
			/// <summary>
			/// Share count for the paragraph record, kept by the same rules as
			/// CharacterProps.SharedCount.
			/// </summary>
			internal short RefCount;

			internal ParagraphFlags Flags;

			internal byte Alignment;

			internal short LeftIndent;

			internal short RightIndent;

			internal short FirstLineIndent;

			internal short SpaceBefore;

			internal short SpaceAfter;

			/// <summary>
			/// Slots used by the border accessors: First width, Second color, Third style, Fourth
			/// spacing.
			/// </summary>
			internal DocumentStyleApplier.Counter<byte> BorderValues;

			/// <summary>
			/// Slots used by the list accessors: First indent, Second trail, Third start, Fourth
			/// fill; ResetParagraph sets all of them to -1.
			/// </summary>
			internal DocumentStyleApplier.Counter<int> ListValues;

			internal DocumentStyleApplier.Counter<byte> ShadeValues;

			internal int Color;

			internal short ListId;

			internal byte ListLevel;

			internal byte Outline;
		}

		[Flags]
		internal enum FontFlags : ushort
		{
			BiDi = 1,
			Bold = 4,
			Capitalize = 512,
			ComplexScript = 2,
			Invisible = 1024,
			Italic = 8,
			None = 0,
			SmallCaps = 256,
			Strikethrough = 128,
			Subscript = 32,
			Superscript = 64,
			Underline = 16
		}

		/// <summary>
		/// Bit position of each FontFlags value, for example Bold is 4, which is 1 &lt;&lt; 2, so
		/// its index is 2.
		/// </summary>
		internal enum FontFlagsIndex : byte
		{
			BiDi = 0,
			Bold = 2,
			Capitalize = 9,
			ComplexScript = 1,
			Invisible = 10,
			Italic = 3,
			SmallCaps = 8,
			Strikethrough = 7,
			Subscript = 5,
			Superscript = 6,
			Underline = 4
		}

		[Flags]
		internal enum ParagraphFlags : byte
		{
			None = 0,
			ParagraphRtl = 1,
			Preformatted = 2
		}

		/// <summary>
		/// Bit position of each ParagraphFlags value, for example Preformatted is 2, which is 1
		/// &lt;&lt; 1.
		/// </summary>
		internal enum ParagraphFlagsIndex : byte
		{
			ParagraphRtl = 0,
			Preformatted = 1
		}

		/// <summary>
		/// Same pattern as every paragraph setter below: an equal value returns early, so an
		/// unchanged property never forces a copy of a shared record.
		/// </summary>
		internal void SetListId(short value)
		{
			if (CurrentParagraph.ListId != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ListId = value;
			}
		}

		internal byte GetListLevel()
		{
			return CurrentParagraph.ListLevel;
		}

		internal void SetListLevel(byte value)
		{
			if (CurrentParagraph.ListLevel != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ListLevel = value;
			}
		}

		internal byte GetOutline()
		{
			return CurrentParagraph.Outline;
		}

		internal void SetOutline(byte value)
		{
			if (CurrentParagraph.Outline != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.Outline = value;
			}
		}

		internal int GetColor()
		{
			return CurrentParagraph.Color;
		}

		internal void SetColor(int value)
		{
			if (CurrentParagraph.Color != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.Color = value;
			}
		}

		/// <summary>
		/// Border, list and shade getters read straight from the current record, which always holds
		/// the values in effect whether or not it is shared.
		/// </summary>
		internal byte GetBorderWidth()
		{
			return CurrentParagraph.BorderValues.First;
		}

		internal void SetBorderWidth(byte value)
		{
			if (CurrentParagraph.BorderValues.First != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.BorderValues.First = value;
			}
		}

		internal byte GetBorderStyle()
		{
			return CurrentParagraph.BorderValues.Third;
		}

		internal void SetBorderStyle(byte value)
		{
			if (CurrentParagraph.BorderValues.Third != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.BorderValues.Third = value;
			}
		}

		internal byte GetBorderColor()
		{
			return CurrentParagraph.BorderValues.Second;
		}

		internal void SetBorderColor(byte value)
		{
			if (CurrentParagraph.BorderValues.Second != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.BorderValues.Second = value;
			}
		}

		internal byte GetBorderSpacing()
		{
			return CurrentParagraph.BorderValues.Fourth;
		}

		internal void SetBorderSpacing(byte value)
		{
			if (CurrentParagraph.BorderValues.Fourth != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.BorderValues.Fourth = value;
			}
		}

		internal int GetListIndent()
		{
			return CurrentParagraph.ListValues.First;
		}

		internal void SetListIndent(int value)
		{
			if (CurrentParagraph.ListValues.First != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ListValues.First = value;
			}
		}

		internal int GetListStart()
		{
			return CurrentParagraph.ListValues.Third;
		}

		internal void SetListStart(int value)
		{
			if (CurrentParagraph.ListValues.Third != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ListValues.Third = value;
			}
		}

		internal int GetListTrail()
		{
			return CurrentParagraph.ListValues.Second;
		}

		internal void SetListTrail(int value)
		{
			if (CurrentParagraph.ListValues.Second != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ListValues.Second = value;
			}
		}

		internal int GetListFill()
		{
			return CurrentParagraph.ListValues.Fourth;
		}

		internal void SetListFill(int value)
		{
			if (CurrentParagraph.ListValues.Fourth != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ListValues.Fourth = value;
			}
		}

		internal byte GetShadeWidth()
		{
			return CurrentParagraph.ShadeValues.First;
		}

		internal void SetShadeWidth(byte value)
		{
			if (CurrentParagraph.ShadeValues.First != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ShadeValues.First = value;
			}
		}

		internal byte GetShadeStyle()
		{
			return CurrentParagraph.ShadeValues.Third;
		}

		internal void SetShadeStyle(byte value)
		{
			if (CurrentParagraph.ShadeValues.Third != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ShadeValues.Third = value;
			}
		}

		internal byte GetShadeColor()
		{
			return CurrentParagraph.ShadeValues.Second;
		}

		internal void SetShadeColor(byte value)
		{
			if (CurrentParagraph.ShadeValues.Second != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ShadeValues.Second = value;
			}
		}

		internal byte GetShadeSpacing()
		{
			return CurrentParagraph.ShadeValues.Fourth;
		}

		internal void SetShadeSpacing(byte value)
		{
			if (CurrentParagraph.ShadeValues.Fourth != value)
			{
				EnsureParagraphUnique();
				CurrentParagraph.ShadeValues.Fourth = value;
			}
		}

		/// <summary>
		/// When Level is 1 and the stack is not empty, the current record has been made exclusive,
		/// and the result type is taken from the enclosing record on top of GroupStack instead of
		/// the current one.
		/// </summary>
		internal RenvoNex.Implementation.IO.Rtf.RtfResultType GetResultType()
		{
			if (CurrentGroup.Level > 1 || GroupCount == 0)
			{
				return CurrentGroup.ResultType;
			}
			return GroupStack[GroupCount - 1].ResultType;
		}

		/// <summary>
		/// Same choice as GetResultType: an exclusive record with a non-empty stack reports the
		/// size saved on top of FontStack rather than the current size.
		/// </summary>
		internal short GetFontSize()
		{
			if (CurrentFont.SharedCount > 1 || FontCount == 0)
			{
				return CurrentFont.Size;
			}
			return FontStack[FontCount - 1].Size;
		}

		/// <summary>
		/// Counts are set to 1 first, so the Ensure*Unique calls inside ResetParagraph and
		/// ResetFont find no sharing and push nothing.
		/// </summary>
		internal void Reset()
		{
			CurrentGroup.Level = 1;
			CurrentFont.SharedCount = 1;
			CurrentParagraph.RefCount = 1;
			ResetParagraph();
			ResetFont();
			ResultType = RenvoNex.Implementation.IO.Rtf.RtfResultType.None;
		}

		/// <summary>
		/// Any index other than 1, 2 or 3 falls through to the width, so out-of-range reads return
		/// slot First.
		/// </summary>
		internal byte GetBorderProperty(byte index)
		{
			switch (index)
			{
			case 1:
				return GetBorderColor();
			case 2:
				return GetBorderStyle();
			case 3:
				return GetBorderSpacing();
			default:
				return GetBorderWidth();
			}
		}

		/// <summary>
		/// Indexes outside 0 to 3 are ignored with no change made, unlike the getter, which falls
		/// back to width.
		/// </summary>
		internal void SetBorderProperty(byte index, byte value)
		{
			switch (index)
			{
			case 0:
				SetBorderWidth(value);
				break;
			case 1:
				SetBorderColor(value);
				break;
			case 2:
				SetBorderStyle(value);
				break;
			case 3:
				SetBorderSpacing(value);
				break;
			}
		}

		/// <summary>
		/// Same index mapping as the border accessors; unknown indexes read the indent.
		/// </summary>
		internal int GetListProperty(byte index)
		{
			switch (index)
			{
			case 1:
				return GetListTrail();
			case 2:
				return GetListStart();
			case 3:
				return GetListFill();
			default:
				return GetListIndent();
			}
		}

		internal void SetListProperty(byte index, int value)
		{
			switch (index)
			{
			case 0:
				SetListIndent(value);
				break;
			case 1:
				SetListTrail(value);
				break;
			case 2:
				SetListStart(value);
				break;
			case 3:
				SetListFill(value);
				break;
			}
		}

		internal byte GetShadeProperty(byte index)
		{
			switch (index)
			{
			case 1:
				return GetShadeColor();
			case 2:
				return GetShadeStyle();
			case 3:
				return GetShadeSpacing();
			default:
				return GetShadeWidth();
			}
		}

		internal void SetShadeProperty(byte index, byte value)
		{
			switch (index)
			{
			case 0:
				SetShadeWidth(value);
				break;
			case 1:
				SetShadeColor(value);
				break;
			case 2:
				SetShadeStyle(value);
				break;
			case 3:
				SetShadeSpacing(value);
				break;
			}
		}

		/// <summary>
		/// Writes the size into both the current record and the top of FontStack without a
		/// copy-on-write push, so closing the group does not undo this size.
		/// </summary>
		internal void SetFontSize(short value)
		{
			CurrentFont.Size = value;
			if (FontCount > 0)
			{
				FontStack[FontCount - 1].Size = value;
			}
		}

		/// <summary>
		/// Marks the font as changed and makes it exclusive before overwriting; Foreground gets
		/// 16777215, the same value ResetParagraph gives Color.
		/// </summary>
		internal void ResetFont()
		{
			EnsureFontUnique();
			CurrentFont.Flags = FontFlags.None;
			CurrentFont.Size = 0;
			CurrentFont.FontIndex = DefaultFontSize;
			CurrentFont.Charset = 0;
			CurrentFont.Background = 0;
			CurrentFont.Foreground = 16777215;
		}

		/// <summary>
		/// ListId and every list slot use -1, while border and shade slots use 0.
		/// </summary>
		internal void ResetParagraph()
		{
			EnsureParagraphUnique();
			CurrentParagraph.Flags = ParagraphFlags.None;
			CurrentParagraph.Alignment = 0;
			CurrentParagraph.SpaceBefore = 0;
			CurrentParagraph.SpaceAfter = 0;
			CurrentParagraph.RightIndent = 0;
			CurrentParagraph.FirstLineIndent = 0;
			CurrentParagraph.LeftIndent = 0;
			CurrentParagraph.ListId = -1;
			CurrentParagraph.ListLevel = 0;
			CurrentParagraph.Outline = 0;
			CurrentParagraph.Color = 16777215;
			CurrentParagraph.BorderValues.SetAll(0);
			CurrentParagraph.ListValues.SetAll(-1);
			CurrentParagraph.ShadeValues.SetAll(0);
		}

		/// <summary>
		/// Opening a group copies nothing; it only adds one more sharer to each current record.
		/// </summary>
		internal void OpenGroup()
		{
			Depth++;
			CurrentGroup.Level++;
			CurrentFont.SharedCount++;
			CurrentParagraph.RefCount++;
		}

		/// <summary>
		/// Undoes OpenGroup; a record whose count reaches zero was pushed inside this group, so the
		/// stack top holds the state from before the change.
		/// </summary>
		internal void CloseGroup()
		{
			// The outermost group is never closed, so an unbalanced closing brace cannot pop an
			// empty stack.
			if (Depth <= 1)
			{
				return;
			}
			CurrentGroup.Level--;
			// For example, after two OpenGroup calls the count is 3; a change pushes a copy with
			// count 2 and leaves 1, so this close reaches 0 and restores the copy with count 2.
			if (CurrentGroup.Level == 0)
			{
				GroupCount--;
				CurrentGroup = GroupStack[GroupCount];
			}
			CurrentFont.SharedCount--;
			if (CurrentFont.SharedCount == 0)
			{
				FontCount--;
				CurrentFont = FontStack[FontCount];
				// A restored font record differs from the one in use, so the changed flag is
				// raised just as EnsureFontUnique raises it.
				changed = true;
			}
			CurrentParagraph.RefCount--;
			if (CurrentParagraph.RefCount == 0)
			{
				ParagraphCount--;
				CurrentParagraph = ParagraphStack[ParagraphCount];
			}
			Depth--;
		}

		internal void SaveDepth()
		{
			SavedDepth = Depth;
		}

		/// <summary>
		/// Sets changed on every call, even when no copy is needed.
		/// </summary>
		private void EnsureFontUnique()
		{
			changed = true;
			if (CurrentFont.SharedCount > 1)
			{
				PushFontState();
			}
		}

		/// <summary>
		/// Starts with 8 slots and doubles when full, copying the live entries into the new array.
		/// </summary>
		private void PushFontState()
		{
			if (FontStack == null)
			{
				FontStack = new CharacterProps[8];
			}
			else if (FontCount == FontStack.Length)
			{
				CharacterProps[] array = new CharacterProps[FontCount * 2];
				Array.Copy(FontStack, 0, array, 0, FontCount);
				FontStack = array;
			}
			FontStack[FontCount] = CurrentFont;
			// The saved copy stays with the outer groups, so it loses the share held by the group
			// that now owns the current record.
			FontStack[FontCount].SharedCount = (short)(FontStack[FontCount].SharedCount - 1);
			FontCount++;
			CurrentFont.SharedCount = 1;
		}

		/// <summary>
		/// Paragraph counterpart of EnsureFontUnique, but it does not set the changed flag.
		/// </summary>
		private void EnsureParagraphUnique()
		{
			if (CurrentParagraph.RefCount > 1)
			{
				PushParagraphState();
			}
		}

		/// <summary>
		/// Same push as PushFontState, with an initial capacity of 4.
		/// </summary>
		private void PushParagraphState()
		{
			if (ParagraphStack == null)
			{
				ParagraphStack = new ParagraphProps[4];
			}
			else if (ParagraphCount == ParagraphStack.Length)
			{
				ParagraphProps[] array = new ParagraphProps[ParagraphCount * 2];
				Array.Copy(ParagraphStack, 0, array, 0, ParagraphCount);
				ParagraphStack = array;
			}
			ParagraphStack[ParagraphCount] = CurrentParagraph;
			ParagraphStack[ParagraphCount].RefCount = (short)(ParagraphStack[ParagraphCount].RefCount - 1);
			ParagraphCount++;
			CurrentParagraph.RefCount = 1;
		}

		/// <summary>
		/// Group counterpart of the Ensure*Unique methods: pushes only when Level shows the record
		/// is shared.
		/// </summary>
		private void EnsureGroupUnique()
		{
			if (CurrentGroup.Level > 1)
			{
				PushGroupState();
			}
		}

		/// <summary>
		/// Same push as PushFontState, with an initial capacity of 16; the stacked copy keeps Level
		/// - 1 and the current record gets 1.
		/// </summary>
		private void PushGroupState()
		{
			if (GroupStack == null)
			{
				GroupStack = new GroupState[16];
			}
			else if (GroupCount == GroupStack.Length)
			{
				GroupState[] array = new GroupState[GroupCount * 2];
				Array.Copy(GroupStack, 0, array, 0, GroupCount);
				GroupStack = array;
			}
			GroupStack[GroupCount] = CurrentGroup;
			GroupStack[GroupCount].Level = (short)(GroupStack[GroupCount].Level - 1);
			GroupCount++;
			CurrentGroup.Level = 1;
		}
	}
}
