/*
 * Writes a font subset as a dictionary object, then writes the glyph map built from the same
 * subset and context. The constructor creates that map, so WriteTo needs no further setup.
 */
using LanvoDex.Annotations;

internal partial class ContentElementWriter : ContentElement
{
	internal ContentElementWriter(ContextWrapper context, PdfFontSubset fontSubset)
		: base(context)
	{
		yei = fontSubset;
		yej = new GlyphMap(context, fontSubset);
	}

	public override void WriteTo(XrefTableWriter writer)
	{
		WriteDictionary(writer);
		yej.WriteTo(writer);
	}

	private void WriteDictionary(XrefTableWriter writer)
	{
		int num = 17;
		// Records this object's offset before any bytes of the dictionary are written.
		writer.RecordOffset(this);
		writer.qhq();
		writer.qhp(Pdf3DActivation.b(string.Empty, num), Pdf3DActivation.b(string.Empty, num));
		writer.qhp(Pdf3DActivation.b(string.Empty, num), Pdf3DActivation.b(string.Empty, num));
		writer.qhp(Pdf3DActivation.b(string.Empty, num), string.Format(Pdf3DActivation.b(string.Empty, num), yei.liz()));
		writer.qhp(Pdf3DActivation.b(string.Empty, num), Pdf3DActivation.b(string.Empty, num));
		writer.qhp(Pdf3DActivation.b(string.Empty, num), yej.dhn());
		writer.qhm(Pdf3DActivation.b(string.Empty, num), 1000);
		writer.qhp(Pdf3DActivation.b(string.Empty, num), yei.__nb17ef6d19c7a5b1ee83b907c());
		writer.qhk(Pdf3DActivation.b(string.Empty, num));
		writer.qhq();
		writer.qhk(Pdf3DActivation.b(string.Empty, num));
		// These two qho calls balance the two qhq calls made earlier.
		writer.qho();
		writer.qho();
		writer.WriteHeader();
	}
}
