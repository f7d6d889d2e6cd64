/*
 * Builds text for a position from the context's line fragments, taken widest first, and uses the
 * context's fallback renderer for negative positions, for zero without a zero-width fragment, and
 * when a fragment would repeat more than three times.
 */
using System.Collections.Generic;

internal class LineTextRenderer : LineList
{
	public LineTextRenderer(ConverterContext context)
		: base(context)
	{
	}

	public override string GetText(int position)
	{
		if (position < 0)
		{
			return GetContext().GetFallback().Render(position);
		}

		// Sorts the shared fragment list in place, widest first, on every call.
		GetContext().GetFragments().Sort((a, b) => a.GetWidth().CompareTo(b.GetWidth()) * -1);
		if (position == 0)
		{
			// After the descending sort the last fragment is the narrowest, so only a zero-width
			// fragment there can stand for position zero.
			if (GetContext().GetFragments()[GetContext().GetFragments().Count - 1].GetWidth() != 0)
			{
				return GetContext().GetFallback().Render(position);
			}

			return GetContext().GetFragments()[GetContext().GetFragments().Count - 1].GetText();
		}

		var sb = new System.Text.StringBuilder();
		IEnumerator<ConverterContext.LineFragment> it = GetContext().GetFragments().GetEnumerator();
		var remaining = position;
		while (remaining > 0 && it.MoveNext())
		{
			// Greedy split, for example widths 10 and 1 at position 23: 23 / 10 gives 10 twice,
			// leaving 3, then 3 / 1 gives 1 three times, leaving 0.
			var count = remaining / it.Current.GetWidth();
			if (count > 3)
			{
				return GetContext().GetFallback().Render(position);
			}

			while (count > 0)
			{
				sb.Append(it.Current.GetText());
				remaining -= it.Current.GetWidth();
				count--;
			}
		}

		return sb.ToString();
	}
}
