using System;

/// <summary>
/// Text and ranges of a document part.
/// </summary>
internal class DocumentPartInfo
{
	/// <summary>
	/// Text.
	/// </summary>
	private string text;
	/// <summary>
	/// Start.
	/// </summary>
	private int start;
	/// <summary>
	/// Length.
	/// </summary>
	private int length;
	/// <summary>
	/// Whether a range is set.
	/// </summary>
	private bool hasRange;

	/// <summary>
	/// Marker.
	/// </summary>
	private int marker;
	/// <summary>
	/// Range start.
	/// </summary>
	private int rangeStart = -1;
	/// <summary>
	/// Range end.
	/// </summary>
	private int rangeEnd = -1;

	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentPartInfo"/> class.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="start">Start.</param>
	/// <param name="length">Length.</param>
	/// <param name="hasRange">Whether a range is given.</param>
	/// <param name="c">Range start.</param>
	/// <param name="d">Range end, exclusive.</param>
	internal DocumentPartInfo(string text, int start, int length, 
				bool hasRange, int c, int d)
	{
		this.text = text;
		this.start = start;
		this.length = length;

		if (hasRange)
		{
			this.hasRange = hasRange;
			rangeStart = c;
			rangeEnd = d -1;
		}
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	internal string GetText()
	{
		return text;
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	internal void SetText(string value)
	{
		text = value;
	}

	/// <summary>
	/// Gets the length.
	/// </summary>
	internal int GetLength()
	{
		return length;
	}

	/// <summary>
	/// Sets the length.
	/// </summary>
	internal void SetLength(int value)
	{
		length = value;
	}

	/// <summary>
	/// Gets the start.
	/// </summary>
	internal int GetStart()
	{
		return start;
	}

	/// <summary>
	/// Sets the start.
	/// </summary>
	internal void SetStart(int value)
	{
		start = value;
	}

	/// <summary>
	/// Gets a value indicating whether a range is set.
	/// </summary>
	internal bool HasRange()
	{
		return hasRange;
	}

	/// <summary>
	/// Gets the range start.
	/// </summary>
	internal int GetRangeStart()
	{
		return rangeStart;
	}

	/// <summary>
	/// Sets the range start.
	/// </summary>
	internal void SetRangeStart(int value)
	{
		rangeStart = value;
	}

	/// <summary>
	/// Gets the range end.
	/// </summary>
	internal int GetRangeEnd()
	{
		return rangeEnd;
	}

	/// <summary>
	/// Sets the range end.
	/// </summary>
	internal void SetRangeEnd(int value)
	{
		rangeEnd = value;
	}

	/// <summary>
	/// Gets the marker.
	/// </summary>
	internal int GetMarker()
	{
		return marker;
	}

	/// <summary>
	/// Sets the marker.
	/// </summary>
	internal void SetMarker(int value)
	{
		marker = value;
	}

	/// <summary>
	/// Clone this instance.
	/// </summary>
	/// <returns></returns>
	internal DocumentPartInfo Clone()
	{
		DocumentPartInfo info = (DocumentPartInfo)this.MemberwiseClone();

		return info;
	}
}
