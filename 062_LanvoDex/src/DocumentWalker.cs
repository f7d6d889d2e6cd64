/*
 * Converts layout elements into flow-document blocks: paragraph-like text containers become a
 * block container filled with merged styled text runs, block elements become sprḉ wrappers, and
 * anything else goes to the base handler. CanHandle drives TryConvertElement, which for a
 * paragraph builds its format in CreateParagraphFormat, gathers text in CollectTextElements and
 * merges runs in AppendTextRuns. CreateParagraphFormat and AppendBlock update Context.Height,
 * Width and Element, and later paragraphs measure their margins from those values, so elements
 * must be converted in layout order.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class DocumentWalker : ElementHandler
{
	/// <summary>
	/// True when the last TryConvertElement call converted the element itself rather than passing
	/// it to the base handler; CanHandle reads it to decide whether to attach the result.
	/// </summary>
	private bool handled;

	/// <summary>
	/// Passed to each sprḉ wrapper built in AppendBlock; changed only through SetUseSpacing, so it
	/// affects later blocks only.
	/// </summary>
	private bool useSpacing;

	/// <summary>
	/// Block being filled for the current paragraph; AppendTextRuns adds mid-loop flushed runs here
	/// directly, so it must be set before that method runs.
	/// </summary>
	private ElementList3 currentBlock;

	internal DocumentWalker(ElementHandler parent, LayoutContext context)
		: base(parent, context)
	{
	}

	internal DocumentWalker(LayoutContext context)
		: this(null, context)
	{
	}

	internal override bool CanHandle(LayoutElement element)
	{
		// The out argument is this field itself, so it is overwritten on every call and stays null
		// when the base handler takes the element.
		bool result = TryConvertElement(element, out currentBlock);
		if (result && handled)
		{
			// Only elements converted here are attached to the applied style; base-handled
			// elements leave handled false and add nothing.
			Context.AppliedStyle().AddChild(currentBlock);
		}
		return result;
	}

	internal bool TryConvertElement(LayoutElement element, out ElementList3 block)
	{
		block = null;
		bool result = true;
		if (IsTextContainer(element))
		{
			TextRunSequence text = element as TextRunSequence;
			// A run sequence is copied item by item into a new ElementList2 with the same parent
			// and converted by recursion, so both shapes take the paragraph path below.
			if (text != null)
			{
				ElementList2 list = new ElementList2();
				list.Parent(element.Parent());
				System.Collections.IEnumerator enumerator = text.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						LayoutItem item = (LayoutItem)enumerator.Current;
						list.AddElement(item.ᜇ());
					}
					return TryConvertElement(list, out block);
				}
				finally
				{
					// Disposing in finally mirrors foreach, so the enumerator is released even if
					// the recursive conversion throws.
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			ElementList2 paragraph = (ElementList2)element;
			paragraph.ᜣ();
			FormatAttributes format = CreateParagraphFormat(paragraph);
			// block and currentBlock point to the same container, so AppendTextRuns may add to
			// either one.
			block = new BlockContainer(format);
			currentBlock = block;
			System.Collections.ArrayList elements = CollectTextElements(paragraph);
			AppendTextRuns(elements, ref block);
			handled = true;
			return result;
		}
		if (IsBlockElement(element))
		{
			// block is still null here, so AppendBlock makes the sprḉ wrapper itself the result.
			AppendBlock((sprẎ)element, ref block);
			handled = true;
			return result;
		}
		bool result2 = base.CanHandle(element);
		// Cleared so CanHandle does not attach the null block left by the base handler.
		handled = false;
		return result2;
	}

	/// <summary>
	/// Measures the block against its leaf node by left-edge, right-edge and center distances; the
	/// index returned by sprᾴ.MinWithIndex over these three picks Left, Right or Center in that
	/// order.
	/// </summary>
	private static FormatAttributes CreateAlignmentFormat(sprẎ block)
	{
		bool flag = false;
		LayoutElement leaf = sprᶙ.FindLeafNode(block, ref flag);
		double[] xValues = new double[3]
		{
			System.Math.Abs(block.Bounds().Left - leaf.Bounds().Left),
			System.Math.Abs(block.Bounds().Right - leaf.Bounds().Right),
			System.Math.Abs(block.Center().X - leaf.Center().X)
		};
		int index;
		sprᾴ.MinWithIndex(xValues, out index);
		HorizontalAlignmentEnum alignment;
		switch (index)
		{
			case 0:
				alignment = HorizontalAlignmentEnum.Left;
				break;
			case 1:
				alignment = HorizontalAlignmentEnum.Right;
				break;
			case 2:
				alignment = HorizontalAlignmentEnum.Center;
				break;
			default:
				// Reached only if the index falls outside 0 to 2.
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
		}
		FormatAttributes format = new FormatAttributes();
		format.Add(FormatAttributeEnum.HorizontalAlignment, alignment);
		return format;
	}

	/// <summary>
	/// True only when the parent is sprἴ and its AllValid returns false; AppendBlock passes the
	/// negation to sprḉ.
	/// </summary>
	private static bool IsInIncompleteTable(LayoutElement element)
	{
		if (element.Parent() is sprἴ)
		{
			return !((sprἴ)element.Parent()).AllValid();
		}
		return false;
	}

	/// <summary>
	/// Merges consecutive text elements: a run is appended to the pending one when the pending text
	/// lacks the decrypted marker string and MatchesObject holds; otherwise the pending run is
	/// flushed and the new one starts.
	/// </summary>
	private void AppendTextRuns(System.Collections.ArrayList elements, ref ElementList3 container)
	{
		TextElement current = null;
		TextElement previous = null;
		float offset = 0f;
		int index = 0;
		while (index < elements.Count)
		{
			TextElement text = elements[index] as TextElement;
			if (text != null)
			{
				if (current == null)
				{
					previous = current;
					current = text;
				}
				else if (current.Text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)) == -1 && text.MatchesObject(current))
				{
					current.Text = current.Text + text.Text;
				}
				else
				{
					currentBlock.AddChild(CreateStyledText(current));
					previous = current;
					current = text;
				}
			}
			else
			{
				// A non-text item ends the pending run, which is flushed first so document order
				// is kept; previous is not updated on this path.
				if (current != null)
				{
					container.AddChild(CreateStyledText(current));
					current = null;
				}
				sprẎ block = elements[index] as sprẎ;
				if (block != null)
				{
					AppendBlock(block, ref container);
				}
			}
			index++;
		}
		if (current != null)
		{
			// The final run is wrapped against the right edge of the run before it, and if
			// WrapText returns the marker string, that string is prefixed and Order increases by
			// one.
			if (previous != null)
			{
				string wrapped = current.WrapText(previous.Area.Right, -1f, ref offset);
				if (wrapped == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
				{
					current.Text = wrapped + current.Text;
					current.Order = current.Order + 1;
				}
			}
			container.AddChild(CreateStyledText(current));
		}
	}

	/// <summary>
	/// When container is null the wrapper becomes the container. Context.Height then takes the
	/// block's bottom mapped through its leaf node, so the next paragraph's top margin is measured
	/// from there.
	/// </summary>
	private void AppendBlock(sprẎ block, ref ElementList3 container)
	{
		sprḉ blockElement = new sprḉ(block, !IsInIncompleteTable(block), useSpacing, block.iho(), CreateAlignmentFormat(block));
		if (container != null)
		{
			container.AddChild(blockElement);
		}
		else
		{
			container = blockElement;
		}
		bool flag = false;
		LayoutElement leaf = sprᶙ.FindLeafNode(block, ref flag);
		PointF bottomLeft = leaf.ComputeOffset(new PointF(block.Bounds().Left, block.Bounds().Bottom));
		Context.Height(bottomLeft.Y);
	}

	private StyledTextElement CreateStyledText(TextElement text)
	{
		FormatAttributes format = new FormatAttributes();
		// With KeepTogether a single Font attribute is used; otherwise face, style and a size
		// taken from Baseline. Color is always added.
		if (!Context.KeepTogether)
		{
			format.Add(FormatAttributeEnum.FontFace, text.FontName);
			format.Add(FormatAttributeEnum.FontStyle, text.Style);
			format.Add(FormatAttributeEnum.FontSize, text.Baseline);
		}
		else
		{
			format.Add(FormatAttributeEnum.Font, text.Font);
		}
		format.Add(FormatAttributeEnum.Color, text.Format);
		return new StyledTextElement(text.Text, text.Superscript, format, text.Order);
	}

	/// <summary>
	/// Rows with more than one item are sorted by Left before reading. Block items are kept as they
	/// are; run sequences are wrapped using the paragraph's left edge and, unless Recognition is
	/// None, its right edge, else -1.
	/// </summary>
	private System.Collections.ArrayList CollectTextElements(ElementList2 paragraph)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < paragraph.dyr(); i++)
		{
			PointList row = paragraph.ᜀ(i);
			if (row.dyt() > 1)
			{
				row.ᜀ(PageElement.PageElementSortDimensionEnum.Left, false);
			}
			for (int j = 0; j < row.dyt(); j++)
			{
				TextRunSequence sequence = row.GetItemAt(j) as TextRunSequence;
				if (sequence == null)
				{
					sprẎ block = row.GetItemAt(j) as sprẎ;
					if (block != null)
					{
						arrayList.Add(block);
					}
					continue;
				}
				float maxLeftOfElementRows = paragraph.Bounds().Left;
				float maxXInElementRows = (Context.Recognition == RecognitionMode.None) ? (-1f) : paragraph.Bounds().Right;
				System.Collections.ArrayList list = sequence.WrapText(Context.KeepTogether, Context.Recognition, maxLeftOfElementRows, maxXInElementRows);
				if (list.Count == 0)
				{
					continue;
				}
				TextElement last = list[list.Count - 1] as TextElement;
				// Every row but the last gets '\r' on the first page or a space otherwise, so rows
				// stay separated when AppendTextRuns merges runs.
				if (last != null && i != paragraph.dyr() - 1)
				{
					last.Text = last.Text + (Context.IsFirstPage ? '\r' : ' ');
					last.Order = last.Order + 1;
				}
				arrayList.AddRange(list);
			}
		}
		return arrayList;
	}

	private FormatAttributes CreateParagraphFormat(ElementList2 paragraph)
	{
		FormatAttributes format = new FormatAttributes();
		float ascent = paragraph.Ascent();
		bool newSection = true;
		// Same section when the last recorded element matches this paragraph's parent by bounds
		// and text; otherwise huy is cleared so the prior paragraph's spacing is not reused.
		if (Context.Element != null && paragraph.Parent() != null && Context.Element.Bounds() == paragraph.Parent().Bounds() && Context.Element.Text() == paragraph.Parent().Text())
		{
			newSection = false;
		}
		else
		{
			huy = null;
		}
		LayoutElement container = paragraph.Parent();
		// Climbs while the parent is sprẍ, ending at the outermost element of that chain.
		while (container != null && container.Parent() is sprẍ)
		{
			container = container.Parent();
		}
		if (!newSection || container is sprẍ)
		{
			float lineInterval = paragraph.ᜄ();
			float spacing = Math.Max(paragraph.Spacing(), (huy != null) ? huy.Spacing() : paragraph.Spacing());
			float baseSpacing = (spacing <= 10f) ? 10f : spacing;
			// Example: ᜄ() 14 and spacing 12 give 14 + 2/12 ≈ 14.17; spacing 8 is raised to 10,
			// giving 14.4.
			lineInterval += (lineInterval - baseSpacing) / baseSpacing;
			format.Add(FormatAttributeEnum.LineInterval, lineInterval);
		}
		else
		{
			format.Add(FormatAttributeEnum.LineInterval, 1f);
		}
		format.Add(FormatAttributeEnum.HorizontalAlignment, paragraph.ᜇ());
		PointF pointF = paragraph.Parent().ComputeOffset(new PointF(paragraph.Bounds().Left, paragraph.Bounds().Top));
		// Gap between the last recorded height and this paragraph's top in parent coordinates.
		float top = pointF.Y - Context.Height();
		if (newSection)
		{
			sprẍ frame = container as sprẍ;
			if (frame != null && paragraph.dyt() > 0)
			{
				float firstRowTop = paragraph.ᜀ(0).Bounds().Y;
				LayoutElement previous = Context.Element;
				while (previous != null && !(previous.Bounds() == container.Bounds() && previous.Text() == container.Text()))
				{
					previous = previous.Parent();
				}
				// Uses top only when it exceeds 1 and the container is among Context.Element's
				// ancestors; otherwise the floored offset of the first row within the container.
				float topMargin = (!(top > 1f) || previous == null) ? ((float)Math.Floor(firstRowTop - container.Bounds().Y)) : top;
				format.Add(FormatAttributeEnum.TopMargin, topMargin);
			}
			else
			{
				// Negative gaps clamp to 0, others are floored: 7.8 becomes 7.
				format.Add(FormatAttributeEnum.TopMargin, (top < 0f) ? 0f : ((float)Math.Floor(top)));
			}
		}
		else if (Context.Recognition != RecognitionMode.None)
		{
			format.Add(FormatAttributeEnum.TopMargin, (top < 0f) ? 0f : ((float)Math.Floor(top)));
		}
		// Set after the comparison above, so the next call compares against this paragraph's
		// parent.
		Context.Element = paragraph.Parent();
		// A left offset at or beyond the style width is reset to 0.
		if (Context.AppliedStyle().Format().Contains(FormatAttributeEnum.Width) && pointF.X >= (float)Context.AppliedStyle().Format().ᜂ(FormatAttributeEnum.Width))
		{
			pointF.X = 0f;
		}
		format.Add(FormatAttributeEnum.LeftMargin, pointF.X);
		PointF pointF3 = paragraph.Parent().ComputeOffset(new PointF(paragraph.Bounds().Right, paragraph.Bounds().Bottom));
		if (paragraph.dyr() > 1 && !Context.IsFirstPage && Context.AppliedStyle().Format().Contains(FormatAttributeEnum.Width) && paragraph.Parent().Bounds().Width < (float)Context.AppliedStyle().Format().ᜂ(FormatAttributeEnum.Width))
		{
			// Right margin is the parent's right minus ascent minus the paragraph's X, clamped at
			// 0.
			float right = paragraph.Parent().Bounds().Right - ascent;
			float rightMargin = right - paragraph.Bounds().X;
			format.Add(FormatAttributeEnum.RightMargin, (rightMargin < 0f) ? 0f : rightMargin);
		}
		float ratio = 1f + (paragraph.Bounds().Width / ascent - 1f) / 5f;
		// Example: width 100 and ascent 10 give ratio 2.8; height 30 adds 30 − 30/2.8 ≈ 19.29 to
		// Context.Width.
		Context.Width(Context.Width() + (paragraph.Bounds().Height - paragraph.Bounds().Height / ratio));
		Context.Height(pointF3.Y);
		TextRunSequence firstRun = paragraph.ᜁ(0, 0).ᜇ() as TextRunSequence;
		if (firstRun != null)
		{
			RectangleF rectangleF = (firstRun.HasSecondaryRuns() || firstRun.AllValid()) ? firstRun.ᜁ(0).ᜇ().Bounds() : firstRun.Bounds();
			// Height now holds this paragraph's bottom, and the gap is added to Y only when
			// positive and below the paragraph spacing.
			float gap = Context.Height() - rectangleF.Top;
			float offset = (gap > 0f && gap < paragraph.Spacing()) ? gap : 0f;
			format.Add(FormatAttributeEnum.Y, rectangleF.Y + offset);
			format.Add(FormatAttributeEnum.X, rectangleF.X);
			// Example: run height 12 and spacing 4 give 18.
			format.Add(FormatAttributeEnum.Height, rectangleF.Height + paragraph.Spacing() * 1.5f);
		}
		// Kept for the next call's spacing comparison and same-section check.
		huy = paragraph;
		return format;
	}

	private static bool IsTextContainer(LayoutElement element)
	{
		if (!(element is ElementList2) && !(element is TextRunSequence))
		{
			return false;
		}
		return true;
	}

	private static bool IsBlockElement(LayoutElement element)
	{
		if (!(element is sprẎ))
		{
			return false;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetUseSpacing(bool value)
	{
		useSpacing = value;
	}
}
