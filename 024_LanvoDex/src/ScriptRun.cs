/// <summary>
/// Holds a run of text elements in its own list, plus separate subscript and superscript lists, and
/// keeps one cached bounding rectangle covering all three. Constructors and CanMerge add elements,
/// and CollectSubscripts and CollectSuperscripts flatten incoming runs into the side lists. Every
/// change calls UpdateBounds and resets the cached font style to Undefined, so Style recomputes it
/// lazily from character counts. BreakIntoLines turns the three lists into one position-sorted
/// sequence of TextSegment and LineBreakElement objects, joining neighbouring segments and, in Html
/// mode, padding gaps before line breaks with spaces.
/// </summary>
internal class ScriptRun : ElementList
{
	/// <summary>
	/// Fraction of the run's characters, between 0 and 1, that one style must exceed for
	/// DetermineStyle to treat that style as dominant.
	/// </summary>
	private static readonly float DominantStyleRatio;

	private static readonly System.Collections.IComparer SegmentComparer;

	/// <summary>
	/// Each flag is set together with the lazy creation of its list, so code that checks the flag
	/// first never reaches a null list.
	/// </summary>
	private bool hasSuperscripts;

	private bool hasSubscripts;

	private ElementList superscripts;

	private ElementList subscripts;

	private System.Drawing.RectangleF bounds;

	/// <summary>
	/// Cached result for Style(); Undefined means it must be recomputed before use.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	static ScriptRun()
	{
		DominantStyleRatio = 0.7f;
		SegmentComparer = TextSegment.CreateComparer();
	}

	internal ScriptRun(ElementList A_0)
	{
		int i = 0;
		while (true)
		{
			// Bounds are recomputed after every added element, not once at the end.
			if (i >= A_0.ᜍ())
			{
				break;
			}
			((spr᫇)this).ᜀ(A_0.ᜀ(i));
			UpdateBounds();
			i++;
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptRun(RunSequence A_0)
	{
		foreach (RunPart item in A_0)
		{
			((spr᫇)this).ᜀ(item.ᜇ());
			// item.ᜆ() runs after the element is taken from the part and before bounds are
			// recomputed.
			item.ᜆ();
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptRun(System.Collections.ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ScriptRun(SourceElement A_0)
		: base((Element2)A_0)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(asc A_0)
	{
		base.Render(A_0);
		bra.ᜀ(A_0, Bounds(), bra.rjx);
		if (hasSubscripts)
		{
			((Element2)subscripts).Render(A_0);
			bra.ᜀ(A_0, subscripts.Bounds(), bra.ᜁ);
		}
		if (hasSuperscripts)
		{
			((Element2)superscripts).Render(A_0);
			bra.ᜀ(A_0, superscripts.Bounds(), bra.ᜂ);
		}
	}

	internal override bool CanMerge(Element2 A_0)
	{
		bool flag = true;
		// For these two types the merge goes to the base list and the base result is not used, so
		// flag stays true and bounds and style are refreshed below.
		if (A_0 is SourceElement || A_0 is LineBreakElement)
		{
			base.CanMerge(A_0);
		}
		else
		{
			ScriptRun obj = A_0 as ScriptRun;
			if (obj != null)
			{
				for (int i = 0; i < obj.ᜍ(); i++)
				{
					((spr᫇)this).ᜀ(((ElementList)obj).ᜀ(i));
				}
				// Side scripts of the merged run are routed through CollectSubscripts and
				// CollectSuperscripts, so they land in this run's matching lists and set its
				// flags.
				if (obj.hasSubscripts)
				{
					for (int j = 0; j < obj.subscripts.ᜍ(); j++)
					{
						CollectSubscripts(obj.subscripts.ᜀ(j));
					}
				}
				if (obj.hasSuperscripts)
				{
					for (int k = 0; k < obj.superscripts.ᜍ(); k++)
					{
						CollectSuperscripts(obj.superscripts.ᜀ(k));
					}
				}
			}
			else
			{
				ElementList elementList = A_0 as ElementList;
				if (elementList != null)
				{
					foreach (RunPart item in elementList)
					{
						((spr᫇)this).ᜀ(item.ᜇ());
					}
				}
				else
				{
					sprᡪ obj2 = A_0 as sprᡪ;
					if (obj2 != null)
					{
						foreach (RunPart item2 in obj2)
						{
							((spr᫇)this).ᜀ(item2.ᜇ());
						}
					}
					else
					{
						// Only this case returns false; it leaves bounds and the cached style
						// untouched.
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return flag;
	}

	internal void CollectSuperscripts(Element2 A_0)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (A_0 is SourceElement)
		{
			((spr᫇)superscripts).ᜀ(A_0);
		}
		else
		{
			// Only SourceElement and ScriptRun are accepted; any other element type throws.
			if (!(A_0 is ScriptRun))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\u6fff慣ꦫ湭對爯\u4f6frⷣਢ扽֑", 5));
			}
			ScriptRun obj = (ScriptRun)A_0;
			// A nested run is flattened: its main elements, its subscripts and its superscripts
			// all go into this run's superscript list, so nesting depth is lost.
			for (int i = 0; i < obj.ᜍ(); i++)
			{
				((spr᫇)superscripts).ᜀ(((ElementList)obj).ᜀ(i));
			}
			if (obj.hasSubscripts)
			{
				for (int j = 0; j < obj.subscripts.ᜍ(); j++)
				{
					((spr᫇)superscripts).ᜀ(obj.subscripts.ᜀ(j));
				}
			}
			if (obj.hasSuperscripts)
			{
				for (int k = 0; k < obj.superscripts.ᜍ(); k++)
				{
					((spr᫇)superscripts).ᜀ(obj.superscripts.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	internal void CollectSubscripts(Element2 A_0)
	{
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (A_0 is SourceElement)
		{
			((spr᫇)subscripts).ᜀ(A_0);
		}
		else
		{
			// Same rules as CollectSuperscripts, but everything from the incoming run, including
			// its superscripts, goes into the subscript list.
			if (!(A_0 is ScriptRun))
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\u6fff慣ꦫ湭對爯\u4f6frⷣਢ扽֑", 2));
			}
			ScriptRun obj = (ScriptRun)A_0;
			for (int i = 0; i < obj.ᜍ(); i++)
			{
				((spr᫇)subscripts).ᜀ(((ElementList)obj).ᜀ(i));
			}
			if (obj.hasSubscripts)
			{
				for (int j = 0; j < obj.subscripts.ᜍ(); j++)
				{
					((spr᫇)subscripts).ᜀ(obj.subscripts.ᜀ(j));
				}
			}
			if (obj.hasSuperscripts)
			{
				for (int k = 0; k < obj.superscripts.ᜍ(); k++)
				{
					((spr᫇)subscripts).ᜀ(obj.superscripts.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base list's recomputed rectangle and grows it to cover the side scripts.
	/// Superscripts can push the left, right and top edges, and subscripts the left, right and
	/// bottom edges. Example: main X=10, Width=20 (Right 30) and a superscript with Left 5 give
	/// Width 25 and X 5, so Right stays 30.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n8e460346e8391531988bbcb9();
		bounds = hoz.ᜌ();
		if (hasSuperscripts)
		{
			for (int i = 0; i < superscripts.ᜍ(); i++)
			{
				if (bounds.Left > superscripts.ᜀ(i).Bounds().Left)
				{
					bounds.Width += bounds.Left - superscripts.ᜀ(i).Bounds().Left;
					bounds.X = superscripts.ᜀ(i).Bounds().X;
				}
				if (bounds.Right < superscripts.ᜀ(i).Bounds().Right)
				{
					bounds.Width += superscripts.ᜀ(i).Bounds().Right - bounds.Right;
				}
				if (bounds.Top > superscripts.ᜀ(i).Bounds().Top)
				{
					bounds.Height += bounds.Top - superscripts.ᜀ(i).Bounds().Top;
					bounds.Y = superscripts.ᜀ(i).Bounds().Y;
				}
			}
		}
		if (hasSubscripts)
		{
			for (int j = 0; j < subscripts.ᜍ(); j++)
			{
				if (bounds.Left > subscripts.ᜀ(j).Bounds().Left)
				{
					bounds.Width += bounds.Left - subscripts.ᜀ(j).Bounds().Left;
					bounds.X = subscripts.ᜀ(j).Bounds().X;
				}
				if (bounds.Right < subscripts.ᜀ(j).Bounds().Right)
				{
					bounds.Width += subscripts.ᜀ(j).Bounds().Right - bounds.Right;
				}
				if (bounds.Bottom < subscripts.ᜀ(j).Bounds().Bottom)
				{
					bounds.Height += subscripts.ᜀ(j).Bounds().Bottom - bounds.Bottom;
				}
			}
		}
	}

	/// <summary>
	/// Weights each element's Regular, Bold and Italic flags by its text length, then divides by
	/// total length. Example: 8 regular and 2 bold characters give 0.8 and 0.2, so only Regular
	/// passes 0.7. Several styles can pass together and are ORed in. With no style above the ratio
	/// the result is Mixed. With zero total characters every fraction is NaN, no comparison passes,
	/// and the result is Mixed.
	/// </summary>
	private void DetermineStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < ᜍ(); i++)
		{
			if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.ᜀ(i).Text().Length;
			}
			if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.ᜀ(i).Text().Length;
			}
			if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.ᜀ(i).Text().Length;
			}
			total += base.ᜀ(i).Text().Length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= total;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > DominantStyleRatio)
			{
				switch (k)
				{
					case 0:
						style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
						flag = true;
						break;
					case 1:
						style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
						flag = true;
						break;
					case 2:
						style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
						flag = true;
						break;
				}
			}
		}
		if (!flag)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// ᜠ() being true yields an empty list. Otherwise, segments sorted by position are scanned with
	/// `current` as the pending segment and `stringBuilder` collecting text to merge into it. `num`
	/// counts inserted characters, which are added to the segment's SortOrder. `num2` is threaded
	/// by reference through every WrapText call. A_2 is used only when wrapping the first segment,
	/// and A_3 in every call.
	/// </summary>
	internal System.Collections.ArrayList BreakIntoLines(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (ᜠ())
		{
			return arrayList;
		}
		System.Collections.ArrayList arrayList2 = CollectSegments(A_0);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ᜍ());
		TextSegment current = null;
		TextSegment previous = null;
		int num = 0;
		float num2 = 0f;
		for (int num3 = 0; num3 < arrayList2.Count; num3++)
		{
			TextSegment segment = arrayList2[num3] as TextSegment;
			if (segment != null)
			{
				if (num3 == 0)
				{
					// For the first segment, text returned by WrapText from A_2 is prepended to
					// it.
					string text = segment.WrapText(A_2, A_3, ref num2);
					if (text.Length > 0)
					{
						segment.Text(text + segment.Text());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					// Text inserted between the pending segment and this one comes from wrapping
					// relative to the pending segment's right edge, OriginX plus width.
					string text2 = segment.WrapText(current.OriginX() + current.Size().Width, A_3, ref num2);
					num += text2.Length;
					if (text2.Length > 0)
					{
						stringBuilder.Append(text2);
					}
					// A segment that does not match the pending one closes the group. The pending
					// segment gets the collected text and shifted SortOrder and is emitted. When
					// it matches, its text stays in the builder and later joins a following
					// segment.
					if (!segment.MatchesObject(current))
					{
						current.Text(stringBuilder.ToString());
						current.SortOrder(current.SortOrder() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.Superscript() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Spacing(segment.Spacing());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				LineBreakElement lineBreak = arrayList2[num3] as LineBreakElement;
				if (lineBreak != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						if (A_1 == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Html)
						{
							System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
							// The gap between the line break's right edge and the segment's clip
							// edge, measured in units of MeasureWidth(), decides how many spaces
							// to pad. Gaps of 0.6 or less add none. Otherwise the floor is used,
							// plus one when the fractional part exceeds 0.6: 2.7 gives 3 spaces,
							// 2.5 gives 2, and 1.65 gives 1.
							double num5 = (lineBreak.Bounds().Right - current.ClipBounds().Right) / current.MeasureWidth();
							if (num5 > 0.6000000238418579)
							{
								int num6 = (int)System.Math.Floor(num5);
								int num7 = ((num5 - num6 > 0.6000000238418579) ? (num6 + 1) : num6);
								for (int num8 = 0; num8 < num7; num8++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						current.Text(stringBuilder.ToString());
						current.SortOrder(current.SortOrder() + num);
						if (current.Superscript() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Spacing(segment.Spacing());
						}
						arrayList.Add(current);
					}
					// A line break ends the group, so state is reset and the break itself is
					// emitted in order.
					previous = null;
					current = null;
					arrayList.Add(lineBreak);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After a line break `segment` is null, so the next segment starts a fresh group with
			// no pending text.
			current = segment;
		}
		if (current != null)
		{
			// Leftover merged text exists only when earlier segments matched. It is joined in
			// front of the last segment, with text from wrapping the previous segment between
			// them.
			if (stringBuilder.Length != 0 && previous != null)
			{
				string text3 = previous.WrapText(current.OriginX() + current.Size().Width, A_3, ref num2);
				if (text3 == LanvoDex.Actions.PdfNamedAction.b("", 2))
				{
					num++;
				}
				current.SortOrder(current.SortOrder() + num);
				current.Text(stringBuilder.ToString() + text3 + current.Text());
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Builds one list from superscripts, subscripts and the main list, tagging each SourceElement
	/// with its script state. Line breaks are taken only from the main list, and other element
	/// types are dropped. The final sort by SegmentComparer fixes the order, not the order of
	/// adding.
	/// </summary>
	private System.Collections.ArrayList CollectSegments(bool A_0)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (hasSuperscripts)
		{
			foreach (RunPart item in superscripts)
			{
				SourceElement source = item.ᜇ() as SourceElement;
				if (source != null)
				{
					arrayList.Add(new TextSegment(source, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscripts)
		{
			foreach (RunPart item2 in subscripts)
			{
				SourceElement source2 = item2.ᜇ() as SourceElement;
				if (source2 != null)
				{
					arrayList.Add(new TextSegment(source2, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (RunPart item3 in this)
		{
			SourceElement source3 = item3.ᜇ() as SourceElement;
			if (source3 != null)
			{
				arrayList.Add(new TextSegment(source3, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				LineBreakElement lineBreak = item3.ᜇ() as LineBreakElement;
				if (lineBreak != null)
				{
					arrayList.Add(lineBreak);
				}
			}
		}
		arrayList.Sort(SegmentComparer);
		return arrayList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal RunSequence Segments()
	{
		RunSequence runSequence = new RunSequence();
		if (hasSubscripts)
		{
			foreach (RunPart item in subscripts)
			{
				runSequence.ᜄ(item);
			}
		}
		if (hasSuperscripts)
		{
			foreach (RunPart item2 in superscripts)
			{
				runSequence.ᜄ(item2);
			}
		}
		return runSequence;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		// Without side scripts, the base text is returned unchanged.
		if (!(hasSubscripts | hasSuperscripts))
		{
			return base.Text();
		}
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < ᜍ(); i++)
		{
			arrayList.Add(base.ᜀ(i));
		}
		if (hasSubscripts)
		{
			for (int j = 0; j < subscripts.ᜍ(); j++)
			{
				arrayList.Add(subscripts.ᜀ(j));
			}
		}
		if (hasSuperscripts)
		{
			for (int k = 0; k < superscripts.ᜍ(); k++)
			{
				arrayList.Add(superscripts.ᜀ(k));
			}
		}
		// The combined main, subscript and superscript list goes through sprⷻ.ᜁ before its texts
		// are concatenated in the resulting order.
		sprⷻ.ᜁ(arrayList);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int l = 0; l < arrayList.Count; l++)
		{
			stringBuilder.Append(((Element2)arrayList[l]).Text());
		}
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Drawing.RectangleF LayoutBounds()
	{
		return base.LayoutBounds();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		// Style is computed at most once per change, because every mutating path resets it to
		// Undefined.
		if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			DetermineStyle();
		}
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Location()
	{
		// An empty main list falls back to the first subscript, then the first superscript, and
		// throws when all three are empty.
		if (ᜍ() == 0)
		{
			if (hasSubscripts)
			{
				return subscripts.ᜀ(0).Location();
			}
			if (hasSuperscripts)
			{
				return superscripts.ᜀ(0).Location();
			}
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("Ŀ䤶ญ呯", 7));
		}
		return base.Location();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void Translate(System.Drawing.PointF A_0)
	{
		// The offset is the target minus the base location. Example: target (50,20) from location
		// (40,15) gives (10,5). All lists and the cached bounds move by the same offset, so bounds
		// stay valid without UpdateBounds.
		System.Drawing.PointF pointF = new System.Drawing.PointF(A_0.X - base.Location().X, A_0.Y - base.Location().Y);
		ᜁ(pointF);
		if (hasSubscripts)
		{
			subscripts.ᜁ(pointF);
		}
		if (hasSuperscripts)
		{
			superscripts.ᜁ(pointF);
		}
		bounds.X += pointF.X;
		bounds.Y += pointF.Y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSubscriptRuns()
	{
		return hasSubscripts;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSuperscriptRuns()
	{
		return hasSuperscripts;
	}
}
