internal partial class CompositeElement : ElementList
{
	/// <summary>
	/// Copies each element of A_0 by index through this class's Add override, so nested composites
	/// are flattened and bounds are widened for each item; alry is then reset to Undefined so Style
	/// recomputes on first use.
	/// </summary>
	internal CompositeElement(ElementList A_0)
	{
		for (int i = 0; i < A_0.wpl(); i++)
		{
			Add(A_0.__n5feceb66ffc86f38d952786c(i));
			UpdateBounds();
		}
		alry = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Adds the muk() result of each item in the sequence and calls mug() on the item after it is
	/// added; bounds are recomputed after every item.
	/// </summary>
	internal CompositeElement(ElementSequence A_0)
	{
		foreach (Element2 item in A_0)
		{
			Add(item.muk());
			item.mug();
			UpdateBounds();
		}
		alry = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the list contents, so only the cached bounds and the style state
	/// need setting up here.
	/// </summary>
	internal CompositeElement(System.Collections.ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		alry = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Starts the composite from a single text element, which the base constructor receives as a
	/// LayoutBlock.
	/// </summary>
	internal CompositeElement(TextElement A_0)
		: base((LayoutBlock)A_0)
	{
		UpdateBounds();
		alry = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the primary contents and a marker over the whole box first, then each secondary list
	/// that is present, and each of those gets its own marker around just its own bounds.
	/// </summary>
	internal override void Render(RenderContext3 A_0)
	{
		base.kjt(A_0);
		StyleRenderer.akeo(A_0, Bounds(), StyleRenderer.akei);
		if (alru)
		{
			alrw.Render(A_0);
			StyleRenderer.akeo(A_0, alrw.Bounds(), StyleRenderer.akej);
		}
		if (alrt)
		{
			alrv.Render(A_0);
			StyleRenderer.akeo(A_0, alrv.Bounds(), StyleRenderer.akek);
		}
	}

	/// <summary>
	/// TextElement and SeparatorElement are stored directly. A CompositeElement is unpacked: its
	/// primary items are re-added through this method, its alrw items go to MergeSecondaryElements
	/// and its alrv items to MergeElements, so each one keeps its role. ElementList and
	/// ElementGroup items are added one by one by recursion. Any other type is refused and false is
	/// returned, with bounds and style left untouched.
	/// </summary>
	internal override bool Add(LayoutBlock A_0)
	{
		bool num = true;
		if (!(A_0 is TextElement) && !(A_0 is SeparatorElement))
		{
			CompositeElement composite = A_0 as CompositeElement;
			if (composite != null)
			{
				for (int i = 0; i < composite.wpl(); i++)
				{
					Add(composite.__n5feceb66ffc86f38d952786c(i));
				}
				if (composite.alru)
				{
					for (int j = 0; j < composite.alrw.wpl(); j++)
					{
						MergeSecondaryElements(composite.alrw.__n5feceb66ffc86f38d952786c(j));
					}
				}
				if (composite.alrt)
				{
					for (int k = 0; k < composite.alrv.wpl(); k++)
					{
						MergeElements(composite.alrv.__n5feceb66ffc86f38d952786c(k));
					}
				}
			}
			else
			{
				ElementList list = A_0 as ElementList;
				if (list != null)
				{
					foreach (Element2 item in list)
					{
						Add(item.muk());
					}
				}
				else
				{
					ElementGroup group = A_0 as ElementGroup;
					if (group != null)
					{
						foreach (Element2 item in group)
						{
							Add(item.muk());
						}
					}
					else
					{
						num = false;
					}
				}
			}
		}
		else
		{
			base.Add(A_0);
		}
		// Only a successful add widens the bounds and clears the cached style, so the next Style
		// call counts characters again.
		if (num)
		{
			UpdateBounds();
			alry = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return num;
	}

	/// <summary>
	/// Sets alrt and creates alrv on first use. A CompositeElement passed here has all three of its
	/// lists flattened into alrv. Any other non-text block throws, and in that case alrt is already
	/// true and alrv may still be empty. The cached style is not reset, since ComputeStyle counts
	/// only primary items.
	/// </summary>
	internal void MergeElements(LayoutBlock A_0)
	{
		alrt = true;
		if (alrv == null)
		{
			alrv = new ElementList();
		}
		if (A_0 is TextElement)
		{
			alrv.Add(A_0);
		}
		else
		{
			CompositeElement obj = A_0 as CompositeElement;
			if (obj == null)
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
			}
			for (int i = 0; i < obj.wpl(); i++)
			{
				alrv.Add(obj.__n5feceb66ffc86f38d952786c(i));
			}
			if (obj.alru)
			{
				for (int j = 0; j < obj.alrw.wpl(); j++)
				{
					alrv.Add(obj.alrw.__n5feceb66ffc86f38d952786c(j));
				}
			}
			if (obj.alrt)
			{
				for (int k = 0; k < obj.alrv.wpl(); k++)
				{
					alrv.Add(obj.alrv.__n5feceb66ffc86f38d952786c(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Works like MergeElements but fills alrw and sets alru; a nested composite's primary, alrw
	/// and alrv items all end up in alrw.
	/// </summary>
	internal void MergeSecondaryElements(LayoutBlock A_0)
	{
		alru = true;
		if (alrw == null)
		{
			alrw = new ElementList();
		}
		if (A_0 is TextElement)
		{
			alrw.Add(A_0);
		}
		else
		{
			CompositeElement obj = A_0 as CompositeElement;
			if (obj == null)
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			for (int i = 0; i < obj.wpl(); i++)
			{
				alrw.Add(obj.__n5feceb66ffc86f38d952786c(i));
			}
			if (obj.alru)
			{
				for (int j = 0; j < obj.alrw.wpl(); j++)
				{
					alrw.Add(obj.alrw.__n5feceb66ffc86f38d952786c(j));
				}
			}
			if (obj.alrt)
			{
				for (int k = 0; k < obj.alrv.wpl(); k++)
				{
					alrw.Add(obj.alrv.__n5feceb66ffc86f38d952786c(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// After the base recomputes, alrx starts from GeometryHelper.aqai() and is then widened. Items
	/// in alrv can raise the top and extend left or right, while items in alrw can lower the bottom
	/// and extend left or right. For example, a box with Top 10 and Height 20 and an alrv item
	/// whose Top is 4 gets Height 26 and Y 4, so the bottom stays at 30.
	/// </summary>
	private void UpdateBounds()
	{
		base.__neb1e33e8a81b697b75855af6();
		alrx = GeometryHelper.aqai();
		if (alrt)
		{
			for (int i = 0; i < alrv.wpl(); i++)
			{
				if (alrx.Top > alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Top)
				{
					alrx.Height += alrx.Top - alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Top;
					alrx.Y = alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Y;
				}
				// Moving X left alone would shift the right edge, so Width grows by the same
				// amount to keep Right fixed.
				if (alrx.Left > alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Left)
				{
					alrx.Width += alrx.Left - alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Left;
					alrx.X = alrv.__n5feceb66ffc86f38d952786c(i).Bounds().X;
				}
				if (alrx.Right < alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Right)
				{
					alrx.Width += alrv.__n5feceb66ffc86f38d952786c(i).Bounds().Right - alrx.Right;
				}
			}
		}
		if (!alru)
		{
			return;
		}
		// Only the bottom edge is checked here; items in alrw never move the top upward.
		for (int i = 0; i < alrw.wpl(); i++)
		{
			if (alrx.Bottom < alrw.__n5feceb66ffc86f38d952786c(i).Bounds().Bottom)
			{
				alrx.Height += alrw.__n5feceb66ffc86f38d952786c(i).Bounds().Bottom - alrx.Bottom;
			}
			if (alrx.Left > alrw.__n5feceb66ffc86f38d952786c(i).Bounds().Left)
			{
				alrx.Width += alrx.Left - alrw.__n5feceb66ffc86f38d952786c(i).Bounds().Left;
				alrx.X = alrw.__n5feceb66ffc86f38d952786c(i).Bounds().X;
			}
			if (alrx.Right < alrw.__n5feceb66ffc86f38d952786c(i).Bounds().Right)
			{
				alrx.Width += alrw.__n5feceb66ffc86f38d952786c(i).Bounds().Right - alrx.Right;
			}
		}
	}

	/// <summary>
	/// Counts the characters of the primary items that carry each flag: index 0 is Regular, 1 is
	/// Bold and 2 is Italic. Each count is divided by the total, and every flag whose share is
	/// above alrz (0.7) is ORed into alry. For example, 80 bold characters out of 100 gives 0.8,
	/// which yields Bold. If no share passes, the result is Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int num = 0;
		int num2 = 0;
		for (; num2 < wpl(); num2++)
		{
			if ((base.__n5feceb66ffc86f38d952786c(num2).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.__n5feceb66ffc86f38d952786c(num2).Text().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(num2).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.__n5feceb66ffc86f38d952786c(num2).Text().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(num2).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.__n5feceb66ffc86f38d952786c(num2).Text().Length;
			}
			num += base.__n5feceb66ffc86f38d952786c(num2).Text().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			array[i] /= num;
		}
		bool flag = false;
		for (int j = 0; j < 3; j++)
		{
			if (!(array[j] > alrz))
			{
				continue;
			}
			switch (j)
			{
			case 0:
				alry |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				flag = true;
				break;
			case 1:
				alry |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				flag = true;
				break;
			case 2:
				alry |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			alry = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the cached box, which only the constructors, Add, the merge methods and SetOrigin
	/// keep current.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds()
	{
		return alrx;
	}

	/// <summary>
	/// Returns an empty list when kkg() is true. Otherwise it walks the sorted segments while
	/// keeping a pending segment (textSegment), the one before it (previousSegment), a text buffer,
	/// and num, a count of the characters inserted for gaps. Text is accumulated until
	/// nextSegment.pln(pending) returns false, and then the pending segment is emitted with the
	/// buffered text and its plp() advanced by num. A separator always flushes the pending text and
	/// is output after it.
	/// </summary>
	internal System.Collections.ArrayList ExtractSegments(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (kkg())
		{
			return arrayList;
		}
		System.Collections.ArrayList arrayList2 = CollectSegments(A_0);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(wpl());
		TextSegment textSegment = null;
		TextSegment previousSegment = null;
		int num = 0;
		float A_4 = 0f;
		for (int num2 = 0; num2 < arrayList2.Count; num2++)
		{
			TextSegment nextSegment = arrayList2[num2] as TextSegment;
			if (nextSegment != null)
			{
				// Only the first segment gets leading text computed from A_2 and A_3, and that
				// text is prepended to its own content.
				if (num2 == 0)
				{
					string text = nextSegment.pln(A_2, A_3, ref A_4);
					if (text.Length > 0)
					{
						nextSegment.pln(text + nextSegment.plq());
					}
				}
				if (textSegment != null)
				{
					stringBuilder.Append(textSegment.plq());
					// The gap string runs from the pending segment's pls() plus its plz() width to
					// the next segment. Its length is added to num so the emitted segment's plp()
					// accounts for the inserted characters.
					string str = nextSegment.pln(textSegment.pls() + textSegment.plz().Width, A_3, ref A_4);
					num += str.Length;
					if (str.Length > 0)
					{
						stringBuilder.Append(str);
					}
					if (!nextSegment.pln(textSegment))
					{
						textSegment.pln(stringBuilder.ToString());
						textSegment.pln(textSegment.plp() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (textSegment.plt() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							textSegment.pln(nextSegment.plo());
						}
						arrayList.Add(textSegment);
					}
				}
			}
			else
			{
				SeparatorElement separator = arrayList2[num2] as SeparatorElement;
				if (separator != null)
				{
					if (textSegment != null)
					{
						stringBuilder.Append(textSegment.plq());
						// In BetterAccuracy mode the distance to the separator is divided by pma()
						// and turned into spaces. A ratio of 2.7 gives floor 2, and its fraction
						// 0.7 is above 0.6, so 3 spaces are added. A ratio of 2.5 gives 2 spaces,
						// and a ratio of 0.5 gives none.
						if (A_1 == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.BetterAccuracy)
						{
							System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
							float a = separator.Bounds().Right - textSegment.plx().Right;
							float num3 = textSegment.pma();
							double num4 = a / num3;
							if (num4 > 0.6000000238418579)
							{
								int num5 = (int)System.Math.Floor(num4);
								int num6 = (num4 - num5 > 0.6000000238418579) ? (num5 + 1) : num5;
								for (int j = 0; j < num6; j++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						textSegment.pln(stringBuilder.ToString());
						textSegment.pln(textSegment.plp() + num);
						if (textSegment.plt() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							textSegment.pln(nextSegment.plo());
						}
						arrayList.Add(textSegment);
					}
					// Clearing both trackers makes the text after a separator start a new run, so
					// it is never merged across the separator.
					previousSegment = null;
					textSegment = null;
					arrayList.Add(separator);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (textSegment != null)
			{
				previousSegment = textSegment;
			}
			textSegment = nextSegment;
		}
		// The last pending segment is never flushed inside the loop. If the buffer holds earlier
		// merged text, a gap from previousSegment is inserted, one extra character is counted when
		// that gap equals a fixed string, and the segment is emitted with the buffer, the gap and
		// its own text.
		if (textSegment != null)
		{
			if (stringBuilder.Length != 0 && previousSegment != null)
			{
				string str2 = previousSegment.pln(textSegment.pls() + textSegment.plz().Width, A_3, ref A_4);
				if (str2 == LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					num++;
				}
				textSegment.pln(textSegment.plp() + num);
				textSegment.pln(stringBuilder.ToString() + str2 + textSegment.plq());
			}
			arrayList.Add(textSegment);
		}
		return arrayList;
	}

	/// <summary>
	/// Wraps the items of alrv as Superscript, alrw as Subscript and the primary items as Regular
	/// segments. Separators are kept as they are, and other primary items are dropped. All of them
	/// are sorted with the alsa comparer, so the output order follows alsa and not the list order.
	/// </summary>
	private System.Collections.ArrayList CollectSegments(bool A_0)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (alrt)
		{
			foreach (Element2 item in alrv)
			{
				TextElement spr = item.muk() as TextElement;
				if (spr != null)
				{
					arrayList.Add(new TextSegment(spr, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (alru)
		{
			foreach (Element2 item in alrw)
			{
				TextElement spr2 = item.muk() as TextElement;
				if (spr2 != null)
				{
					arrayList.Add(new TextSegment(spr2, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Element2 item in this)
		{
			TextElement spr3 = item.muk() as TextElement;
			if (spr3 != null)
			{
				arrayList.Add(new TextSegment(spr3, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			SeparatorElement spr4 = item.muk() as SeparatorElement;
			if (spr4 != null)
			{
				arrayList.Add(spr4);
			}
		}
		arrayList.Sort(alsa);
		return arrayList;
	}

	/// <summary>
	/// Returns only the alrw items followed by the alrv items; primary items are not included.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ElementSequence Children()
	{
		ElementSequence elementSequence = new ElementSequence();
		if (alru)
		{
			foreach (Element2 item in alrw)
			{
				elementSequence.Add(item);
			}
		}
		if (alrt)
		{
			foreach (Element2 item2 in alrv)
			{
				elementSequence.Add(item2);
			}
		}
		return elementSequence;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		// When either secondary list exists, the items of all three lists are combined, ordered by
		// ListSorter.aepb, and their texts are joined, followed by a fixed suffix. Otherwise the
		// base text is returned unchanged.
		if (alru | alrt)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			int num = 0;
			while (num < wpl())
			{
				arrayList.Add(base.__n5feceb66ffc86f38d952786c(num));
				num++;
			}
			if (alru)
			{
				int num2 = 0;
				while (num2 < alrw.wpl())
				{
					arrayList.Add(alrw.__n5feceb66ffc86f38d952786c(num2));
					num2++;
				}
			}
			if (alrt)
			{
				int num3 = 0;
				while (num3 < alrv.wpl())
				{
					arrayList.Add(alrv.__n5feceb66ffc86f38d952786c(num3));
					num3++;
				}
			}
			ListSorter.aepb(arrayList);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num4 = 0;
			for (; num4 < arrayList.Count; num4++)
			{
				stringBuilder.Append(((LayoutBlock)arrayList[num4]).Text());
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
			return stringBuilder.ToString();
		}
		return base.Text();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Drawing.RectangleF Area()
	{
		return wpj();
	}

	/// <summary>
	/// The style is computed lazily and cached in alry until an Add or a constructor sets it back
	/// to Undefined.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (alry == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return alry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Origin()
	{
		// Uses the first primary item's origin when there is one, then the first alrw item, then
		// the first alrv item, and throws if the element has none of these.
		System.Drawing.PointF result = default(System.Drawing.PointF);
		if (wpl() != 0)
		{
			result = base.__nd4735e3a265e16eee03f5971();
		}
		else if (alru)
		{
			result = alrw.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		else
		{
			if (!alrt)
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			result = alrv.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetOrigin(System.Drawing.PointF A_0)
	{
		// The offset is the target minus the current base origin; for example, moving from (10,20)
		// to (15,18) gives (5,-2). All lists are shifted by this offset, and the cached alrx is
		// moved by the same amount instead of being recomputed.
		System.Drawing.PointF obj = new System.Drawing.PointF(A_0.X - base.__nd4735e3a265e16eee03f5971().X, A_0.Y - base.__nd4735e3a265e16eee03f5971().Y);
		wpi(obj);
		if (alru)
		{
			alrw.wpi(obj);
		}
		if (alrt)
		{
			alrv.wpi(obj);
		}
		alrx.X += obj.X;
		alrx.Y += obj.Y;
	}

	/// <summary>
	/// Reports whether alrw has been started by MergeSecondaryElements.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSecondary()
	{
		return alru;
	}

	/// <summary>
	/// Reports whether alrv has been started by MergeElements.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasPrimary()
	{
		return alrt;
	}

	/// <summary>
	/// alrz is the share threshold used by ComputeStyle, and alsa is the comparer that
	/// CollectSegments uses to sort segments.
	/// </summary>
	static CompositeElement()
	{
		alrz = 0.7f;
		alsa = TextSegment.pln();
	}
}
