/*
 * Turns a visited StringSource into a String-typed PdfObject built from that source's value and
 * hands it to Target.ᜀ().ᜀ, then lets the base writer continue. It matches FallbackActionWriter
 * except that it uses key 1 for the PdfNamedAction.b calls and a StringSource item.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class NamedActionWriter : FontWriterBase
{
	private ObjectContainer target;

	public NamedActionWriter(DocumentContext2 context, FontWriterBase parent)
		: base(context, parent)
	{
		byte key = 1;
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
			new StringSource(context, this)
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
		StringSource source = item as StringSource;
		if (source != null)
		{
			PdfObject pdfObject = new PdfObject();
			pdfObject.ᜀ(source.ᜀ());
			pdfObject.ᜀ(ObjectTypeEnum.String);
			Target.ᜀ().ᜀ(pdfObject);
		}
		base.Visit(item);
	}
}
