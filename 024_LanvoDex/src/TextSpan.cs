/*
 * Groups text runs and layout boxes into one span, with optional leading and trailing lists of
 * runs, and keeps a bounding rectangle that covers all three. Every add path recalculates that
 * rectangle and resets the cached font style, which GetFontStyle recomputes on demand from the
 * main runs, weighted by text length. MergeScriptedTexts tags leading runs as superscript,
 * trailing runs as subscript and main runs as regular, sorts them together with the layout boxes,
 * and joins neighbouring runs into merged texts with gap and space padding. The shared state is
 * the hasLeading and hasTrailing flags, the two side lists, bounds and fontStyle.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextSpan : ElementList
{
	/// <summary>
	/// Each item goes through the overridden Add, so elements of unsupported types are dropped
	/// without error, and the bounds are recalculated after every item.
	/// </summary>
	internal TextSpan(ElementList A_0)
	{
		for (int i = 0; i < A_0.GetCount(); i++)
		{
			Add(A_0.GetItem(i));
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Like the list constructor, but each source item is detached once its element has been taken.
	/// </summary>
	internal TextSpan(ContentItemList A_0)
	{
		foreach (ContentItem item in A_0)
		{
			Add(item.GetElement());
			item.Detach();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor fills the list, so the bounds are computed once afterwards.
	/// </summary>
	internal TextSpan(ArrayList A_0)
		: base(A_0)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextSpan(TextRun A_0)
		: base((ElementBase2)A_0)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// The main content is drawn first, then the span frame, then each side list with its own pen,
	/// but only when its flag is set.
	/// </summary>
	internal override void Draw(Canvas2 A_0)
	{
		base.DrawContent(A_0);
		DrawHelper.DrawFrame(A_0, GetBounds(), DrawHelper.SpanPen);
		if (hasTrailing)
		{
			trailing.Draw(A_0);
			DrawHelper.DrawFrame(A_0, trailing.GetBounds(), DrawHelper.TrailingPen);
		}
		if (hasLeading)
		{
			leading.Draw(A_0);
			DrawHelper.DrawFrame(A_0, leading.GetBounds(), DrawHelper.LeadingPen);
		}
	}

	/// <summary>
	/// TextRun and LayoutBox are stored directly. A TextSpan is flattened: its main items come
	/// here, its trailing items go to trailing and its leading items go to leading. ElementList and
	/// ElementGroup are flattened by calling Add on each element, so nested spans and lists are
	/// unpacked recursively. Any other type returns false and changes nothing.
	/// </summary>
	internal override bool Add(ElementBase2 A_0)
	{
		if (A_0 is TextRun || A_0 is LayoutBox)
		{
			base.Add(A_0);
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
			return true;
		}
		TextSpan span = A_0 as TextSpan;
		if (span != null)
		{
			for (int i = 0; i < span.GetCount(); i++)
			{
				Add(((ElementList)span).GetItem(i));
			}
			if (span.hasTrailing)
			{
				for (int i = 0; i < span.trailing.GetCount(); i++)
				{
					AddTrailing(span.trailing.GetItem(i));
				}
			}
			if (span.hasLeading)
			{
				for (int i = 0; i < span.leading.GetCount(); i++)
				{
					AddLeading(span.leading.GetItem(i));
				}
			}
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
			return true;
		}
		ElementList list = A_0 as ElementList;
		if (list != null)
		{
			foreach (ContentItem item in list)
			{
				Add(item.GetElement());
			}
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
			return true;
		}
		ElementGroup group = A_0 as ElementGroup;
		if (group != null)
		{
			foreach (ContentItem item in group)
			{
				Add(item.GetElement());
			}
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
			return true;
		}
		return false;
	}

	/// <summary>
	/// A TextRun is appended to leading. A TextSpan is flattened so that its main, trailing and
	/// leading items all become leading items and lose that distinction. Any other type throws.
	/// </summary>
	internal void AddLeading(ElementBase2 A_0)
	{
		hasLeading = true;
		if (leading == null)
		{
			leading = new ElementList();
		}
		if (A_0 is TextRun)
		{
			leading.Add(A_0);
			RecalculateBounds();
			return;
		}
		TextSpan span = A_0 as TextSpan;
		if (span == null)
		{
			throw new InvalidOperationException("可能是程序错谬,或者您正在试图利用隐藏功能");
		}
		for (int i = 0; i < span.GetCount(); i++)
		{
			leading.Add(((ElementList)span).GetItem(i));
		}
		if (span.hasTrailing)
		{
			for (int i = 0; i < span.trailing.GetCount(); i++)
			{
				leading.Add(span.trailing.GetItem(i));
			}
		}
		if (span.hasLeading)
		{
			for (int i = 0; i < span.leading.GetCount(); i++)
			{
				leading.Add(span.leading.GetItem(i));
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirrors AddLeading: every item of a TextSpan argument, whether main, trailing or leading,
	/// ends up in trailing.
	/// </summary>
	internal void AddTrailing(ElementBase2 A_0)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new ElementList();
		}
		if (A_0 is TextRun)
		{
			trailing.Add(A_0);
			RecalculateBounds();
			return;
		}
		TextSpan span = A_0 as TextSpan;
		if (span == null)
		{
			throw new InvalidOperationException("可能是程序错谬,或者您正在试图利用隐藏功能");
		}
		for (int i = 0; i < span.GetCount(); i++)
		{
			trailing.Add(((ElementList)span).GetItem(i));
		}
		if (span.hasTrailing)
		{
			for (int i = 0; i < span.trailing.GetCount(); i++)
			{
				trailing.Add(span.trailing.GetItem(i));
			}
		}
		if (span.hasLeading)
		{
			for (int i = 0; i < span.leading.GetCount(); i++)
			{
				trailing.Add(span.leading.GetItem(i));
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Starts from the base area of the main items. Leading items can move the top up and widen the
	/// left and right edges, but never lower the bottom. Trailing items can move the bottom down
	/// and widen the sides, but never raise the top. Example: main Y=10, height 20; a leading item
	/// with top 4 gives height 26 and Y=4, so the bottom stays at 30.
	/// </summary>
	private void RecalculateBounds()
	{
		base.UpdateBounds();
		bounds = area.ToRectangleF();
		if (hasLeading)
		{
			for (int i = 0; i < leading.GetCount(); i++)
			{
				RectangleF itemBounds = leading.GetItem(i).GetBounds();
				if (bounds.Top > itemBounds.Top)
				{
					// The height grows by the distance the top moves, so the existing bottom edge
					// stays where it is.
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
		if (hasTrailing)
		{
			for (int i = 0; i < trailing.GetCount(); i++)
			{
				RectangleF itemBounds = trailing.GetItem(i).GetBounds();
				if (bounds.Bottom < itemBounds.Bottom)
				{
					bounds.Height += itemBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the text length under each of the Regular, Bold and Italic flags for the main items
	/// only. Each flag is tested on its own, so one run can count toward several flags. Each sum is
	/// divided by the total length, and each share above styleThreshold is ORed in. Example: 8 bold
	/// characters and 2 regular ones give a bold share of 0.8, so the result is Bold. If no share
	/// passes, the result is Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] array = new float[3];
		int totalLength = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			FontStyle style = base.GetItem(i).GetFontStyle();
			int length = base.GetItem(i).GetText().Length;
			if ((style & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += length;
			}
			if ((style & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += length;
			}
			if ((style & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += length;
			}
			totalLength += length;
		}
		for (int num = 0; num < 3; num++)
		{
			array[num] /= totalLength;
		}
		bool flag = false;
		for (int num = 0; num < 3; num++)
		{
			if (array[num] > styleThreshold)
			{
				switch (num)
				{
				case 0:
					fontStyle |= FontStyle.Regular;
					flag = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					flag = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF GetBounds()
	{
		return bounds;
	}

	/// <summary>
	/// Walks the sorted items while holding the pending text in current. Each following text
	/// appends current's text and its gap text to the builder. When the next text does not follow
	/// current, current receives the builder contents and is emitted. num counts the gap characters
	/// inserted, and SetOffset shifts the offset by that count. A_4 is passed by ref to every
	/// GetGapText call, so it accumulates across the whole walk.
	/// </summary>
	internal ArrayList MergeScriptedTexts(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty())
		{
			return arrayList;
		}
		ArrayList items = CollectScriptedTexts(A_0);
		StringBuilder stringBuilder = new StringBuilder(GetCount());
		ScriptedText current = null;
		ScriptedText previous = null;
		int num = 0;
		float A_4 = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			ScriptedText text = items[i] as ScriptedText;
			if (text == null)
			{
				LayoutBox box = items[i] as LayoutBox;
				if (box != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						// In the default mode, spaces are padded up to the box. Example: gap 25
						// with space width 10 gives 2.5; the fraction 0.5 is not above 0.6, so 2
						// spaces. A gap of 27 gives 3 spaces, and a gap of 5 gives none.
						if (A_1 == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = box.Bounds.Right - current.GetBounds().Right;
							float spaceWidth = current.GetSpaceWidth();
							double spaceCount = gap / spaceWidth;
							if (spaceCount > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(spaceCount);
								int count = (spaceCount - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetOffset(current.GetOffset() + num);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetOffset(text.GetEndOffset());
						}
						arrayList.Add(current);
					}
					// A box ends any pending merge: it is emitted after the flushed text, and the
					// builder and counters are reset.
					previous = null;
					current = null;
					arrayList.Add(box);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			else
			{
				// Only the first sorted item is given leading gap text, measured from A_2.
				if (i == 0)
				{
					string leadingGap = text.GetGapText(A_2, A_3, ref A_4);
					if (leadingGap.Length > 0)
					{
						text.SetText(leadingGap + text.GetText());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.GetText());
					string gapText = text.GetGapText(current.GetX() + current.GetSize().Width, A_3, ref A_4);
					num += gapText.Length;
					if (gapText.Length > 0)
					{
						stringBuilder.Append(gapText);
					}
					if (!text.Follows(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetOffset(current.GetOffset() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetOffset(text.GetEndOffset());
						}
						arrayList.Add(current);
					}
				}
			}
			// After a box, text is null, so current is cleared and the next text starts a new
			// merge.
			if (current != null)
			{
				previous = current;
			}
			current = text;
		}
		// If the last item was a box, nothing is pending.
		if (current == null)
		{
			return arrayList;
		}
		// Unflushed builder contents are prefixed to the last text, together with one more gap. A
		// gap equal to "\0" counts as one extra offset character.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string text2 = previous.GetGapText(current.GetX() + current.GetSize().Width, A_3, ref A_4);
			if (text2 == "\0")
			{
				num++;
			}
			current.SetOffset(current.GetOffset() + num);
			current.SetText(stringBuilder.ToString() + text2 + current.GetText());
		}
		arrayList.Add(current);
		return arrayList;
	}

	/// <summary>
	/// Leading runs become Superscript and trailing runs Subscript. Main runs become Regular, while
	/// main layout boxes are kept as they are. Side-list elements that are not runs are skipped.
	/// All items are sorted with the shared static comparer.
	/// </summary>
	private ArrayList CollectScriptedTexts(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		if (hasLeading)
		{
			foreach (ContentItem item in leading)
			{
				TextRun run = item.GetElement() as TextRun;
				if (run != null)
				{
					arrayList.Add(new ScriptedText(run, A_0, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (ContentItem item in trailing)
			{
				TextRun run = item.GetElement() as TextRun;
				if (run != null)
				{
					arrayList.Add(new ScriptedText(run, A_0, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ContentItem item in this)
		{
			TextRun run = item.GetElement() as TextRun;
			if (run != null)
			{
				arrayList.Add(new ScriptedText(run, A_0, SuperscriptStateEnum.Regular));
			}
			else
			{
				LayoutBox box = item.GetElement() as LayoutBox;
				if (box != null)
				{
					arrayList.Add(box);
				}
			}
		}
		arrayList.Sort(comparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the side items, trailing first and then leading; the main items are not
	/// included.
	/// </summary>
	internal ContentItemList GetChildren()
	{
		ContentItemList list = new ContentItemList();
		if (hasTrailing)
		{
			foreach (ContentItem item in trailing)
			{
				list.Add(item);
			}
		}
		if (hasLeading)
		{
			foreach (ContentItem item in leading)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Without side lists this returns the base text. Otherwise it merges the main, trailing and
	/// leading elements, sorts them by position, concatenates their texts and appends the string
	/// returned by Pdf3DActivation.b for these arguments.
	/// </summary>
	internal override string GetText()
	{
		string result;
		if (!hasLeading && !hasTrailing)
		{
			result = base.GetText();
			return result;
		}
		ArrayList list = new ArrayList();
		for (int i = 0; i < GetCount(); i++)
		{
			list.Add(base.GetItem(i));
		}
		if (hasTrailing)
		{
			for (int i = 0; i < trailing.GetCount(); i++)
			{
				list.Add(trailing.GetItem(i));
			}
		}
		if (hasLeading)
		{
			for (int i = 0; i < leading.GetCount(); i++)
			{
				list.Add(leading.GetItem(i));
			}
		}
		ListHelper.SortByPosition(list);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < list.Count; i++)
		{
			stringBuilder.Append(((ElementBase2)list[i]).GetText());
		}
		stringBuilder.Append(Pdf3DActivation.b("", 18));
		result = stringBuilder.ToString();
		return result;
	}

	/// <summary>
	/// Returns the base extent, not the bounds field kept by RecalculateBounds.
	/// </summary>
	internal RectangleF GetOuterBounds()
	{
		return GetExtent();
	}

	/// <summary>
	/// The style is cached and recomputed only while the field holds the enum's default value.
	/// </summary>
	internal override FontStyle GetFontStyle()
	{
		if (fontStyle == default(FontStyle))
		{
			ComputeFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Uses the main items when there are any, then the first trailing item, then the first leading
	/// item, and throws when the span is entirely empty.
	/// </summary>
	internal override PointF GetLocation()
	{
		PointF result;
		if (GetCount() != 0)
		{
			result = base.GetLocation();
		}
		else if (hasTrailing)
		{
			result = trailing.GetItem(0).GetLocation();
		}
		else if (hasLeading)
		{
			result = leading.GetItem(0).GetLocation();
		}
		else
		{
			throw new InvalidOperationException("可能是程序错谬,或者您正在试图利用隐藏功能");
		}
		return result;
	}

	/// <summary>
	/// The offset is measured from the base location of the main items. The main items, both side
	/// lists and the cached bounds all move by that same offset, so no recalculation is needed.
	/// </summary>
	internal override void SetLocation(PointF A_0)
	{
		float x = A_0.X;
		PointF pointF = base.GetLocation();
		float num = x - pointF.X;
		float y = A_0.Y;
		pointF = base.GetLocation();
		PointF offset = new PointF(num, y - pointF.Y);
		Offset(offset);
		if (hasTrailing)
		{
			trailing.Offset(offset);
		}
		if (hasLeading)
		{
			leading.Offset(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool HasTrailing()
	{
		return hasTrailing;
	}

	internal bool HasLeading()
	{
		return hasLeading;
	}

	/// <summary>
	/// The threshold and the comparer are shared by every instance.
	/// </summary>
	static TextSpan()
	{
		styleThreshold = 0.7f;
		comparer = ScriptedText.CreateComparer();
	}
}
