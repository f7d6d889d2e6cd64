/*
 * Writes a stored name as a recorded object: it registers itself with the writer, writes the name
 * unchanged, then ends the entry.
 */
using System.Drawing.Imaging;

internal class NamedElement2 : NamedResource
{
	private string name;

	internal NamedElement2(RenderContext context, string name)
		: base(context)
	{
		this.name = name;
	}

	public override void WriteTo(XrefWriter writer)
	{
		writer.RecordObject(this);
		writer.WriteRaw(name);
		writer.WriteEnd();
	}
}
