/// <summary>
/// Block that passes its element collection's styles and attributes to a given sink in one write.
/// </summary>
internal class ValueForwarder : Block
{
	private ElementCollection2 elements;

	internal ValueForwarder(ElementCollection2 elements)
	{
		this.elements = elements;
	}

	internal override void Forward(ValueSink sink)
	{
		sink.Write(this.elements.Styles(), this.elements.Attributes());
	}
}
