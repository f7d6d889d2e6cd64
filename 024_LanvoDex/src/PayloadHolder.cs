/// <summary>
/// Holds one object payload; a visit reaches base handling only when the visitor's check on this
/// holder returns true.
/// </summary>
internal class PayloadHolder : PayloadBase
{
	public object Payload
	{
		get { return payload; }
		set { payload = value; }
	}

	public override void Apply(Visitor visitor)
	{
		if (visitor.__n5feceb66ffc86f38d952786c(this))
		{
			base.hwr(visitor);
		}
	}
}
