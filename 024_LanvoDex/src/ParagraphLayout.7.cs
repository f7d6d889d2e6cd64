/*
 * Collects page elements into a paragraph and derives line spacing and margin figures from the
 * vertical positions of its elements. TryArrange takes text blocks and measured elements directly.
 * It first tries to merge each one into an existing text block on the same line and otherwise
 * appends it. Paragraphs, text elements and other containers are unpacked and routed back through
 * TryArrange. VerticalDeltas feeds AverageGap and ComputedHeight, and ComputedHeight can fall back
 * on its parent paragraph's deltas through FindMatchingIndex.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphLayout : IElementContainer {
	/// <summary>
	/// Minimum overlap fraction an incoming element needs before it is tested for merging into an
	/// existing line.
	/// </summary>
	private static float overlapThreshold = 0.75f;
	private static float lineTolerance = 1.5f;

	internal override void Draw(Canvas A_0) {
		base.Draw(A_0);
		ElementRenderer.DrawOutline(A_0, Bounds(), ElementRenderer.OutlineColor);
	}
	internal override bool TryArrange(IElement A_0) {
		if (A_0 is FormattedTextBlock || A_0 is IMeasuredElement) {
			bool merged = false;
			// The overlap is checked in both argument orders, so either element covering the other
			// enough qualifies.
			if (GeometryHelper.OverlapRatio(A_0, this) >= overlapThreshold || GeometryHelper.OverlapRatio(this, A_0) >= overlapThreshold) {
				foreach (Fragment fragment in this) {
					PointF location = fragment.Element().Location();
					// A fragment matches only if both its location Y and its bounds Y match the
					// incoming element's, and the bounds check uses a tolerance of 1.5.
					if (!GeometryHelper.NearlyEqual(location.Y, A_0.Location().Y)) {
						continue;
					}
					RectangleF bounds = fragment.Element().Bounds();
					if (!GeometryHelper.NearlyEqual(bounds.Y, A_0.Bounds().Y, 1.5)) {
						continue;
					}
					// Only text blocks can absorb the element, and the break makes the first
					// matching block the only one used.
					FormattedTextBlock block = fragment.Element() as FormattedTextBlock;
					if (block == null) {
						continue;
					}
					((IElementContainer)block).TryArrange(A_0);
					merged = true;
					break;
				}
			}
			if (!merged) {
				base.TryArrange(A_0);
			}
			return true;
		}
		// Nested paragraphs are flattened by re-arranging each of their fragments individually.
		ParagraphLayout paragraph = A_0 as ParagraphLayout;
		if (paragraph != null) {
			foreach (Fragment fragment in paragraph) {
				TryArrange(fragment.Element());
			}
			return true;
		}
		ITextElement textElement = A_0 as ITextElement;
		if (textElement != null) {
			// Text elements are wrapped in a FormattedTextBlock, so they go through the merge path
			// above.
			FormattedTextBlock val = new FormattedTextBlock(textElement);
			TryArrange(val);
			return true;
		}
		IElementContainer container = A_0 as IElementContainer;
		if (container == null) {
			return false;
		}
		foreach (Fragment fragment in container) {
			TryArrange(fragment.Element());
		}
		return true;
	}
	internal override void ArrangeAll(ArrayList A_0) {
		foreach (IElement item in A_0) {
			TryArrange(item);
		}
	}

	internal float AverageGap()
	{
		double num = 0.0;
		// More than two elements are required, and the mean delta is divided by ReferenceSize,
		// e.g. Ys 10, 22, 34 give a mean of 12 before the division.
		if (ElementCount() > 2)
		{
			num = MathHelper.Average(VerticalDeltas());
			num /= ReferenceSize();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList GapsBetween(int A_0, int A_1)
	{
		if (A_0 >= 0)
		{
			if (A_1 <= ElementCount())
			{
				ArrayList arrayList = new ArrayList();
				// Gaps cover elements A_0 through A_1 − 1, so A_0=1 and A_1=4 give two gaps: Y2−Y1
				// and Y3−Y2.
				int num = A_1 - A_0 - 1;
				for (int i = 0; i < num; i++)
				{
					float num2 = ElementAt(i + A_0 + 1).Location().Y;
					PointF pointF = ElementAt(i + A_0).Location();
					double value = num2 - pointF.Y;
					arrayList.Add(value);
				}
				return arrayList;
			}
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("搀甂愄", 17) + ToString());
	}

	internal ArrayList VerticalDeltas()
	{
		double num = 0.0;
		ArrayList arrayList = new ArrayList();
		// Fewer than two elements yields an empty list.
		if (ElementCount() > 1)
		{
			PointF pointF = ElementAt(0).Location();
			num = pointF.Y;
			for (int i = 1; i < ElementCount(); i++)
			{
				double num2 = ElementAt(i).Location().Y;
				double value = num2 - num;
				arrayList.Add(value);
				num = num2;
			}
		}
		return arrayList;
	}

	internal int FindMatchingIndex(IElement A_0)
	{
		// The search starts at 1 and returns num − 1, so the result indexes the VerticalDeltas
		// entry ending at the element whose Y equals A_0's exactly. It returns −1 when none does.
		int num = 1;
		while (true)
		{
			if (num < ElementCount())
			{
				PointF pointF = ElementAt(num).Location();
				PointF pointF2 = A_0.Location();
				if (pointF.Y == pointF2.Y)
				{
					return num - 1;
				}
				num++;
				continue;
			}
			return -1;
		}
	}
		internal float ComputedHeight()
		{
			double num = 0.0;
			if (ElementCount() > 1)
			{
				num = MathHelper.Average(VerticalDeltas());
				// Rounds to the nearest half, e.g. 12.3 becomes 24.6, then 25, then 12.5, and the
				// int cast at the end gives 12.
				num *= 2.0;
				num = Math.Round(num);
				num /= 2.0;
			}
			else if (Parent() != null)
			{
				ParagraphLayout parent = Parent() as ParagraphLayout;
				if (parent != null)
				{
					ArrayList deltas = parent.VerticalDeltas();
					int index = parent.FindMatchingIndex(this);
					if (index <= -1)
					{
						num = parent.ComputedHeight();
					}
					else
					{
						num = (double)deltas[index];
					}
					// A parent spacing under 6 is replaced by this paragraph's own height when
					// that height exceeds it by more than 1.
					if (num < 6.0 && Bounds().Height - num > 1.0)
					{
						num = Bounds().Height;
					}
				}
			}
			// With one element and no spacing, the tallest child height plus 0.5 is used, and
			// measured children count as at least 1.
			if (num == 0.0 && ElementCount() == 1)
			{
				for (int i = 0; i < ElementAt(0).ChildCount(); i++)
				{
					IMeasuredElement measured = ElementAt(0).ChildAt(i) as IMeasuredElement;
					if (measured == null)
					{
						num = Math.Max(num, ElementAt(0).ChildAt(i).Bounds().Height + 0.5);
					}
					else
					{
						num = Math.Max(num, 1.0);
					}
				}
			}
			if (num == 0.0)
			{
				num = 12.0;
			}
			if (num < 0.0)
			{
				return 0;
			}
			return (int)num;
		}
        internal HorizontalAlignmentEnum Alignment()
		{
			return DefaultAlignment();
		}

		private HorizontalAlignmentEnum DefaultAlignment()
		{
			return HorizontalAlignmentEnum.Left;
		}
		private bool TryGetMargins(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
		{
			bool flag = true;
			A_0 = new ArrayList();
			A_1 = new ArrayList();
			A_2 = new ArrayList();
			for (int i = 0; i < ElementCount(); i++)
			{
				for (int j = 0; j < ElementAt(i).ChildCount(); j++)
				{
					// Any measured child leaves the flag false, so the method returns false with
					// empty lists.
					if (ElementAt(i).ChildAt(j) is IMeasuredElement)
					{
						flag = false;
						break;
					}
				}
			}
			if (!flag)
			{
				return flag;
			}
			flag = false;
			for (int i = 0; i < ElementCount(); i++)
			{
				A_0.Add(Math.Abs((double)ElementAt(i).Bounds().Left - (double)Bounds().Left));
				// Left offsets get one entry per element, while right and origin offsets skip the
				// last element unless it is the only one.
				if (i != ElementCount() - 1 || ElementCount() == 1)
				{
					A_2.Add(Math.Abs((double)ElementAt(i).Bounds().Right - (double)Bounds().Right));
					A_1.Add(Math.Abs((double)ElementAt(i).Origin().X - (double)Origin().X));
					flag = true;
				}
			}
			return flag;
		}
}
