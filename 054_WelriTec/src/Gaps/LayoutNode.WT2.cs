// The field-result text of a laid-out node under the name the FontResolver line justification reads it by (forwarder).
internal partial class LayoutNode
{
	// FontResolver.2 measures the field with it (elx(field, item.itu())) and treats "" as no text.
	internal string itu()
	{
		return this.text;
	}
}
