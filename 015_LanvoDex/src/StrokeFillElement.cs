/*
 * Resource element that writes itself as one dictionary object holding an integer entry, the two
 * colors and two fixed values. Every key and fixed string comes from PdfNamedAction.Decode with
 * key 17, and the object and dictionary are closed in the reverse order they were opened.
 */
using System.Drawing;
using LanvoDex.Actions;
internal class StrokeFillElement : ResourceElement
{
	private Color startColor;
	private Color endColor;
	public StrokeFillElement(DocumentContext4 context, Color start, Color end)
		: base(context)
	{
		startColor = start;
		endColor = end;
	}
	public override void Write(ContentWriter2 writer)
	{
		int num = 17;
		writer.BeginObject((ResourceElement)this);
		writer.BeginDictionary();
		writer.WriteEntry(PdfNamedAction.Decode("踭睚", num), 2);
		writer.WriteValue(PdfNamedAction.Decode("踂睔", num), PdfNamedAction.Decode("踄睨", num));
		// Both colors go through ColorConverter.ToComponents and the same decoded format string,
		// so start and end are written in the same layout.
		writer.WriteValue(PdfNamedAction.Decode("踆睉", num), string.Format(PdfNamedAction.Decode("踈睿脛脤脃脰", num), (object)ColorConverter.ToComponents(startColor)));
		writer.WriteValue(PdfNamedAction.Decode("踊睟", num), string.Format(PdfNamedAction.Decode("踈睿脛脤脃脰", num), (object)ColorConverter.ToComponents(endColor)));
		writer.WriteValue(PdfNamedAction.Decode("踌睍", num), PdfNamedAction.Decode("踎睱", num));
		writer.EndDictionary();
		writer.EndObject();
	}
}
