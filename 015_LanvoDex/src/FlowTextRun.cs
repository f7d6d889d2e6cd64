/*
 * Builds a run of text elements on one line, with optional separate lists of superscript and
 * subscript items, and turns it into text fragments for flow output. Constructors and Matches fill
 * the main list, while AddSuperscriptItems and AddSubscriptItems fill the side lists. Each change
 * calls UpdateBounds so runBounds covers the side lists, and resets fontStyle so Style recomputes
 * it lazily. SplitRuns uses CollectFragments to wrap and sort every container, then joins
 * consecutive fragments with gap text. Images split the output list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal partial class FlowTextRun : ElementList
{
	/// <summary>
	/// Copies each item of the list in order, recomputing the bounds after every addition.
	/// </summary>
	internal FlowTextRun(ElementList a)
	{
		int i = 0;
		for (; i < a.Count(); i++)
		{
			this.AddElement(a.ItemAt(i));
			this.UpdateBounds();
		}
		this.fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Takes the element out of each slot and releases the slot, so the line's slots are not reused
	/// afterwards.
	/// </summary>
	internal FlowTextRun(ElementLine a)
	{
		foreach (object obj in a)
		{
			ElementSlot elementSlot = (ElementSlot)obj;
			this.AddElement(elementSlot.Element());
			elementSlot.Release();
			this.UpdateBounds();
		}
		this.fontStyle = FontStyle.Undefined;
	}

	internal FlowTextRun(ArrayList a) : base(a)
	{
		this.UpdateBounds();
		this.fontStyle = FontStyle.Undefined;
	}

	internal FlowTextRun(ContainerElement a) : base((IFlowItem)a)
	{
		this.UpdateBounds();
		this.fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main items through the base class, then the superscript and subscript lists, each
	/// followed by a debug rectangle in its own pen.
	/// </summary>
	internal override void WriteContent(RenderContext2 a)
	{
		base.WriteContent(a);
		BoundsOverlay.Draw(a, this.Bounds(), BoundsOverlay.RunPen);
		if (this.hasSuperscripts)
		{
			((IFlowItem)this.superscriptItems).Draw(a);
			BoundsOverlay.Draw(a, this.superscriptItems.Bounds(), BoundsOverlay.SuperscriptPen);
		}
		if (this.hasSubscripts)
		{
			((IFlowItem)this.subscriptItems).Draw(a);
			BoundsOverlay.Draw(a, this.subscriptItems.Bounds(), BoundsOverlay.SubscriptPen);
		}
	}

	/// <summary>
	/// Merges another item into this run and returns whether its type was handled. A run
	/// contributes its main items and both of its side lists. An ElementList or AlignmentLayout
	/// contributes the element of each slot. Containers and images go to base.Matches and still
	/// count as handled. An unhandled type returns false and leaves bounds and style untouched.
	/// </summary>
	internal override bool Matches(IFlowItem A_0)
	{
		bool flag = true;
		if (A_0 is ContainerElement || A_0 is ImageElement)
		{
			base.Matches(A_0);
		}
		else
		{
			FlowTextRun flowTextRun = A_0 as FlowTextRun;
			if (flowTextRun != null)
			{
				for (int i = 0; i < flowTextRun.Count(); i++)
				{
					this.AddElement(flowTextRun.ItemAt(i));
				}
				if (flowTextRun.hasSuperscripts)
				{
					for (int j = 0; j < flowTextRun.superscriptItems.Count(); j++)
					{
						this.AddSuperscriptItems(flowTextRun.superscriptItems.ItemAt(j));
					}
				}
				if (flowTextRun.hasSubscripts)
				{
					for (int k = 0; k < flowTextRun.subscriptItems.Count(); k++)
					{
						this.AddSubscriptItems(flowTextRun.subscriptItems.ItemAt(k));
					}
				}
			}
			else
			{
				ElementList elementList = A_0 as ElementList;
				if (elementList != null)
				{
					foreach (ElementSlot elementSlot in elementList)
					{
						this.AddElement(elementSlot.Element());
					}
				}
				else
				{
					AlignmentLayout alignmentLayout = A_0 as AlignmentLayout;
					if (alignmentLayout != null)
					{
						foreach (ElementSlot elementSlot2 in alignmentLayout)
						{
							this.AddElement(elementSlot2.Element());
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			this.UpdateBounds();
			this.fontStyle = FontStyle.Undefined;
		}
		return flag;
	}

	/// <summary>
	/// Adds items to the subscript list, creating it on first use. A container is added as is. A
	/// run is flattened: its main, superscript and subscript items all go into this run's subscript
	/// list. Any other type throws, after hasSubscripts has already been set.
	/// </summary>
	internal void AddSubscriptItems(IFlowItem A_0)
	{
		this.hasSubscripts = true;
		if (this.subscriptItems == null)
		{
			this.subscriptItems = new ElementList();
		}
		if (A_0 is ContainerElement)
		{
			this.subscriptItems.AddElement(A_0);
		}
		else
		{
			FlowTextRun flowTextRun = A_0 as FlowTextRun;
			if (flowTextRun == null)
			{
				throw new InvalidOperationException("NotSupported");
			}
			for (int i = 0; i < flowTextRun.Count(); i++)
			{
				this.subscriptItems.AddElement(flowTextRun.ItemAt(i));
			}
			if (flowTextRun.hasSuperscripts)
			{
				for (int j = 0; j < flowTextRun.superscriptItems.Count(); j++)
				{
					this.subscriptItems.AddElement(flowTextRun.superscriptItems.ItemAt(j));
				}
			}
			if (flowTextRun.hasSubscripts)
			{
				for (int k = 0; k < flowTextRun.subscriptItems.Count(); k++)
				{
					this.subscriptItems.AddElement(flowTextRun.subscriptItems.ItemAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSubscriptItems for the superscript list, flattening all three lists of a given
	/// run into it.
	/// </summary>
	internal void AddSuperscriptItems(IFlowItem A_0)
	{
		this.hasSuperscripts = true;
		if (this.superscriptItems == null)
		{
			this.superscriptItems = new ElementList();
		}
		if (A_0 is ContainerElement)
		{
			this.superscriptItems.AddElement(A_0);
		}
		else
		{
			FlowTextRun flowTextRun = A_0 as FlowTextRun;
			if (flowTextRun == null)
			{
				throw new InvalidOperationException("NotSupported");
			}
			for (int i = 0; i < flowTextRun.Count(); i++)
			{
				this.superscriptItems.AddElement(flowTextRun.ItemAt(i));
			}
			if (flowTextRun.hasSuperscripts)
			{
				for (int j = 0; j < flowTextRun.superscriptItems.Count(); j++)
				{
					this.superscriptItems.AddElement(flowTextRun.superscriptItems.ItemAt(j));
				}
			}
			if (flowTextRun.hasSubscripts)
			{
				for (int k = 0; k < flowTextRun.subscriptItems.Count(); k++)
				{
					this.superscriptItems.AddElement(flowTextRun.subscriptItems.ItemAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts runBounds from RectFactory.Create and widens it only over the side lists. Subscripts
	/// can move the top up and push the left and right edges out. Superscripts can push the bottom
	/// down and the edges out. For example, a rectangle with Left 50 and Width 100 (Right 150) and
	/// an item with Left 40 becomes X 40 and Width 110, so Right stays at 150.
	/// </summary>
	private void UpdateBounds()
	{
		base.ResetState();
		this.runBounds = RectFactory.Create();
		if (this.hasSubscripts)
		{
			for (int i = 0; i < this.subscriptItems.Count(); i++)
			{
				if (this.runBounds.Top > this.subscriptItems.ItemAt(i).Bounds().Top)
				{
					this.runBounds.Height += this.runBounds.Top - this.subscriptItems.ItemAt(i).Bounds().Top;
					this.runBounds.Y = this.subscriptItems.ItemAt(i).Bounds().Y;
				}
				if (this.runBounds.Left > this.subscriptItems.ItemAt(i).Bounds().Left)
				{
					this.runBounds.Width += this.runBounds.Left - this.subscriptItems.ItemAt(i).Bounds().Left;
					this.runBounds.X = this.subscriptItems.ItemAt(i).Bounds().X;
				}
				if (this.runBounds.Right < this.subscriptItems.ItemAt(i).Bounds().Right)
				{
					this.runBounds.Width += this.subscriptItems.ItemAt(i).Bounds().Right - this.runBounds.Right;
				}
			}
		}
		if (this.hasSuperscripts)
		{
			for (int j = 0; j < this.superscriptItems.Count(); j++)
			{
				if (this.runBounds.Bottom < this.superscriptItems.ItemAt(j).Bounds().Bottom)
				{
					this.runBounds.Height += this.superscriptItems.ItemAt(j).Bounds().Bottom - this.runBounds.Bottom;
				}
				if (this.runBounds.Left > this.superscriptItems.ItemAt(j).Bounds().Left)
				{
					this.runBounds.Width += this.runBounds.Left - this.superscriptItems.ItemAt(j).Bounds().Left;
					this.runBounds.X = this.superscriptItems.ItemAt(j).Bounds().X;
				}
				if (this.runBounds.Right < this.superscriptItems.ItemAt(j).Bounds().Right)
				{
					this.runBounds.Width += this.superscriptItems.ItemAt(j).Bounds().Right - this.runBounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Totals the text length of items per style bit and divides by the total length. Each share
	/// above styleThreshold (0.7) is ORed into fontStyle. For example, 8 bold characters out of 10
	/// give 0.8, so Bold is set. If no share passes, the result is Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] array = new float[3];
		int num = 0;
		int num2 = 0;
		while (num2 < this.Count())
		{
			if ((this.ItemAt(num2).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				array[0] += this.ItemAt(num2).Text().Length;
			}
			if ((this.ItemAt(num2).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				array[1] += this.ItemAt(num2).Text().Length;
			}
			if ((this.ItemAt(num2).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				array[2] += this.ItemAt(num2).Text().Length;
			}
			num += this.ItemAt(num2).Text().Length;
			num2++;
		}
		for (int i = 0; i < 3; i++)
		{
			array[i] /= num;
		}
		bool flag = false;
		int n = 0;
		while (n < 3)
		{
			if (array[n] > FlowTextRun.styleThreshold)
			{
				if (n == 0)
				{
					this.fontStyle |= FontStyle.Regular;
					flag = true;
				}
				else if (n == 1)
				{
					this.fontStyle |= FontStyle.Bold;
					flag = true;
				}
				else
				{
					this.fontStyle |= FontStyle.Italic;
					flag = true;
				}
			}
			n++;
		}
		if (!flag)
		{
			this.fontStyle = FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the rectangle kept by UpdateBounds and Offset, not a union of the main items.
	/// </summary>
	internal override RectangleF Bounds()
	{
		return this.runBounds;
	}

	/// <summary>
	/// Returns an empty list when nested groups exist. Otherwise it walks the sorted fragments,
	/// keeping the pending one in current. Its text plus the gap text to the next fragment builds
	/// up in the builder, and num counts the inserted gap characters. When the next fragment does
	/// not continue current, current gets the built text, its offset moves by num, and it is added.
	/// num2 carries state between GetGapText calls.
	/// </summary>
	internal ArrayList SplitRuns(bool A_0, RecognitionMode A_1, float A_2, float A_3)
	{
		ArrayList result = new ArrayList();
		if (this.HasNestedGroups())
		{
			return result;
		}
		ArrayList arrayList = this.CollectFragments(A_0);
		StringBuilder stringBuilder = new StringBuilder(this.Count());
		TextFragment current = null;
		TextFragment previous = null;
		int num = 0;
		float num2 = 0f;
		for (int num3 = 0; num3 < arrayList.Count; num3++)
		{
			TextFragment fragment = arrayList[num3] as TextFragment;
			if (fragment == null)
			{
				ImageElement imageElement = arrayList[num3] as ImageElement;
				if (imageElement != null)
				{
					// An image closes the pending fragment. When the mode equals the enum default,
					// spaces are padded to cover the distance to the image's right edge: ratio =
					// gap / spaceWidth. For example, 25 / 10 = 2.5 gives 2 spaces, and 27 / 10 =
					// 2.7 gives 3, because a fraction above 0.6 rounds up.
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						if (A_1 == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = imageElement.Bounds().Right - current.GetBounds().Right;
							float spaceWidth = current.GetSpaceWidth();
							double ratio = gap / spaceWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetOffset(current.GetOffset() + num);
						if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(fragment.GetAnchor());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(imageElement);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			else
			{
				// Only the first fragment gets leading gap text, measured from the start position
				// A_2.
				if (num3 == 0)
				{
					string text = fragment.GetGapText(A_2, A_3, ref num2);
					if (text.Length > 0)
					{
						fragment.SetText(text + fragment.GetText());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.GetText());
					string gapText = fragment.GetGapText(current.GetX() + current.GetSize().Width, A_3, ref num2);
					num += gapText.Length;
					if (gapText.Length > 0)
					{
						stringBuilder.Append(gapText);
					}
					if (!fragment.Continues(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetOffset(current.GetOffset() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(fragment.GetAnchor());
						}
						result.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = fragment;
		}
		// Flushes the last fragment. If text was built up, the builder, the gap text from previous
		// and the fragment's own text are concatenated.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string w = previous.GetGapText(current.GetX() + current.GetSize().Width, A_3, ref num2);
				if (w == PdfNamedAction.b("", 9))
				{
					num++;
				}
				current.SetOffset(current.GetOffset() + num);
				current.SetText(string.Concat(stringBuilder.ToString(), w, current.GetText()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Wraps every container from the side lists and the main list in a TextFragment with a state
	/// tag. Images are kept, other elements are dropped, and the list is sorted with
	/// fragmentComparer. Fragments from the side lists carry a non-Regular state, which SplitRuns
	/// checks to set an anchor.
	/// </summary>
	private ArrayList CollectFragments(bool A_0)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasSubscripts)
		{
			foreach (object obj in this.subscriptItems)
			{
				ElementSlot elementSlot = (ElementSlot)obj;
				ContainerElement containerElement;
				if ((containerElement = (elementSlot.Element() as ContainerElement)) != null)
				{
					arrayList.Add(new TextFragment(containerElement, A_0, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSuperscripts)
		{
			foreach (object obj2 in this.superscriptItems)
			{
				ElementSlot elementSlot2 = (ElementSlot)obj2;
				ContainerElement containerElement2;
				if ((containerElement2 = (elementSlot2.Element() as ContainerElement)) != null)
				{
					arrayList.Add(new TextFragment(containerElement2, A_0, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (object obj3 in this)
		{
			ElementSlot elementSlot3 = (ElementSlot)obj3;
			ContainerElement containerElement3;
			if ((containerElement3 = (elementSlot3.Element() as ContainerElement)) != null)
			{
				arrayList.Add(new TextFragment(containerElement3, A_0, SuperscriptStateEnum.Regular));
			}
			else
			{
				ImageElement imageElement;
				if ((imageElement = (elementSlot3.Element() as ImageElement)) != null)
				{
					arrayList.Add(imageElement);
				}
			}
		}
		arrayList.Sort(FlowTextRun.fragmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Collects only the superscript and subscript slots; the main items are not included.
	/// </summary>
	internal ElementLine RunItems()
	{
		ElementLine elementLine = new ElementLine();
		if (this.hasSuperscripts)
		{
			foreach (object obj in this.superscriptItems)
			{
				ElementSlot elementSlot = (ElementSlot)obj;
				elementLine.AddSlot(elementSlot);
			}
		}
		if (this.hasSubscripts)
		{
			foreach (object obj2 in this.subscriptItems)
			{
				ElementSlot elementSlot2 = (ElementSlot)obj2;
				elementLine.AddSlot(elementSlot2);
			}
		}
		return elementLine;
	}

	/// <summary>
	/// With side lists present, merges all three lists, sorts them by position, concatenates their
	/// text and ends with a newline. Otherwise it uses the base text.
	/// </summary>
	internal override string Text()
	{
		if (this.hasSuperscripts || this.hasSubscripts)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.Count(); i++)
			{
				arrayList.Add(this.ItemAt(i));
			}
			if (this.hasSuperscripts)
			{
				for (int j = 0; j < this.superscriptItems.Count(); j++)
				{
					arrayList.Add(this.superscriptItems.ItemAt(j));
				}
			}
			if (this.hasSubscripts)
			{
				for (int k = 0; k < this.subscriptItems.Count(); k++)
				{
					arrayList.Add(this.subscriptItems.ItemAt(k));
				}
			}
			ElementUtil.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int m = 0; m < arrayList.Count; m++)
			{
				stringBuilder.Append(((IFlowItem)arrayList[m]).Text());
			}
			stringBuilder.Append(Environment.NewLine);
			string text = stringBuilder.ToString();
			return text;
		}
		return base.Text();
	}

	internal RectangleF ContentBounds()
	{
		return base.GetFirstBounds();
	}

	/// <summary>
	/// Computed on first request after any change, since every mutation resets fontStyle to
	/// Undefined.
	/// </summary>
	internal override FontStyle Style()
	{
		if (this.fontStyle == FontStyle.Undefined)
		{
			this.ComputeStyle();
		}
		return this.fontStyle;
	}

	/// <summary>
	/// Falls back to the first superscript item, then the first subscript item, when the main list
	/// is empty, and throws if all lists are empty.
	/// </summary>
	internal override PointF Location()
	{
		if (this.Count() != 0)
		{
			return base.Location();
		}
		if (this.hasSuperscripts)
		{
			return this.superscriptItems.ItemAt(0).Location();
		}
		if (this.hasSubscripts)
		{
			return this.subscriptItems.ItemAt(0).Location();
		}
		throw new InvalidOperationException("InvokedPropertyUnavailable_Top");
	}

	/// <summary>
	/// Computes the delta from the main list's location to the target point, then applies it to all
	/// three lists and to runBounds so the cached bounds stay in step without a recompute.
	/// </summary>
	internal override void Offset(PointF A_0)
	{
		float x = A_0.X - base.Location().X;
		PointF pointF = base.Location();
		PointF pointF2 = new PointF(x, A_0.Y - pointF.Y);
		this.Translate(pointF2);
		if (this.hasSuperscripts)
		{
			this.superscriptItems.Translate(pointF2);
		}
		if (this.hasSubscripts)
		{
			this.subscriptItems.Translate(pointF2);
		}
		this.runBounds.X += pointF2.X;
		this.runBounds.Y += pointF2.Y;
	}

	internal bool HasSuperscripts()
	{
		return this.hasSuperscripts;
	}

	internal bool HasSubscripts()
	{
		return this.hasSubscripts;
	}

	/// <summary>
	/// styleThreshold is the minimum character share ComputeStyle needs to claim a style, and
	/// fragmentComparer orders the fragments in CollectFragments.
	/// </summary>
	static FlowTextRun()
	{
		FlowTextRun.styleThreshold = 0.7f;
		FlowTextRun.fragmentComparer = TextFragment.CreateComparer();
	}
}
