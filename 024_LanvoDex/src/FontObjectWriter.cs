/*
 * Acts as a container pattern node for a font object and gathers what its child writers produce
 * into one FontDictionary. Each of its four children reports back through WriteObject. Each
 * child's result, except the resource writer's, is wrapped in a Type1ParsedObject dictionary entry
 * and added through Container.adeo().uew. The resource writer supplies an entry that is added
 * directly. Any other value goes to the base handler. The reset method gives it a fresh
 * FontDictionary and clears Data. ReadEntries starts the base matching at offset 0 once a suffix
 * matches there.
 */
using System.Text;

using LanvoDex.Actions;
internal class FontObjectWriter : ContainerBase, IObjectVisitor
{
	// Fields
	private byte[] rawData;
	private FontDictionary container;

	// Methods
	public FontObjectWriter(DocumentContext context)
		: base(context, null)
	{
		// Children are registered in this order: info, descriptor, program, resource. Each child
		// gets this writer as its owner, so its results come back through WriteObject.
		SetChildren(new PatternNode[] { 
				new FontInfoWriter(context, this), new FontDescriptorWriter(context, this), new FontProgramWriter(context, this), new ResourceObjectWriter(context, this)
		 });
		this.suffixes = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 10)) };
		this.prefixes = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 10)) };
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		this.Container = new FontDictionary();
		this.Data = null;
		base.ResetState();
	}

	public byte[] Data
	{
		get { return this.rawData; }
		set { this.rawData = value; }
	}

	/// <summary>
	/// Numbers matched at this level are not stored; matching only moves past them.
	/// </summary>
	protected override void EmitNumber(int position)
	{
		base.AdvanceCursor(position);
	}

	public override void WriteObject(object value)
	{
		ResourceObjectWriter resourceWriter;
		FontInfoWriter infoWriter;
		FontProgramWriter programWriter;
		FontDescriptorWriter descriptorWriter;
		// A descriptor writer adds two dictionary entries, from ufb and then ufd, and both use the
		// same key string.
		if ((descriptorWriter = value as FontDescriptorWriter) != null)
		{
			Type1ParsedObject entry = new Type1ParsedObject();
			entry.StringValue = LanvoDex.Actions.PdfNamedAction.b("", 6);
			entry.ObjectValue = descriptorWriter.ufb();
			entry.ObjectType = LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary;
			this.Container.adeo().uew(entry);
			entry = new Type1ParsedObject();
			entry.StringValue = LanvoDex.Actions.PdfNamedAction.b("", 6);
			entry.ObjectValue = descriptorWriter.ufd();
			entry.ObjectType = LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary;
			this.Container.adeo().uew(entry);
		}
		else if ((resourceWriter = value as ResourceObjectWriter) != null)
		{
			// The resource writer builds its own entry, which is added without wrapping.
			this.Container.adeo().uew(resourceWriter.aetm());
		}
		else if ((infoWriter = value as FontInfoWriter) != null)
		{
			Type1ParsedObject infoEntry = new Type1ParsedObject();
			infoEntry.StringValue = LanvoDex.Actions.PdfNamedAction.b("", 6);
			infoEntry.ObjectValue = infoWriter.aswi();
			infoEntry.ObjectType = LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary;
			this.Container.adeo().uew(infoEntry);
		}
		else if ((programWriter = value as FontProgramWriter) != null)
		{
			Type1ParsedObject programEntry = new Type1ParsedObject();
			programEntry.StringValue = LanvoDex.Actions.PdfNamedAction.b("", 6);
			programEntry.ObjectValue = programWriter.aswg();
			programEntry.ObjectType = LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary;
			this.Container.adeo().uew(programEntry);
		}
		else
		{
			// Values of any unrecognized type are handled by the base container.
			base.__n5feceb66ffc86f38d952786c(value);
		}
	}

	public FontDictionary Container
	{
		get { return this.container; }
		set { this.container = value; }
	}

	public void ReadEntries()
	{
		int size;
		byte[] content;
		// Nothing happens unless a suffix matches at position 0. The matched size is then passed
		// to the base overload, and the cursor it outputs is not used.
		if (base.TryMatchSuffix(0, out content, out size))
		{
			int cursor;
			base.__n0e17daca5f3e175f448bacac(size, out cursor);
		}
	}
}
