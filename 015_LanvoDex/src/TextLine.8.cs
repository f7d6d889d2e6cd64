/*
 * Groups page elements into one line of text, with two optional side collections kept apart from
 * the main run, and caches the line's bounding rectangle and dominant font style. Every
 * constructor and every successful TryAdd recomputes the bounds and resets the style to Undefined,
 * so the Style getter works the style out again on its next read. UpdateBounds starts from the
 * base collection's rectangle and widens it by the side collections: left elements can raise the
 * top, and right elements can lower the bottom. BuildSegments gets a sorted list from
 * CollectSegments and joins runs of consecutive segments into single segments with spacing text
 * between them. Render, Text, StartPoint and ElementWrappers also walk the side collections.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// A SegmentCollection whose main elements are held by the base list, plus separate left and right
/// collections; CollectSegments tags images from the left as superscript and images from the right
/// as subscript.
/// </summary>
internal class TextLine : SegmentCollection
{
	/// <summary>
	/// Elements are added through the ElementList cast, and UpdateBounds then rebuilds the cached
	/// rectangle from base.Bounds.
	/// </summary>
	internal TextLine(SegmentCollection collection)
	{
		int index = 0;
		while (index < collection.Count)
		{
			((ElementList)this).Add(collection[index]);
			this.UpdateBounds();
			index++;
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ElementSelection selection)
	{
		foreach (ElementLocation location in selection)
		{
			((ElementList)this).Add(location.Element);
			location.GetBounds();
			this.UpdateBounds();
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements) : base(elements)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Builds a line that starts with a single image element.
	/// </summary>
	internal TextLine(ImageElement element) : base((FlowElement)element)
	{
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The threshold means a style must cover more than 70% of the main elements' characters to
	/// count as the line's style; the comparer orders the list built by CollectSegments.
	/// </summary>
	static TextLine()
	{
		TextLine.styleThreshold = 0.7f;
		TextLine.segmentComparer = TextSegment.CreateComparer();
	}

	/// <summary>
	/// Draws the main content and its outline, then each side collection that is present with its
	/// own outline style.
	/// </summary>
	internal override void Render(FlowVisitor visitor)
	{
		base.Render(visitor);
		Renderer.DrawRectangle(visitor, this.Bounds, Renderer.LineStyle);
		if (this.hasRightElements)
		{
			((FlowElement)this.rightElements).Render(visitor);
			Renderer.DrawRectangle(visitor, this.rightElements.Bounds, Renderer.RightStyle);
		}
		if (this.hasLeftElements)
		{
			((FlowElement)this.leftElements).Render(visitor);
			Renderer.DrawRectangle(visitor, this.leftElements.Bounds, Renderer.LeftStyle);
		}
	}

	/// <summary>
	/// Images and fragments go to base.TryAdd, and the method reports true for them. TextLine is
	/// tested before SegmentCollection because TextLine derives from it, and only the TextLine
	/// branch merges side collections into the matching sides. Any other type returns false and
	/// leaves the bounds and style untouched.
	/// </summary>
	internal override bool TryAdd(FlowElement element)
	{
		bool result = true;
		if (element is ImageElement || element is TextFragment)
		{
			base.TryAdd(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.Count; i++)
				{
					((ElementList)this).Add(line[i]);
				}
				if (line.hasRightElements)
				{
					for (int j = 0; j < line.rightElements.Count; j++)
					{
						this.AddRightElement(line.rightElements[j]);
					}
				}
				if (line.hasLeftElements)
				{
					for (int k = 0; k < line.leftElements.Count; k++)
					{
						this.AddLeftElement(line.leftElements[k]);
					}
				}
			}
			else
			{
				SegmentCollection collection = element as SegmentCollection;
				if (collection != null)
				{
					foreach (ElementLocation location in collection)
					{
						((ElementList)this).Add(location.Element);
					}
				}
				else
				{
					TextParagraph paragraph = element as TextParagraph;
					if (paragraph != null)
					{
						foreach (ElementLocation location in paragraph)
						{
							((ElementList)this).Add(location.Element);
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		if (result)
		{
			this.UpdateBounds();
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// The flag is set and the collection created before the type check, so even an element that
	/// throws leaves the left side flagged as present. A TextLine argument is flattened: its main,
	/// right and left elements all land in this left collection.
	/// </summary>
	internal void AddLeftElement(FlowElement element)
	{
		this.hasLeftElements = true;
		if (this.leftElements == null)
		{
			this.leftElements = new SegmentCollection();
		}
		if (element is ImageElement)
		{
			((ElementList)this.leftElements).Add(element);
		}
		else if (element is TextLine)
		{
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.Count; i++)
			{
				((ElementList)this.leftElements).Add(line[i]);
			}
			if (line.hasRightElements)
			{
				for (int j = 0; j < line.rightElements.Count; j++)
				{
					((ElementList)this.leftElements).Add(line.rightElements[j]);
				}
			}
			if (line.hasLeftElements)
			{
				for (int k = 0; k < line.leftElements.Count; k++)
				{
					((ElementList)this.leftElements).Add(line.leftElements[k]);
				}
			}
		}
		else
		{
			// Only ImageElement and TextLine are accepted here.
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 15));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddLeftElement for the right side, flattening a TextLine's main and both side
	/// collections into rightElements.
	/// </summary>
	internal void AddRightElement(FlowElement element)
	{
		this.hasRightElements = true;
		if (this.rightElements == null)
		{
			this.rightElements = new SegmentCollection();
		}
		if (element is ImageElement)
		{
			((ElementList)this.rightElements).Add(element);
		}
		else if (element is TextLine)
		{
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.Count; i++)
			{
				((ElementList)this.rightElements).Add(line[i]);
			}
			if (line.hasRightElements)
			{
				for (int j = 0; j < line.rightElements.Count; j++)
				{
					((ElementList)this.rightElements).Add(line.rightElements[j]);
				}
			}
			if (line.hasLeftElements)
			{
				for (int k = 0; k < line.leftElements.Count; k++)
				{
					((ElementList)this.rightElements).Add(line.leftElements[k]);
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 7));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Example: base bounds X=10, Y=20, W=100, H=12, and a left element at X=5, Y=15, right edge
	/// 90. The height becomes 17 and Y becomes 15; the width becomes 105 and X becomes 5. A right
	/// element with bottom 40 then meets a bottom of 32, so the height grows to 25.
	/// </summary>
	private void UpdateBounds()
	{
		this.bounds = base.Bounds;
		if (this.hasLeftElements)
		{
			for (int index = 0; index < this.leftElements.Count; index++)
			{
				if (this.bounds.Top > this.leftElements[index].Bounds.Top)
				{
					// The height is grown before Y moves because the increase is measured from the
					// old Top; assigning Y first would add nothing. The same holds for Width and X
					// below.
					this.bounds.Height += this.bounds.Top - this.leftElements[index].Bounds.Top;
					this.bounds.Y = this.leftElements[index].Bounds.Y;
				}
				if (this.bounds.Left > this.leftElements[index].Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.leftElements[index].Bounds.Left;
					this.bounds.X = this.leftElements[index].Bounds.X;
				}
				if (this.bounds.Right < this.leftElements[index].Bounds.Right)
				{
					this.bounds.Width += this.leftElements[index].Bounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasRightElements)
		{
			for (int index2 = 0; index2 < this.rightElements.Count; index2++)
			{
				// Right elements only push the bottom down and widen the sides; they never raise
				// the top.
				if (this.bounds.Bottom < this.rightElements[index2].Bounds.Bottom)
				{
					this.bounds.Height += this.rightElements[index2].Bounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > this.rightElements[index2].Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.rightElements[index2].Bounds.Left;
					this.bounds.X = this.rightElements[index2].Bounds.X;
				}
				if (this.bounds.Right < this.rightElements[index2].Bounds.Right)
				{
					this.bounds.Width += this.rightElements[index2].Bounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts the characters of main elements whose Style flags include Regular, Bold or Italic,
	/// and turns each count into a share of all characters. Any share above the threshold is ORed
	/// into the style, so several flags can be set. Example: 10 characters with 8 bold gives 0.8,
	/// so the style is Bold. With 6 bold and 4 italic, no share passes 0.7, so the style is Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int totalLength = 0;
		for (int index = 0; index < this.Count; index++)
		{
			if ((this[index].Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += this[index].Text.Length;
			}
			if ((this[index].Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += this[index].Text.Length;
			}
			if ((this[index].Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += this[index].Text.Length;
			}
			totalLength += this[index].Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Only main elements are counted; side collections do not affect the style.
			array[i] /= totalLength;
		}
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			if (array[i] > TextLine.styleThreshold)
			{
				switch (i)
				{
				case 0:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the cached rectangle, which includes the side collections, not base.Bounds.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	/// <summary>
	/// Returns an empty list for an empty line. A run of segments that continue from one another
	/// ends up as one object, the last of the run, whose Text holds the run's texts and gaps joined
	/// together. Its PaddingLength grows by the number of gap characters inserted. Fragments pass
	/// through unchanged and close any open run. The offset is shared by reference across every
	/// GetSpacing call.
	/// </summary>
	internal ArrayList BuildSegments(bool flag, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList arrayList = new ArrayList();
		if (this.IsEmpty())
		{
			return arrayList;
		}
		ArrayList items = this.CollectSegments(flag);
		StringBuilder stringBuilder = new StringBuilder(this.Count);
		TextSegment current = null;
		TextSegment previous = null;
		int padding = 0;
		float offset = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextSegment item = items[index] as TextSegment;
			if (item != null)
			{
				// Leading spacing measured from startX is added only when the first sorted item is
				// a segment.
				if (index == 0)
				{
					string leading = item.GetSpacing(startX, spaceWidth, ref offset);
					if (leading.Length > 0)
					{
						item.Text = leading + item.Text;
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text);
					string spacing = item.GetSpacing(current.X + current.Size.Width, spaceWidth, ref offset);
					padding += spacing.Length;
					if (spacing.Length > 0)
					{
						stringBuilder.Append(spacing);
					}
					// Starts a new run when the item does not continue from the current one; the
					// builder and padding reset so the next run starts clean.
					if (!item.ContinuesFrom(current))
					{
						current.Text = stringBuilder.ToString();
						current.PaddingLength = current.PaddingLength + padding;
						stringBuilder.Length = 0;
						padding = 0;
						// Superscript and subscript segments take the baseline of the item that
						// follows them.
						if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Baseline = item.Baseline;
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				TextFragment fragment = items[index] as TextFragment;
				if (fragment != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text);
						// In Accuracy mode, the gap between right edges is measured in character
						// widths. Example: a ratio of 2.7 gives 2 plus 1 for the 0.7 remainder, so
						// 3 spaces; 2.5 gives 2 spaces; 0.5 gives none.
						if (mode == RecognitionMode.Accuracy)
						{
							StringBuilder spaces = new StringBuilder();
							double ratio = (fragment.Bounds.Right - current.Bounds.Right) / current.CharWidth;
							if (ratio > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.Text = stringBuilder.ToString();
						current.PaddingLength = current.PaddingLength + padding;
						if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.Baseline = item.Baseline;
						}
						arrayList.Add(current);
					}
					// A fragment breaks the chain, so no segment before it can pair with one after
					// it.
					previous = null;
					current = null;
					arrayList.Add(fragment);
					stringBuilder.Length = 0;
					padding = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = item;
		}
		// Writes out the last open run; the builder still holds the text of the earlier segments
		// in that run.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string spacing = previous.GetSpacing(current.X + current.Size.Width, spaceWidth, ref offset);
				if (spacing == PdfNamedAction.DecodeString("", 8))
				{
					padding++;
				}
				current.PaddingLength = current.PaddingLength + padding;
				current.Text = stringBuilder.ToString() + spacing + current.Text;
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Wraps every image as a TextSegment, using a superscript state for the left side, subscript
	/// for the right and regular for the main run. Fragments are kept as they are and other
	/// elements are dropped. The list is sorted with the shared comparer.
	/// </summary>
	private ArrayList CollectSegments(bool flag)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasLeftElements)
		{
			foreach (ElementLocation location in this.leftElements)
			{
				ImageElement image = location.Element as ImageElement;
				if (image != null)
				{
					arrayList.Add(new TextSegment(image, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasRightElements)
		{
			foreach (ElementLocation location2 in this.rightElements)
			{
				ImageElement image2 = location2.Element as ImageElement;
				if (image2 != null)
				{
					arrayList.Add(new TextSegment(image2, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementLocation location3 in this)
		{
			ImageElement image3 = location3.Element as ImageElement;
			if (image3 != null)
			{
				arrayList.Add(new TextSegment(image3, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				TextFragment item = location3.Element as TextFragment;
				if (item != null)
				{
					arrayList.Add(item);
				}
			}
		}
		arrayList.Sort(TextLine.segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Holds only side elements, right before left; main elements are never included, and the
	/// selection is empty when neither side exists.
	/// </summary>
	internal ElementSelection ElementWrappers
	{
		get
		{
			ElementSelection selection = new ElementSelection();
			if (this.hasRightElements)
			{
				foreach (ElementLocation location in this.rightElements)
				{
					selection.Add(location);
				}
			}
			if (this.hasLeftElements)
			{
				foreach (ElementLocation location2 in this.leftElements)
				{
					selection.Add(location2);
				}
			}
			return selection;
		}
	}

	/// <summary>
	/// With side elements present, all three groups are sorted together by ElementUtil.SortElements
	/// before their texts are joined, so side text falls into position order; otherwise the base
	/// text is used.
	/// </summary>
	internal override string Text
	{
		get
		{
			string result = null;
			if (this.hasRightElements || this.hasLeftElements)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.Count; i++)
				{
					arrayList.Add(this[i]);
				}
				if (this.hasRightElements)
				{
					for (int j = 0; j < this.rightElements.Count; j++)
					{
						arrayList.Add(this.rightElements[j]);
					}
				}
				if (this.hasLeftElements)
				{
					for (int k = 0; k < this.leftElements.Count; k++)
					{
						arrayList.Add(this.leftElements[k]);
					}
				}
				ElementUtil.SortElements(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int m = 0; m < arrayList.Count; m++)
				{
					stringBuilder.Append(((FlowElement)arrayList[m]).Text);
				}
				stringBuilder.Append(PdfNamedAction.DecodeString("", 1));
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text;
			}
			return result;
		}
	}

	/// <summary>
	/// Lazily computes the style and caches it until the next change resets it to Undefined.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				this.ComputeStyle();
			}
			return this.style;
		}
	}

	/// <summary>
	/// An empty main run falls back to the first right element, then the first left one, and throws
	/// when all three are empty.
	/// </summary>
	internal override PointF StartPoint
	{
		get
		{
			if (this.Count != 0)
			{
				return base.StartPoint;
			}
			if (this.hasRightElements)
			{
				return this.rightElements[0].StartPoint;
			}
			if (this.hasLeftElements)
			{
				return this.leftElements[0].StartPoint;
			}
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
		}
		set
		{
			// The same offset moves the main run and both sides, and the cached bounds are shifted
			// rather than rebuilt, since all contents move together.
			PointF pointF = new PointF(value.X - base.StartPoint.X, value.Y - base.StartPoint.Y);
			this.Translate(pointF);
			if (this.hasRightElements)
			{
				this.rightElements.Translate(pointF);
			}
			if (this.hasLeftElements)
			{
				this.leftElements.Translate(pointF);
			}
			this.bounds.X += pointF.X;
			this.bounds.Y += pointF.Y;
		}
	}

	internal bool HasRightElements
	{
		get
		{
			return this.hasRightElements;
		}
	}

	internal bool HasLeftElements
	{
		get
		{
			return this.hasLeftElements;
		}
	}

	/// <summary>
	/// Never cleared once set; guards every access to leftElements, which stays null until the
	/// first AddLeftElement.
	/// </summary>
	private bool hasLeftElements;

	private bool hasRightElements;

	private SegmentCollection leftElements;

	private SegmentCollection rightElements;

	/// <summary>
	/// Undefined marks the style as not yet computed for the current contents.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	/// <summary>
	/// The union of the base bounds and both side collections, kept current by UpdateBounds and the
	/// StartPoint setter.
	/// </summary>
	private RectangleF bounds;

	private static float styleThreshold;

	private static IComparer segmentComparer;
}
