internal partial class sprᷞ : sprℬ {
	/// <summary>
	/// Narrows or moves the ref bounds so the element fits beside or below the wrap rectangles in
	/// fi.eku, each paired by index with its wrapping style in fi.ekv. It returns early, unchanged,
	/// in any of these cases: no rectangles, a resolved paragraph whose FrameVerticalPos is not 2,
	/// a frame paragraph, (ekd as sprΈ).ᜉ() returning true, or ReLayout set on the section reached
	/// through an empty owner paragraph.
	/// </summary>
	internal void ᜁ(sprℒ element, System.Drawing.SizeF size, ref System.Drawing.RectangleF bounds) {
		WelriTec.Fields.TextRange textRange = null;
		WelriTec.Section section = null;
		WelriTec.Documents.Paragraph paragraph = null;
		if (element is WelriTec.Fields.TextRange)
		{
			textRange = (WelriTec.Fields.TextRange)element;
		}
		else if (element is spr᭑)
		{
			// An spr᭑ element is unwrapped to its Source, which counts only if it is a TextRange.
			textRange = (element as spr᭑).Source as WelriTec.Fields.TextRange;
		}
		if (textRange != null)
		{
			// A text range prefers its OwnerParagraph and falls back to OwnerEmptyParagraph.
			paragraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
		}
		else if (element is WelriTec.Fields.ParagraphBase)
		{
			paragraph = (element as WelriTec.Fields.ParagraphBase).OwnerParagraph;
		}
		if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
		{
			return;
		}
		if (paragraph == null && element is WelriTec.Fields.TextRange && (element as WelriTec.Fields.TextRange).OwnerEmptyParagraph != null)
		{
			section = ᜁ((WelriTec.DocumentObject)(element as WelriTec.Fields.TextRange).OwnerEmptyParagraph);
			if (section.ReLayout)
			{
				return;
			}
		}
		if (fi.eku.Count <= 0 || (ekd as sprΈ).ᜉ())
		{
			return;
		}
		if (paragraph != null && paragraph.Format.IsFrame)
		{
			return;
		}
		System.Drawing.RectangleF clientArea = (ekd as sprΈ).ᜍ();
		for (int i = 0; i < fi.eku.Count; i++)
		{
			System.Drawing.RectangleF wrapArea = fi.eku[i];
			// Skips rectangles lying more than 16 units left or right of the client area; with
			// client X 100 and a rectangle whose Right is 80, 100 > 96, so it is skipped.
			if (clientArea.X > wrapArea.Right + 16f || clientArea.Right < wrapArea.X - 16f)
			{
				continue;
			}
			// Only the element's top edge or its bottom edge (Y plus size.Height) is tested
			// against the half-open span [wrapArea.Y, wrapArea.Bottom).
			bool overlaps = (bounds.Y >= wrapArea.Y && bounds.Y < wrapArea.Bottom) || (bounds.Y + size.Height >= wrapArea.Y && bounds.Y + size.Height < wrapArea.Bottom);
			WelriTec.Documents.TextWrappingStyle wrappingStyle = fi.ekv[i];
			if (!overlaps || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline || wrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom || wrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
			{
				// A top-and-bottom object moves the region below it, and the height lost is the
				// distance moved down.
				if (overlaps && wrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
				{
					bounds.Height -= wrapArea.Bottom - bounds.Y;
					bounds.Y = wrapArea.Bottom;
					base.ᜃ(bounds);
				}
				continue;
			}
			WelriTec.DocumentObject ownerObject = element as WelriTec.DocumentObject;
			// Walks the Owner chain up to the nearest Paragraph, leaving null if there is none.
			while (ownerObject != null && !(ownerObject is WelriTec.Documents.Paragraph))
			{
				ownerObject = ownerObject.Owner;
			}
			float indent = 0f;
			if (element is WelriTec.Fields.ParagraphBase)
			{
				if ((element as WelriTec.Fields.ParagraphBase).OwnerParagraph != null)
				{
					indent = (float)(((e)(element as WelriTec.Fields.ParagraphBase).OwnerParagraph).ᜀ() as bs).__ne2b4ca2484e9486a5fed8934().ᜂ();
				}
				else if (element is WelriTec.Fields.TextRange)
				{
					WelriTec.Documents.Paragraph baseParagraph = (element as WelriTec.Fields.TextRange).CharacterFormat.BaseFormat.OwnerBase as WelriTec.Documents.Paragraph;
					if (baseParagraph != null)
					{
						indent = (float)(((e)baseParagraph).ᜀ() as bs).__ne2b4ca2484e9486a5fed8934().ᜂ();
					}
				}
				// Only a negative value is kept, as its magnitude: -12 becomes 12, and 5 becomes
				// 0.
				indent = indent < 0f ? System.Math.Abs(indent) : 0f;
			}
			WelriTec.Documents.Paragraph ownerParagraph = ownerObject as WelriTec.Documents.Paragraph;
			// In a paragraph that is not left-aligned, an element straddling the rectangle's left
			// edge drops below it: with Y 200 and Bottom 260, the height loses 60 and Y becomes
			// 260.
			if (ownerParagraph != null && ownerParagraph.Format.HorizontalAlignment != WelriTec.Documents.HorizontalAlignment.Left && bounds.X < wrapArea.X && bounds.X + size.Width > wrapArea.X)
			{
				bounds.Height -= wrapArea.Bottom - bounds.Y;
				bounds.Y = wrapArea.Bottom;
				base.ᜃ(bounds);
				continue;
			}
			// The element starts inside the rectangle, so it takes the space to its right: with X
			// 100, Right 150, width 300 and indent 0, the width becomes 250 and X becomes 150.
			if (bounds.X >= wrapArea.X && bounds.X < wrapArea.Right)
			{
				bounds.Width = bounds.Width - (wrapArea.Right - bounds.X) - indent;
				// Under 16 units, the width is retried up to ekc.ᜆ().Right; if still under 16, the
				// element goes below the rectangle and the width is reset to ekc.ᜈ().Width.
				if (bounds.Width < 16f)
				{
					bounds.Width = ekc.ᜆ().Right - wrapArea.Right - indent;
					if (bounds.Width < 16f)
					{
						bounds.Height -= wrapArea.Bottom - bounds.Y;
						bounds.Y = wrapArea.Bottom;
						bounds.Width = ekc.ᜈ().Width;
						base.ᜃ(bounds);
						continue;
					}
				}
				bounds.X = wrapArea.Right;
				base.ᜃ(bounds);
				continue;
			}
			// The rectangle starts inside the element, so the width is cut to the gap on its left:
			// with X 50 and wrapArea.X 120, the width becomes 70 less the indent.
			if (wrapArea.X > bounds.X && bounds.Right > wrapArea.X)
			{
				bounds.Width = wrapArea.X - bounds.X - indent;
				if (bounds.Width < 16f)
				{
					// A left gap under 16 units makes it try the right side of the rectangle
					// instead, and go below it if that is also under 16.
					bounds.Width = ekc.ᜆ().Right - wrapArea.Right - indent;
					if (bounds.Width < 16f)
					{
						bounds.Height -= wrapArea.Bottom - bounds.Y;
						bounds.Y = wrapArea.Bottom;
					}
					else
					{
						bounds.X = wrapArea.Right;
					}
					base.ᜃ(bounds);
					continue;
				}
				base.ᜃ(bounds);
				continue;
			}
			if (bounds.X > wrapArea.X && bounds.X > wrapArea.Right)
			{
				// The element lies wholly right of the rectangle, so its width runs to
				// ekc.ᜆ().Right.
				bounds.Width = ekc.ᜆ().Right - bounds.X - indent;
				base.ᜃ(bounds);
				continue;
			}
			if (bounds.X > wrapArea.X && bounds.X < wrapArea.Right)
			{
				bounds.Width -= wrapArea.Right - bounds.X;
				bounds.X = wrapArea.Right;
				base.ᜃ(bounds);
			}
		}
	}

	protected override void ᜈ()
	{
		sprᩓ layoutInfo = ekg() as sprᩓ;
		bool flag = layoutInfo != null && layoutInfo.ᜀ() > -1;
		// ekd.ᜀ(eka) is called only when ekg() yields an sprᩓ whose ᜀ() is at least 0 and eka is
		// set.
		if (flag && eka != null)
		{
			ekd.ᜀ(eka);
		}
	}

	private void ᜀ(sprℒ element, System.Drawing.SizeF size, ref System.Drawing.RectangleF bounds)
	{
		// The negated comparison also returns when either width is NaN.
		if (!(size.Width > bounds.Width))
		{
			return;
		}
		WelriTec.Fields.TextRange textRange = element as WelriTec.Fields.TextRange;
		if (textRange == null || textRange.OwnerParagraph == null)
		{
			return;
		}
		WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph;
		if (paragraph.IsInCell && paragraph.Owner is WelriTec.TableCell)
		{
			// Three Owner steps up from the cell paragraph must reach a Table, and its right
			// padding widens the bounds: width 200 with padding 5.4 gives 205.4.
			float padding = (paragraph.Owner.Owner.Owner as WelriTec.Table).TableFormat.Paddings.Right;
			bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width + padding, bounds.Height);
			base.ᜃ(bounds);
		}
	}
}
