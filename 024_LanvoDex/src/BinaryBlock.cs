/*
 * Keeps a byte array with a width and a height. WriteData passes the whole array to eoo before the
 * base class's write step. WriteOperators emits six key-value pairs through the writer, and three
 * of them carry the width, the height and the constant 8.
 */
using LanvoDex.ColorSpace;

internal partial class BinaryBlock : ContentBase
{
	internal BinaryBlock(PdfDocument document, byte[] data, int width, int height)
		: base(document)
	{
		qaa = data;
		qab = width;
		qac = height;
	}

	public override void WriteData(PdfWriter writer)
	{
		eoo(qaa, 0, qaa.Length);
		base.eoo(writer);
	}

	internal override void WriteOperators(PdfWriter writer)
	{
		int num = 2;
		writer.vuo(PdfICCColor.b("", num), PdfICCColor.b("", num));
		writer.vuo(PdfICCColor.b("", num), PdfICCColor.b("", num));
		writer.vun(PdfICCColor.b("", num), qab);
		writer.vun(PdfICCColor.b("", num), qac);
		writer.vuo(PdfICCColor.b("", num), PdfICCColor.b("", num));
		writer.vun(PdfICCColor.b("", num), 8);
	}
}
