/*
 * Holds up to six LayoutHeaderFooter stories, one slot per story kind. It also builds a
 * section-owned copy of the nearest matching story found along a chain of FieldOwner sections.
 */
using System;
using WelriTec.Fields;

internal class HeaderFooterCache
{
	// Methods
	internal LayoutHeaderFooter GetOrCreate(ParseContext2 ownerDoc, NoteKind storyType, bool createIfEmpty)
	{
		// With a null ownerDoc the slot is only read, so FindInChain never creates a story.
		int storyIndex = GetIndex(storyType);
		LayoutHeaderFooter txtContents = stories[storyIndex];
		if (txtContents == null && ownerDoc != null && createIfEmpty)
		{
			txtContents = new LayoutHeaderFooter(ownerDoc, storyType);
			stories[storyIndex] = txtContents;
		}
		return txtContents;
	}
	internal static LayoutHeaderFooter CloneForSection(LayoutPosition ftn, bool isStart)
	{
		NoteKind storyType = GetStoryType(ftn, isStart);
		LayoutHeaderFooter source = FindInChain(ftn.method_53(), storyType, true);
		if (source == null)
			return null;
		LayoutHeaderFooter copy = new LayoutHeaderFooter(ftn.Owner(), storyType);
		Class1371.smethod_0(source, copy);
		copy.SetOwnerSection(ftn);
		return copy;
	}
	internal static LayoutHeaderFooter FindInChain(FieldOwner sect, NoteKind storyType, bool createIfEmpty)
	{
		LayoutHeaderFooter result = null;
		while (sect != null)
		{
			if (sect.method_44() != null)
				result = sect.method_44().GetOrCreate(null, storyType, createIfEmpty);
			if (result != null)
				break;
			// Moves on to method_38 until some section yields a story.
			sect = sect.method_38();
		}
		return result;
	}
	private int GetIndex(NoteKind value)
	{
		int num2;
		// An enum value of 8 lands in slot 2; values outside 6 to 11 throw.
		num2 = (int) value - 6;
		if (0 > num2 || num2 >= stories.Length)
		{
			throw new ArgumentOutOfRangeException("storyType");
		}
		return num2;
	}
	private static NoteKind GetStoryType(LayoutPosition ftn, bool isStart)
	{
		// Gives const_10/const_11 when method_58 holds and ftn is the position method_55 returns.
		// Otherwise it gives flag_6/Footnotes under method_29 when method_62 is false, and
		// flag_7/flag_9 in all other cases.
		NoteKind storyType = isStart ? NoteKind.flag_7 : NoteKind.flag_9;
		FieldOwner sect = ftn.method_53();
		if (sect.method_39().method_58() && object.ReferenceEquals(ftn, ftn.method_53().method_33().method_55()))
		{
			storyType = isStart ? NoteKind.const_10 : NoteKind.const_11;
		}
		else if (sect.method_0().method_29() && !ftn.method_62())
		{
			storyType = isStart ? NoteKind.flag_6 : NoteKind.Footnotes;
		}
		return storyType;
	}
	// Fields
	private readonly LayoutHeaderFooter[] stories = new LayoutHeaderFooter[6];
}
