/*
 * Groups a line's text boxes and images with two side lists of superscript and subscript items,
 * and keeps a cached rectangle covering all three. Constructors and Add flatten nested runs, lists
 * and sequences into boxes and images, and each successful add resets the cached font style so
 * that GetFontStyle derives it again later. BuildScriptRuns turns the content into position-sorted
 * ScriptRun objects, merges neighbours with spacing text, and emits images as separate entries.
 * Rendering, text extraction and relocation all treat the main list and both script lists
 * together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal partial class TextRun : ElementList {
	/// <summary>
	/// Each item is added in order through Add, so nested containers in the source list are
	/// flattened too.
	/// </summary>
	internal TextRun(ElementList A_0)
	{
		for (int i = 0; i < A_0.GetCount(); i++)
		{
			Add(A_0.GetItem(i));
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Unlike the list constructor, each child is detached from the source collection right after
	/// its element is added here.
	/// </summary>
	internal TextRun(ElementCollection A_0)
	{
		foreach (IChildElement item in A_0)
		{
			Add(item.GetElement());
			item.Detach();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the items, and the bounds are computed once afterwards.
	/// </summary>
	internal TextRun(ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextRun(TextBox A_0)
		: base(A_0)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Main elements are drawn first, then an outline of the combined bounds, then each script list
	/// with its own outline colour when its flag is set.
	/// </summary>
	internal override void Render(RenderContext2 A_0)
	{
		base.RenderElements(A_0);
		RenderHelper.DrawBounds(A_0, GetRect(), RenderHelper.MainColor);
		if (hasSubscripts)
		{
			subscripts.Render(A_0);
			RenderHelper.DrawBounds(A_0, subscripts.GetRect(), RenderHelper.SubscriptColor);
		}
		if (hasSuperscripts)
		{
			superscripts.Render(A_0);
			RenderHelper.DrawBounds(A_0, superscripts.GetRect(), RenderHelper.SuperscriptColor);
		}
	}

	/// <summary>
	/// Returns false, leaving bounds and style untouched, when the element is not a TextBox,
	/// ImageElement, TextRun, ElementList or ElementSequence. Containers recurse through Add, so
	/// only boxes and images reach the main list.
	/// </summary>
	internal override bool Add(LayoutElement A_0)
	{
		bool result = true;
		if (A_0 is TextBox || A_0 is ImageElement)
		{
			base.Add(A_0);
		}
		else
		{
			TextRun obj = A_0 as TextRun;
			if (obj != null)
			{
				// A merged run's main items join this main list, its subscripts go through
				// AddToTrailing and its superscripts through AddToLeading, so each item keeps its
				// role.
				for (int i = 0; i < obj.GetCount(); i++)
				{
					Add(obj.GetItem(i));
				}
				if (obj.hasSubscripts)
				{
					for (int j = 0; j < obj.subscripts.GetCount(); j++)
					{
						AddToTrailing(obj.subscripts.GetItem(j));
					}
				}
				if (obj.hasSuperscripts)
				{
					for (int k = 0; k < obj.superscripts.GetCount(); k++)
					{
						AddToLeading(obj.superscripts.GetItem(k));
					}
				}
			}
			else
			{
				ElementList list = A_0 as ElementList;
				if (list != null)
				{
					foreach (IChildElement item in list)
					{
						Add(item.GetElement());
					}
				}
				else
				{
					ElementSequence sequence = A_0 as ElementSequence;
					if (sequence == null)
					{
						result = false;
					}
					else
					{
						foreach (IChildElement item in sequence)
						{
							Add(item.GetElement());
						}
					}
				}
			}
		}
		if (result)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Accepts a TextBox directly, or a TextRun whose main, subscript and superscript items all
	/// land in the superscript list; any other type throws InvalidOperationException.
	/// </summary>
	internal void AddToLeading(LayoutElement A_0)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (A_0 is TextBox)
		{
			superscripts.Add(A_0);
		}
		else
		{
			if (!(A_0 is TextRun))
			{
				throw new InvalidOperationException(string.Empty);
			}
			TextRun obj = (TextRun)A_0;
			for (int i = 0; i < obj.GetCount(); i++)
			{
				superscripts.Add(obj.GetItem(i));
			}
			if (obj.hasSubscripts)
			{
				for (int j = 0; j < obj.subscripts.GetCount(); j++)
				{
					superscripts.Add(obj.subscripts.GetItem(j));
				}
			}
			if (obj.hasSuperscripts)
			{
				for (int k = 0; k < obj.superscripts.GetCount(); k++)
				{
					superscripts.Add(obj.superscripts.GetItem(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Same as AddToLeading, but every item, whatever its role in a TextRun argument, goes into the
	/// subscript list.
	/// </summary>
	internal void AddToTrailing(LayoutElement A_0)
	{
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (A_0 is TextBox)
		{
			subscripts.Add(A_0);
		}
		else
		{
			if (!(A_0 is TextRun))
			{
				throw new InvalidOperationException(string.Empty);
			}
			TextRun obj = (TextRun)A_0;
			for (int i = 0; i < obj.GetCount(); i++)
			{
				subscripts.Add(obj.GetItem(i));
			}
			if (obj.hasSubscripts)
			{
				for (int j = 0; j < obj.subscripts.GetCount(); j++)
				{
					subscripts.Add(obj.subscripts.GetItem(j));
				}
			}
			if (obj.hasSuperscripts)
			{
				for (int k = 0; k < obj.superscripts.GetCount(); k++)
				{
					subscripts.Add(obj.superscripts.GetItem(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the main list's recalculated geometry and grows it to enclose script items.
	/// Superscripts can widen it and raise its top, while subscripts can widen it and lower its
	/// bottom. Example: X=10, Width=50 and a superscript with Left=5 give Width=55, X=5.
	/// </summary>
	private void UpdateBounds()
	{
		base.RecalculateBounds();
		bounds = Geometry.ToRectangle();
		if (hasSuperscripts)
		{
			for (int i = 0; i < superscripts.GetCount(); i++)
			{
				if (bounds.Left > superscripts.GetItem(i).GetRect().Left)
				{
					// Width grows by the overhang before X moves, so the right edge stays where it
					// was.
					bounds.Width += bounds.Left - superscripts.GetItem(i).GetRect().Left;
					bounds.X = superscripts.GetItem(i).GetRect().X;
				}
				if (bounds.Right < superscripts.GetItem(i).GetRect().Right)
				{
					bounds.Width += superscripts.GetItem(i).GetRect().Right - bounds.Right;
				}
				if (bounds.Top > superscripts.GetItem(i).GetRect().Top)
				{
					bounds.Height += bounds.Top - superscripts.GetItem(i).GetRect().Top;
					bounds.Y = superscripts.GetItem(i).GetRect().Y;
				}
			}
		}
		if (hasSubscripts)
		{
			for (int j = 0; j < subscripts.GetCount(); j++)
			{
				if (bounds.Left > subscripts.GetItem(j).GetRect().Left)
				{
					bounds.Width += bounds.Left - subscripts.GetItem(j).GetRect().Left;
					bounds.X = subscripts.GetItem(j).GetRect().X;
				}
				if (bounds.Right < subscripts.GetItem(j).GetRect().Right)
				{
					bounds.Width += subscripts.GetItem(j).GetRect().Right - bounds.Right;
				}
				if (bounds.Bottom < subscripts.GetItem(j).GetRect().Bottom)
				{
					bounds.Height += subscripts.GetItem(j).GetRect().Bottom - bounds.Bottom;
				}
			}
		}
	}

	/// <summary>
	/// Sums character counts per style over the main items and divides by the total to get
	/// fractions; a style is set only if its fraction exceeds StyleThreshold. Example: 80 bold
	/// characters out of 100 gives 0.8, so Bold is set. With 50 regular and 50 bold characters, no
	/// fraction passes and the result is Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			// Styles are flags, so one item can count towards several totals.
			if ((GetItem(i).GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += GetItem(i).GetText().Length;
			}
			if ((GetItem(i).GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += GetItem(i).GetText().Length;
			}
			if ((GetItem(i).GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += GetItem(i).GetText().Length;
			}
			num += GetItem(i).GetText().Length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= num;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > StyleThreshold)
			{
				switch (k)
				{
				case 0:
					fontStyle |= FontStyle.Regular;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					break;
				}
				flag = true;
			}
		}
		if (!flag)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF GetRect()
	{
		return bounds;
	}

	/// <summary>
	/// Each ScriptRun is held as current while the next entry is examined. Current's text and the
	/// spacing toward the next run are appended to pending. When the next run cannot merge, the
	/// accumulated text is written into current and current is emitted. A_2 and A_3 are passed to
	/// GetSpacing, and carry is threaded through every GetSpacing call by reference.
	/// </summary>
	internal ArrayList BuildScriptRuns(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList obj = new ArrayList();
		if (IsEmpty())
		{
			return obj;
		}
		ArrayList lineArray = CollectRuns(A_0);
		StringBuilder pending = new StringBuilder(GetCount());
		ScriptRun current = null;
		ScriptRun previous = null;
		int padding = 0;
		float carry = 0f;
		for (int index = 0; index < lineArray.Count; index++)
		{
			ScriptRun run = lineArray[index] as ScriptRun;
			if (run != null)
			{
				// Only the first sorted entry gets leading spacing, measured from A_2 and
				// prepended to its own content.
				if (index == 0)
				{
					string leading = run.GetSpacing(A_2, A_3, ref carry);
					if (leading.Length > 0)
					{
						run.SetContent(leading + run.GetContent());
					}
				}
				if (current != null)
				{
					pending.Append(current.GetContent());
					// Spacing is measured from current's right edge (left plus width); padding
					// counts the added characters so they reach the emitted run's padding count.
					string spacing = run.GetSpacing(current.GetLeft() + current.GetSize().Width, A_3, ref carry);
					padding += spacing.Length;
					if (spacing.Length > 0)
					{
						pending.Append(spacing);
					}
					// When merging, current is not emitted: its text stays in pending and the next
					// run becomes current, so merged text ends up in the later run.
					if (!run.CanMergeWith(current))
					{
						current.SetContent(pending.ToString());
						current.SetPaddingCount(current.GetPaddingCount() + padding);
						pending.Length = 0;
						padding = 0;
						// Superscript and subscript runs take the baseline of the run that follows
						// them.
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(run.GetBaseline());
						}
						obj.Add(current);
					}
				}
			}
			else
			{
				ImageElement image = lineArray[index] as ImageElement;
				if (image != null)
				{
					if (current != null)
					{
						pending.Append(current.GetContent());
						// In Default mode, spaces before the image are the gap divided by the
						// space width, floored, plus one if the fractional part exceeds 0.6. No
						// spaces are added when the ratio is 0.6 or less. Example: gap 27, width
						// 10 gives ratio 2.7 and 3 spaces; gap 25 gives 2.
						if (A_1 == RecognitionMode.Default)
						{
							StringBuilder spaces = new StringBuilder();
							float gap = image.GetRect().Right - current.GetBounds().Right;
							float spaceWidth = current.GetSpaceWidth();
							double ratio = gap / spaceWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.SetContent(pending.ToString());
						current.SetPaddingCount(current.GetPaddingCount() + padding);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(run.GetBaseline());
						}
						obj.Add(current);
					}
					// After an image, tracking starts afresh: both run references, pending text
					// and padding are cleared.
					previous = null;
					current = null;
					obj.Add(image);
					pending.Length = 0;
					padding = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// Current is replaced on every entry, so it becomes null after any non-ScriptRun
			// entry.
			current = run;
		}
		if (current != null)
		{
			// Leftover merged text is prepended to the last run along with the spacing computed
			// from previous; an empty spacing string adds one to padding instead.
			if (pending.Length != 0 && previous != null)
			{
				string tail = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, A_3, ref carry);
				if (tail == string.Empty)
				{
					padding++;
				}
				current.SetPaddingCount(current.GetPaddingCount() + padding);
				current.SetContent(pending.ToString() + tail + current.GetContent());
			}
			obj.Add(current);
		}
		return obj;
	}

	/// <summary>
	/// Script-list boxes become ScriptRuns tagged Superscript or Subscript, and main boxes are
	/// tagged Regular. Main-list images are kept as they are, script-list images are skipped, and
	/// everything is sorted with the shared comparer.
	/// </summary>
	private ArrayList CollectRuns(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSuperscripts)
		{
			foreach (IChildElement item in superscripts)
			{
				TextBox textBox = item.GetElement() as TextBox;
				if (textBox != null)
				{
					arrayList.Add(new ScriptRun(textBox, A_0, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscripts)
		{
			foreach (IChildElement item2 in subscripts)
			{
				TextBox textBox = item2.GetElement() as TextBox;
				if (textBox != null)
				{
					arrayList.Add(new ScriptRun(textBox, A_0, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IChildElement item3 in this)
		{
			TextBox textBox = item3.GetElement() as TextBox;
			if (textBox != null)
			{
				arrayList.Add(new ScriptRun(textBox, A_0, SuperscriptStateEnum.Regular));
				continue;
			}
			ImageElement image = item3.GetElement() as ImageElement;
			if (image != null)
			{
				arrayList.Add(image);
			}
		}
		arrayList.Sort(runComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only subscript and superscript children, subscripts first; main items are not
	/// included.
	/// </summary>
	internal ElementCollection GetAllElements()
	{
		ElementCollection list = new ElementCollection();
		if (hasSubscripts)
		{
			foreach (IChildElement item in subscripts)
			{
				list.Add(item);
			}
		}
		if (hasSuperscripts)
		{
			foreach (IChildElement item2 in superscripts)
			{
				list.Add(item2);
			}
		}
		return list;
	}

	/// <summary>
	/// With script items present, all three lists are ordered by TextHelper.SortByPosition, their
	/// texts are concatenated, and a newline is appended.
	/// </summary>
	internal override string GetText()
	{
		string result = null;
		if (!hasSubscripts && !hasSuperscripts)
		{
			result = base.GetText();
		}
		else
		{
			ArrayList elements = new ArrayList();
			for (int i = 0; i < GetCount(); i++)
			{
				elements.Add(GetItem(i));
			}
			if (hasSubscripts)
			{
				for (int j = 0; j < subscripts.GetCount(); j++)
				{
					elements.Add(subscripts.GetItem(j));
				}
			}
			if (hasSuperscripts)
			{
				for (int k = 0; k < superscripts.GetCount(); k++)
				{
					elements.Add(superscripts.GetItem(k));
				}
			}
			TextHelper.SortByPosition(elements);
			StringBuilder builder = new StringBuilder();
			for (int l = 0; l < elements.Count; l++)
			{
				builder.Append(((LayoutElement)elements[l]).GetText());
			}
			builder.Append(Environment.NewLine);
			result = builder.ToString();
		}
		return result;
	}

	internal RectangleF GetBoundingBox()
	{
		return GetContentBounds();
	}

	/// <summary>
	/// Computed on first request and cached until a constructor or a successful Add resets it to
	/// Undefined.
	/// </summary>
	internal override FontStyle GetFontStyle()
	{
		if (fontStyle == FontStyle.Undefined)
		{
			ComputeFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Falls back to the first subscript, then the first superscript when the main list is empty,
	/// and throws InvalidOperationException when neither flag is set.
	/// </summary>
	internal override PointF GetLocation()
	{
		PointF result = default(PointF);
		if (GetCount() != 0)
		{
			result = base.GetPosition();
		}
		else if (hasSubscripts)
		{
			result = subscripts.GetItem(0).GetPosition();
		}
		else
		{
			if (!hasSuperscripts)
			{
				throw new InvalidOperationException(string.Empty);
			}
			result = superscripts.GetItem(0).GetPosition();
		}
		return result;
	}

	internal override void SetLocation(PointF A_0)
	{
		// The delta is measured from the main list's position and applied to all lists and to the
		// cached bounds, so no recalculation is needed.
		PointF b = new PointF(A_0.X - base.GetPosition().X, A_0.Y - base.GetPosition().Y);
		Offset(b);
		if (hasSubscripts)
		{
			subscripts.Offset(b);
		}
		if (hasSuperscripts)
		{
			superscripts.Offset(b);
		}
		bounds.X += b.X;
		bounds.Y += b.Y;
	}

	internal bool GetHasPrefix()
	{
		// GetHasPrefix reports the subscript flag and GetHasSuffix the superscript flag.
		return hasSubscripts;
	}

	internal bool GetHasSuffix()
	{
		return hasSuperscripts;
	}

	static TextRun()
	{
		// StyleThreshold is the fraction a style must exceed in ComputeFontStyle, and runComparer
		// orders the CollectRuns output.
		StyleThreshold = 0.7f;
		runComparer = ScriptRun.GetComparer();
	}
}
