/*
 * Collects names for one page and writes them through an ActionWriter2, together with a resource
 * set created for the same page. WriteContent writes an entry and the name count, then the names
 * between two actg markers, nests the first resource part inside, and writes the second resource
 * part only after akbq.
 */
using System;
using LanvoDex.Actions;

internal partial class NamedDestinations : PdfElement {

	internal NamedDestinations(Page2 page) : 
			base(page) {
		this.names = new NameList();
		this.resources = new ResourceSet(page);
	}

	internal void AddName(string name) {
		this.names.Add(name);
	}

	public override void WriteContent(ActionWriter2 writer) {
		int count = 17;
		writer.akbp(this);
		writer.acti();
		writer.acte(PdfNamedAction.b("", count), PdfNamedAction.b("", count));
		writer.actd(PdfNamedAction.b("", count), this.names.Count);
		writer.actg(PdfNamedAction.b("", count));
		this.names.aaak(writer);
		writer.actg(PdfNamedAction.b("", count));
		writer.acti();
		this.resources.nuu(writer);
		writer.actj();
		writer.actj();
		writer.akbq();
		this.resources.nut(writer);
	}

	internal int GetNameCount() {
		return this.names.Count;
	}

	public ResourceSet GetResources() {
		return this.resources;
	}
}
