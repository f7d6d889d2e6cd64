/*
 * Serializes a PDF dictionary object built from two colours. The constructor only stores the
 * colours. Write records the object's offset, opens a dictionary, writes five entries whose keys
 * and value templates are decoded at run time, closes the dictionary and then calls the writer's
 * xref header step.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class ColorAnnotation : PdfObject2
{
	public ColorAnnotation(FontContext2 context, Color firstColor, Color secondColor) : base(context)
	{
		this.firstColor = firstColor;
		this.secondColor = secondColor;
	}

	public override void Write(CrossReferenceWriter writer)
	{
		// Every encoded literal in this method is decoded with this one key, so changing it
		// changes every key and value written.
		int key = 19;
		writer.RecordObjectOffset(this);
		writer.BeginDictionary();
		writer.WriteEntry(PdfNamedAction.DecryptString("/Hide", key), 2);
		writer.WriteEntry(PdfNamedAction.DecryptString("/H" + "i", key), PdfNamedAction.DecryptString("/N" + "as", key));
		// Each colour is formatted by PdfStreamWriter.FormatColor and inserted into a decoded
		// format template.
		writer.WriteEntry(PdfNamedAction.DecryptString("/H" + "i", key), string.Format(PdfNamedAction.DecryptString("/Day", key), PdfStreamWriter.FormatColor(this.firstColor)));
		writer.WriteEntry(PdfNamedAction.DecryptString("/H" + "i", key), string.Format(PdfNamedAction.DecryptString("\a\u0002\u0002\t" + "s", key), PdfStreamWriter.FormatColor(this.secondColor)));
		writer.WriteEntry(PdfNamedAction.DecryptString("/H" + "i", key), PdfNamedAction.DecryptString("/FT" + "Sig", key));
		writer.EndDictionary();
		writer.WriteXrefHeader();
	}

	private Color firstColor;

	private Color secondColor;
}
