/*
 * Turns a visited FallbackStringSource into a String-typed PdfObject built from that source's
 * value and hands it to Target.ᜀ().ᜀ, then lets the base writer continue. The constructor fills
 * ghh and ghg from the ASCII bytes of PdfNamedAction.b results under key 14, and passes one
 * FallbackStringSource to ᜀ.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class FallbackActionWriter : FontWriterBase
{
	private ObjectContainer target;

	public FallbackActionWriter(DocumentContext2 context, FontWriterBase parent)
		: base(context, parent)
	{
		byte key = 14;
		ghh = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("þԠӧ", key))
		};
		ghg = new byte[3][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("þԠӲ", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("þԠӮ", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("þԠӲ", key))
		};
		ᜀ(new ActionItem[1]
		{
			new FallbackStringSource(context, this)
		});
	}

	public ObjectContainer Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public override void Reset()
	{
		// Target gets a new container before the base reset runs.
		target = new ObjectContainer();
		base.Reset();
	}

	protected override void SetDepth(int depth)
	{
		base.SetDepth(depth);
	}

	public override void Visit(object item)
	{
		FallbackStringSource source = item as FallbackStringSource;
		if (source != null)
		{
			PdfObject pdfObject = new PdfObject();
			pdfObject.ᜀ(source.ᜀ());
			pdfObject.ᜀ(ObjectTypeEnum.String);
			Target.ᜀ().ᜀ(pdfObject);
		}
		// Runs for every item, whether or not it was a FallbackStringSource.
		base.Visit(item);
	}
}
