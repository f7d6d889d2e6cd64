/// <summary>
/// Runs the effect amount over three components of the color one at a time and keeps A_0.ᜁ() as it
/// is.
/// </summary>
internal class ComponentAdjuster : ColorEffect
{
	public ComponentAdjuster()
	{
	}

	public ComponentAdjuster(FilterSettings A_0)
	{
		ᜀ(A_0);
	}

	public override spr᷌ Apply(spr᷌ A_0)
	{
		int num = AdjustComponent(A_0.ᜃ());
		int num2 = AdjustComponent(A_0.ᜆ());
		int num3 = AdjustComponent(A_0.ᜄ());
		return new spr᷌(A_0.ᜁ(), num, num2, num3);
	}

	private int AdjustComponent(int A_0)
	{
		double component = MathUtil.ᜀ(A_0);
		double amount = ᜂ().ᜀ();
		// A positive amount blends toward 1.0, so 0.2 with 0.5 gives 0.2*0.5+0.5 = 0.6. A negative
		// amount scales toward zero, so 0.2 with -0.5 gives 0.1.
		if (amount > 0.0)
		{
			component = component * amount + (1.0 - amount);
		}
		else
		{
			component *= 1.0 + amount;
		}
		return MathUtil.ᜀ(component);
	}

	protected override ColorEffect CreateNew()
	{
		return new ComponentAdjuster();
	}
}
