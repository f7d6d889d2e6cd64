/*
 * Finishes the layout of one page. It trims or flags what the last trailing item of the root block
 * leaves behind, shifts the body down for middle or bottom page alignment, and lays out the header
 * and footer. It also moves margin-anchored floating pictures and text-box tables by an offset and
 * collects them. Header and footer bodies are chosen by walking back through sections linked to
 * the previous one, then applying even-page and first-page variants. The methods share the
 * isColumnFlow, carryover, headerFooterObjects and firstPageLinked fields of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class PageLayouter : LayoutBase, IDisposable
{
	private void TrimTrailingParagraphs()
	{
		// Index 0 and 1 bound the content area (see BalanceColumns), so with two or fewer items
		// there is no trailing body content to inspect.
		if (RootBlock().lgt().Count <= 2)
			return;
		int count = RootBlock().lgt().Count;
		LayoutItem last = RootBlock().lgt().iue(count - 1);
		// Follows the last child at each level down to the deepest trailing leaf, whose content
		// decides the outcome.
		while (last.itl().Count != 0)
			last = last.itl().iue(last.itl().Count - 1);

		if (last.itk() is Break)
		{
			Break lastBreak = last.itk() as Break;
			if (lastBreak.BreakType == BreakType.PageBreak)
			{
				isColumnFlow = true;
				return;
			}
			// Only page and column breaks are handled; any other break leaves the layout
			// unchanged.
			if (lastBreak.BreakType != BreakType.ColumnBreak)
				return;
			float breakHeight = last.itg().Height;
			LayoutItem item = RootBlock().lgt().iue(count - 1);
			// Passes each item on the path from the root's last item downward a rectangle
			// shortened by the break height, e.g. 500 high with a 12 high break gives 488. The
			// loop ends on the leaf, so the leaf's own bounds are not passed.
			while (item.itl().Count != 0)
			{
				RectangleF bounds = item.itg();
				item.irv(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height - breakHeight)));
				item = item.itl().iue(item.itl().Count - 1);
			}
			return;
		}

		// Resolves the paragraph that owns the trailing leaf; if the leaf is not inside a
		// paragraph, nothing changes.
		DocumentObject owner;
		if (last.itk() is Paragraph)
		{
			owner = last.itk() as Paragraph;
		}
		else if (last.itk() is TextFragment)
		{
			owner = ((last.itk() as TextFragment).mku() as DocumentObject).Owner;
		}
		else if (last.itk() is LayoutNode)
		{
			LayoutNode node = last.itk() as LayoutNode;
			if (node.cqd() is Paragraph)
				owner = node.cqd() as DocumentObject;
			else
				owner = (node.cqd() as DocumentObject).Owner;
		}
		else if (last.itk() is DocumentObject)
		{
			owner = (last.itk() as DocumentObject).Owner;
		}
		else
		{
			owner = null;
		}

		if (!(owner is Paragraph))
			return;
		BaseDocumentFormatter format = (owner as LayoutItem2).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
		// With paj() set, the change applies only when pbo() is nonzero and paq() holds; otherwise
		// paq() and pam() must both hold.
		bool apply = format.paj()
			? ((int)format.pbo() != 0 && format.paq())
			: (format.paq() && format.pam());
		if (!apply)
			return;
		isColumnFlow = format.paq();
		// pam() is cleared through pan(false), so the same paragraph does not trigger this again.
		if (format.pam())
			format.pan(false);
	}

	/// <summary>
	/// Moves the body down for vertical page alignment. Item 0's bottom and item 1's top give the
	/// free space; item 2's height is the body. Example: bottom 100, top 700 and body 400 give 600
	/// free, so Middle shifts items 2 onward by 100 and Bottom by 200.
	/// </summary>
	private void BalanceColumns()
	{
		if (RootBlock() == null)
			return;
		int count = RootBlock().lgt().Count;
		if (RootBlock().lhn() == null)
			return;
		if (count < 3)
			return;
		PageAlignment alignment = RootBlock().lhn().PageSetup.VerticalAlignment;
		if (alignment == PageAlignment.Top)
			return;
		float contentTop = RootBlock().lgt().iue(0).itg().Bottom;
		float contentBottom = RootBlock().lgt().iue(1).itg().Top;
		float bodyHeight = RootBlock().lgt().iue(2).itg().Height;
		float available = contentBottom - contentTop;
		// A body that fills or overflows the space is not moved; Top and any value other than
		// Middle or Bottom also cause no shift.
		if (!(bodyHeight < available))
			return;
		switch (alignment)
		{
			case PageAlignment.Middle:
				float halfShift = (available - bodyHeight) / 2f;
				for (int i = 2; i < count; i++)
					RootBlock().lgt().iue(i).irv(0d, halfShift, true);
				break;
			case PageAlignment.Bottom:
				float shift = available - bodyHeight;
				for (int i = 2; i < count; i++)
					RootBlock().lgt().iue(i).irv(0d, shift, true);
				break;
		}
	}

	private void BuildHeaderFooters()
	{
		BodyElement header = GetHeaderBody();
		BodyElement footer = GetFooterBody();
		bool headerEmpty = (header as HeaderFooter).ChildObjects.Count <= 0;
		bool footerEmpty = (footer as HeaderFooter).ChildObjects.Count <= 0;
		// Compares the bottom margin with the footer distance using a 0.005 tolerance.
		if (!headerEmpty && footerEmpty && CurrentSection() != null
			&& FloatComparer.taldaren(CurrentSection().PageSetup.Margins.Bottom, CurrentSection().PageSetup.FooterDistance, 0.005f) > 0)
		{
			// A header with no footer still gets an empty footer paragraph, given the looked-up
			// style when it exists, and that footer is recorded in headerFooterObjects.
			Paragraph paragraph = (footer as HeaderFooter).AddParagraph();
			ParagraphStyle style = Document().Styles.FindByName(BookmarkStart.b("", 17), StyleType.ParagraphStyle) as ParagraphStyle;
			if (style != null)
				paragraph.adly(style);
			headerFooterObjects.Add(footer as HeaderFooter);
		}

		carryover.ees.lhr();
		carryover.ees.lgx(header as HeaderFooter);
		PageLayoutItem headerLayout = new PageLayoutItem();
		// UpdateFieldResult is attached only while each body is laid out. Removing a new delegate
		// works because C# delegates compare equal by target and method.
		headerLayout.AddChangedHandler(new PageLayoutItem.ItemChangedHandler(UpdateFieldResult));
		headerLayout.LayoutBody(header, headerFormatter, carryover);
		headerLayout.RemoveChangedHandler(new PageLayoutItem.ItemChangedHandler(UpdateFieldResult));
		PageLayoutItem footerLayout = new PageLayoutItem();
		footerLayout.AddChangedHandler(new PageLayoutItem.ItemChangedHandler(UpdateFieldResult));
		footerLayout.LayoutBody(footer, footerFormatter, carryover);
		footerLayout.RemoveChangedHandler(new PageLayoutItem.ItemChangedHandler(UpdateFieldResult));
		carryover.ell(false);
	}

	/// <summary>
	/// Walks the layout tree depth first. A text-box table positioned relative to the margin, or a
	/// picture with margin origin and no vertical alignment, is a match if not inline. When zid()
	/// returns 15, only in-front-of-text or behind wrapping is moved and collected. A table is
	/// collected as its TextBox.
	/// </summary>
	internal void CollectFloatingObjects(LayoutItem item, float offset, ref List<DocumentObject> objects)
	{
		for (int i = 0; i < item.itl().Count; i++)
		{
			LayoutItem child = item.itl().iue(i);
			LayoutItem2 element = child.itk();

			Table table = element as Table;
			if (table != null && table.IsTextBox
				&& table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Margin
				&& table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
			{
				if (item.itj().lhn().Document.Settings.zid() != 15
					|| table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
					|| table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
				{
					OffsetFloatingObjects(child, offset);
					objects.Add(table.TextBox as DocumentObject);
				}
				// A matching item's children are never searched, even when the item itself was not
				// collected.
				continue;
			}

			DocPicture picture = element as DocPicture;
			if (picture != null
				&& picture.VerticalOrigin == VerticalOrigin.Margin
				&& picture.TextWrappingStyle != TextWrappingStyle.Inline
				&& picture.VerticalAlignment == ShapeVerticalAlignment.None)
			{
				if (item.itj().lhn().Document.Settings.zid() != 15
					|| picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
					|| picture.TextWrappingStyle == TextWrappingStyle.Behind)
				{
					OffsetFloatingObjects(child, offset);
					objects.Add(picture);
				}
				continue;
			}

			CollectFloatingObjects(child, offset, ref objects);
		}
	}

	/// <summary>
	/// Moves the item and all its descendants vertically by offset, so Y 50 with offset 20 becomes
	/// 70; a negative offset moves them up.
	/// </summary>
	internal void OffsetFloatingObjects(LayoutItem item, float offset)
	{
		RectangleF bounds = item.itg();
		item.irv(new RectangleF(bounds.X, bounds.Y + offset, bounds.Size.Width, bounds.Size.Height));
		if (item.itl().Count <= 0)
			return;
		foreach (LayoutItem child in item.itl())
			OffsetFloatingObjects(child, offset);
	}

	/// <summary>
	/// Starts from the section's own header. When linked to the previous section, it walks back to
	/// the nearest section that is not linked and takes that section's odd header. Example:
	/// sections 0–2 with 1 and 2 linked ends on section 0.
	/// </summary>
	private Body GetHeaderBody()
	{
		HeadersFooters headersFooters = CurrentSection().HeadersFooters;
		Section linkedSection = null;
		Body body = ResolveHeaderFooterBody(CurrentSection(), headersFooters.Header);
		if (headersFooters.LinkToPrevious)
		{
			IDocumentObject current = CurrentSection();
			if (current != null && current.PreviousSibling is Section)
			{
				int index = CurrentSection().Document.Sections.IndexOf(CurrentSection());
				while (index > 0)
				{
					linkedSection = CurrentSection().Document.Sections[index - 1];
					body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.OddHeader);
					if (!linkedSection.HeadersFooters.LinkToPrevious)
						break;
					index--;
				}
				// Copies the LinkToPrevious flag of the section at the stopping index onto the
				// current headers via asn.
				headersFooters.asn(CurrentSection().Document.Sections[index].HeadersFooters.LinkToPrevious);
			}
			if (CurrentSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
				body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.EvenHeader);
			// While the document has only one page, a linked section with a different first page
			// returns its first-page header at once, skipping the later checks.
			if (linkedSection.PageSetup.DifferentFirstPageHeaderFooter && Pages().Count == 1)
				return ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.FirstPageHeader);
			if (CurrentSection().PageSetup.DifferentFirstPageHeaderFooter && firstPageLinked)
				body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.FirstPageHeader);
			return body;
		}

		if (CurrentSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
			body = ResolveHeaderFooterBody(CurrentSection(), headersFooters.EvenHeader);
		// The first-page check runs after the even-page one, so a first-page header wins when both
		// apply.
		if (CurrentSection().PageSetup.DifferentFirstPageHeaderFooter && firstPageLinked)
			body = ResolveHeaderFooterBody(CurrentSection(), headersFooters.FirstPageHeader);
		return body;
	}

	/// <summary>
	/// Mirrors GetHeaderBody for footers, starting from the odd footer and without copying the link
	/// flag.
	/// </summary>
	private Body GetFooterBody()
	{
		HeadersFooters headersFooters = CurrentSection().HeadersFooters;
		Section linkedSection = null;
		Body body = ResolveHeaderFooterBody(CurrentSection(), headersFooters.OddFooter);
		if (headersFooters.LinkToPrevious)
		{
			IDocumentObject current = CurrentSection();
			if (current != null && current.PreviousSibling is Section)
			{
				int index = CurrentSection().Document.Sections.IndexOf(CurrentSection());
				while (index > 0)
				{
					linkedSection = CurrentSection().Document.Sections[index - 1];
					body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.OddFooter);
					if (!linkedSection.HeadersFooters.LinkToPrevious)
						break;
					index--;
				}
			}
			if (CurrentSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
				body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.EvenFooter);
			if (linkedSection.PageSetup.DifferentFirstPageHeaderFooter && Pages().Count == 1)
				return ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.FirstPageFooter);
			if (CurrentSection().PageSetup.DifferentFirstPageHeaderFooter && firstPageLinked)
				body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.FirstPageFooter);
			return body;
		}

		if (CurrentSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
			body = ResolveHeaderFooterBody(CurrentSection(), headersFooters.EvenFooter);
		if (CurrentSection().PageSetup.DifferentFirstPageHeaderFooter && firstPageLinked)
			body = ResolveHeaderFooterBody(CurrentSection(), headersFooters.FirstPageFooter);
		return body;
	}
}
