/*
 * Builds a text run that holds its own layout items plus an upper group (filled by AddNormalRun)
 * and a lower group (filled by AddScriptRun), and turns all of them into text chunks for output.
 * Constructors and Accept copy items in from other groups, recompute the cached bounds and reset
 * the cached style so Style() computes it again from character counts. UpdateBounds rebuilds the
 * rectangle from the side groups' edges after each change. LayoutRuns takes sorted chunks from
 * CollectChunks and merges neighbouring chunks and separators into one list, putting gap text
 * between them. SetOrigin moves all three groups and the cached rectangle by the same offset.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextRun : LayoutGroup
{
	/// <summary>
	/// Copies each item of the source group and recomputes bounds after every copy.
	/// </summary>
	internal TextRun(LayoutGroup source)
	{
		for (int i = 0; i < source.TotalCount(); i++)
		{
			AddItem(source.GetItem(i));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}
	internal TextRun(LayoutRunList runs)
	{
		foreach (LayoutRun item in runs)
		{
			AddItem(item.Item());
			item.Bounds();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}
	internal TextRun(ArrayList items) : base(items)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}
	internal TextRun(PointVisitor point) : base(point)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}
	/// <summary>
	/// Draws a debug outline after each part: the whole run first, then the lower group and then
	/// the upper group, each only if that group was filled.
	/// </summary>
	internal override void WriteContent(ContentWriter writer)
	{
		base.WriteContent(writer);
		DebugOutline.Draw(writer, Bounds(), DebugOutline.Whole);
		if (hasLower)
		{
			lowerRuns.WriteContent(writer);
			DebugOutline.Draw(writer, lowerRuns.Bounds(), DebugOutline.Lower);
		}
		if (hasUpper)
		{
			upperRuns.WriteContent(writer);
			DebugOutline.Draw(writer, upperRuns.Bounds(), DebugOutline.Upper);
		}
	}
	/// <summary>
	/// Returns false only for item types it cannot merge, and in that case bounds and style stay
	/// unchanged.
	/// </summary>
	internal override bool Accept(LayoutItem item)
	{
		bool result = true;
		// Points and separators go to the base class, and the result stays true whatever the base
		// call does.
		if (item is PointVisitor || item is SeparatorItem)
		{
			base.Accept(item);
		}
		else
		{
			// TextRun is tested before LayoutGroup because a TextRun is itself a LayoutGroup, so
			// the group branch would otherwise take it and drop its lower and upper groups.
			TextRun other = item as TextRun;
			if (other != null)
			{
				for (int i = 0; i < other.TotalCount(); i++)
				{
					AddItem(other.GetItem(i));
				}
				if (other.hasLower)
				{
					for (int j = 0; j < other.lowerRuns.TotalCount(); j++)
					{
						AddScriptRun(other.lowerRuns.GetItem(j));
					}
				}
				if (other.hasUpper)
				{
					for (int k = 0; k < other.upperRuns.TotalCount(); k++)
					{
						AddNormalRun(other.upperRuns.GetItem(k));
					}
				}
			}
			else
			{
				LayoutGroup group = item as LayoutGroup;
				if (group != null)
				{
					foreach (LayoutRun run in group)
					{
						AddItem(run.Item());
					}
				}
				else
				{
					RunCollection collection = item as RunCollection;
					if (collection != null)
					{
						foreach (LayoutRun run2 in collection)
						{
							AddItem(run2.Item());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		// Setting style back to Undefined makes the next Style() call recompute it from the merged
		// items.
		if (result)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}
		return result;
	}
	/// <summary>
	/// Adds to the upper group, creating it on first use. A TextRun is flattened: its main, lower
	/// and upper items all land in the upper group.
	/// </summary>
	internal void AddNormalRun(LayoutItem item)
	{
		hasUpper = true;
		if (upperRuns == null)
		{
			upperRuns = new LayoutGroup();
		}
		if (item is PointVisitor)
		{
			upperRuns.AddItem(item);
		}
		else
		{
			TextRun other = item as TextRun;
			// Any other item type throws, but by then hasUpper is already set and the group
			// already exists.
			if (other == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < other.TotalCount(); i++)
			{
				upperRuns.AddItem(other.GetItem(i));
			}
			if (other.hasLower)
			{
				for (int j = 0; j < other.lowerRuns.TotalCount(); j++)
				{
					upperRuns.AddItem(other.lowerRuns.GetItem(j));
				}
			}
			if (other.hasUpper)
			{
				for (int k = 0; k < other.upperRuns.TotalCount(); k++)
				{
					upperRuns.AddItem(other.upperRuns.GetItem(k));
				}
			}
		}
		UpdateBounds();
	}
	/// <summary>
	/// Same as AddNormalRun, but it fills the lower group.
	/// </summary>
	internal void AddScriptRun(LayoutItem item)
	{
		hasLower = true;
		if (lowerRuns == null)
		{
			lowerRuns = new LayoutGroup();
		}
		if (item is PointVisitor)
		{
			lowerRuns.AddItem(item);
		}
		else
		{
			TextRun other = item as TextRun;
			if (other == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < other.TotalCount(); i++)
			{
				lowerRuns.AddItem(other.GetItem(i));
			}
			if (other.hasLower)
			{
				for (int j = 0; j < other.lowerRuns.TotalCount(); j++)
				{
					lowerRuns.AddItem(other.lowerRuns.GetItem(j));
				}
			}
			if (other.hasUpper)
			{
				for (int k = 0; k < other.upperRuns.TotalCount(); k++)
				{
					lowerRuns.AddItem(other.upperRuns.GetItem(k));
				}
			}
		}
		UpdateBounds();
	}
	/// <summary>
	/// Widens the rectangle left and right for items in both groups. It grows it upward only for
	/// upper items and downward only for lower items.
	/// </summary>
	private void UpdateBounds()
	{
		base.Refresh();
		bounds = RectangleUtil.CreateEmpty();
		if (hasUpper)
		{
			for (int num = 0; num < upperRuns.TotalCount(); num++)
			{
				// Keeps the right edge fixed while moving left: with Left 10 and Width 20 (Right
				// 30), an item at Left 5 gives Width 25 and X 5.
				if (bounds.Left > upperRuns.GetItem(num).Bounds().Left)
				{
					bounds.Width += bounds.Left - upperRuns.GetItem(num).Bounds().Left;
					bounds.X = upperRuns.GetItem(num).Bounds().X;
				}
				if (bounds.Right < upperRuns.GetItem(num).Bounds().Right)
				{
					bounds.Width += upperRuns.GetItem(num).Bounds().Right - bounds.Right;
				}
				// Keeps the bottom fixed while moving the top up, the vertical form of the
				// left-edge step.
				if (bounds.Top > upperRuns.GetItem(num).Bounds().Top)
				{
					bounds.Height += bounds.Top - upperRuns.GetItem(num).Bounds().Top;
					bounds.Y = upperRuns.GetItem(num).Bounds().Y;
				}
			}
		}
		if (hasLower)
		{
			for (int i = 0; i < lowerRuns.TotalCount(); i++)
			{
				if (bounds.Left > lowerRuns.GetItem(i).Bounds().Left)
				{
					bounds.Width += bounds.Left - lowerRuns.GetItem(i).Bounds().Left;
					bounds.X = lowerRuns.GetItem(i).Bounds().X;
				}
				if (bounds.Right < lowerRuns.GetItem(i).Bounds().Right)
				{
					bounds.Width += lowerRuns.GetItem(i).Bounds().Right - bounds.Right;
				}
				if (bounds.Bottom < lowerRuns.GetItem(i).Bounds().Bottom)
				{
					bounds.Height += lowerRuns.GetItem(i).Bounds().Bottom - bounds.Bottom;
				}
			}
		}
	}
	/// <summary>
	/// Counts, over the main items only, how many characters carry each of the Regular, Bold and
	/// Italic flags, then divides each count by the total character count.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < TotalCount(); i++)
		{
			if ((GetItem(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += GetItem(i).Text().Length;
			}
			if ((GetItem(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += GetItem(i).Text().Length;
			}
			if ((GetItem(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += GetItem(i).Text().Length;
			}
			total += GetItem(i).Text().Length;
		}
		// If every item has empty text, total is 0, each share becomes NaN, no share passes the
		// threshold, and the style ends up Mixed.
		for (int j = 0; j < 3; j++)
		{
			array[j] /= total;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			// A flag is kept only when its share is strictly above the threshold. Example: 10
			// characters with 10 regular and 8 bold give 1.0 and 0.8, so both Regular and Bold are
			// set.
			if (array[k] > styleThreshold)
			{
				switch (k)
				{
				case 0:
					style |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			style = FontStyle.Mixed;
		}
	}
	internal override RectangleF Bounds()
	{
		return bounds;
	}
	/// <summary>
	/// Returns TextChunks and SeparatorItems in sorted order. A chunk that continues from the one
	/// before it is not added by itself; its text is carried in the builder into the next emitted
	/// chunk, and num counts the gap characters added to it. position is shared by reference across
	/// all GetGap calls.
	/// </summary>
	internal ArrayList LayoutRuns(bool option, RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList arrayList = CollectChunks(option);
		StringBuilder stringBuilder = new StringBuilder(TotalCount());
		TextChunk current = null;
		TextChunk previous = null;
		int num = 0;
		float position = 0f;
		for (int i = 0; i < arrayList.Count; i++)
		{
			TextChunk chunk = arrayList[i] as TextChunk;
			if (chunk != null)
			{
				if (i == 0)
				{
					// For the first entry, the gap from the line start is put in front of the
					// chunk's own text.
					string text = chunk.GetGap(lineStart, spaceWidth, ref position);
					if (text.Length > 0)
					{
						chunk.SetText(text + chunk.Text());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					string text2 = chunk.GetGap(current.X() + current.Size().Width, spaceWidth, ref position);
					num += text2.Length;
					if (text2.Length > 0)
					{
						stringBuilder.Append(text2);
					}
					// A break in continuity closes the chunk built so far. A script chunk also
					// takes the end of the chunk that follows it.
					if (!chunk.ContinuesFrom(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.CharCount() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.ScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetEnd(chunk.End());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				SeparatorItem separator = arrayList[i] as SeparatorItem;
				if (separator != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						// In Default mode, pads with spaces in proportion to the distance up to
						// the separator. With an average width of 10, a distance of 25 gives ratio
						// 2.5, which is 2 spaces; 27 gives 3 spaces; 5 gives none.
						if (mode == RecognitionMode.Default)
						{
							StringBuilder stringBuilder2 = new StringBuilder();
							float distance = separator.Bounds().Right - current.Bounds().Right;
							double ratio = distance / current.AverageCharWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									stringBuilder2.Append(' ');
								}
							}
							stringBuilder.Append(stringBuilder2.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetCharCount(current.CharCount() + num);
						if (current.ScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetEnd(chunk.End());
						}
						result.Add(current);
					}
					// A separator ends the chain, so nothing is carried across it.
					previous = null;
					current = null;
					result.Add(separator);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			// In the separator branch chunk is null, so current becomes null here as well.
			if (current != null)
			{
				previous = current;
			}
			current = chunk;
		}
		// Flushes the last chunk. If text is still carried, it goes in front of the last chunk
		// together with any gap, and one extra character is counted when the gap is empty.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string text3 = previous.GetGap(current.X() + current.Size().Width, spaceWidth, ref position);
				if (text3 == "")
				{
					num++;
				}
				current.SetCharCount(current.CharCount() + num);
				current.SetText(stringBuilder.ToString() + text3 + current.Text());
			}
			result.Add(current);
		}
		return result;
	}
	/// <summary>
	/// Upper-group points become Superscript chunks and lower-group points become Subscript chunks.
	/// Non-point items in those groups are skipped. Main items give Regular chunks or separators,
	/// and the combined list is sorted by the shared comparer.
	/// </summary>
	private ArrayList CollectChunks(bool option)
	{
		ArrayList arrayList = new ArrayList();
		if (hasUpper)
		{
			foreach (LayoutRun item in upperRuns)
			{
				PointVisitor point = item.Item() as PointVisitor;
				if (point != null)
				{
					arrayList.Add(new TextChunk(point, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasLower)
		{
			foreach (LayoutRun item2 in lowerRuns)
			{
				PointVisitor point2 = item2.Item() as PointVisitor;
				if (point2 != null)
				{
					arrayList.Add(new TextChunk(point2, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (LayoutRun item3 in this)
		{
			PointVisitor point3 = item3.Item() as PointVisitor;
			if (point3 != null)
			{
				arrayList.Add(new TextChunk(point3, option, SuperscriptStateEnum.Regular));
			}
			else
			{
				SeparatorItem separator = item3.Item() as SeparatorItem;
				if (separator != null)
				{
					arrayList.Add(separator);
				}
			}
		}
		arrayList.Sort(chunkComparer);
		return arrayList;
	}
	/// <summary>
	/// Lists the lower runs and then the upper runs; the main items are not included.
	/// </summary>
	internal LayoutRunList Flattened()
	{
		LayoutRunList list = new LayoutRunList();
		if (hasLower)
		{
			foreach (LayoutRun item in lowerRuns)
			{
				list.AddRun(item);
			}
		}
		if (hasUpper)
		{
			foreach (LayoutRun item2 in upperRuns)
			{
				list.AddRun(item2);
			}
		}
		return list;
	}
	/// <summary>
	/// With any side group present, all items are put in layout order with LayoutSorter before
	/// their text is joined. Otherwise the base text is used.
	/// </summary>
	internal override string Text()
	{
		if (hasLower | hasUpper)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < TotalCount(); i++)
			{
				arrayList.Add(GetItem(i));
			}
			if (hasLower)
			{
				for (int j = 0; j < lowerRuns.TotalCount(); j++)
				{
					arrayList.Add(lowerRuns.GetItem(j));
				}
			}
			if (hasUpper)
			{
				for (int k = 0; k < upperRuns.TotalCount(); k++)
				{
					arrayList.Add(upperRuns.GetItem(k));
				}
			}
			LayoutSorter.Sort(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < arrayList.Count; l++)
			{
				stringBuilder.Append(((LayoutItem)arrayList[l]).Text());
			}
			stringBuilder.Append("");
			return stringBuilder.ToString();
		}
		return base.Text();
	}
	/// <summary>
	/// Computed on demand and cached until something sets it back to Undefined.
	/// </summary>
	internal override FontStyle Style()
	{
		if (style == FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return style;
	}
	/// <summary>
	/// Falls back from the main items to the first lower item and then the first upper item, and
	/// throws when all three are empty.
	/// </summary>
	internal override PointF StartPoint()
	{
		if (TotalCount() != 0)
		{
			return base.StartPoint();
		}
		if (hasLower)
		{
			return lowerRuns.GetItem(0).StartPoint();
		}
		if (hasUpper)
		{
			return upperRuns.GetItem(0).StartPoint();
		}
		throw new InvalidOperationException("");
	}
	internal override void SetOrigin(PointF origin)
	{
		// The offset is measured from the base start point. Example: origin (100,50) and start
		// (80,40) give offset (20,10), which is applied to every group and to the cached
		// rectangle.
		PointF offset = new PointF(origin.X - base.StartPoint().X, origin.Y - base.StartPoint().Y);
		Offset(offset);
		if (hasLower)
		{
			lowerRuns.Offset(offset);
		}
		if (hasUpper)
		{
			upperRuns.Offset(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}
	/// <summary>
	/// True once AddScriptRun has been called, even if nothing was added.
	/// </summary>
	internal bool HasScript()
	{
		return hasLower;
	}
	internal bool HasRegular()
	{
		return hasUpper;
	}
	/// <summary>
	/// The 0.7 threshold is used by ComputeStyle and the comparer by CollectChunks.
	/// </summary>
	static TextRun()
	{
		styleThreshold = 0.7f;
		chunkComparer = TextChunk.CreateComparer();
	}
}
