/*
 * Gathers the elements of one line into a run: a main list plus separate superscript (primary) and
 * subscript (secondary) collections, which are turned into text segments for output. Add flattens
 * nested runs, collections and column groups into the main list, while AppendFrom and
 * AppendSecondary fill the side collections. After each change the cached bounds are rebuilt and
 * the cached font style is reset so Style recomputes it on its next read. Register stores the run
 * bounds and each side part's bounds in the layout context. BuildRuns sorts all segments together,
 * merges those that continue one another with estimated spacing, and emits line breaks between
 * them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Run of elements on one line, with optional superscript (primary) and subscript (secondary) parts
/// </summary>
internal class ElementRunList : ElementCollection
{
	/// <summary>
	/// Each element goes through this class's Add, so nested runs and collections are flattened,
	/// and bounds are rebuilt after every element.
	/// </summary>
	internal ElementRunList(ElementCollection list)
	{
		for (int loop = 0; loop < list.Count; loop++)
		{
			this.Add(list[loop]);
			this.AccumulateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal ElementRunList(ElementSet list)
	{
		// Each item is unwrapped to its element and then released, so the item is not used again
		// here.
		foreach (ElementItem block in list)
		{
			this.Add(block.GetElement());
			block.Release();
			this.AccumulateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal ElementRunList(ArrayList list)
		: base(list)
	{
		this.AccumulateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal ElementRunList(ParagraphBlock list)
		: base((Element)list)
	{
		this.AccumulateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The base registers the main elements first; then the run bounds and the bounds of each
	/// present side part are stored under their own keys, subscript before superscript.
	/// </summary>
	internal override void Register(LayoutContext2 context)
	{
		base.Register(context);
		LayoutUtil.Store(context, Bounds, LayoutUtil.RunPart);

		if (hasSecondary)
		{
			secondaryItems.Register(context);
			LayoutUtil.Store(context, secondaryItems.Bounds, LayoutUtil.SecondaryPart);
		}

		if (hasPrimary)
		{
			primaryItems.Register(context);
			LayoutUtil.Store(context, primaryItems.Bounds, LayoutUtil.PrimaryPart);
		}
	}

	internal override bool Add(Element value)
	{
		bool added = true;

		// Paragraph blocks and line breaks are the leaf elements and are kept as they are.
		if (value is ParagraphBlock || value is LineBreak)
		{
			base.Add(value);
		}
		else
		{
			ElementRunList runList = value as ElementRunList;
			// A nested run is merged part by part: its main elements go through Add recursively,
			// its subscript items to this run's subscript and its superscript items to this run's
			// superscript.
			if (null != runList)
			{
				for (int loop = 0; loop < runList.Count; loop++)
					this.Add(runList[loop]);

				if (runList.hasSecondary)
				{
					for (int loop = 0; loop < runList.secondaryItems.Count; loop++)
						AppendSecondary(runList.secondaryItems[loop]);
				}

				if (runList.hasPrimary)
				{
					for (int loop = 0; loop < runList.primaryItems.Count; loop++)
						AppendFrom(runList.primaryItems[loop]);
				}
			}
			else
			{
				// Other collections and column groups are unwrapped item by item; any other
				// element type is refused with false and leaves bounds and style untouched.
				ElementCollection collection = value as ElementCollection;
				if (null != collection)
				{
					foreach (ElementItem block in collection)
						this.Add(block.GetElement());
				}
				else
				{
					ColumnGroup group = value as ColumnGroup;
					if (null != group)
					{
						foreach (ElementItem block in group)
							this.Add(block.GetElement());
					}
					else
						added = false;
				}
			}
		}

		if (added)
		{
			this.AccumulateBounds();
			fontStyle = FontStyle.Undefined;
		}

		return added;
	}

	/// <summary>
	/// Marks the run as having a superscript and creates the collection on first use. A nested
	/// run's main, subscript and superscript elements all land in this superscript collection, one
	/// level deep; other types except paragraph blocks throw.
	/// </summary>
	internal void AppendFrom(Element value)
	{
		hasPrimary = true;
		if (null == primaryItems)
			primaryItems = new ElementCollection();

		if (value is ParagraphBlock)
		{
			primaryItems.Add(value);
		}
		else if (value is ElementRunList)
		{
			ElementRunList runList = (ElementRunList)value;
			for (int loop = 0; loop < runList.Count; loop++)
				primaryItems.Add(runList[loop]);

			if (runList.hasSecondary)
			{
				for (int loop = 0; loop < runList.secondaryItems.Count; loop++)
					primaryItems.Add(runList.secondaryItems[loop]);
			}

			if (runList.hasPrimary)
			{
				for (int loop = 0; loop < runList.primaryItems.Count; loop++)
					primaryItems.Add(runList.primaryItems[loop]);
			}
		}
		else
			throw new InvalidOperationException(PdfNamedAction.b("", 5));

		this.AccumulateBounds();
	}

	/// <summary>
	/// Mirrors AppendFrom for the subscript collection: a nested run's main, subscript and
	/// superscript elements all become subscript items here.
	/// </summary>
	internal void AppendSecondary(Element value)
	{
		hasSecondary = true;
		if (null == secondaryItems)
			secondaryItems = new ElementCollection();

		if (value is ParagraphBlock)
		{
			secondaryItems.Add(value);
		}
		else if (value is ElementRunList)
		{
			ElementRunList runList = (ElementRunList)value;
			for (int loop = 0; loop < runList.Count; loop++)
				secondaryItems.Add(runList[loop]);

			if (runList.hasSecondary)
			{
				for (int loop = 0; loop < runList.secondaryItems.Count; loop++)
					secondaryItems.Add(runList.secondaryItems[loop]);
			}

			if (runList.hasPrimary)
			{
				for (int loop = 0; loop < runList.primaryItems.Count; loop++)
					secondaryItems.Add(runList.primaryItems[loop]);
			}
		}
		else
			throw new InvalidOperationException(PdfNamedAction.b("", 10));

		this.AccumulateBounds();
	}

	/// <summary>
	/// Superscript items can only raise the top edge and widen the sides, while subscript items can
	/// only lower the bottom edge and widen the sides.
	/// </summary>
	private void AccumulateBounds()
	{
		base.AccumulateProperties();
		bounds = GeometryHelper.CreateEmpty();

		if (hasPrimary)
		{
			for (int loop = 0; loop < primaryItems.Count; loop++)
			{
				RectangleF itemRect = primaryItems[loop].Bounds;
				// Example: with bounds at top 10, height 10 and a superscript item at top 5,
				// height grows by 5 to 15 and Y becomes 5, so the bottom stays at 20.
				if (bounds.Top > itemRect.Top)
				{
					bounds.Height += bounds.Top - itemRect.Top;
					bounds.Y = itemRect.Y;
				}
				if (bounds.Left > itemRect.Left)
				{
					bounds.Width += bounds.Left - itemRect.Left;
					bounds.X = itemRect.X;
				}
				if (bounds.Right < itemRect.Right)
					bounds.Width += itemRect.Right - bounds.Right;
			}
		}

		if (hasSecondary)
		{
			for (int loop = 0; loop < secondaryItems.Count; loop++)
			{
				RectangleF itemRect = secondaryItems[loop].Bounds;
				// Example: with the bottom at 20 and a subscript item reaching 24, height grows by
				// 4 and the top stays where it was.
				if (bounds.Bottom < itemRect.Bottom)
					bounds.Height += itemRect.Bottom - bounds.Bottom;
				if (bounds.Left > itemRect.Left)
				{
					bounds.Width += bounds.Left - itemRect.Left;
					bounds.X = itemRect.X;
				}
				if (bounds.Right < itemRect.Right)
					bounds.Width += itemRect.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Adds up the text length carried by each style flag and divides each sum by the total length.
	/// An element flagged both bold and italic counts toward both sums. Example: 8 bold characters
	/// out of 10 give 0.8, which passes the threshold, so Bold is set.
	/// </summary>
	private void StatFontType()
	{
		float[] fov = new float[3];
		int baseLen = 0;

		for (int loop = 0; loop < Count; loop++)
		{
			Element pb = base[loop];
			if ((pb.Style & FontStyle.Regular) == FontStyle.Regular)
				fov[0] += pb.Text.Length;
			if ((pb.Style & FontStyle.Bold) == FontStyle.Bold)
				fov[1] += pb.Text.Length;
			if ((pb.Style & FontStyle.Italic) == FontStyle.Italic)
				fov[2] += pb.Text.Length;
			baseLen += pb.Text.Length;
		}

		for (int i = 0; i < 3; i++)
		{
			fov[i] /= baseLen;
		}

		bool b = false;
		for (int i = 0; i < 3; i++)
		{
			// The comparison is strict, so a share of exactly 0.7 does not count.
			if (!(fov[i] > splitThreshold))
				continue;

			switch (i)
			{
				case 0:
					fontStyle |= FontStyle.Regular;
					b = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					b = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					b = true;
					break;
			}
		}

		// No single style covers enough of the text, so the run is reported as mixed.
		if (false == b)
			fontStyle = FontStyle.Mixed;
	}

	internal override RectangleF Bounds
	{
		get { return bounds; }
	}

	/// <summary>
	/// pageText holds the pending earlier segment and sb gathers its text plus estimated spaces.
	/// When the next segment does not continue it, the gathered text is written into that segment
	/// and it is emitted. Segments that do continue keep growing sb until a break or the end.
	/// </summary>
	internal ArrayList BuildRuns(bool isInDocumentForAddSpaces, RecognitionMode recognizeMode,
		float startX, float lineY)
	{
		ArrayList retList = new ArrayList();
		if (IsEmpty())
			return retList;

		ArrayList segments = BuildSegments(isInDocumentForAddSpaces);
		StringBuilder sb = new StringBuilder(Count);

		TextSegment pageText = null;
		TextSegment prevPageText = null;
		int addedSpan = 0;
		float relevance = 0.0f;

		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (null != segment)
			{
				if (index == 0)
				{
					// Only the first segment receives leading spaces, measured from the line start
					// position.
					string leading = segment.BuildSpaces(startX, lineY, ref relevance);
					if (leading.Length > 0)
						segment.SetText(leading + segment.GetText());
				}

				if (null != pageText)
				{
					sb.Append(pageText.GetText());
					string spacesText = segment.BuildSpaces(pageText.GetLeft() + pageText.GetBounds().Width, lineY, ref relevance);
					addedSpan += spacesText.Length;
					if (spacesText.Length > 0)
						sb.Append(spacesText);

					if (!segment.Continues(pageText))
					{
						pageText.SetText(sb.ToString());
						pageText.SetExtraLength(pageText.GetExtraLength() + addedSpan);
						sb.Length = 0;
						addedSpan = 0;
						// A superscript or subscript segment takes the line of the segment that
						// follows it.
						if (pageText.GetScriptState() != SuperscriptStateEnum.Regular)
							pageText.SetLine(segment.GetLine());
						retList.Add(pageText);
					}
				}
			}
			else
			{
				LineBreak lineBreak = segments[index] as LineBreak;
				if (null != lineBreak)
				{
					if (null != pageText)
					{
						sb.Append(pageText.GetText());
						if (recognizeMode == RecognitionMode.DEFAULT)
						{
							StringBuilder padding = new StringBuilder();
							// Trailing padding before a break. Example: a gap of 13 with a space
							// width of 5 gives a ratio of 2.6; the fraction 0.6 is not above 0.6,
							// so 2 spaces are added. A gap of 14 gives 2.8 and 3 spaces. A ratio
							// at or below 0.6 adds none.
							float gap = lineBreak.Bounds.Right - pageText.GetBounds().Right;
							double spaceRatio = gap / pageText.GetSpaceWidth();
							if (spaceRatio > 0.6f)
							{
								int spaceRatioInt = (int)Math.Floor(spaceRatio);
								int spaceCount = spaceRatio - spaceRatioInt > 0.6f ? spaceRatioInt + 1 : spaceRatioInt;
								for (int i = 0; i < spaceCount; i++)
									padding.Append(' ');
							}
							sb.Append(padding.ToString());
						}

						pageText.SetText(sb.ToString());
						pageText.SetExtraLength(pageText.GetExtraLength() + addedSpan);
						retList.Add(pageText);
					}

					// A break ends the pending chain, so the next segment starts fresh with no
					// earlier segment to join.
					prevPageText = null;
					pageText = null;
					retList.Add(lineBreak);
					sb.Length = 0;
					addedSpan = 0;
				}
			}

			if (null != pageText)
				prevPageText = pageText;
			// For a line break, segment is null here, so nothing stays pending after the break.
			pageText = segment;
		}

		if (null == pageText)
			return retList;

		// Text gathered from earlier continuing segments is put in front of the last segment,
		// followed by the spaces computed from prevPageText.
		if (sb.Length != 0 && null != prevPageText)
		{
			string spacesText = prevPageText.BuildSpaces(pageText.GetLeft() + pageText.GetSize().Width, lineY, ref relevance);
			if (spacesText == PdfNamedAction.b("", 3))
				addedSpan++;
			pageText.SetExtraLength(pageText.GetExtraLength() + addedSpan);
			pageText.SetText(sb.ToString() + spacesText + pageText.GetText());
		}

		retList.Add(pageText);
		return retList;
	}

	/// <summary>
	/// Superscript, subscript and main paragraph blocks each become a segment tagged with their
	/// script state; line breaks are kept as they are. The shared comparer then sorts them into one
	/// sequence.
	/// </summary>
	private ArrayList BuildSegments(bool isInDocumentForAddSpaces)
	{
		ArrayList retList = new ArrayList();

		if (hasPrimary)
		{
			foreach (ElementItem block in primaryItems)
			{
				ParagraphBlock paragraph = block.GetElement() as ParagraphBlock;
				if (null != paragraph)
					retList.Add(new TextSegment(paragraph, isInDocumentForAddSpaces, SuperscriptStateEnum.Superscript));
			}
		}

		if (hasSecondary)
		{
			foreach (ElementItem block in secondaryItems)
			{
				ParagraphBlock paragraph = block.GetElement() as ParagraphBlock;
				if (null != paragraph)
					retList.Add(new TextSegment(paragraph, isInDocumentForAddSpaces, SuperscriptStateEnum.Subscript));
			}
		}

		foreach (ElementItem block in this)
		{
			ParagraphBlock paragraph = block.GetElement() as ParagraphBlock;
			if (null != paragraph)
			{
				retList.Add(new TextSegment(paragraph, isInDocumentForAddSpaces, SuperscriptStateEnum.Regular));
			}
			else
			{
				LineBreak lineBreak = block.GetElement() as LineBreak;
				if (null != lineBreak)
					retList.Add(lineBreak);
			}
		}

		retList.Sort(comparer);

		return retList;
	}

	/// <summary>
	/// Returns only the side parts, subscript items first, in a new set on each read; the main
	/// elements are not included.
	/// </summary>
	internal ElementSet Items
	{
		get
		{
			ElementSet result = new ElementSet();

			if (hasSecondary)
				foreach (ElementItem block in secondaryItems)
					result.Add(block);
			if (hasPrimary)
				foreach (ElementItem block in primaryItems)
					result.Add(block);

			return result;
		}
	}

	internal override string Text
	{
		get
		{
			// Without side parts the base text is used unchanged.
			if (!(hasSecondary | hasPrimary))
				return base.Text;

			ArrayList temp = new ArrayList();
			for (int loop = 0; loop < Count; loop++)
				temp.Add(base[loop]);
			if (hasSecondary)
				for (int loop = 0; loop < secondaryItems.Count; loop++)
					temp.Add(secondaryItems[loop]);
			if (hasPrimary)
				for (int loop = 0; loop < primaryItems.Count; loop++)
					temp.Add(primaryItems[loop]);

			// All parts are sorted together so raised and lowered text is placed among the main
			// text.
			RunHelper.SortRuns(temp);

			StringBuilder tempStr = new StringBuilder();

			for (int i = 0; i < temp.Count; i++)
			{
				tempStr.Append(((Element)temp[i]).Text);
			}

			// Every run with side parts ends with a single ASCII space, byte 32.
			tempStr.Append(System.Text.Encoding.ASCII.GetString(new byte[] { 32 }, 0, 1/*32*/));

			return tempStr.ToString();
		}
	}

	internal RectangleF Frame
	{
		get { return CalculateFrame(); }
	}

	/// <summary>
	/// Computed only on first read after a change, because Add resets the cache.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (fontStyle == FontStyle.Undefined)
				StatFontType();
			return fontStyle;
		}
	}

	internal override PointF Location
	{
		get
		{
			// Falls back to the first subscript item, then the first superscript item, when the
			// main list is empty; with nothing at all it throws.
			if (0 != this.Count)
				return base.Location;

			if (hasSecondary)
				return secondaryItems[0].Location;
			if (hasPrimary)
				return primaryItems[0].Location;

			throw new InvalidOperationException(PdfNamedAction.b("", 14));
		}
		set
		{
			// The offset is measured from the main list's location. It is applied to all parts and
			// to the cached bounds, so no rebuild of bounds is needed.
			PointF pt = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			this.Translate(pt);

			if (hasSecondary)
				secondaryItems.Translate(pt);
			if (hasPrimary)
				primaryItems.Translate(pt);

			bounds.X += pt.X;
			bounds.Y += pt.Y;
		}
	}

	internal bool HasSecondary
	{
		get { return hasSecondary; }
	}

	internal bool HasPrimary
	{
		get { return hasPrimary; }
	}

	private bool hasPrimary;
	private bool hasSecondary;
	/// <summary>
	/// Created on first append and only read when the matching flag is set.
	/// </summary>
	private ElementCollection primaryItems;
	private ElementCollection secondaryItems;
	private RectangleF bounds;
	private FontStyle fontStyle;

	/// <summary>
	/// Share of characters a style must exceed to be reported for the whole run.
	/// </summary>
	private static readonly float splitThreshold = 0.7f;
	/// <summary>
	/// Shared by all runs to order segments in BuildSegments.
	/// </summary>
	private static IComparer comparer = TextSegment.GetComparer();
}
