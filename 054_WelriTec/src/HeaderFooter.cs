/*
 * Models a fixed-size story that has a story kind and an owner section, and lays out the two
 * frames reached through a LayoutPosition's method_42 and method_44. ApplyLayout first takes a
 * stamp of both frames. EnsureFrame then fills any missing frame from a section copy and lays it
 * out, and AdjustFrameWidths resizes the frames. If the stamp has changed, the position's items
 * are flagged with Flag0, which is why the stamp has to be taken first.
 */
using System;
using WelriTec.Fields;

/// <summary>
/// Both child setters are empty, so only method_17 and method_19 decide the children.
/// </summary>
internal class LayoutHeaderFooter : LayoutElement3
{
	// Fields
	private readonly NoteKind storyType;
	/// <summary>
	/// CloneForSection sets this to the LayoutPosition the copy was made for; otherwise it stays
	/// null.
	/// </summary>
	private LayoutPosition ownerSection;

	// Methods
	internal LayoutHeaderFooter(ParseContext2 document, NoteKind type) : base(document)
	{
		this.storyType = type;
	}
	// Properties
	internal override NoteKind StoryType()
	{
		return this.storyType;
	}
	internal override GridItem FirstChild()
	{
		return this.method_17().FirstChild();
	}
	internal override void SetFirstChild(GridItem value)
	{
	}
	internal override GridItem LastChild()
	{
		return this.method_19().LastChild();
	}
	internal override void SetLastChild(GridItem value)
	{
	}
	internal override bool IsFixedSize()
	{
		return true;
	}
	// Returns a value that indicates whether the story is either the text of a footnote/endnote or a header/footer.
	internal bool IsHeaderOrFooter()
	{
		NoteKind storyType = this.StoryType();
		// True only for flag_6, flag_7 and const_10, the kinds GetStoryType picks when isStart is
		// true; its other results give false.
		if (storyType != NoteKind.flag_6 && storyType != NoteKind.flag_7 && storyType != NoteKind.const_10)
		{
			return false;
		}
		return true;
	}
	internal FieldOwner GetOwnerBody()
	{
		if (this.OwnerSection() != null)
		{
			return this.OwnerSection().method_53();
		}
		return null;
	}
	internal LayoutPosition OwnerSection()
	{
		return this.ownerSection;
	}
	internal void SetOwnerSection(LayoutPosition value)
	{
		this.ownerSection = value;
	}
	internal override GridTarget ResolveNode(GridItem targetPosition)
	{
		throw new InvalidOperationException();
	}
	internal static void ApplyLayout(LayoutPosition ftn)
	{
		int[] oldWidthsStamp = GetWidthsStamp(ftn);
		EnsureFrame(ftn, true);
		EnsureFrame(ftn, false);
		AdjustFrameWidths(ftn);
		InvalidateIfChanged(ftn, oldWidthsStamp);
	}
	private static void LayoutFrame(LayoutPosition ftn, Class1256 fr)
	{
		if (!(ftn == null || fr == null))
		{
			if (!TryRelayoutFrame(ftn, fr))
			{
				int paragraphCount = 0;
				Class1412 footnoteTextRange = ftn.method_66(false);
				if (footnoteTextRange != null && footnoteTextRange.method_4().method_0() > 0)
				{
					paragraphCount = footnoteTextRange.method_4().method_0();
				}
				fr.Self().vmethod_1(false);
				fr.Self().LayoutPass(true);
				footnoteTextRange = ftn.method_66(false);
				// If the pass added items to the range, say 2 before and 3 after, one more
				// relayout is tried and its result is ignored.
				if (footnoteTextRange != null && footnoteTextRange.method_4().method_0() > paragraphCount)
				{
					TryRelayoutFrame(ftn, fr);
				}
			}
		}
	}
	private static bool TryRelayoutFrame(LayoutPosition ftn, Class1256 fr)
	{
		if (NeedsRelayout(ftn))
		{
			fr.method_53(true);
			Class1379.smethod_1(MarkerFlags.Flag4, fr);
			fr.Self().LayoutPass(true);
			fr.method_53(false);
			return true;
		}
		return false;
	}
	private static bool NeedsRelayout(LayoutPosition ftn)
	{
		// Requires method_90 on method_0, a range with items whose method_0 is not a GridCell, and
		// at least one Result with both method_7 and method_12 true.
		if (ftn == null)
		{
			return false;
		}
		if (!ftn.method_0().method_90())
		{
			return false;
		}
		Class1412 ftr = ftn.method_66(false);
		if (ftr != null && ftr.method_4().method_0() != 0)
		{
			if (ftr.method_0() is GridCell)
			{
				return false;
			}
			foreach (Result t in ftr.method_4())
			{
				if (t.method_7() && t.method_12())
				{
					return true;
				}
			}
		}
		return false;
	}
	private static int[] GetWidthsStamp(LayoutPosition ftn)
	{
		return new int[] {
			ftn.method_42() == null ? int.MinValue : ftn.method_42().vmethod_20(),
			ftn.method_42() == null ? int.MinValue : ftn.method_42().vmethod_24(),
			ftn.method_44() == null ? int.MinValue : ftn.method_44().vmethod_20(),
			ftn.method_44() == null ? int.MinValue : ftn.method_44().vmethod_24()
		};
	}
	private static void InvalidateIfChanged(LayoutPosition ftn, int[] oldWidthsStamp)
	{
		int[] newWidthsStamp = GetWidthsStamp(ftn);
		for (int i = 0; i < oldWidthsStamp.Length; i++)
		{
			// A single mismatch is enough to flag every item along vmethod_34 from method_40; the
			// scan then stops.
			if (oldWidthsStamp[i] != newWidthsStamp[i])
			{
				for (GridItem paraCur = ftn.method_40(); paraCur != null; paraCur = paraCur.vmethod_34())
				{
					paraCur.vmethod_33(MarkerFlags.Flag0);
				}
				break;
			}
		}
	}
	private static bool EnsureFrame(LayoutPosition ftn, bool leftRight)
	{
		Class1256 fr = leftRight ? ftn.method_42() : ftn.method_44();
		// A missing frame comes from the first child of a section copy, and the result, possibly
		// null, is stored back through method_43 or method_45.
		if (fr == null)
		{
			LayoutHeaderFooter txt = HeaderFooterCache.CloneForSection(ftn, leftRight);
			if (txt != null)
			{
				fr = (Class1256)txt.FirstChild();
			}
			if (leftRight)
			{
				ftn.method_43(fr);
			}
			else
			{
				ftn.method_45(fr);
			}
		}
		if (fr != null && !fr.vmethod_0())
		{
			LayoutFrame(ftn, fr);
			return true;
		}
		return fr != null;
	}
	private static void AdjustFrameWidths(LayoutPosition ftn)
	{
		int widthLRId = ftn.method_42() != null ? ftn.method_42().vmethod_24() : 0;
		int widthRRId = ftn.method_44() != null ? ftn.method_44().vmethod_24() : 0;
		// Widths come from vmethod_24, with 0 for a missing frame; a sum of 0 or less needs no
		// adjustment.
		if (widthLRId + widthRRId <= 0)
		{
			return;
		}
		int width = ftn.vmethod_24();
		Class1331 edf = ftn.Owner().method_25();
		// When method_90 is false, each frame gets the full width if method_16 is true for its
		// side, else half: a width of 1000 gives 500.
		if (!ftn.method_0().method_90())
		{
			int halfWidth = (int)((double)width * 0.5);
			Class1256.smethod_7(ftn.method_42(), (edf.method_16(true)) ? width : halfWidth);
			Class1256.smethod_7(ftn.method_44(), (edf.method_16(false)) ? width : halfWidth);
			return;
		}
		if (edf.method_7())
		{
			return;
		}
		// A width of 1000 gives a 200 minimum remainder: frames of 500 and 350 leave 150 and get
		// resized, while 500 and 300 leave 200 and stay.
		int defaultWidth = (int)((double)width * 0.4);
		int minWidthRemained = (int)((double)width * 0.2);
		if (width - widthLRId - widthRRId >= minWidthRemained)
		{
			return;
		}
		Class1256 frL = ftn.method_42();
		Class1256 frR = ftn.method_44();
		bool preSet = false;
		// If method_16 names a side, frR becomes the frame on that side and frL the other one.
		if (edf.method_16(true))
		{
			frL = ftn.method_44();
			frR = ftn.method_42();
			preSet = true;
		}
		else if (edf.method_16(false))
		{
			frL = ftn.method_42();
			frR = ftn.method_44();
			preSet = true;
		}
		int frLWidth = defaultWidth;
		int maxWidthFRL = (int)((double)width * 1.4);
		// Without a preset side, both frames get 40 percent. With one, frL is set to 40 percent
		// only when the widths exceed 140 percent, and frR gets 140 percent minus frL's current
		// width (all of it if frL is missing).
		if (!preSet || widthLRId + widthRRId > maxWidthFRL)
		{
			Class1256.smethod_7(frL, frLWidth);
		}
		if (preSet)
		{
			frLWidth = maxWidthFRL - ((frL == null) ? 0 : frL.vmethod_24());
		}
		Class1256.smethod_7(frR, frLWidth);
	}
}
