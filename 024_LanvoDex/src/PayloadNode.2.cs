/// <summary>
/// Element node that stores one arbitrary object, readable and replaceable through getter and
/// setter.
/// </summary>
internal class PayloadNode : ElementBase
{
	public object GetPayload()
	{
		return this.xoz;
	}

	public void SetPayload(object value)
	{
		this.xoz = value;
	}

	public override void Visit(Visitor visitor)
	{
		// The base step runs only when this visitor call returns true.
		if (visitor.__n9400f1b21cb527d7fa3d3eab(this))
		{
			base.hwm(visitor);
		}
	}
}
