/*
 * Holds one chart point's index and style object, plus a series style that Attributes creates on
 * first request and then keeps reusing.
 */
using System;

internal class ChartDataPoint
{
	internal sprỺ Style()
	{
		return this.style;
	}

	internal void Style(sprỺ value)
	{
		this.style = value;
	}

	internal SeriesStyle Attributes()
	{
		// Lazy creation means callers never get null here.
		if (this.attributes == null)
		{
			this.attributes = new SeriesStyle();
		}
		return this.attributes;
	}

	internal int Index()
	{
		return this.index;
	}

	internal void Index(int value)
	{
		this.index = value;
	}

	private SeriesStyle attributes;

	private sprỺ style;

	private int index;
}
