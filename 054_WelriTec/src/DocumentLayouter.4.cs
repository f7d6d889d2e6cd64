internal partial class DocumentLayouter : LayoutBase, System.IDisposable {
	/// <summary>
	/// Trims the end of the layout from the leaf drawn last in the final frame, and only when there
	/// are more than two frames. A page break sets isLayoutDone. A column break shrinks frames by
	/// the break's height. Any other leaf is traced to the paragraph that holds it, and that
	/// paragraph's metrics decide the result.
	/// </summary>
	private void RemoveTrailingEmptyParagraphs()
	{
		if (eiz().FirstFrames().Count <= 2)
			return;

		int frameCount = eiz().FirstFrames().Count;
		LayoutItem last = eiz().FirstFrames().ivk(frameCount - 1);
		// Follows the last child at each level until it reaches a layout item with no children.
		while (last.Children().Count != 0)
			last = last.Children().ivk(last.Children().Count - 1);

		DocumentElement2 source = last.Owner();
		if (source is WelriTec.Break)
		{
			WelriTec.Break lastBreak = source as WelriTec.Break;
			if (lastBreak.BreakType == WelriTec.Documents.BreakType.PageBreak)
			{
				isLayoutDone = true;
				return;
			}
			if (lastBreak.BreakType != WelriTec.Documents.BreakType.ColumnBreak)
				return;

			// Shrinks the final frame and each descendant on its last-child path by the break's
			// height, but not the leaf itself, because the loop stops at the first item without
			// children. For example, a 300-high frame with a 12-high break ends at 288.
			System.Drawing.RectangleF breakBox = last.Box();
			float breakHeight = breakBox.Height;
			LayoutItem frame = eiz().FirstFrames().ivk(frameCount - 1);
			while (frame.Children().Count != 0)
			{
				System.Drawing.RectangleF frameBox = frame.Box();
				frame.Box(new System.Drawing.RectangleF(frameBox.Location, new System.Drawing.SizeF(frameBox.Width, frameBox.Height - breakHeight)));
				frame = frame.Children().ivk(frame.Children().Count - 1);
			}
			return;
		}

		// A paragraph stands for itself. A field result, a wrapper or another document object uses
		// its Owner. A wrapper whose inner object is a paragraph uses that object directly.
		WelriTec.DocumentObject owner = null;
		if (source is WelriTec.Documents.Paragraph)
		{
			owner = source as WelriTec.Documents.Paragraph;
		}
		else if (source is FieldResult)
		{
			owner = ((source as FieldResult).mmo() as WelriTec.DocumentObject).Owner;
		}
		else if (source is ElementWrapper)
		{
			object inner = (source as ElementWrapper).crh();
			if (inner is WelriTec.Documents.Paragraph)
				owner = inner as WelriTec.DocumentObject;
			else
				owner = (inner as WelriTec.DocumentObject).Owner;
		}
		else if (source is WelriTec.DocumentObject)
		{
			owner = (source as WelriTec.DocumentObject).Owner;
		}

		// Only a paragraph owner goes on; anything else leaves the layout as it is.
		if (owner == null || !(owner is WelriTec.Documents.Paragraph))
			return;

		BoxMetrics metrics = (owner as DocumentElement2).__n6b86b273ff34fce19d6b804e() as BoxMetrics;
		// When pce() is true, pdj() must be nonzero and pcl() true. Otherwise both pcl() and pch()
		// must be true.
		bool applies = metrics.pce()
			? (int)metrics.pdj() != 0 && metrics.pcl()
			: metrics.pcl() && metrics.pch();
		if (!applies)
			return;

		// isLayoutDone takes pcl()'s value, and a set pch() is then cleared through pci(false).
		isLayoutDone = metrics.pcl();
		if (metrics.pch())
			metrics.pci(false);
	}

	/// <summary>
	/// Frame 0's bottom and frame 1's top bound the free space, and frame 2's height is the body
	/// height. Every frame from index 2 on is shifted by the same amount. With a header bottom of
	/// 72, a footer top of 720 and a body of 400, the space is 648, so Middle shifts by 124 and
	/// Bottom by 248.
	/// </summary>
	private void AlignPageVertically()
	{
		if (eiz() == null)
			return;

		int frameCount = eiz().FirstFrames().Count;
		if (eiz().CurrentSection() == null)
			return;
		if (frameCount < 3)
			return;

		WelriTec.Documents.PageAlignment alignment = eiz().CurrentSection().PageSetup.VerticalAlignment;
		if (alignment == WelriTec.Documents.PageAlignment.Top)
			return;

		float headerBottom = eiz().FirstFrames().ivk(0).Box().Bottom;
		float footerTop = eiz().FirstFrames().ivk(1).Box().Top;
		float bodyHeight = eiz().FirstFrames().ivk(2).Box().Height;
		float available = footerTop - headerBottom;
		// No shift happens when the body already fills or overflows the space.
		if (!(bodyHeight < available))
			return;

		// Any alignment other than Middle or Bottom falls through with no shift.
		switch (alignment) {
		case WelriTec.Documents.PageAlignment.Middle:
			float halfOffset = (available - bodyHeight) / 2f;
			for (int i = 2; i < frameCount; i++)
				eiz().FirstFrames().ivk(i).Shift(0d, halfOffset, true);
			break;
		case WelriTec.Documents.PageAlignment.Bottom:
			float fullOffset = available - bodyHeight;
			for (int i = 2; i < frameCount; i++)
				eiz().FirstFrames().ivk(i).Shift(0d, fullOffset, true);
			break;
		}
	}

	private void BuildHeaderFooters()
	{
		int styleKey = 14;
		ContentNode header = GetHeaderBody();
		ContentNode footer = GetFooterBody();
		bool headerIsEmpty = (header as WelriTec.HeaderFooter).ChildObjects.Count <= 0;
		bool footerIsEmpty = (footer as WelriTec.HeaderFooter).ChildObjects.Count <= 0;

		// When the header has content, the footer is empty, and cnw reports the bottom margin
		// above the footer distance with tolerance 0.005, a paragraph is added to the footer. The
		// paragraph gets the named style only if that style is found, and the footer is recorded
		// in collectedHeaderFooters.
		if (!headerIsEmpty && footerIsEmpty && ejb() != null
			&& FloatComparer.cnw(ejb().PageSetup.Margins.Bottom, ejb().PageSetup.FooterDistance, 0.005f) > 0)
		{
			WelriTec.Documents.Paragraph paragraph = (footer as WelriTec.HeaderFooter).AddParagraph();
			WelriTec.Documents.ParagraphStyle style = ejf().Styles.FindByName(WelriTec.BookmarkStart.b("", styleKey), WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Documents.ParagraphStyle;
			if (style != null)
				paragraph.adnv((WelriTec.Interface.IParagraphStyle)style);
			collectedHeaderFooters.Add(footer as WelriTec.HeaderFooter);
		}

		// Renderer items are reset and pointed at the header before either body is laid out. The
		// header goes into primaryRegion, then the footer into secondaryRegion.
		PageRenderer.efv.InitializeItems();
		PageRenderer.efv.CurrentHeaderFooter(header as WelriTec.HeaderFooter);
		LayoutPage headerPage = new LayoutPage();
		headerPage.AddChangedHandler(new LayoutPage.ChangeHandler(UpdateField));
		headerPage.LayoutBody(header, (LayoutBase)primaryRegion, PageRenderer);
		// Detaching UpdateField right after LayoutBody limits it to changes made while this body
		// is laid out.
		headerPage.RemoveChangedHandler(new LayoutPage.ChangeHandler(UpdateField));
		LayoutPage footerPage = new LayoutPage();
		footerPage.AddChangedHandler(new LayoutPage.ChangeHandler(UpdateField));
		footerPage.LayoutBody(footer, (LayoutBase)secondaryRegion, PageRenderer);
		footerPage.RemoveChangedHandler(new LayoutPage.ChangeHandler(UpdateField));
		PageRenderer.emq(false);
	}

	/// <summary>
	/// Walks the layout tree depth first. Text-box tables and pictures that are placed relative to
	/// the margin and are not inline are moved down by offset and added to floatingObjects. A
	/// matched item is never searched further, even when it is skipped.
	/// </summary>
	internal void CollectFloatingObjects(LayoutItem item, float offset, ref System.Collections.Generic.List<WelriTec.DocumentObject> floatingObjects)
	{
		for (int i = 0; i < item.Children().Count; i++)
		{
			LayoutItem child = item.Children().ivk(i);
			DocumentElement2 owner = child.Owner();

			WelriTec.Table table = owner as WelriTec.Table;
			if (table != null && table.IsTextBox
				&& table.TableFormat.Positioning.VertRelationTo == WelriTec.Documents.VerticalRelation.Margin
				&& table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				WelriTec.Documents.TextWrappingStyle tableWrapping = table.TextBoxFormat.TextWrappingStyle;
				// When zjz() returns 15, only in-front-of-text and behind objects are moved and
				// collected. Other matches are passed over without a move.
				if (item.Root().CurrentSection().Document.Settings.zjz() != 15
					|| tableWrapping == WelriTec.Documents.TextWrappingStyle.InFrontOfText
					|| tableWrapping == WelriTec.Documents.TextWrappingStyle.Behind)
				{
					ShiftElements(child, offset);
					floatingObjects.Add(table.TextBox as WelriTec.DocumentObject);
				}
				continue;
			}

			WelriTec.Fields.DocPicture picture = owner as WelriTec.Fields.DocPicture;
			// Pictures must also have no shape vertical alignment to qualify.
			if (picture != null
				&& picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Margin
				&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
				&& picture.VerticalAlignment == WelriTec.Documents.ShapeVerticalAlignment.None)
			{
				WelriTec.Documents.TextWrappingStyle pictureWrapping = picture.TextWrappingStyle;
				if (item.Root().CurrentSection().Document.Settings.zjz() != 15
					|| pictureWrapping == WelriTec.Documents.TextWrappingStyle.InFrontOfText
					|| pictureWrapping == WelriTec.Documents.TextWrappingStyle.Behind)
				{
					ShiftElements(child, offset);
					floatingObjects.Add(picture);
				}
				continue;
			}

			// Items that match neither case are searched in turn for nested objects.
			CollectFloatingObjects(child, offset, ref floatingObjects);
		}
	}

	/// <summary>
	/// Adds offset to the Y of the item and of every descendant, keeping X and size unchanged.
	/// </summary>
	internal void ShiftElements(LayoutItem item, float offset)
	{
		System.Drawing.RectangleF box = item.Box();
		item.Box(new System.Drawing.RectangleF(box.X, box.Y + offset, box.Size.Width, box.Size.Height));
		if (item.Children().Count <= 0)
			return;
		foreach (LayoutItem child in item.Children())
			ShiftElements(child, offset);
	}

	/// <summary>
	/// Without a link to the previous section, Header is used. EvenHeader replaces it when the
	/// section uses different odd and even pages and ejd() is true. FirstPageHeader replaces it
	/// when the section uses a different first page and hasMultipleSections is set. The later
	/// choice wins.
	/// </summary>
	private WelriTec.Body GetHeaderBody()
	{
		WelriTec.HeadersFooters headersFooters = ejb().HeadersFooters;
		WelriTec.Section linkedSection = null;
		WelriTec.Body body = ResolveHeaderFooterBody(ejb(), headersFooters.Header);

		if (!headersFooters.LinkToPrevious)
		{
			if (ejb().PageSetup.DifferentOddAndEvenPagesHeaderFooter && ejd())
				body = ResolveHeaderFooterBody(ejb(), headersFooters.EvenHeader);
			if (ejb().PageSetup.DifferentFirstPageHeaderFooter && hasMultipleSections)
				body = ResolveHeaderFooterBody(ejb(), headersFooters.FirstPageHeader);
			return body;
		}

		WelriTec.Interface.IDocumentObject current = ejb();
		if (current != null && current.PreviousSibling is WelriTec.Section)
		{
			// Walks back through earlier sections until one is not linked, taking each one's
			// OddHeader. For current index 3, with section 2 linked and section 1 not, the walk
			// ends with linkedSection as section 1 and index 2.
			int index = ejb().Document.Sections.IndexOf(ejb());
			while (index > 0)
			{
				linkedSection = ejb().Document.Sections[index - 1];
				body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.OddHeader);
				if (!linkedSection.HeadersFooters.LinkToPrevious)
					break;
				index--;
			}
			// Passes the LinkToPrevious of Sections[index], the section just after the one that
			// ended the walk, to atd.
			headersFooters.atd(ejb().Document.Sections[index].HeadersFooters.LinkToPrevious);
		}

		// When linked, the even and first-page variants come from linkedSection. The first page
		// also applies when eib() holds exactly one element and linkedSection uses a different
		// first page.
		if (ejb().PageSetup.DifferentOddAndEvenPagesHeaderFooter && ejd())
			body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.EvenHeader);
		if ((linkedSection.PageSetup.DifferentFirstPageHeaderFooter && eib().Count == 1)
			|| (ejb().PageSetup.DifferentFirstPageHeaderFooter && hasMultipleSections))
			body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.FirstPageHeader);
		return body;
	}

	/// <summary>
	/// Chooses the footer body by the same rules as GetHeaderBody, starting from OddFooter, but it
	/// does not call atd after the backward walk.
	/// </summary>
	private WelriTec.Body GetFooterBody()
	{
		WelriTec.HeadersFooters headersFooters = ejb().HeadersFooters;
		WelriTec.Section linkedSection = null;
		WelriTec.Body body = ResolveHeaderFooterBody(ejb(), headersFooters.OddFooter);

		if (!headersFooters.LinkToPrevious)
		{
			if (ejb().PageSetup.DifferentOddAndEvenPagesHeaderFooter && ejd())
				body = ResolveHeaderFooterBody(ejb(), headersFooters.EvenFooter);
			if (ejb().PageSetup.DifferentFirstPageHeaderFooter && hasMultipleSections)
				body = ResolveHeaderFooterBody(ejb(), headersFooters.FirstPageFooter);
			return body;
		}

		WelriTec.Interface.IDocumentObject current = ejb();
		if (current != null && current.PreviousSibling is WelriTec.Section)
		{
			int index = ejb().Document.Sections.IndexOf(ejb());
			while (index > 0)
			{
				linkedSection = ejb().Document.Sections[index - 1];
				body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.OddFooter);
				if (!linkedSection.HeadersFooters.LinkToPrevious)
					break;
				index--;
			}
		}

		if (ejb().PageSetup.DifferentOddAndEvenPagesHeaderFooter && ejd())
			body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.EvenFooter);
		if ((linkedSection.PageSetup.DifferentFirstPageHeaderFooter && eib().Count == 1)
			|| (ejb().PageSetup.DifferentFirstPageHeaderFooter && hasMultipleSections))
			body = ResolveHeaderFooterBody(linkedSection, linkedSection.HeadersFooters.FirstPageFooter);
		return body;
	}
}
