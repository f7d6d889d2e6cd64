/*
 * Writes a template to an ActionWriter2 together with a Layer built from the same page and
 * template. WriteContent writes the header first and then lets the layer write its own content, so
 * the layer's output always follows the header.
 */
using LanvoDex.Actions;

internal partial class TemplateElement : PdfElement {

	internal TemplateElement(Page2 page,Template template) : 
			base(page) {
		this.template = template;
		this.layer = new Layer(page, template);
	}

	public override void WriteContent(ActionWriter2 writer) {
		this.WriteHeader(writer);
		this.layer.__n4523540f1504cd17100c4835(writer);
	}

	private void WriteHeader(ActionWriter2 writer) {
		int count = 7;
		writer.akbp(this);
		writer.acti();
		writer.acte(PdfNamedAction.b("", count), PdfNamedAction.b("", count));
		writer.acte(PdfNamedAction.b("", count), PdfNamedAction.b("", count));
		writer.acte(PdfNamedAction.b("", count), string.Format(PdfNamedAction.b("", count), this.template.nwj()));
		writer.acte(PdfNamedAction.b("", count), PdfNamedAction.b("", count));
		writer.acte(PdfNamedAction.b("", count), this.layer.ntv());
		// The entries mix fixed strings with values from the template and the layer; this 1000 is
		// written as a numeric entry through actd rather than acte.
		writer.actd(PdfNamedAction.b("", count), 1000);
		writer.acte(PdfNamedAction.b("", count), this.template.__n4523540f1504cd17100c4835());
		writer.actg(PdfNamedAction.b("", count));
		writer.acti();
		writer.actg(PdfNamedAction.b("", count));
		writer.actj();
		writer.actj();
		writer.akbq();
	}
}
