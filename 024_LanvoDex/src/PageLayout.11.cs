/// <summary>
/// Collects layout elements into a container that merges incoming text lines and glyphs into
/// existing lines at the same height, and derives vertical metrics from the Y origins of its items.
/// Arrange acts on the element's type: containers and nested pages are unpacked item by item, and a
/// word is wrapped in a new TextLine. A line or glyph either joins a child TextLine at nearly the
/// same vertical position or is appended through the base class. GetLineGaps supplies the Y
/// differences between neighbouring items, which Spacing and LineHeight reduce with
/// MathUtil.Average.
/// </summary>
internal class PageLayout : IElementContainer
{
	/// <summary>
	/// Arrange searches for a matching child line only when LayoutGeometry.Distance, taken in
	/// either direction between the incoming element and this layout, reaches this value.
	/// </summary>
	internal static float MergeThreshold = 0.75f;

	internal static float LineTolerance = 1.5f;

	internal override void Paint(ElementVisitor renderEngine)
	{
		base.Paint(renderEngine);
		// The outline is drawn after base.Paint, so it is painted over the children.
		Renderer.DrawBounds(renderEngine, Bounds(), Renderer.BoundsStyle);
	}

	internal override bool Arrange(LayoutElement otherLine)
	{
		bool bCompatible = true;
		// Only TextLine and GlyphElement are placed by position; the branches below unpack other
		// kinds, and any other type returns false without being added.
		if (otherLine is TextLine || otherLine is GlyphElement)
		{
			if (LayoutGeometry.Distance(otherLine, this) >= MergeThreshold || LayoutGeometry.Distance(this, otherLine) >= MergeThreshold)
			{
				bool bWithPZL = false;
				System.Collections.IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						// The first child that is a TextLine and whose origin Y and bounds top are
						// both close to the incoming element's receives it; the loop breaks there,
						// so the element is added to one line only.
						ElementItem currentSPLine = (ElementItem)enumerator.Current;
						System.Drawing.PointF point1 = currentSPLine.Element().Origin();
						System.Drawing.PointF point2 = otherLine.Origin();
						if (!LayoutGeometry.AreClose(point1.Y, point2.Y))
						{
							continue;
						}
						System.Drawing.RectangleF imgLayoutRect = currentSPLine.Element().Bounds();
						System.Drawing.RectangleF imgLayoutRect2 = otherLine.Bounds();
						if (!LayoutGeometry.AreClose(imgLayoutRect.Y, imgLayoutRect2.Y, 1.5))
						{
							continue;
						}
						if (!(currentSPLine.Element() is TextLine))
						{
							continue;
						}
						((IElementContainer)(TextLine)currentSPLine.Element()).Arrange(otherLine);
						bWithPZL = true;
						break;
					}
				}
				finally
				{
					System.IDisposable disposable;
					if ((object)(disposable = (enumerator as System.IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				// No child line matched, so the element becomes a new item of this layout.
				if (!bWithPZL)
				{
					base.Arrange(otherLine);
				}
				return bCompatible;
			}
			// Below the threshold no match is looked for and the element is appended directly.
			base.Arrange(otherLine);
			return bCompatible;
		}
		PageLayout layout = otherLine as PageLayout;
		if (layout != null)
		{
			// Each item of a nested layout goes back through Arrange, so its lines can join
			// matching lines here instead of staying one block.
			foreach (ElementItem item in layout)
			{
				Arrange(item.Element());
			}
			return bCompatible;
		}
		WordElement word = otherLine as WordElement;
		if (word != null)
		{
			// Wrapping the word and calling Arrange again sends it through the TextLine branch
			// above.
			TextLine line = new TextLine(word);
			Arrange((LayoutElement)line);
			return bCompatible;
		}
		IElementContainer container = otherLine as IElementContainer;
		if (container != null)
		{
			foreach (ElementItem item in container)
			{
				Arrange(item.Element());
			}
			return bCompatible;
		}
		bCompatible = false;
		return bCompatible;
	}

	internal override void ArrangeItems(System.Collections.ArrayList lines)
	{
		System.Collections.IEnumerator enumerator = lines.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement currentLine = (LayoutElement)enumerator.Current;
				// Elements are arranged in list order, so earlier ones become the lines that later
				// ones can merge into.
				Arrange(currentLine);
			}
		}
		finally
		{
			System.IDisposable disposable;
			if ((object)(disposable = (enumerator as System.IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Spacing()
	{
		double result = 0.0;
		// Needs more than two items, otherwise 0. For origins at Y 10, 24 and 38 the gaps are 14
		// and 14, and with a font size of 14 the result is 1.0.
		if (Count() > 2)
		{
			result = MathUtil.Average(GetLineGaps());
			return (float)(result /= FontSize());
		}
		return (float)result;
	}

	internal System.Collections.ArrayList GetRowGaps(int distance, int lineLength)
	{
		if (distance < 0)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\nǍɍ\u02cf͑ъӓլוڗێݙߛ࡝ࣟॡਣ૥౧෩๫໭༯ၱႳᄵᇷቹኻጽᐿᎁᒃᖅᙇᝉ\u1759ើᣍᦏᩑ\u1a53᭕᱗ᵙḚ“Σ⁠Ⅴⅿ∁≃≅⌇⍉─╋▍●☑♓✕❗⠛⡝⤟⨡⫣⮥Ⱇⲉⶋ⹍⼏", 18) + ToString());
		}
		if (lineLength <= Count())
		{
			System.Collections.ArrayList distances = new System.Collections.ArrayList();
			// With distance 1 and lineLength 4, maxI is 2, giving item2−item1 and item3−item2. A
			// negative distance or a lineLength above Count throws.
			int maxI = lineLength - distance - 1;
			for (int i = 0; i < maxI; i++)
			{
				System.Drawing.PointF nextPoint = GetItem(i + distance + 1).Origin();
				System.Drawing.PointF currentPoint = GetItem(i + distance).Origin();
				double delta = nextPoint.Y - currentPoint.Y;
				distances.Add(delta);
			}
			return distances;
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\nǍɍ\u02cf͑ъӓլוڗێݙߛ࡝ࣟॡਣ૥౧෩๫໭༯ၱႳᄵᇷቹኻጽᐿᎁᒃᖅᙇᝉ\u1759ើᣍᦏᩑ\u1a53᭕᱗ᵙḚ“Σ⁠Ⅴⅿ∁≃≅⌇⍉─╋▍●☑♓✕❗⠛⡝⤟⨡⫣⮥Ⱇⲉⶋ⹍⼏", 18) + ToString());
	}

	internal System.Collections.ArrayList GetLineGaps()
	{
		System.Collections.ArrayList distances = new System.Collections.ArrayList();
		// Fewer than two items give an empty list; a gap is negative when an item's origin lies
		// above the one before it.
		if (Count() > 1)
		{
			System.Drawing.PointF firstPoint = GetItem(0).Origin();
			double prevYPoint = firstPoint.Y;
			for (int i = 1; i < Count(); i++)
			{
				System.Drawing.PointF currentPoint = GetItem(i).Origin();
				double currentYPoint = currentPoint.Y;
				double delta = currentYPoint - prevYPoint;
				distances.Add(delta);
				prevYPoint = currentYPoint;
			}
		}
		return distances;
	}

	internal int IndexOf(LayoutElement line)
	{
		System.Drawing.PointF point;
		// Compares exact Y values and returns i−1, the index in GetLineGaps of the gap ending at
		// the matched item; a match on item 0 alone yields -1.
		for (int i = 1; i < Count(); i++)
		{
			point = GetItem(i).Origin();
			if (point.Y == line.Origin().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float LineHeight()
	{
		double lineHeight = 0.0;
		if (Count() > 1)
		{
			System.Collections.ArrayList distances = GetLineGaps();
			lineHeight = MathUtil.Average(distances);
			// Doubling, rounding and halving snaps to the nearest 0.5: an average of 13.3 becomes
			// 26.6, then 27, then 13.5, and the int cast below gives 13.
			lineHeight *= 2.0;
			lineHeight = System.Math.Round(lineHeight);
			lineHeight /= 2.0;
		}
		else if (Parent() != null)
		{
			PageLayout parent = Parent() as PageLayout;
			if (parent != null)
			{
				System.Collections.ArrayList parentDistances = parent.GetLineGaps();
				int index = parent.IndexOf(this);
				// Without a matching gap, the parent's own LineHeight is used.
				if (index <= -1)
				{
					lineHeight = parent.LineHeight();
				}
				else
				{
					lineHeight = (double)parentDistances[index];
				}
				// A gap under 6 that is more than 1 below this layout's height is replaced by that
				// height.
				if (lineHeight < 6.0 && Bounds().Height - lineHeight > 1.0)
				{
					lineHeight = Bounds().Height;
				}
			}
		}
		if (lineHeight == 0.0)
		{
			if (Count() == 1)
			{
				// For a single item, the height is the largest element height plus 0.5; glyphs
				// count as 1.
				for (int i = 0; i < GetItem(0).ElementCount(); i++)
				{
					GlyphElement glyph = GetItem(0).GetItem(i) as GlyphElement;
					if (glyph == null)
					{
						lineHeight = System.Math.Max(lineHeight, GetItem(0).GetItem(i).Bounds().Height + 0.5);
					}
					else
					{
						lineHeight = System.Math.Max(lineHeight, 1.0);
					}
				}
			}
			if (lineHeight == 0.0)
			{
				lineHeight = 12.0;
			}
		}
		// Negative heights, from items ordered upward, clamp to 0; other values are truncated, not
		// rounded.
		if (lineHeight < 0.0)
		{
			return 0;
		}
		int result = (int)lineHeight;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
	{
		return DetectAlignment();
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DetectAlignment()
	{
		// Returns Left whatever the content.
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	private bool TryGetEdgeDistances(out System.Collections.ArrayList leftDistances, out System.Collections.ArrayList centerDistances, out System.Collections.ArrayList rightDistances)
	{
		bool bSuccess = true;
		leftDistances = new System.Collections.ArrayList();
		centerDistances = new System.Collections.ArrayList();
		rightDistances = new System.Collections.ArrayList();
		for (int wordIndex = 0; wordIndex < Count(); wordIndex++)
		{
			for (int letterIndex = 0; letterIndex < GetItem(wordIndex).ElementCount(); letterIndex++)
			{
				// Any glyph gives false with empty lists; the break leaves only the inner loop.
				if (GetItem(wordIndex).GetItem(letterIndex) is GlyphElement)
				{
					bSuccess = false;
					break;
				}
			}
		}
		if (!bSuccess)
		{
			return bSuccess;
		}
		bSuccess = false;
		for (int nativeLineIndex = 0; nativeLineIndex < Count(); nativeLineIndex++)
		{
			leftDistances.Add(System.Math.Abs((double)GetItem(nativeLineIndex).Bounds().Left - Bounds().Left));
			// In a multi-item layout the last item adds only a left distance, so three items give
			// three left entries and two each for right and center. The result is true when at
			// least one right entry was added.
			if (nativeLineIndex == Count() - 1 && Count() != 1)
			{
				continue;
			}
			rightDistances.Add(System.Math.Abs((double)GetItem(nativeLineIndex).Bounds().Right - Bounds().Right));
			centerDistances.Add(System.Math.Abs((double)GetItem(nativeLineIndex).Center().X - Center().X));
			bSuccess = true;
		}
		return bSuccess;
	}
}
