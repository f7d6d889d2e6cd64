internal partial class TextBlock : CurveList
{
	/// <summary>
	/// Copies each segment of the source list through this type's Add override and refreshes the
	/// cached bounds after each one. The style is reset to Undefined so that Style() works it out
	/// on first request.
	/// </summary>
	internal TextBlock(CurveList source)
	{
		for (int i = 0; i < source.Count(); i++)
		{
			Add(source.GetSegment(i));
			UpdateBounds();
		}
		zvl = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Adds the hlx() result of each item, calls hlt() on that item, then refreshes the bounds. As
	/// in every constructor, the style is left Undefined so that it is computed later.
	/// </summary>
	internal TextBlock(ElementList items)
	{
		foreach (LayoutItem item in items)
		{
			Add(item.hlx());
			item.hlt();
			UpdateBounds();
		}
		zvl = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(System.Collections.ArrayList items)
		: base(items)
	{
		UpdateBounds();
		zvl = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(GuideName item)
		: base(item)
	{
		UpdateBounds();
		zvl = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the base content, then draws a rectangle for the main bounds using yrp. Each extra
	/// list that is present is drawn and outlined with its own constant: zvj with yrq and zvi with
	/// yrr.
	/// </summary>
	internal override void ges(Document document)
	{
		base.ges(document);
		DrawingHelper.yrv(document, Bounds(), DrawingHelper.yrp);
		if (zvh)
		{
			zvj.ges(document);
			DrawingHelper.yrv(document, zvj.Bounds(), DrawingHelper.yrq);
		}
		if (zvg)
		{
			zvi.ges(document);
			DrawingHelper.yrv(document, zvi.Bounds(), DrawingHelper.yrr);
		}
	}

	/// <summary>
	/// GuideName and ContainerElement items go straight to the base list. A TextBlock is flattened:
	/// its main segments are re-added here, its zvj items go through AddSecondary and its zvi items
	/// through AddPrimary. Any other CurveList or ElementContainer has each element's hlx() added
	/// recursively. Any other type returns false and leaves bounds and style untouched.
	/// </summary>
	internal override bool Add(LayoutItem2 item)
	{
		bool result = true;
		if (!(item is GuideName) && !(item is ContainerElement))
		{
			TextBlock textBlock = item as TextBlock;
			if (textBlock != null)
			{
				for (int i = 0; i < textBlock.Count(); i++)
				{
					Add(((CurveList)textBlock).GetSegment(i));
				}
				if (textBlock.zvh)
				{
					for (int j = 0; j < textBlock.zvj.Count(); j++)
					{
						AddSecondary(textBlock.zvj.GetSegment(j));
					}
				}
				if (textBlock.zvg)
				{
					for (int k = 0; k < textBlock.zvi.Count(); k++)
					{
						AddPrimary(textBlock.zvi.GetSegment(k));
					}
				}
			}
			else
			{
				CurveList curveList = item as CurveList;
				if (curveList != null)
				{
					foreach (LayoutItem segment in curveList)
					{
						Add(segment.hlx());
					}
				}
				else
				{
					ElementContainer container = item as ElementContainer;
					if (container != null)
					{
						foreach (LayoutItem element in container)
						{
							Add(element.hlx());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		else
		{
			base.Add(item);
		}
		// On success the bounds are recomputed and the cached style is cleared, so the next
		// Style() call recounts over the new content.
		if (result)
		{
			UpdateBounds();
			zvl = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Sets zvg and creates zvi lazily. A GuideName is stored as is. A TextBlock has all three of
	/// its lists (main, zvj, zvi) flattened into zvi. Any other type throws
	/// InvalidOperationException.
	/// </summary>
	internal void AddPrimary(LayoutItem2 item)
	{
		zvg = true;
		if (zvi == null)
		{
			zvi = new CurveList();
		}
		if (item is GuideName)
		{
			zvi.Add(item);
		}
		else
		{
			if (!(item is TextBlock))
			{
				throw new System.InvalidOperationException("");
			}
			TextBlock textBlock = (TextBlock)item;
			for (int i = 0; i < textBlock.Count(); i++)
			{
				zvi.Add(((CurveList)textBlock).GetSegment(i));
			}
			if (textBlock.zvh)
			{
				for (int j = 0; j < textBlock.zvj.Count(); j++)
				{
					zvi.Add(textBlock.zvj.GetSegment(j));
				}
			}
			if (textBlock.zvg)
			{
				for (int k = 0; k < textBlock.zvi.Count(); k++)
				{
					zvi.Add(textBlock.zvi.GetSegment(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddPrimary, but sets zvh and collects into zvj, flattening a TextBlock's main, zvj
	/// and zvi items into zvj.
	/// </summary>
	internal void AddSecondary(LayoutItem2 item)
	{
		zvh = true;
		if (zvj == null)
		{
			zvj = new CurveList();
		}
		if (item is GuideName)
		{
			zvj.Add(item);
		}
		else
		{
			if (!(item is TextBlock))
			{
				throw new System.InvalidOperationException("");
			}
			TextBlock textBlock = (TextBlock)item;
			for (int i = 0; i < textBlock.Count(); i++)
			{
				zvj.Add(((CurveList)textBlock).GetSegment(i));
			}
			if (textBlock.zvh)
			{
				for (int j = 0; j < textBlock.zvj.Count(); j++)
				{
					zvj.Add(textBlock.zvj.GetSegment(j));
				}
			}
			if (textBlock.zvg)
			{
				for (int k = 0; k < textBlock.zvi.Count(); k++)
				{
					zvj.Add(textBlock.zvi.GetSegment(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base recomputation and gep.adgp(), then widens zvk. zvi items can extend the
	/// top, left and right edges. zvj items can extend the bottom, left and right edges. For
	/// example, with zvk at Y=10 and Height=20, a zvi item with Top=4 gives Height=26 and Y=4.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n624b60c58c9d8bfb6ff1886c();
		zvk = gep.adgp();
		if (zvg)
		{
			for (int i = 0; i < zvi.Count(); i++)
			{
				System.Drawing.RectangleF rectangleF = zvi.GetSegment(i).Bounds();
				if (zvk.Top > rectangleF.Top)
				{
					zvk.Height += zvk.Top - rectangleF.Top;
					zvk.Y = rectangleF.Y;
				}
				if (zvk.Left > rectangleF.Left)
				{
					zvk.Width += zvk.Left - rectangleF.Left;
					zvk.X = rectangleF.X;
				}
				if (zvk.Right < rectangleF.Right)
				{
					zvk.Width += rectangleF.Right - zvk.Right;
				}
			}
		}
		if (zvh)
		{
			for (int j = 0; j < zvj.Count(); j++)
			{
				System.Drawing.RectangleF rectangleF = zvj.GetSegment(j).Bounds();
				if (zvk.Bottom < rectangleF.Bottom)
				{
					zvk.Height += rectangleF.Bottom - zvk.Bottom;
				}
				if (zvk.Left > rectangleF.Left)
				{
					zvk.Width += zvk.Left - rectangleF.Left;
					zvk.X = rectangleF.X;
				}
				if (zvk.Right < rectangleF.Right)
				{
					zvk.Width += rectangleF.Right - zvk.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the character counts of segments flagged Regular, Bold and Italic, then divides each
	/// sum by the total character count. A segment with several flags counts toward each of them.
	/// </summary>
	private void DetermineStyle()
	{
		float[] array = new float[3]
		{
			0f,
			0f,
			0f
		};
		int num = 0;
		for (int i = 0; i < Count(); i++)
		{
			if ((GetSegment(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += (float)GetSegment(i).Text().Length;
			}
			if ((GetSegment(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += (float)GetSegment(i).Text().Length;
			}
			if ((GetSegment(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += (float)GetSegment(i).Text().Length;
			}
			num += GetSegment(i).Text().Length;
		}
		// If the total is zero, each ratio becomes NaN, no comparison below succeeds, and the
		// style ends up Mixed.
		for (int j = 0; j < array.Length; j++)
		{
			array[j] /= (float)num;
		}
		bool flag = false;
		// Any flag whose share exceeds zvm (0.7) is OR-ed into zvl. For example, 8 bold characters
		// out of 10 gives 0.8, so Bold is set. If no share passes, the result is Mixed.
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > zvm)
			{
				switch (k)
				{
				case 0:
					zvl |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					zvl |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					zvl |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			zvl = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the cached rectangle. Only UpdateBounds and the Position setter change it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds()
	{
		return zvk;
	}

	/// <summary>
	/// Returns an empty list when gfg() is true. Otherwise it walks the sorted runs, holding one
	/// run in current until it knows whether the next run continues it. Texts of runs that match by
	/// MatchesObject accumulate in stringBuilder, together with the gap text from WrapText. pending
	/// counts the gap characters and is added to the flushed run's Order.
	/// </summary>
	internal System.Collections.ArrayList GetRuns(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float limit)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (gfg())
		{
			return arrayList;
		}
		System.Collections.ArrayList runs = CollectRuns(option);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(Count());
		TextRun3 current = null;
		TextRun3 previous = null;
		int pending = 0;
		float position = 0f;
		for (int i = 0; i < runs.Count; i++)
		{
			TextRun3 run = runs[i] as TextRun3;
			if (run != null)
			{
				if (i == 0)
				{
					// Only the first run gets leading text computed from startX, and that text is
					// prefixed to it.
					string leading = run.WrapText(startX, limit, ref position);
					if (leading.Length > 0)
					{
						run.Text(string.Concat(leading, run.Text()));
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					// The gap is measured from the right edge of the held run (OriginX plus width)
					// up to this run.
					string gap = run.WrapText(current.OriginX() + current.Size().Width, limit, ref position);
					pending += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// A non-matching run ends the merge: the held run takes the accumulated text
					// and is emitted. Its font size is replaced by the next run's size unless it
					// is Regular.
					if (!run.MatchesObject(current))
					{
						current.Text(stringBuilder.ToString());
						current.Order(current.Order() + pending);
						stringBuilder.Length = 0;
						pending = 0;
						if (current.SuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.FontSize(run.FontSize());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				ContainerElement container = runs[i] as ContainerElement;
				if (container != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						// In Default mode, padding spaces are estimated from the distance to the
						// container divided by the held run's MeasureWidth. For example, a ratio
						// of 2.5 gives 2 spaces, 2.7 gives 3, and anything at or below 0.6 gives
						// none.
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default)
						{
							System.Text.StringBuilder spaces = new System.Text.StringBuilder();
							double ratio = (container.Bounds().Right - current.Bounds().Right) / current.MeasureWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)System.Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.Text(stringBuilder.ToString());
						current.Order(current.Order() + pending);
						if (current.SuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.FontSize(run.FontSize());
						}
						arrayList.Add(current);
					}
					// A container breaks any merge: the held run is flushed, the container is
					// emitted as is, and all state restarts.
					previous = null;
					current = null;
					arrayList.Add(container);
					stringBuilder.Length = 0;
					pending = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		// Emits the last held run. If text is still buffered, a tail from WrapText is inserted
		// between the buffered text and the run's own text. pending grows by one when that tail is
		// empty.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string tail = previous.WrapText(current.OriginX() + current.Size().Width, limit, ref position);
				if (tail == "")
				{
					pending++;
				}
				current.Order(current.Order() + pending);
				current.Text(string.Concat(stringBuilder.ToString(), tail, current.Text()));
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Wraps every GuideName as a TextRun3: zvi items as Superscript, zvj items as Subscript and
	/// main items as Regular. ContainerElements from the main list are kept as is, and other items
	/// are dropped. The result is sorted with zvn, so output order follows that comparer rather
	/// than list order.
	/// </summary>
	private System.Collections.ArrayList CollectRuns(bool option)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (zvg)
		{
			foreach (LayoutItem item in zvi)
			{
				GuideName guide = item.hlx() as GuideName;
				if (guide != null)
				{
					arrayList.Add(new TextRun3(guide, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (zvh)
		{
			foreach (LayoutItem item2 in zvj)
			{
				GuideName guide2 = item2.hlx() as GuideName;
				if (guide2 != null)
				{
					arrayList.Add(new TextRun3(guide2, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (LayoutItem item3 in this)
		{
			GuideName guide3 = item3.hlx() as GuideName;
			if (guide3 != null)
			{
				arrayList.Add(new TextRun3(guide3, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				ContainerElement container = item3.hlx() as ContainerElement;
				if (container != null)
				{
					arrayList.Add(container);
				}
			}
		}
		arrayList.Sort(zvn);
		return arrayList;
	}

	/// <summary>
	/// Returns only the zvj items followed by the zvi items; main segments are not included.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ElementList Elements()
	{
		ElementList elementList = new ElementList();
		if (zvh)
		{
			foreach (LayoutItem item in zvj)
			{
				elementList.Add(item);
			}
		}
		if (zvg)
		{
			foreach (LayoutItem item2 in zvi)
			{
				elementList.Add(item2);
			}
		}
		return elementList;
	}

	/// <summary>
	/// When extra lists exist, all items are gathered into one list, passed through
	/// ElementUtil.udc, and their texts are joined in the resulting order.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		if (zvh || zvg)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			for (int i = 0; i < Count(); i++)
			{
				arrayList.Add(GetSegment(i));
			}
			if (zvh)
			{
				for (int j = 0; j < zvj.Count(); j++)
				{
					arrayList.Add(zvj.GetSegment(j));
				}
			}
			if (zvg)
			{
				for (int k = 0; k < zvi.Count(); k++)
				{
					arrayList.Add(zvi.GetSegment(k));
				}
			}
			ElementUtil.udc(arrayList);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int l = 0; l < arrayList.Count; l++)
			{
				stringBuilder.Append(((LayoutItem2)arrayList[l]).Text());
			}
			stringBuilder.Append("");
			return stringBuilder.ToString();
		}
		return base.Text();
	}

	/// <summary>
	/// The style is computed lazily and cached until an Add or constructor resets it to Undefined.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (zvl == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			DetermineStyle();
		}
		return zvl;
	}

	/// <summary>
	/// With an empty main list, returns the start of the first zvj item, then the first zvi item.
	/// If neither exists, it throws InvalidOperationException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Position()
	{
		if (Count() == 0)
		{
			if (zvh)
			{
				return zvj.GetSegment(0).StartPoint();
			}
			if (zvg)
			{
				return zvi.GetSegment(0).StartPoint();
			}
			throw new System.InvalidOperationException("");
		}
		return base.StartPoint();
	}

	/// <summary>
	/// Computes one offset, from the main list's start point to the target, and applies it to every
	/// list and to zvk. For example, a start of (5,5) and a target of (8,2) shift everything by
	/// (3,-3) without recomputing bounds.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void Position(System.Drawing.PointF position)
	{
		System.Drawing.PointF pointF = new System.Drawing.PointF(position.X - base.StartPoint().X, position.Y - base.StartPoint().Y);
		OffsetBy(pointF);
		if (zvh)
		{
			zvj.OffsetBy(pointF);
		}
		if (zvg)
		{
			zvi.OffsetBy(pointF);
		}
		zvk.X += pointF.X;
		zvk.Y += pointF.Y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSecondary()
	{
		return zvh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasPrimary()
	{
		return zvg;
	}

	/// <summary>
	/// Sets zvm, the share threshold used by DetermineStyle, and zvn, the comparer that orders runs
	/// in CollectRuns.
	/// </summary>
	static TextBlock()
	{
		zvm = 0.7f;
		zvn = TextRun3.GetComparer();
	}
}
