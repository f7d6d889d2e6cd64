internal partial class ParagraphLayoutInfo : cj, System.IDisposable
{
	/// <summary>
	/// Walks up the Owner chain from obj and returns the first Section or TableCell it meets. It
	/// returns null when the chain ends without one, and also when obj is null.
	/// </summary>
	private WelriTec.DocumentObject GetSectionOrCell(WelriTec.DocumentObject obj)
	{
		while (obj != null)
		{
			if (obj is WelriTec.Section || obj is WelriTec.TableCell)
			{
				return obj;
			}
			obj = obj.Owner;
		}
		return obj;
	}

	/// <summary>
	/// Scans, in order, the items of the line's first entry. It returns true only when a
	/// non-LineBreak Break outside a cell comes before any visible item. A null line or an empty
	/// collection gives false.
	/// </summary>
	internal bool HasLeadingBreak(spr᪃ line)
	{
		if (line == null || line.ᜈ().Count <= 0 || line.ᜈ().ᜀ(0).ᜈ().Count <= 0)
		{
			return false;
		}
		for (int index = 0; index < line.ᜈ().ᜀ(0).ᜈ().Count; index++)
		{
			spr᪃ item = line.ᜈ().ᜀ(0).ᜈ().ᜀ(index);
			WelriTec.Break itemBreak = item.dpy() as WelriTec.Break;
			if (itemBreak != null && itemBreak.BreakType != WelriTec.Documents.BreakType.LineBreak && !itemBreak.ᝌ().IsInCell)
			{
				return true;
			}
			System.Drawing.RectangleF bounds = item.dpv();
			// Zero-width items, items with no object and every Break are passed over, so only
			// visible non-break content stops the search with false.
			if (System.Math.Round(bounds.Width, 2) > 0d && item.dpy() != null && !(item.dpy() is WelriTec.Break))
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Two passes work in the same way: one for right-justified runs and one for centered runs. A
	/// run is a stretch of non-tab items sharing that justification. The tab item just before a run
	/// gets its width set to offset, and the run's items are moved right by offset. ᜇ, ᜆ and the
	/// horizontal alignment then run on the moved positions.
	/// </summary>
	internal void ArrangeTabs(spr᪃ line)
	{
		if (line == null)
		{
			return;
		}
		float offset = 0f;
		int next = 0;
		bool shifted = true;
		for (int index = 0; index < line.ᜈ().Count; index++)
		{
			sprᾭ currentTab = line.ᜈ().ᜀ(index).dpy().ᜁ() as sprᾭ;
			bool rightTabText = line.ᜈ().ᜀ(index).dpq() == Spire.Layouting.TabJustification.Right && currentTab == null;
			// index >= 1 is needed because the governing tab is read at index - 1. Clearing
			// shifted means only the run's first item computes the offset.
			if (rightTabText && shifted && index >= 1)
			{
				next = index;
				shifted = false;
				sprᾭ previousTab = line.ᜈ().ᜀ(index - 1).dpy().ᜁ() as sprᾭ;
				if (previousTab == null)
				{
					offset = 0f;
				}
				else
				{
					int last = ᜀ(line, next);
					float textWidth = line.ᜈ().ᜀ(last).dpv().Right - line.ᜈ().ᜀ(next).dpv().X;
					WelriTec.Section section = can.ᝎ();
					int compatibility = section.Document.Settings.ᜂ();
					float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
					// When the settings value is 15 or higher, a tab stop past the right page edge
					// is pulled back to that edge.
					if (compatibility >= 15 && previousTab.cfu.ᜂ() > rightEdge)
					{
						previousTab.ᜀ(rightEdge - line.ᜈ().ᜀ(next).dpv().X);
					}
					// Example: the stop is at 300 and the run starts at 200 with 60 wide text.
					// tabSpace is 100, so the else branch gives offset 40 and the text ends at
					// 300.
					float tabSpace = previousTab.ᜄ() != 0f ? previousTab.ᜄ() : previousTab.cfu.ᜂ() - line.ᜈ().ᜀ(next).dpv().X;
					if (System.Math.Round(textWidth, 2) > System.Math.Round(tabSpace, 2) && System.Math.Round(rightEdge) > System.Math.Round(line.ᜈ().ᜀ(last).dpv().Right))
					{
						if (tabSpace > 0f)
						{
							offset = tabSpace;
							spr᪃ tabItem = line.ᜈ().ᜀ(next - 1);
							System.Drawing.RectangleF tabBounds = tabItem.dpv();
							tabItem.ᜁ(new System.Drawing.RectangleF(tabBounds.X, tabBounds.Y, offset, tabBounds.Height));
						}
						else
						{
							offset = 0f;
						}
					}
					else
					{
						// The leftover space is clamped at zero, so text wider than the space is
						// never moved left.
						offset = tabSpace - textWidth >= 0f ? tabSpace - textWidth : 0f;
						spr᪃ tabItem = line.ᜈ().ᜀ(next - 1);
						System.Drawing.RectangleF tabBounds = tabItem.dpv();
						tabItem.ᜁ(new System.Drawing.RectangleF(tabBounds.X, tabBounds.Y, offset, tabBounds.Height));
					}
				}
			}
			// A run closes at the first item that is not right-justified text, or at the line's
			// end. Pictures in front of or behind text are not moved. next runs past index, so the
			// next run starts later.
			if (!rightTabText || index == line.ᜈ().Count - 1)
			{
				for (; next <= index; next++)
				{
					spr᪃ item = line.ᜈ().ᜀ(next);
					if (item.dpq() == Spire.Layouting.TabJustification.Right && !(item.dpy().ᜁ() is sprᾭ))
					{
						WelriTec.Fields.DocPicture picture = item.dpy() as WelriTec.Fields.DocPicture;
						if (picture == null || (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind))
						{
							System.Drawing.RectangleF bounds = item.dpv();
							item.ᜁ(new System.Drawing.RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
						}
					}
					shifted = true;
				}
			}
			// A trailing right tab is widened to reach its stop. For example, X 250 with the stop
			// at 400 gives width 150.
			if (index == line.ᜈ().Count - 1)
			{
				sprᾭ lastTab = line.ᜈ().ᜀ(index).dpy().ᜁ() as sprᾭ;
				if (lastTab != null && lastTab.cfu.ᜁ() == Spire.Layouting.TabJustification.Right)
				{
					spr᪃ lastItem = line.ᜈ().ᜀ(index);
					System.Drawing.RectangleF lastBounds = lastItem.dpv();
					lastItem.ᜁ(new System.Drawing.RectangleF(lastBounds.X, lastBounds.Y, lastTab.cfu.ᜂ() - lastBounds.X, lastBounds.Height));
				}
			}
		}
		// Same scheme for centered text, but offset is reset to zero at each run start.
		bool startRun = true;
		int first = 0;
		for (int index = 0; index < line.ᜈ().Count; index++)
		{
			sprᾭ currentTab = line.ᜈ().ᜀ(index).dpy().ᜁ() as sprᾭ;
			bool centeredText = line.ᜈ().ᜀ(index).dpq() == Spire.Layouting.TabJustification.Centered && currentTab == null;
			if (centeredText && startRun)
			{
				first = index;
				startRun = false;
				offset = 0f;
				if (index > 0 && line.ᜈ().ᜀ(index - 1).dpy().ᜁ() is sprᾭ)
				{
					sprᾭ centerTab = line.ᜈ().ᜀ(index - 1).dpy().ᜁ() as sprᾭ;
					int last = ᜀ(line, first);
					float halfWidth = (line.ᜈ().ᜀ(last).dpv().Right - line.ᜈ().ᜀ(first).dpv().X) / 2f;
					float tabSpace = centerTab.cfu.ᜂ() - line.ᜈ().ᜀ(first).dpv().X;
					// Example: the stop is at 300 and the run starts at 200 with 80 wide text.
					// halfWidth is 40 and tabSpace is 100, so offset is 60 and the text spans 260
					// to 340, centered on 300.
					if (halfWidth < tabSpace)
					{
						offset = tabSpace - halfWidth;
						WelriTec.Section section = can.ᝎ();
						float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
						if (centerTab.cfu.ᜂ() < rightEdge)
						{
							rightEdge -= (float)line.dpy().ᜁ().ᜡ().ᜇ();
						}
						float textRight = line.ᜈ().ᜀ(last).dpv().Right + offset;
						// The offset shrinks so the run's right side stays within rightEdge, and
						// never goes below zero.
						if (textRight > rightEdge)
						{
							offset -= textRight - rightEdge;
							if (offset < 0f)
							{
								offset = 0f;
							}
						}
						spr᪃ tabItem = line.ᜈ().ᜀ(first - 1);
						System.Drawing.RectangleF tabBounds = tabItem.dpv();
						tabItem.ᜁ(new System.Drawing.RectangleF(tabBounds.X, tabBounds.Y, offset, tabBounds.Height));
					}
				}
			}
			// This closes a centered run like the right pass does, moving only non-tab centered
			// items.
			if (!centeredText || index == line.ᜈ().Count - 1)
			{
				for (; first <= index; first++)
				{
					spr᪃ item = line.ᜈ().ᜀ(first);
					if (item.dpq() == Spire.Layouting.TabJustification.Centered && !(item.dpy().ᜁ() is sprᾭ))
					{
						System.Drawing.RectangleF bounds = item.dpv();
						item.ᜁ(new System.Drawing.RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
					}
				}
				startRun = true;
			}
			if (index == line.ᜈ().Count - 1)
			{
				sprᾭ lastTab = line.ᜈ().ᜀ(index).dpy().ᜁ() as sprᾭ;
				if (lastTab != null && lastTab.cfu.ᜁ() == Spire.Layouting.TabJustification.Centered)
				{
					spr᪃ lastItem = line.ᜈ().ᜀ(index);
					System.Drawing.RectangleF lastBounds = lastItem.dpv();
					lastItem.ᜁ(new System.Drawing.RectangleF(lastBounds.X, lastBounds.Y, lastTab.cfu.ᜂ() - lastBounds.X, lastBounds.Height));
				}
			}
		}
		ᜇ(line);
		ᜆ(line);
		ApplyHorizontalAlignment(line);
	}

	/// <summary>
	/// The paragraph is taken from line.dpy() directly or through a sprẑ. Nothing happens when
	/// there is none or when ᜩ() is false.
	/// </summary>
	private void ApplyHorizontalAlignment(spr᪃ line)
	{
		WelriTec.Documents.Paragraph paragraph = line.dpy() as WelriTec.Documents.Paragraph;
		if (paragraph == null && line.dpy() is sprẑ)
		{
			paragraph = (line.dpy() as sprẑ).ᜁ() as WelriTec.Documents.Paragraph;
		}
		if (paragraph == null || !paragraph.ᜩ())
		{
			return;
		}
		double offset = ᜋ(line);
		// Center passes half of ᜋ's value to line.ᜁ, and Right passes all of it. Other alignments
		// leave the line unchanged.
		switch (paragraph.Format.HorizontalAlignment)
		{
		case WelriTec.Documents.HorizontalAlignment.Center:
			offset /= 2d;
			line.ᜁ(offset, 0d, true);
			break;
		case WelriTec.Documents.HorizontalAlignment.Right:
			line.ᜁ(this, offset);
			break;
		}
	}
}
