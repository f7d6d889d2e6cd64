internal class AmountEffect : ContainerBase
{
	private Measurement amount = new Measurement(0.0);

	public AmountEffect(ParentContext2 parent)
		: base(parent)
	{
	}

	public Measurement Amount
	{
		get
		{
			return amount;
		}
		set
		{
			amount = value;
		}
	}
}
