/*
 * Pairs a PdfTemplate with a name, and the two-argument constructor routes both values through the
 * setters so their checks apply.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TemplateReference
{
	private PdfTemplate template;
	private string name = string.Empty;
	/// <summary>
	/// Leaves the template null until SetTemplate is called, and the name empty.
	/// </summary>
	public TemplateReference() {
	}
	public TemplateReference(PdfTemplate template, string name) {
		this.SetTemplate(template);
		this.SetName(name);
	}
	public PdfTemplate GetTemplate() {
		return this.template;
	}
	public void SetTemplate(PdfTemplate value) {
		if (value == null) {
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
		}
		this.template = value;
	}
	public string GetName() {
		return this.name;
	}
	public void SetName(string value) {
		if (this.name == null) {
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 6));
		}
		this.name = value;
	}
}
