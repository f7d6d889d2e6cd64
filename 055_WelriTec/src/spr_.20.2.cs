/*
 * Fits a line's layout rectangle around floating frames and inside table cells. ᜁ finds the
 * paragraph behind the node and returns early on several paragraph, section and frame-list checks.
 * It then walks each rectangle in fg.ems together with the wrapping style at the same index in
 * fg.emt, moving the rectangle below a frame or narrowing it beside one, and passes each change to
 * base.ᜃ. ᜀ widens a cell's rectangle by the table's right padding when the content is wider than
 * the rectangle. ᜈ tests whether a text range or its next sibling borders one of three encoded
 * strings, and ᜄ forwards elz to emc.ᜀ once the owner reports an index above -1.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

using System.Drawing;
using System;

internal partial class sprᷯ : sprℾ
{
	/// <summary>
	/// Returns false when this range ends with, or the next text range starts with, any of the
	/// three encoded strings; the sibling checks below decide the other cases.
	/// </summary>
	internal bool ᜈ()
	{
		// Each compared string is produced by passing this key to BookmarkStart.b.
		int key = 10;
		TextRange textRange = ᜆ() as TextRange;
		if (textRange.Text.EndsWith(BookmarkStart.b("⤈", key))
			|| textRange.Text.EndsWith(BookmarkStart.b("✈", key))
			|| textRange.Text.EndsWith(BookmarkStart.b("┈", key)))
		{
			return false;
		}
		TextRange next = textRange.NextSibling as TextRange;
		if (next != null && (next.Text.StartsWith(BookmarkStart.b("⤈", key))
			|| next.Text.StartsWith(BookmarkStart.b("✈", key))
			|| next.Text.StartsWith(BookmarkStart.b("┈", key))))
		{
			return false;
		}
		// A range with no preceding text range sibling yields true.
		if (textRange.PreviousSibling == null || !(textRange.PreviousSibling is TextRange))
		{
			return true;
		}
		if (!(textRange.PreviousSibling as TextRange).Text.EndsWith(""))
		{
			return true;
		}
		if (!textRange.Text.StartsWith("") || !textRange.Text.EndsWith(""))
		{
			return true;
		}
		if (next == null || !next.Text.StartsWith(""))
		{
			return false;
		}
		return next.Text.EndsWith("");
	}

	/// <summary>
	/// A_2 is changed in place, so each frame is tested against the rectangle as already adjusted
	/// by the frames before it.
	/// </summary>
	internal void ᜁ(h A_0, SizeF A_1, ref RectangleF A_2)
	{
		object node = A_0;
		Paragraph paragraph = null;
		TextRange textRange = null;
		if (node is TextRange)
		{
			textRange = node as TextRange;
		}
		else if (node is spr᭘ && (node as spr᭘).Source is TextRange)
		{
			textRange = (node as spr᭘).Source as TextRange;
		}
		if (textRange != null)
		{
			paragraph = textRange.OwnerParagraph ?? textRange.OwnerEmptyParagraph;
		}
		else if (node is ParagraphBase)
		{
			paragraph = (node as ParagraphBase).OwnerParagraph;
		}

		// Only a missing paragraph or format, or a paragraph whose FrameVerticalPos equals 2, goes
		// on.
		if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
		{
			return;
		}
		if (paragraph == null && node is TextRange && (node as TextRange).OwnerEmptyParagraph != null)
		{
			Section ownerSection = ᜁ((DocumentObject)(node as TextRange).OwnerEmptyParagraph);
			if (ownerSection.ReLayout)
			{
				return;
			}
		}
		if (fg.ems.Count <= 0 || (emc as bp).ᜉ())
		{
			return;
		}
		if (paragraph != null && paragraph.Format.IsFrame)
		{
			return;
		}

		RectangleF bodyArea = (emc as bp).ᜍ();
		for (int index = 0; index < fg.ems.Count; index++)
		{
			RectangleF frame = fg.ems[index];
			// Frames lying more than 16 units to the left or right of the body area are skipped;
			// e.g. with body X 100 and a frame ending at 80, the frame is skipped because 100 >
			// 96.
			if (bodyArea.X > frame.Right + 16f || bodyArea.Right < frame.X - 16f)
			{
				continue;
			}
			// The line overlaps a frame vertically when its top, or its bottom (Y plus
			// A_1.Height), falls in the frame's [Y, Bottom) span.
			bool overlaps = (A_2.Y >= frame.Y && A_2.Y < frame.Bottom)
				|| (A_2.Y + A_1.Height >= frame.Y && A_2.Y + A_1.Height < frame.Bottom);
			if (!overlaps)
			{
				continue;
			}
			TextWrappingStyle wrapping = fg.emt[index];
			if (wrapping == TextWrappingStyle.TopAndBottom)
			{
				// Moving Y to the frame bottom shrinks Height by the same distance, so the bottom
				// edge stays put; e.g. Y 50, frame bottom 80 and Height 200 give Y 80 and Height
				// 170.
				A_2.Height -= frame.Bottom - A_2.Y;
				A_2.Y = frame.Bottom;
				base.ᜃ(A_2);
				continue;
			}
			if (wrapping == TextWrappingStyle.Inline
				|| wrapping == TextWrappingStyle.InFrontOfText
				|| wrapping == TextWrappingStyle.Behind)
			{
				continue;
			}

			DocumentObject owner = node as DocumentObject;
			while (owner != null && !(owner is Paragraph))
			{
				owner = owner.Owner;
			}

			float indent = 0f;
			if (node is ParagraphBase)
			{
				Paragraph ownerParagraph = (node as ParagraphBase).OwnerParagraph;
				if (ownerParagraph == null && node is TextRange)
				{
					ownerParagraph = (node as TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
				}
				if (ownerParagraph != null)
				{
					indent = (float)(((e)ownerParagraph).ᜀ() as sprᨩ).__ne2b4ca2484e9486a5fed8934().ᜂ();
				}
				// Only a negative value counts, as its absolute value; zero or a positive value
				// becomes 0.
				indent = indent < 0f ? Math.Abs(indent) : 0f;
			}

			// A line that is not left-aligned, starts left of the frame and crosses its left edge
			// is pushed below the frame instead of being split.
			if (owner is Paragraph && (owner as Paragraph).Format.HorizontalAlignment != HorizontalAlignment.Left
				&& A_2.X < frame.X && A_2.X + A_1.Width > frame.X)
			{
				A_2.Height -= frame.Bottom - A_2.Y;
				A_2.Y = frame.Bottom;
				base.ᜃ(A_2);
				continue;
			}

			if (A_2.X >= frame.X && A_2.X < frame.Right)
			{
				// A line starting inside the frame loses the part up to the frame's right edge;
				// e.g. X 120, Width 300, frame Right 200 and indent 0 give Width 220, then X moves
				// to 200.
				A_2.Width = A_2.Width - (frame.Right - A_2.X) - indent;
				// When fewer than 16 units remain, the width falls back to the span from the
				// frame's right edge to emb.ᜆ().Right; if that is also under 16, the line drops
				// below the frame and takes the width of emb.ᜈ().
				if (A_2.Width < 16f)
				{
					A_2.Width = emb.ᜆ().Right - frame.Right - indent;
					if (A_2.Width < 16f)
					{
						// The height shrinks by the distance moved down to the frame's bottom.
						A_2.Height -= frame.Bottom - A_2.Y;
						A_2.Y = frame.Bottom;
						A_2.Width = emb.ᜈ().Width;
						base.ᜃ(A_2);
					}
					else
					{
						A_2.X = frame.Right;
						base.ᜃ(A_2);
					}
				}
				else
				{
					A_2.X = frame.Right;
					base.ᜃ(A_2);
				}
				continue;
			}

			if (frame.X > A_2.X && A_2.Right > frame.X)
			{
				// A line that crosses the frame's left edge keeps only the part before it and its
				// X. The same 16-unit fallbacks apply, but dropping below the frame keeps the
				// current width.
				A_2.Width = frame.X - A_2.X - indent;
				if (A_2.Width < 16f)
				{
					A_2.Width = emb.ᜆ().Right - frame.Right - indent;
					if (A_2.Width < 16f)
					{
						A_2.Height -= frame.Bottom - A_2.Y;
						A_2.Y = frame.Bottom;
						base.ᜃ(A_2);
					}
					else
					{
						A_2.X = frame.Right;
						base.ᜃ(A_2);
					}
				}
				else
				{
					base.ᜃ(A_2);
				}
				continue;
			}

			// A line wholly to the right of the frame gets the width up to the right edge of the
			// area returned by emb.ᜆ(), less the indent.
			if (A_2.X > frame.X && A_2.X > frame.Right)
			{
				A_2.Width = emb.ᜆ().Right - A_2.X - indent;
				base.ᜃ(A_2);
			}
		}
	}

	protected override void ᜄ()
	{
		sprᩝ owner = emf() as sprᩝ;
		// The owner counts when it is a sprᩝ whose ᜀ() is not negative.
		bool registered = owner != null && owner.ᜀ() > -1;
		if (registered && elz != null)
		{
			emc.ᜀ(elz);
		}
	}

	private void ᜀ(h A_0, SizeF A_1, ref RectangleF A_2)
	{
		// Acts only when the content width A_1 exceeds the available width.
		if (!(A_1.Width > A_2.Width))
		{
			return;
		}
		object node = A_0;
		TextRange textRange = node as TextRange;
		if (!(node is TextRange) || textRange.OwnerParagraph == null)
		{
			return;
		}
		Paragraph paragraph = textRange.OwnerParagraph;
		if (!paragraph.IsInCell || !(paragraph.Owner is TableCell))
		{
			return;
		}
		// The paragraph's owner is a TableCell; the object two Owner steps above that cell is read
		// as a Table, and its right padding is added to the width.
		float padding = (paragraph.Owner.Owner.Owner as Table).TableFormat.Paddings.Right;
		A_2 = new RectangleF(A_2.X, A_2.Y, A_2.Width + padding, A_2.Height);
		base.ᜃ(A_2);
	}
}
