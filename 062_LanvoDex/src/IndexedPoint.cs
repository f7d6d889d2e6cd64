/*
 * Pairs a mutable integer index with a point location. WriteTo formats both with PdfStreamWriter
 * and writes them through a format string decoded at run time.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class IndexedPoint
{
	internal IndexedPoint(int index, PointF location)
	{
		this.index = index;
		this.location = location;
	}

	internal void WriteTo(PdfFileStreamWriter writer)
	{
		writer.WriteFormat(PdfNamedAction.DecryptString("/Insert", 0), PdfStreamWriter.FormatInteger(this.index), PdfStreamWriter.FormatPoint(this.location));
	}

	internal int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	internal PointF Location
	{
		get
		{
			return this.location;
		}
		set
		{
			this.location = value;
		}
	}

	private int index;

	private PointF location;
}
