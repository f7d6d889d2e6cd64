/*
 * Builds a PDF object that owns a PdfResources value and, from construction, two child items: a
 * PdfFunctionEntry and then a PdfImageEntry, passed to the base through hrq. AddEntry copies a
 * value from each image or function entry into the resources before the base records the entry.
 * Resources must therefore be set before such entries arrive, either by SetResources or by the
 * override below.
 */
using System.Text;

internal class PdfResourceDictionary : PdfObjectBase, IPdfObject
{
	PdfResources resources;

	public PdfResourceDictionary(PdfDocument document, PdfObjectBase parent)
		: base(document, parent)
	{
		int key = 4;

		base.hrx(true);

		// The single name in hrc and the six in hrb are the ASCII bytes of PdfNamedAction.b
		// output, all produced with the same key.
		base.hrc = new byte[][] { ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key)) };

		base.hrb = new byte[][] {
			ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key)),
			ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key)),
			ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key)),
			ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key)),
			ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key)),
			ASCIIEncoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("", key))
		};

		base.hrq(new PdfResourceItem[] { new PdfFunctionEntry(document, this), new PdfImageEntry(document, this) });
	}

	public PdfResources GetResources()
	{
		return this.resources;
	}

	public void SetResources(PdfResources value)
	{
		this.resources = value;
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		// A new PdfResources replaces any earlier one before the base runs, so a value given
		// through SetResources is dropped here.
		this.resources = new PdfResources();

		base.hrv();
	}

	protected override void SetCapacity(int capacity)
	{
		base.hrq(capacity);
	}

	public override void AddEntry(object entry)
	{
		PdfImageEntry image;
		PdfFunctionEntry function;

		if ((image = entry as PdfImageEntry) != null)
		{
			((PdfFunctionEntry)this.hrp()[0]).hrq(false);
			resources.xls().pku(image.__n98010bd9270f9b100b6214a2());
		}
		else if ((function = entry as PdfFunctionEntry) != null)
		{
			resources.xls().pku(function.aiik());
		}

		base.__n5feceb66ffc86f38d952786c(entry);
	}
}
