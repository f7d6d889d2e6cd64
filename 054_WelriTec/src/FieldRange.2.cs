/*
 * Locates a field in the document tree as start and end position pairs, then collects text spans
 * laid end to end, each tied to a tree position or an int value. Slice maps a character range over
 * the joined span text back to tree positions, using those per-span positions and the stored end
 * position. Text rebuilds the joined string on every call and refreshes the cached length that
 * Length and AddSpan share. Dispose drops the field and the span lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class FieldRange : IDisposable
{
	public FieldRange(Field field)
	{
		if (field == null)
		{
			throw new ArgumentNullException("");
		}
		this.field = field;
		// If the field's owner is not composite, both positions keep their default values.
		ICompositeObject owner = field.Owner as ICompositeObject;
		if (owner == null)
		{
			return;
		}
		int fieldIndex = owner.ChildObjects.IndexOf(field);
		int ownerIndex = -1;
		if (field.Owner.Owner != null)
		{
			ownerIndex = (field.Owner.Owner as ICompositeObject).ChildObjects.IndexOf(field.Owner);
		}
		// The outer index is -1 when the owner has no owner of its own.
		this.startPosition = new PositionPair(ownerIndex, fieldIndex);
		int endIndex = owner.ChildObjects.IndexOf(field.Range.mbp());
		int endOwnerIndex = -1;
		// The end position depends on the type of what field.Range.mbp() returns: for a
		// ParagraphBase it shares the start's outer index, for a Paragraph it uses field.End's
		// index within that paragraph's items.
		if (field.Range.mbp() is ParagraphBase)
		{
			endOwnerIndex = ownerIndex;
		}
		else if (field.Range.mbp() is Paragraph)
		{
			Paragraph paragraph = field.Range.mbp() as Paragraph;
			endIndex = paragraph.Items.IndexOf(field.End);
			endOwnerIndex = paragraph.Owner.ChildObjects.IndexOf(paragraph);
		}
		this.endPosition = new PositionPair(endOwnerIndex, endIndex);
	}

	public PositionPair EndPosition
	{
		get
		{
			return this.endPosition;
		}
		internal set
		{
			this.endPosition = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public string Text
	{
		get
		{
			StringBuilder builder = new StringBuilder();
			foreach (TextSpan span in this.spans)
			{
				builder.Append(span.sir);
			}
			this.cachedLength = builder.Length;
			return builder.ToString();
		}
	}

	public int Length
	{
		get
		{
			// int.MinValue marks a length that has not been computed yet.
			if (this.cachedLength == int.MinValue)
			{
				this.cachedLength = this.Text.Length;
			}
			return this.cachedLength;
		}
	}

	public PositionPair StartPosition
	{
		get
		{
			return this.startPosition;
		}
		internal set
		{
			this.startPosition = value;
		}
	}

	public void Dispose()
	{
		if (this.field != null)
		{
			this.field = null;
		}
		if (this.spans != null)
		{
			this.spans.Clear();
			this.spans = null;
		}
		if (this.spanValues != null)
		{
			this.spanValues.Clear();
			this.spanValues = null;
		}
	}

	public void AddSpan(string text, int value)
	{
		TextSpan span = default(TextSpan);
		span.sir = text;
		// Each span starts where the joined text currently ends and sip is its exclusive end:
		// adding "ab" then "cde" gives [0,2) and [2,5).
		span.siq = this.Text.Length;
		span.sip = span.siq + text.Length;
		this.spans.Add(span);
		this.spanValues.Add(value);
		this.cachedLength = span.sip;
	}

	public void AddSpan(string text, PositionPair position)
	{
		TextSpan span = default(TextSpan);
		span.sir = text;
		span.siq = this.Text.Length;
		span.sip = span.siq + text.Length;
		this.spans.Add(span);
		this.spanPositions.Add(position);
		this.cachedLength = span.sip;
	}

	public SliceResult Slice(TextSpan span)
	{
		return this.SliceAgainst(span, this);
	}

	/// <summary>
	/// Indexes spanPositions by span number, so every span must have been added through the
	/// PositionPair overload.
	/// </summary>
	internal SliceResult SliceAgainst(TextSpan span, FieldRange range)
	{
		if (span.sis())
		{
			return default(SliceResult);
		}
		SliceResult result = default(SliceResult);
		TextSpan target = span.sit();
		bool startFound = false;
		int startIndex = -1;
		int count = range.spans.Count;
		for (int i = 0; i < count; i++)
		{
			TextSpan current = range.spans[i];
			// The first span that contains the range start supplies the start position, moved by
			// the start's offset inside that span through sjf.
			if (!startFound && target.siq >= current.siq && target.siq < current.sip)
			{
				PositionPair start = range.spanPositions[i];
				start.sjf(target.siq - range.spans[i].siq);
				result.siz(start);
				startIndex = i;
				startFound = true;
			}
			// The end is taken from a span with siq < end <= sip, and only once a start has been
			// found.
			if (!startFound || target.sip <= current.siq || target.sip > current.sip)
			{
				continue;
			}
			if (i < count - 1 && target.sip < current.sip)
			{
				result.siy(range.spanPositions[i]);
			}
			else if (i < count - 1 && target.sip == current.sip)
			{
				// An end exactly on a span boundary maps to the next span's position: with spans
				// [0,2) and [2,5), range [0,2) ends at spanPositions[1].
				result.siy(range.spanPositions[i + 1]);
			}
			else if (startIndex != count - 1)
			{
				// For range [1,4) over the spans above, the end falls in the last span while the
				// start is in span 0, so the field's end position is used.
				result.siy(this.endPosition);
			}
			else
			{
				result.siy(result.siy());
			}
		}
		return result;
	}

	private Field field;

	private PositionPair startPosition;

	private PositionPair endPosition;

	private bool isVisible;

	internal List<TextSpan> spans = new List<TextSpan>();

	private List<int> spanValues = new List<int>();

	internal List<PositionPair> spanPositions = new List<PositionPair>();

	/// <summary>
	/// Holds int.MinValue until Text or AddSpan sets it.
	/// </summary>
	private int cachedLength = int.MinValue;
}
