/*
 * Represents a PDF resource for a rectangular region that carries either plain text or an indexed
 * point parsed from that text. With the flag set, the constructor splits the text on '_' into an
 * index and x, y coordinates. WriteTo writes the bounds, then either the text or the point.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class RegionEntry : PdfResource
{
	private RectangleF bounds;

	private bool hasIndex;

	private string text;

	private IndexedPoint point;

	internal RegionEntry(PdfPageContext context, RectangleF bounds, string text, bool hasIndex)
		: base(context)
	{
		this.bounds = bounds;
		int index = 0;
		float x = 0f;
		float y = 0f;
		if (hasIndex)
		{
			string[] parts = text.Split(new char[1] { '_' });
			// Parse errors are swallowed and the point is still built. For example, "3_2_x" keeps
			// index 3 and x 2 and leaves y at 0. A text with fewer than three parts leaves the
			// values read so far.
			try
			{
				index = int.Parse(parts[0]);
				x = float.Parse(parts[1]);
				y = float.Parse(parts[2]);
			}
			catch
			{
			}
			point = new IndexedPoint(index, new PointF(x, y));
		}
		this.text = text;
		this.hasIndex = hasIndex;
	}

	public override void WriteTo(PdfWriter writer)
	{
		int key = 2;
		writer.agnq(this);
		writer.aabh();
		// The owner's object is written only when present, after being handed this entry.
		if (resourceOwner.antq() != null)
		{
			resourceOwner.antq().__n4523540f1504cd17100c4835(this);
			writer.aabc(resourceOwner.antq());
		}
		writer.aabf(PdfNamedAction.b("", key));
		writer.aabf(PdfNamedAction.b("", key));
		writer.aabc(PdfNamedAction.b("", key), bounds);
		if (!resourceOwner.antj().ajtm())
		{
			writer.aabd(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
		}
		// Without the flag the text is written. With the flag, nothing is written here when point
		// is null.
		if (!hasIndex)
		{
			writer.aabf(PdfNamedAction.b("", key));
			writer.aabh();
			writer.aabf(PdfNamedAction.b("", key));
			writer.aabf(PdfNamedAction.b("", key));
			writer.aabf(PdfNamedAction.b("", key), text);
			writer.aabi();
		}
		else if (point != null)
		{
			writer.aabf(PdfNamedAction.b("", key));
			point.sgm((DataWriter2)writer);
		}
		writer.aabi();
		writer.agnr();
	}

	internal IndexedPoint Point()
	{
		return point;
	}

	internal void Point(IndexedPoint value)
	{
		point = value;
	}

	internal string Text()
	{
		return text;
	}

	internal void Text(string value)
	{
		text = value;
	}

	internal bool HasIndexFlag()
	{
		return hasIndex;
	}
}
