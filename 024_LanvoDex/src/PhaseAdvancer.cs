internal class PhaseAdvancer : ProcessorBase
{
	public override Sample __n5feceb66ffc86f38d952786c(Sample A_0)
	{
		PhaseAccumulator accumulator = new PhaseAccumulator(A_0);
		// Adds half a cycle to the value from wwk and wraps it, so 0.75 becomes 0.25.
		double num = accumulator.wwk() + 0.5;
		// Only values above 1.0 wrap, so 0.5 gives exactly 1.0.
		if (num > 1.0)
		{
			num -= 1.0;
		}
		accumulator.wwk(num);
		return accumulator.wwm();
	}

	public override IProcessor __n5feceb66ffc86f38d952786c()
	{
		return new PhaseAdvancer();
	}
}
