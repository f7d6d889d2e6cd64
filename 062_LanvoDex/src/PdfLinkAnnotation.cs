/*
 * Represents one PDF link annotation and writes it as an object. The constructor parses internal
 * targets into a page index and a point. Write emits the bounds, then either that destination or
 * the external target as a hex string. PdfLinkTable may replace Destination before Write runs.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class PdfLinkAnnotation : PdfObject2
{
	private RectangleF bounds;

	private bool isInternal;

	private string target;

	private IndexedPoint destination;

	internal PdfLinkAnnotation(FontContext2 context, RectangleF rectangle, string linkTarget, bool internalLink) : base(context)
	{
		this.bounds = rectangle;
		// These defaults stay whenever parsing stops early: "3_100_200" yields page 3 at (100,
		// 200), while "3" sets page 3 and leaves both coordinates 0 because reading parts[1]
		// throws and the empty catch swallows it.
		int pageIndex = 0;
		float x = 0f;
		float y = 0f;
		if (internalLink)
		{
			string[] parts = linkTarget.Split(new char[]
			{
				'_'
			});
			try
			{
				pageIndex = int.Parse(parts[0]);
				x = float.Parse(parts[1]);
				y = float.Parse(parts[2]);
			}
			catch
			{
			}
			this.destination = new IndexedPoint(pageIndex, new PointF(x, y));
		}
		this.target = linkTarget;
		this.isInternal = internalLink;
	}

	public override void Write(CrossReferenceWriter writer)
	{
		int num = 13;
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		if (eyz.ᜀ() != null)
		{
			eyz.ᜀ().ᜀ(this);
			((PdfStreamWriter)writer).ᜀ(eyz.ᜀ());
		}
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteRectangle(PdfNamedAction.DecryptString("", num), this.bounds);
		if (!eyz.ᜄ().ᜂ())
		{
			writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		}
		// An internal link whose destination is null writes no destination entry, while an
		// external link always writes its target text.
		if (this.isInternal)
		{
			if (this.destination != null)
			{
				writer.WriteRaw(PdfNamedAction.DecryptString("", num));
				this.destination.WriteTo(writer);
			}
		}
		else
		{
			writer.WriteRaw(PdfNamedAction.DecryptString("", num));
			writer.WriteDelimiter();
			writer.WriteRaw(PdfNamedAction.DecryptString("", num));
			writer.WriteRaw(PdfNamedAction.DecryptString("", num));
			writer.WriteHexString(PdfNamedAction.DecryptString("", num), this.target);
			writer.WriteSeparator();
		}
		writer.WriteSeparator();
		writer.WriteXrefHeader();
	}

	internal IndexedPoint Destination
	{
		get
		{
			return this.destination;
		}
		set
		{
			this.destination = value;
		}
	}

	internal string Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}

	internal bool IsInternal
	{
		get
		{
			return this.isInternal;
		}
	}
}
